/*
 * Groups time-series lists: period end strings, integer ghi values, and double air temperature,
 * relative humidity and wind speed.
 */
using System.Collections.Generic;

namespace QuareTix.MeteoSyn.Models;

public class OutputParameters
{    
    public List<string> period_end {get; set;}

    public List<int> ghi { get; set; }

    public List<double> air_temp { get; set; }
    public List<double> relative_humidity { get; set; }
    public List<double> wind_speed_10m { get; set; }

}
