/*
 * Model that carries one LicenseValues reference, fixed at construction because the field is
 * readonly.
 */
using NwbqDLYCsRhOH9WR9Xh;
using QuareTix.Lm;

namespace Models.LicenseHolding
{
    internal class LicenseHolder : ModelBase
    {
        internal readonly LicenseValues Values;

        public LicenseHolder(LicenseValues values)
        {
            Values = values;
        }
    }

}
