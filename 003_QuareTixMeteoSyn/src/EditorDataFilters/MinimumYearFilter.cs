using System;

using Infragistics.Win;

namespace EditorDataFilters {
	internal class MinimumYearFilter : IEditorDataFilter {
		/// <inheritdoc />
		public object Convert(EditorDataFilterConvertArgs a) {
			try {
				if ((int)a.Value < 1950) {
					a.Handled = true;
					return string.Empty;
				}
			} catch (Exception) {
				return string.Empty;
			}

			return a.Value.ToString();
		}
	}
}
