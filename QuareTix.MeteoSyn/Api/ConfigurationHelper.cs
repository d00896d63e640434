/*
 * Reads and writes program settings in the ini file named by ConfigObj.AlsavexConfigFile: the
 * database path, the interface language, the folder for user climate files and the Meteo path. The
 * helpers build on each other. GetGuiLanguage calls GetLanguageOption, which starts from GetLang.
 * GetNewIndicatorFilePath derives its folder from GetDbPath. Each call opens the ini file anew, so
 * nothing is cached between calls. Constructing an instance only attaches the process to its
 * parent's console.
 */
using QuareTix.MeteoSyn.Api.Properties;
using MN9.BravoMex;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace QuareTix.MeteoSyn.Api
{
    public class ConfigurationHelper
    {
        /// <summary>
        /// The value -1 tells the Windows AttachConsole call to use the console of the parent
        /// process.
        /// </summary>
        private const int ATTACH_PARENT_PROCESS = -1;

        /// <summary>
        /// Attaches to the parent's console so that console output can appear in the window that
        /// started the program. The return value is ignored, so a process started without a console
        /// goes on without one.
        /// </summary>
        public ConfigurationHelper()
        {
            AttachConsole(ATTACH_PARENT_PROCESS);
        }

        [DllImport("kernel32.dll")]
        static extern bool AttachConsole(int dwProcessId);

        private const string RegPath = @"Software\GardazoEnergieSoftware\MeteoSynModul";
        public static string GetDbPath()
        {
            var configFile = ConfigObj.AlsavexConfigFile;
            var config = new IniFileHelper(configFile);
            // Falls back to "MeteoSyn" when the dbPath key is missing.
            var path =  config.ReadValue("MeteoSyn", "dbPath", "MeteoSyn");
            // Lowercases the whole path before swapping the file name, so the match ignores case.
            // For example "C:\Data\MeteoSyn.sdf" becomes "c:\data\meteosyn5.sdf", and the default
            // "MeteoSyn" comes back as "meteosyn".
            return path.ToLower().Replace("meteosyn.sdf", "meteosyn5.sdf"); ;
        }

        public static string GetFallBackDbPath()
        {
            // Uses the folder of the executing assembly rather than the working directory.
            var currentDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(currentDir, @"config\meteosyn5.sdf");
        }

        public static string GetLang()
        {
            var configFile = ConfigObj.AlsavexConfigFile;
            var config = new IniFileHelper(configFile);
            return config.ReadValue("MeteoSyn", "lang", "en");
        }

        public static string GetLanguageOption()
        {
            var lang = GetLang();
            // The command line override applies only when the "lang" feature toggle is on and
            // "lang" appears anywhere on the command line.
            if (FeatureToggle.IsOn("lang") && Environment.CommandLine.IndexOf("lang") >= 0)
            {
                // Takes 7 characters starting at "lang" on the command line, e.g. "lang=de" gives
                // "de". It throws if fewer than 7 characters follow it.
                var parts = Environment.CommandLine.Substring(Environment.CommandLine.IndexOf("lang"), "lang".Length + 3).Split('=');
                // A value taken from the command line is returned as is, without the trimming and
                // three-letter mapping below.
                if (parts.Length == 2)
                {
                    lang = parts[1];
                    return lang;
                }
            }
            lang = lang.Trim();
            if (lang.Length == 3)
            {
                var dll = new Dictionary<string, string>
                {
                    { "ita", "it" },
                    { "deu", "de" },
                    { "fra", "fr" },
                    { "spa", "es" },
                    { "esp", "es" },
                    { "eng", "en" },
                    { "pol", "pl" },
                    { "ces", "cs" },
                    { "tur", "tr" }
                };
                // An unknown three-letter code such as "ger" leaves result null. GetGuiLanguage
                // then falls back to "en". Codes of any other length, such as "de", pass through
                // unchanged.
                dll.TryGetValue(lang, out var result);
                lang = result;
            }
            return lang;
        }

        public static CultureInfo CurrentUILanguage { get; set; }

        public static CultureInfo GetGuiLanguage()
        {
            // Any failure, including a null or unknown culture name, yields English. The chosen
            // culture is also kept in CurrentUILanguage.
            try
            {
                var cultureString = GetLanguageOption();
                CurrentUILanguage = new CultureInfo(cultureString);
            }
            catch
            {
                CurrentUILanguage = new CultureInfo("en");
            }

            return CurrentUILanguage;
        }

        public static string GetNewIndicatorFilePath()
        {
            // The indicator file sits beside the database. For example "c:\data\meteosyn5.sdf"
            // gives "c:\data\_new". A bare file name like the default "meteosyn" has an empty
            // directory, which gives the relative path "_new".
            var path = ConfigurationHelper.GetDbPath();
            var dir = Path.GetDirectoryName(path);
            return Path.Combine(dir, "_new");
        }

        /// <summary>
        /// The folder for the user's own climate files: "_userfiles" in the WBV folder that the
        /// WBV key of the given ini section names, else in the program's WBV folder. Gives "" when
        /// that WBV folder does not exist (no climate data installed).
        /// </summary>
        public static string GetMeteoUserPath(string iniKey)
        {
            var config = new IniFileHelper(ConfigObj.AlsavexConfigFile);
            var wbvPath = config.ReadValue(iniKey, "WBV");
            if (string.IsNullOrEmpty(wbvPath))
            {
                wbvPath = ConfigObj.WbvPath;
            }
            return Directory.Exists(wbvPath) ? Path.Combine(wbvPath, "_userfiles") : string.Empty;
        }

        public static bool WriteMeteoPath(string guess)
        {
            var configFile = ConfigObj.AlsavexConfigFile;
            var config = new IniFileHelper(configFile);
            // Any exception from the write is swallowed and reported only as false.
            try
            {
                config.IniWriteValue("Meteo", "Path", guess);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

    }
}
