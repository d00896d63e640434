// Stand-in for the external unit converter (UnitConverter) that QuareTix.Common's UnitExtension creates with
// Plugins\UnitConversionConfiguration.xml and Plugins\UnitConversion.xml: the called members only.
// UnitConversion.xml holds the units of each quantity, each as internal value = value * Factor + Offset.
// UnitConversionConfiguration.xml holds, per unit system, the units shown for a quantity, each from
// an internal value of From on; the shown unit is the last one whose From the absolute value reaches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace QuareTix.Common.UnitConversion
{
    public class UnitConverter
    {
        private class UnitDef
        {
            public Guid Quantity;
            public string Sign;
            public double Factor;
            public double Offset;
        }

        private readonly Dictionary<Guid, UnitDef> _units = new Dictionary<Guid, UnitDef>();
        // unit system -> quantity -> (From, unit), ascending by From
        private readonly Dictionary<Guid, Dictionary<Guid, List<KeyValuePair<double, Guid>>>> _systems =
            new Dictionary<Guid, Dictionary<Guid, List<KeyValuePair<double, Guid>>>>();

        public Guid CurrentUnitSystem { get; set; }

        public UnitConverter(string configurationFile, string unitsFile)
        {
            foreach (var q in XDocument.Load(unitsFile).Root.Elements("Quantity"))
                foreach (var u in q.Elements("Unit"))
                    _units.Add((Guid)u.Attribute("Id"), new UnitDef
                    {
                        Quantity = (Guid)q.Attribute("Id"),
                        Sign = (string)u.Attribute("Sign"),
                        Factor = (double?)u.Attribute("Factor") ?? 1.0,
                        Offset = (double?)u.Attribute("Offset") ?? 0.0
                    });

            foreach (var s in XDocument.Load(configurationFile).Root.Elements("UnitSystem"))
            {
                var quantities = new Dictionary<Guid, List<KeyValuePair<double, Guid>>>();
                foreach (var q in s.Elements("Quantity"))
                    quantities.Add((Guid)q.Attribute("Id"), q.Elements("Unit")
                        .Select(u => new KeyValuePair<double, Guid>((double?)u.Attribute("From") ?? 0.0, (Guid)u.Attribute("Id")))
                        .OrderBy(p => p.Key).ToList());
                _systems.Add((Guid)s.Attribute("Id"), quantities);
            }
        }

        public string GetUnitSign(Guid unitId)
        {
            return Find(unitId).Sign;
        }

        public double GetInternalValue(double value, Guid unitId)
        {
            var unit = Find(unitId);
            return value * unit.Factor + unit.Offset;
        }

        public string GetInternalValue(string value, Guid unitId)
        {
            return GetInternalValue(Parse(value), unitId).ToString(CultureInfo.CurrentCulture);
        }

        public Guid GetGUIUnitForValue(string value, Guid quantityId)
        {
            return AutomaticUnit(Parse(value), quantityId);
        }

        public string Value_Decimal_Automatic(double value, Guid quantityId, int decimals, ref Guid unitId)
        {
            unitId = AutomaticUnit(value, quantityId);
            return Format(value, unitId, decimals);
        }

        public string Value_Decimal_Automatic(string value, Guid quantityId, int decimals, ref Guid unitId)
        {
            return Value_Decimal_Automatic(Parse(value), quantityId, decimals, ref unitId);
        }

        public string ValueAndUnit_Decimal_Automatic(double value, Guid quantityId, int decimals)
        {
            var unitId = Guid.Empty;
            var text = Value_Decimal_Automatic(value, quantityId, decimals, ref unitId);
            return text + " " + GetUnitSign(unitId);
        }

        public string ValueAndUnit_Decimal_Automatic(string value, Guid quantityId, int decimals)
        {
            return ValueAndUnit_Decimal_Automatic(Parse(value), quantityId, decimals);
        }

        public string Value_Decimal_Unit(double value, Guid quantityId, int decimals, Guid unitId)
        {
            if (Find(unitId).Quantity != quantityId)
                throw new ArgumentException(string.Format("Unit {0} does not measure quantity {1}", unitId, quantityId));
            return Format(value, unitId, decimals);
        }

        public string Value_Decimal_Unit(string value, Guid quantityId, int decimals, Guid unitId)
        {
            return Value_Decimal_Unit(Parse(value), quantityId, decimals, unitId);
        }

        public string ValueAndUnit_Decimal_Unit(double value, Guid quantityId, int decimals, Guid unitId)
        {
            return Value_Decimal_Unit(value, quantityId, decimals, unitId) + " " + GetUnitSign(unitId);
        }

        public string ValueAndUnit_Decimal_Unit(string value, Guid quantityId, int decimals, Guid unitId)
        {
            return ValueAndUnit_Decimal_Unit(Parse(value), quantityId, decimals, unitId);
        }

        private UnitDef Find(Guid unitId)
        {
            UnitDef unit;
            if (!_units.TryGetValue(unitId, out unit))
                throw new ArgumentException("Unknown unit " + unitId);
            return unit;
        }

        private Guid AutomaticUnit(double internalValue, Guid quantityId)
        {
            Dictionary<Guid, List<KeyValuePair<double, Guid>>> system;
            List<KeyValuePair<double, Guid>> units;
            if (!_systems.TryGetValue(CurrentUnitSystem, out system))
                throw new InvalidOperationException("Unknown unit system " + CurrentUnitSystem);
            if (!system.TryGetValue(quantityId, out units) || units.Count == 0)
                throw new ArgumentException("No unit for quantity " + quantityId);
            var abs = Math.Abs(internalValue);
            var unitId = units[0].Value;
            foreach (var p in units)
                if (abs >= p.Key)
                    unitId = p.Value;
            return unitId;
        }

        private string Format(double internalValue, Guid unitId, int decimals)
        {
            var unit = Find(unitId);
            return ((internalValue - unit.Offset) / unit.Factor).ToString("F" + decimals, CultureInfo.CurrentCulture);
        }

        private static double Parse(string value)
        {
            return double.Parse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture);
        }
    }
}
