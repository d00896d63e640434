using System;
using System.Globalization;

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
    }
}
