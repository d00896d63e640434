using System;
using System.Globalization;
using Newtonsoft.Json;
using QuareTix.Lm.Helpers;

// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    /// <summary>
    /// The trial: on the first run a trial record (start, last seen, hash) goes into the secret store;
    /// each check counts the days left and marks an altered record or a clock set back as tampered
    /// </summary>
    internal class TestVersion : ITestVersion
    {
        private readonly ISecretStore _store;
        private readonly CpConfiguration _conf;
        private readonly ITimeService _timeService;

        /// <summary>more days left than any trial has: a start in the future or a trial time out of range</summary>
        private const int MaxTrialDays = 32;

        public TestVersion(ISecretStore store, CpConfiguration conf, ITimeService timeService)
        {
            _store = store;
            _conf = conf;
            _timeService = timeService;
        }

        public LicenseValues Validate()
        {
            var now = _timeService.GetTime();
            if (string.IsNullOrEmpty(_store.ReadSecret(_conf.Programm)))
            {
                Write(new LicenseValues { TimeVersionStart = now, Programm = _conf.Programm }, now);
            }

            LicenseValues lic;
            try
            {
                lic = JsonConvert.DeserializeObject<LicenseValues>(_store.ReadSecret(_conf.Programm) ?? string.Empty);
            }
            catch (Exception)
            {
                lic = null;
            }
            if (lic == null)
            {
                // no record could be stored or read: no trial
                return new LicenseValues { Programm = _conf.Programm, LicenseType = LicenseType.TimeVersion };
            }

            lic.LicenseType = LicenseType.TimeVersion;
            DateTime lastSeen;
            var lastSeenOk = DateTime.TryParse(lic.Info, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastSeen);
            lic.IsTampered = lic.Programm != _conf.Programm || lic.Hash != ComputeHashCode(lic) || !lastSeenOk
                             || lastSeen > now.AddDays(1);
            lic.RemainingDays = (int)(lic.TimeVersionStart.AddDays(_conf.TrialTime) - now).TotalDays;
            if (lic.RemainingDays > MaxTrialDays)
            {
                lic.IsTampered = true;
            }
            if (lic.IsTampered)
            {
                lic.RemainingDays = 0;
            }
            else
            {
                Write(lic, now);
            }
            lic.IsInTrialTime = lic.RemainingDays > 0;
            return lic;
        }

        public bool UnRegister(bool all)
        {
            if (all)
            {
                _store.DeleteSecret(_conf.Programm);
            }
            return true;
        }

        private void Write(LicenseValues lic, DateTime lastSeen)
        {
            var record = new LicenseValues
            {
                Programm = lic.Programm,
                TimeVersionStart = lic.TimeVersionStart,
                Info = lastSeen.ToString(CultureInfo.InvariantCulture)
            };
            record.Hash = ComputeHashCode(record);
            _store.WriteSecret(_conf.Programm, JsonConvert.SerializeObject(record));
        }

        internal static string ComputeHashCode(LicenseValues lic)
        {
            return Helper.ComputeHashCode(string.Format("{0}:{1}:{2}",
                lic.Programm,
                lic.TimeVersionStart.ToString(CultureInfo.InvariantCulture),
                lic.Info));
        }
    }
}
