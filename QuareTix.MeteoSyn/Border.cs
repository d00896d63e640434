/*
 * Holds two Geo points, sw and ne, as settable properties.
 */
namespace QuareTix.MeteoSyn
{
    public class Border
    {
        public Geo sw {get;set;}
        public Geo ne{get;set;}
    }
}
