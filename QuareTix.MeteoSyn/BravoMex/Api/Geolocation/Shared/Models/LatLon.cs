/*
 * Holds a latitude/longitude pair, with NaN meaning unknown, and converts it to and from text.
 * ToParamValue gives plain invariant "lat,lon" text and ParseLL reads that form back, while
 * ToString prints absolute values with N/S/E/W suffixes. Both formatters first wrap Longitude into
 * -180..180 and store the wrapped value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Newtonsoft.Json;

namespace BravoMex.Api.Geolocation.Shared.Models
{
    public class LatLon
    {
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }

        /// <summary>
        /// Aliases only; JsonIgnore keeps the JSON to one Latitude/Longitude pair.
        /// </summary>
        [JsonIgnore]
        public double? Lat { get => Latitude; set => Latitude = value; }
        [JsonIgnore]
        public double? Lon { get => Longitude; set => Longitude = value; }
        public double? EstimatedGranularityKm { get; set; }

        public LatLon()
        {
            Latitude = double.NaN;
            Longitude = double.NaN;
        }

        public LatLon(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// A null array throws NullReferenceException at the Length check; any length other than
        /// two throws ArgumentException.
        /// </summary>
        public LatLon(double[] latlon)
        {
            if (latlon.Length != 2)
                throw new System.ArgumentException("Can only construct from exactly two numbers.");
            Latitude = latlon[0];
            Longitude = latlon[1];
        }

        public string ToParamValue()
        {
            // The empty-bodied loops write the wrapped value back into Longitude, e.g. 371.5
            // becomes 11.5 and -190 becomes 170; NaN and null fail both comparisons and stay as
            // they are.
            for (; Longitude < -180; Longitude += 360) ;
            for (; Longitude > 180; Longitude -= 360) ;

            return Latitude.GetValueOrDefault(double.NaN).ToString("n6", CultureInfo.InvariantCulture)
                 + "," + Longitude.GetValueOrDefault(double.NaN).ToString("n6", CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return ToString(6);
        }

        public string ToString(int precisionDigits)
        {
            for (; Longitude < -180; Longitude += 360) ;
            for (; Longitude > 180; Longitude -= 360) ;

            // A NaN or null latitude fails >= 0 and gets "S", likewise "W" for longitude; e.g.
            // -33.8688, 151.2093 with 2 digits gives "33.87S,151.21E".
            var latDir = Latitude >= 0 ? "N" : "S";
            var lonDir = Longitude >= 0 ? "E" : "W";

            return Math.Abs(Latitude.GetValueOrDefault(double.NaN)).ToString($"n{precisionDigits}", CultureInfo.InvariantCulture) + latDir
                 + "," + Math.Abs(Longitude.GetValueOrDefault(double.NaN)).ToString($"n{precisionDigits}", CultureInfo.InvariantCulture) + lonDir;
        }

        public bool ParseLL(string ll)
        {
            if (ll == null)
                return false;
            // Only the invariant comma-separated form is accepted; unparsable or out-of-range
            // parts return false and leave the object unchanged, and ToString output with
            // direction letters does not parse here.
            var parts = ll.Trim().Split(new[] { ',' });
            if (parts.Length != 2)
                return false;
            var b1 = double.TryParse(parts[0], NumberStyles.Number, CultureInfo.InvariantCulture, out double lat);
            var b2 = double.TryParse(parts[1], NumberStyles.Number, CultureInfo.InvariantCulture, out double lon);
            if (!b1 || !b2)
                return false;
            if (lat < -90 || lat > 90)
                return false;
            if (lon < -180 || lon > 180)
                return false;
            Lat = lat;
            Lon = lon;
            return true;
        }

        /// <summary>
        /// Shared by every Geolocation created without a point; its NaN values pass the longitude
        /// wrap unchanged.
        /// </summary>
        public static readonly LatLon Unknown = new LatLon();
    }
}
