/*
 * Holds one int set at construction and offers chainable equality, upper-bound and lower-bound
 * checks. A failed check marks the inherited validation state as failed, with a message formatted
 * from the string table. Each check returns the same instance, so checks can be combined.
 */
using System;
using Licensing.Validation2;

namespace IntegerValidation
{
    internal class IntegerValueValidator : ValidationStateBase
    {
        private int? value;
        public IntegerValueValidator(int value, String propertyName) : base(propertyName)
        {
            this.SetValue(new int?(value));
        }
        public int? GetValue()
        {
            return this.value;
        }
        private void SetValue(int? newValue)
        {
            this.value = newValue;
        }
        public IntegerValueValidator RequireEqualTo(int expected)
        {
            int? current = this.GetValue();
            int limit = expected;
            // Fails on any mismatch: with expected 3, a value of 4 or 2 marks a failure. A null
            // value would also fail here, unlike in the bound checks.
            if (!(current.GetValueOrDefault() == limit & current.HasValue))
            {
                this.MarkFailed(String.Format(StringResources.StringTable.Get(~1326888178 ^ -1326890297), this.ProductName(), StringResources.StringTable.Get(1209911285 ^ 1209912785)));
            }
            return this;
        }
        public IntegerValueValidator RequireAtMost(int maximum)
        {
            int? current = this.GetValue();
            int limit = maximum;
            if (current.GetValueOrDefault() > limit & current.HasValue)
            {
                this.MarkFailed(String.Format(StringResources.StringTable.Get(unchecked(-(-1808098142)) ^ 1808099988), this.ProductName(), StringResources.StringTable.Get(515265426 ^ 515267150)));
            }
            return this;
        }
        public IntegerValueValidator RequireAtLeast(int minimum)
        {
            int? current = this.GetValue();
            int limit = minimum;
            // Marks a failure only when the value is below minimum. Equal to minimum passes, so
            // with minimum 10 a value of 10 is accepted.
            if (current.GetValueOrDefault() < limit & current.HasValue)
            {
                this.MarkFailed(String.Format(StringResources.StringTable.Get(146558400 ^ 146555914), this.ProductName(), StringResources.StringTable.Get(2138550738 ^ 2138552364)));
            }
            return this;
        }
    }
}
