/*
 * Holds one TimeStep per hour of a year. GMean adds up G over all entries, and TMean averages T
 * over HoursInYear entries. Both aggregates walk the array on every read, so replacing TimeSteps
 * changes their results at once.
 */
namespace BravoMex.Common {
public class WbvContent : IWbvContent
    {
        private double _TMean;
        /// <summary>
        /// The constructor fills all 8760 slots, but this public field can be swapped for another
        /// array, as WbvFileReader does.
        /// </summary>
        public TimeStep[]       TimeSteps = new TimeStep[WbvConstants.HoursInYear];

        /// <summary>
        /// Filling every slot with an empty TimeStep lets the sums run without meeting null
        /// entries.
        /// </summary>
        public WbvContent()
        {
            for (int i = 0; i < TimeSteps.Length; i++)
                TimeSteps[i] = new TimeStep();
        }

        public double GMean
        {
            get
            {
                double sum = 0;

                foreach (TimeStep step in TimeSteps)
                {
                    sum += step.G;
                }

                return sum;
            }
        }

        public double TMean
        {
            get
            {
                double sum = 0;

                // A null entry, possible only after TimeSteps is replaced, throws inside the loop
                // and makes the result -999.
                try
                {
                    foreach (TimeStep step in TimeSteps)
                    {
                        sum += step.T;
                    }

                    // Divides by HoursInYear rather than the array length. For example, 8760
                    // entries with T = 10 give 87600 / 8760 = 10.
                    _TMean = sum / WbvConstants.HoursInYear;
                }
                catch (System.Exception)
                {
                    _TMean = -999;
                }

                return _TMean;
            }
        }
    }
}
