/*
 * Plain holder of three public double fields: lat, lng and lon.
 */
namespace QuareTix.MeteoSyn
{
    public class Geo
    {
        public double lat;
        public double lng;
        public double lon;
    }
}
