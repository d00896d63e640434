using System;
using Infragistics.Win;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// Data filter to handle default flag
    /// </summary>
    public class DefaultEditorDataFilter : IEditorDataFilter
    {
        /// <summary>
        /// Converts the specified conversion args.
        /// </summary>
        /// <param name="conversionArgs">The conversion args.</param>
        /// <returns>Converted data for the given arguments.</returns>
        public object Convert(EditorDataFilterConvertArgs conversionArgs)
        {
            // From the displayed text to the editor value the "default" text becomes the flag value,
            // in the other direction values at or below the flag are shown as "default"
            if (conversionArgs.Direction == ConversionDirection.DisplayToEditor)
            {
                // The value is returned unchanged here, so any text other than "default" reaches
                // the editor as typed.
                conversionArgs.Handled = true;
                if (conversionArgs.Value.ToString() == "default")
                {
                    // Any value at or below -998 is shown back as "default", so this flag
                    // round-trips.
                    return -999;
                }
                return conversionArgs.Value;
            }
            conversionArgs.Handled = true;
            try
            {
                var yourValue = System.Convert.ToDouble(conversionArgs.Value);
                // CompareTo returns less than 1 for values at or below -998, e.g. -999 and -998.5
                // both show "default".
                if (yourValue.CompareTo(-998d) < 1)
                {
                    return "default";
                }
                return yourValue;
            }
            catch (Exception)
            {
                // Values that cannot become a double, such as null or non-numeric text, are shown
                // unchanged.
                return conversionArgs.Value;
            }
        }
    }
}
