/*
 * Pairs a location with its list of hourly climate rows.
 */
using System.Collections.Generic;

namespace QuareTix.MeteoSyn.Api
{
    public class ClimateDataSet
    {
        public List<ClimateDataRow> Hours { get; set; }
        public Location Location { get; set; }

        public ClimateDataSet()
        {

        }


    }
}
