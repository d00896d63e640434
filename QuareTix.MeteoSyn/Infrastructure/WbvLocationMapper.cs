/*
 * Converts between a weather-file header and a Location, and builds a short fingerprint of a file.
 * WbvToLocation serves file reading; LocationToWbvHeader goes the other way and fills fixed header
 * fields itself. The header stores longitude and time zone with the opposite sign to Location, so
 * both directions negate them and a round trip restores the values. Hash joins header fields and
 * sums sampled from the hourly series into a dash-separated hex string.
 */
using System;
using System.Globalization;
using BravoMex.Common;
using Double = QuareTix.MeteoSyn.Api.Helper.Double;

namespace QuareTix.MeteoSyn.Api
{
    public class WbvLocationMapper
    {

        /// <summary>
        /// Copies header fields one to one, except that longitude and time zone are negated and the
        /// period is cut down to its start and end years; e.g. header Lon 8.25 becomes Location Lon
        /// -8.25.
        /// </summary>
        public static Location WbvToLocation(WbvHeader wbvHeader)
        {
            Location l = new Location();

            l.Name = wbvHeader.Name;
            l.PCode = wbvHeader.PCode;
            l.Lat = wbvHeader.Lat;
            l.Lon = wbvHeader.Lon * -1;
            l.Country = wbvHeader.Country;
            l.Gm = wbvHeader.Gm;
            l.Tm = wbvHeader.Tm;
            l.DSource = wbvHeader.DSource;
            l.TZone = wbvHeader.TZone * -1;
            l.Alt = wbvHeader.Alt;
            l.GStart = wbvHeader.ZeitraumVon.Year;
            l.GEnd = wbvHeader.ZeitraumBis.Year;
            l.State = wbvHeader.Bundesland;

            // Missing or malformed P10/P90 text (older files) gives 0.
            l.P10 = Double.Parse(wbvHeader.P10, CultureInfo.InvariantCulture).ValueOrDefault(0);
            l.P90 = Double.Parse(wbvHeader.P90, CultureInfo.InvariantCulture).ValueOrDefault(0);

            l.GNearestStationStart = wbvHeader.GNearestStationStart;
            l.GNearestStationEnd = wbvHeader.GNearestStationEnd;

            l.UncertaintyOfInterpolation = wbvHeader.UncertaintyOfInterpolation;
            l.ShareOfSatelliteData = wbvHeader.ShareOfSatelliteData;
            l.YearToYearVariability = wbvHeader.YearToYearVariability;

            // An empty Wmo in the header leaves WmoId at the Location default.
            if (!String.IsNullOrEmpty(wbvHeader.Wmo))
            {
                l.WmoId = wbvHeader.Wmo;
            }

            return l;
        }

        /// <summary>
        /// Reverse mapping is lossy. Only used for testing. Will return a valid header for an exception wbv.
        /// </summary>
        /// <param name="loc">location to map to wbvHeader</param>
        /// <returns></returns>
        public static WbvHeader LocationToWbvHeader(Location loc)
        {
            WbvHeader headerContent = new WbvHeader();
            // Version, content key, NMin and NMax are fixed values, not taken from the location.
            headerContent.Version = 3;
            headerContent.Lat = loc.Lat;
            headerContent.Lon = loc.Lon * -1;
            headerContent.Country = loc.Country;
            headerContent.Alt = loc.Alt;
            headerContent.PCode = loc.PCode;
            headerContent.Name = loc.Name;
            headerContent.DSource = loc.DSource;
            headerContent.Bundesland = loc.State;
            headerContent.Inhalt = "T;G;WGS";
            headerContent.Kennung = "Büro Gardazo";
            headerContent.NMin = 1;

            var tz = loc.TZone * -1;
            headerContent.TZone = tz;

            headerContent.Ztznint = Convert.ToInt32(tz);
            headerContent.NMax = WbvConstants.HoursInYear;
            headerContent.Tm = loc.Tm;
            headerContent.Gm = loc.Gm;

            try
            {
                // The DateTime constructor throws for years outside 1 to 9999, e.g. a GStart of 0;
                // both ends then fall back to DelphiStartTime.
                headerContent.ZeitraumVon = new DateTime(loc.GStart, 1, 1);
                headerContent.ZeitraumBis = new DateTime(loc.GEnd, 12, 31);
            }
            catch (Exception)
            {
                //Set default value to older datetime if zeitraumVon == 2000, as Zeitraum start given from MN, will otherwise exception with: Invalid date 1899.12.30 00:00:00
                headerContent.ZeitraumVon = WbvConstants.DelphiStartTime;
                headerContent.ZeitraumBis = WbvConstants.DelphiStartTime;
            }

            if (!String.IsNullOrEmpty(loc.WmoId))
            {
                headerContent.Wmo = loc.WmoId;
            }
            else
            {
                headerContent.Wmo = String.Empty;
            }

            // The larger of the two values is written as P10 and the smaller as P90, e.g. P10 900
            // and P90 1100 give header P10 "1100" and P90 "900".
            headerContent.P10 = loc.P10 > loc.P90 ? loc.P10.ToString("0.###", CultureInfo.InvariantCulture) : loc.P90.ToString("0.###", CultureInfo.InvariantCulture);
            headerContent.P90 = loc.P10 > loc.P90 ? loc.P90.ToString("0.###", CultureInfo.InvariantCulture) : loc.P10.ToString("0.###", CultureInfo.InvariantCulture);

            headerContent.GNearestStationStart = loc.GNearestStationStart;
            headerContent.GNearestStationEnd = loc.GNearestStationEnd;

            headerContent.UncertaintyOfInterpolation = loc.UncertaintyOfInterpolation;
            headerContent.ShareOfSatelliteData = loc.ShareOfSatelliteData;
            headerContent.YearToYearVariability = loc.YearToYearVariability;
            return headerContent;
        }

        public static string Hash(string file)
        {
            return Hash(WbvFileReader.GetFileContent(file));
        }

        public static string Hash(WbvFile content)
        {
            var header = content.Header;
            double psum_G = 0;
            double ssum_G = 0;
            // Samples every twelfth hour from 12 up to but excluding HoursInYear, summing G into
            // psum_G and T into ssum_G; hour 0 is skipped.
            for (int i = 12; i < WbvConstants.HoursInYear; i += 12)
            {
                psum_G += content.Content.TimeSteps[i].G;
                ssum_G += content.Content.TimeSteps[i].T; ;
            }
            // Lat and Lon are scaled by 100 before conversion, e.g. Lat 47.5 gives 4750, "128E",
            // and Lon -8.25 gives 825, "339".
            return string.Format("{0}-{1}-{2}-{3}-{4}-{5}-{6}-{7}",
                Hex(header.Lat * 100),
                Hex(header.Lon * 100),
                Hex(header.Alt),
                Hex(header.TZone),
                Hex(header.ZeitraumVon.Year),
                Hex(header.ZeitraumBis.Year),
                Hex(psum_G),
                Hex(ssum_G));
        }

        private static string Hex(double header)
        {
            // The sign is dropped and the fraction cut off, so -3.7 and 3.2 both give "3".
            return ((int)Math.Abs(header)).ToString("X");
        }
    }
}
