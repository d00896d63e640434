/*
 * Finds out which NREL solar datasets cover a point and downloads one year of hourly irradiance,
 * temperature, wind speed and, for some datasets, relative humidity as CSV. GetData builds an
 * NRELRequest and hands it to DownloadData. DownloadData checks availability, picks the first
 * preferred dataset that is available, builds the download URL and stores the raw CSV text in the
 * request. ExtractData then parses that text into a LocationWithHourlyValues, and GetData sets its
 * time zone from GeoWebServices. Any failure along the way ends as an empty Maybe rather than an
 * exception, except for errors that DownloadData does not catch.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Infrastructure;
using log4net;
using BravoMex.Common;

namespace QuareTix.MeteoSyn {
  /// <summary>
  /// Holds no per-call state beyond the logger and default lists, so each GetData call builds its
  /// own request object.
  /// </summary>
  public class NRELMeteosat {
    public const string ConfigSectionItemNrelEmail = "NREL-Email";
    public const string ConfigSectionItemNrelApiKey = "NREL-ApiKey";
    /// <summary>
    /// Format placeholders, filled by DownloadData: {0} API key, {1} attributes from Parameters,
    /// {2} names from Dataset, {3} interval from Resolution, {4} email, {5} longitude, {6}
    /// latitude, {7} ApiPath. The point is written longitude first, as WKT expects.
    /// </summary>
    private const string DeepUrl = "/api/nsrdb/v2/solar/{7}-download.csv?api_key={0}&wkt=POINT({5} {6})&attributes={1}&names={2}&utc=false&leap_day=false&interval={3}&email={4}";
    /// <summary>
    /// The hosts of the data and of the site counts, settings (appSettings keys "NrelHost",
    /// "NrelMapsHost").
    /// </summary>
    public static string BaseUrl { get; set; } = ConfigurationManager.AppSettings["NrelHost"] ?? "https://developer.nrel.gov";
    public static string MapsHost { get; set; } = ConfigurationManager.AppSettings["NrelMapsHost"] ?? "https://maps-api.nrel.gov";
    private readonly ILog log;
    /// <summary>
    /// The order sets priority. DownloadData takes the first entry whose dataset is reported
    /// available, so TGY wins over TMY, TDY and PSM3 when all exist.
    /// </summary>
    private List<DatasetType> DefaultPreferredDataset = new List<DatasetType>() { DatasetType.tgy, DatasetType.tmy, DatasetType.tdy, DatasetType.psm3tmy };
    /// <summary>
    /// Always reassigned to the request. Relative humidity is appended separately only for datasets
    /// chosen with it.
    /// </summary>
    private string DefaultRequestedParameters = "ghi,air_temperature,wind_speed";

    public NRELMeteosat() {
      log = LogManager.GetLogger(typeof(NRELMeteosat));
    }

    /// <summary>
    /// Any exception from the availability query counts as "not available" instead of reaching the
    /// caller.
    /// </summary>
    public bool MeteoSatDataAvailable(GeoPoint point) {
      try {
        return CheckForAvailability(point).AnyAvailable();
      } catch (Exception) {
      }
      return false;
    }

    /// <summary>
    /// Uses the keyless site-count endpoint on MapsHost. Every flag stays false when the call or
    /// the parse fails, because the exception is logged and the fresh response is returned.
    /// </summary>
    private AvailabilityResponse CheckForAvailability(GeoPoint loc) {
      var availabilityResponse = new AvailabilityResponse();
      string requestUri = string.Empty;
      // ToString uses the current culture, so a latitude such as 47,5 becomes 47.5 for the query
      // string.
      var lat = loc.Lat.ToString().Replace(",", ".");
      var lon = loc.Lon.ToString().Replace(",", ".");
      requestUri = $"{MapsHost}/bigdata/v2/site-count?wkt=POINT({lon} {lat})";
      string responseData = string.Empty;
      try {
        using (System.Net.WebClient wc = new System.Net.WebClient()) {
          // Every hyphen is removed from the response text before deserialising, so hyphenated
          // keys line up with the hyphen-free property names. This also removes minus signs from
          // any values.
          var resultMeteosatTwo = JsonConvert.DeserializeObject<Api.Models.NRELMeteosatAvailablityResponseTwo>(wc.DownloadString(requestUri).Replace("-", "")).ToMaybe();
          if (resultMeteosatTwo.HasValue) {
            availabilityResponse.HimawariTmy = Convert.ToBoolean(resultMeteosatTwo.Value.outputs.himawaritmy);
            availabilityResponse.Psm3Tmy = Convert.ToBoolean(resultMeteosatTwo.Value.outputs.psm3tmy);
            availabilityResponse.MeteostatTgy = Convert.ToBoolean(resultMeteosatTwo.Value.outputs.nsrdbmsgv100tgy);
            availabilityResponse.MeteostatTmy = Convert.ToBoolean(resultMeteosatTwo.Value.outputs.nsrdbmsgv100tmy);
            availabilityResponse.MeteostatTdy = Convert.ToBoolean(resultMeteosatTwo.Value.outputs.nsrdbmsgv100tdy);
          }
        }
      } catch (Exception ex) {
        log.Error($"Exception when querying {requestUri}", ex);
      }
      return availabilityResponse;
    }

    /// <summary>
    /// Falls back to the keyless overload when no user is given or the user fails validation.
    /// Otherwise it asks the data-query endpoint, which needs the API key.
    /// </summary>
    private AvailabilityResponse CheckForAvailability(GeoPoint loc, NRELUser user) {

      if (user == null || !user.ValidateInputs()) {
        return CheckForAvailability(loc);
      }

      var availabilityResponse = new AvailabilityResponse();
      string requestUri = string.Empty;
      var lat = loc.Lat.ToString().Replace(",", ".");
      var lon = loc.Lon.ToString().Replace(",", ".");
      requestUri = BaseUrl + "/api/solar/nsrdb_data_query.json?api_key=" + user.ApiKey + "&lat=" + lat + "&lon=" + lon;
      string responseData = string.Empty;
      try {
        using (System.Net.WebClient wc = new System.Net.WebClient()) {
          var resultMeteosatOne = JsonConvert.DeserializeObject<Api.Models.NRELMeteosatAvailablityResponseOne>(wc.DownloadString(requestUri)).ToMaybe();
          if (resultMeteosatOne.HasValue) {
            // Each flag is true only when the first output whose displayName holds the given words
            // has a non-empty availableYears. A missing output or a null array yields null, and
            // null > 0 is false.
            availabilityResponse.HimawariTmy = resultMeteosatOne.Value.outputs.Where(o => o.displayName.Contains("TMY") && o.displayName.Contains("Himawari")).FirstOrDefault()?.availableYears?.Length > 0;
            availabilityResponse.Psm3Tmy = resultMeteosatOne.Value.outputs.Where(o => o.displayName.Contains("Physical Solar Model v3 TMY")).FirstOrDefault()?.availableYears?.Length > 0;
            availabilityResponse.MeteostatTgy = resultMeteosatOne.Value.outputs.Where(o => o.displayName.Contains("TGY") && o.displayName.Contains("NSRDB")).FirstOrDefault()?.availableYears?.Length > 0;
            availabilityResponse.MeteostatTmy = resultMeteosatOne.Value.outputs.Where(o => o.displayName.Contains("TMY") && o.displayName.Contains("NSRDB")).FirstOrDefault()?.availableYears?.Length > 0;
            availabilityResponse.MeteostatTdy = resultMeteosatOne.Value.outputs.Where(o => o.displayName.Contains("TDY") && o.displayName.Contains("NSRDB")).FirstOrDefault()?.availableYears?.Length > 0;
          }
        }
      } catch (Exception ex) {
        // The key is masked so it does not reach the log.
        log.Error($"Exception when querying {requestUri.Replace(user.ApiKey, "***")}", ex);
      }
      return availabilityResponse;
    }

    /// <summary>
    /// Returns the same request object in every case. Callers treat a null or empty Response as "no
    /// data".
    /// </summary>
    private async Task<NRELRequest> DownloadData(NRELRequest req) {
      if (!req.User.ValidateInputs()) {
        return req;
      }
      string dataUrl;
      string requestUrl;
      // Availability is checked with the keyless overload, even though a user is present.
      var resultValueAvailability = CheckForAvailability(req.RequestedLocation);
      if (!resultValueAvailability.AnyAvailable()) {
        return req;
      }
      req.Parameters = DefaultRequestedParameters;
      // The allowed-parameter list that Validate checks against. Parameters may reach this set
      // only when the chosen dataset adds relative humidity.
      string submitParameters = DefaultRequestedParameters + ",relative_humidity";
      if (req.PrefereedDatasets == null) {
        req.PrefereedDatasets = DefaultPreferredDataset;
      }
      // For psm3tmy, PSM3 is tried before Himawari. Relative humidity is requested for the NSRDB
      // and Himawari paths, not for PSM3. If no entry matches, ApiPath and Dataset stay null and
      // Validate rejects the request.
      foreach (var value in req.PrefereedDatasets) {
        if (value == DatasetType.tgy && resultValueAvailability.MeteostatTgy || value == DatasetType.tmy && resultValueAvailability.MeteostatTmy || value == DatasetType.tdy && resultValueAvailability.MeteostatTdy) {
          req.Dataset = value.ToString();
          req.ApiPath = "nsrdb-msg-v1-0-0-" + req.Dataset;
          req.Parameters += ",relative_humidity";
          break;
        } else if (value == DatasetType.psm3tmy && resultValueAvailability.Psm3Tmy) {
          req.Dataset = "tmy";
          req.ApiPath = "psm3-2-2-tmy";
          break;
        } else if (value == DatasetType.psm3tmy && resultValueAvailability.HimawariTmy) {
          req.Dataset = "tmy";
          req.ApiPath = "himawari-tmy";
          req.Parameters += ",relative_humidity";
          break;
        }
      }
      // Each comma-separated parameter is checked with a substring test against submitParameters.
      // For example, "ghi,air_temperature,wind_speed,relative_humidity" passes.
      if (!req.Validate(submitParameters)) {
        return req;
      }

      dataUrl = string.Format(
      CultureInfo.InvariantCulture,
      DeepUrl,
      req.User.ApiKey,
      req.Parameters,
      req.Dataset,
      req.Resolution,
      req.User.Email,
      req.RequestedLocation.Lon,
      req.RequestedLocation.Lat,
      req.ApiPath);
      requestUrl = BaseUrl + dataUrl;

      using (HttpClient httpClient = new HttpClient()) {
        httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/x-www-form-urlencoded"));
        httpClient.DefaultRequestHeaders.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue() { NoCache = true };
        try {
          // On a non-success status, the text after the last "errors" occurrence is logged.
          // EnsureSuccessStatusCode then throws HttpRequestException, which is caught, so Response
          // stays unset. Other exception types, such as a timeout cancellation, are not caught
          // here.
          HttpResponseMessage response = await httpClient.GetAsync(requestUrl);
          var data = await response.Content.ReadAsStringAsync();
          if (!response.IsSuccessStatusCode) {
            var errorResults = data.Split(new string[] { "errors" }, StringSplitOptions.None);
            log.Error(errorResults.LastOrDefault());
          }
          response.EnsureSuccessStatusCode();
          req.Response = data;
          return req;
        } catch (HttpRequestException e) {
          log.Error($"Error in DownloadData: {e.Message}", e);
        }
      }
      return req;
    }

    public Maybe<LocationWithHourlyValues> GetData(GeoPoint point, NRELUser user, List<DatasetType> PreferredTypes = null) {
      var req = new NRELRequest();
      req.User = user;
      req.RequestedLocation = point;
      req.PrefereedDatasets = PreferredTypes;
      // Blocks on the async download. An exception that escapes DownloadData surfaces wrapped in
      // an AggregateException.
      var result = DownloadData(req).Result;
      if (string.IsNullOrEmpty(result.Response)) {
        return Maybe<LocationWithHourlyValues>.None;
      }
      // A body containing a 400 status field is treated as an error payload rather than CSV.
      if (result.Response.Contains("\"status\":400")) {
        return Maybe<LocationWithHourlyValues>.None;
      }
      var lv = ExtractData(result);
      if (lv == null) {
        return Maybe<LocationWithHourlyValues>.None;
      }
      var geoService = new GeoWebServices();
      var timezone = geoService.GetTimeZone(point, true);
      // Replaces the time zone parsed from the CSV header with the one from GeoWebServices.
      lv.location.TZone = timezone;
      return Maybe<LocationWithHourlyValues>.Some(lv);
    }

    private double GetTimeshiftFromHourlyData(string contentHourlyForTimeshift) {
      try {
        dynamic hourlyData = JsonConvert.DeserializeObject(contentHourlyForTimeshift);
        string time = hourlyData.outputs.hourly[0].time;
        var hours = double.Parse(time.Split(':')[1].Substring(0, 2), CultureInfo.InvariantCulture);
        var mins = double.Parse(time.Split(':')[1].Substring(2, 2), CultureInfo.InvariantCulture);
        return hours + mins / 60;
      } catch (Exception) {
      }
      return 0;
    }

    private LocationWithHourlyValues ExtractData(NRELRequest req) {
      var gv = new LocationWithHourlyValues();
      try {
        log.Error("NRELMeteosat - GetData - ExtractData - Start");
        var lines = req.Response.Split('\n');
        var locData = lines[1].Split(',');
        log.Error("NRELMeteosat - GetData - ExtractData - Step 1");
        var values = lines[2].Split(',');
        int indexGhiData = -1;
        int indexTempData = -1;
        int indexWindSpeedData = -1;
        int indexRelativeHumidityData = -1;
        // Columns are located by their header text. A column that is not found keeps index -1, and
        // the matching array is left untouched.
        for (int i = 0; i < values.Length; i++) {
          if (values[i] == "GHI") {
            indexGhiData = i;
          } if (values[i] == "Wind Speed") {
            indexWindSpeedData = i;
          } else if (values[i] == "Temperature") {
            indexTempData = i;
          } else if (values[i] == "Relative Humidity") {
            indexRelativeHumidityData = i;
          }
        }
        log.Error("NRELMeteosat - GetData - ExtractData - Step 2");
        // Site metadata is read by position: field 0 is the source, 1 the name, 4 the country, 7
        // the time zone and 8 the elevation.
        Maybe<double> elevation = Double.Parse(locData[8], CultureInfo.InvariantCulture);
        Maybe<double> timezone = Double.Parse(locData[7], CultureInfo.InvariantCulture);
        var dsource = locData[0] + " " + req.Dataset.ToUpper();
        // Both PSM3 and Himawari downloads are labelled PSM3-TMY, since their Dataset value is
        // "tmy" in both cases.
        if (req.ApiPath == "psm3-2-2-tmy" || req.ApiPath == "himawari-tmy") {
          dsource = locData[0] + " PSM3-TMY";
        }
        log.Error("NRELMeteosat - GetData - ExtractData - Step 3");
        gv.location = new Location() { Alt = elevation.Value, Country = locData[4], DSource = dsource, FileName = "", Fm = 0, GEnd = 0, Gm = 0, GNearestStationStart = 0, GNearestStationEnd = 0, GStart = 0, Name = locData[1], ShareOfSatelliteData = 1, TZone = timezone.Value };
        log.Error("NRELMeteosat - GetData - ExtractData - Step 4");
        // The year range starts inverted (current year and 0) so that the first row sets both
        // ends. For example, rows from 1998 and 2010 give 1998 to 2010.
        var minYear = DateTime.Now.Year;
        var maxYear = 0;
        for (int i = 0; i < WbvConstants.HoursInYear; i++) {
          var data = lines[i + 3].Split(',');
          var minStr = data[3];
          if (minStr.Length == 1) {
            minStr = "0" + minStr;
          }
          var hrStr = data[4];
          if (hrStr.Length == 1) {
            hrStr = "0" + hrStr;
          }
          // The first three fields are joined with slashes. DateTime.Parse without a culture reads
          // them in the current culture.
          DateTime ts = DateTime.Parse(data[0] + "/" + data[1] + "/" + data[2] + " " + minStr + ":" + hrStr);
          if (ts.Year < minYear) {
            minYear = ts.Year;
          }
          if (ts.Year > maxYear) {
            maxYear = ts.Year;
          }
          if (indexGhiData >= 0) {
            gv.G[i] = Double.Parse(data[indexGhiData].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
          }
          if (indexTempData >= 0) {
            gv.T[i] = Double.Parse(data[indexTempData].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
          }
          if (indexRelativeHumidityData >= 0) {
            gv.H[i] = Double.Parse(data[indexRelativeHumidityData].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
          }
          if (indexWindSpeedData >= 0) {
            gv.F[i] = Double.Parse(data[indexWindSpeedData].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
          }
        }
        gv.location.GStart = minYear;
        gv.location.GEnd = maxYear;
        gv.location.TStart = minYear;
        gv.location.TEnd = maxYear;
        log.Error("NRELMeteosat - GetData - ExtractData - End");
        return gv;
      } catch (Exception ex) {
        log.Error($"Fehler in ExtractData: {ex.Message}", ex);
      }
      return null;
    }

    public class NRELUser {
      public string ApiKey { get; set; }
      public string Email { get; set; }

      /// <summary>
      /// Requires a non-empty key and email, an email matching emailPattern and a key of at least
      /// 30 characters.
      /// </summary>
      public bool ValidateInputs() {
        if (string.IsNullOrEmpty(ApiKey) || string.IsNullOrEmpty(Email)) {
          return false;
        }
        if (!Regex.IsMatch(Email, emailPattern)) {
          return false;
        }
        if (ApiKey.Length < 30) {
          return false;
        }
        return true;
      }

      /// <summary>
      /// Local part of word characters, hyphens and dots, then one or more dot-terminated labels,
      /// then a final label of at least two characters.
      /// </summary>
      private string emailPattern = "^[\\w\\-\\.]+@([\\w-]+\\.)+[\\w-]{2,}$";
    }

    /// <summary>
    /// Every flag defaults to false, so an unfilled response means that nothing is available.
    /// </summary>
    private class AvailabilityResponse {
      public bool HimawariTmy;
      public bool MeteostatTgy;
      public bool MeteostatTmy;
      public bool MeteostatTdy;
      public bool Psm3Tmy;

      public bool AnyAvailable() {
        return HimawariTmy || MeteostatTgy || MeteostatTdy || MeteostatTmy || Psm3Tmy;
      }
    }

    /// <summary>
    /// Carries input, the chosen dataset and the raw response through DownloadData to ExtractData.
    /// </summary>
    private class NRELRequest {
      public GeoPoint RequestedLocation;
      public NRELUser User;
      public string Dataset;
      public string ApiPath;
      public string Parameters;
      /// <summary>
      /// Sent as the URL interval value.
      /// </summary>
      public string Resolution { get; } = "60";
      public List<DatasetType> PrefereedDatasets;
      public string Response;

      public bool Validate(string defaultParameters) {
        if (!User.ValidateInputs()) {
          return false;
        }
        var paramList = Parameters.Split(',');
        if (paramList.Length < 1) {
          return false;
        }
        foreach (var value in paramList) {
          if (!defaultParameters.Contains(value)) {
            return false;
          }
        }
        if (string.IsNullOrEmpty(ApiPath)) {
          return false;
        }
        if (string.IsNullOrEmpty(Dataset)) {
          return false;
        }
        return true;
      }
    }

    public enum DatasetType {
      tgy,
      tmy,
      tdy,
      /// <summary>
      /// Not an NSRDB path. DownloadData maps it to PSM3 or, failing that, to Himawari, both with
      /// Dataset "tmy".
      /// </summary>
      psm3tmy
    }
  }
}
