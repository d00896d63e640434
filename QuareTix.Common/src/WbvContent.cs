/*
 * Holds one year of hourly records, each slot pre-created so none starts null, and computes yearly
 * aggregates of G and T on every read.
 */
using System;

namespace QuareTix.Common
{
    public interface IWbvContent
    {
        double GMean { get; }
        double TMean { get; }
    }

    /// <summary>
    /// Datenstruktur des Inhalts
    /// </summary>
    public class WbvContent : IWbvContent
    {
        private double _TMean;

        public TimeStep[] TimeSteps = new TimeStep[WbvConstants.HoursInYear];

        public WbvContent()
        {
            for (int i = 0; i < TimeSteps.Length; i++)
            {
                TimeSteps[i] = new TimeStep();
            }
        }

        /// <summary>
        /// Returns the sum of G over all slots, not divided by the count; 8760 hours with G = 1
        /// give 8760.
        /// </summary>
        public double GMean
        {
            get
            {
                double gMean = 0;
                foreach (TimeStep timeStep in TimeSteps)
                {
                    gMean += timeStep.G;
                }
                return gMean;
            }
        }

        /// <summary>
        /// Divides the T total by 8760 whatever the array's length; a null slot makes the loop
        /// throw and the result -999.
        /// </summary>
        public double TMean
        {
            get
            {
                double tMean = 0;

                try
                {
                    foreach (TimeStep timeStep in TimeSteps)
                    {
                        tMean += timeStep.T;
                    }
                    _TMean = tMean / WbvConstants.HoursInYear;
                }
                catch (Exception)
                {
                    _TMean = -999;
                }

                return _TMean;
            }
        }
    }
}
