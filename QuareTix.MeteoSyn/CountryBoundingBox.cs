namespace QuareTix.MeteoSyn
{
    using Newtonsoft.Json;

    /// <summary>
    /// Country bounding box, see also this example: http://boundingbox.klokantech.com/
    /// </summary>
    public class CountryBoundingBox 
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty(PropertyName = "countryName")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the west.
        /// </summary>
        /// <value>The west.</value>
        [JsonProperty(PropertyName = "West")]
        public double West { get; set; }

        /// <summary>
        /// Gets or sets the north.
        /// </summary>
        /// <value>The north.</value>
        [JsonProperty(PropertyName = "North")]
        public double North { get; set; }

        /// <summary>
        /// Gets or sets the east.
        /// </summary>
        /// <value>The east.</value>
        [JsonProperty(PropertyName = "East")]
        public double East { get; set; }

        /// <summary>
        /// Gets or sets the south.
        /// </summary>
        /// <value>The south.</value>
        [JsonProperty(PropertyName = "South")]
        public double South { get; set; }

        /// <summary>
        /// Gets or sets the iso2.
        /// </summary>
        /// <value>The iso2.</value>
        [JsonProperty(PropertyName = "countryCode")]
        public string Iso2 { get; set; }

        /// <summary>
        /// Gets or sets the capital.
        /// </summary>
        /// <value>The capital.</value>
        [JsonProperty(PropertyName = "capital")]
        public string Capital { get; set; }
    }
}
