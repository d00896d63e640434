/*
 * Holds buffers for one year of hourly F, G, H and T values. The arrays are sized to HoursInYear,
 * and the Hours list starts empty with that capacity.
 */
using System.Collections.Generic;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
{
    public class ImportData
    {
        public double[] F = new double[WbvConstants.HoursInYear];
        public double[] G = new double[WbvConstants.HoursInYear];
        public double[] H = new double[WbvConstants.HoursInYear];
        public List<ClimateDataRow> Hours = new List<ClimateDataRow>(WbvConstants.HoursInYear);
        public double[] T = new double[WbvConstants.HoursInYear];
    }
}
