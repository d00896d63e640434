/*
 * Looks up a postal code through a geolocation web service and turns the first hit into a
 * Location. The outcome is reported twice: as the return value, which is null on any failure, and
 * as a Notice raised through DomainEvents. That notice carries either the display text of the hit
 * or a resource message for nothing found, too many requests or service not available.
 */
namespace QuareTix.MeteoSyn
{
    using System;
    using System.Globalization;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Web;

    using QuareTix.MeteoSyn.Api;
    using QuareTix.MeteoSyn.Api.Services;

    using log4net;

    using Newtonsoft.Json;

    using BravoMex.Api.Geolocation.Shared.Models;

    [System.Reflection.Obfuscation(Exclude = true)]
    public class PostalCodeSearcher : AlsavexGeolocationApiSearcher
    {
        private ILog log;

        /// <inheritdoc/>
        public PostalCodeSearcher()
        {
            this.log = LogManager.GetLogger(typeof(PostalCodeSearcher));
        }

        public Location SearchLocationFor(string countryCode, string postcode)
        {
            ProxyfiedWebclient client = GeoWebServices.MakeAlsavexGeoApiClient();

            // The postcode is URL-encoded as UTF-8, while countryCode is inserted as given.
            string url = String.Format(CultureInfo.InvariantCulture, GeoWebServices.ALSAVEX_GEO_SEARCH_POSTCODE_TPL, HttpUtility.UrlEncode(postcode, System.Text.Encoding.UTF8), countryCode);

            // A null countryCode throws here, before the try block, so that exception reaches the
            // caller without any notice.
            string ccode = countryCode.ToUpperInvariant();
            string uiCode = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToUpperInvariant();

            // German results are requested for Germany, Austria or a German UI language, for
            // example country "ch" with UI culture de-CH.
            if ("DE".Equals(ccode) || "AT".Equals(ccode) || "DE".Equals(uiCode))
            {                
                client.Headers.Add(HttpRequestHeader.AcceptLanguage, "de");
            }

            // Starts empty, so the error log below holds a body only if the download itself
            // succeeded.
            string response = "";
            try
            {
                response = client.DownloadString(new Uri(url));
                // Replace makes the serializer build new objects and lists instead of filling the
                // defaults created by constructors.
                ApiDataResult<System.Collections.Generic.List<Geolocation>> results = JsonConvert.DeserializeObject<ApiDataResult<System.Collections.Generic.List<Geolocation>>> (response, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });

                // An OK return with only country code and no cities found is an (wrong) OK return that must or can be avoided locally.
                if (results.Data == null || results.Data.Count < 1 || "CountryRegion".Equals(results.Data[0].EntityType))
                {
                    DomainEvents.Raise(new Notice() { Message = Api.Properties.Resources.RS_NothingFound });
                    return null;
                }
                // Only the first hit is used; any later hits are ignored.
                Location loc = GetLocationFromResult(results.Data[0]);
                string retMsg = results.Data[0].DisplayName;

                // NOTE: special case "federal state filter"
                if ("DE".Equals(ccode) || "AT".Equals(ccode))
                {
                    loc.State = GeoHelper.FilterGermanFederalStateCodes(loc.State);
                    // Trim drops the leading space when PCode is empty; with PCode 10115 and both
                    // Name and State Berlin, the check below shortens the text to "10115 Berlin".
                    retMsg = (loc.PCode + " " + loc.Name + ", " + loc.State).Trim();
                    if (loc.State == loc.Name)
                    {
                        retMsg = (loc.PCode + " " + loc.Name).Trim();
                    }
                }

                DomainEvents.Raise(new Notice() { Message = retMsg });
                return loc;
            }
            catch (Exception ex)
            {
                // Other WebExceptions, such as 5xx or no response, raise the "not available" notice
                // and are logged.
                if (ex is WebException exa)
                {
                    // Response is null when no HTTP answer arrived, for example on a timeout, and
                    // the generic notice follows.
                    var resp = exa.Response;
                    if (resp is HttpWebResponse)
                    {
                        HttpStatusCode sc = ((HttpWebResponse)resp).StatusCode;
                        if (sc == HttpStatusCode.NotFound)
                        {
                            DomainEvents.Raise(new Notice() { Message = Api.Properties.Resources.RS_NothingFound });
                            return null;
                        }
                        else if (sc == (HttpStatusCode)429)
                        {
                            DomainEvents.Raise(new Notice() { Message = Api.Properties.Resources.RS_TooManyRequests });
                            return null;
                        }
                    }
                    DomainEvents.Raise(new Notice() { Message = Api.Properties.Resources.RS_WebserviceNotAvailable });
                }
                else
                {
                    DomainEvents.Raise(new Notice() { Message = Api.Properties.Resources.RS_WebserviceNotAvailable });
                }

                // The 404 and 429 cases return earlier and are not logged.
                log.Error("URL: " + url + "; Response body: " + response, ex);
                return null;
            }
        }
    }
}
