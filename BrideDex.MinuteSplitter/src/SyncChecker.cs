/*
 * Checks whether an hourly series of measured values lines up in time with a clear-sky reference
 * series of the same positions, and if not, looks for a sub-hour shift that makes it line up.
 * CheckForAsyncAndTryToShift calls AreAsync first on the unchanged series, then on up to six
 * shifted copies built by ShiftBackward and ShiftForward, and stops at the first that passes.
 * AreAsync returns the series it was given when it accepts it and null when it does not, so a
 * non-null result means in step. The shift helpers blend neighbouring hours and treat the series
 * as circular.
 */
namespace BrideDex.MinuteSplitter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    class SyncChecker
    {
        /// <summary>
        /// Returns the accepted series with its offset in minutes, negative for backward and
        /// positive for forward, trying 0, -30, -15, -45, +30, +15, +45 in that order. When nothing
        /// passes it returns (null, 0), so callers must test the list for null rather than the
        /// offset, since an unshifted success also reports 0. clearSkyHourly is read at the same
        /// indexes as listOfHourValues and must be at least as long.
        /// </summary>
        public (List<double>, int) CheckForAsyncAndTryToShift(List<double> listOfHourValues, List<double> clearSkyHourly)
        {
            var result = AreAsync(listOfHourValues, clearSkyHourly);
            if (result != null)
            {
                return (listOfHourValues, 0);
            }

            Console.WriteLine("MinuteSplitter SyncChecker: Shift Backward 30min...");
            var shifted = ShiftBackward(listOfHourValues);

            result = AreAsync(shifted, clearSkyHourly);
            if (result != null)
            {
                Console.WriteLine("ok");
                return (shifted, -30);
            }

            Console.WriteLine("MinuteSplitter SyncChecker: Shift Backward 15min...");
            // Weights 3 and 1 keep three quarters of each hour and take one quarter from the next,
            // reported as 15 minutes; 1 and 3 below reverse the proportions for 45 minutes.
            shifted = ShiftBackward(listOfHourValues, 3, 1);

            result = AreAsync(shifted, clearSkyHourly);
            if (result != null)
            {
                Console.WriteLine("ok");
                return (shifted, -15);
            }

            Console.WriteLine("MinuteSplitter SyncChecker: Shift Backward 45min...");
            shifted = ShiftBackward(listOfHourValues, 1, 3);

            result = AreAsync(shifted, clearSkyHourly);
            if (result != null)
            {
                Console.WriteLine("ok");
                return (shifted, -45);
            }

            Console.WriteLine("MinuteSplitter SyncChecker: Shift Forward 30min...");
            shifted = ShiftForward(listOfHourValues);

            result = AreAsync(shifted, clearSkyHourly);
            if (result != null)
            {
                Console.WriteLine("ok");
                return (shifted, 30);
            }

            Console.WriteLine("MinuteSplitter SyncChecker: Shift Forward 15min...");
            // Same weighting as the backward cases, blending with the previous hour instead of the
            // next.
            shifted = ShiftForward(listOfHourValues, 3, 1);

            result = AreAsync(shifted, clearSkyHourly);
            if (result != null)
            {
                Console.WriteLine("ok");
                return (shifted, 15);
            }

            Console.WriteLine("MinuteSplitter SyncChecker: Shift Forward 45min...");
            shifted = ShiftForward(listOfHourValues, 1, 3);

            result = AreAsync(shifted, clearSkyHourly);
            if (result != null)
            {
                Console.WriteLine("ok");
                return (shifted, 45);
            }

            return (null, 0);
        }

        /// <summary>
        /// Judges alignment in stages: first by hours where one series is clearly positive (above
        /// 15) while the other is effectively zero, then by the ratio of measured to clear-sky
        /// value (kt) and how its distribution differs between hours where the clear-sky curve
        /// rises and where it falls.
        /// </summary>
        private List<double> AreAsync(List<double> listOfHourValues, List<double> clearSkyHourly)
        {
            double suspiciousEmptyHourValueCount = 0;
            double suspiciousClearSkyValueCount = 0;

            double suspiciousEmptyTotal = 0;
            double suspiciousClearSkyTotal = 0;

            // months is the total of all measured values and is the denominator of the mismatch
            // shares below.
            double months = listOfHourValues.Sum();

            for (int i = 0; i < listOfHourValues.Count; i++)
            {
                if (listOfHourValues[i] > 15 && Math.Abs(clearSkyHourly[i]) < 0.000001)
                {
                    suspiciousEmptyHourValueCount++;
                    suspiciousEmptyTotal += listOfHourValues[i];
                }

                if (Math.Abs(listOfHourValues[i]) < 0.000001 && clearSkyHourly[i] > 15)
                {
                    suspiciousClearSkyValueCount++;
                    suspiciousClearSkyTotal += clearSkyHourly[i];
                }
            }

            // More than 365 mismatched hours of either kind rejects the series whatever their
            // size.
            if (suspiciousEmptyHourValueCount > 365 || suspiciousClearSkyValueCount > 365)
            {
                return null;
            }

            // Mismatch under 0.1% of the total on both sides accepts without the kt tests; above
            // 1% on either side rejects; in between the distribution test decides. With a total of
            // 100000, mismatch totals of 50 and 80 accept here, 500 falls through, and 1200
            // rejects.
            if (suspiciousEmptyTotal / months < 0.001 && suspiciousClearSkyTotal / months < 0.001)
            {
                return listOfHourValues;
            }

            if (suspiciousEmptyTotal / months > 0.01 || suspiciousClearSkyTotal / months > 0.01)
            {
                return null;
            }

            var listOfKtsRising = new List<double>();
            var listOfKtsFalling = new List<double>();

            var listOfKts = new List<double>();

            for (int i = 0; i < listOfHourValues.Count; i++)
            {
                // kt is computed only when both values exceed 5, keeping tiny clear-sky values out
                // of the division; otherwise it is 0, which is left out of listOfKts but still
                // added to the rising and falling lists.
                var kt = listOfHourValues[i] > 5 && clearSkyHourly[i] > 5 ? listOfHourValues[i] / clearSkyHourly[i] : 0;

                if (kt > 0)
                {
                    listOfKts.Add(kt);
                }

                bool isRisingSky = false;
                bool isFallingSky = false;
                // Starting at i = 2 skips the first two hours. An hour is rising when clear sky
                // grows from the previous hour or switches on from zero, falling when it shrinks
                // or drops to zero; equal nonzero values are neither.
                if (i > 1)
                {
                    if (clearSkyHourly[i] > 0)
                    {
                        if (clearSkyHourly[i - 1] > 0)
                        {
                            var newSb = clearSkyHourly[i] / clearSkyHourly[i - 1];

                            isRisingSky = newSb > 1;
                            isFallingSky = newSb < 1;
                        }
                        else
                        {
                            isRisingSky = true;
                        }
                    }
                    else if (clearSkyHourly[i - 1] > 0)
                    {
                        isFallingSky = true;
                    }

                    if (isRisingSky)
                    {
                        listOfKtsRising.Add(kt);
                    }

                    if (isFallingSky)
                    {
                        listOfKtsFalling.Add(kt);
                    }
                }
            }

            // Average throws if no hour had both values above 5. A mean kt above 1, or more than
            // 730 hours with kt above 1, rejects the series.
            if (listOfKts.Average() > 1)
            {
                return null;
            }

            if (listOfKts.Where(x => x > 1).ToList().Count > 730)
            {
                return null;
            }

            // Bins kt in steps of 0.1: each value goes into bin j-1 for the smallest j from 1 to
            // 13 with j*0.1 above it, so 0.45 lands in bin 4; values of 1.3 or more go in no bin
            // and bin 13 is never filled. Only bins 1 and up count toward the total.
            double[] increasedDistributionBefore = new double[14];
            int increasedTotalBefore = 0;

            for (int i = 0; i < listOfKtsRising.Count; i++)
            {
                for (int j = 1; j < increasedDistributionBefore.Length; j++)
                {
                    if ((j * 0.1) > listOfKtsRising[i])
                    {
                        increasedDistributionBefore[j - 1]++;
                        if (j > 1)
                        {
                            increasedTotalBefore++;
                        }

                        break;
                    }
                }
            }

            // Bin 0, holding kt below 0.1 including the zeros, is cleared so the normalised shares
            // cover bins 1 to 13 only. A zero total makes every share NaN.
            increasedDistributionBefore[0] = 0;

            for (int i = 1; i < increasedDistributionBefore.Length; i++)
            {
                increasedDistributionBefore[i] /= increasedTotalBefore;
            }

            double probLowKtBefore = 0;

            // Low kt covers bins 1 to 7 (0.1 to 0.8) and high kt bins 8 to 13; both sums are
            // divided by 7.
            for (int i = 1; i < 8; i++)
            {
                probLowKtBefore += increasedDistributionBefore[i] / 7;
            }

            double probHighKtBefore = 0;

            for (int i = 8; i < increasedDistributionBefore.Length; i++)
            {
                probHighKtBefore += increasedDistributionBefore[i] / 7;
            }

            // Same binning as for rising hours, applied to falling hours.
            double[] decreasedDistributionAfter = new double[14];
            int decreasedTotalAfter = 0;

            for (int i = 0; i < listOfKtsFalling.Count; i++)
            {
                for (int j = 1; j < decreasedDistributionAfter.Length; j++)
                {
                    if ((j * 0.1) > listOfKtsFalling[i])
                    {
                        decreasedDistributionAfter[j - 1]++;

                        if (j > 1)
                        {
                            decreasedTotalAfter++;
                        }

                        break;
                    }
                }
            }

            decreasedDistributionAfter[0] = 0;

            for (int i = 1; i < decreasedDistributionAfter.Length; i++)
            {
                decreasedDistributionAfter[i] /= decreasedTotalAfter;
            }

            double probLowKtAfter = 0;

            for (int i = 1; i < 8; i++)
            {
                probLowKtAfter += decreasedDistributionAfter[i] / 7;
            }

            double probHighKtAfter = 0;

            for (int i = 8; i < decreasedDistributionAfter.Length; i++)
            {
                probHighKtAfter += decreasedDistributionAfter[i] / 7;
            }

            // Rejects when the rising and falling shares differ by more than 35% in either range:
            // shares of 0.08 rising and 0.10 falling give 0.8, which passes. NaN ratios fail every
            // comparison, so they do not reject.
            var diffLow = probLowKtBefore / probLowKtAfter;
            var diffHigh = probHighKtBefore / probHighKtAfter;

            if (Math.Abs(diffLow - 1) > 0.35 || Math.Abs(diffHigh - 1) > 0.35)
            {
                return null;
            }

            return listOfHourValues;
        }

        /// <summary>
        /// Each output hour is the mean of that hour and the previous one, and the first hour pairs
        /// with the last, so the output keeps the input length; an empty list throws on values[0].
        /// </summary>
        private List<double> ShiftForward(List<double> values)
        {
            var shiftedValues = new List<double>();

            shiftedValues.Add((values[0] + values[values.Count - 1]) / 2);

            for (int i = 1; i < values.Count; i++)
            {
                var v1 = values[i];
                var v2 = values[i - 1];
                var avg = (v1 + v2) / 2;
                shiftedValues.Add(avg);
            }
            return shiftedValues;
        }

        /// <summary>
        /// w1 weights the current hour and w2 the previous one. For [0, 40, 80] with 3 and 1 the
        /// result is [20, 30, 70].
        /// </summary>
        private List<double> ShiftForward(List<double> values, int w1, int w2)
        {
            int weightSum = w1 + w2;
            var shiftedValues = new List<double>();

            shiftedValues.Add((values[0] * w1 + values[values.Count - 1] * w2) / weightSum);

            for (int i = 1; i < values.Count; i++)
            {
                var v1 = values[i];
                var v2 = values[i - 1];

                var weightedAvg = (v1 * w1 + v2 * w2) / weightSum;

                shiftedValues.Add(weightedAvg);
            }
            return shiftedValues;
        }

        /// <summary>
        /// Each hour is averaged with the next one and the last hour wraps to the first, keeping
        /// the input length.
        /// </summary>
        private List<double> ShiftBackward(List<double> values)
        {
            var shiftedValues = new List<double>();

            for (int i = 0; i < values.Count - 1; i++)
            {
                var v1 = values[i];
                var v2 = values[i + 1];
                var avg = (v1 + v2) / 2;
                shiftedValues.Add(avg);
            }

            shiftedValues.Add((values[0] + values[values.Count - 1]) / 2);
            return shiftedValues;
        }

        /// <summary>
        /// w1 weights the current hour and w2 the following one, with the last hour blending into
        /// the first. For [0, 40, 80] with 3 and 1 the result is [10, 50, 60].
        /// </summary>
        private List<double> ShiftBackward(List<double> values, int w1, int w2)
        {
            int weightSum = w1 + w2;
            var shiftedValues = new List<double>();

            for (int i = 0; i < values.Count - 1; i++)
            {
                var v1 = values[i];
                var v2 = values[i + 1];

                var weightedAvg = (v1 * w1 + v2 * w2) / weightSum;

                shiftedValues.Add(weightedAvg);
            }

            shiftedValues.Add((values[values.Count - 1] * w1 + values[0] * w2) / weightSum);
            return shiftedValues;
        }
    }
}
