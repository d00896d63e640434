using Newtonsoft.Json;

namespace QuareTix.MeteoSyn.Api {
    /// <summary>
    ///     Containes JSON information from geonames.com Webservice countrySubdivisionJSON
    /// </summary>
    public class CountryBoundingBoxSearchResult {
        /// <summary>
        /// Maps the JSON array named "geonames" onto this property.
        /// </summary>
        [JsonProperty(PropertyName = "geonames")]
        public CountryBoundingBox[] CountryBoundings { get; set; }
    }
}
