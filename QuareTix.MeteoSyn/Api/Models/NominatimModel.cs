namespace QuareTix.MeteoSyn.Api.Models
{
    /// <summary>
    /// A Nominatim reverse look-up reply (JSON names as sent).
    /// </summary>
    public class NominatimModel
    {
        public string display_name { get; set; }

        public NominatimAddress address { get; set; }
    }

    public class NominatimAddress
    {
        public string city { get; set; }
        public string town { get; set; }
        public string village { get; set; }
        public string state_district { get; set; }
        public string state { get; set; }
        public string postcode { get; set; }
        public string country_code { get; set; }
    }
}
