/*
 * Checks a UserData record field by field after clearing earlier results: a user name of 2 to 80
 * characters, an email format check, the serial against the configured program name, and a company
 * name of at most 80 characters.
 */
using QuareTix.Lm;

namespace UserValidation
{
    internal class UserDataValidator : BaseValidation
    {
        private readonly CpConfiguration configuration;
        public UserDataValidator(CpConfiguration configuration)
        {
            this.configuration = configuration;
        }
        public bool ValidateUser(UserData userData)
        {
            // Reset comes first so that violations from an earlier call do not leak into this
            // result.
            base.Validate().Reset();
            base.Validate().ForProperty(userData.UserName, StringResources.StringTable.Get(767513660 >> 6 ^ 11992646)).RequireMaxLength(80).RequireMinLength(2);
            base.Validate().ForProperty(userData.Email, StringResources.StringTable.Get(1695814467 ^ 1695814075)).RequireValidEmail();
            base.Validate().ForProperty(userData.Serial, StringResources.StringTable.Get(1617274462 ^ -1272319007 ^ -733194567)).RequireProgramName( configuration.Programm );
            base.Validate().ForProperty(userData.Company, StringResources.StringTable.Get(1095991045 << 4 ^ 355990036)).RequireMaxLength(80);
            return base.HasValidationViolations();
        }
    }
}
