using System;
using System.IO;
using System.Windows.Forms;
using QuareTix.Lm;

namespace LicenseManagerExample
{
    /// <summary>
    /// Does a host program's part: creates the licence manager with its configuration, checks the licence
    /// with the dialog, opens the registration form and prints the licence values after each step.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LicenseManagerExample");
            var configuration = new CpConfiguration("MS5")
            {
                ProgramName = "MeteoSyn",
                LicenseFolder = folder,
                LicenseFile = Path.Combine(folder, "MS5.lic"),
                RegistrationServer = "http://127.0.0.1/"
            };
            using (var licenseManager = new LicenseManager(configuration))
            {
                Console.WriteLine("ValidateWithGui:      " + licenseManager.ValidateWithGui());
                Console.WriteLine("ShowRegistrationForm: " + licenseManager.ShowRegistrationForm());
            }
        }
    }
}
