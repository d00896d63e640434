/*
 * Converts irradiation values between units through a base value, which the conversions treat as
 * mean power in W/m². Each unit registers a pair of functions to and from that base. Daily sums
 * come from multiplying by 24 hours, so a base of 100 gives 2400 Wh/d, 2.4 kWh/d, 8640 kJ/d and
 * 8.64 MJ/d. AvailableUnits supplies a display text for each unit.
 */
namespace QuareTix.MeteoSyn.Api
{
    using System;
    using System.Collections.Generic;
    using QuareTix.MeteoSyn.Api.Properties;


    public class IrradiationConverter : UnitConverter<IrradiationUnit, double>
    {
        public delegate double ConvertDelegateWithMonth(double input, int month);

        /// <summary>
        /// The static constructor registers every conversion before the class is first used.
        /// </summary>
        static IrradiationConverter()
        {
            BaseUnit = IrradiationUnit.Wh_m2;
            {
                RegisterConversion(IrradiationUnit.MJ_m2, MJ_m2ToBase, BaseToMJ_m2);
                RegisterConversion(IrradiationUnit.Whd_m2, Whd_m2ToBase, BaseToWhd_m2);
                RegisterConversion(IrradiationUnit.kJd_m2, kJd_m2ToBase, BaseTokJd_m2);
                RegisterConversion(IrradiationUnit.kWhd_m2, kWhd_m2ToBase, BaseTokWhd_m2);
                RegisterConversion(IrradiationUnit.W_m2, W_m2ToBase, BaseToW_m2);
            }
        }

        /// <summary>
        /// Builds a new dictionary on each call, mapping each unit to its resource text.
        /// </summary>
        public static Dictionary<IrradiationUnit, string> AvailableUnits()
        {
            return new Dictionary<IrradiationUnit, string>
            {
                {IrradiationUnit.Wh_m2, Resources.IrradiationUnit_Wh_m2},
                {IrradiationUnit.Whd_m2, Resources.IrradiationUnit_Whd_m2},
                {IrradiationUnit.kWhd_m2, Resources.IrradiationUnit_kWh_m2},
                {IrradiationUnit.kJd_m2, Resources.IrradiationUnit_kJd_m2},
                {IrradiationUnit.MJ_m2, Resources.IrradiationUnit_MJ_m2},
                {IrradiationUnit.W_m2, Resources.IrradiationUnit_W_m2},
            };
        }

        private static double BaseToW_m2(double input)
        {
            // The base value already is the mean power in W/m², for example 100 gives 100.
            return input;
        }

        private static double BaseToWhd_m2(double input)
        {
            return input*24;
        }

        private static double BaseTokJd_m2(double input)
        {
            // 86.4 is 86400 seconds per day divided by 1000 to get kJ, so 100 W/m² gives 8640
            // kJ/d.
            return input*86.4;
        }

        private static double BaseTokWhd_m2(double input)
        {
            return input*24/1000;
        }

        private static double BaseToMJ_m2(double input)
        {
            // One MJ is about 277.78 Wh, so a mean of 100 gives 100 / 277.78 * 24 = 8.64 MJ/d.
            return input / 277.77778 * 24 ;
        }

        private static int GetDaysInmonth(int month)
        {
            // The month is zero-based, and a non-leap year is used, so month 1 gives 28.
            return DateTime.DaysInMonth(2010, month + 1);
        }

        private static double MJ_m2ToBase(double input)
        {
            return input * 277.777778 / 24;
        }

        private static double W_m2ToBase(double input)
        {
            return input;
        }


        private static double Whd_m2ToBase(double input)
        {
            return input / 24;
        }

        private static double kJd_m2ToBase(double input)
        {
            return input / 86.4;
        }

        private static double kWhd_m2ToBase(double input)
        {
            return input / 24 * 1000;
        }
    }
}
