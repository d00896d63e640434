/*
 * Reads and writes MeteoSyn settings in an INI file whose path comes from ConfigurationHelper, all
 * under the section named by IniKey. Each access opens a new IniFileHelper, so nothing is cached
 * and every read reflects the file's current contents. The WBV entry holds a directory that falls
 * back to the system temp path. The Map entry holds an integer map provider.
 */
using System;
using System.IO;
using QuareTix.MeteoSyn.Api;

namespace QuareTix.MeteoSyn
{
    public class ConfigObj
    {
        public const string IniKeyMeteo1 = "MeteoSyn";
        public const string IniKeyMeteo2 = "MeteoSyn";

        public string BingKey => "YOUR_BING_MAPS_KEY";

        public string IniKey
        {
            get
            {
                var b = WithInterPolation;
                return IniKeyMeteo1;
            }
        }

        public string MeteoPath { get; set; }

        public bool WithInterPolation { get; set; }

        public string GetWbvPath()
        {
            var ini     = new IniFileHelper(ConfigurationHelper.GetAlsavexConfigPath());
            var tempdir = ini.ReadValue(IniKey, "WBV");

            // If the stored value names no existing directory, the system temp path is returned
            // instead.
            if (!Directory.Exists(tempdir))
            {
                tempdir = Path.GetTempPath();
            }

            return tempdir;
        }

        public void SetWbvPath(string selectedPath)
        {
            var ini = new IniFileHelper(ConfigurationHelper.GetAlsavexConfigPath());
            ini.IniWriteValue(IniKey, "WBV", selectedPath);
        }

        public int MapProvider
        {
            get
            {
                try
                {
                    int mapProvider;
                    // A value that is not an integer, or any exception while reading the file,
                    // yields 0.
                    if (int.TryParse(new IniFileHelper(ConfigurationHelper.GetAlsavexConfigPath()).ReadValue(this.IniKey, "Map"), out mapProvider))
                    {
                        return mapProvider;
                    }
                }
                catch (Exception)
                {}

                return 0;
            }
            set
            {
                new IniFileHelper(ConfigurationHelper.GetAlsavexConfigPath()).IniWriteValue(this.IniKey, "Map", value.ToString());
            }
        }
    }
}
