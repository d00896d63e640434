/*
 * Wraps a set of license values in a control derived from LicensedControlBase, keeping the set
 * given at construction.
 */
namespace App.Licensing
{
    using QuareTix.Lm;

    internal class LicenseHolder : tnBvSkftbg0CTS1LTT.LicensedControlBase
    {
        internal readonly LicenseValues licenseValues;

        public LicenseHolder(LicenseValues values)
        {
            // Stores the reference as passed; a null argument is kept.
            this.licenseValues = values;
        }
    }
}
