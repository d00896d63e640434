/*
 * Holds three fixed 3-by-3 matrices, each row summing to one, and hands them out together as one
 * list.
 */
using System.Collections.Generic;

namespace MinuteSplitter
{
    partial class TPM
    {
        private static readonly double[,] Overcast = {{0.7065, 0.1305, 0.1630},
                                       {0.4040, 0.3815, 0.2145},
                                       {0.3610, 0.2885, 0.3505}};

        private static readonly double[,] Cloudless = {{0.6500, 0.3500, 0.0},
                                        {0.1500, 0.7000, 0.1500},
                                        {0.0,    0.4235, 0.5765}};

        /// <summary>
        /// All three rows are identical, so the row chosen has no effect on the values read.
        /// </summary>
        private static readonly double[,] BrokenClouds = {{0.28, 0.44, 0.28},
                                           {0.28, 0.44, 0.28},
                                           {0.28, 0.44, 0.28}};

        public List<double[,]> GetTPM()
        {
            // Callers get the indices 0 Overcast, 1 Cloudless, 2 BrokenClouds; each call builds a
            // new list around the same static arrays, so writing into one changes it for every
            // later caller.
            return new List<double[,]>() { Overcast, Cloudless, BrokenClouds };
        }
    }
}
