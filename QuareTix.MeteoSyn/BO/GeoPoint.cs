/*
 * Latitude and longitude pair with extension checks for the valid range and a fixed four-decimal
 * text form.
 */
using System.Globalization;
using QuareTix.MeteoSyn.Infrastructure;

namespace QuareTix.MeteoSyn.Api
{
    public class GeoPoint
    {

        public virtual double Lat { get; set; }

        public virtual double Lon { get; set; }
    }

    public static class GeoPointExt
    {
        public static bool IsValidGeoPoint(this GeoPoint @this)
        {
            // Bounds are inclusive; NaN fails every comparison and counts as invalid.
            return (@this.Lat >= -90 && @this.Lat <= 90) &&
                   (@this.Lon >= -180 && @this.Lon <= 180);
        }

        public static string ToDottedDecimalPair(this GeoPoint @this)
        {
            // E.g. 47.5 and -8.25 give "(47.5000;-8.2500)" regardless of the current culture.
            return string.Format(CultureInfo.InvariantCulture, "({0:F4};{1:F4})", @this.Lat, @this.Lon);
        }
    }
}
