/*
 * Shared layout constants for the binary weather file, and the per-hour record of four readings
 * (T, G, F, H) that the readers and writers fill.
 */
using System;

namespace QuareTix.Common
{
    public struct WbvConstants
    {
        public static int BundesLandLength = 30;
        public static int CountryCodeLength = 5;
        public static int DatasourceLength = 29;
        public static int HeaderSize = 2517;
        public static int ZipCodeLength = 15;
        public static int WmoLength = 29;
        public static int HashLength = 46;
        public static int HoursInYear = 8760;
        /// <summary>
        /// Day zero for stored dates; fractional days carry the time of day.
        /// </summary>
        public static DateTime DelphiStartTime = new DateTime(1899, 12, 30);
    }

    public class TimeStep
    {
        public double F;
        public double G;
        public double H;
        public double T;

        public TimeStep()
        {
        }
    }
}
