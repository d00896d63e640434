/*
 * Keeps a trial license in storage under the program name: the first validation writes an entry
 * holding the start time and a hash, and later ones read it back, check the hash and count the
 * remaining days. A stored timestamp guards against the clock being set back. IsClockTampered also
 * writes the current time, so each validation refreshes that stamp.
 */
using System;
using System.Globalization;
using QuareTix.Lm;
using QuareTix.Lm.Helpers;
using QuareTix.Lm.Properties;
using JZ7GM4KHrc6yAviqxh2;
using Newtonsoft.Json;
using Storage;
using StringResources;

namespace Licensing.Trial
{
	internal class TrialLicenseProvider : LicenseProviderBase, ILicenseProvider
	{
		private readonly CpConfiguration configuration;
		private readonly ITimeService timeService;
		private readonly string demoModeMessage;
		private readonly IStorage storage;

		public TrialLicenseProvider(IStorage registrationService, CpConfiguration cpConfiguration, ITimeService timeService)
		{
			demoModeMessage = Resources.das_Programm_started_im_Demomode;
			configuration = cpConfiguration;
			this.timeService = timeService;
			storage = registrationService;
		}

		/// <summary>
		/// EnsureTrialEntry must run first so GetLmFromRegistry finds an entry. With TrialTime 30
		/// and a start 10.5 days ago, 19.5 truncates to 19 days; a tampered clock leaves the stored
		/// count. More than 32 days, e.g. from a start time in the future, is treated as tampering.
		/// </summary>
		public LicenseValues ValidateSilent()
		{
			EnsureTrialEntry();
			LicenseValues licenseValues = GetLmFromRegistry();
			licenseValues.IsTampered = IsClockTampered();
			if (!licenseValues.IsTampered)
			{
				licenseValues.RemainingDays = (int)(licenseValues.TimeVersionStart.AddDays(configuration.TrialTime) - timeService.GetTime()).TotalDays;
			}
			if (licenseValues.RemainingDays > 32)
			{
				licenseValues.RemainingDays = 0;
				licenseValues.IsTampered = true;
			}
			licenseValues.IsInTrialTime = licenseValues.RemainingDays > 0;
			return licenseValues;
		}

		public LicenseValues Validate()
		{
			return ValidateSilent();
		}

		/// <summary>
		/// Storage is touched only when showMessage is true; the result is true either way.
		/// </summary>
		public bool UnRegister(bool showMessage)
		{
			if (showMessage)
			{
				storage.WriteValue(configuration.Programm);
			}
			return true;
		}

		/// <summary>
		/// A stamp more than a day ahead of now means tampering and is left unchanged; a stamp on
		/// day 10 with the clock at day 8 trips this, while day 9.5 does not. An unparsable stamp
		/// stays default(DateTime) and never trips it.
		/// </summary>
		internal bool IsClockTampered()
		{
			DateTime result = default(DateTime);
			if (storage.Exists(StringTable.wkZluvAhJL(-391756208 ^ -391753738)))
			{
				DateTime.TryParse(storage.ReadValue(StringTable.wkZluvAhJL(1838334463 << 6 ^ 1689286246)), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out result);
				if (result > timeService.GetTime().AddDays(1.0))
				{
					return true;
				}
			}
			DateTime time = timeService.GetTime();
			storage.WritePair(StringTable.wkZluvAhJL(-90412121 ^ -90414591), time.ToString(CultureInfo.InvariantCulture));
			return false;
		}

		private LicenseValues GetLmFromRegistry()
		{
			LicenseValues licenseValues = JsonConvert.DeserializeObject<LicenseValues>(storage.ReadValue(configuration.Programm));
			string input = ComputeLicenseHash(licenseValues);
			// IsValid is true only when the stored hash matches one recomputed from the program
			// name and start time, so editing the start time alone makes it false.
			licenseValues.IsValid = licenseValues.Hash.Equals(input);
			return licenseValues;
		}

		private void EnsureTrialEntry()
		{
			if (!storage.Exists(configuration.Programm))
			{
				LicenseValues licenseValues = new LicenseValues
				{
					TimeVersionStart = timeService.GetTime(),
					LicenseType = LicenseType.TimeVersion,
					Programm = configuration.Programm
				};
				licenseValues.Hash = ComputeLicenseHash(licenseValues);
				string value = licenseValues.ToString();
				storage.WritePair(licenseValues.Programm, value);
			}
		}

		/// <summary>
		/// Only the program name and the invariant-culture start time feed the hash, as the MD5
		/// digest in Base64.
		/// </summary>
		internal static string ComputeLicenseHash(LicenseValues lmValues)
		{
			return Helper.ComputeMd5Base64(string.Format(StringTable.wkZluvAhJL(-636435725 ^ -636433591), lmValues.Programm, lmValues.TimeVersionStart.ToString(CultureInfo.InvariantCulture)));
		}
	}
}
