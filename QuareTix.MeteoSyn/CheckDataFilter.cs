/*
 * Turns an editor value into display text: integers below 1950 show blank, other integers show
 * their string form, and anything that isn't a boxed int shows blank.
 */
using Infragistics.Win;
using System;

namespace QuareTix.MeteoSyn
{
    class CheckDataFilter : IEditorDataFilter
    {
        public object Convert(EditorDataFilterConvertArgs conversionArgs)
        {
            try
            {
                // The cast only unboxes an int, so null or a boxed long such as 1999 throws and
                // falls into the catch.
                if((int)conversionArgs.Value < 1950)
                {
                    conversionArgs.Handled = true;
                    return string.Empty;
                }
            }
            catch(Exception)
            {
                return string.Empty;
            }

            return conversionArgs.Value.ToString();
        }

        
    }
}
