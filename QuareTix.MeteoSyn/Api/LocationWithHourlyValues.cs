/*
 * Holds one location with four hourly arrays of HoursInYear entries each, zero-filled at
 * construction, plus the units they are in. The units default to Wh/d/m2 and Celsius. Each
 * instance gets its own location and arrays.
 */
using System;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
{
    [Serializable]
    public class LocationWithHourlyValues
    {
        public IrradiationUnit IrradiationUnit;
        public TemperatureUnit TemperatureUnit;


        public Location location;

        public LocationWithHourlyValues()
        {
            location = new Location();
            G = new double[WbvConstants.HoursInYear];
            T = new double[WbvConstants.HoursInYear];
            F = new double[WbvConstants.HoursInYear];
            H = new double[WbvConstants.HoursInYear];
            IrradiationUnit = IrradiationUnit.Whd_m2;
            TemperatureUnit = TemperatureUnit.Celsius;
        }

        public double[] F { get; set; }

        public double[] G { get; set; }

        public double[] H { get; set; }

        public double[] T { get; set; }
    }
}
