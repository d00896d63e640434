/*
 * Extension that computes an MD5 Base64 hash over the license's program, serial, maintenance date
 * and machine fields.
 */
using System;
using QuareTix.Lm.Helpers;

namespace QuareTix.Lm
{
    public static class LicenseValuesExt
    {
        public static string HashCode(this  LicenseValues @this)
        {
            // Maintenance goes to string.Format without a format provider, so its text follows the
            // current thread culture and can differ between machines.
            return Helper.ComputeMd5Base64(string.Format(
                    StringResources.StringTable.wkZluvAhJL(-1999505057 ^ -1999504037),
                    @this.Programm,
                    @this.Registration.Serial,
                    @this.Maintenance,
                    @this.Registration.Machine));
        }
    }
}
