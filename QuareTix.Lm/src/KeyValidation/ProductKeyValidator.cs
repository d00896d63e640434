/*
 * Clears earlier results, then checks the key against a pattern from the string table and an exact
 * length of 38 characters, and returns whatever HasValidationViolations reports.
 */
using System.Runtime.CompilerServices;
using QuareTix.Lm;

namespace KeyValidation
{
    internal class ProductKeyValidator : BaseValidation
    {
        public bool ValidateKey(string key)
        {
            base.Validate().Reset();
            base.Validate().ForProperty(key , StringResources.StringTable.Get(-1082284572 ^ -1082284318)).RequireMatch(StringResources.StringTable.Get(-270472676 ^ -270475190)).RequireMinLength(38).RequireMaxLength(38);
            return base.HasValidationViolations();
        }
    }
}
