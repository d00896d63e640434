using System.Collections.Generic;

namespace BrideDex.MinuteSplitter
{
abstract class SunPositionCalculator
{
protected abstract SunPosition SimulateTimeStep(double simulationTime, double stepSize);

    /// <summary>
    /// Calculates Sunposition for every Hour of the year for fast execution times
    /// </summary>
    /// <returns>List of sun positions</returns>
    public List<SunPosition> CalculateHourlyValues()
    {
        List<SunPosition> sunPosisitionList = new List<SunPosition>();

        // whole year iteration
        const double stepSize = 3600.0; // seconds in 1 h
        for (int i = 0; i < SunPositionConstant.HoursInYear; i++) // hours in a non-leap-year
        {
            // simulate wholy year with hourly time steps
            double simulationTime = i*stepSize;
            // calculate sun position for every single hour
            sunPosisitionList.Add(this.SimulateTimeStep(simulationTime, stepSize));
        }

        return sunPosisitionList;
    }

    /// <summary>
    /// Calculates Sunpositions for every minute of the year
    /// </summary>
    /// <returns>List of sun positions</returns>
    public List<SunPosition> CalculateMinuteValues()
    {
        List<SunPosition> sunPosisitionList = new List<SunPosition>();

        // whole year iteration
        double simulationTime = 0.0;
        double stepSize = 60.0; // seconds in 1 min
        for (int i = 0; i < SunPositionConstant.MinutesInYear; i++) // minutes in a non-leap-year
        {
            // simulate wholy year with 1-minute time steps
            simulationTime = i * stepSize;

            // calculate sun position for every single minute
            sunPosisitionList.Add(this.SimulateTimeStep(simulationTime, stepSize));
        }

        return sunPosisitionList;
    }
}
}
