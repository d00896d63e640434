/*
 * Cleans names for use as file names and handles a few file-system chores. GetNameNormalForm
 * chains three steps in a fixed order. First it strips characters Windows forbids in file or path
 * names and turns spaces into underscores. Then it spells out German umlauts and drops other
 * accent marks. Last it trims separators from both ends. For example, Zürich / Süd becomes
 * Zürich__Süd and then Zuerich__Sued.
 */
using System.Text.RegularExpressions;

namespace QuareTix.MeteoSyn
{
    public class FormatHelper
    {
        public static string GetLegalizedFileName(string illegal)
        {
            var invalidFileNameChars = new string(System.IO.Path.GetInvalidFileNameChars()) + new string(System.IO.Path.GetInvalidPathChars());
            // The invalid characters are escaped and placed in one regex character class, so every
            // occurrence of any of them is removed. Spaces are replaced after removal, so a:b c
            // becomes ab_c.
            var r = new Regex(string.Format("[{0}]", Regex.Escape(invalidFileNameChars)));
            return r.Replace(illegal, string.Empty).Replace(" ", "_");
        }

        public static  string GetNameNormalForm(string name)
        {
            return TrimNames(RemoveDiacritics(GetLegalizedFileName(name)));
        }

        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI. Taking its path and unescaping it turns sequences such
                // as %20 back into spaces.
                var codeBase = new System.UriBuilder(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                return System.IO.Path.GetDirectoryName(System.Uri.UnescapeDataString(codeBase.Path));
            }
        }

        public static void OpenInExplorerAndSelect(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                var selectStr = "/select, ";
                // Explorer is started only for an existing file, and the quoted path keeps names
                // with spaces intact.
                if (System.IO.File.Exists(path))
                {
                    selectStr += string.Format("\"{0}\"", path);
                    System.Diagnostics.Process.Start("explorer.exe", selectStr);
                }
            }
        }

        /// <summary>
        /// read file
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string ReadFile(string path)
        {
            using (var stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            using (var sr = new System.IO.StreamReader(stream))
            {
                var result = sr.ReadToEnd();
                sr.Close();
                return result;
            }
        }


        public static  string RemoveDiacritics(string input)
        {
            input = input.Replace("/", @"_");
            // Umlauts and ß are spelled out before decomposition, because the mark-stripping loop
            // would otherwise reduce ü to a plain u.
            input = input.Replace("ß", @"ss");
            input = input.Replace("ä", @"ae");
            input = input.Replace("Ä", @"Ae");
            input = input.Replace("ö", @"oe");
            input = input.Replace("Ö", @"Oe");

            input = input.Replace("ü", @"ue");
            input = input.Replace("Ü", @"Ue");
            input = input.Replace("’", @"_");
            input = input.Replace("ì", @"i");
            // FormD splits an accented letter into a base letter plus a combining mark, e.g. é
            // into e and an acute mark. The loop drops the marks, and FormC recomposes what
            // remains.
            var normalized = input.Normalize(System.Text.NormalizationForm.FormD);
            var sb = new System.Text.StringBuilder();
            for (var i = 0; i < normalized.Length; i++)
            {
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(normalized[i])
                    != System.Globalization.UnicodeCategory.NonSpacingMark)
                    sb.Append(normalized[i]);
            }
            return (sb.ToString().Normalize(System.Text.NormalizationForm.FormC));
        }

        public static  string TrimNames(string input)
        {
            // Only the ends are trimmed, so inner underscores such as those in Zuerich__Sued stay.
            var charsToTrim = new char[] { ' ', '_', '-', '.', ',' };
            return input.Trim(charsToTrim);
        }
    }
}
