using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using log4net;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// Reads a test reference year (TRY) file of the German weather service: header lines, the
    /// whitespace-separated column line "RW HW MM DD HH t p WR WG N x RF B D A E IL", a line "***"
    /// and 8760 hourly rows. RW/HW are Lambert conformal conic metres (ETRS89-LCC Europe); G is the
    /// direct plus diffuse horizontal irradiance B+D, T is t, F is WG and H is RF. The header's
    /// "Hoehenlage" gives the altitude, a "Bezugszeitraum yyyy-yyyy" the period; the name is the
    /// file name. A failure is left in the import manager's Message.
    /// </summary>
    public class TryFileConverter : ClimaConverter, IClimaConverter
    {
        public static ILog Log = LogManager.GetLogger(typeof(TryFileConverter));
        private readonly IImportManager _manager;

        public TryFileConverter(IImportManager manager)
        {
            _manager = manager;
        }

        public override bool ConvertFile(string file)
        {
            if (Guard(file))
            {
                try
                {
                    ConvertString(File.ReadAllText(file))[0].location.Name = Path.GetFileNameWithoutExtension(file);
                    return true;
                }
                catch (Exception e)
                {
                    Log.Debug(Messages.FormatFehler, e);
                    ConvertedLocations = new List<LocationWithMonthlyValues>();
                    ConvertMessage = Messages.FormatFehler;
                }
            }
            _manager.Message = ConvertMessage;
            return false;
        }

        public override List<LocationWithMonthlyValues> ConvertString(string content)
        {
            var lines = content.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            var start = Array.FindIndex(lines, l => l.StartsWith("***"));
            var columns = Fields(lines[start - 1]).ToList();
            int rw = columns.IndexOf("RW"), hw = columns.IndexOf("HW"), t = columns.IndexOf("t"), f = columns.IndexOf("WG"),
                h = columns.IndexOf("RF"), b = columns.IndexOf("B"), d = columns.IndexOf("D");
            var hours = new List<ClimateDataRow>();
            for (var i = 0; i < WbvConstants.HoursInYear; i++)
            {
                var row = Fields(lines[start + 1 + i]);
                hours.Add(new ClimateDataRow { G = Number(row[b]) + Number(row[d]), T = Number(row[t]), F = Number(row[f]), H = Number(row[h]) });
            }
            var first = Fields(lines[start + 1]);
            var (lat, lon) = LambertToLatLon(Number(first[rw]), Number(first[hw]));
            var location = new Location { Lat = lat, Lon = lon, TZone = 1 };
            var alt = lines.Take(start).FirstOrDefault(l => l.StartsWith("Hoehenlage"));
            if (alt != null)
            {
                location.Alt = Number(Regex.Match(alt, @"-?\d+").Value);
            }
            var period = Regex.Match(string.Join("\n", lines.Take(start).Where(l => l.StartsWith("Bezugszeitraum"))), @"(\d{4})\s*-\s*(\d{4})");
            if (period.Success)
            {
                location.GStart = int.Parse(period.Groups[1].Value);
                location.GEnd = int.Parse(period.Groups[2].Value);
            }
            Hours = hours;
            ConvertedLocations = new List<LocationWithMonthlyValues> { new LocationWithMonthlyValues { location = location } };
            ConvertMessage = string.Empty;
            return ConvertedLocations;
        }

        /// <summary>
        /// Inverse of the ellipsoidal Lambert conformal conic projection of ETRS89-LCC Europe
        /// (GRS80; standard parallels 35 and 65 N, origin 52 N 10 E, false easting 4000000 m,
        /// false northing 2800000 m).
        /// </summary>
        internal static (double lat, double lon) LambertToLatLon(double x, double y)
        {
            const double a = 6378137, flattening = 1 / 298.257222101, rad = Math.PI / 180;
            var e = Math.Sqrt(2 * flattening - flattening * flattening);
            Func<double, double> m = p => Math.Cos(p) / Math.Sqrt(1 - e * e * Math.Sin(p) * Math.Sin(p));
            Func<double, double> ts = p => Math.Tan(Math.PI / 4 - p / 2) / Math.Pow((1 - e * Math.Sin(p)) / (1 + e * Math.Sin(p)), e / 2);
            double p1 = 35 * rad, p2 = 65 * rad, p0 = 52 * rad;
            var n = (Math.Log(m(p1)) - Math.Log(m(p2))) / (Math.Log(ts(p1)) - Math.Log(ts(p2)));
            var bigF = m(p1) / (n * Math.Pow(ts(p1), n));
            var rho0 = a * bigF * Math.Pow(ts(p0), n);
            double dx = x - 4000000, dy = rho0 - (y - 2800000);
            var tv = Math.Pow(Math.Sqrt(dx * dx + dy * dy) / (a * bigF), 1 / n);
            var lat = Math.PI / 2 - 2 * Math.Atan(tv);
            for (var i = 0; i < 10; i++)
            {
                lat = Math.PI / 2 - 2 * Math.Atan(tv * Math.Pow((1 - e * Math.Sin(lat)) / (1 + e * Math.Sin(lat)), e / 2));
            }
            return (lat / rad, Math.Atan2(dx, dy) / n / rad + 10);
        }

        private static string[] Fields(string line)
        {
            return line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static double Number(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
