using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace QuareTix.Lm
{
    /// <summary>
    /// What the host program tells the licence manager about itself
    /// </summary>
    [ComVisible(true)]
    public class CpConfiguration
    {
        /// <summary>link of the buy command</summary>
        public static string WebShop { get; set; } = string.Empty;

        /// <summary>link of the trial FAQ command</summary>
        public static string WhyTrial { get; set; } = string.Empty;

        public CpConfiguration(string progName)
        {
            Programm = progName;
            ProgramName = progName;
            LicenseFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), progName);
            LicenseFile = Path.Combine(LicenseFolder, progName + ".lic");
            Culture = CultureInfo.InvariantCulture;
            TrialTime = 30;
        }

        /// <summary>the program key the licence and the serial number name</summary>
        public string Programm { get; set; }

        /// <summary>the name in the title of the dialogs</summary>
        public string ProgramName { get; set; }

        public string LicenseFolder { get; set; }

        public string LicenseFile { get; set; }

        public string RegistrationServer { get; set; } = string.Empty;

        /// <summary>the culture the hash of the licence file is written in</summary>
        public CultureInfo Culture { get; set; }

        /// <summary>true while the licence is checked without dialogs</summary>
        public bool Silent { get; set; }

        /// <summary>days of the trial</summary>
        public int TrialTime { get; set; }

        public Image Logo { get; set; }

        public Icon Icon { get; set; }
    }
}
