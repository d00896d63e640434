using System;
using System.Collections.Generic;
using System.Linq;
using QuareTix.MeteoSyn.Api;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// The stations whose name or postcode holds the search text (any case) and whose data source
    /// is one of the given sources; no text or no source means no filter on it.
    /// </summary>
    public class FilteredCities : List<Location>
    {
        public FilteredCities(List<Location> cities, string search, string[] sources)
            : base(cities.Where(l => Matches(l, search) && (sources == null || sources.Length == 0 || sources.Contains(l.DSource))))
        {
        }

        private static bool Matches(Location l, string search)
        {
            if (string.IsNullOrEmpty(search)) return true;
            return (l.Name ?? string.Empty).IndexOf(search, StringComparison.CurrentCultureIgnoreCase) >= 0
                || (l.PCode ?? string.Empty).StartsWith(search, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// The stations of one state; an empty state or the "all" entry of the states list keeps all.
    /// </summary>
    public class CitiesForState : List<Location>
    {
        public CitiesForState(List<Location> cities, string state)
            : base(string.IsNullOrEmpty(state) || state == Properties.Resources.RS_Alle ? cities : cities.Where(l => l.State == state))
        {
        }
    }

    /// <summary>
    /// The stations inside the rectangle from the south-west to the north-east corner.
    /// </summary>
    public class CitiesInBorder : List<Location>
    {
        public CitiesInBorder(List<Location> cities, Border border)
            : base(cities.Where(l => l.Lat >= border.sw.lat && l.Lat <= border.ne.lat && l.Lon >= border.sw.lng && l.Lon <= border.ne.lng))
        {
        }
    }
}
