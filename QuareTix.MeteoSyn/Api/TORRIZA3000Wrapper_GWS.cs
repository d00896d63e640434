/*
 * Newtonsoft.Json mappings for replies from a geo web service: a time zone offset with country
 * code and status, an administrative subdivision with postal code, and a list of nearby places.
 */
using GeoTimeZone;
using Newtonsoft.Json;

namespace QuareTix.MeteoSyn.Api
{
    public class GeoTimeZone
    {
        [JsonProperty(PropertyName = "gmtOffset")]
        public double TZone { get; set; }

        [JsonProperty(PropertyName = "countryCode")]
        public string Iso2 { get; set; }

        [JsonProperty(PropertyName = "status")]
        public Status Status { get; set; }
    }

    public class GeoSubDivision
    {
        [JsonProperty(PropertyName = "countryCode")]
        public string Country { get; set; }

        [JsonProperty(PropertyName = "adminName1")]
        public string State { get; set; }

        [JsonProperty(PropertyName = "postalCode")]
        public string PostalCode { get; set; }
    }

    /// <summary>
    /// Wraps the "geonames" array of a nearby-places reply.
    /// </summary>
    public class Near
    {
        [JsonProperty(PropertyName = "geonames")]
        public Nears[] Nears { get; set; }

        /// <summary>
        /// Returns the country of the first nearby place, or "xxx" when the list is null or empty.
        /// </summary>
        public string Country
        {
            get
            {
                if (this.Nears == null || this.Nears.Length == 0)
                {
                    return "xxx";
                }
                return this.Nears[0].Country;
            }
        }
    }

    public class Nears
    {
        [JsonProperty(PropertyName = "countryCode")]
        public string Country { get; set; }
    }
}
