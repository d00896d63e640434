/*
 * Holds Meteonorm results: F, G, H and T arrays that may be hourly or per minute, with year range,
 * uncertainty figures, logs and error status. GTotal and TMean are computed on each read, and
 * GetGhiSum gives a G total that can be compared across either resolution.
 */
using static MN9.SelraTor.OriginalMethodsAndClasses;
using System.Linq;
using BravoMex.Common;
using BrideDex.MinuteSplitter;

namespace QuareTix.MeteoSyn.Api
{
    public class MeteonormPersistentData : IMeteonormPersistentData
    {
        public bool HasValidResults { get; set; }

        public string[] Logs;

        public string ErrorMessage { get; set; }

        public MnStatus ErrorCode { get; set; }

        public float[] F { get; set; }

        public float[] G { get; set; }

        public float[] H { get; set; }

        public float[] T { get; set; }

        /// <summary>
        /// Both throw when the array is null; TMean also throws on an empty array, while an empty G
        /// sums to 0.
        /// </summary>
        public double GTotal => G.Sum();

        public double TMean => T.Average();

        public int GStartYear { get; set; }

        public int Alt { get; set; }

        public double TZone { get; set; }

        public int GEndYear { get; set; }

        public double P10 { get; set; }

        public double P90 { get; set; }

        public double UncertaintyOfInterpolation { get; set; }

        public double UncertaintyOfTemperatureInterpolation { get; set; }

        public double ShareOfSatelliteData { get; set; }

        public double YearToYearVariability { get; set; }

        public double GetGhiSum()
        {
            if (G == null) return 0;
            // Minute data is averaged per hour and the hourly means are summed: an hour of sixty
            // values of 300 adds 300, not 18000.
            if (G.Length == SunPositionConstant.MinutesInYear)
            {                
                double sum = 0;
                for(int y = 0; y < WbvConstants.HoursInYear; y++)
                {
                    var temp = new System.Collections.Generic.List<float>();

                    //take 60 minutes
                    for(int m = 0; m < 60; m++)
                    {
                        float value = G[y * 60 + m];
                        temp.Add(value);
                    }

                    sum += temp.Average();
                }

                return sum;
            }
            else
            {
                // Any other length, hourly data included, is summed as it is.
                return G.Sum();
            }
        }
    }
}
