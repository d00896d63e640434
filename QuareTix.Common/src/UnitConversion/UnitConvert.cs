using System;
using System.Globalization;

namespace QuareTix.Common.UnitConversion
{
    /// <summary>
    /// Konvertieren von Einheiten von/in das SI-System
    /// </summary>
    public static class UnitConvert
    {
        /// <summary>
        /// Einheitensystem. Muss nach jedem Neustart des Programms gesetzt sein!
        /// </summary>
        private static readonly UnitSystem System;

        private static bool withGroupSeparator;
        /// <summary>
        /// Empfiehlt, in den ggw. Methoden mit double die Tausendergruppen zu verwenden (123 456,78 €)
        /// </summary>
        public static bool WithGroupSeparator
        {
            get { return withGroupSeparator; }
            set { withGroupSeparator = value; }
        }

        static UnitConvert()
        {
            if (System!=null) return; 
            System = new UnitSystem();
            WithGroupSeparator = true;
            // EingabemengenEinheiten Systemeinheiten : Bei Änderung hier auch UnitSystem ändern!
            // Nach einem Neustart des Programms muss immer explizit eine Einheit gewählt sein!

            System.SystemUnits.Add(Quantity.Anteil, new SystemUnit(Quantity.Anteil, Unit.Prozent));
            System.SystemUnits.Add(Quantity.Bedarfsdauer, new SystemUnit(Quantity.Bedarfsdauer, Unit.Minute));
            System.SystemUnits.Add(Quantity.Bedarfsrate, new SystemUnit(Quantity.Bedarfsrate, Unit.LiterProMinute));
            System.SystemUnits.Add(Quantity.Bohrlochdurchmesser, new SystemUnit(Quantity.Bohrlochdurchmesser, Unit.Millimeter));
            System.SystemUnits.Add(Quantity.Dichte, new SystemUnit(Quantity.Dichte, Unit.KilogrammProKubikmeter));
            System.SystemUnits.Add(Quantity.DickeDaemmung, new SystemUnit(Quantity.DickeDaemmung, Unit.Millimeter));
            System.SystemUnits.Add(Quantity.Dimensionslos, new SystemUnit(Quantity.Dimensionslos, Unit.Dimensionslos));
            System.SystemUnits.Add(Quantity.ElektrischeLeistung, new SystemUnit(Quantity.ElektrischeLeistung, Unit.Kilowatt));
            System.SystemUnits.Add(Quantity.EnergieFlaechenspezifisch, new SystemUnit(Quantity.EnergieFlaechenspezifisch, Unit.WattstundenProQuadratmeter));
            System.SystemUnits.Add(Quantity.Flaeche, new SystemUnit(Quantity.Flaeche, Unit.Quadratmeter));
            System.SystemUnits.Add(Quantity.GeometrieMasz, new SystemUnit(Quantity.GeometrieMasz, Unit.Millimeter));
            System.SystemUnits.Add(Quantity.Geschwindigkeit, new SystemUnit(Quantity.Geschwindigkeit, Unit.MeterProSekunde));
            System.SystemUnits.Add(Quantity.Laenge, new SystemUnit(Quantity.Laenge, Unit.Meter));
            System.SystemUnits.Add(Quantity.Laengenverlust, new SystemUnit(Quantity.Laengenverlust, Unit.WattProMeter));
            System.SystemUnits.Add(Quantity.Leistung, new SystemUnit(Quantity.Leistung, Unit.Watt));
            System.SystemUnits.Add(Quantity.LeistungFlaechenspezifisch, new SystemUnit(Quantity.LeistungFlaechenspezifisch, Unit.WattProQuadratmeter));
            System.SystemUnits.Add(Quantity.Masse, new SystemUnit(Quantity.Masse, Unit.Kilogramm));
            System.SystemUnits.Add(Quantity.Massenstrom, new SystemUnit(Quantity.Massenstrom, Unit.KilogrammProSekunde));
            System.SystemUnits.Add(Quantity.ProThermischerEnergie, new SystemUnit(Quantity.ProThermischerEnergie, Unit.ProKilowattstunde));
            System.SystemUnits.Add(Quantity.Pumpenleistung, new SystemUnit(Quantity.Pumpenleistung, Unit.Watt));
            System.SystemUnits.Add(Quantity.Speichervolumen, new SystemUnit(Quantity.Speichervolumen, Unit.Liter));
            System.SystemUnits.Add(Quantity.Speicherverluste, new SystemUnit(Quantity.Speicherverluste, Unit.KilowattstundenProTag));
            System.SystemUnits.Add(Quantity.SpezEntzugsleistung, new SystemUnit(Quantity.SpezEntzugsleistung, Unit.WattProMeter));
            System.SystemUnits.Add(Quantity.Temperatur, new SystemUnit(Quantity.Temperatur, Unit.Celsius));
            System.SystemUnits.Add(Quantity.Temperaturdifferenz, new SystemUnit(Quantity.Temperaturdifferenz, Unit.Kelvin));
            System.SystemUnits.Add(Quantity.ThermischeEnergie, new SystemUnit(Quantity.ThermischeEnergie, Unit.Kilowattstunde));
            System.SystemUnits.Add(Quantity.ThermischeLeistung, new SystemUnit(Quantity.ThermischeLeistung, Unit.Kilowatt));
            System.SystemUnits.Add(Quantity.TrinkwarmwasserTagesbedarf, new SystemUnit(Quantity.TrinkwarmwasserTagesbedarf, Unit.Liter));
            System.SystemUnits.Add(Quantity.Volumen, new SystemUnit(Quantity.Volumen, Unit.Kubikmeter));
            System.SystemUnits.Add(Quantity.VolumenFluessigkeit, new SystemUnit(Quantity.VolumenFluessigkeit, Unit.Liter));
            System.SystemUnits.Add(Quantity.VolumenstromFluessigkeit, new SystemUnit(Quantity.VolumenstromFluessigkeit, Unit.LiterProStunde));
            System.SystemUnits.Add(Quantity.VolumenstromLuft, new SystemUnit(Quantity.VolumenstromLuft, Unit.KubikmeterProStunde));
            System.SystemUnits.Add(Quantity.WaermekapazitaetVolumenspezifisch, new SystemUnit(Quantity.WaermekapazitaetVolumenspezifisch, Unit.MegajouleProKubikmeterKelvin));
            System.SystemUnits.Add(Quantity.Waermeleitfaehigkeit, new SystemUnit(Quantity.Waermeleitfaehigkeit, Unit.WattProMeterKelvin));
            System.SystemUnits.Add(Quantity.Winkel, new SystemUnit(Quantity.Winkel, Unit.Grad));
            System.SystemUnits.Add(Quantity.Zeit, new SystemUnit(Quantity.Zeit, Unit.Minute));
        }

        /// <summary>
        /// Umrechnen eines Wertes in der Benutzereinheit unit ins Internationale System SI
        /// </summary>
        /// <param name="userValue">Wert in der Einheit unit</param>
        /// <param name="userUnit">Benutzereinheit</param>
        /// <returns>der in SI umgerechnete Wert</returns>
        public static double ToSIvalue(double userValue, Unit userUnit)
        {
            return userValue * userUnit.Factor + userUnit.Offset;
        }

        /// <summary>
        /// Umrechnen eines Wertes in der Benutzereinheit unit ins Internationale System SI
        /// </summary>
        /// <param name="userValue">Wert in der Einheit unit als string</param>
        /// <param name="userUnit">Benutzereinheit</param>
        /// <param name="provider">IFormatProvider (CultureInfo)</param>
        /// <returns>der in SI umgerechnete Wert</returns>
        public static double ToSIvalue(string userValue, Unit userUnit, IFormatProvider provider = null)
        {
            if (provider==null) provider = CultureInfo.CurrentCulture;
            if (!double.TryParse(userValue, NumberStyles.Any, provider, out var value))
            {
                throw new ArgumentException(String.Format("Der Wert '{0}' ist nicht negativ und ist nicht in einem gültigen Format.", userValue));
            }
            return ToSIvalue(value, userUnit);
        }

        /// <summary>
        /// Umrechnen eines Wertes in der Benutzereinheit unit ins Internationale System SI
        /// </summary>
        /// <param name="userValue">Wert in der Einheit unit</param>
        /// <param name="userUnit">Benutzereinheit</param>
        /// <returns>der in SI umgerechnete Wert</returns>
        public static double ToSIvalue(double userValue, string userUnit)
        {
            Unit unit = Unit.FindSymbol(userUnit);
            if (unit == null)
            {
                throw new ArgumentOutOfRangeException(String.Format("Ungültiges Einheitensymbol {0}", userUnit));                    
            }
            return ToSIvalue(userValue, unit);
        }

        /// <summary>
        /// Umrechnen eines Wertes in der Benutzereinheit unit ins Internationale System SI
        /// </summary>
        /// <param name="userValue">Wert in der Einheit unit als string</param>
        /// <param name="userUnit">Benutzereinheit, CultureInfo</param>
        /// <returns>der in SI umgerechnete Wert</returns>
        public static double ToSIvalue(string userValue, string userUnit, IFormatProvider provider = null)
        {
            Unit unit = Unit.FindSymbol(userUnit);
            if (unit == null)
            {
                throw new ArgumentOutOfRangeException(String.Format("Ungültiges Einheitensymbol {0}", userUnit));
            }
            return ToSIvalue(userValue, unit, provider);
        }

        /// <summary>
        /// Umrechnen eines Wertes aus dem Internationalen System SI in eine Benutzereinheit
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes</param>
        /// <param name="userUnit">Benutzereinheit</param>
        /// <returns>der in die Benutzereinheit umgerechnete Wert</returns>
        public static double ToUserValue(double SIvalue, Unit userUnit)
        {
            return (SIvalue - userUnit.Offset) / userUnit.Factor;
        }

        /// <summary>
        /// Umrechnen eines Wertes aus dem Internationalen System SI in eine Benutzereinheit
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes als string</param>
        /// <param name="userUnit">Benutzereinheit</param>
        /// <param name="provider">IFormatProvider (CultureInfo)</param>
        /// <returns>der in die Benutzereinheit umgerechnete Wert</returns>
        public static double ToUserValue(string SIvalue, Unit userUnit, IFormatProvider provider = null)
        {
            if (provider == null) provider = CultureInfo.CurrentCulture;
            if (!double.TryParse(SIvalue, NumberStyles.Any, provider, out var value))
            {
                throw new ArgumentException(String.Format("Der Wert '{0}' ist nicht negativ und ist nicht in einem gültigen Format.", SIvalue));
            }
            return ToUserValue(value, userUnit);
        }

        /// <summary>
        /// Liefert die aktuell in dieser Mengenart verwendete Standardeinheit
        /// </summary>
        /// <param name="quantity"></param>
        /// <returns></returns>
        public static Unit GetStandardUnit(Quantity quantity)
        {
            return System.SystemUnits[quantity].Unit;
        }

        /// <summary>
        /// Umrechnen eines Wertes aus dem Internationalen System SI in die konfigurierte Benutzereinheit
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes als double</param>
        /// <param name="quantity">Mengenart</param>
        /// <returns>der in die konfigurierte Benutzereinheit umgerechnete Wert</returns>
        public static double ToUserValue(double SIvalue, Quantity quantity)
        {
            return ToUserValue(SIvalue, GetStandardUnit(quantity));
        }

        /// <summary>
        /// Umrechnen eines Wertes aus dem Internationalen System SI in die konfigurierte Benutzereinheit
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes als string</param>
        /// <param name="quantity">Mengenart</param>
        /// <returns>der in die konfigurierte Benutzereinheit umgerechnete Wert</returns>
        public static double ToUserValue(string SIvalue, Quantity quantity, IFormatProvider provider = null)
        {
            return ToUserValue(SIvalue, GetStandardUnit(quantity), provider);
        }

        #region mit Rundung (decimal places oder significant places, formatiert)

        /// <summary>
        /// Umrechnen eines Wertes aus dem Internationalen System SI in die angegebene Einheit, mit festgelegten Nachkommastellen
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes als double</param>
        /// <param name="userUnit">Benutzereinheit.</param>
        /// <param name="places">Anzahl der Stellen nach dem Komma.</param>
        /// <returns>der in die angegebene Einheit umgerechnete Wert mit entsprechender Anzahl an Stellen nach dem Komma.</returns>
        public static string ToUserValueWithDecimalPlaces(double SIvalue, Unit userUnit, int places, IFormatProvider provider = null)
        {
            if (provider == null) provider = CultureInfo.CurrentCulture;
            string result = ToUserValue(SIvalue, userUnit).ToString("F" + places, provider);
            return WithGroupSeparator ? TausenderGruppenEinfuegen(result, provider) : result;
        }

        /// <summary>
        /// Umrechnen eines Wertes aus dem Internationalen System SI in die angegebene Einheit, mit festgelegten Nachkommastellen
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes als string</param>
        /// <param name="userUnit">Benutzereinheit.</param>
        /// <param name="places">Anzahl der Stellen nach dem Komma.</param>
        /// <returns>der in die angegebene Einheit umgerechnete Wert mit entsprechender Anzahl an Stellen nach dem Komma.</returns>
        public static string ToUserValueWithDecimalPlaces(string SIvalue, Unit userUnit, int places, IFormatProvider provider = null)
        {
            if (provider == null) provider = CultureInfo.CurrentCulture;
            if (!double.TryParse(SIvalue, NumberStyles.Any, provider, out var value))
            {
                throw new ArgumentException(String.Format("Der Wert '{0}' ist nicht negativ und ist nicht in einem gültigen Format.", SIvalue));
            }
            return ToUserValueWithDecimalPlaces(value, userUnit, places, provider);
        }

        /// <summary>
        /// Umrechnen eines Wertes aus dem Internationalen System SI in die konfigurierte Benutzereinheit, mit festgelegten Nachkommastellen
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes als double</param>
        /// <param name="quantity">Mengenart</param>
        /// <param name="stellen">Anzahl der Stellen.</param>
        /// <param name="provider">IFormatProvider (CultureInfo).</param>
        /// <returns>der in die konfigurierte Benutzereinheit umgerechnete Wert mit entsprechender Anzahl an Stellen nach dem Komma.</returns>
        public static string ToUserValueWithDecimalPlaces(double SIvalue, Quantity quantity, int places, IFormatProvider provider = null)
        {
            if (provider == null) provider = CultureInfo.CurrentCulture;
            string result = ToUserValue(SIvalue, quantity).ToString("F" + places, provider);
            return WithGroupSeparator ? TausenderGruppenEinfuegen(result, provider) : result;
        }

        /// <summary>
        /// Umrechnen eines Wertes aus dem Internationalen System SI in die konfigurierte Benutzereinheit, mit festgelegten Nachkommastellen
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes als string</param>
        /// <param name="quantity">Mengenart</param>
        /// <param name="places">Anzahl der Stellen.</param>
        /// <param name="provider">IFormatProvider (CultureInfo)</param>
        /// <returns>der in die konfigurierte Benutzereinheit umgerechnete Wert mit entsprechender Anzahl an Stellen nach dem Komma.</returns>
        public static string ToUserValueWithDecimalPlaces(string SIvalue, Quantity quantity, int places, IFormatProvider provider = null)
        {
            if (provider == null) provider = CultureInfo.CurrentCulture;
            if (!double.TryParse(SIvalue, NumberStyles.Any, provider, out var value))
            {
                throw new ArgumentException(String.Format("Der Wert '{0}' ist nicht negativ und ist nicht in einem gültigen Format.", SIvalue));
            }
            return ToUserValueWithDecimalPlaces(value, quantity, places, provider);
        }

        /// <summary>
        /// Umrechnen eines Wertes aus dem  Internationalen System SI in die angegebene Einheit, mit einer definierten Anzahl gültiger Stellen.
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes als double</param>
        /// <param name="userUnit">Benutzereinheit.</param>
        /// <param name="places">Anzahl der gültigen Stellen.</param>
        /// <param name="provider">IFormatProvider (CultureInfo)</param>
        /// <returns>der in die Konfigurierte Benutzereinheit umgerechnete Wert mit entsprechender Anzahl gültiger Stellen.</returns>
        public static string ToUserValueWithSignificantPlaces(double SIvalue, Unit userUnit, int places, IFormatProvider provider = null)
        {
            if (provider == null) provider = CultureInfo.CurrentCulture;
            string result = RundenAufStellen(ToUserValue(SIvalue, userUnit), places, provider);
            return WithGroupSeparator ? TausenderGruppenEinfuegen(result, provider) : result;
        }

        /// <summary>
        /// Umrechnen eines Wertes aus dem Internationalen System SI in die angegebene Einheit, mit einer definierten Anzahl gültiger Stellen.
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes als string</param>
        /// <param name="userUnit">Benutzereinheit.</param>
        /// <param name="places">Anzahl der gültigen Stellen.</param>
        /// <param name="provider">IFormatProvider (CultureInfo)</param>
        /// <returns>der in die angegebene Einheit umgerechnete Wert mit entsprechender Anzahl gültiger Stellen.</returns>
        public static string ToUserValueWithSignificantPlaces(string SIvalue, Unit userUnit, int places, IFormatProvider provider = null)
        {
            if (provider == null) provider = CultureInfo.CurrentCulture;
            if (!double.TryParse(SIvalue, NumberStyles.Any, provider, out var value))
            {
                throw new ArgumentException(String.Format("Der Wert '{0}' ist nicht negativ und ist nicht in einem gültigen Format.", SIvalue));
            }
            return ToUserValueWithSignificantPlaces(value, userUnit, places, provider);
        }

        /// <summary>
        /// Umrechnen eines Wertes aus dem Internationalen System SI in die konfigurierte Benutzereinheit, mit einer definierten Anzahl gültiger Stellen.
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes als double</param>        
        /// <param name="quantity">Mengenart</param>
        /// <param name="stellen">Anzahl der gültigen Stellen.</param>
        /// <param name="provider">IFormatProvider (CultureInfo).</param>
        /// <returns>der in die konfigurierte Benutzereinheit umgerechnete Wert mit entsprechender Anzahl gültiger Stellen.</returns>
        public static string ToUserValueWithSignificantPlaces(double SIvalue, Quantity quantity, int places, IFormatProvider provider = null)
        {
            if (provider == null) provider = CultureInfo.CurrentCulture;
            string result = RundenAufStellen(ToUserValue(SIvalue, quantity), places, provider);
            return WithGroupSeparator ? TausenderGruppenEinfuegen(result, provider) : result;
        }

        /// <summary>
        /// Umrechnen eines Wertes aus dem Internationalen System SI in die konfigurierte Benutzereinheit, mit einer definierten Anzahl gültiger Stellen.
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes als string</param>
        /// <param name="quantity">Mengenart</param>
        /// <param name="stellen">Anzahl der gültigen Stellen.</param>
        /// <param name="provider">IFormatProvider (CultureInfo).</param>
        /// <returns>der in die konfigurierte Benutzereinheit umgerechnete Wert mit entsprechender Anzahl gültiger Stellen.</returns>
        public static string ToUserValueWithSignificantPlaces(string SIvalue, Quantity quantity, int places, IFormatProvider provider = null)
        {
            if (provider == null) provider = CultureInfo.CurrentCulture;
            if (!double.TryParse(SIvalue, NumberStyles.Any, provider, out var value))
            {
                throw new ArgumentException(String.Format("Der Wert '{0}' ist nicht negativ und ist nicht in einem gültigen Format.", SIvalue));
            }
            return ToUserValueWithSignificantPlaces(value, quantity, places, provider);
        }

        #endregion

        #region ToUserValueAndUnitWithDecimalPlaces

        /// <summary>
        /// Umrechnen eines Wertes aus dem Internationalen System SI in die konfigurierte Benutzereinheit, mit festgelegten Nachkommastellen
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes als double</param>
        /// <param name="quantity">Mengenart</param>
        /// <param name="stellen">Anzahl der Stellen.</param>
        /// <param name="userValue">Der Wert in der Benutzereinheit</param>
        /// <param name="userUnit">Das Symbol der Benutzereinheit</param>
        /// <param name="provider">IFormatProvider (CultureInfo).</param>
        public static void ToUserValueAndUnitWithDecimalPlaces(double SIvalue, Quantity quantity, int stellen, out string userValue, out string userUnit, IFormatProvider provider = null)
        {
            if (provider == null) provider = CultureInfo.CurrentCulture;
            userValue = ToUserValue(SIvalue, quantity).ToString("F" + stellen, provider);
            userUnit = GetStandardUnit(quantity).Symbol;
            userValue = WithGroupSeparator ? TausenderGruppenEinfuegen(userValue, provider) : userValue;
        }
        #endregion

        #region ToUserValueAndUnitWithSignificantPlaces

        /// <summary>
        /// Umrechnen eines Wertes aus dem Internationalen System SI in die konfigurierte Benutzereinheit, mit einer definierten Anzahl gültiger Stellen.
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes als double</param>
        /// <param name="quantity">Mengenart</param>
        /// <param name="stellen">Anzahl der gültigen Stellen.</param>
        /// <param name="userValue">Der Wert in der Benutzereinheit</param>
        /// <param name="userUnit">Das Symbol der Benutzereinheit</param>
        /// <param name="provider">IFormatProvider (CultureInfo).</param>
        public static void ToUserValueAndUnitWithSignificantPlaces(double SIvalue, Quantity quantity, int stellen, out string userValue, out string userUnit, IFormatProvider provider = null)
        {
            if (provider == null) provider = CultureInfo.CurrentCulture;
            userValue = RundenAufStellen(ToUserValue(SIvalue, quantity), stellen, provider);
            userUnit = GetStandardUnit(quantity).Symbol;
            userValue = WithGroupSeparator ? TausenderGruppenEinfuegen(userValue, provider) : userValue;
        }

        #endregion

        #region ToUserValueAndUnitWithDecimalPlacesHTML

        /// <summary>
        /// Umrechnen eines Wertes aus dem Internationalen System SI in die angegebene Einheit, mit festgelegten Nachkommastellen.
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes als double</param>      
        /// <param name="userUnit">Benutzereinheit.</param>        
        /// <param name="stellen">Anzahl der Stellen.</param>
        /// <param name="provider">IFormatProvider (CultureInfo)</param>
        /// <returns>der in die angegebene Einheit umgerechnete Wert mit entsprechender Anzahl an Stellen nach dem Komma.</returns>
        public static string ToUserValueAndUnitWithDecimalPlaces(double SIvalue, Unit userUnit, int stellen, IFormatProvider provider = null)
        {
            if (provider == null) provider = CultureInfo.CurrentCulture;
            string userValue = ToUserValue(SIvalue, userUnit).ToString("F" + stellen, provider);
            userValue = WithGroupSeparator ? TausenderGruppenEinfuegen(userValue, provider) : userValue;
            return userValue + " " + userUnit.Symbol;
        }

        /// <summary>
        /// Umrechnen eines Wertes aus dem Internationalen System SI in die konfigurierte Benutzereinheit, mit festgelegten Nachkommastellen.
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes als double</param>       
        /// <param name="quantity">Mengenart</param>
        /// <param name="stellen">Anzahl der Stellen.</param>
        /// <param name="provider">IFormatProvider (CultureInfo)</param>
        /// <returns>der in die konfigurierte Benutzereinheit umgerechnete Wert mit entsprechender Anzahl an Stellen nach dem Komma.</returns>
        public static string ToUserValueAndUnitWithDecimalPlaces(double SIvalue, Quantity quantity, int stellen, IFormatProvider provider = null)
        {
            if (provider == null) provider = CultureInfo.CurrentCulture;
            string userValue = ToUserValue(SIvalue, quantity).ToString("F" + stellen, provider);
            string userUnit = GetStandardUnit(quantity).Symbol;
            userValue = WithGroupSeparator ? TausenderGruppenEinfuegen(userValue, provider) : userValue;
            return userValue + " " + userUnit;
        }

        #endregion

        #region ToUserValueAndUnitWithSignificantPlacesHTML

        /// <summary>
        /// Umrechnen eines Wertes aus dem Internationalen System SI in die konfigurierte Benutzereinheit, mit einer definierten Anzahl gültiger Stellen.
        /// </summary>
        /// <param name="SIvalue">SI Wert des Wertes als double</param>       
        /// <param name="quantity">Mengenart</param>
        /// <param name="stellen">Anzahl der gültigen Stellen.</param>
        /// <param name="provider">IFormatProvider (CultureInfo).</param>
        /// <returns>der in die konfigurierte Benutzereinheit umgerechnete Wert mit entsprechender Anzahl gültiger Stellen.</returns>
        public static string ToUserValueAndUnitWithSignificantPlaces(double SIvalue, Quantity quantity, int stellen, IFormatProvider provider = null)
        {
            if (provider == null) provider = CultureInfo.CurrentCulture;
            string userValue = RundenAufStellen(ToUserValue(SIvalue, quantity), stellen, provider);
            string userUnit = GetStandardUnit(quantity).Symbol;
            userValue = WithGroupSeparator ? TausenderGruppenEinfuegen(userValue, provider) : userValue;
            return userValue + " " + userUnit;
        }

        #endregion

        #region private statics

        /// <summary>
        /// Private Methode, um runden zu ermöglichen. Sollte nach Möglichkeit nicht im Code verwendet werden (nur in den Methoden ToUserValueWithSignificantPlaces).
        /// </summary>
        /// <param name="value"></param>
        /// <param name="places"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        private static string RundenAufStellen(double value, int places, IFormatProvider provider)
        {
            int decimals;
            int preComma;
            string format = "F";

            if (value == 0)
            {
                format += (places - 1).ToString();
                return value.ToString(format, provider);
            }   

            preComma = (int)Math.Round(Math.Floor(Math.Log10(Math.Abs(value)))) + 1;
            decimals = places - preComma;
            if (decimals < 0)
            {
                value = Math.Round(value / MultipliedBy10(-decimals)) * MultipliedBy10(-decimals);
                format += "0";
            }
            else
            {
                format += decimals;
            }
            return value.ToString(format, provider);
        }

        /// <summary>
        /// returns the result of 10 to the power of i 
        /// </summary>
        /// <param name="i">eponent</param>
        /// <returns></returns>
        private static double MultipliedBy10(Int32 i)
        {
            bool negativ = false;
            if (i < 0)
            {
                negativ = true;
                i *= (-1);
            }
            double result = 1.0;
            while (i-- > 0)
            {
                result *= 10.0;
            }
            if (negativ)
            {
                return 1.0 / result;
            }
            else
            {
                return result;
            }
        }


        /// <summary>
        /// Fügt abhängig von der im System hinterlegten CultureInfo jede Tausendergruppe hinzu.
        /// </summary>
        private static string TausenderGruppenEinfuegen(string dble, IFormatProvider provider)
        {
            string s = dble.Trim();
            bool negativ = false;
            string d, g;
            if (provider is CultureInfo)
            {
                d = ((CultureInfo)provider).NumberFormat.NumberDecimalSeparator;
                g = ((CultureInfo)provider).NumberFormat.NumberGroupSeparator;
            }
            else
            {
                d = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                g = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
            }

            if (s[0] == '-')
            {
                negativ = true;
                s = s.Substring(1);
            }
            int index = s.IndexOf(d);
            int start;
            if (index < 0)
                start = s.Length - 3;
            else
                start = index - 3;

            while (start > 0)
            {
                s = s.Insert(start, g);
                start -= 3;
            }
            if (negativ) s = s.Insert(0, "-");
            return s;
        }

        #endregion
    }
}
