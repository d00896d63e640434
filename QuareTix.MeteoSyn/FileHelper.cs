namespace QuareTix.MeteoSyn
{
    using System.IO;
    using System.Text;
    using System.Globalization;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System;

    /// <summary>
    /// File helper to remove diacritics.
    /// </summary>
    public class FileHelper
    {
        /// <summary>
        /// Gets the assembly directory.
        /// </summary>
        /// <value>The assembly directory.</value>
        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI, so its path is percent-escaped; unescaping turns "%20"
                // back into spaces before the directory is taken.
                var codeBase = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                var path = Uri.UnescapeDataString(codeBase.Path);
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// Gets the legalized file name.
        /// </summary>
        /// <returns>The legalized file name.</returns>
        /// <param name="illegal">Illegal.</param>
        public static string GetLegalizedFileName(string illegal)
        {
            // Invalid path characters are added to invalid file name characters; a duplicate
            // inside the character class does no harm.
            var invalidChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
            // Regex.Escape keeps characters such as backslash from acting as regex syntax inside
            // the brackets.
            var r = new Regex(string.Format(CultureInfo.CurrentCulture, "[{0}]", Regex.Escape(invalidChars)));

            // Illegal characters are dropped rather than replaced, so "a:b c" becomes "ab_c";
            // spaces become underscores only after that.
            return r.Replace(illegal, string.Empty).Replace(" ", "_");
        }

        /// <summary>
        /// Gets the name normal form.
        /// </summary>
        /// <returns>The name normal form.</returns>
        /// <param name="name">Name.</param>
        public static string GetNameNormalForm(string name)
        {
            // Order matters: trimming last removes any leading or trailing '_' that the earlier
            // steps produced.
            string legalized = GetLegalizedFileName(name);
            string removeDiacritics = RemoveDiacritics(legalized);
            string trimmedName = TrimNames(removeDiacritics);
            return trimmedName;
        }

        /// <summary>
        /// Opens the in explorer and select.
        /// </summary>
        /// <param name="path">Path.</param>
        public static void OpenInExplorerAndSelect(string path)
        {
            // combine the arguments together
            // it doesn't matter if there is a space after ','
            if (!string.IsNullOrEmpty(path))
            {
                // Explorer accepts "/select," with or without a following space.
                var argument = "/select, ";

                // Only an existing file is opened; a missing file or a folder path does nothing
                // and raises no error.
                if (File.Exists(path))
                {
                    argument += string.Format(CultureInfo.CurrentCulture, "\"{0}\"", path);

                    System.Diagnostics.Process.Start("explorer.exe", argument);
                }
            }
        }

        /// <summary>
        /// Reads the file.
        /// </summary>
        /// <returns>The file.</returns>
        /// <param name="path">Path.</param>
        public static string ReadFile(string path)
        {
            using (var s = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader sr = new StreamReader(s))
                {
                    var x = sr.ReadToEnd();

                    // The explicit Close is redundant with the using blocks, but disposing an
                    // already-closed reader is harmless.
                    sr.Close();

                    return x;
                }
            }
        }

        /// <summary>
        /// Removes the diacritics.
        /// </summary>
        /// <returns>The diacritics.</returns>
        /// <param name="input">Input.</param>
        public static string RemoveDiacritics(string input)
        {
            // German umlauts and ß are spelled out before normalization; otherwise the
            // decomposition below would reduce "ä" to "a" instead of "ae".
            input = input.Replace("/", "_");
            input = input.Replace("ß", "ss");
            input = input.Replace("ä", "ae");
            input = input.Replace("Ä", "Ae");
            input = input.Replace("ö", "oe");
            input = input.Replace("Ö", "Oe");
            input = input.Replace("ü", "ue");
            input = input.Replace("Ü", "Ue");
            input = input.Replace("’", "_");
            input = input.Replace("ì", "i");

            // FormD splits letters such as "é" into a base letter plus a combining mark, so
            // dropping NonSpacingMark characters leaves "e".
            string normalizedString = input.Normalize(NormalizationForm.FormD);
            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < normalizedString.Length; i++)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(normalizedString[i]) != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(normalizedString[i]);
                }
            }

            // Recomposing to FormC rejoins any decomposed sequences that are left.
            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// Trims the names.
        /// </summary>
        /// <returns>The names.</returns>
        /// <param name="input">Input.</param>
        public static string TrimNames(string input)
        {
            // Only the ends are trimmed; these characters stay inside the name, so "_a-b." becomes
            // "a-b".
            var charsToRemove = new char[] { ' ', '_', '-', '.', ',' };

            return input.Trim(charsToRemove);
        }
    }
}
