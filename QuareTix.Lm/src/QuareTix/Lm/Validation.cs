using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace QuareTix.Lm
{
    internal class ValidatorResult : IValidatorResult
    {
        public string FieldName { get; set; }
        public bool IsValid { get; set; }
        public string ValidationMessage { get; set; }
    }

    /// <summary>
    /// Collects the results of the field checks of a validator
    /// </summary>
    internal abstract class BaseValidation
    {
        private readonly List<IValidatorResult> _results = new List<IValidatorResult>();

        public IEnumerable<IValidatorResult> ValidatorResults
        {
            get { return _results; }
        }

        public bool HasValidationViolations()
        {
            return _results.Any(r => !r.IsValid);
        }

        protected void Reset()
        {
            _results.Clear();
        }

        protected void AddResult(string fieldName, bool isValid)
        {
            _results.Add(new ValidatorResult { FieldName = fieldName, IsValid = isValid, ValidationMessage = isValid ? string.Empty : fieldName });
        }
    }

    /// <summary>
    /// Checks the user data of the registration form: name 2 to 80 characters, a valid e-mail address,
    /// a serial number of this program, company at most 80 characters
    /// </summary>
    internal class UserDataValidator : BaseValidation
    {
        private readonly CpConfiguration _configuration;

        public UserDataValidator(CpConfiguration configuration)
        {
            _configuration = configuration;
        }

        public void PerformValidation(UserData userData)
        {
            Reset();
            var name = userData.UserName ?? string.Empty;
            AddResult("UserName", name.Length >= 2 && name.Length <= 80);
            AddResult("getBaseEmail", IsValidEmail(userData.Email ?? string.Empty));
            AddResult("Serial", IsSerialOfProgram(userData.Serial ?? string.Empty));
            AddResult("Company", (userData.Company ?? string.Empty).Length <= 80);
        }

        private static bool IsValidEmail(string email)
        {
            try
            {
                new MailAddress(email);
                var domain = email.Split('@')[1];
                var labels = domain.Split('.');
                return labels[Math.Max(1, labels.Length - 1)].Length >= 2;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool IsSerialOfProgram(string serial)
        {
            if (!Regex.IsMatch(serial, Snr.RexSNr) || serial.Length != 38)
                return false;
            return serial.Split('-')[1].ToLower().Contains(_configuration.Programm.ToLower());
        }
    }
}
