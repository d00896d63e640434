/*
 * Holds one location with four twelve-month arrays and their units, which default to Wh/d/m2 and
 * Celsius. Every month starts at -999 in all four arrays, and each instance gets its own arrays.
 * DatFileConverter fills only the location, so its results keep these values.
 */
using System;

namespace QuareTix.MeteoSyn.Api
{
    [Serializable]
    public class LocationWithMonthlyValues
    {
        public IrradiationUnit IrradiationUnit;
        public TemperatureUnit TemperatureUnit;


        public Location location;

        public LocationWithMonthlyValues()
        {
            location = new Location();
            G = new double[12] {-999, -999, -999, -999, -999, -999, -999, -999, -999, -999, -999, -999};
            T = new double[12] {-999, -999, -999, -999, -999, -999, -999, -999, -999, -999, -999, -999};
            F = new double[12] {-999, -999, -999, -999, -999, -999, -999, -999, -999, -999, -999, -999};
            H = new double[12] {-999, -999, -999, -999, -999, -999, -999, -999, -999, -999, -999, -999};
            IrradiationUnit = IrradiationUnit.Whd_m2;
            TemperatureUnit = TemperatureUnit.Celsius;
        }

        public double[] F { get; set; }

        public double[] G { get; set; }

        public double[] H { get; set; }

        public double[] T { get; set; }
    }
}
