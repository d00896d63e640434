/*
 * Maps a JSON country record onto edge coordinates, code and capital, with the JSON keys for Name
 * and Iso2 differing from the property names. It carries the same edges and code as Bounding but
 * has no ID.
 */
using Newtonsoft.Json;

namespace QuareTix.MeteoSyn.Api
{
    public class CountryBoundingBox
    {
        [JsonProperty(PropertyName = "countryName")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "West")]
        public double West { get; set; }

        [JsonProperty(PropertyName = "North")]
        public double North { get; set; }

        [JsonProperty(PropertyName = "East")]
        public double East { get; set; }

        [JsonProperty(PropertyName = "South")]
        public double South { get; set; }

        [JsonProperty(PropertyName = "countryCode")]
        public string Iso2 { get; set; }

        [JsonProperty(PropertyName = "capital")]
        public string Capital { get; set; }
    }

}
