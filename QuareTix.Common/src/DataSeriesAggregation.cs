/*
 * Ways a DataSeries reduces several values into one value.
 */
namespace QuareTix.Common
{
    public enum DataSeriesAggregation
    {
        None,
        Min,
        Max,
        Sum,
        Average
    }
}
