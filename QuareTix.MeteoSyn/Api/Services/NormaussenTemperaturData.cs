/*
 * Returns a design outdoor temperature for a location. A German location ("DE" or "DEU") with a
 * postcode uses its non-NaN entry in DeutschlandNormaussentemperaturDict; otherwise it falls back
 * to the minimum of the given series, or NaN when no series is given.
 */
using System.Linq;

namespace QuareTix.MeteoSyn.Api.Services
{
    /// <summary>
    /// Normaussentemperatur des Gebäudes
    /// </summary>
    internal partial class NormaussenTemperaturData
    {
        public double GetNormaussentemp(float[] temperaturDaten, Location location)
        {
            // The country comparison is exact and case-sensitive, so "de" skips the table.
            if ((location.Country == "DE" || location.Country == "DEU") && !string.IsNullOrEmpty(location.PCode))
            {
                double normaussentemp;
                // A NaN entry counts as missing and falls through to the fallback.
                if (DeutschlandNormaussentemperaturDict.TryGetValue(location.PCode, out normaussentemp) && !double.IsNaN(normaussentemp))
                    return normaussentemp;
            }
            // For example, {-3.5, -12.1, 4} yields -12.1; an empty array makes Min throw.
            return temperaturDaten.Min();
        }

        public double GetNormaussentemp(double[] temperaturDaten, Location location)
        {
            if ((location.Country == "DE" || location.Country == "DEU") && !string.IsNullOrEmpty(location.PCode))
            {
                double normaussentemp;
                if (DeutschlandNormaussentemperaturDict.TryGetValue(location.PCode, out normaussentemp) && !double.IsNaN(normaussentemp))
                    return normaussentemp;
            }
            return temperaturDaten.Min();
        }

        public double GetNormaussentemp(Location location)
        {
            if ((location.Country == "DE" || location.Country == "DEU") && !string.IsNullOrEmpty(location.PCode))
            {
                double normaussentemp;
                if (DeutschlandNormaussentemperaturDict.TryGetValue(location.PCode, out normaussentemp) && !double.IsNaN(normaussentemp))
                    return normaussentemp;
            }
            // Callers must test with double.IsNaN, since NaN never equals itself.
            return double.NaN;
        }
    }
}
