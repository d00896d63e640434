namespace QuareTix.MeteoSyn.Api.Models
{
    /// <summary>
    /// NREL's NSRDB data query reply: the data sets with their years.
    /// </summary>
    public class NRELMeteosatAvailablityResponseOne
    {
        public NRELMeteosatDataset[] outputs { get; set; }
    }

    public class NRELMeteosatDataset
    {
        public string displayName { get; set; }
        public string[] availableYears { get; set; }
    }

    /// <summary>
    /// NREL's site count reply (hyphens taken out of the names): the number of sites a data set has
    /// at the point.
    /// </summary>
    public class NRELMeteosatAvailablityResponseTwo
    {
        public NRELMeteosatSiteCounts outputs { get; set; }
    }

    public class NRELMeteosatSiteCounts
    {
        public int himawaritmy { get; set; }
        public int psm3tmy { get; set; }
        public int nsrdbmsgv100tgy { get; set; }
        public int nsrdbmsgv100tmy { get; set; }
        public int nsrdbmsgv100tdy { get; set; }
    }
}
