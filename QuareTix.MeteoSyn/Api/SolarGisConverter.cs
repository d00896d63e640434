using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using log4net;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// Reads a SolarGIS hourly text file: "#Key: value" header lines (Site name, Latitude,
    /// Longitude east positive, Elevation, Time reference "UTC+01"), then a ';'-separated column
    /// line and 8760 rows. GHI (Wh/m2), TEMP, WS and RH are looked up by column name.
    /// </summary>
    public class SolarGisConverter : ClimaConverter, IClimaConverter
    {
        public static ILog Log = LogManager.GetLogger(typeof(SolarGisConverter));

        public override bool ConvertFile(string file)
        {
            if (!Guard(file))
            {
                return false;
            }
            try
            {
                var converted = ConvertString(File.ReadAllText(file));
                if (string.IsNullOrEmpty(converted[0].location.Name))
                {
                    converted[0].location.Name = Path.GetFileNameWithoutExtension(file);
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Debug(Messages.FormatFehler, e);
                ConvertedLocations = new List<LocationWithMonthlyValues>();
                ConvertMessage = Messages.FormatFehler;
                return false;
            }
        }

        public override List<LocationWithMonthlyValues> ConvertString(string content)
        {
            var lines = content.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            var header = lines.TakeWhile(l => l.StartsWith("#"))
                .Select(l => l.TrimStart('#').Split(new[] { ':' }, 2))
                .Where(kv => kv.Length == 2)
                .GroupBy(kv => kv[0].Trim().ToLower())
                .ToDictionary(g => g.Key, g => g.First()[1].Trim());
            var location = new Location
            {
                Name = header.TryGetValue("site name", out var name) ? name : string.Empty,
                Lat = Number(header["latitude"]),
                Lon = Number(header["longitude"]),
                Alt = header.TryGetValue("elevation", out var alt) ? Number(alt) : 0,
                TZone = header.TryGetValue("time reference", out var tz) ? Number(tz.Replace("UTC", "")) : 0
            };

            var start = Array.FindIndex(lines, l => !l.StartsWith("#"));
            var columns = lines[start].Split(';').Select(c => c.Trim().ToUpper()).ToList();
            int g = columns.IndexOf("GHI"), t = columns.IndexOf("TEMP"), f = columns.IndexOf("WS"), h = columns.IndexOf("RH");
            var hours = new List<ClimateDataRow>();
            for (var i = 0; i < WbvConstants.HoursInYear; i++)
            {
                var row = lines[start + 1 + i].Split(';');
                hours.Add(new ClimateDataRow { G = Number(row[g]), T = Number(row[t]), F = Number(row[f]), H = Number(row[h]) });
            }
            Hours = hours;
            ConvertedLocations = new List<LocationWithMonthlyValues> { new LocationWithMonthlyValues { location = location } };
            ConvertMessage = string.Empty;
            return ConvertedLocations;
        }

        private static double Number(string text)
        {
            return double.Parse(text.Trim().Split(' ')[0], NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
