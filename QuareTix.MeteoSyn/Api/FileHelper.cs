/*
 * Provides static file utilities for naming, finding, reading and copying data files. Name cleanup
 * chains three steps. First, invalid characters are stripped and spaces turned into underscores.
 * Then German umlauts are transliterated and other accents dropped, and finally separator
 * characters are trimmed from the ends. File lookup first tries fixed relative guesses from the
 * assembly and base directories, then walks the tree: it searches the start folder, climbs a set
 * number of parents and searches each parent's other subdirectories, always through
 * GetFilesRecursive. Copying runs a pre-checked attempt that never throws, then on failure
 * rewrites the destination's access rules, copies again and finally throws with a diagnostic
 * report.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;

namespace QuareTix.MeteoSyn.Api
{
    public class FileHelper
    {
        public static List<string> GetFiles(string searchPath, string searchPattern)
        {
            DirectoryInfo di = new DirectoryInfo(searchPath);

            List<string> likedFiles = new List<string>();
            try
            {
                foreach (FileInfo fi in di.GetFiles(searchPattern, SearchOption.AllDirectories))
                {
                    likedFiles.Add(fi.FullName);
                }
            }
            catch (Exception)
            {
                // di.GetFiles builds its whole array before the loop starts, so when it throws
                // (missing folder, or an unreadable subfolder anywhere in the tree) the list holds
                // only this marker text and no paths; callers must not treat the single entry as a
                // file.
                likedFiles.Add("Path not Found");
            }

            return likedFiles;
        }

        /// <summary>
        /// Same tree listing as GetFiles; the subtree searches below rely on it and drop its
        /// failure marker through their File.Exists check.
        /// </summary>
        public static List<string> GetFilesRecursive(string searchPath, string searchPattern)
        {
            DirectoryInfo di = new DirectoryInfo(searchPath);

            List<string> likedFiles = new List<string>();
            try
            {
                foreach (FileInfo fi in di.GetFiles(searchPattern, SearchOption.AllDirectories))
                {
                    likedFiles.Add(fi.FullName);
                }
            }
            catch (Exception)
            {
                // A failure anywhere in the tree, even one unreadable subfolder, replaces the
                // whole result with this single resource text, so the entire subtree yields no
                // candidates.
                likedFiles.Add(Properties.Resources.FileHelper_GetFilesRecursive_Path_not_Found);
            }

            return likedFiles;
        }

        public static string GetLegalizedFileName(string illegal)
        {
            // Both invalid-name and invalid-path characters go into one character class;
            // Regex.Escape keeps characters such as the backslash from acting as regex syntax.
            string regexsearch = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
            Regex r = new Regex(String.Format("[{0}]", Regex.Escape(regexsearch)));
            // Removal runs before the space replacement, so the underscores added here survive;
            // example: "May report?.csv" loses the question mark, giving "May report.csv", then
            // becomes "May_report.csv".
            return r.Replace(illegal, string.Empty).Replace(" ", "_");
        }

        public static string GetNameNormalForm(string name)
        {
            // Order matters: legalizing removes slashes and turns spaces into underscores, the
            // umlauts are then spelled out, and trimming comes last so underscores at the ends are
            // cut. Example: " Zürich Öst " becomes "_Zürich_Öst_", then "_Zuerich_Oest_", then
            // "Zuerich_Oest".
            return FileHelper.TrimNames(FileHelper.RemoveDiacritics(FileHelper.GetLegalizedFileName(name)));
        }

        /// <summary>
        /// Opens Explorer with the file selected; null, empty or non-existing paths, and
        /// directories, do nothing and raise no error.
        /// </summary>
        public static void OpenInExplorerAndSelect(string path)
        {
            if (!String.IsNullOrEmpty(path))
            {
                string argument = @"/select, ";
                if (File.Exists(path))
                {
                    // Quoting keeps a path with spaces together as the single argument after
                    // "/select,".
                    argument += string.Format("\"{0}\"", path);
                    Process.Start("explorer.exe", argument);//Not login!
                }
            }
        }

        /// <summary>
        /// Reads the whole file as text; a missing file throws FileNotFoundException to the caller.
        /// StreamReader takes the encoding from a byte-order mark and otherwise reads UTF-8.
        /// </summary>
        public static string ReadFile(string path)
        {
            // With only FileAccess.Read given, FileStream shares the file for reading only, so
            // opening fails with IOException while another process has it open for writing.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (StreamReader sr = new StreamReader(fs))
            {
                string erg = sr.ReadToEnd();
                sr.Close();

                return erg;
            }
        }

        /// <summary>
        /// Slashes and the right single quotation mark become underscores, German letters get their
        /// two-letter spellings, and any remaining combining accents are dropped.
        /// </summary>
        public static string RemoveDiacritics(string input)
        {

            // The umlaut and ß replacements must run before the decomposition below; otherwise "ä"
            // would split into "a" plus a mark and end up as plain "a" instead of "ae".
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

            // FormD splits accented letters into base letter plus combining mark, e.g. "é" becomes
            // "e" followed by U+0301.
            var normalizedString = input.Normalize(NormalizationForm.FormD);
            var stringBuilder = new StringBuilder();

            for (int i = 0; i < normalizedString.Length; i++)
            {
                // Only non-spacing marks are skipped, so letters without a decomposition, such as
                // "ø", pass through unchanged.
                if (CharUnicodeInfo.GetUnicodeCategory(normalizedString[i]) != UnicodeCategory.NonSpacingMark)
                    stringBuilder.Append(normalizedString[i]);
            }

            // Recomposing to FormC joins any base-plus-mark pairs that were not stripped back into
            // single characters.
            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);

        }

        public static string TrimNames(string input)
        {
            // Only leading and trailing runs of these characters go; inner ones stay, so "_a-b_."
            // becomes "a-b".
            char[] chars = new char[] { ' ', '_', '-', '.',',' };

            return input.Trim(chars);
        }

        public static string AssemblyDirectory
        {
            get
            {
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                // UriBuilder.Path is still percent-escaped, so a folder named "My Data" would read
                // "My%20Data" without unescaping.
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// Returns the first matching path, or null when the start directory does not exist or
        /// nothing matches; empty arguments throw ArgumentException. Exact names are compared with
        /// the ignoreCase setting, while wildcard names are matched by the file system. Every
        /// PathMustContain fragment must appear in the file's full path, and no PathMustNotContain
        /// fragment may.
        /// </summary>
        public static string FindFileUpwards(
            string startDirectory,
            string fileName,
            int maxLevelsUp = 3,
            bool ignoreCase = true,
            IEnumerable<string> PathMustContain = null,
            IEnumerable<string> PathMustNotContain = null)
        {
            if (string.IsNullOrWhiteSpace(startDirectory))
                throw new ArgumentException("startDirectory darf nicht leer sein.", nameof(startDirectory));
            if (string.IsNullOrWhiteSpace(fileName))
                throw new ArgumentException("fileName darf nicht leer sein.", nameof(fileName));

            // Falls startDirectory kein existierendes Verzeichnis ist:
            if (!Directory.Exists(startDirectory))
                return null;

            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            // 1) Selbst-Verzeichnis (und Unterverzeichnisse)
            string currentDir = Path.GetFullPath(startDirectory);
            // The start directory's own tree is searched first, so a copy at or below the start
            // always wins over any copy in a neighbouring folder.
            string result = FindInSubtreeUsingExisting(currentDir, fileName, comparison, PathMustContain, PathMustNotContain);
            if (result != null) return result;

            // 2) Hinauf durch die Vorfahren, inkl. ihrer Geschwister + deren Unterverzeichnisse
            for (int level = 1; level <= maxLevelsUp; level++)
            {
                // Example with maxLevelsUp = 3 from C:\a\b\c\d: level 1 searches the other folders
                // in C:\a\b\c, level 2 those in C:\a\b except c, level 3 those in C:\a except b.
                // Files lying directly in a parent folder are not examined, only the trees of its
                // subdirectories. At a drive root GetParent returns null and the walk stops early.
                DirectoryInfo parent = Directory.GetParent(currentDir);
                if (parent == null) break;

                // An access or missing-folder error while listing one parent's folders abandons
                // only the remaining siblings at that level; the walk still climbs.
                try
                {
                    // Geschwister auf diesem Level
                    var siblings = parent.EnumerateDirectories();
                    foreach (var sib in siblings)
                    {
                        // Skipping the folder just come from keeps any subtree from being searched
                        // twice.
                        if (PathsEqual(sib.FullName, currentDir))
                            continue; // current wurde schon geprüft

                        // Geschwister samt Unterverzeichnissen durchsuchen
                        result = FindInSubtreeUsingExisting(sib.FullName, fileName, comparison, PathMustContain, PathMustNotContain);
                        if (result != null) return result;
                    }
                }
                catch (UnauthorizedAccessException) { }
                catch (DirectoryNotFoundException) { }

                // currentDir must advance so the next level skips exactly the folder whose tree
                // this level already covered.
                currentDir = parent.FullName;
            }

            return null;
        }


        /// <summary>
        /// Same walk and filters as FindFileUpwards, but every match is collected, nearest trees
        /// first. Blank arguments or a missing start directory give an empty list instead of an
        /// exception.
        /// </summary>
        public static List<string> FindAllFilesUpwards(
            string startDirectory,
            string fileName,
            int maxLevelsUp = 3,
            bool ignoreCase = true,
            IEnumerable<string> mustContain = null,
            IEnumerable<string> mustNotContain = null)
        {
            var results = new List<string>();

            if (string.IsNullOrWhiteSpace(startDirectory) || string.IsNullOrWhiteSpace(fileName))
                return results; // keine Ausnahmen nach außen tragen

            if (!Directory.Exists(startDirectory))
                return results;

            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            string currentDir = Path.GetFullPath(startDirectory);

            // 1) Selbst-Verzeichnis (und Unterverzeichnisse)
            AddAllMatchesInSubtreeUsingExisting(results, currentDir, fileName, comparison, mustContain, mustNotContain);

            // 2) Hinauf durch die Vorfahren inkl. Geschwister + deren Unterverzeichnisse
            for (int level = 1; level <= maxLevelsUp; level++)
            {
                DirectoryInfo parent = Directory.GetParent(currentDir);
                if (parent == null) break;

                try
                {
                    foreach (var sib in parent.EnumerateDirectories())
                    {
                        if (PathsEqual(sib.FullName, currentDir))
                            continue; // current wurde schon geprüft

                        // Because each level skips the subtree already covered, no path is added
                        // twice.
                        AddAllMatchesInSubtreeUsingExisting(results, sib.FullName, fileName, comparison, mustContain, mustNotContain);
                    }
                }
                catch (UnauthorizedAccessException) { }
                catch (DirectoryNotFoundException) { }

                currentDir = parent.FullName;
            }

            return results;
        }


        // Sucht filename u. a. in "db", "..\Out" und "..\Config" relativ zum Programmverzeichnis
        public static string FindFileInProgramDirs(
        string filename,
        string[] pathMustContain = null,  // mind. einer dieser Fragmente muss im Pfad vorkommen
        string[] pathMustNotContain = null,// keines dieser Fragmente darf vorkommen
        bool requireAllMustContain = false // false: OR-Logik, true: AND-Logik
    )
        {
            // Only a blank filename throws; a file that cannot be found gives string.Empty, not
            // null.
            if (string.IsNullOrWhiteSpace(filename)) throw new ArgumentException(nameof(filename) + " must not be null/empty.", nameof(filename));

            // Null filters become empty arrays so the helpers can enumerate them without null
            // checks.
            pathMustContain = pathMustContain ?? Array.Empty<string>();
            pathMustNotContain = pathMustNotContain ?? Array.Empty<string>();

            // Both starting points are used because they can differ, for example when a host
            // process loads this assembly from another folder.
            string assemblyDir = NormalizeAsDirectory(AssemblyDirectory);
            string baseDir = NormalizeAsDirectory(AppDomain.CurrentDomain.BaseDirectory);
            // One usable root is enough; only when both are missing is there nothing to search
            // from.
            if (assemblyDir == null && baseDir == null)
                throw new Exception("Weder AssemblyDirectory noch BaseDirectory konnten ermittelt werden.");

            // 1) Suchstämme: Assembly- und Base-Verzeichnis (ohne Duplikate)
            var roots = DistinctNonEmpty(assemblyDir, baseDir);

            // 2) Bestmögliche Relativpfade (von wo aus die Datei liegen sollte)
            var bestGuesses = new[]
            {
            Path.Combine("..", "..","db", filename),
            Path.Combine("..", "..", "..", "db",filename),
            Path.Combine("..", "..", "..", "..", "db",filename),
            Path.Combine("..", "..", "..", "..", "..", "db",filename),
            Path.Combine("..", "db",filename),
            Path.Combine("db", filename),                // falls im start dir liegt
            Path.Combine("..", "Config", filename),
            Path.Combine("config", filename),
            
            Path.Combine("Out", filename),                // falls im start dir liegt
            Path.Combine("..", "Out", filename), 
            filename // falls alles direkt im Startverzeichnis liegt
        };

            // 3) Erst schnelle direkte Treffer prüfen
            {
                // Guesses are tried in array order for the assembly root first, then the base
                // root, so the first existing file that passes the folder filters wins. Example:
                // with root C:\app\bin\Debug, "..\..\db\x.json" resolves to C:\app\db\x.json
                // before "db\x.json" below the root is checked.
                string quickHit = LookInBestGuesses(roots, bestGuesses, pathMustContain, pathMustNotContain, requireAllMustContain);
                if (!string.IsNullOrEmpty(quickHit) && File.Exists(quickHit))
                    return quickHit;
            }

            // 4) Robuste Heuristik: ausgehend von beiden Wurzeln aufwärts suchen (FindFileUpwards + Filter)
            if (!string.IsNullOrEmpty(assemblyDir))
            {
                // The fallback walk goes four levels up and always ignores case. Its filters check
                // the full file path and follow requireAllMustContain like the quick guesses above.
                string hit = requireAllMustContain || pathMustContain.Length < 2
                    ? FindFileUpwards(assemblyDir, filename, 4, true, pathMustContain, pathMustNotContain)
                    : FindAllFilesUpwards(assemblyDir, filename, 4, true, null, pathMustNotContain).FirstOrDefault(f => PassesFilters(f, pathMustContain, null, false));
                if (!string.IsNullOrEmpty(hit) && File.Exists(hit)) return hit;
            }
            if (!string.IsNullOrEmpty(baseDir))
            {
                string hit = requireAllMustContain || pathMustContain.Length < 2
                    ? FindFileUpwards(baseDir, filename, 4, true, pathMustContain, pathMustNotContain)
                    : FindAllFilesUpwards(baseDir, filename, 4, true, null, pathMustNotContain).FirstOrDefault(f => PassesFilters(f, pathMustContain, null, false));
                if (!string.IsNullOrEmpty(hit) && File.Exists(hit)) return hit;
            }

            return string.Empty;
        }

        /// <summary>
        /// Turns a path into a full directory path: an existing file's path is reduced to its
        /// folder, relative paths are resolved against the current directory, and blank input gives
        /// null.
        /// </summary>
        private static string NormalizeAsDirectory(string pathOrDir)
        {
            if (string.IsNullOrWhiteSpace(pathOrDir)) return null;
            // Falls versehentlich eine Datei reinkommt: nimm ihren Ordner
            if (File.Exists(pathOrDir)) pathOrDir = Path.GetDirectoryName(pathOrDir);
            if (string.IsNullOrEmpty(pathOrDir)) return null;
            return Path.GetFullPath(pathOrDir);
        }

        /// <summary>
        /// Yields the non-blank arguments in order, dropping later ones equal to an earlier one
        /// ignoring case; the sequence is lazy and is rebuilt on each enumeration.
        /// </summary>
        private static IEnumerable<string> DistinctNonEmpty(params string[] items)
        {
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var i in items)
                if (!string.IsNullOrWhiteSpace(i) && seen.Add(i))
                    yield return i;
        }

        /// <summary>
        /// Returns the first existing root-plus-relative path whose folder passes the filters, or
        /// string.Empty.
        /// </summary>
        private static string LookInBestGuesses(
            IEnumerable<string> roots,
            IEnumerable<string> relativePaths,
            string[] mustContain,
            string[] mustNotContain,
            bool requireAllMustContain)
        {
            foreach (var root in roots)
            {
                // „Wurzel + relativer Pfad“ jeweils prüfen
                foreach (var rel in relativePaths)
                {
                    // GetFullPath collapses the ".." segments, so the filters see the real folder:
                    // "C:\app\bin\..\db" becomes "C:\app\db".
                    var candidate = Path.GetFullPath(Path.Combine(root, rel));
                    if (File.Exists(candidate))
                    {
                        // Filter auf den Ordner der Datei anwenden
                        var dir = Path.GetDirectoryName(candidate) ?? string.Empty;
                        // Only the folder is filtered, so a fragment that appears just in the file
                        // name does not count here.
                        if (PassesFilters(dir, mustContain, mustNotContain, requireAllMustContain))
                            return candidate;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks a folder path against the fragments, always ignoring case; a null folder counts
        /// as containing nothing, and empty fragments are ignored in both lists.
        /// </summary>
        private static bool PassesFilters(string dir, string[] mustContain, string[] mustNotContain, bool requireAllMustContain = true)
        {
            // mind. einer/alle aus mustContain
            if (mustContain != null && mustContain.Length > 0)
            {
                // AND mode: one missing fragment rejects the folder.
                if (requireAllMustContain)
                {
                    foreach (var frag in mustContain)
                        if (!string.IsNullOrEmpty(frag) && (dir?.IndexOf(frag, StringComparison.OrdinalIgnoreCase) ?? -1) < 0)
                            return false;
                }
                else
                {
                    // OR mode: if every fragment is empty none can match, so the candidate is
                    // rejected.
                    bool any = false;
                    foreach (var frag in mustContain)
                        if (!string.IsNullOrEmpty(frag) && (dir?.IndexOf(frag, StringComparison.OrdinalIgnoreCase) ?? -1) >= 0)
                        { any = true; break; }
                    if (!any) return false;
                }
            }

            // keines aus mustNotContain
            if (mustNotContain != null)
            {
                // Any forbidden fragment rejects even after mustContain matched, e.g.
                // mustNotContain "bin" rejects C:\app\bin\db.
                foreach (var frag in mustNotContain)
                    if (!string.IsNullOrEmpty(frag) && (dir?.IndexOf(frag, StringComparison.OrdinalIgnoreCase) ?? -1) >= 0)
                        return false;
            }

            return true;
        }


        // Rekursive Suche ab dem existierenden Wurzelordner über GetFilesRecursive.
        private static string FindInSubtreeUsingExisting(
            string rootDir,
            string fileName,
            StringComparison comparison,
            IEnumerable<string> mustContain,
            IEnumerable<string> mustNotContain)
        {
            // Names containing * or ? go to the file system as the pattern; exact names list every
            // file so the name can be compared under the caller's case rule, which lets
            // case-sensitive requests work.
            bool hasWildcards = fileName.IndexOfAny(new[] { '*', '?' }) >= 0;
            string primaryPattern = hasWildcards ? fileName : "*"; // wenn exakter Name: Vergleich erfolgt unten

            var paths = GetFilesRecursive(rootDir, primaryPattern);

            for (int i = 0; i < paths.Count; i++)
            {
                var file = paths[i];
                // Drops the failure marker from GetFilesRecursive and any file that vanished since
                // the listing.
                if (!File.Exists(file)) continue;

                // exakter Name?
                if (!hasWildcards) // fileName war ohne Wildcards
                {
                    if (!string.Equals(Path.GetFileName(file), fileName, comparison))
                        continue;
                }

                // The first match in listing order wins; that order comes from the file system
                // enumeration.
                if (PathMatchesFilters(file, mustContain, mustNotContain, comparison))
                    return file;
            }

            return null;
        }

        // Sammelt alle Treffer
        private static void AddAllMatchesInSubtreeUsingExisting(
            List<string> sink,
            string rootDir,
            string fileName,
            StringComparison comparison,
            IEnumerable<string> mustContain,
            IEnumerable<string> mustNotContain)
        {
            // Same matching as FindInSubtreeUsingExisting, but every match is appended to sink in
            // listing order; sink is never cleared here.
            bool hasWildcards = fileName.IndexOfAny(new[] { '*', '?' }) >= 0;
            string primaryPattern = hasWildcards ? fileName : "*";

            var paths = GetFilesRecursive(rootDir, primaryPattern);


            for (int i = 0; i < paths.Count; i++)
            {
                var file = paths[i];

                if (!File.Exists(file)) continue;

                if (!hasWildcards && !string.Equals(Path.GetFileName(file), fileName, comparison))
                    continue;

                if (PathMatchesFilters(file, mustContain, mustNotContain, comparison))
                    sink.Add(file);
            }
        }

        /// <summary>
        /// Fragments are applied to the whole file path, file name included, with the caller's
        /// comparison; every non-empty mustContain fragment must occur, and null lists pass.
        /// </summary>
        private static bool PathMatchesFilters(string filePath, IEnumerable<string> mustContain, IEnumerable<string> mustNotContain, StringComparison comparison)
        {
            if (mustContain != null)
            {
                foreach (var frag in mustContain)
                    if (!string.IsNullOrEmpty(frag) && filePath.IndexOf(frag, comparison) < 0)
                        return false;
            }

            if (mustNotContain != null)
            {
                foreach (var frag in mustNotContain)
                    if (!string.IsNullOrEmpty(frag) && filePath.IndexOf(frag, comparison) >= 0)
                        return false;
            }

            return true;
        }

        private static bool PathsEqual(string a, string b)
        {
            // Full paths are compared ignoring case and trailing separators, so "C:\a\" and "c:\A"
            // are equal.
            return string.Equals(
                Path.GetFullPath(a).TrimEnd(Path.DirectorySeparatorChar),
                Path.GetFullPath(b).TrimEnd(Path.DirectorySeparatorChar),
                StringComparison.OrdinalIgnoreCase);
        }




        // ----------- ACL / UAC-File-Copy ANFANG ---------------------------
        // Kopiert robust eine Datei nach db (oder sonstwohin) mit Berechtigungs-Auto-Fix.
        public static void TryCopyWithAutoFix(string sourcefile, string destination, bool overwrite = false)
        {
            string error=null;

            // The first attempt uses the caller's overwrite flag and never throws. If it fails,
            // TryFixFileAcl already copies once and may throw on its own. When the caller asked
            // not to overwrite and the destination exists, it throws at once instead; otherwise
            // the retry passes overwrite true.
            if (!TryCopy(sourcefile, destination, overwrite, out error))
            {
                if (!overwrite && File.Exists(destination))
                    throw new Exception("Cannot copy "+ sourcefile+ " to "+ destination+" : "+ error+".");
                // 1) Falls ein DENY-Eintrag die Dateirechte blockiert -> reparieren
                TryFixFileAcl(destination, sourcefile, overwrite: true);

                // 2) Erneut kopieren (ggf. jetzt erfolgreich)
                if (!TryCopy(sourcefile, destination, overwrite: true, out error))
                {
                    // Reached only when the retry also fails; the last TryCopy message and the
                    // report from AccessDiagnostics for the destination go into the exception
                    // text.
                    var r = AccessDiagnostics.AccessDiagnostic(destination);
                    throw new Exception("Cannot copy "+ sourcefile+ " to "+ destination+" : "+ error+". " + r.ToLogString());
                }
            }
        }

        /// <summary>
        /// Rewrites the destination's access rules when the file exists and then copies; exceptions
        /// other than UnauthorizedAccessException, and any exception in the fallback, reach the
        /// caller.
        /// </summary>
        private static void TryFixFileAcl(string dest, string source, bool overwrite)
        {
            // NTFS-Versuch
            try
            {
                if (File.Exists(dest))
                {
                    // If reading or writing the rules is refused with UnauthorizedAccessException,
                    // the fallback below runs instead.
                    var fsec = File.GetAccessControl(dest);

                    // false = Vererbung nicht blockieren
                    fsec.SetAccessRuleProtection(false, false);

                    // Bestehende DENY-Regeln für Principals gezielt entfernen, die uns blockieren
                    var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                    foreach (FileSystemAccessRule r in fsec.GetAccessRules(true, true, typeof(SecurityIdentifier)))
                    {
                        // FullControl includes every standard file right bit, so this test matches
                        // any deny rule carrying any right, for example a deny of WriteData alone.
                        if (r.AccessControlType == AccessControlType.Deny &&
                            IsIdentityMatch(principal, r.IdentityReference as SecurityIdentifier) &&
                            (r.FileSystemRights & FileSystemRights.FullControl) != 0)
                        {
                            fsec.RemoveAccessRule(r);
                        }
                    }

                    // Eigene SID (nicht Administrators pauschal) mit Schreibrechten
                    var me = WindowsIdentity.GetCurrent().User;
                    if (me != null)
                    {
                        // The added allow rule covers data, attribute and delete rights for the
                        // current user's own SID, but not ChangePermissions or TakeOwnership.
                        fsec.AddAccessRule(new FileSystemAccessRule(
                            me,
                            FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData
                            | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes
                            | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes
                            | FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.Synchronize,
                            AccessControlType.Allow));
                    }

                    // Nothing changes on disk before this call; the edits above only modify the
                    // in-memory security object.
                    File.SetAccessControl(dest, fsec);
                }

                // normaler Copy – Copy selbst bleibt auch hier evtl. UAC-pflichtig
                File.Copy(source, dest, overwrite);
            }
            catch (UnauthorizedAccessException)
            {
                // 3) Fallback: Ziel ggf. löschen und neu kopieren
                if (overwrite && File.Exists(dest))
                    File.Delete(dest); // achtung: wenn gesperrt in Use -> IOException
                // When overwrite is true an existing destination is deleted first, then the copy
                // runs without overwrite; a locked destination makes the delete throw IOException
                // to the caller.
                File.Copy(source, dest, false);
            }
        }

        /// <summary>
        /// Copies source to dest and reports every failure as false with a message in error instead
        /// of throwing. Checks run in order: arguments and existence, permissions read from the
        /// access lists, the read-only flag, a write probe on an existing destination, then the
        /// copy.
        /// </summary>
        public static bool TryCopy(string source, string dest, bool overwrite, out string error)
        {
            error = null;

            try
            {
                // Vorchecks
                if (string.IsNullOrWhiteSpace(source)) return Fail("Quellpfad ist leer.", out error);
                if (string.IsNullOrWhiteSpace(dest)) return Fail("Zielpfad ist leer.", out error);

                if (!File.Exists(source)) return Fail($"Quelle nicht gefunden: {source}", out error);
                // A destination naming an existing folder is rejected here, because File.Copy
                // would fail on it.
                if (Directory.Exists(dest)) return Fail($"Ziel ist ein Ordner, keine Datei: {dest}", out error);

                // For a bare name like "x.db" GetDirectoryName returns an empty string and the
                // copy is refused, so the destination needs at least one folder part.
                var destDir = Path.GetDirectoryName(dest);
                if (string.IsNullOrEmpty(destDir))
                    return Fail("Zielordner konnte nicht ermittelt werden.", out error);

                if (!Directory.Exists(destDir))
                    return Fail($"Zielordner existiert nicht: {destDir}", out error);

                // ACL-Basischeck: Lese-/Schreibrecht vorab prüfen (nicht bindend, aber hilfreich)
                if (!HasReadAccessToFile(source))
                    return Fail($"Kein Leserecht für Quelle: {source}", out error);

                // These checks only read access lists; a false result stops the copy even where
                // the real operation might succeed.
                if (!HasWriteAccessToDirectory(destDir))
                    return Fail($"Kein Schreibrecht für Zielordner: {destDir}", out error);

                // Falls Datei ReadOnly ist: vorübergehend normalisieren
                bool restoreReadOnly = false;
                // The original attributes are kept so the read-only flag can be put back after a
                // successful copy.
                FileAttributes originalAttrs = 0;

                if (File.Exists(dest))
                {
                    originalAttrs = File.GetAttributes(dest);
                    if ((originalAttrs & FileAttributes.ReadOnly) != 0)
                    {
                        // A read-only destination with overwrite false fails here with its own
                        // message instead of the generic copy error.
                        if (!overwrite)
                            return Fail($"Zieldatei ist schreibgeschützt (ReadOnly) und overwrite=false: {dest}", out error);

                        // ReadOnly entfernen (temporär)
                        File.SetAttributes(dest, originalAttrs & ~FileAttributes.ReadOnly);
                        restoreReadOnly = true;
                    }
                }

                // Sanity: Versuch, auf Ziel zu locken/schreiben (ACL-/Lock-Schutz)
                if (File.Exists(dest))
                {
                    // Opening with FileMode.Open and write access leaves the contents untouched;
                    // it only proves the file is writable and not locked against write sharing.
                    try
                    {
                        using (var fs = new FileStream(dest, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                        {
                            // nur Test
                        }
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        if (restoreReadOnly) File.SetAttributes(dest, originalAttrs);
                        return Fail($"Kein Schreibzugriff auf Ziel (ACL/UAC?): {dest} ({ex.Message})", out error);
                    }
                    catch (IOException ex)
                    {
                        if (restoreReadOnly) File.SetAttributes(dest, originalAttrs);
                        return Fail($"Ziel scheinbar gesperrt oder nicht schreibbar: {dest} ({ex.Message})", out error);
                    }
                }

                // Kopieren
                try
                {
                    File.Copy(source, dest, overwrite);
                }
                catch
                {
                    if (restoreReadOnly) File.SetAttributes(dest, originalAttrs);
                    throw;
                }

                // ReadOnly-Status zurückspielen
                if (restoreReadOnly)
                    File.SetAttributes(dest, originalAttrs);

                // Reached only after the copy and attribute restore succeeded. An existing
                // writable destination with overwrite false passes every check above, so File.Copy
                // throws IOException and the IO branch below reports it.
                return true;
            }
            catch (UnauthorizedAccessException ex)
            {
                return Fail($"Zugriff verweigert (Quelle/Ziel/Ordnerrechte/ReadOnly/UAC): {ex.Message}", out error);
            }
            catch (DirectoryNotFoundException ex)
            {
                return Fail($"Ordner nicht gefunden: {ex.Message}", out error);
            }
            catch (PathTooLongException ex)
            {
                return Fail($"Pfad zu lang: {ex.Message}", out error);
            }
            catch (SecurityException ex)
            {
                return Fail($"Sicherheitsausnahme (Richtlinien/AV/UAC): {ex.Message}", out error);
            }
            catch (IOException ex)
            {
                // z. B. "being used by another process"
                return Fail($"IO-Fehler (gesperrt? Platz?): {ex.Message}", out error);
            }
            catch (Exception ex)
            {
                // The catch-all keeps the no-throw promise for anything not listed above.
                return Fail($"Unerwarteter Fehler: {ex.Message}", out error);
            }
        }

        /// <summary>
        /// Sets the out message and returns false, so each failure above fits into one return
        /// statement.
        /// </summary>
        private static bool Fail(string msg, out string error)
        {
            error = msg;
            return false;
        }

        // --------------------------
        // Kleine Rechts-Helfer
        // --------------------------

        // Ermittelt, ob der aktuelle Benutzer irgendwo in der ACL Schreibrechte hat.
        // ACHTUNG: UAC-Virtualization nicht berücksichtigt.
        private static bool HasWriteAccessToDirectory(string directoryPath)
        {
            // Explicit and inherited rules are both read, but only those whose SID is in the
            // current user's token count. If the access list cannot be read for any reason, a real
            // file creation decides instead.
            try
            {
                var dirInfo = Directory.GetAccessControl(directoryPath);
                var rules = dirInfo.GetAccessRules(true, true, typeof(SecurityIdentifier)).Cast<FileSystemAccessRule>().ToList();

                // Windows-Identität + Mitgliedschaften (SIDs) prüfen:
                var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                bool hasWrite = false;
                bool denyWrite = false;

                foreach (var rule in rules)
                {
                    if (!IsIdentityMatch(principal, rule.IdentityReference as SecurityIdentifier))
                        continue;

                    var rights = rule.FileSystemRights;
                    // HasFlag needs every bit of the tested value, so Write, Modify and
                    // FullControl only match rules holding all their bits, while a rule with
                    // WriteData alone matches through the first test.
                    if ((rights.HasFlag(FileSystemRights.WriteData) ||
                         rights.HasFlag(FileSystemRights.Write) ||
                         rights.HasFlag(FileSystemRights.Modify) ||
                         rights.HasFlag(FileSystemRights.FullControl)))
                    {
                        if (rule.AccessControlType == AccessControlType.Deny)
                            denyWrite = true;
                        else
                            hasWrite = true;
                    }
                }

                // A matching deny wins over every allow regardless of rule order; with no matching
                // rule at all the result is false.
                if (denyWrite) return false;  // explizit verboten über irgendeine Regel
                return hasWrite;              // irgendwo erlaubt
            }
            catch
            {
                // Wenn ACL-Lesen scheitert, testen wir über einen temporären File-Create.
                return CanCreateTempFile(directoryPath);
            }
        }

        /// <summary>
        /// Same evaluation as HasWriteAccessToDirectory, applied to read rights on a file; a
        /// failure to read its access list falls back to actually opening it.
        /// </summary>
        private static bool HasReadAccessToFile(string filePath)
        {
            try
            {
                var fileInfo = File.GetAccessControl(filePath);
                var rules = fileInfo.GetAccessRules(true, true, typeof(SecurityIdentifier)).Cast<FileSystemAccessRule>().ToList();

                var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                bool hasRead = false, denyRead = false;

                foreach (var rule in rules)
                {
                    if (!IsIdentityMatch(principal, rule.IdentityReference as SecurityIdentifier))
                        continue;

                    var rights = rule.FileSystemRights;
                    if ((rights.HasFlag(FileSystemRights.ReadData) ||
                         rights.HasFlag(FileSystemRights.Read) ||
                         rights.HasFlag(FileSystemRights.Modify) ||
                         rights.HasFlag(FileSystemRights.FullControl)))
                    {
                        if (rule.AccessControlType == AccessControlType.Deny)
                            denyRead = true;
                        else
                            hasRead = true;
                    }
                }

                if (denyRead) return false;
                return hasRead;
            }
            catch
            {
                // Fallback: simples Öffnen zum Lesen
                try
                {
                    // FileShare.ReadWrite lets the probe succeed even while another process has
                    // the file open for writing.
                    using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        // Mit Gruppenmitgliedschaften matchen (SID in Token-Gruppen)
        private static bool IsIdentityMatch(WindowsPrincipal principal, SecurityIdentifier sid)
        {
            // A null SID never matches, and an exception from IsInRole also counts as no match.
            if (sid == null) return false;
            try
            {
                // Enthält der Benutzertoken genau diese SID? (deckt Groups ab)
                return principal.IsInRole(sid);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Proves write access by creating a uniquely named file and deleting it again; any
        /// failure, including a failed delete that leaves the file behind, gives false.
        /// </summary>
        private static bool CanCreateTempFile(string directoryPath)
        {
            try
            {
                // A fresh GUID name in "N" form together with CreateNew means an existing file is
                // never opened or overwritten.
                var tmp = Path.Combine(directoryPath, Guid.NewGuid().ToString("N") + ".tmp");
                using (var fs = new FileStream(tmp, FileMode.CreateNew, FileAccess.Write, FileShare.ReadWrite))
                {
                    // ok
                }
                File.Delete(tmp);
                return true;
            }
            catch
            {
                return false;
            }
        }

        // ----------- ACL / UAC-File-Copy ENDE ---------------------------
    }
}
