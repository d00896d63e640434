/*
 * Checks the license file for a full version. Validate reads the text through ILicFile,
 * deserializes it to LicenseValues and clears Registered when the Programm value differs from the
 * configuration, when the stored Hash does not match a recomputed one, or when the executable was
 * written too long after Maintenance. ComputeHashCode builds that hash from the license fields and
 * a culture. The writer of a license and this check must use the same culture, because the
 * Maintenance date is formatted with it. The other ICp methods do no checking here.
 */
using System;
using System.Globalization;
using QuareTix.Lm.Helpers;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    internal class FullVersion : IFullVersion, ICp
    {
        private readonly ILicFile _licFile;
        private readonly CpConfiguration _conf;
        private readonly ITimeService _timeService;

        public FullVersion(ILicFile licFile, CpConfiguration conf, ITimeService timeService)
        {
            _licFile = licFile;
            _conf = conf;
            _timeService = timeService;
        }

        public LicenseValues Validate()
        {
            var lic = _licFile.Read();
            try
            {
                var licenseValues = JsonConvert.DeserializeObject<LicenseValues>(lic);
                // A null result gives the empty license; any exception from deserializing or
                // hashing falls to the outer catch, which also returns the empty license.
                if (licenseValues == null)
                {
                    licenseValues = LicenseValues.EmptyLicense();
                }
                else
                {
                    // Registration starts as true and each failed check below clears it, so a
                    // license must pass every check to stay registered.
                    licenseValues.Registered = true;
                    if (licenseValues.Programm != _conf.Programm)
                    {
                        licenseValues.Registered = false;
                        licenseValues.IsTampered = true;
                    }
                    if (ComputeHashCode(_conf.Culture, licenseValues) != licenseValues.Hash)
                    {
                        licenseValues.Registered = false;
                        licenseValues.IsTampered = true;
                    }
                }
                try
                {
                    var exeFileName = Environment.GetCommandLineArgs()[0];
                    var date = _timeService.GetLastWriteTime(exeFileName);
                    // The executable may be written up to 14 days after Maintenance. Written 15
                    // days after, Maintenance plus 14 is earlier than the write time and the
                    // license is rejected. Written exactly 14 days after, the two are equal, the
                    // comparison is false and the license stays registered.
                    if (licenseValues.Registered & (licenseValues.Maintenance.AddDays(14) < date))
                    {
                        licenseValues.Registered = false;
                        licenseValues.ExeUpdadetAfterMaintenance = true;
                    }
                }
                catch (Exception)
                {
                    // ignored, maybe assembly is in memory
                }

                // LicenseType is set only for licenses that passed every check above.
                if (licenseValues.Registered)
                {
                    licenseValues.LicenseType = LicenseType.FullVersion;
                }

                return licenseValues;
            }
            catch (Exception)
            {
                return LicenseValues.EmptyLicense();
            }
        }

        /// <summary>
        /// Returns the empty license without reading the file; ValidateSilent does the same.
        /// </summary>
        public LicenseValues ValidateWithGui()
        {
            return LicenseValues.EmptyLicense();
        }

        /// <summary>
        /// The all flag is not used; the result is only whether the license file was deleted.
        /// </summary>
        public bool UnRegister(bool all)
        {
            return _licFile.Delete();
        }

        public LicenseValues ValidateSilent()
        {
            return LicenseValues.EmptyLicense();
        }

        /// <summary>
        /// Fixes the culture so callers get a one-argument function that hashes LicenseValues.
        /// </summary>
        internal static Func<LicenseValues, string> ComputeHashCodeWithCulture(CultureInfo cu)
        {
            return (lv) => ComputeHashCode(cu, lv);
        }

        internal static string ComputeHashCode(CultureInfo culture, LicenseValues licenseValues)
        {
            // Programm, serial, Maintenance date text and machine are joined with colons in this
            // order, so changing any of them, the order or the culture changes the hash.
            var arg = string.Format("{0}:{1}:{2}:{3}",
                licenseValues.Programm,
                licenseValues.Registration.Serial,
                licenseValues.Maintenance.ToString(culture),
                licenseValues.Registration.Machine
            );

            var computeHashCode = Helper.ComputeHashCode(arg);
            return computeHashCode;
        }
    }
}
