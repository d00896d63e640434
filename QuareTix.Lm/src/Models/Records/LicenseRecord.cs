/*
 * Mutable model that keeps a LicenseValues object together with a token string. Both are set by
 * the constructor and can be replaced later through the setters without any validation.
 */
using NwbqDLYCsRhOH9WR9Xh;
using QuareTix.Lm;

namespace Models.Records
{
    internal class LicenseRecord : ModelBase
    {
        private LicenseValues values;

        private string token;

        internal LicenseValues GetValues()
        {
            return values;
        }

        internal void SetValues(LicenseValues value)
        {
            values = value;
        }

        internal string GetToken()
        {
            return token;
        }

        internal void SetToken(string value)
        {
            token = value;
        }

        internal LicenseRecord(LicenseValues values, string token)
        {
            SetValues(values);
            SetToken(token);
        }
    }

}
