/*
 * Hands out the three transition tables, one each for overcast, cloudless and broken-cloud skies,
 * together in a list where position identifies the condition. The working tables are in
 * TPM.Tables.cs; the three 5 by 5 tables below are the values this file came with: they are not
 * cumulative along their rows, so they do not fit the shape Run reads and are not handed out.
 */
namespace BrideDex.MinuteSplitter
{
    internal partial class TPM
    {
        private static readonly double[,] Overcast =
        {
            { 0.541666,0.5,0.722222,0.555555,0.458333 },
            { 0.555555,0.481481,0.740740,0.518518,0.459259 },
            { 0.462962,0.462962,0.777777,0.444444,0.481481 },
            { 0.481481,0.462962,0.833333,0.444444,0.444444 },
            { 0.564814,0.435185,0.861111,0.5,0.5 }
        };

        private static readonly double[,] Cloudless =
        {
            { 0.527777,0.5,0.569444,0.5,0.527777 },
            { 0.564814,0.5,0.611111,0.537037,0.46296 },
            { 0.509259,0.462962,0.648148,0.611111,0.5 },
            { 0.509259,0.5,0.74074,0.444444,0.453703 },
            { 0.611111,0.509259,0.759259,0.416666,0.481481 }
        };

        private static readonly double[,] BrokenClouds =
        {
            { 0.656250,0.296875,0.640625,0.656250,0.640625 },
            { 0.656250,0.281250,0.687500,0.656250,0.640625 },
            { 0.562500,0.390625,0.687500,0.625000,0.484375 },
            { 0.515625,0.437500,0.781250,0.468750,0.531250 },
            { 0.500000,0.406250,0.812500,0.562500,0.562500 }
        };

        public System.Collections.Generic.List<double[,]> GetTPM()
        {
            // Each call builds a new list, but it holds the same static arrays, so writing into
            // one changes it for every later caller; position is the only label: 0 overcast, 1
            // cloudless, 2 broken clouds.
            return new System.Collections.Generic.List<double[,]>()
            {
                OvercastTable,
                CloudlessTable,
                BrokenCloudsTable
            };
        }
    }
}
