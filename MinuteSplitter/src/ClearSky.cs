using System;
using System.Collections.Generic;

namespace MinuteSplitter
{
    class ClearSky
    {
        double AFaktor = 0.78;
        double GammaExponent = 1.15;

        /// <summary>
        /// Calculated a lost of hour values from the sun position. The values are not averages, but instant calculated values at halh of the hour.
        /// </summary>
        /// <param name="hourlySunPos"></param>
        /// <returns></returns>
        public List<double> CalculateHourlyClearSky(List<SunPosition> hourlySunPos)
        {
            return CalculateListOfClearSky(hourlySunPos, 24); ;
        }

        /// <summary>
        /// Calculated a lost of minute values from the sun position. The values are not averages, but instant calculated values at halh of the minute.
        /// </summary>
        /// <param name="minuteSunPos"></param>
        /// <returns></returns>
        public List<double> CalculateMinuteClearSky(List<SunPosition> minuteSunPos)
        {
            return CalculateListOfClearSky(minuteSunPos, 1440);
        }

        /// <summary>
        /// This is the common clear sky calculation function. The exponent and factors are not modified for seperated minute and hour calculation,
        /// because even if they sound not logical, they are needed for the useage in MinuteSplitter.
        /// </summary>
        /// <param name="listSunPos"></param>
        /// <param name="interval"></param>
        /// <returns></returns>
        private List<double> CalculateListOfClearSky(List<SunPosition> listSunPos, int interval)
        {
            var result = new List<double>();

            //Gamma max is the maximum elevation of the current period.
            var gammaMax =  double.NegativeInfinity;

            for (int i = 0; i < listSunPos.Count; i++)
            {
                //We use 1440 values for minute and 24 value for hour averages. At start of each significant period we take the maximum of Gamma. 
                if (i % interval == 0)
                {
                    gammaMax = double.NegativeInfinity;
                    for (var j = i; j < i + interval; j++)
                    {
                        if (listSunPos[j].Elevation > gammaMax)
                            gammaMax = listSunPos[j].Elevation;
                    }
                }

                var value = listSunPos[i].Elevation > 0 ? CalculateClearSky(listSunPos[i].Elevation, listSunPos[i].ExtraTerrestric, gammaMax) : 0;
                result.Add(value);
            }
            return result;
        }

        /// <summary>
        /// The IEA clear sky calculation formula.
        /// </summary>
        /// <param name="gamma"></param>
        /// <param name="extra"></param>
        /// <param name="gammaMax"></param>
        /// <returns></returns>
        private double CalculateClearSky(double gamma, double extra, double gammaMax)
        {
            var firstPartOfEquation = AFaktor * Math.Pow(Math.Sin(gamma), GammaExponent) * extra;
            return firstPartOfEquation;

        }

    }
}
