/*
 * Supplies physical constants as static properties that return fixed literals, so callers cannot
 * reassign them.
 */
using System;

namespace QuareTix.Common
{
    public static class PhysikHelper
    {

        public static Double KelvinNullGradCelsius => 273.15;
        /// <summary>
        /// One kilowatt-hour is 1000 W times 3600 s, which gives 3.6e6 J.
        /// </summary>
        public static Double JouleProKilowattstunde => 3.6e6;
        public static Double DichteLuft0 => 1.293;
        public static Double DichteWasser38 => 993.0;
        public static Double Cp_Luft => 1005;
        public static Double Cp_H2O => 4180;

    }
}
