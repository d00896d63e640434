using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Text;
using BravoMex.Api.Geolocation.Shared.Models;
using QuareTix.MeteoSyn.Api.Infrastructure;
using QuareTix.MeteoSyn.Api.Models.Bing;
using QuareTix.MeteoSyn.Api.Models.Timezone;
using QuareTix.MeteoSyn.Api.Services;
using log4net;
using Newtonsoft.Json;

namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// The geo web services: place and postcode search, reverse search and the version on the
    /// geolocation API (Host); country, subdivision, near-by, altitude, time zone and country box on
    /// the GeoNames web services (GeonamesHost); reverse look-ups on Nominatim and Bing. Each host is
    /// a setting: appSettings key of the same name, else the default; runs point them at the local
    /// stand-in. ResultIsOk and LastErrorMessage tell about the last request.
    /// </summary>
    public class GeoWebServices : IGeoWebServices
    {
        public static string Host { get; set; } = ConfigurationManager.AppSettings["GeoWebServicesHost"] ?? "https://geodata.example";
        public static string GeonamesHost { get; set; } = ConfigurationManager.AppSettings["GeonamesHost"] ?? "http://api.geonames.org";
        public static string NominatimHost { get; set; } = ConfigurationManager.AppSettings["NominatimHost"] ?? "https://nominatim.openstreetmap.org";
        public static string BingHost { get; set; } = ConfigurationManager.AppSettings["BingHost"] ?? "https://dev.virtualearth.net";

        public static string ALSAVEX_GEO_VERSION_URL => Host + "/api/v1/version";
        public static string ALSAVEX_GEO_SEARCH_TPL => Host + "/api/v1/search?q={0}";
        public static string ALSAVEX_GEO_SEARCH_IN_COUNTRY_TPL => Host + "/api/v1/search?q={0}&country={1}";
        public static string ALSAVEX_GEO_SEARCH_POSTCODE_TPL => Host + "/api/v1/postcode?postcode={0}&country={1}";
        private static string ALSAVEX_GEO_REVERSE_TPL => Host + "/api/v1/reverse?lat={0}&lon={1}";

        public static GeoWebServices Instance { get; } = new GeoWebServices();

        private readonly ILog log = LogManager.GetLogger(typeof(GeoWebServices));

        public GeoWebServiceRequestStatus RequestStatus { get; private set; } = new GeoWebServiceRequestStatus();

        public bool ResultIsOk { get; private set; }

        public string LastErrorMessage { get; private set; } = string.Empty;

        public static ProxyfiedWebclient MakeAlsavexGeoApiClient()
        {
            return new ProxyfiedWebclient { Encoding = Encoding.UTF8 };
        }

        public TORRIZA3000Wrapper.ProjektStandort ReverseSearch(double lat, double lon)
        {
            RequestStatus = new GeoWebServiceRequestStatus { RequestedAddress = true, RequestedPostcode = true, RequestedState = true, RequestedCountry = true };
            var result = Get<ApiDataResult<List<Geolocation>>>(ALSAVEX_GEO_REVERSE_TPL, lat, lon);
            if (result?.Data == null || result.Data.Count == 0)
            {
                return null;
            }
            var address = result.Data[0].Address ?? new Geolocation.AddressDetails();
            RequestStatus.GotAddress = !string.IsNullOrEmpty(address.Locality);
            RequestStatus.GotPostcode = !string.IsNullOrEmpty(address.PostalCode);
            RequestStatus.GotState = !string.IsNullOrEmpty(address.Region);
            RequestStatus.GotCountry = !string.IsNullOrEmpty(address.CountryIso2);
            return new ResultMapper().Map(result.Data[0]);
        }

        public string GetUnknownLocationName(double lat, double lon)
        {
            return string.Format(CultureInfo.InvariantCulture, "(unknown) {0:0.00} {1:0.00}", lat, lon);
        }

        public Models.NominatimModel GetLocationFromLatLonWithNominatim(double lat, double lon)
        {
            return Get<Models.NominatimModel>(NominatimHost + "/reverse?format=json&lat={0}&lon={1}", lat, lon);
        }

        public BingLocationModel GetLocationFromLatLonWithBing(double lat, double lon)
        {
            return Get<BingLocationModel>(BingHost + "/REST/v1/Locations/{0},{1}?key=" + ConfigObj.BingKey, lat, lon);
        }

        public CountryBoundingBox GetBoxForCountry(string iso2)
        {
            return Get<CountryBoundingBoxSearchResult>(GeonamesHost + "/countryInfoJSON?country={0}", iso2)?.CountryBoundings?.FirstOrDefault();
        }

        public double GetTimeZone(GeoPoint geoPoint, bool localLookupFirst = true)
        {
            if (localLookupFirst && new TimezoneWrapper().TryGetStandardOffset(geoPoint.Lat, geoPoint.Lon, out double offset))
            {
                return offset;
            }
            return Get<GeoTimeZone>(GeonamesHost + "/timezoneJSON?lat={0}&lng={1}", geoPoint.Lat, geoPoint.Lon)?.TZone ?? 0;
        }

        public GeoSubDivision GetCountrySubDivision(GeoPoint geoPoint)
        {
            return Get<GeoSubDivision>(GeonamesHost + "/countrySubdivisionJSON?lat={0}&lng={1}", geoPoint.Lat, geoPoint.Lon) ?? new GeoSubDivision();
        }

        public Near FindNearBy(GeoPoint geoPoint)
        {
            return Get<Near>(GeonamesHost + "/findNearbyJSON?lat={0}&lng={1}", geoPoint.Lat, geoPoint.Lon) ?? new Near();
        }

        public string GetCountryCode(GeoPoint geoPoint)
        {
            return Download(GeonamesHost + "/countryCode?lat={0}&lng={1}", geoPoint.Lat, geoPoint.Lon)?.Trim() ?? string.Empty;
        }

        public double GetAltitude(GeoPoint geoPoint)
        {
            return Get<TopoResult>(GeonamesHost + "/gtopo30JSON?lat={0}&lng={1}", geoPoint.Lat, geoPoint.Lon)?.Alt ?? 0;
        }

        public Maybe<IList<Location>> SearchLocationFor(string country, string q)
        {
            var found = new CitySearcher2().SearchLocationFor(country, q);
            if (found == null)
            {
                return Maybe<IList<Location>>.None;
            }
            // The searcher filters the state of the place, not of its location.
            return Maybe<IList<Location>>.Some(found.Select(p => { p.MeteoSynLocation.State = p.State; return p.MeteoSynLocation; }).ToList());
        }

        public Maybe<Location> PostalCodeSearch(Country country, string plz)
        {
            var found = new PostalCodeSearcher2().SearchLocationFor(country.wmo2, plz);
            return found == null ? Maybe<Location>.None : Maybe<Location>.Some(found);
        }

        private T Get<T>(string template, params object[] args) where T : class
        {
            var body = Download(template, args);
            try
            {
                // Replace, so results do not fill the shared LatLon.Unknown each Geolocation starts with.
                return body == null ? null : JsonConvert.DeserializeObject<T>(body, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
            }
            catch (JsonException ex)
            {
                ResultIsOk = false;
                LastErrorMessage = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// The body, or null when the request fails (then LastErrorMessage says why).
        /// </summary>
        private string Download(string template, params object[] args)
        {
            string url = string.Format(CultureInfo.InvariantCulture, template, args);
            try
            {
                using (var client = MakeAlsavexGeoApiClient())
                {
                    // Nominatim answers only requests that name their program.
                    client.Headers.Add(System.Net.HttpRequestHeader.UserAgent, "MeteoSyn");
                    var body = client.DownloadString(new Uri(url));
                    ResultIsOk = true;
                    LastErrorMessage = string.Empty;
                    return body;
                }
            }
            catch (Exception ex)
            {
                ResultIsOk = false;
                LastErrorMessage = "URL: " + url + "; " + ex.Message;
                log.Warn(LastErrorMessage);
                return null;
            }
        }

        public class GeoWebServiceRequestStatus
        {
            public bool RequestedAddress { get; set; }
            public bool RequestedPostcode { get; set; }
            public bool RequestedState { get; set; }
            public bool RequestedCountry { get; set; }
            public bool GotAddress { get; set; }
            public bool GotPostcode { get; set; }
            public bool GotState { get; set; }
            public bool GotCountry { get; set; }
        }

        private class ResultMapper : AlsavexGeolocationApiSearcher
        {
            public TORRIZA3000Wrapper.ProjektStandort Map(Geolocation result)
            {
                return GetLocationListFromResult(new List<Geolocation> { result }, true)[0];
            }
        }
    }
}
