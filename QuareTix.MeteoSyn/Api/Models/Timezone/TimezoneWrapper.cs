/*
 * Gives the standard UTC offset in hours, without daylight saving, for a latitude/longitude pair.
 * A hand-kept table of locations is turned into a dictionary once per instance, keyed by the exact
 * coordinate pair, and TryGetStandardOffset checks it before anything else. Only when no table
 * entry matches does it look up an IANA zone ID from the coordinates with GeoTimeZone, map that ID
 * to a TimeZoneInfo with TimeZoneConverter and round the zone's base offset. Callers get a bool
 * for success and the offset through an out parameter, which is 0 whenever the bool is false. The
 * table never changes after construction.
 */
using GeoTimeZone;
using System;
using System.Collections.Generic;
using System.Linq;
using TimeZoneConverter;

namespace QuareTix.MeteoSyn.Api.Models.Timezone
{
    /// <summary>
    /// This class provides the standard timezone offset for given coordinates
    /// </summary>
    public class TimezoneWrapper
    {
        /// <summary>
        /// Maps an exact (lat, lon) pair to its corrected offset in hours. Keys are compared as
        /// doubles, so a query only hits when both values equal a table entry exactly: 52.07, 23.62
        /// matches, while 52.0700001, 23.62 or the same place written with more decimals falls
        /// through to the zone lookup.
        /// </summary>
        private readonly Dictionary<(double lat, double lon), double> _overrides;

        /// <summary>
        /// This is the only place _overrides is assigned, and the field is readonly, so the
        /// overrides an instance uses are fixed for its whole lifetime.
        /// </summary>
        public TimezoneWrapper()
        {
            var overrideLocations = GetLocationsWithCorrectedTZone();
            // Only Lat, Lon and TZone of each entry are used; every other property set in the
            // table is ignored here. ToDictionary throws an ArgumentException if two entries share
            // the same coordinate pair, which would make the constructor fail, so a new entry must
            // not repeat existing coordinates, even under a different name.
            _overrides = overrideLocations.ToDictionary(
                loc => (loc.Lat, loc.Lon),
                loc => loc.TZone
            );
        }

        /// <summary>
        /// Returns true with the offset in hours on a table hit or a successful zone lookup, and
        /// false with offset 0 otherwise. The table wins even where the zone lookup would also
        /// succeed, which is how the corrected values take precedence over library results. No
        /// range check is made on the arguments; out-of-range coordinates go straight to
        /// GeoTimeZone, and any exception it raises ends in the catch.
        /// </summary>
        public bool TryGetStandardOffset(double lat, double lon, out double offset)
        {
            // 1. Check manual overrides first
            if (_overrides.TryGetValue((lat, lon), out offset))
                return true;

            // On a miss TryGetValue has already left offset at its default. The explicit reset
            // still matters because neither the catch nor the empty/UTC branch assigns offset, so
            // every false return below relies on this 0.
            offset = 0;
            // Zone lookup, ID conversion and offset calculation all run inside one try. A failure
            // at any step that throws, such as TZConvert not knowing the returned ID, becomes a
            // false result instead of an exception for the caller.
            try
            {
                // 2. Get IANA time zone ID from lat/lon
                var timeZoneId = TimeZoneLookup.GetTimeZone(lat, lon).Result;

                // An empty result or the plain "UTC" ID counts as no usable zone and is reported
                // as failure with offset 0. Real zones whose base offset is zero, such as
                // Europe/London, pass this check and return true with offset 0, so only the bool
                // separates them from a failure.
                if (string.IsNullOrEmpty(timeZoneId) || timeZoneId == "UTC")
                    return false;

                // 3. Convert IANA ID to TimeZoneInfo
                var tzInfo = TZConvert.GetTimeZoneInfo(timeZoneId);

                // 4. Return the base UTC offset (excluding DST)
                offset = Math.Round(tzInfo.BaseUtcOffset.TotalHours, 2);
                // At this point offset holds TimeZoneInfo.BaseUtcOffset in hours, rounded to two
                // decimals and without daylight saving. For example, a +05:30 zone gives 5.5, a
                // +05:45 zone gives 5.75 and a -03:30 zone gives -3.5.
                return true;
            }
            catch
            {
                // The catch takes every exception type and records nothing, so callers see a
                // failure only as false. Offset is still 0 here because the only assignment inside
                // the try is the last step before returning true.
                return false;
            }
        }

        /// <summary>
        /// Builds a fresh list on every call, so a caller may modify the result without affecting
        /// _overrides, which the constructor built from its own separate list. Offsets are in hours
        /// and may be fractional, as the 4.5, 3.5 and 5.5 entries show.
        /// </summary>
        public List<Location> GetLocationsWithCorrectedTZone()
        {
            // Lat and Lon must be written exactly as callers will pass them, because matching uses
            // exact double equality. TZone holds standard offsets in hours, the same kind of
            // number the zone lookup returns, so a table hit and a lookup result are
            // interchangeable for callers.
            return new List<Location>() {
             new Location(){ Name = "Terespol", Country = "POL", Lat = 52.07, Lon = 23.62, TZone = 1 },
             new Location(){ Name = "Wlodawa", Country = "POL", Lat = 51.55, Lon = 23.53, TZone = 1 },
             new Location(){ Name = "Drobeta Turnusever", Country = "ROU", Lat = 44.63, Lon = 22.63, TZone = 2 },
             new Location(){ Name = "Uzgorod", Country = "UKR", Lat = 48.633, Lon = 22.267, TZone = 2 },
             new Location(){ Name = "Ignasino", Country = "RUS", Lat = 53.46, Lon = 122.4, TZone = 9 },
             new Location(){ Name = "Cernjaevo", Country = "RUS", Lat = 52.78, Lon = 126, TZone = 9 },
             new Location(){ Name = "Blagovescensk", Country = "RUS", Lat = 50.25, Lon = 127.567, TZone = 9 },
             new Location(){ Name = "Pojarkovo", Country = "RUS", Lat = 49.61, Lon = 128.65, TZone = 9 },
             new Location(){ Name = "HOROG (MTN STN)", Country = "AFG", Lat = 37.5, Lon = 71.5, TZone = 4.5 },
             new Location(){ Name = "Eilat", Country = "ISR", Lat = 29.55, Lon = 34.95, TZone = 2 },
             new Location(){ Name = "FAO", Country = "IRN", Lat = 29.98, Lon = 48.5, TZone = 3.5 },
             new Location(){ Name = "SARAKHS", Country = "IRN", Lat = 36.5, Lon = 61.067, TZone = 3.5 },
             new Location(){ Name = "Agartala", Country = "IND", Lat = 23.88, Lon = 91.25, TZone = 5.5 },
             new Location(){ Name = "Mae Hongson", Country = "IRN", Lat = 19.30111, Lon = 97.97, TZone = 7 },
             new Location(){ Name = "Jian", Country = "CHN", Lat = 27.11, Lon = 114.96, TZone = 8 },
             new Location(){ Name = "Dandong", Country = "CHN", Lat = 40.05, Lon = 124.33, TZone = 8 },
             new Location(){ Name = "Chetumal", Country = "MEX", Lat = 18.5, Lon = -88.31, TZone = -5 },
             new Location(){ Name = "Ponta Pora Intl Airp.", Country = "BRA", Lat = -22.55, Lon = -55.7, TZone = -4 },
             new Location(){ Name = "Arica-Chacalluta", Country = "CHL", Lat = -18.348764, Lon = -70.337466, TZone = -4 },
             new Location(){ Name = "FORT BENNING LAWSON", Country = "USA", Alt = 0, Lat = 32.35, Lon = -85, Gm = 1619704, Tm = 16.107237442920, DSource = "TMY3 (d)", GStart = 1991, GEnd = 2005, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 109.033, P10 = 92.008, PCode = "", State = "GA", TZone = -5 },
             new Location(){ Name = "HOULTON INTL ARPT", Country = "USA", Alt = 0, Lat = 46.1, Lon = -67.8, Gm = 1183531, Tm = 4.92328767123, DSource = "TMY3 (d)", GStart = 1991, GEnd = 2005, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 107.058, P10 = 93.342, PCode = "", State = "ME", TZone = -5 },
             new Location(){ Name = "MOBRIDGE", Country = "USA", Alt = 0, Lat = 45.5166666666667, Lon = -100.416666666667, Gm = 1338487, Tm = 6.58821917808, DSource = "TMY3 (d)", GStart = 1991, GEnd = 2005, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 108.72, P10 = 88.749, PCode = "", State = "SD", TZone = -6 },
             new Location(){ Name = "Santa C. Tenerife", Country = "ESP", Alt = 0, Lat = 28.45, Lon = -16.2333333333333, Gm = 2028286.58245776, Tm = 20.94300442014, DSource = "UNE_EN 94003:2006 (d)", GStart = 1899, GEnd = 1899, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 111.084, P10 = 90.56, PCode = "", State = "", TZone = 0 },
             new Location(){ Name = "DAKHLA", Country = "MAR", Lat = 23.717, Lon = -15.933, TZone = 1 },
             new Location(){ Name = "SIDI BEL ABBES", Country = "MAR", Lat = 35.18, Lon = -2.61, TZone = 1 },
             new Location(){ Name = "Sidi Ifni", Country = "MAR", Alt = 66, Lat = 29.36, Lon = -10.18, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Villa Cisneros", Country = "MAR", Alt = 10, Lat = 23.7, Lon = -15.867, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Tangier", Country = "MAR", Alt = 21, Lat = 35.733, Lon = -5.9, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Larache", Country = "MAR", Alt = 49, Lat = 35.18, Lon = -6.13, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "CHEFCHAOUEN", Country = "MAR", Alt = 305, Lat = 35.06, Lon = -5.3, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Al Hoceima/Coterif", Country = "MAR", Alt = 14, Lat = 35.18, Lon = -3.85, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Oujda/Angada", Country = "MAR", Alt = 470, Lat = 34.783, Lon = -1.933, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Kenitra", Country = "MAR", Alt = 14, Lat = 34.3, Lon = -6.6, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Taza", Country = "MAR", Alt = 510, Lat = 34.217, Lon = -4, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Rabat", Country = "MAR", Alt = 75, Lat = 34.05, Lon = -6.767, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Fes", Country = "MAR", Alt = 579, Lat = 33.933, Lon = -4.983, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Meknes", Country = "MAR", Alt = 549, Lat = 33.883, Lon = -5.533, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Casablanca", Country = "MAR", Alt = 55, Lat = 33.567, Lon = -7.667, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Nouasseur/Casablanca", Country = "MAR", Alt = 206, Lat = 33.36, Lon = -7.58, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Ifrane", Country = "MAR", Alt = 1665, Lat = 33.5, Lon = -5.167, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Safi", Country = "MAR", Alt = 45, Lat = 32.283, Lon = -9.233, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "KASBA-TADLA", Country = "MAR", Alt = 519, Lat = 32.53, Lon = -6.28, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Beni-Mellal", Country = "MAR", Alt = 468, Lat = 32.36, Lon = -6.4, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Midelt", Country = "MAR", Alt = 1515, Lat = 32.683, Lon = -4.733, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Er-Rachidia (AFB)", Country = "MAR", Alt = 1045, Lat = 31.93, Lon = -4.4, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Essaouira", Country = "MAR", Alt = 8, Lat = 31.517, Lon = -9.783, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Marrakech", Country = "MAR", Alt = 466, Lat = 31.617, Lon = -8.033, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Agadir", Country = "MAR", Alt = 23, Lat = 30.383, Lon = -9.567, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Al Massiramc", Country = "MAR", Alt = 74, Lat = 30.33, Lon = -9.41, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Ouarzazate", Country = "MAR", Alt = 1140, Lat = 30.933, Lon = -6.9, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Tan-Tan (CIV/MIL)", Country = "MAR", Alt = 200, Lat = 28.45, Lon = -11.15, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Sania Ramel/Tetouan", Country = "MAR", Alt = 10, Lat = 35.58, Lon = -5.33, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Taouima/Nador", Country = "MAR", Alt = 16, Lat = 35.15, Lon = -2.91, Gm = 0, Tm = 0, DSource = "", GStart = 0, GEnd = 0, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 0, P10 = 0, PCode = "", State = "", TZone = 1 },
             new Location(){ Name = "Valencia", Country = "ESP", Alt = 0, Lat = 39.4666666666667, Lon = 0.3666666666667, Gm = 1613611.59454989, Tm = 16.7212754089400, DSource = "UNE_EN 94003:2006 (d)", GStart = 1899, GEnd = 1899, GNearestStationStart = 0, GNearestStationEnd = 0, P90 = 104.865, P10 = 95.833, PCode = "", State = "", TZone = 1},
            };
        }
    }
}
