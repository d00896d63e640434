using System;
using mnd_70;
using BrideDex.MinuteSplitter;

namespace QuareTix.MeteoSyn.Api {
    public class MeteonormHours : MeteonormData, IMeteonormHours {
        /// <summary>
        /// Row indexes below this are hourly values; indexes from 8760 up to 8764 hold metadata
        /// such as years, error code and statistics.
        /// </summary>
        private const int HoursInYear = 8760;
        private mnd_class1.f8765_4s _Mn7Data;

        /// <summary>
        ///     altitude in meter. filled only if meteonorm7 was used for the calculations
        /// </summary>
        public int Alt {
            get {
                try {
                    // Altitude is read from the raw source array, so it throws until SetMn7Hours
                    // has stored that array.
                    return Convert.ToInt16(_Mn7Data.fd[2, 8762]);
                } catch (Exception) {
                    throw new Exception("alt only in meteonorm 7");
                }
            }
        }
        /// <summary>
        ///     Meteonorm error code.  0 no error.
        /// </summary>
        public override double ErrorCode => Convert.ToDouble(hours.fd[0, 8761]);

        /// <summary>
        ///     Meteonorm error message.
        /// </summary>
        public override string ErrorMessage {
            get {
                // Unknown codes fall back to a fixed message instead of throwing.
                if (errorMsg.ContainsKey(hours.fd[0, 8761])) return errorMsg[hours.fd[0, 8761]];
                return "Unknown Error";
            }
        }

        /// <summary>
        ///     Get the RadiationEnd year.  Always 2020 in Meteonorm8.
        /// </summary>
        public override int GEndYear => 2020;

        /// <summary>
        ///     yearly mean irradiation in kWh
        /// </summary>
        public override double GMean => Convert.ToDouble(hours.fd[1, 8761] * 24 * 365);

        /// <summary>
        ///     Mean year of the estimate. Always 2001 in Meteonorm 8.
        /// </summary>
        public override int GStartYear => 2001;

        /// <summary>
        ///     Monthly average temperature
        /// </summary>
        public override double TMean => Convert.ToDouble(hours.fd[2, 8761]);

        /// <summary>
        ///     timezone from location used. Filled only if meteonorm7 was used for the calculations
        /// </summary>
        public double TZone {
            get {
                try {
                    // Time zone is read from the raw source array, so it throws until SetMn7Hours
                    // has stored that array.
                    return Convert.ToDouble(_Mn7Data.fd[1, 8762]);
                } catch (Exception) {
                    throw new Exception("tzone not set.only in meteonorm 7");
                }
            }
        }

        /// <summary>
        ///     Access to Hourly diffuse values.
        /// </summary>
        /// <param name="i"></param>
        /// <returns>Irradiation value. </returns>
        public double F(int i) {
            return hours.fd[2, i];
        }

        /// <summary>
        ///     Access to Hourly irradiation values.
        /// </summary>
        /// <param name="i"></param>
        /// <returns>Irradiation value. -999 if data is missing</returns>
        public double G(int i) {
            // Rounds half values away from zero, e.g. 2.5 gives 3 and -2.5 gives -3.
            return Math.Round(hours.fd[0, i] * 1f, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        ///     Access to Hourly sunshine duration
        /// </summary>
        /// <param name="i"></param>
        /// <returns>-999 if data is missing</returns>
        public double H(int i) {
            return hours.fd[3, i];
        }

        /// <summary>
        /// </summary>
        /// <param name="mn7Data">
        ///     data of the meteonorm7 calculation
        /// </param>
        /// <returns></returns>
        public string SetMn7Hours(mnd_class1.f8765_4s mn7Data) {
            // Keeps the raw array so Alt and TZone can still read cells that are not copied into
            // hours.
            _Mn7Data = mn7Data;
            // accessing 
            hours = new mnd_class1.f8765_4s {fd = new float[4, 8765]};

            // Copies all four rows up to index 8762, so the hourly values plus the error code and
            // mean cells at 8761 come across before the metadata is overwritten below.
            for (var i = 0; i < 8763; i++) {
                hours.fd[0, i] = mn7Data.fd[0, i]; //global 
                hours.fd[1, i] = mn7Data.fd[1, i]; //temperature
                hours.fd[2, i] = mn7Data.fd[2, i]; //diffuse
                hours.fd[3, i] = mn7Data.fd[3, i]; //sundshine
            }

            hours.fd[0, 8762] = mn7Data.fd[0, 8762]; // 10% extreme years
            hours.fd[3, 8762] = mn7Data.fd[3, 8762]; // 90% extreme years

            hours.fd[0, HoursInYear] = mn7Data.fd[0, HoursInYear];
            hours.fd[1, HoursInYear] = mn7Data.fd[1, HoursInYear];
            hours.fd[2, HoursInYear] = mn7Data.fd[2, HoursInYear];
            hours.fd[3, HoursInYear] = mn7Data.fd[3, HoursInYear];

            hours.fd[0, 8763] = mn7Data.fd[0, 8763];
            hours.fd[1, 8763] = mn7Data.fd[1, 8763];
            // Uncertainty and satellite share are rounded to three decimals, e.g. 0.12345 gives
            // 0.123.
            hours.fd[2, 8763] = (float) Math.Round(mn7Data.fd[2, 8763], 3);
            hours.fd[3, 8763] = (float) Math.Round(mn7Data.fd[3, 8763], 3);

            hours.fd[0, 8764] = (float) Math.Round(mn7Data.fd[0, 8764], 3);

            // The radiation start and end years are overwritten after the copy, so this call must
            // stay last.
            return AdjustIrradiationTimerange();
        }

        /// <summary>
        ///     the metonorm radiation data is corrected for the last year(2015)
        /// </summary>
        /// <returns></returns>
        private string AdjustIrradiationTimerange() {
            // Fixed radiation start and end years replace the copied values; RadiationStart and
            // RadiationEnd therefore always return 1996 and 2015.
            hours.fd[2, HoursInYear] = 1996; // GefirstYear
            hours.fd[3, HoursInYear] = 2015; // GeSecondYear

            return "";
        }

        /// <summary>
        ///     ambient temperature value
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public double T(int i) {
            return hours.fd[1, i];
        }

        /// <summary>
        ///     P10 is a weather data set for a year representing all years with an equal share (10%) P90 is another data set
        ///     representing a year being to 10% more generous than the rest IRAD. P10 stands for the mildest year, and P90
        ///     for the cold-cloudiest one.  The difference between the P10 and P90 year is huge.
        /// </summary>
        /// <remarks>see meteonorm documentation for details</remarks>
        public double P10 => hours.fd[0, 8762];

        /// <summary>
        /// Same cell that SetMn7Hours copies as the 90% extreme year value.
        /// </summary>
        public double P90 => hours.fd[3, 8762];

        /// <summary>
        /// Row index HoursInYear holds four year values: temperature start and end, then radiation
        /// start and end.
        /// </summary>
        public int TemperatureStart => (int) hours.fd[0, HoursInYear];

        public int TemperatureEnd => (int) hours.fd[1, HoursInYear];

        public int RadiationStart => (int) hours.fd[2, HoursInYear];

        public int RadiationEnd => (int) hours.fd[3, HoursInYear];

        /// <summary>
        /// Index 8763 holds the nearest station years in rows 0 and 1, and uncertainty and
        /// satellite share in rows 2 and 3.
        /// </summary>
        public int RadiationNearestStationStart => (int) hours.fd[0, 8763];

        public int RadiationNearestStationEnd => (int) hours.fd[1, 8763];

        public double UncertaintyOfInterpolation => hours.fd[2, 8763];

        public double ShareOfSatelliteData => hours.fd[3, 8763];

        public double YearToYearVariability => hours.fd[0, 8764];
    }
}
