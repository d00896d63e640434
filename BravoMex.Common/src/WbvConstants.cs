/*
 * Fixed sizes and a base date for the binary file format. WbvFileReader skips HeaderSize bytes
 * before reading HoursInYear entries, and HoursInYear sizes every content array.
 */
using System;

namespace BravoMex.Common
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
        public static int ShortString = 255;

        /// <summary>
        /// Day zero of Delphi TDateTime values, which count days from this date as a double.
        /// </summary>
        public static DateTime DelphiStartTime = new DateTime(1899, 12, 30);

        public static int WbvHeaderDataBufferInBytes = 170;
    }
}
