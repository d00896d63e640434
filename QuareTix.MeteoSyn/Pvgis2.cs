/*
 * Fetches a typical-year hourly series of horizontal irradiance, temperature, humidity and wind
 * speed for a point from a PVGIS-style web API and aligns it to local time. GetData first
 * downloads the TMY JSON, parses it with ExtractData (which also reports the radiation database
 * actually used), then downloads one hourly series for that database only to read the minute
 * offset of its timestamps. That offset plus the time zone offset is split into whole hours,
 * applied as a circular rotation of all four arrays, and a fractional part, applied by linear
 * interpolation to irradiance only. PvgisDataAvailable is a separate pre-check built on the same
 * downloader.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Infrastructure;
using Newtonsoft.Json;
using BravoMex.Common;

namespace QuareTix.MeteoSyn
{
    public class Pvgis2
    {
        public double Lat, Lon;
        private readonly log4net.ILog log;

        private readonly string DataSource = "PVGIS-SARAH3";
        /// <summary>
        /// The service's host, a setting (appSettings key "PvgisHost").
        /// </summary>
        public static string Host { get; set; } = ConfigurationManager.AppSettings["PvgisHost"] ?? "https://re.jrc.ec.europa.eu";
        /// <summary>
        /// The hourly series is fixed to the single year 2005; GetData uses it only for its first
        /// timestamp.
        /// </summary>
        private static string UrlHourly => Host + "/api/v5_3/seriescalc?lat={0}&lon={1}&startyear=2005&endyear=2005&outputformat=json";
        private static string UrlTmy => Host + "/api/v5_3/tmy?lat={0}&lon={1}&outputformat=json";
        /// <summary>
        /// The response is read as one integer per line, one per listed database.
        /// </summary>
        private static string UrlExtent => Host + "/api/v5_3/extent?lat={0}&lon={1}&js=1&database=PVGIS-SARAH3,PVGIS-ERA5";
        private static string UrlPreExtent => Host + "/api/v5_3/getelevation?lat={0}&lon={1}&js=1";

        public Pvgis2()
        {
            log = log4net.LogManager.GetLogger(typeof(Pvgis2));

        }

        public bool PvgisDataAvailable(GeoPoint point)
        {
            try
            {
                string responserPre = DownloadData(point, UrlPreExtent, "");
                // Compares the raw response text, so a failed download (empty string) counts as
                // accepted here and is rejected by the extent step instead.
                bool pointAccepted = (responserPre != "-9999.0");
                if (!pointAccepted)
                {
                    return false;
                }

                string responser = DownloadData(point, UrlExtent,"");
                var responsers = responser.Split('\n').ToList();

                // Blank lines add zero; a non-integer line throws and the catch returns false. For
                // an empty response Split yields one empty entry, so the sum is 0 and the result
                // is false.
                int sum = responsers.Sum(x => string.IsNullOrEmpty(x) ? 0 : int.Parse(x));
                bool dataAvailable = (sum > 0);
                return pointAccepted && dataAvailable;
            }

            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the response body, or an empty string after logging when the request fails, so
        /// callers test for empty instead of catching.
        /// </summary>
        private string DownloadData(GeoPoint loc, string urlTemplate, string radiationDb = "")
        {

            string rdb = radiationDb;

            // Invariant culture keeps a dot as decimal separator in the coordinates whatever the
            // machine locale.
            string url = string.Format(CultureInfo.InvariantCulture, urlTemplate, loc.Lat, loc.Lon);

            if (!string.IsNullOrEmpty(rdb))
            {
                url += "&raddatabase=" + rdb;
                if (rdb == "PVGIS-SARAH") url = url.Replace("/v5_2",string.Empty);
            }

            string contentTmy = string.Empty;
            try
            {
                using (var downloader = new WebClient())
                {
                    contentTmy = downloader.DownloadString(url);
                }
            }
            catch (Exception e)
            {
                log.Error("Exception when querying " + url, e);
            }

            return contentTmy;
        }

        /// <summary>
        /// Returns None when the TMY download is empty or cannot be parsed; a failed hourly
        /// download does not stop it, it just contributes no minute offset.
        /// </summary>
        public Maybe<LocationWithHourlyValues> GetData(GeoPoint point, string radiationDb = "")
        {
            var contentTmy2 = DownloadData(point, UrlTmy, radiationDb);
            if (contentTmy2 == String.Empty)
            {
                return Maybe<LocationWithHourlyValues>.None;
            }

            // ExtractData overwrites radiationDb with the database named in the TMY response, so
            // the hourly request below uses the same one.
            var extracted = ExtractData(contentTmy2, ref radiationDb);
            if (extracted == null)
            {
                return Maybe<LocationWithHourlyValues>.None;
            }

            var contentHourly = DownloadData(point, UrlHourly, radiationDb);
            // Example: a zone offset of 1 plus timestamps at minute 10 gives 1.1667 hours.
            double timeShiftFloat = new GeoWebServices().GetTimeZone(point, true) + GetTimeshiftFromHourlyData(contentHourly);
            // The cast truncates toward zero, so -2.5 gives -2 whole hours and a rest of -0.5; the
            // rest always has the sign of the total.
            var timeShift = (int)timeShiftFloat;
            double restShift = timeShiftFloat - timeShift;

            if (timeShift > 0 || timeShift < 0)
            {
                var gList = new System.Collections.Generic.List<double>();
                var tList = new System.Collections.Generic.List<double>();
                var fList = new System.Collections.Generic.List<double>();
                var hList = new System.Collections.Generic.List<double>();

                // Output hour i takes input hour i - timeShift, wrapping around the year. With
                // timeShift 1, output hour 0 takes the last input hour and the series moves one
                // hour later.
                for (int i = 0; i < WbvConstants.HoursInYear; i++)
                {
                    var loc = i - timeShift;

                    int index = loc;
                    if (index >= WbvConstants.HoursInYear) index -= WbvConstants.HoursInYear;
                    if (index < 0) index += WbvConstants.HoursInYear;

                    gList.Add(extracted.G[index]);
                    tList.Add(extracted.T[index]);
                    fList.Add(extracted.F[index]);
                    hList.Add(extracted.H[index]);
                }
                extracted.G = gList.ToArray();
                extracted.T = tList.ToArray();
                extracted.F = fList.ToArray();
                extracted.H = hList.ToArray();
            }


            // Positive rest blends each hour with the one before: with rest 0.1667, G[i] becomes
            // 0.8333*G[i] + 0.1667*G[i-1]. The first hour is kept as is, so the array length stays
            // the same.
            if (restShift > 0)
            {
                var gInterpolated = new System.Collections.Generic.List<double> { extracted.G[0] };

                for (int i = 1; i < extracted.G.Length; i++)
                {
                    var current = extracted.G[i];
                    var prev = extracted.G[i - 1];
                    var interpol2 = ((1 - restShift) * current + restShift * prev);

                    gInterpolated.Add(interpol2);
                }

                extracted.G = gInterpolated.ToArray();

            }

            // Negative rest blends with the following hour: with rest -0.5, G[i] becomes 0.5*G[i]
            // + 0.5*G[i+1]; the final hour is copied unchanged to keep the length.
            if (restShift < 0)
            {
                var gInterpolated = new System.Collections.Generic.List<double>();
                for (int i = 0; i < extracted.G.Length-1; i++)
                {
                    var current = extracted.G[i];
                    var after = extracted.G[i + 1];
                    var interpol2 = ((1 + restShift) * current + -restShift * after);

                    gInterpolated.Add(interpol2);
                }

                gInterpolated.Add(extracted.G[8759]);

                extracted.G = gInterpolated.ToArray();
            }
            return Maybe<LocationWithHourlyValues>.Some(extracted);
        }

        /// <summary>
        /// Reads the first hourly timestamp, expected as date:HHMM, and returns its time part in
        /// hours; "20050101:0010" gives 0 + 10/60 = 0.1667. Any parse failure, including empty
        /// content, returns 0.
        /// </summary>
        private double GetTimeshiftFromHourlyData(string contentHourlyForTimeshift)
        {
            try
            {
                dynamic input = JsonConvert.DeserializeObject<object>(contentHourlyForTimeshift);
                string y = (string)input.outputs.hourly[0].time;

                double
                    hours1 = double.Parse(y.Split(':')[1].Substring(0, 2), CultureInfo.InvariantCulture),
                    min1 = double.Parse(y.Split(':')[1].Substring(2, 2), CultureInfo.InvariantCulture);

                return (hours1 + min1/60);

            }
            catch (Exception)
            {
            }

            return 0;
        }

        /// <summary>
        /// Fills the location metadata and the four hourly arrays from a TMY JSON response; any
        /// missing field or bad number makes it return null and leaves radiationDb unchanged.
        /// </summary>
        public LocationWithHourlyValues ExtractData(string content, ref string radiationDb)
        {
            try
            {
                dynamic input = JsonConvert.DeserializeObject<object>(content);
                var returner = new LocationWithHourlyValues();
                var location = new Location();

                location.Alt = Double.Parse(input.inputs.location.elevation.ToString(), CultureInfo.InvariantCulture);
                location.Country = "";
                location.DSource = input.inputs.meteo_data.radiation_db.ToString() + "/" + input.inputs.meteo_data.meteo_db.ToString();

                location.FileName = "";
                location.Fm = 0;
                location.GEnd = Int32.Parse(input.inputs.meteo_data.year_max.ToString());
                location.Gm = 0;

                location.GNearestStationStart = 0;
                location.GNearestStationEnd = 0;
                location.GStart = Int32.Parse(input.inputs.meteo_data.year_min.ToString());
                location.Name = "";

                location.ShareOfSatelliteData = 1;

                returner.location = location;

                radiationDb = input.inputs.meteo_data.radiation_db.ToString();

                // Expects at least HoursInYear entries in tmy_hourly; fewer makes the indexer
                // throw and the method return null.
                for (int i = 0; i < WbvConstants.HoursInYear; i++)
                {
                    var outputs = input.outputs.tmy_hourly[i];
                    returner.G[i] = Double.Parse(outputs["G(h)"].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    returner.T[i] = Double.Parse(outputs["T2m"].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    returner.H[i] = Double.Parse(outputs["RH"].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    returner.F[i] = Double.Parse(outputs["WS10m"].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                }

                return returner;

            }
            catch (Exception)
            {
            }


            return null;
        }

        /// <summary>
        /// Regex.Split puts the captured groups into the result, so entries 1 to 3 are degrees,
        /// minutes and seconds. Example: "\t12°30'36" gives 12 + 30/60 + 36/3600 = 12.51.
        /// </summary>
        public double ExtractCoordinateAndConvertToDouble(string input)
        {
            var pattern = @"\t(.*)°(\d\d)'(\d{1,3})";
            var reg = new Regex(pattern);
            var splittedCoords = reg.Split(input);
            var result = ConvertCoordinatesToDouble(splittedCoords[1], splittedCoords[2], splittedCoords[3]);
            // The hemisphere words are searched anywhere in the input string.
            if (input.Contains("South")) result *= -1;
            if (input.Contains("West")) result *= -1;
            return result;
        }

        public double ConvertCoordinatesToDouble(string hour, string minute, string second)
        {
            return Convert.ToDouble(hour) + Convert.ToDouble(minute) / 60 + Convert.ToDouble(second) / 3600;
        }

    }
}
