/*
 * Decides whether the stored serial is a valid full license. Validate reads a JSON serial from the
 * serial validator and rebuilds LicenseValues from it. It clears Registered when the program name
 * differs from the configuration, when the recomputed hash differs from the stored one, or when
 * the running executable was written more than 14 days after the Maintenance date. Any failure in
 * parsing or checking yields an unregistered result instead of an exception. The other interface
 * members return an unregistered result or throw NotSupportedException, and UnRegister only
 * reports serialValidator.IsOnline().
 */
using System;
using Serials;
using Newtonsoft.Json;
using QuareTix.Lm;
using QuareTix.Lm.Helpers;
using System.Globalization;

namespace Licensing.Validation
{
    internal class LicenseValidator : ugvYiErWRRHdyABJySY.LicenseValidator, ILicenseProvider
    {
        private readonly ISerialValidator serialValidator;

        private readonly CpConfiguration configuration;

        private readonly ITimeService timeService;

        public LicenseValidator(ISerialValidator serialValidator, CpConfiguration configuration, ITimeService timeService)
        {
            this.serialValidator = serialValidator;
            this.configuration = configuration;
            this.timeService = timeService;
        }
        public LicenseValues Validate()
        {
            string json = serialValidator.GetSerial();
            try
            {
                LicenseValues values = JsonConvert.DeserializeObject<LicenseValues>(json);
                if (values == null)
                {
                    values = LicenseValues.CreateUnregistered();
                }
                else
                {
                    // Starts as registered so the checks below can only revoke. Both checks run
                    // even when the first one fails, so either of them sets IsTampered.
                    values.Registered = true;
                    if (values.Programm != configuration.Programm)
                    {
                        values.Registered = false;
                        values.IsTampered = true;
                    }
                    // The hash is recomputed with the configured culture, so Maintenance must
                    // format exactly as it did when the stored Hash was made.
                    if (ComputeHash(configuration.Culture, values) != values.Hash)
                    {
                        values.Registered = false;
                        values.IsTampered = true;
                    }
                }
                try
                {
                    string exePath = Environment.GetCommandLineArgs()[0];
                    DateTime lastWriteTime = timeService.GetLastWriteTime(exePath);
                    // The comparison is strictly less-than: an executable written exactly 14 days
                    // after Maintenance passes, and one written 15 days after revokes
                    // registration. Errors while reading the path or the time are swallowed, so
                    // the outcome of the earlier checks stands.
                    if (values.Registered && values.Maintenance.AddDays(14.0) < lastWriteTime)
                    {
                        values.Registered = false;
                        values.ExeUpdadetAfterMaintenance = true;
                    }
                }
                catch (Exception)
                {
                }
                if (values.Registered)
                {
                    values.LicenseType = LicenseType.FullVersion;
                }
                return values;
            }
            catch (Exception)
            {
                return LicenseValues.CreateUnregistered();
            }
        }
        public LicenseValues ValidateWithGui()
        {
            return LicenseValues.CreateUnregistered();
        }
        public LicenseValues ShowRegistrationForm()
        {
            throw new NotSupportedException();
        }

        public bool UnRegister(bool silent)
        {
            return serialValidator.IsOnline();
        }

        public LicenseValues ValidateSilent()
        {
            return LicenseValues.CreateUnregistered();
        }

        internal static Func<LicenseValues, string> CreateHashFormatter(CultureInfo culture)
        {
            return (LicenseValues lv) => ComputeHash(culture, lv);
        }

        internal static string ComputeHash(CultureInfo culture, LicenseValues values)
        {
            return Helper.ComputeMd5Base64(string.Format(StringResources.StringTable.wkZluvAhJL(-1223608951 ^ -1223609971), values.Programm, values.Registration.Serial, values.Maintenance.ToString(culture), values.Registration.Machine));
        }

        public LicenseValues Register(UserData userData)
        {
            throw new NotSupportedException();
        }
    }

}
