/*
 * Searches the geolocation API for places that match free text, optionally limited to one country,
 * and turns the hits into ProjektStandort entries. SearchLocationFor builds the request URL from
 * templates and may ask for German responses. It then downloads and parses the JSON and reports
 * the outcome to listeners through DomainEvents notices rather than by throwing, returning null on
 * every failure path. CitySearchResult, Geonames and CitySearchToLocationAdapter form a separate
 * path that maps an array of raw city records to a single Location taken from the first record.
 */
using System;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Web;
using System.Threading;

using Newtonsoft.Json;
using log4net;

using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Infrastructure;
using ProjektStandort = QuareTix.MeteoSyn.Api.TORRIZA3000Wrapper.ProjektStandort;
using QuareTix.MeteoSyn.Api.Properties;
using BravoMex.Api.Geolocation.Shared;
using BravoMex.Api.Geolocation.Shared.Models;
using QuareTix.MeteoSyn.Api.Services;
using System.Collections.Generic;
using System.Text;

namespace QuareTix.MeteoSyn
{
    [Obfuscation(Exclude = true)]
    public class CitySearcher2 : AlsavexGeolocationApiSearcher
    {
        private readonly ILog log;
        
        public CitySearcher2()
        {
            log = LogManager.GetLogger(typeof(CitySearcher2));
        }

        /// <summary>
        /// Returns null after raising a notice when the data is empty, on HTTP 404, on HTTP 429 and
        /// on any other exception. Otherwise it returns the converted list, with State values
        /// filtered when the country is DE.
        /// </summary>
        public List<ProjektStandort> SearchLocationFor(string country, string q)
        {
            var client = GeoWebServices.MakeAlsavexGeoApiClient();
            string url = string.Format(CultureInfo.InvariantCulture, GeoWebServices.ALSAVEX_GEO_SEARCH_TPL, HttpUtility.UrlEncode(q, Encoding.UTF8));
            // A null country keeps the world-wide template. Any other value switches to the
            // country template and is inserted as given; the checks below compare it upper-cased,
            // so "de" and "DE" behave alike.
            if (country != null)
            {
                url = string.Format(CultureInfo.InvariantCulture, GeoWebServices.ALSAVEX_GEO_SEARCH_IN_COUNTRY_TPL, HttpUtility.UrlEncode(q, Encoding.UTF8), country);
                string cCode = country.ToUpperInvariant();
                // Two-letter code of the UI culture, upper-cased: for example de-CH gives "DE" and
                // fr-CH gives "FR".
                string lanCode = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToUpperInvariant();
                // In the result / filter display some stuff should be displayed in another language!
                if ("DE".Equals(cCode) || "AT".Equals(cCode) || "CH".Equals(cCode))
                {
                    // German is requested only when both conditions hold. Country "ch" with a
                    // de-CH UI adds "de", while the same country with fr-CH sends no
                    // Accept-Language header.
                    if ("DE".Equals(lanCode))
                    {
                        client.Headers.Add(HttpRequestHeader.AcceptLanguage, "de");
                    }
                }
            }

            // Starts empty so the log call in the catch block has a value even when DownloadString
            // itself throws.
            string responseBody = "";
            try
            {
                responseBody = client.DownloadString(new Uri(url));

                // Replace makes Json.NET assign freshly created collections and objects instead of
                // filling ones that constructors already created.
                JsonSerializerSettings newSettings = new JsonSerializerSettings
                {
                    ObjectCreationHandling = ObjectCreationHandling.Replace
                };
                var result = JsonConvert.DeserializeObject<ApiDataResult<List<Geolocation>>>(responseBody, newSettings);

                if (result.Data == null || result.Data.Count < 1)
                {
                    // Raise a ("Nothing found") event for clients
                    DomainEvents.Raise(new Notice
                    {
                        Message = Resources.RS_NothingFound
                    });
                    return null;
                }

                List<ProjektStandort> locs = GetLocationListFromResult(result.Data, false);
                // Only German results pass their State through the federal-state filter; AT and CH
                // results keep the value as returned.
                if (country != null && country.ToUpperInvariant().Equals("DE"))
                {
                    for (int i = 0; i < locs.Count; i++)
                    {
                        locs[i].State = GeoHelper.FilterGermanFederalStateCodes(locs[i].State);
                    }
                }

                // Only a single hit is announced, by its display name, with null turned into an
                // empty message. With several hits no notice is raised and the caller just gets
                // the list.
                if (locs.Count == 1)
                {
                    DomainEvents.Raise(new Notice
                    {   // DisplayName is KFZ + Name in geoDataApi
                        Message = result.Data[0].DisplayName ?? ""
                    });
                }

                return locs;
            }
            catch (Exception ex)
            {
                if (ex is WebException)
                {
                    // Response is null when no HTTP reply arrived, for example on a connection
                    // failure, so such errors skip the status checks and fall through to the
                    // generic notice.
                    WebResponse hsr = ((WebException)ex).Response;
                    if (hsr is HttpWebResponse)
                    {
                        HttpStatusCode statusCode = ((HttpWebResponse)hsr).StatusCode;
                        if (statusCode == HttpStatusCode.NotFound)
                        {
                            DomainEvents.Raise(new Notice
                            {
                                Message = Resources.RS_NothingFound
                            });
                            return null;
                        }
                        else if (statusCode == (HttpStatusCode)429) // Mapped to System.Net.HttpStatusCode WebExceptionStatus
                        {
                            DomainEvents.Raise(new Notice
                            {
                                Message = Resources.RS_TooManyRequests
                            });
                            return null;
                        }
                    }
                }
                {
                    // Reached for every exception that did not return above, including other HTTP
                    // statuses, missing responses and JSON parse errors.
                    DomainEvents.Raise(new Notice
                    {
                        Message = Resources.RS_WebserviceNotAvailable
                    });
                }
                // An empty body in the log means the download failed; a non-empty body means the
                // reply arrived and the failure came later, for example during parsing.
                log.Error("URL: " + url + "; Response body: " + responseBody, ex);
                return null;
            }
        }
        
    }

    /// <summary>
    /// A result class for a city search.
    /// </summary>
    [Obfuscation(Exclude = true)]
    class CitySearchResult
    {
        public Geonames[] geonames { get; set; }

        public Maybe<Location> location
        {
            get
            {
                // The first record wins, and an empty array yields None rather than an exception.
                if (this.geonames.Length > 0)
                {
                    return Maybe<Location>.Some(new CitySearchToLocationAdapter(this.geonames[0]));
                }
                else
                {
                    return Maybe<Location>.None;
                }
            }
        }
    }

    /// <summary>
    /// The JSON keys countryCode, lat, lng and name bind to these properties, so the key lng ends
    /// up in Lon.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class Geonames
    {
        [JsonProperty(PropertyName = "countryCode")]
        public string CountryCode { get; set; }

        [JsonProperty(PropertyName = "lat")]
        public double Lat { get; set; }

        [JsonProperty(PropertyName = "lng")]
        public double Lon { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string name { get; set; }
    }

    /// <summary>
    /// Adapter to convert a GeoNames api city result to a MeteoSyn location.
    /// </summary>
    [Obfuscation(Exclude = true)]
    class CitySearchToLocationAdapter : Location
    {
        public CitySearchToLocationAdapter(Geonames geonames)
        {
            this.Name = geonames.name;
            this.Lat = geonames.Lat;
            this.Lon = geonames.Lon;
            this.Country = geonames.CountryCode;
            // Each construction gets a new Guid, so reading CitySearchResult.location twice gives
            // two Locations with different IDs.
            this.ID = Guid.NewGuid();
        }
    }
}
