using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// Coordinate and country-code conversions for the importers.
    /// </summary>
    public static class GeoHelper
    {
        /// <summary>
        /// Degree notation "degrees.minutes" (invariant culture), e.g. "48.15" is 48°15' = 48.25 and
        /// "-11.30" is -11.5.
        /// </summary>
        public static double GradToDouble(string grad)
        {
            var value = double.Parse(grad.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
            var degrees = Math.Truncate(value);
            var minutes = (value - degrees) * 100;
            return degrees + minutes / 60;
        }

        /// <summary>
        /// The degree notation that GradToDouble reads: 48.25 gives "48.15", -11.5 gives "-11.30".
        /// </summary>
        public static string GetDecimalToGradString(double value)
        {
            var degrees = Math.Truncate(Math.Abs(value));
            var minutes = Math.Round((Math.Abs(value) - degrees) * 60);
            if (minutes == 60) { degrees++; minutes = 0; }
            return (value < 0 ? "-" : "") + degrees.ToString("0", CultureInfo.InvariantCulture) + "." + minutes.ToString("00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "DE" gives "DEU"; an unknown, empty or null code gives "".
        /// </summary>
        public static string Iso2ToIso3(string iso2)
        {
            try
            {
                return new RegionInfo(iso2).ThreeLetterISORegionName;
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static readonly Dictionary<string, string> GermanFederalStates = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "BW", "Baden-Württemberg" }, { "BY", "Bayern" }, { "BE", "Berlin" }, { "BB", "Brandenburg" },
            { "HB", "Bremen" }, { "HH", "Hamburg" }, { "HE", "Hessen" }, { "MV", "Mecklenburg-Vorpommern" },
            { "NI", "Niedersachsen" }, { "NW", "Nordrhein-Westfalen" }, { "RP", "Rheinland-Pfalz" }, { "SL", "Saarland" },
            { "SN", "Sachsen" }, { "ST", "Sachsen-Anhalt" }, { "SH", "Schleswig-Holstein" }, { "TH", "Thüringen" },
        };

        /// <summary>
        /// A German federal state as its plain name: an ISO 3166-2 code ("DE-BY" or "BY") gives the
        /// name ("Bayern"), a name with a prefix ("Freistaat Bayern") the name; other text stays.
        /// </summary>
        public static string FilterGermanFederalStateCodes(string state)
        {
            if (string.IsNullOrEmpty(state))
            {
                return state;
            }
            var code = state.Trim();
            if (code.StartsWith("DE-", StringComparison.OrdinalIgnoreCase))
            {
                code = code.Substring(3);
            }
            if (GermanFederalStates.TryGetValue(code, out var name))
            {
                return name;
            }
            // The longest name that ends the text, so "Niedersachsen" is not taken for "Sachsen".
            return GermanFederalStates.Values.Where(n => state.EndsWith(n, StringComparison.OrdinalIgnoreCase)).OrderByDescending(n => n.Length).FirstOrDefault() ?? state;
        }
    }
}
