/*
 * Provides extension helpers that convert any object to an int using invariant culture and test
 * strings for exact emptiness.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace QuareTix.Lm.Forms
{
    public static class AlsavexExtensionMethods
    {
        public static int ToInt(this object value)
        {
            // A null value yields 0; strings are parsed with invariant-culture rules.
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static bool IsEmpty(this string value)
        {
            // Null returns false, since only an actual empty string matches.
            return string.Empty.Equals(value);
        }
    }
}
