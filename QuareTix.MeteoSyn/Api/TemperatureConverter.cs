namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// Converts temperatures with degrees Celsius as the base unit.
    /// </summary>
    public class TemperatureConverter : UnitConverter<TemperatureUnit, double>
    {
        static TemperatureConverter()
        {
            BaseUnit = TemperatureUnit.Celsius;
            RegisterConversion(TemperatureUnit.Fahrenheit, FahrenheitToBase, BaseToFahrenheit);
        }

        private static double FahrenheitToBase(double input)
        {
            return (input - 32) * 5 / 9;
        }

        private static double BaseToFahrenheit(double input)
        {
            return input * 9 / 5 + 32;
        }
    }
}
