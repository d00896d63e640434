using System.Collections.Generic;

namespace QuareTix.MeteoSyn.Api.Services
{
    /// <summary>
    /// The table of German design outdoor temperatures by postal code. Its values are not part of
    /// this code, so the table is empty and GetNormaussentemp falls back to the lowest hourly
    /// temperature.
    /// </summary>
    internal partial class NormaussenTemperaturData
    {
        private static readonly Dictionary<string, double> DeutschlandNormaussentemperaturDict = new Dictionary<string, double>();
    }
}
