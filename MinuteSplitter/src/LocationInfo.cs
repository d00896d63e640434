using System;

namespace MinuteSplitter
{
    /// <summary>
    /// Sets information about side position and timezone and height above (negative) sea level
    /// </summary>
    public class LocationInfo
    {
        /// <summary>
        /// Latitude of the site
        /// </summary>
        public double Latitude;
        /// <summary>
        /// Longitude of the site
        /// </summary>
        public double Longitude;
        /// <summary>
        /// The timezone in Utc+h but withou the U, t, C, + at the beginning, only +h
        /// </summary>
        public double Timezone;
        /// <summary>
        /// Height above sea level in meters
        /// </summary>
        public double Height;
        
        private double errorValue = Double.NegativeInfinity;

        /// <summary>
        /// Fills all position values with negative infinity, detectable as not filled
        /// </summary>
        public LocationInfo()
        {
            this.Latitude = errorValue;
            this.Longitude = errorValue;
            this.Timezone = errorValue;
            this.Height = errorValue;
        }

        /// <summary>
        /// Fills alle location info in all units given by the study use files
        /// </summary>
        /// <param name="lat"></param>
        /// <param name="lon"></param>
        /// <param name="tz"></param>
        /// <param name="height"></param>
        public LocationInfo(double lat, double lon, double tz, double height)
        {
            this.Latitude = lat;
            this.Longitude = lon;
            this.Timezone = tz;
            this.Height = height;
        }

        /// <summary>
        /// This functions checks if all location values are valid. In case some values are not set or out of range, an error message is returned.
        /// </summary>
        /// <returns></returns>
        public string AllValuesSetAndGood()
        {
            var result = "";
            result += IsLatitudeGood(this.Latitude);
            result += IsLongitudeGood(this.Longitude);
            result += IsTimeZoneGood(this.Timezone);
            result += IsHeightGood(this.Height);
            return result;
        }

        private string IsLatitudeGood(double lat)
        {
            if (!(lat >= -90 && lat <= 90))
                return "MinuteSplitter: Latitude value must not be less than -90° and greater than 90°, but is " + lat + "\n";
            return "";
        }

        private string IsLongitudeGood(double lon)
        {
            if (! (lon >= -180 && lon <= 180))
                return "MinuteSplitter: Longitude value must not be less than -180° and greater than 180°, but is " + lon + "\n";
            return "";
        }

        private string IsTimeZoneGood(double tz)
        {
            if (! (tz >= -12 && tz <= 14))
                return "MinuteSplitter: Timezone value must not be less than -12h and greater than 12h, but is " + tz + "\n";
            return "";
        }

        private string IsHeightGood(double h)
        {
            if (! (h > -100 && h <= 10000))
                return "MinuteSplitter: Height value must not be less than -100m and greater than 10000m, but is " + h + "\n";
            return "";
        }
    }
}
