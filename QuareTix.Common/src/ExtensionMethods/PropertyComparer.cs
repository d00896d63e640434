/*
 * Compares objects of type T by the value of one public instance property, which is looked up once
 * by name through reflection and then read from both objects on every comparison or hash.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace QuareTix.Common.ExtensionMethods
{
    public class PropertyComparer<T> : IEqualityComparer<T>
    {
        private readonly PropertyInfo _field;

        public PropertyComparer(string propertyName)
        {
            // Only public instance properties are found, so an unknown or non-public name fails
            // here rather than later during comparison.
            _field = typeof(T).GetProperty(propertyName, BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public);
            if (_field == null)
                throw new ArgumentException(string.Format("Property '{0}' is not a valid property of type '{1}'.", propertyName, typeof(T)));
        }

        public bool Equals(T x, T y)
        {
            var xValue = _field.GetValue(x, null);
            var yValue = _field.GetValue(y, null);
            // Two null property values count as equal, and a null compared with a non-null value
            // is unequal.
            if (xValue == null)
                return yValue == null;
            return xValue.Equals(yValue);
        }

        public int GetHashCode(T obj)
        {
            var o = _field.GetValue(obj, null);
            return o == null ? 0 : o.GetHashCode();
        }
    }
}
