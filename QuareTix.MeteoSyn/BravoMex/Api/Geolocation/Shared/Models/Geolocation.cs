/*
 * Describes one geocoded place: a point, an optional bounding box, display text, confidence, match
 * codes and a structured address. Point starts as the shared LatLon.Unknown instance with NaN
 * coordinates rather than null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BravoMex.Api.Geolocation.Shared.Models
{
    public class Geolocation
    {
        public class AddressDetails
        {
            /// <summary>
            /// Not serialized; true when any of the eight address fields is non-null, so an empty
            /// string still counts as set.
            /// </summary>
            [JsonIgnore]
            public bool IsAnyPropertySet
            {
                get
                {
                    return Road != null
                        || HouseNumber != null
                        || Locality != null
                        || Country != null
                        || CountryIso2 != null
                        || Region != null
                        || RegionIso3166Code != null
                        || PostalCode != null;
                }
            }

            public string Road { get; set; }
            public string HouseNumber { get; set; }
            public string Country { get; set; }
            public string CountryIso2 { get; set; }
            public string Region { get; set; }
            public string RegionIso3166Code { get; set; }
            public string Locality { get; set; }
            public string PostalCode { get; set; }
        }

        public List<double> BoundingBox { get; set; }
        /// <summary>
        /// Replace makes Json.NET assign a new LatLon instead of filling the existing value, which
        /// the constructor sets to the shared static Unknown; filling it in place would alter
        /// Unknown for every other instance.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public LatLon Point { get; set; }
        public string EntityType { get; set; }
        public string DisplayName { get; set; }
        public AddressDetails Address { get; set; }
        public string Confidence { get; set; }

        public string[] MatchCodes { get; set; }

        public Geolocation()
        {
            Point = LatLon.Unknown;
        }
    }
}
