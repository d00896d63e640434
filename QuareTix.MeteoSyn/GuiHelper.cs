/*
 * Turns typed coordinates into a map point, and reads or writes the program's settings in a shared
 * INI file under the common application data folder. PointLatLngExt parses both numbers with the
 * invariant culture. It yields a point only when GeoPoint accepts the pair. ConfigurationHelper's
 * static members each open a fresh INI reader through GetIniFileHelper, so nothing is cached
 * between calls except CurrentUILanguage, which GetGuiLanguage sets. Instance members write to a
 * console that the constructor first attaches to the parent process, so output appears only after
 * an instance has been created.
 */
using System;
using System.Windows.Forms;
using QuareTix.MeteoSyn.Api;

namespace QuareTix.MeteoSyn
{
    public static class PointLatLngExt
    {
        /// <summary>
        /// Both strings must use a dot as the decimal separator, whatever the user's culture. The
        /// result is None when either value is missing or the pair fails IsValidGeoPoint.
        /// </summary>
        public static Api.Infrastructure.Maybe<GMap.NET.PointLatLng> TryGet(string latStr, string lngStr)
        {
            double lat, lng;
            Api.Infrastructure.Maybe<double> tryLat = double.TryParse(latStr, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out lat) ? Api.Infrastructure.Maybe<double>.Some(lat) : Api.Infrastructure.Maybe<double>.None;
            Api.Infrastructure.Maybe<double> tryLng = double.TryParse(lngStr, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out lng) ? Api.Infrastructure.Maybe<double>.Some(lng) : Api.Infrastructure.Maybe<double>.None;
            if (tryLat.HasValue && tryLng.HasValue)
            {
                if (new GeoPoint{ Lat = tryLat.Value, Lon=tryLng.Value}.IsValidGeoPoint())
                    return Api.Infrastructure.Maybe<GMap.NET.PointLatLng>.Some(new GMap.NET.PointLatLng(tryLat.Value, tryLng.Value));
                else return Api.Infrastructure.Maybe<GMap.NET.PointLatLng>.None;
            }
            return Api.Infrastructure.Maybe<GMap.NET.PointLatLng>.None;
        }
    }

#if OLDER_CONFIGURATION_HELPER // the older copy of Api.ConfigurationHelper, which the callers use
    public class ConfigurationHelper
    {
        /// <summary>
        /// Holds the last culture chosen by GetGuiLanguage and stays null until that method runs.
        /// </summary>
        public static System.Globalization.CultureInfo CurrentUILanguage { get; set; }

       public static string GetFallBackDbPath()
        {
            var execPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            return System.IO.Path.Combine(execPath, @"db\meteosyn5.sdf");
        }

        /// <summary>
        /// Any exception while reading or converting the language code leaves English as the UI
        /// culture. This includes a null code or a culture name that is not known.
        /// </summary>
        public static System.Globalization.CultureInfo GetGuiLanguage()
        {
            try
            {
                var cultureInfo = GetLanguageOption();
                CurrentUILanguage = new System.Globalization.CultureInfo(cultureInfo);
            }
            catch { CurrentUILanguage = new System.Globalization.CultureInfo("en"); }
            return CurrentUILanguage;
        }

       const int ATTACH_PARENT_PROCESS = -1;
        [System.Runtime.InteropServices.DllImportAttribute("kernel32.dll", EntryPoint="AttachConsole")]
        static extern bool AttachConsole(int dwProcessId);

        public ConfigurationHelper()
        {
            // Attaches to the console of the launching process, so WriteMessageToConsole output is
            // visible when the program is started from a command prompt.
            AttachConsole(ATTACH_PARENT_PROCESS);
        }

        /// <summary>
        /// Gets the ini file reader instance.
        /// </summary>
        /// <returns></returns>
        public static Api.IniFileHelper GetIniFileHelper()  { return new Api.IniFileHelper(GetAlsavexConfigPath()); }
        /// <summary>
        /// Reads key lang in section MeteoSyn, with en as the default when the entry is absent.
        /// </summary>
        public static string GetLang()  { return GetIniFileHelper().ReadValue("MeteoSyn", "lang", "en");  }
        public static string GetLanguageOption()
        {
            var lang = GetLang();
                    //meteosyn.exe lang=en '/select,c:/v6/test.mit'
            if (Api.FeatureToggle.IsOn("lang") && System.Environment.CommandLine.IndexOf("lang") >= 0)
            {
                // Takes the seven characters starting at the first occurrence of lang in the raw
                // command line, so lang=en splits into lang and en. Only two-letter codes fit in
                // that width.
                var rawCmdLine = System.Environment.CommandLine.Substring(System.Environment.CommandLine.IndexOf("lang"), 7);
                var overrideLang = rawCmdLine.Split('=');
                // A command-line value is returned at once and skips the trimming and the
                // three-letter mapping below.
                if (overrideLang.Length == 2)
                {
                        lang = overrideLang[1];
                        return lang;
                }
            }
            lang = lang.Trim(); 
            // Three-letter codes from the INI file map to two-letter culture names, e.g. deu
            // becomes de, and both spa and esp become es. A code not in the table becomes null.
            if (lang.Length == 3)
            {
                    var dict = new System.Collections.Generic.Dictionary<string, string>() {
                {"ita", "it"},
                {"deu", "de"},
                { "fra", "fr"},
                {"spa", "es" },
                {"esp", "es" },
                {"eng", "en" },
                {"pol", "pl"},
                {"ces", "cs"},
                {"tur", "tr"} };
                    string converted;
                    dict.TryGetValue(lang, out converted);
                    lang = converted;
            }
            return lang;
        }


        /// <summary>
        /// Fallback Meteo search if VEF-Ini setting is not available.
        /// Tries to guess from the ProgramData folder.
        /// </summary>
        /// <returns></returns>
        public static string GetMeteoPath(string meteoKey)    
        {
            // An empty entry triggers the fallback: a folder named after meteoKey inside the
            // shared vendor folder, used only if it exists. Otherwise the empty string is
            // returned.
            var meteoPath = GetIniFileHelper().ReadValue(meteoKey, "WBV");
            if (meteoPath == String.Empty)
            {
                var guess = System.IO.Path.Combine(GetGardazoPath(),meteoKey);
                if (System.IO.Directory.Exists(guess)) meteoPath = guess;
            }
            return meteoPath;
        }

        public static string GetGardazoPath() { return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"Gardazo DalreRel"); }
        
        public static string GetAlsavexConfigPath() 
        {
            var path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"Gardazo DalreRel\alsavex_config.ini");
            return path;
        }

        public void InstallComInterface(string exepath) {
            var reg = @"C:\WINDOWS\Microsoft.NET\Framework\v2.0.50727\RegAsm.exe"; //on 32 bit
            // The /codebase switch registers the assembly by its file path, and the quotes keep a
            // path with spaces as one argument.
            var args = String.Format("/codebase \"{0}\"",exepath) ;
            var regProcess = new System.Diagnostics.Process()
            {
                StartInfo = { FileName = reg, Arguments = args }
            };
            var success = regProcess.Start();
            // Reports only whether the process started, not whether registration succeeded,
            // because the method does not wait for the process.
            WriteMessageToConsole(success.ToString());
        }

        const string RegPath = @"Software\GardazoDalreRel\MeteoSynModul";

        /// <summary>
        /// Both setters write the same MeteoSyn/DBPath entry in the INI file.
        /// </summary>
        public static void SetDbPath(string dbPath) { GetIniFileHelper().IniWriteValue("MeteoSyn", "DBPath", dbPath); }
        public static void SetDbPath2(string dbPath) { GetIniFileHelper().IniWriteValue("MeteoSyn", "DBPath", dbPath); }

        /// <summary>
        /// Stores the given folder as Path in section Meteo. Any exception while writing yields
        /// false instead of propagating.
        /// </summary>
        public static bool WriteMeteoPath(string guess)
        {
            var reader = GetIniFileHelper();
            try
            {
                reader.IniWriteValue("Meteo","Path", guess);

                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public void TestTheApi()
        {
            WriteMessageToConsole("TestTheApi");
            try
            {
                // CreateSubKey opens the key under the current user and creates it if absent, so a
                // first run reads a null SelectedCountry.
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegPath))
                {
                // The old country is read before it is overwritten. It is then copied to
                // SelectedLocation and printed, while SelectedCountry becomes DEU.
                var SelectedCountry = (string) key.GetValue("SelectedCountry");
                if (SelectedCountry != null) key.SetValue("SelectedLocation", SelectedCountry);
                key.SetValue("SelectedCountry", "DEU");
                WriteMessageToConsole(SelectedCountry);
                }
            }
            catch (Exception ex)
            {
                WriteMessageToConsole(ex.Message);
            }

        }

        public void WriteMessageToConsole(string msg) 
        {
            Console.WriteLine(msg);
        }
    }
#endif
}
