using System;
using System.Runtime.InteropServices;
using QuareTix.Lm.Models;

namespace QuareTix.Lm
{
    /// <summary>
    /// The state of a licence as the licence manager hands it to the host (stored as JSON in the licence file
    /// and in the trial record)
    /// </summary>
    [ComVisible(true)]
    public class LicenseValues
    {
        public bool Registered { get; set; }
        public bool IsValid { get; set; }
        public bool IsTampered { get; set; }
        public bool ExeUpdadetAfterMaintenance { get; set; }
        public bool UnRegisterable { get; set; }
        public bool IsInTrialTime { get; set; }
        public LicenseType LicenseType { get; set; } = LicenseType.None;
        public string Programm { get; set; } = string.Empty;
        public string Hash { get; set; } = string.Empty;
        public string Info { get; set; } = string.Empty;
        public DateTime Maintenance { get; set; }
        public DateTime TimeVersionStart { get; set; }
        public UserData Registration { get; set; } = new UserData();
        public int RemainingDays { get; set; }
        public LicStatus2 LicStatus2 { get; set; }

        /// <summary>a licence with a serial that the server issued as time version</summary>
        public bool IsTimeVersion()
        {
            return LicenseType == LicenseType.TimeVersion && !string.IsNullOrEmpty(Registration.Serial);
        }

        public bool IsRegionRestricted()
        {
            return SerialNumberExt.IsRegionRestricted(Registration.Serial ?? string.Empty);
        }

        public static LicenseValues CreateUnregistered()
        {
            return new LicenseValues();
        }

        public static LicenseValues EmptyLicense()
        {
            return new LicenseValues();
        }

        public override string ToString()
        {
            return string.Format("Programm={0}; LicenseType={1}; Registered={2}; IsValid={3}; IsInTrialTime={4}; RemainingDays={5}; IsTampered={6}; Serial={7}; Maintenance={8:d}",
                Programm, LicenseType, Registered, IsValid, IsInTrialTime, RemainingDays, IsTampered, Registration.Serial, Maintenance);
        }
    }

    /// <summary>
    /// The user data the registration form knows of the user
    /// </summary>
    [ComVisible(true)]
    public class UserData
    {
        public string Serial { get; set; } = string.Empty;
        public string UserName { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Company { get; set; } = string.Empty;
        public string Machine { get; set; } = string.Empty;
        public string Programm { get; set; } = string.Empty;
    }

    /// <summary>
    /// Values the server writes into <see cref="LicenseValues.Programm"/> to stop a licence
    /// </summary>
    internal static class ProgLic
    {
        internal const string StopUseDate = "StopUseDate";
        internal const string StopHardwareKey = "StopHardwareKey";
    }

    /// <summary>
    /// The answer of the registration server, also the content of an imported licence file
    /// </summary>
    internal class RegistrationResponse
    {
        public DateTime LicenseEndsAt { get; set; }
        public string Hash { get; set; }
        public string Info { get; set; }
        public string Message { get; set; }
        public bool IsContractValid { get; set; }
        public bool UnRegisterable { get; set; }
        public LicStatus2 LicStatus2 { get; set; }
        public LicStatus Status { get; set; }
    }
}
