/*
 * Creates WBV strings from a plain, monthly-valued or hourly-valued location, and creates data for
 * a location.
 */
namespace QuareTix.MeteoSyn
{
    public interface IWbvCreator
    {

        string CreateWbv(Api.Location loc);

        string CreateWbv(Api.LocationWithMonthlyValues loc);
        string CreateWbv(Api.LocationWithHourlyValues loc);

        void CreateData(Api.Location location);
    }
}
