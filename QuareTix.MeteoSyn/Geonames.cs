/*
 * Holds one place entry from the city search reply. JsonProperty maps the reply's lower-case keys,
 * including lng for longitude, onto these properties.
 */
using Newtonsoft.Json;

namespace QuareTix.MeteoSyn
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class Geonames
    {
        [JsonProperty(PropertyName = "countryCode")]
        public string CountryCode { get; set; }

        [JsonProperty(PropertyName = "lat")]
        public double Lat { get; set; }

        [JsonProperty(PropertyName = "lng")]
        public double Lon { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string name { get; set; }
    }
}
