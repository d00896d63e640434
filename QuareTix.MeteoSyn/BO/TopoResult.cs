/*
 * Deserialization target whose JSON names gtopo30, lat, lng and status map onto Alt, Lat, Lon and
 * Status.
 */
using Newtonsoft.Json;

namespace QuareTix.MeteoSyn.Api
{
    public class TopoResult
    {
        [JsonProperty(PropertyName = "gtopo30")]
        public double Alt { get; set; }

        [JsonProperty(PropertyName = "lat")]
        public double Lat { get; set; }

        [JsonProperty(PropertyName = "lng")]
        public double Lon { get; set; }

        [JsonProperty(PropertyName = "status")]
        public Status Status { get; set; }
    }
}
