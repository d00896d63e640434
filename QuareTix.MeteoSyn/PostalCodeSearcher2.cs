/*
 * Looks up a single location for a postal code within a given country through the geolocation API.
 * SearchLocationFor builds the request URL and may ask for German responses. It then downloads and
 * parses the JSON and converts only the first hit with the inherited GetLocationFromResult. Both
 * the result text and every failure reach listeners as DomainEvents notices. Failures return null
 * instead of throwing, except that a null countryCode throws before the try block is entered.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Web;
using System.Reflection;
using System.Threading;

using Newtonsoft.Json;

using log4net;

using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Infrastructure;
using ProjektStandort = QuareTix.MeteoSyn.Api.TORRIZA3000Wrapper.ProjektStandort;
using QuareTix.MeteoSyn.Api.Properties;
using QuareTix.MeteoSyn.Api.Services;

using BravoMex.Api.Geolocation.Shared;
using BravoMex.Api.Geolocation.Shared.Models;
using System.Text;

namespace QuareTix.MeteoSyn
{
    [Obfuscation(Exclude = true)]
    public class PostalCodeSearcher2 : AlsavexGeolocationApiSearcher
    {
        private readonly ILog log;
        
        public PostalCodeSearcher2()
        {
            log = LogManager.GetLogger(typeof(PostalCodeSearcher2));
        }

        public Location SearchLocationFor(string countryCode, string postcode)
        {
            var client = GeoWebServices.MakeAlsavexGeoApiClient();

            string url = String.Format(CultureInfo.InvariantCulture, GeoWebServices.ALSAVEX_GEO_SEARCH_POSTCODE_TPL, HttpUtility.UrlEncode(postcode, Encoding.UTF8), countryCode);

            // countryCode must not be null, because this call runs outside the try block.
            string cCode = countryCode.ToUpperInvariant();
            // Unlike the city search, German is requested for DE or AT regardless of UI language,
            // and for any country when the UI language is German. CH alone does not trigger it.
            string lanCode = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToUpperInvariant();

            // In the result / filter display some stuff should be displayed in another language!
            if ("DE".Equals(cCode) || "AT".Equals(cCode) || "DE".Equals(lanCode))
            {
                client.Headers.Add(HttpRequestHeader.AcceptLanguage, "de");
            }

            // Kept empty until the download succeeds, so the log below shows whether a reply body
            // was received.
            string responseBody = "";

            try
            {
                responseBody = client.DownloadString(new Uri(url));
                var result = JsonConvert.DeserializeObject<ApiDataResult<List<Geolocation>>>(responseBody, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
                if (result.Data == null || result.Data.Count < 1)
                {
                    // Raise a ("Nothing found") event for clients
                    DomainEvents.Raise(new Notice
                    {
                        Message = Resources.RS_NothingFound
                    });
                    return null;
                }
                // A first hit of type CountryRegion is a whole country or region entry rather than
                // a match for the code, so it is reported like an empty result.
                if (result.Data[0].EntityType == "CountryRegion")
                {
                    DomainEvents.Raise(new Notice
                    {
                        Message = Resources.RS_NothingFound
                    });
                    return null;
                }

                
                // Only the first hit is used; any further hits are ignored.
                var location = GetLocationFromResult(result.Data[0]);
                // Outside DE and AT the API's DisplayName is used unchanged as the notice text.
                string info = result.Data[0].DisplayName;
                if ("DE".Equals(cCode) || "AT".Equals(cCode))
                {
                    location.State = GeoHelper.FilterGermanFederalStateCodes(location.State);
                    // Construct this on our own, because we have the state now that is ISO code 3166:2
                    info = (location.PCode + " " + location.Name + ", " + location.State).Trim();
                    // A null or empty PCode leaves a leading space that Trim removes: PCode null,
                    // Name "X", State "Y" gives "X, Y". When the filtered State equals Name, the
                    // state is dropped, so PCode "1234", Name "X", State "X" gives "1234 X".
                    if (location.State == location.Name)
                    {
                        info = (location.PCode + " " + location.Name).Trim();
                    }
                }

                // Raised on every successful lookup, unlike the city search, which announces only
                // a single hit.
                DomainEvents.Raise(new Notice
                {
                    Message = info
                });

                return location;
            }
            catch (Exception ex)
            {
                // A WebException with a status other than 404 or 429, or with no HTTP response,
                // and any other exception, including a JSON parse failure, are reported as service
                // not available.
                if (ex is WebException)
                {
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
                    DomainEvents.Raise(new Notice
                    {
                        Message = Resources.RS_WebserviceNotAvailable
                    });
                }
                // Logs the URL and whatever body was received alongside the exception after the
                // user-facing notice has been raised.
                log.Error("URL: " + url + "; Response body: " + responseBody, ex);
                return null;
            }
        }
    }
}
