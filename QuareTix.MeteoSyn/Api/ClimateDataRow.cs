/*
 * Holds the F, G, H and T values of one hour of climate data.
 */
namespace QuareTix.MeteoSyn.Api
{
    public class ClimateDataRow
    {
        public double F { get; set; }
        public double G { get; set; }
        public double H { get; set; }
        public double T { get; set; }
    }

}
