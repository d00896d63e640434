/*
 * Holds one month's row: a label, a double G and text T.
 */
namespace QuareTix.MeteoSyn
{
    public class MonthVals
    {
        public string Month { get; set; }
        public double G { get; set; }
        public string T { get; set; }
    }
}
