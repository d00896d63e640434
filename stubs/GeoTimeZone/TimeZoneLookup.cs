// Stand-in for the GeoTimeZone package (not served): the IANA time zone of a point. It looks the
// point up in a small table of zone regions (rectangles, the first that holds the point wins) and,
// where none fits (the open sea, and lands the table leaves out), answers the nautical zone of the
// longitude, Etc/GMT±N, as the package does at sea.
using System;

namespace GeoTimeZone
{
    public static class TimeZoneLookup
    {
        // south, north, west, east (degrees, east positive), IANA id. Smaller regions come before the
        // larger ones that hold them.
        private static readonly (double S, double N, double W, double E, string Id)[] Regions =
        {
            // Europe
            (27.6, 29.5, -18.2, -13.4, "Atlantic/Canary"),
            (36.9, 42.2, -9.6, -6.2, "Europe/Lisbon"),
            (51.4, 55.4, -10.7, -5.4, "Europe/Dublin"),
            (49.8, 61.0, -8.7, 1.8, "Europe/London"),
            (63.2, 66.6, -24.6, -13.4, "Atlantic/Reykjavik"),
            (36.0, 43.8, -9.4, 4.4, "Europe/Madrid"),
            (45.8, 47.8, 5.9, 10.5, "Europe/Zurich"),
            (49.5, 51.5, 2.5, 6.4, "Europe/Brussels"),
            (51.5, 53.6, 3.3, 7.2, "Europe/Amsterdam"),
            (41.3, 51.1, -5.2, 6.2, "Europe/Paris"),
            (42.3, 49.0, 6.2, 7.5, "Europe/Paris"),
            (46.4, 47.6, 9.5, 13.0, "Europe/Vienna"),
            (46.4, 49.0, 13.0, 17.2, "Europe/Vienna"),
            (48.5, 51.0, 12.1, 18.9, "Europe/Prague"),
            (47.2, 55.1, 5.8, 15.1, "Europe/Berlin"),
            (54.5, 57.8, 8.0, 15.2, "Europe/Copenhagen"),
            (35.4, 47.1, 6.6, 18.6, "Europe/Rome"),
            (49.0, 54.9, 14.1, 24.2, "Europe/Warsaw"),
            (45.7, 48.6, 16.1, 22.9, "Europe/Budapest"),
            (42.2, 46.2, 18.8, 21.0, "Europe/Belgrade"),
            (42.2, 44.5, 21.0, 22.3, "Europe/Belgrade"),
            (54.3, 55.3, 19.6, 22.9, "Europe/Kaliningrad"),
            (34.8, 41.8, 19.3, 29.7, "Europe/Athens"),
            (41.2, 44.3, 22.3, 28.7, "Europe/Sofia"),
            (43.6, 48.3, 20.2, 29.8, "Europe/Bucharest"),
            (59.7, 70.1, 20.5, 31.6, "Europe/Helsinki"),
            (53.9, 59.7, 21.0, 28.3, "Europe/Riga"),
            (55.3, 69.1, 11.0, 24.2, "Europe/Stockholm"),
            (57.9, 71.2, 4.5, 31.2, "Europe/Oslo"),
            (44.3, 52.4, 22.1, 40.3, "Europe/Kyiv"),
            (35.8, 42.2, 26.0, 44.9, "Europe/Istanbul"),
            (43.0, 70.0, 27.0, 50.0, "Europe/Moscow"),
            // Africa and the Middle East
            (27.6, 36.0, -13.2, -1.0, "Africa/Casablanca"),
            (22.0, 31.7, 24.7, 36.9, "Africa/Cairo"),
            (29.5, 33.4, 34.2, 35.9, "Asia/Jerusalem"),
            (22.6, 26.1, 51.5, 56.4, "Asia/Dubai"),
            (16.3, 32.2, 34.5, 55.7, "Asia/Riyadh"),
            (25.0, 39.8, 44.0, 63.4, "Asia/Tehran"),
            (4.2, 13.9, 2.7, 14.7, "Africa/Lagos"),
            (-4.7, 5.1, 33.9, 41.9, "Africa/Nairobi"),
            (-34.9, -22.1, 16.4, 32.9, "Africa/Johannesburg"),
            // Asia and Oceania
            (23.6, 37.1, 60.9, 75.4, "Asia/Karachi"),
            (26.3, 30.5, 80.0, 88.2, "Asia/Kathmandu"),
            (6.7, 35.5, 68.1, 97.4, "Asia/Kolkata"),
            (24.0, 45.6, 122.9, 146.0, "Asia/Tokyo"),
            (33.0, 38.7, 124.5, 130.9, "Asia/Seoul"),
            (18.0, 53.6, 73.5, 135.1, "Asia/Shanghai"),
            (-35.2, -13.7, 112.9, 129.0, "Australia/Perth"),
            (-26.0, -10.9, 129.0, 138.0, "Australia/Darwin"),
            (-38.1, -26.0, 129.0, 141.0, "Australia/Adelaide"),
            (-29.2, -9.1, 138.0, 153.6, "Australia/Brisbane"),
            (-43.7, -28.1, 141.0, 153.7, "Australia/Sydney"),
            (-47.3, -34.4, 166.4, 178.6, "Pacific/Auckland"),
            // America
            (18.9, 22.3, -160.3, -154.8, "Pacific/Honolulu"),
            (51.2, 71.4, -168.0, -141.0, "America/Anchorage"),
            (31.3, 37.0, -114.8, -109.0, "America/Phoenix"),
            (32.5, 49.0, -124.8, -114.6, "America/Los_Angeles"),
            (31.3, 49.0, -114.6, -102.0, "America/Denver"),
            (25.8, 49.4, -102.0, -87.5, "America/Chicago"),
            (24.5, 47.5, -87.5, -66.9, "America/New_York"),
            (48.3, 60.0, -139.1, -120.0, "America/Vancouver"),
            (49.0, 60.0, -120.0, -102.0, "America/Edmonton"),
            (49.0, 60.0, -102.0, -89.0, "America/Winnipeg"),
            (41.7, 56.9, -89.0, -64.0, "America/Toronto"),
            (46.6, 52.0, -59.5, -52.6, "America/St_Johns"),
            (43.4, 48.1, -66.4, -59.6, "America/Halifax"),
            (14.5, 32.7, -118.4, -86.7, "America/Mexico_City"),
            (-25.0, 5.3, -74.0, -34.8, "America/Sao_Paulo"),
            (-55.1, -21.8, -66.5, -53.6, "America/Argentina/Buenos_Aires"),
            (-56.0, -17.5, -75.7, -66.5, "America/Santiago"),
        };

        public static TimeZoneResult GetTimeZone(double latitude, double longitude)
        {
            if (double.IsNaN(latitude) || latitude < -90 || latitude > 90)
                throw new ArgumentOutOfRangeException(nameof(latitude));
            if (double.IsNaN(longitude) || longitude < -180 || longitude > 180)
                throw new ArgumentOutOfRangeException(nameof(longitude));

            foreach (var region in Regions)
            {
                if (latitude >= region.S && latitude <= region.N && longitude >= region.W && longitude <= region.E)
                    return new TimeZoneResult(region.Id);
            }

            // Etc/GMT+N lies N hours west of Greenwich (the sign is the other way round).
            var hours = (int)Math.Round(longitude / 15.0);
            return new TimeZoneResult(hours == 0 ? "Etc/GMT" : "Etc/GMT" + (hours > 0 ? "-" : "+") + Math.Abs(hours));
        }
    }

    public class TimeZoneResult
    {
        internal TimeZoneResult(string timeZone)
        {
            Result = timeZone;
        }

        public string Result { get; }
    }
}
