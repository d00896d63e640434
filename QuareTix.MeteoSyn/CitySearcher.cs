/*
 * Searches a geolocation web API for places matching free text q, optionally narrowed to a
 * country, and turns the JSON data array into project-location objects through
 * GetLocationListFromResult. The web client comes from GeoWebServices; for DE, AT or CH searches
 * under a German UI culture it requests German results. Every failure path returns null instead of
 * throwing, with unexpected errors logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Services;

namespace QuareTix.MeteoSyn {
	[Obfuscation(Exclude=true)]
	public class CitySearcher: AlsavexGeolocationApiSearcher {

        private log4net.ILog log;

        public CitySearcher() {
            this.log = log4net.LogManager.GetLogger(typeof(CitySearcher));
        }

		public List<TORRIZA3000Wrapper.ProjektStandort> SearchLocationFor(string country, string q) {
			ProxyfiedWebclient client = GeoWebServices.MakeAlsavexGeoApiClient();
			string URL;

			URL = String.Format(
					System.Globalization.CultureInfo.InvariantCulture,
					GeoWebServices.ALSAVEX_GEO_SEARCH_TPL,
					HttpUtility.UrlEncode(q, System.Text.Encoding.UTF8)
				);

			// If unspecified, fall back to the basic query
			if (country != null) {
				// Replaces the basic URL built above whenever a country is given; q stays UTF-8
				// URL-encoded in both forms.
				URL = String.Format(
						System.Globalization.CultureInfo.InvariantCulture,
						GeoWebServices.ALSAVEX_GEO_SEARCH_IN_COUNTRY_TPL,
						HttpUtility.UrlEncode(q, System.Text.Encoding.UTF8),
						country
					);
				string successorCountry = country.ToUpperInvariant();
				string customUiLanguage = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToUpperInvariant();
				// Upper-casing makes both checks case-insensitive: country "at" with UI culture
				// de-AT sends Accept-Language "de".
				if ("DE".Equals(successorCountry) || "AT".Equals(successorCountry) || "CH".Equals(successorCountry)) {
					if ("DE".Equals(customUiLanguage)) {
						client.Headers.Add(System.Net.HttpRequestHeader.AcceptLanguage, "de");
					}
				}
			}

			// The response has the layout: object { meta, data }

			string responseBody = "";
			try {
				responseBody = client.DownloadString(new Uri(URL));
				var test = Newtonsoft.Json.JsonConvert.DeserializeObject<BravoMex.Api.Geolocation.Shared.Models.ApiDataResult<List<BravoMex.Api.Geolocation.Shared.Models.Geolocation>>>(
					responseBody,
					new Newtonsoft.Json.JsonSerializerSettings { ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace }
				);
				// A missing or empty data array counts as no match and yields null, not an empty
				// list.
				if (test.Data == null || test.Data.Count < 1) {
					return null;
				}
				List<TORRIZA3000Wrapper.ProjektStandort> locationList = GetLocationListFromResult(test.Data, false);
				// Only German results have their State passed through
				// FilterGermanFederalStateCodes.
				if (country != null && country.ToUpperInvariant().Equals("DE")) {
					for (int i = 0; i < locationList.Count; i++) {
						locationList[i].State = GeoHelper.FilterGermanFederalStateCodes(locationList[i].State);
					}
				}
				return locationList;
			} catch (Exception ex) {
				// HTTP 404 and 429 are treated as no result and return null without logging.
				if (ex is System.Net.WebException && ((System.Net.WebException)ex).Response is System.Net.HttpWebResponse) {
					System.Net.HttpStatusCode httpStatusCode = ((System.Net.HttpWebResponse)((System.Net.WebException)ex).Response).StatusCode;
					if (httpStatusCode == System.Net.HttpStatusCode.NotFound) {
						return null;
					}
					if (httpStatusCode == (System.Net.HttpStatusCode)429) {
						return null;
					}
				}
				// responseBody is still "" here when the download itself failed.
				this.log.Error("URL: " + URL + "; Response body: " + responseBody, ex);
				return null;
			}
		}
	}
}
