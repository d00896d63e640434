using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using QuareTix.Common.Properties;

namespace QuareTix.Common
{
    public static class AlsavexExtensionMethods
    {
        #region FieldName
        /// <summary>
        /// Gets the name of a class property as a string. Used for OR-Mapping.
        /// </summary>
        public static string FieldName<TValue, T>(this TValue obj, Expression<Func<TValue, T>> selector)
        {
            // Accepts either the lambda or its body, so the switch below sees the member access
            // itself.
            Expression body = selector;
            if (body is LambdaExpression) {
                body = ((LambdaExpression)body).Body;
            }
            switch (body.NodeType) {
                case ExpressionType.MemberAccess:
                    // The cast assumes a property. A selector naming a field throws
                    // InvalidCastException here rather than returning empty.
                    PropertyInfo propInfo = (PropertyInfo)((MemberExpression)body).Member;
                    return propInfo.Name;
            }
            // Any selector that is not a plain member access, such as a method call or constant,
            // yields an empty name.
            return string.Empty;
        }

        /// <summary>
        /// Gets the name of a member of T as a string. Used for OR-Mapping.
        /// </summary>
        public static string RefName<T>(Expression<Func<T, object>> path)
        {
            if (path == null) {
                throw new ArgumentNullException("path must not be null");
            }
            // Value-type members are wrapped in a Convert node by the object return type, so the
            // member access is the operand of that node.
            var me = (path.Body is UnaryExpression convert ? convert.Operand : path.Body) as MemberExpression;
            // Rejects nested paths like x => x.A.B, because their inner expression is a member
            // access, not the lambda parameter.
            if (me == null || !me.Member.DeclaringType.IsAssignableFrom(typeof(T)) || me.Expression.NodeType != ExpressionType.Parameter) {
                throw new ArgumentException("Expression is not a field of the type");
            }
            return me.Member.Name;
        }
        #endregion

        #region ToString
        public static string ToInvString(this float value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static string ToCurrencyString(this double value)
        {
            return value.ToString("C", CultureInfo.CurrentCulture.NumberFormat);
        }

        public static string ToCurrencyString(this float value)
        {
            return value.ToString("C", CultureInfo.CurrentCulture.NumberFormat);
        }

        public static string ToInvString(this float? value)
        {
            // A null value converts to 0, so null prints as "0", unlike the double? overload,
            // which prints "NULL".
            return Convert.ToString(Convert.ToSingle(value), CultureInfo.InvariantCulture);
        }
        #endregion

        #region ToConvert

        /// <summary>
        /// Converts a string into a DateTime with invariant culture formatting
        /// </summary>
        public static DateTime ToDateTime(this string value)
        {
            return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a string into an int with invariant culture formatting
        /// </summary>
        public static int ToInt(this string value)
        {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a decimal value into an int with invariant culture formatting
        /// </summary>
        public static int ToInt(this decimal value)
        {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a double value into an int with invariant culture formatting
        /// </summary>
        public static int ToInt(this double value)
        {
            // Convert rounds half to even, so 2.5 gives 2 and 3.5 gives 4. Values outside the int
            // range throw OverflowException.
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static int ToInt(this float value)
        {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static int ToInt(this Object value)
        {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a string into a double with invariant culture formatting
        /// </summary>
        public static double ToDouble(this string value)
        {
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public static double RoundToDouble(this string val)
        {
            // Math.Round without a mode rounds half to even, so 2.345 becomes 2.34 (as the double
            // stores it), unlike Round below, which rounds away from zero.
            return Math.Round(val.ToDouble(), 2);
        }

        /// <summary>
        /// Converts an object into a double with invariant culture formatting
        /// </summary>
        public static double ToDouble(this Object value)
        {
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a string into a float with invariant culture formatting
        /// </summary>
        public static float ToFloat(this string value)
        {
            return Convert.ToSingle(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts an object into a float with invariant culture formatting
        /// </summary>
        public static float ToFloat(this Object value)
        {
            return Convert.ToSingle(value, CultureInfo.InvariantCulture);
        }

        public static bool ToBool(this Object value)
        {
            // Numeric strings are mapped through their number, so "0" gives false and "1" or "2.5"
            // give true. Other strings fall through to the "True"/"False" parsing.
            if (value is string) {
                var targetValue = 0.0;
                if (Double.TryParse(value.ToString(), out targetValue)) {
                    return Convert.ToBoolean(targetValue, CultureInfo.InvariantCulture);
                }
            }
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }
        #endregion

        #region ToInvString
        public static string ToInvString(this DateTime value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static string ToInvString(this bool value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static string ToInvString(this int value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static string ToInvString(this double value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static string ToInvString(this double? value)
        {
            if (value == null) {
                // Emits the literal NULL, for building SQL text.
                return "NULL";
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static bool IsEmpty(this string value)
        {
            // Only the empty string counts. Null and whitespace give false.
            return string.Empty.Equals(value);
        }

        public static string ToYesNoString(this bool value)
        {
            return value ? Resources.RS_Ja : Resources.RS_Nein;
        }
        #endregion

        #region ConvertTimeToInvariantFormat
        public static string ToInvariantTime(this Object timeToConvert)
        {
            var dateTime = Convert.ToDateTime(timeToConvert);
            // Both parts are zero-padded, so 09:05 becomes "09:05". Parsing uses the current
            // culture.
            return dateTime.ToString("HH:mm", CultureInfo.InvariantCulture);
        }

        public static DateTime ToInvariantDate(this Object timeToConvert)
        {
            return Convert.ToDateTime(timeToConvert, CultureInfo.InvariantCulture);
        }

        public static DateTime ToInvDateTime(this string value)
        {
            return DateTime.Parse(value, CultureInfo.InvariantCulture);
        }
        #endregion

        #region Round
        public static double Round(this double value, int nachkommastellen)
        {
            // Always rounds halves away from zero: 2.5 gives 3 and -2.5 gives -3.
            return Math.Round(value, nachkommastellen, MidpointRounding.AwayFromZero);
        }
        #endregion
    }
}
