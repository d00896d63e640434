using System;
using System.Collections;
using System.Globalization;
using Infragistics.Win.UltraWinGrid;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// Double comparer
    /// </summary>
    /// <seealso cref="IComparer" />
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class DoubleComparer : IComparer
    {
        /// <summary>
        /// Compares the specified left hand side and right hand side values
        /// </summary>
        /// <param name="x">X.</param>
        /// <param name="y">The right hand side.</param>
        /// <returns>The comparation value</returns>
        public int Compare(object x, object y)
        {
            // Grid passes cells, not values, so the displayed text is compared; a non-cell
            // argument throws here.
            var lhs = ((UltraGridCell) x).Text;
            var rhs = ((UltraGridCell) y).Text;
            try
            {
                // Current culture matches how the grid formats the displayed text, so the local
                // decimal separator parses.
                return Convert.ToDouble(lhs, CultureInfo.CurrentCulture)
                    .CompareTo(Convert.ToDouble(rhs, CultureInfo.CurrentCulture));
            }
            catch (Exception)
            {
                // If either side is not a number the pair is ordered as case-insensitive text, so
                // numbers and words mix.
                return string.Compare(lhs, rhs, true);
            }
        }
    }
}
