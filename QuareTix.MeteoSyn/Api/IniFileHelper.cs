using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// Reads and writes one INI file ("[Section]" lines, then "Key=Value" lines). Names of sections
    /// and keys are matched without regard to case; the file and its folder are created on the
    /// first write.
    /// </summary>
    public class IniFileHelper
    {
        private readonly string _path;

        public IniFileHelper(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Returns "" when the file, the section or the key is missing.
        /// </summary>
        public string ReadValue(string section, string key)
        {
            return ReadValue(section, key, "");
        }

        public string ReadValue(string section, string key, string defaultValue)
        {
            if (!File.Exists(_path))
                return defaultValue;

            var inSection = false;
            foreach (var line in File.ReadAllLines(_path, Encoding.Default).Select(l => l.Trim()))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = SameName(line.Substring(1, line.Length - 2), section);
                    continue;
                }
                var eq = line.IndexOf('=');
                if (inSection && eq > 0 && SameName(line.Substring(0, eq), key))
                    return line.Substring(eq + 1).Trim();
            }
            return defaultValue;
        }

        public void IniWriteValue(string section, string key, string value)
        {
            var lines = File.Exists(_path) ? File.ReadAllLines(_path, Encoding.Default).ToList() : new List<string>();

            var sectionStart = lines.FindIndex(l => l.Trim().StartsWith("[") && SameName(l.Trim().Trim('[', ']'), section));
            if (sectionStart < 0)
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            else
            {
                var sectionEnd = lines.FindIndex(sectionStart + 1, l => l.Trim().StartsWith("["));
                if (sectionEnd < 0)
                    sectionEnd = lines.Count;
                var keyLine = lines.FindIndex(sectionStart + 1, sectionEnd - sectionStart - 1,
                    l => l.IndexOf('=') > 0 && SameName(l.Substring(0, l.IndexOf('=')), key));
                if (keyLine < 0)
                    lines.Insert(sectionEnd, key + "=" + value);
                else
                    lines[keyLine] = key + "=" + value;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllLines(_path, lines, Encoding.Default);
        }

        private static bool SameName(string a, string b)
        {
            return string.Equals(a.Trim(), b, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return _path;
        }
    }
}
