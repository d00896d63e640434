/*
 * Holds four double arrays of 8760 zeros and a row list preallocated for 8760 entries (365 × 24).
 */
using System.Collections.Generic;

namespace QuareTix.MeteoSyn.Api
{
    public class Data
    {
        public double[] F = new double[8760];
        public double[] G = new double[8760];
        public double[] H = new double[8760];
        /// <summary>
        /// Capacity only: the list starts empty, unlike the arrays, which already have all 8760
        /// slots.
        /// </summary>
        public List<ClimateDataRow> Hours = new List<ClimateDataRow>(8760);
        public double[] T = new double[8760];

    }
}
