/*
 * Decides whether an hourly series lines up in time with a clear-sky reference series and, if it
 * does not, tries re-timed copies of it. CheckForAsyncAndTryToShift sends the input and each
 * candidate to AreAsync, which returns its input when the two series agree and null when they do
 * not. Candidates come from the ShiftForward and ShiftBackward overloads, which blend each hour
 * with its neighbour and wrap around the ends of the list. Both series are read index by index, so
 * the clear-sky list must be at least as long as the value list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MinuteSplitter
{
    class SyncChecker
    {
        /// <summary>
        /// Candidates are tried in a fixed order: the unshifted input, then backward blends with
        /// weights 1:1, 1:3 and 3:1, then forward blends with weights 1:1, 3:1 and 1:3. The first
        /// candidate that AreAsync accepts is returned, and null is returned when none passes.
        /// </summary>
        public List<double> CheckForAsyncAndTryToShift(List<double> listOfHourValues, List<double> clearSkyHourly)
        {
            if (this.AreAsync(listOfHourValues, clearSkyHourly) != null)
            {
                return listOfHourValues;
            }            

            // try shift backward
            Console.WriteLine("MinuteSplitter SyncChecker: Shift Backward 30min...");
            // Each shift is built from the original list, not from the result of the previous
            // attempt.
            List<double> shiftedListF30 = this.ShiftBackward(listOfHourValues);
            if (this.AreAsync(shiftedListF30, clearSkyHourly) != null)
            {
                Console.WriteLine("ok");
                return shiftedListF30;
            }
            Console.WriteLine("MinuteSplitter SyncChecker: Shift Backward 15min...");
            List<double> shiftedListF15 = this.ShiftBackward(listOfHourValues, 1, 3);
            if (this.AreAsync(shiftedListF15, clearSkyHourly) != null)
            {
                Console.WriteLine("ok");
                return shiftedListF15;
            }
            Console.WriteLine("MinuteSplitter SyncChecker: Shift Backward 45min...");
            List<double> shiftedListF45 = this.ShiftBackward(listOfHourValues, 3, 1);
            if (this.AreAsync(shiftedListF45, clearSkyHourly) != null)
            {
                Console.WriteLine("ok");
                return shiftedListF45;
            }
            
            // try shift forward
            Console.WriteLine("MinuteSplitter SyncChecker: Shift Forward 30min...");
            List<double> shiftedListB30 = this.ShiftForward(listOfHourValues);
            if (this.AreAsync(shiftedListB30, clearSkyHourly) != null)
            {
                Console.WriteLine("ok");
                return shiftedListB30;
            }
            Console.WriteLine("MinuteSplitter SyncChecker: Shift Forward 15min...");
            List<double> shiftedListB15 = this.ShiftForward(listOfHourValues, 3, 1);
            if (this.AreAsync(shiftedListB15, clearSkyHourly) != null)
            {
                Console.WriteLine("ok");
                return shiftedListB15;
            }
            Console.WriteLine("MinuteSplitter SyncChecker: Shift Forward 45min...");
            List<double> shiftedListB45 = this.ShiftForward(listOfHourValues, 1, 3);
            if (this.AreAsync(shiftedListB45, clearSkyHourly) != null)
            {
                Console.WriteLine("ok");
                return shiftedListB45;
            }

            return null;
            
        }

        // returns null if async
        private List<double> AreAsync(List<double> listOfHourValues, List<double> clearSkyHourly)
        {
            // These hold the number of hours, and their summed energy, where one series is near
            // zero while the other is above 15.
            double diffCases = 0;
            double diffCasesHourPower = 0;
            double diffPowerCases = 0;
            double diffPowerCasesHourPower = 0;

            // Later ratios are taken against this total, so they measure mismatched energy as a
            // share of the whole series.
            double totalPower = listOfHourValues.Sum();
            
            for (int i = 0; i < listOfHourValues.Count; i++)
            {
                if (listOfHourValues[i] > 15 && Math.Abs(clearSkyHourly[i]) < 0.000001)
                {
                    diffCases++;
                    diffCasesHourPower += listOfHourValues[i];
                }
                if (Math.Abs(listOfHourValues[i]) < 0.000001 && clearSkyHourly[i] > 15)
                {
                    diffPowerCases++;
                    diffPowerCasesHourPower += clearSkyHourly[i];
                }
            }

            // More than 365 mismatched hours of either kind rejects the series at once.
            if (diffCases > 365 || diffPowerCases > 365)
            {
                return null;
            }

            // If both mismatch shares are below 0.001 the series is accepted without the finer
            // test. Shares above 0.01 reject it. Shares in between go on to the ratio-distribution
            // test below.
            if (diffCasesHourPower / totalPower < 0.001 && diffPowerCasesHourPower / totalPower < 0.001)
            {
                return listOfHourValues;
            }

            if (diffCasesHourPower / totalPower > 0.01 || diffPowerCasesHourPower / totalPower > 0.01)
            {
                return null;
            }

            // es ist alles ziemlich in ordnung: 

            List<double> beforeCloudDrops = new List<double>();
            List<double> beforeClearSkyDrops = new List<double>();
            List<double> dayliFactors = new List<double>();
            for (int i = 0; i < listOfHourValues.Count; i++)
            {
                // The hourly factor is measured over clear-sky, and it is computed only when both
                // values exceed 5. Otherwise it is 0 and is left out of dayliFactors.
                double hourolFactor = listOfHourValues[i] > 5 && clearSkyHourly[i] > 5 ? (listOfHourValues[i] / clearSkyHourly[i]) : 0;
                if (hourolFactor > 0)
                {
                    dayliFactors.Add(hourolFactor);
                }
                bool drop = false;
                bool clear = false;
                // Hours 0 and 1 are skipped. A rising clear-sky value, or a rise from zero, sets
                // drop. A falling value, or a fall to zero, sets clear. Equal values set neither.
                if (i > 1)
                {
                    if (clearSkyHourly[i] > 0)
                    {
                        if (clearSkyHourly[i - 1] > 0)
                        {

                            double factor = clearSkyHourly[i] / clearSkyHourly[i - 1];
                            drop = factor > 1;
                            clear = factor < 1;
                        }
                        else
                        {
                            drop = true;
                        }
                    }
                    else if (clearSkyHourly[i - 1] > 0)
                    {
                        clear = true;
                    }
                    if (drop)
                    {
                        beforeCloudDrops.Add(hourolFactor);
                    }
                    if (clear)
                    {
                        beforeClearSkyDrops.Add(hourolFactor);
                    }
                }
            }

            // A mean factor above 1, or more than 730 factors above 1, rejects the series. Average
            // throws when no hour had both values above 5.
            if (dayliFactors.Average() > 1 || dayliFactors.Where(x => x > 1).ToList().Count > 730)
            {
                return null;
            }

            // Each factor goes into bucket dropHour-1 for the first dropHour with dropHour*0.1 >
            // factor. For example, 0.25 fails at 1 and 2 and lands at 3, so it goes into bucket 2.
            // Factors below 0.1 go to bucket 0 and are not counted in sum1. Factors of 1.3 or more
            // are never binned.
            double[] dropDistr = new double[14];
            double sum1 = 0;
            for (int i = 0; i < beforeCloudDrops.Count; i++)
            {
                for (int dropHour = 1; dropHour < dropDistr.Length; dropHour++)
                {
                    if (dropHour * 0.1 > beforeCloudDrops[i])
                    {
                        dropDistr[dropHour - 1]++;
                        if (dropHour <= 1)
                        {
                            break;
                        }
                        sum1++;
                        break;
                    }

                }
            }
            // Bucket 0 is cleared so that factors under 0.1 add nothing. The other buckets become
            // fractions of sum1.
            dropDistr[0] = 0;
            for (int dropHour = 1; dropHour < dropDistr.Length; dropHour++)
            {
                dropDistr[dropHour] /= sum1;
            }
            double dropDistanceMiddle = 0;
            // Buckets 1 to 7 form the middle score. Buckets 8 to 13 are summed and divided by 7 to
            // form the max score.
            for (int i = 1; i < 8; i++)
            {
                dropDistanceMiddle += (double)dropDistr[i] / 7;
            }
            double dropDistanceMax = 0;
            for (int i = 8; i < dropDistr.Length; i++)
            {
                dropDistanceMax += (double)dropDistr[i] / 7;
            }


            double[] clearDistr = new double[14];
            sum1 = 0;
            for (int i = 0; i < beforeClearSkyDrops.Count; i++)
            {
                for (int dropHour = 1; dropHour < clearDistr.Length; dropHour++)
                {
                    if (dropHour * 0.1 > beforeClearSkyDrops[i])
                    {
                        clearDistr[dropHour - 1]++;
                        if (dropHour <= 1)
                        {
                            break;
                        }
                        sum1++;
                        break;
                    }

                }
            }
            clearDistr[0] = 0;
            for (int dropHour = 1; dropHour < clearDistr.Length; dropHour++)
            {
                clearDistr[dropHour] /= sum1;
            }
            double clearDistanceMiddle = 0;
            for (int i = 1; i < 8; i++)
            {
                clearDistanceMiddle += (double)clearDistr[i] / 7;
            }
            double clearDistanceMax = 0;
            for (int i = 8; i < clearDistr.Length; i++)
            {
                clearDistanceMax += (double)clearDistr[i] / 7;
            }

            // The series fails if the middle or max score of the rising-hour histogram differs
            // from the falling-hour one by a ratio more than 0.35 away from 1. For example,
            // 0.12/0.10 gives 1.2, which passes.
            double midMoverMixFactor = dropDistanceMiddle / clearDistanceMiddle;
            double maxMoverMixFactor = dropDistanceMax / clearDistanceMax;

            if (Math.Abs(midMoverMixFactor - 1) > 0.35 || Math.Abs(maxMoverMixFactor - 1) > 0.35)
            {
                return null;
            }


            return listOfHourValues;
            
        }

        /// <summary>
        /// Each output hour is the mean of that hour and the one before it. Hour 0 pairs with the
        /// last hour, so [10,20,30] becomes [20,15,25]. Needs at least one element.
        /// </summary>
        private List<double> ShiftForward(List<double> values)
        {            
            List<double> listOfHourValuesNew = new List<double>();
            listOfHourValuesNew.Add((values[0] + values[values.Count-1]) / 2);
            for (int i = 1; i < values.Count; i++)
            {
                double now = values[i];
                double before = values[i - 1];
                double newHder = (now + before) / 2;
                listOfHourValuesNew.Add(newHder);
            }
            return listOfHourValuesNew;
        }

        private List<double> ShiftForward(List<double> values, int w1, int w2)
        {
            int divisor = w1 + w2;
            List<double> listOfHourValuesNew = new List<double>();
            // Weight w1 goes to the current hour and w2 to the previous one. With (3,1),
            // [10,20,30] becomes [15,17.5,27.5].
            listOfHourValuesNew.Add((values[0] * w1 + values[values.Count - 1] * w2) / divisor);
            for (int i = 1; i < values.Count; i++)
            {
                double now = values[i];
                double before = values[i - 1];
                double newHder = (now * w1 + before * w2) / divisor;
                listOfHourValuesNew.Add(newHder);
            }
            return listOfHourValuesNew;
        }

        /// <summary>
        /// Each output hour is the mean of that hour and the next one. The last hour pairs with
        /// hour 0, so [10,20,30] becomes [15,25,20].
        /// </summary>
        private List<double> ShiftBackward(List<double> values)
        {
            List<double> listOfHourValuesNew = new List<double>();
            for (int i = 0; i < values.Count - 1; i++)
            {
                double now = values[i];
                double next = values[i + 1];
                double newHder = (now + next) / 2;
                listOfHourValuesNew.Add(newHder);
            }
            listOfHourValuesNew.Add((values[0] + values[values.Count - 1]) / 2);
            return listOfHourValuesNew;
        }

        private List<double> ShiftBackward(List<double> values, int w1, int w2)
        {
            int divisor = w1 + w2;
            List<double> listOfHourValuesNew = new List<double>();
            for (int i = 0; i < values.Count - 1; i++)
            {
                double now = values[i];
                double next = values[i + 1];
                double newHder = (now * w1 + next * w2) / divisor;
                listOfHourValuesNew.Add(newHder);
            }
            // The wrapped last entry weights the last hour by w1 and the first hour by w2,
            // matching the now/next weighting in the loop.
            listOfHourValuesNew.Add((values[values.Count - 1] * w1 + values[0] * w2) / divisor);
            return listOfHourValuesNew;
        }
    }
}
