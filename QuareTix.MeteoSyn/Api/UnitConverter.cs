using System;
using System.Collections.Generic;

namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// Converts one unit into another
    /// </summary>
    /// <typeparam name="TUnitType">The type of the unit</typeparam>
    /// <typeparam name="TValueType">The type of the values</typeparam>
    public abstract class UnitConverter<TUnitType, TValueType>
    {
        /// <summary>
        /// Shared by every converter of the same closed generic type, since statics live per
        /// TUnitType/TValueType pair.
        /// </summary>
        protected static TUnitType BaseUnit;
        public delegate double ConvertDelegate(double input);
        public delegate double ConvertDelegateWithMonth(double input, int month);
        /// <summary>
        /// Both maps are keyed by the non-base unit. Delegates are looked up per direction and run
        /// through DynamicInvoke.
        /// </summary>
        private static Dictionary<TUnitType, Delegate> ConversionFrom;
        private static Dictionary<TUnitType, Delegate> ConversionTo;
        /// <summary>
        /// Registers conversions
        /// </summary>
        /// <param name="unit">unit the conversions are for</param>
        /// <param name="conversionFrom">conversion from the unit to the base unit</param>
        /// <param name="conversionTo">conversion from the base unit to the unit</param>
        public static void RegisterConversion(TUnitType unit, Delegate conversionFrom, Delegate conversionTo)
        {
            // Created on first registration, so Convert before any registration throws on a
            // non-base unit.
            if (ConversionFrom == null)
                ConversionFrom = new Dictionary<TUnitType, Delegate>();
            if (ConversionTo == null)
                ConversionTo = new Dictionary<TUnitType, Delegate>();
            // Dictionary.Add throws on a duplicate unit, so each unit can be registered only once.
            ConversionFrom.Add(unit, conversionFrom);
            ConversionTo.Add(unit, conversionTo);
        }
        /// <summary>
        /// Converts a value from a certain unit to another
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="from">Unit from which to convert</param>
        /// <param name="to">Unit to convert to</param>
        /// <returns>Converted value</returns>
        public TValueType Convert(TValueType value, TUnitType from, TUnitType to)
        {
            // Same units return early, so they need no registered conversion.
            if (from.Equals(to))
                return value;

            // Every conversion passes through the base unit, so two non-base units need two
            // delegate calls.
            var tempValue = (from.Equals(BaseUnit)
                ? (object)value
                : ConversionFrom[from].DynamicInvoke(value));

            return (TValueType)(to.Equals(BaseUnit)
                ? tempValue
                : ConversionTo[to].DynamicInvoke(tempValue));
        }

        public TValueType Convert(TValueType value, TUnitType from, TUnitType to, int month)
        {
            // Month is zero-based here, 0 to 11. The non-leap year 2010 gives February 28 days.
            // Out-of-range months throw even when from equals to.
            var dpm = DateTime.DaysInMonth(2010, month + 1);
            if (from.Equals(to))
                return value;

            var tempValue = (from.Equals(BaseUnit)
                ? (object)value
                : ConversionFrom[from].DynamicInvoke(value, dpm));

            return (TValueType)(to.Equals(BaseUnit)
                ? tempValue
                : ConversionTo[to].DynamicInvoke(tempValue, dpm));
        }
    }
}
