using System;
using System.Linq;

namespace BrideDex.MinuteSplitter.data
{
    /// <summary>
    /// One year of random numbers in [0,1), the same on every run, so that a split can be repeated.
    /// </summary>
    public static class PredefinedRandomChain
    {
        public static readonly double[] Values = CreateValues();

        private static double[] CreateValues()
        {
            var random = new Random(SunPositionConstant.HoursInYear);
            return Enumerable.Range(0, SunPositionConstant.HoursInYear).Select(i => random.NextDouble()).ToArray();
        }
    }
}
