/*
 * Converts an editor's integer value to text, blanking years below 1950 and any null or non-int
 * value.
 */
using System;

using Infragistics.Win;

namespace EditorDataFilters {
	internal class MinimumYearFilter : IEditorDataFilter {
		/// <inheritdoc />
		public object Convert(EditorDataFilterConvertArgs conversionArgs) {
			try {
				// The unboxing cast throws for null or any non-int box, such as a boxed long.
				if ((int)conversionArgs.Value < 1950) {
					conversionArgs.Handled = true;
					return string.Empty;
				}
			} catch (Exception) {
				return string.Empty;
			}

			// For example, 1987 becomes "1987".
			return conversionArgs.Value.ToString();
		}
	}
}
