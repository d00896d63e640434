// Stand-in for the web services: the places they know, read from places.csv beside the program
// (name, postcode, country, state, position, altitude, time zone), with the look-ups the replies
// are computed from.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace WebServices
{
    public class Place
    {
        public string Name, Postcode, Country, State;
        public double Lat, Lon, Alt, TimeZone;

        public string Iso3 => new RegionInfo(Country).ThreeLetterISORegionName;
        public string CountryName => new RegionInfo(Country).EnglishName;
    }

    public static class Places
    {
        public static readonly List<Place> All = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "places.csv"), Encoding.UTF8)
            .Where(l => l.Length > 0 && !l.StartsWith("#"))
            .Select(l => l.Split(';'))
            .Select(f => new Place
            {
                Name = f[0], Postcode = f[1], Country = f[2], State = f[3],
                Lat = Number(f[4]), Lon = Number(f[5]), Alt = Number(f[6]), TimeZone = Number(f[7]),
            })
            .ToList();

        public static double Number(string text) => double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);

        /// <summary>Great-circle distance in km.</summary>
        public static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double r = Math.PI / 180;
            double a = Math.Pow(Math.Sin((lat2 - lat1) * r / 2), 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Pow(Math.Sin((lon2 - lon1) * r / 2), 2);
            return 12742 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        /// <summary>The nearest place within maxKm, else null.</summary>
        public static Place Nearest(double lat, double lon, double maxKm)
        {
            var p = All.OrderBy(x => Distance(lat, lon, x.Lat, x.Lon)).First();
            return Distance(lat, lon, p.Lat, p.Lon) <= maxKm ? p : null;
        }

        /// <summary>Altitude weighted by inverse distance over the three nearest places.</summary>
        public static double Altitude(double lat, double lon)
        {
            var near = All.Select(p => (p, d: Math.Max(1, Distance(lat, lon, p.Lat, p.Lon)))).OrderBy(x => x.d).Take(3).ToList();
            return Math.Round(near.Sum(x => x.p.Alt / x.d) / near.Sum(x => 1 / x.d));
        }

        /// <summary>The standard time zone: the nearest place's within 500 km, else the longitude's.</summary>
        public static double TimeZone(double lat, double lon) => Nearest(lat, lon, 500)?.TimeZone ?? Math.Round(lon / 15);

        /// <summary>Places whose name (without accents, any case) starts with or holds the text; those starting with it first.</summary>
        public static List<Place> Search(string text, string country)
        {
            var q = Plain(text);
            return All.Where(p => country == null || p.Country.Equals(country, StringComparison.OrdinalIgnoreCase))
                .Where(p => Plain(p.Name).Contains(q))
                .OrderBy(p => Plain(p.Name).StartsWith(q) ? 0 : 1)
                .ToList();
        }

        public static string Plain(string text)
        {
            var d = text.Trim().ToLowerInvariant().Normalize(NormalizationForm.FormD);
            return new string(d.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
        }
    }
}
