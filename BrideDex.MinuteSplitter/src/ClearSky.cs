/*
 * Turns a series of sun positions into clear-sky irradiance, one value per entry. Both public
 * methods run the same loop and differ only in the block length. Each entry is computed from its
 * own elevation and extraterrestrial value.
 */
using System;
using System.Collections.Generic;

namespace BrideDex.MinuteSplitter
{
    class ClearSky
    {
        private double AFaktor = 0.78;
        private double GammaExponent = 1.15;

        public List<double> CalculateHourlyClearSky(List<SunPosition> hourlySunPos)
        {
          return CalculateListOfClearSky(hourlySunPos, SunPositionConstant.HoursInDay);
        }
        public List<double> CalculateMinuteClearSky(List<SunPosition> minuteSunPos)
        {
            // 1440 entries make one day of minute steps.
            return CalculateListOfClearSky(minuteSunPos, 1440);
        }

        private List<double> CalculateListOfClearSky(List<SunPosition> listSunPos, int interval)
        {
            List<double> ClearSky = new List<double>();
            double gammaMax = double.NegativeInfinity;
            for (int i = 0; i < listSunPos.Count; i++)
            {
                // At the first entry of each block of interval entries, the highest elevation in
                // that block is found and then passed along for every entry of the block.
                if (i % interval == 0)
                {
                    gammaMax = double.NegativeInfinity;
                    for (int j = i; j < i + interval; j++)
                    {
                        if (listSunPos[j].Elevation > gammaMax)
                        {
                            gammaMax = listSunPos[j].Elevation;
                        }
                    }
                }
                // Entries with an elevation of zero or below get 0, which also keeps Math.Pow from
                // seeing a negative base.
                double cs = listSunPos[i].Elevation > 0 ? CalculateClearSky(listSunPos[i].Elevation, listSunPos[i].ExtraTerrestric, gammaMax) : 0;
                ClearSky.Add(cs);
            }
            return ClearSky;
        }

        private double CalculateClearSky(double gamma, double extra, double gammaMax)
        {
            // Elevation is in radians. For example, at 30° (sin = 0.5) with extra = 1367: 0.78 *
            // 0.5^1.15 * 1367 ≈ 0.78 * 0.4506 * 1367 ≈ 480.
            return AFaktor * Math.Pow(Math.Sin(gamma), GammaExponent) * extra;
        }
    }
}
