using System;

namespace BrideDex.MinuteSplitter
{
    /// <summary>
    /// The transition tables in the size that MinuteSplitter.Run reads them: for each weather class
    /// one table of cumulative probabilities, row r for the current clearness index kt = r/100,
    /// column c for the next minute's kt = c/100, both from 0 to 2 (Run caps kt at 2). Each row
    /// rises to 1 in its last column.
    /// The values are generated, not measured: the next kt lies around the middle between the
    /// current one and the class's typical kt, with a two-sided exponential spread that is narrow
    /// under a cloudless sky and wide under broken clouds, cut off at 0 and 2. Run scales each
    /// hour to its irradiance, so the tables give the minutes' shape, not the hour's level; the
    /// pull towards the typical kt keeps that shape even over the hour whatever kt it starts
    /// from, as Run's retries, which lower the starting kt, need.
    /// </summary>
    internal partial class TPM
    {
        private const int Size = 201;

        private static readonly double[,] OvercastTable = Generate(30, 3);
        private static readonly double[,] CloudlessTable = Generate(100, 1);
        private static readonly double[,] BrokenCloudsTable = Generate(60, 8);

        /// <param name="typicalKt">the class's typical kt, x 100</param>
        /// <param name="spread">the spread of the next kt, x 100</param>
        private static double[,] Generate(double typicalKt, double spread)
        {
            var table = new double[Size, Size];
            for (int row = 0; row < Size; row++)
            {
                double centre = (row + typicalKt) / 2;
                double total = 0;
                for (int col = 0; col < Size; col++)
                {
                    total += Math.Exp(-Math.Abs(col - centre) / spread);
                    table[row, col] = total;
                }
                for (int col = 0; col < Size; col++)
                {
                    table[row, col] /= total;
                }
                table[row, Size - 1] = 1;
            }
            return table;
        }
    }
}
