/*
 * Wraps one double and checks it against upper and lower bounds through chainable methods that
 * each return the same instance. A failed check calls the inherited MarkFailed with a message
 * built from the string table and ProductName. The value is set once in the constructor, so
 * callers create the validator and then chain any mix of the Require calls.
 */
using System;
using Licensing.Validation2;

namespace DoubleValidation
{
    internal class DoubleRangeValidator : ValidationStateBase
    {
        private double? value;
        public DoubleRangeValidator(double value, String propertyName) : base(propertyName)
        {
            SetValue(new double?(value));
        }
        public double? GetValue()
        {
            return this.value;
        }
        private void SetValue(double? newValue)
        {
            this.value = newValue;
        }
        public DoubleRangeValidator RequireAtMost(double maximum)
        {
            double? current = this.GetValue();
            double limit = maximum;
            // The non-short-circuit & still yields false when the value is null. A NaN value
            // compares false against any limit, so it never fails this check.
            if (current.GetValueOrDefault() > limit & current.HasValue)
            {
                this.MarkFailed(String.Format(StringResources.StringTable.Get(-55623419 << 1 ^ -111244352), this.ProductName(), StringResources.StringTable.Get(-1380520414 << 1 ^ 1533924760)));
            }
            return this;
        }
        public DoubleRangeValidator RequireAtLeast(double minimum)
        {
            double? current = this.GetValue();
            double limit = minimum;
            if (current.GetValueOrDefault() < limit & current.HasValue)
            {
                this.MarkFailed(String.Format(StringResources.StringTable.Get(-270472676 ^ -270474282), this.ProductName(), StringResources.StringTable.Get(unchecked(-(796173938)) ^ -796176272)));
            }
            return this;
        }
        public DoubleRangeValidator RequireBetween(double minimum, double maximum)
        {
            // Checks the upper bound first, then the lower. With minimum 1.0, maximum 5.0 and
            // value 7.5, only the first check marks a failure. If minimum exceeds maximum, a
            // single value can trigger both.
            double? current = this.GetValue();
            double limit = maximum;
            if (current.GetValueOrDefault() > limit & current.HasValue)
            {
                this.MarkFailed(String.Format(StringResources.StringTable.Get(1618910683 ^ 1618908177), this.ProductName(), StringResources.StringTable.Get(1661843572 ^ 1661841832)));
            }
            current = this.GetValue();
            limit = minimum;
            if (current.GetValueOrDefault() < limit & current.HasValue)
            {
                this.MarkFailed(String.Format(StringResources.StringTable.Get(1695814467 ^ 1695816329), this.ProductName(), StringResources.StringTable.Get(2047831095 ^ 2047829449)));
            }
            return this;
        }
    }
}
