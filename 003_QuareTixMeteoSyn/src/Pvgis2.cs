/*
 * Downloads a typical-year hourly weather dataset for a geographic point from a JSON web service,
 * parses it into a LocationWithHourlyValues, and shifts the hourly series by a time-zone offset.
 * GetData drives the flow: DownloadPvgis2Data builds the query and fetches text, ExtractData maps
 * 8760 hourly rows and location fields, and the combined offset then rotates the four series by
 * whole hours and blends neighbouring G values for the fractional part. Download and parse
 * failures surface as an empty string, null or None rather than exceptions. Two helpers convert
 * degree/minute/second coordinate strings to signed decimals.
 */
using System;
using System.Net;
using System.Linq;
using log4net;
using Newtonsoft.Json;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Infrastructure;
using System.Text.RegularExpressions;
using System.Globalization;

using System.Collections.Generic;

namespace QuareTix.MeteoSyn
{
    public class Pvgis2
    {
        /// <summary>
        /// Placeholders {0} and {1} take latitude and longitude, formatted with invariant culture
        /// so the decimal separator is always a dot.
        /// </summary>
        readonly string _pvgisInterfaceNew = "https://re.jrc.ec.europa.eu/api/shortTMY?lat={0}&lon={1}";

        public bool PvgisDataAvailable(GeoPoint point)
        {
            try
            {
                // A failed download yields an empty string, so this reports no data without
                // throwing.
                if (DownloadPvgis2Data(point, _pvgisInterfaceNew) == "") return false;
                var Lines = DownloadPvgis2Data(point, _pvgisInterfaceNew).Split('\n').ToList();
                var nonEmptyLines = Lines. Count(x => !string.IsNullOrEmpty(x));
                return nonEmptyLines > 0;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public double Lat;
        public double Lon;
        readonly ILog _log = LogManager.GetLogger(typeof(Pvgis2));

        public Pvgis2()
        {
        }


        /// <summary>
        /// Appends the optional radiation database to the query, and for PVGIS-SARAH strips any
        /// "&amp;usehorizon=1" from it; any exception is logged and an empty string returned, which
        /// every caller treats as failure.
        /// </summary>
        private string DownloadPvgis2Data(GeoPoint p, string interfaceString, string radDatabase = "")
        {
            string s = String.Format(CultureInfo.InvariantCulture, interfaceString, p.Lat, p.Lon);
            if (!string.IsNullOrEmpty(radDatabase))
            {
                s += "&raddatabase=" + radDatabase;
                if (radDatabase == "PVGIS-SARAH")
                {
                    s = s.Replace("&usehorizon=1", string.Empty);
                }
            }

            string downloadedContent = string.Empty;
            try
            {
                using (WebClient wc = new WebClient())
                {
                    downloadedContent = wc.DownloadString(s);
                }
            }
            catch (Exception ex)
            {
                _log.Error("PVGIS.EU - Webservice exception on " + s, ex);
            }
            return downloadedContent;
        }



        public Maybe<LocationWithHourlyValues> GetData(GeoPoint point, string radiationDb = "")
        {

            string rawContent = DownloadPvgis2Data(point, (_pvgisInterfaceNew), radiationDb);
            if (rawContent == string.Empty)
            {
                return Maybe<LocationWithHourlyValues>.None;
            }
            // ExtractData overwrites radiationDb with the database named in the response, so the
            // next download requests that database explicitly.
            LocationWithHourlyValues lhv = ExtractData(rawContent, ref radiationDb);
            if (lhv == null)
            {
                return Maybe<LocationWithHourlyValues>.None;
            }
            string rawContentMeta = DownloadPvgis2Data(point, _pvgisInterfaceNew, radiationDb);
            // The offset is the GeoWebServices time zone plus the offset parsed from the response
            // metadata, which is 0 when it cannot be parsed.
            double timeZone = new GeoWebServices().GetTimeZone(point, true) + ExtractTimeZoneFromMetaData(rawContentMeta);
            // The cast truncates toward zero: 5.5 gives 5 and 0.5, while -3.5 gives -3 and -0.5,
            // so the fraction carries the sign of the offset.
            int timeJumpInteger = (int) timeZone;
            double timeJumpDecimal = timeZone - timeJumpInteger;

            // Rotates all four series cyclically so that new[i] = old[i - k], wrapping within 8760
            // hours; with k = 2, new[0] = old[8758] and new[2] = old[0].
            if ((timeJumpInteger > 0) || (timeJumpInteger < 0))
            {
                List<double> newG = new List<double>();
                List<double> newT = new List<double>();
                List<double> newF = new List<double>();
                List<double> newH = new List<double>();

                for (int i = 0; i < 8760; i++)
                {
                    int oldIndex = i - timeJumpInteger;
                    if (oldIndex > 8759)
                        oldIndex = oldIndex - 8760;
                    if (oldIndex < 0)
                        oldIndex = oldIndex + 8760;
                    newG.Add(lhv.G[oldIndex]);
                    newT.Add(lhv.T[oldIndex]);
                    newF.Add(lhv.F[oldIndex]);
                    newH.Add(lhv.H[oldIndex]);
                }

                lhv.G = newG.ToArray();
                lhv.T = newT.ToArray();
                lhv.F = newF.ToArray();
                lhv.H = newH.ToArray();
            }

            // A positive fraction d blends each G value with the previous hour as (1-d)*G[i] +
            // d*G[i-1]; with d = 0.5 this is the plain average, and G[0] is kept as is. T, F and H
            // only receive the whole-hour shift.
            if (timeJumpDecimal > 0)
            {
                List<double> newG = new List<double>();
                newG.Add(lhv.G[0]);
                for (int i = 1; i < lhv.G.Length; i++)
                {
                    double approxHigh = lhv.G[i];
                    double approxLow = lhv.G[i - 1];
                    double newApprox = (1 - timeJumpDecimal) * approxHigh + (timeJumpDecimal) * approxLow;
                    newG.Add(newApprox);
                }
                lhv.G = newG.ToArray();
            }

            // A negative fraction d blends with the following hour as (1+d)*G[i] + (-d)*G[i+1],
            // and the last hour, index 8759, is appended unchanged.
            if (timeJumpDecimal < 0)
            {
                List<double> newG = new List<double>();
                for (int i = 0; i < lhv.G.Length - 1; i++)
                {
                    double approxHigh = lhv.G[i];
                    double approxLow = lhv.G[i + 1];
                    double newApprox = (1 + timeJumpDecimal) * approxHigh + (-timeJumpDecimal) * approxLow;
                    newG.Add(newApprox);
                }
                newG.Add(lhv.G[8759]);
                lhv.G = newG.ToArray();
            }

            return Maybe<LocationWithHourlyValues>.Some(lhv);
        }

        /// <summary>
        /// Takes the tz value after its colon: the first two characters are read as hours and the
        /// next two as minutes, so "0530" gives 5 + 30/60 = 5.5. Any parse failure returns 0.
        /// </summary>
        private double ExtractTimeZoneFromMetaData(string input)
        {
            try
            {
                dynamic metaData = JsonConvert.DeserializeObject(input);
                string timeZone = (string)metaData["inputs"]["meteo_data"]["location"]["variables"]["tz"]["0"];
                double h = double.Parse(timeZone.Split(':')[1].Substring(0, 2), CultureInfo.InvariantCulture);
                double m = double.Parse(timeZone.Split(':')[1].Substring(2, 2), CultureInfo.InvariantCulture);
                return h + m / 60;
            }
            catch (Exception)
            {
            }
            return 0;
        }

        /// <summary>
        /// Reads elevation, year range and database names from inputs, then maps 8760 rows of
        /// outputs.tmy_hourly by index: G(i) to G, T2m to T, RH to H and WS10m to F. Any exception,
        /// including fewer rows, returns null, which GetData turns into None.
        /// </summary>
        public LocationWithHourlyValues ExtractData(string content, ref string radiationDb)
        {
            try
            {
                dynamic result = JsonConvert.DeserializeObject(content);

                LocationWithHourlyValues lhv = new LocationWithHourlyValues();
                lhv.location = new Location();

                lhv.location.Alt = double.Parse(result.inputs.location.elevation.ToString(), CultureInfo.InvariantCulture);
                lhv.location.Country = "";
                lhv.location.DSource = result.inputs.meteo_data.radiation_db.ToString() +
                    "; Solar Radiation Database =" + result.inputs.meteo_data.meteo_db.ToString();
                lhv.location.FileName = "";
                lhv.location.Fm = 0;
                lhv.location.GEnd = int.Parse(result.inputs.meteo_data.year_max.ToString());
                lhv.location.Gm = 0;
                lhv.location.GNearestStationStart = 0;
                lhv.location.GNearestStationEnd = 0;
                lhv.location.GStart = int.Parse(result.inputs.meteo_data.year_min.ToString());
                lhv.location.Name = "";
                lhv.location.ShareOfSatelliteData = 1.0;
                radiationDb = result.inputs.meteo_data.radiation_db.ToString();
                for (int i = 0; i < 8760; i++)
                {
                    dynamic ac = result.outputs.tmy_hourly[i];
                    lhv.G[i] = double.Parse(ac["G(i)"].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    lhv.T[i] = double.Parse(ac["T2m"].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    lhv.H[i] = double.Parse(ac["RH"].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    lhv.F[i] = double.Parse(ac["WS10m"].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                }
                return lhv;
            }
            catch (Exception ex)
            {
            }
            return null;
        }


        /// <summary>
        /// Splits the text on °, ' and " into three numeric parts; for example 48°30'36"N gives 48
        /// + 30/60 + 36/3600 = 48.51. A string containing S or W is negated.
        /// </summary>
        public double ExtractCoordinateAndConvertToDouble(string input)
        {
            Regex r = new Regex("°|\'|\"");  //The lat and long is formated with ° as splitter
            string[] splitted = r.Split(input);
            double cordinate = ConvertCoordinatesToDouble(splitted[0], splitted[1], splitted[2]);
            if (input.Contains("S"))
            {
                cordinate = cordinate * (-1);
            }
            if (input.Contains("W"))
            {
                cordinate = cordinate * (-1);
            }
            return cordinate;
        }

        public double ConvertCoordinatesToDouble(string hour, string minute, string second)
        {
            return Convert.ToDouble(hour) + Convert.ToDouble(minute) / 60 + Convert.ToDouble(second) / 3600;
        }

    }



}
