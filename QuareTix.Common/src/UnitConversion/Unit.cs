using System;
using System.Collections.Generic;

namespace QuareTix.Common.UnitConversion
{
    public class Unit
    {
        /// <summary>
        /// Name des Einheits-Objekts
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Symbol des Einheits-Objekts
        /// </summary>
        public string Symbol { get; private set; }
        /// <summary>
        /// Faktor des Einheits-Objekts um zur Basiseinheit konvertieren zu können (Kilometer -> Meter -> Faktor: 1000)
        /// </summary>
        public double Factor { get; private set; }
        /// <summary>
        /// Offset des Einheits-Objekts
        /// </summary>
        public double Offset { get; private set; }

        /// <summary>
        /// Dictionary aller Symbole und der zugehörigen Einheits-Objekte
        /// </summary>
        private static readonly Dictionary<string, Unit> s_symbolLookup;

        #region Definition of Units

        /// <summary>
        /// Celsius
        /// </summary>
        public static readonly Unit Celsius;
        /// <summary>
        /// Dimensionslos
        /// </summary>
        public static readonly Unit Dimensionslos;
        /// <summary>
        /// Grad
        /// </summary>
        public static readonly Unit Grad;
        /// <summary>
        /// Joule per Cubic Meter Kelvin
        /// </summary>
        public static readonly Unit JouleProKubikmeterKelvin;
        /// <summary>
        /// Joule
        /// </summary>
        public static readonly Unit Joule;
        /// <summary>
        /// Kelvin
        /// </summary>
        public static readonly Unit Kelvin;
        /// <summary>
        /// Kilogramm
        /// </summary>
        public static readonly Unit Kilogramm;
        /// <summary>
        /// Kilogramm per Sekunde
        /// </summary>
        public static readonly Unit KilogrammProSekunde;
        /// <summary>
        /// Kilogramm per Cubic Meter
        /// </summary>
        public static readonly Unit KilogrammProKubikmeter;
        /// <summary>
        /// Kilowatt
        /// </summary>
        public static readonly Unit Kilowatt;
        /// <summary>
        /// Kilowattstunde
        /// </summary>
        public static readonly Unit Kilowattstunde;
        /// <summary>
        /// Kilowattstunden per Quadratmeter
        /// </summary>
        public static readonly Unit KilowattstundenProQuadratmeter;
        /// <summary>
        /// Kilowattstunden per Tag
        /// </summary>
        public static readonly Unit KilowattstundenProTag;
        /// <summary>
        /// Cubic Meter
        /// </summary>
        public static readonly Unit Kubikmeter;
        /// <summary>
        /// Cubic Meter per Sekunde
        /// </summary>
        public static readonly Unit KubikmeterProSekunde;
        /// <summary>
        /// Cubic Meter per Stunde
        /// </summary>
        public static readonly Unit KubikmeterProStunde;
        /// <summary>
        /// Liter
        /// </summary>
        public static readonly Unit Liter;
        /// <summary>
        /// Liter per Sekunde
        /// </summary>
        public static readonly Unit LiterProSekunde;
        /// <summary>
        /// Liter per Minute
        /// </summary>
        public static readonly Unit LiterProMinute;
        /// <summary>
        /// Liter per Stunde
        /// </summary>
        public static readonly Unit LiterProStunde;
        /// <summary>
        /// Megajoule per Cubic Meter Kelvin
        /// </summary>
        public static readonly Unit MegajouleProKubikmeterKelvin;
        /// <summary>
        /// Megawattstunden
        /// </summary>
        public static readonly Unit Megawattstunde;
        /// <summary>
        /// Meter
        /// </summary>
        public static readonly Unit Meter;
        /// <summary>
        /// Meter per Sekunde
        /// </summary>
        public static readonly Unit MeterProSekunde;
        /// <summary>
        /// Millimeter
        /// </summary>
        public static readonly Unit Millimeter;
        /// <summary>
        /// Minute
        /// </summary>
        public static readonly Unit Minute;
        /// <summary>
        /// Pro Kilowattstunde
        /// </summary>
        public static readonly Unit ProKilowattstunde;
        /// <summary>
        /// Prozent
        /// </summary>
        public static readonly Unit Prozent;
        /// <summary>
        /// Quadratmeter
        /// </summary>
        public static readonly Unit Quadratmeter;
        /// <summary>
        /// Radiant
        /// </summary>
        public static readonly Unit Radiant;
        /// <summary>
        /// Watt
        /// </summary>
        public static readonly Unit Watt;
        /// <summary>
        /// Watt per Meter
        /// </summary>
        public static readonly Unit WattProMeter;
        /// <summary>
        /// Watt per Meter Kelvin
        /// </summary>
        public static readonly Unit WattProMeterKelvin;
        /// <summary>
        /// Watt per Quadratmeter
        /// </summary>
        public static readonly Unit WattProQuadratmeter;
        /// <summary>
        /// Wattstunden
        /// </summary>
        public static readonly Unit Wattstunden;
        /// <summary>
        /// Wattstunden per Quadratmeter
        /// </summary>
        public static readonly Unit WattstundenProQuadratmeter;
        /// <summary>
        /// Zentimeter
        /// </summary>
        public static readonly Unit Zentimeter;

        #endregion

        /// <summary>
        /// Konstruktor für ein neues Einheits-Objekt
        /// </summary>
        /// <param name="name">Name des Einheits-Objekts</param>
        /// <param name="symbol">Symbol des Einheits-Objekts</param>
        /// <param name="factor">Faktor des Einheits-Objekts</param>
        /// <param name="offset">Offset des Einheits-Objekts</param>
        public Unit(string name, string symbol, double factor, double offset)
        {
            this.Name = name;
            this.Symbol = symbol;
            this.Factor = factor;
            this.Offset = offset;
        }

        /// <summary>
        /// Sucht das Einheits-Objekt zu einem Symbol
        /// </summary>
        /// <param name="symbol">Symbol des Einheits-Objekts</param>
        /// <returns>Das Einheits-Objekt oder null, falls das Symbol unbekannt ist</returns>
        public static Unit FindSymbol(string symbol)
        {
            Unit unit;
            if (s_symbolLookup.TryGetValue(symbol, out unit))
                return unit;
            return null;
        }

        /// <summary>
        /// Registriert ein Einheits-Objekt unter seinem Symbol
        /// </summary>
        /// <param name="unit">Das zu registrierende Einheits-Objekt</param>
        /// <returns>Das registrierte Einheits-Objekt</returns>
        public static Unit AddUnit(Unit unit)
        {
            s_symbolLookup.Add(unit.Symbol, unit);
            return unit;
        }

        /// <summary>
        /// Static Unit Constructor, Initializes Dictionary (Symbol <-> Unit)
        /// </summary>
        static Unit()
        {
            s_symbolLookup = new Dictionary<string, Unit>();

            Celsius = AddUnit(new Unit("Celsius", "°C", 1.0, 273.15));
            Dimensionslos = AddUnit(new Unit("Dimensionslos", "", 1.0, 0.0));
            Grad = AddUnit(new Unit("Grad", "°", 2 * System.Math.PI / 360, 0.0));
            JouleProKubikmeterKelvin = AddUnit(new Unit("Joule per Cubic Meter Kelvin", "J/m3K", 1.0, 0.0));
            Joule = AddUnit(new Unit("Joule", "J", 1.0, 0.0));
            Kelvin = AddUnit(new Unit("Kelvin", "K", 1.0, 0.0));
            Kilogramm = AddUnit(new Unit("Kilogramm", "kg", 1.0, 0.0));
            KilogrammProSekunde = AddUnit(new Unit("Kilogramm per Sekunde", "kg/s", 1.0, 0.0));
            KilogrammProKubikmeter = AddUnit(new Unit("Kilogramm per Cubic Meter", "kg/m3", 1.0, 0.0));
            Kilowatt = AddUnit(new Unit("Kilowatt", "kW", 1000.0, 0.0));
            Kilowattstunde = AddUnit(new Unit("Kilowattstunde", "kWh", 1000.0 * 3600.0, 0.0));
            KilowattstundenProQuadratmeter = AddUnit(new Unit("Kilowattstunden per Quadratmeter", "kWh/m2", 1000.0 * 3600.0, 0.0));
            KilowattstundenProTag = AddUnit(new Unit("Kilowattstunden per Tag", "kWh/day", 1000.0 / 24, 0.0));
            Kubikmeter = AddUnit(new Unit("Cubic Meter", "m3", 1.0, 0.0));
            KubikmeterProSekunde = AddUnit(new Unit("Cubic Meter per Sekunde", "m3/s", 1.0, 0.0));
            KubikmeterProStunde = AddUnit(new Unit("Cubic Meter per Stunde", "m3/h", 1.0 / 3600.0, 0.0));
            Liter = AddUnit(new Unit("Liter", "l", 1.0 / 1000, 0.0));
            LiterProSekunde = AddUnit(new Unit("Liter per Sekunde", "l/s", 1.0 / 1000, 0.0));
            LiterProMinute = AddUnit(new Unit("Liter per Minute", "l/min", 1.0 / 1000.0 / 60.0, 0.0));
            LiterProStunde = AddUnit(new Unit("Liter per Stunde", "l/h", 1.0 / 1000.0 / 3600.0, 0.0));
            MegajouleProKubikmeterKelvin = AddUnit(new Unit("Megajoule per Cubic Meter Kelvin", "MJ/m3K", 1000000.0, 0.0));
            Megawattstunde = AddUnit(new Unit("Megawattstunden", "MWh", 1000.0 * 3600.0 * 1000.0, 0.0));
            Meter = AddUnit(new Unit("Meter", "m", 1.0, 0.0));
            MeterProSekunde = AddUnit(new Unit("Meter per Sekunde", "m/s", 1.0, 0.0));
            Millimeter = AddUnit(new Unit("Millimeter", "mm", 0.001, 0.0));
            Minute = AddUnit(new Unit("Minute", "min", 60.0, 0.0));
            ProKilowattstunde = AddUnit(new Unit("Pro Kilowattstunde", "cent/kWh", 1.0 / 1000.0 / 3600.0, 0.0));
            Prozent = AddUnit(new Unit("Prozent", "%", 0.01, 0.0));
            Quadratmeter = AddUnit(new Unit("Quadratmeter", "m2", 1.0, 0.0));
            Radiant = AddUnit(new Unit("Radiant", "rad", 1.0, 0.0));
            Watt = AddUnit(new Unit("Watt", "W", 1.0, 0.0));
            WattProMeter = AddUnit(new Unit("Watt per Meter", "W/m", 1.0, 0.0));
            WattProMeterKelvin = AddUnit(new Unit("Watt per Meter Kelvin", "W/mK", 1.0, 0.0));
            WattProQuadratmeter = AddUnit(new Unit("Watt per Quadratmeter", "W/m2", 1.0, 0.0));
            Wattstunden = AddUnit(new Unit("Wattstunden", "Wh", 3600.0, 0.0));
            WattstundenProQuadratmeter = AddUnit(new Unit("Wattstunden per Quadratmeter", "Wh/m2", 3600.0, 0.0));
            Zentimeter = AddUnit(new Unit("Zentimeter", "cm", 0.01, 0.0));
        }
    }
}
