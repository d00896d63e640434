/*
 * Converts irradiation values between import units and W/m2, the base unit. The static constructor
 * registers, for each unit, a function pair mapping it to and from W/m2. Daily units scale by 24
 * hours, and monthly units also by the number of days passed in. For example, 200 W/m2 gives 4800
 * Wh/d/m2, 4.8 kWh/d/m2 and, for a 30-day month, 144 kWh/m2.
 */
using System.Collections.Generic;

namespace QuareTix.MeteoSyn.Api
{
    public class IrradiationImportConverter : UnitConverter<IrradiationImportUnit, double>
    {
        static IrradiationImportConverter()
        {
            BaseUnit = IrradiationImportUnit.W_m2;
            RegisterConversion(IrradiationImportUnit.MJ_m2, MJ_m2ToBase, BaseToMJ_m2);
            RegisterConversion(IrradiationImportUnit.Whd_m2, Whd_m2ToBase, BaseToWhd_m2);
            RegisterConversion(IrradiationImportUnit.kWhm_m2, kWhm_m2ToBase, BaseTokWhm_m2);
            RegisterConversion(IrradiationImportUnit.kWhd_m2, kWhd_m2ToBase, BaseTokWhd_m2);
            RegisterConversion(IrradiationImportUnit.W_m2, W_m2ToBase, BaseToW_m2);
        }

        /// <summary>
        /// Maps each unit to its display text from resources; a new dictionary is built on every
        /// call.
        /// </summary>
        public static Dictionary<IrradiationImportUnit, string> AvailableUnits()
        {
            return new Dictionary<IrradiationImportUnit, string>
            {
                {IrradiationImportUnit.Whd_m2, Properties.Resources.whd_m2},
                {IrradiationImportUnit.kWhd_m2, Properties.Resources.kwhd_m2},
                {IrradiationImportUnit.kWhm_m2, Properties.Resources.kwhm_m2},
                {IrradiationImportUnit.MJ_m2, Properties.Resources.mj_m2},
                {IrradiationImportUnit.W_m2, Properties.Resources.w_m2}
            };
        }

        private static double BaseToW_m2(double input, int daysInMonth)
        {
            return input;
        }

        private static double BaseToWhd_m2(double input, int daysInMonth)
        {
            return input * 24;
        }

        private static double BaseTokWhd_m2(double input, int daysInMonth)
        {
            return input * 24 / 1000;
        }

        private static double BaseTokWhm_m2(double input, int daysInMonth)
        {
            return input * 24 * daysInMonth / 1000;
        }

        /// <summary>
        /// One MJ is 277.777778 Wh, so 200 W/m2 over 30 days gives 200 * 24 * 30 / 277.777778,
        /// about 518.4 MJ/m2.
        /// </summary>
        private static double BaseToMJ_m2(double input, int daysInMonth)
        {
            return input / 277.777778 * 24 * daysInMonth;
        }

        /// <summary>
        /// The month is zero-based and the year is fixed at non-leap 2010, so month 1 gives 28
        /// days.
        /// </summary>
        private static int GetDaysInmonth(int month)
        {
            return System.DateTime.DaysInMonth(2010, month + 1);
        }

        /// <summary>
        /// Inverse of BaseToMJ_m2. A daysInMonth of zero divides by zero and yields infinity rather
        /// than an exception.
        /// </summary>
        private static double MJ_m2ToBase(double input, int daysInMonth)
        {
            return input * 277.777778 / 24 / daysInMonth;
        }

        private static double W_m2ToBase(double input, int daysInMonth)
        {
            return input;
        }

        private static double Whd_m2ToBase(double input, int daysInMonth)
        {
            return input / 24;
        }

        private static double kWhd_m2ToBase(double input, int daysInMonth)
        {
            return input / 24 * 1000;
        }

        private static double kWhm_m2ToBase(double input, int daysInMonth)
        {
            // As with the MJ form, a daysInMonth of zero gives infinity rather than an exception.
            return input / 24 / daysInMonth * 1000;
        }



        public delegate double ConvertDelegateWithMonth(double input, int month);
    }
}
