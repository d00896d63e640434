/*
 * Converter contract: ConvertFile reports success as a bool and leaves locations, hourly rows and
 * a message in properties; ConvertString returns locations directly.
 */
using System.Collections.Generic;

namespace QuareTix.MeteoSyn.Api
{
    public interface IClimaConverter
    {
        string ConvertMessage { get; }
        List<LocationWithMonthlyValues> ConvertedLocations { get; }
        List<ClimateDataRow> Hours { get; }

        bool ConvertFile(string file);
        List<LocationWithMonthlyValues> ConvertString(string content);
    }
}
