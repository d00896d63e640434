/*
 * Holds a site's latitude, longitude, timezone and height. The parameterless constructor sets
 * every value to negative infinity, so an unset value fails its range check. AllValuesSetAndGood
 * concatenates one message per bad value, and an empty string means every value is in range.
 */
namespace BrideDex.MinuteSplitter
{
    public class LocationInfo
    {
        public double Latitude;
        public double Longitude;
        public double Timezone;
        public double Height;

        /// <summary>
        /// Negative infinity lies below every lower bound checked below, so unset fields are always
        /// reported.
        /// </summary>
        private double errorValue = double.NegativeInfinity;
        public LocationInfo()
        {
            Latitude = errorValue;
            Longitude = errorValue;
            Timezone = errorValue;
            Height = errorValue;
        }
        public LocationInfo(double lat, double lon, double tz, double height)
        {
            Latitude = lat;
            Longitude = lon;
            Timezone = tz;
            Height = height;
        }
        public string AllValuesSetAndGood() 
        { 
            // Each check returns either an empty string or one newline-terminated message, so the
            // result lists every failing field in this order.
            return "" + IsLatitudeGood(Latitude) + IsLongitudeGood(Longitude) + IsTimeZoneGood(Timezone) + IsHeightGood(Height);
        }

        private string IsLatitudeGood(double lat)
        {
            // Written as a negated range so that NaN, for which every comparison is false, is also
            // reported.
            if (!(lat >= -90 && lat <= 90))
            {
                return "MinuteSplitter: Latitude value must not be less than -90° and greater than 90°, but is " + lat + "\n";
            }
            return "";
        }

        private string IsLongitudeGood(double lon)
        {
            if (!(lon >= -180 && lon <= 180))
            {
                return "MinuteSplitter: Longitude value must not be less than -180° and greater than 180°, but is " + lon + "\n";
            }
            return "";
        }
        private string IsTimeZoneGood(double tz)
        {
            // Accepts -12 to +14 hours inclusive.
            if (!(tz >= -12 && tz <= 14))
            {
                return "MinuteSplitter: Timezone value must not be less than -12h and greater than 12h, but is " + tz + "\n";
            }
            return "";
        }
        private string IsHeightGood(double h)
        {
            // The lower bound is exclusive, so -500 itself is rejected while 10000 is accepted.
            if (!(h > -500 && h <= 10000))
            {
                return "MinuteSplitter: Height value must not be less than -500m and greater than 10000m, but is " + h + "\n";
            }
            return "";
        }

    }
}
