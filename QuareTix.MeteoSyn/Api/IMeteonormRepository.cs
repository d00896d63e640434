/*
 * Fetches hourly climate data for a location or a location with monthly values, both passed by
 * ref; WriteValuesInLocationObject defaults to true.
 */
namespace QuareTix.MeteoSyn.Api
{
    public interface IMeteonormRepository
    {
        string DSource { get; }
        string DSourceInterpolated { get; }

        MeteonormPersistentData GetHourlyClimateData(ref Location location, bool WriteValuesInLocationObject = true);

        MeteonormPersistentData GetHourlyClimateDataForMeasuredData(ref LocationWithMonthlyValues loc, bool WriteValuesInLocationObject = true);
    }
}
