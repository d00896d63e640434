/*
 * Reads a tab-separated hourly climate file in the Windows-1252 code page and turns it into one
 * Location plus a list of ClimateDataRow entries, one per hour of the year. ConvertFile runs the
 * steps in a fixed order: it loads all lines into _content, parses the location from the first two
 * lines, finds column positions in the header on the fourth line, then parses each data row from
 * the fifth line on using those positions. _content and the column indexes are instance state
 * shared by these steps, so GetColumnIndexes must run before GetClimateDataForHour. Any row that
 * fails to parse makes the whole conversion fail with a message naming the bad hours.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using QuareTix.MeteoSyn.Api.Helper;
using QuareTix.MeteoSyn.Api.Properties;
using log4net;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
{
    public class DatFileConverter : ClimaConverter, IClimaConverter
    {
        public static ILog Log = LogManager.GetLogger(typeof (DatFileConverter));
        private string[] _content;
        /// <summary>
        /// Zero-based column positions from the header line; a missing header gives -1, which makes
        /// every row lookup throw and count as unparsable.
        /// </summary>
        private int _fIdx;
        private int _gIdx;
        private int _hIdx;
        private Location _loc;
        private int _tIdx;

        public ClimateDataSet ClimateDataSet { get; private set; }

        /// <summary>
        /// Created fresh on each conversion; after a failed conversion it still holds the rows that
        /// did parse.
        /// </summary>
        public List<ClimateDataRow> Hours { get; private set; }

        public override List<LocationWithMonthlyValues> ConvertString(string content)
        {
            throw new NotSupportedException();
        }

        public override bool ConvertFile(string file)
        {
            // When Guard rejects the path, ConvertedLocations, Hours and ConvertMessage keep their
            // previous values.
            if (!Guard(file))
            {
                Log.Debug("file missing");
                return false;
            }
            try
            {

                // Reset on every call; the new location is added only after all hours succeed.
                ConvertedLocations = new List<LocationWithMonthlyValues>();
                _content = File.ReadAllLines(file, Encoding.GetEncoding(1252));
                Log.Debug("lines read");
                // Exceptions here, such as fewer than four fields on the second line or a
                // non-numeric altitude, end in the catch below with FormatFehler.
                _loc = ExtractLocation(_content);
                Log.Debug("location extracted");
                GetColumnIndexes();
                Hours = new List<ClimateDataRow>();
                // Its monthly arrays stay at their -999 defaults; only the location is filled.
                var locationWhdm2 = new LocationWithMonthlyValues();
                locationWhdm2.location = _loc;
                Log.Debug("convert to climatedatarow");
                var noRows = new List<int>();
                // A file too short for a full year fails here, because reading past the end of
                // _content throws inside GetClimateDataForHour and those hours count as missing.
                for (var i = 0; i < WbvConstants.HoursInYear; i++)
                {
                    var x = GetClimateDataForHour(i);
                    if (x == null)
                    {
                        noRows.Add(i);
                    }
                    else
                    {
                        Hours.Add(x);
                    }
                }
                if (noRows.Count > 0)
                {
                    // More than seven failures report only the count and the first failing hour,
                    // e.g. 10 failures starting at hour 120 report 10 and 120.
                    if (noRows.Count > 7)
                    {
                        var val1 = noRows.First();
                        MessageBoxHelper.ShowErrorMessageBox(string.Format(Resources.FehlerKlimadatenImport, noRows.Count, val1));
                    }
                    else
                    {
                        // Up to seven hour indexes are listed, e.g. failures at hours 5 and 9 give
                        // "5, 9".
                        var res = string.Join(", ", noRows);

                        MessageBoxHelper.ShowErrorMessageBox(string.Format(Resources.FehlerKlimdatenImportSpezifisch, res));
                    }
                    ConvertMessage = Messages.FormatFehler;
                    return false;
                }
                Log.Debug("convert end ");
                ConvertedLocations.Add(locationWhdm2);
                ClimateDataSet = new ClimateDataSet {Location = _loc, Hours = Hours};
                return true;
            }
            catch (Exception e)
            {
                Log.Debug(Messages.FormatFehler, e);
                ConvertMessage = Messages.FormatFehler;
                return false;
            }
        }

        /// <summary>
        /// Takes the name from the first line with surrounding quotes removed, and latitude,
        /// longitude, altitude and time zone from the comma-separated second line. Coordinates are
        /// read as decimal numbers when either of the first two fields has more than four
        /// characters after its last dot, e.g. "47.37690". Otherwise GradToDouble parses them,
        /// falling back to decimal parsing when the result is beyond 90 in latitude or 180 in
        /// longitude.
        /// </summary>
        private static Location ExtractLocation(IList<string> content)
        {
            var location = new Location();
            location.Name = content[0].Trim('\"');
            var rest = content[1].Split(',');

            var isFzFormat = false;
            try
            {
                // With a single field, rest[1] throws here; the exception is ignored and the same
                // index throws again below.
                isFzFormat = rest[0].Split('.').LastOrDefault().Length > 4
                             || rest[1].Split('.').LastOrDefault().Length > 4;
            }
            catch (Exception)
            {
            }

            if (isFzFormat)
            {
                (double a, double b) = fz(rest[0], rest[1]);
                location.Lat = a;
                location.Lon = b;
            }
            else
            {
                location.Lat = GeoHelper.GradToDouble(rest[0]);
                // The longitude sign is flipped, as fz also does for the decimal form.
                location.Lon = GeoHelper.GradToDouble(rest[1]) * -1;
                if (Math.Abs(location.Lat) > 90
                    || Math.Abs(location.Lon) > 180)
                {
                    isFzFormat = true;
                    (double a, double b) = fz(rest[0], rest[1]);
                    location.Lat = a;
                    location.Lon = b;
                }
            }

            if (isFzFormat)
            {
                // Shown whenever decimal parsing was used, including the fallback case.
                MessageBoxHelper.ShowErrorMessageBox(Resources.KoordinatenWurdenAutomatischUmgewandelt);
            }



            location.Alt = Convert.ToDouble(rest[2], CultureInfo.InvariantCulture);
            location.TZone = Convert.ToDouble(rest[3], CultureInfo.InvariantCulture)*-1; // gotcha, Meteonorm uses opposite signs for timezones
            // An out-of-range zone only triggers a warning; the value is still stored.
            if (Math.Abs(location.TZone) > 14)
            {
                MessageBoxHelper.ShowErrorMessageBox(string.Format(Resources.WarnungUngueltigeZeitzone, location.TZone));
            }

            return location;
        }

        /// <summary>
        /// Parses both values with invariant culture, keeping latitude and negating longitude, e.g.
        /// "47.3769" and "-8.5417" give (47.3769, 8.5417). If either parse fails, both come back as
        /// -999.
        /// </summary>
        internal static (double a, double b) fz(string latInput, string lonInput)
        {
            var flatSuccess = double.TryParse(latInput, NumberStyles.Any, CultureInfo.InvariantCulture ,out var flat);
            var flonSuccess = double.TryParse(lonInput, NumberStyles.Any, CultureInfo.InvariantCulture, out var flon);
            if (flatSuccess && flonSuccess)
            {
                return (flat, -flon);
            }
            return (-999, -999);
        }

        /// <summary>
        /// Reads hour i from _content[i + 4]. A missing line, too few tab fields, a -1 column index
        /// or a non-numeric value is logged and yields null instead of throwing.
        /// </summary>
        private ClimateDataRow GetClimateDataForHour(int i)
        {
            var x = new ClimateDataRow();
            string[] arr;
            try
            {
                arr = _content[i + 4].Split('\t');
                x.G = Convert.ToDouble(arr[_gIdx], CultureInfo.InvariantCulture);
                x.T = Convert.ToDouble(arr[_tIdx], CultureInfo.InvariantCulture);
                x.H = Convert.ToDouble(arr[_hIdx], CultureInfo.InvariantCulture);
                x.F = Convert.ToDouble(arr[_fIdx], CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                Log.Debug(i + "-->" + e.Message);
                return null;
            }
            return x;
        }

        /// <summary>
        /// The header names must match exactly and with the same case, so extra spaces or other
        /// spellings give -1.
        /// </summary>
        private void GetColumnIndexes()
        {
            var arr = new List<string>(_content[3].Split('\t'));
            _tIdx = arr.IndexOf("Ta");
            _gIdx = arr.IndexOf("Gh");
            _fIdx = arr.IndexOf("FF");
            _hIdx = arr.IndexOf("RH");
        }
    }
}
