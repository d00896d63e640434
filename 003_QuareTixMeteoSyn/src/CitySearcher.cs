/*
 * Looks up places by country and city name over HTTP and turns the JSON reply into Location
 * objects. GetCountryCodeSearchUri builds the request address. The synchronous overload downloads
 * the reply, deserializes it to CitySearchResult and wraps every geonames entry in a
 * CitySearchToLocationAdapter. The callback overload passes only the first match to the caller's
 * handler. Download and parse failures are caught and then logged or reported as a Notice domain
 * event.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Properties;
using log4net;
using Newtonsoft.Json;

namespace QuareTix.MeteoSyn
{
    [System.Reflection.Obfuscation(Exclude=true)]
    public class CitySearcher
    {
        public Uri GetCountryCodeSearchUri(string country, string city)
        {
            // Spaces become hyphens because the city is placed in a path segment: "New York"
            // becomes "New-York". The country is inserted unchanged.
            city = city.Replace(" ", "-");
            return new Uri(string.Format("http://maps.citylookup.example/geoservices/searchcity/{0}/{1}", country, city));
        }

        public IList<Location> SearchLocationFor(string country, string plz)
        {
            var       wc = new ProxyfiedWebclient();
            wc.Encoding = Encoding.UTF8;
            // Declared outside the try so the catch can log whatever raw reply arrived before
            // parsing failed.
            var       result = "";
            ILog logger = LogManager.GetLogger(typeof(CitySearcher));
            try
            {
                result = wc.DownloadString(this.GetCountryCodeSearchUri(country, plz));
                CitySearchResult csr = JsonConvert.DeserializeObject<CitySearchResult>(result);

                IList<Location> locs = GetLocationsFromResult(csr);
                // A reply with no geonames still yields an empty list, which is returned after the
                // raw reply is logged.
                if (locs == null || locs.Count == 0)
                {
                    logger.Error(result);
                }
                return locs;
            }
            catch (Exception e)
            {
                logger.Error(e);
                logger.Error(result);
            }
            // Reached only after an exception, so callers must handle null as well as an empty
            // list.
            return null;
        }

        public void SearchLocationFor(string country, string city, CityCodeSearchResultHandler resultHandler)
        {
            var       wc = new ProxyfiedWebclient();
            try
            {
                CitySearchResult csr = JsonConvert.DeserializeObject<CitySearchResult>(wc.DownloadString(this.GetCountryCodeSearchUri(country, city)));
                // The location property gives only the first geonames entry, or null when the
                // array is empty, so the handler can receive null even on success.
                resultHandler(csr.location);
            }
            catch (Exception)
            {
                DomainEvents.Raise(new Notice() { Message = Resources.RS_WebserviceNotAvailable });
                // On failure the handler is still invoked, with null, after the notice is raised.
                resultHandler(null);
            }
        }

        private void CitySearchCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            var csr = JsonConvert.DeserializeObject<CitySearchResult>(e.Result);
            if (csr.geonames.Length > 0)
            {
                Location loc = csr.location;
                MessageBus<CitySearchResult>.Instance.SendMessage(this, csr);
            }
        }

        /// <summary>
        /// Builds a new list with one adapter per geonames entry, in reply order. A null geonames
        /// array throws here, and SearchLocationFor catches that.
        /// </summary>
        private IList<Location> GetLocationsFromResult(CitySearchResult loc)
        {
            IList<Location> locs = new List<Location>();
            foreach (Geonames geon in loc.geonames)
            {
                locs.Add(new CitySearchToLocationAdapter(geon));
            }
            return locs;
        }

        [System.Reflection.Obfuscation(Exclude=true)]
        public delegate void CityCodeSearchResultHandler(Location loc);
    }
}
