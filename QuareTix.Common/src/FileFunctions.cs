using System.IO;
using System.Security.AccessControl;
using System.Text.RegularExpressions;

namespace QuareTix.Common
{
    /// <summary>
    /// Erweiterte Classe zur Bearbeitung von Dateien und Vereichnissen
    /// </summary>
    public static class FileFunctions
    {
        /// <summary>
        /// Entfernt ungült. Zeichen im String value 
        /// </summary>
        public static string AdjustPath(string input)
        {
            var emptyString = string.Empty;
            // Strips separators as well, so a whole path collapses into one name. Only these
            // characters are removed, not every invalid file-name character.
            return Regex.Replace(input, "[\\\\/:*?\"\\<>|]", emptyString);
        }
        /// <summary>
        /// Ergänzt am Ende eines Strings den Verzeichnistrenner, falls er fehlt
        /// </summary>
        public static string  IncludeSlash(string filename)
        {
            var backslash = Path.DirectorySeparatorChar.ToString();
            // Appends the separator only when it is missing, so calling this twice adds no second
            // separator.
            if (filename.EndsWith(backslash) == false)
                filename = filename + Path.DirectorySeparatorChar;
            return filename;
        }

        /// <summary>
        /// Prüft ob eine Datei im Moment von anderen Programm verwendet wird
        /// </summary>
        public static bool FileInUse (string filename)
        {
            Stream fileStream=null;
            try 
            {
                // An exclusive open fails while any other handle is open. Any exception counts as
                // in use, including a missing file or denied access.
                fileStream = File.Open(filename, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                return false;
            }
            catch (System.Exception){return true;}
            finally
            {
                if (fileStream != null ){fileStream.Dispose();}
            }
        }

        /// <summary>
        /// Prüft ob irgendein anderen Programm auf dem Verzeichnis locks halten
        /// </summary>
        public static bool IsDirLocked(string dir)
        {
            try
            {
                // Only reads the ACL. Any failure, including a missing folder or no rights,
                // reports locked.
                DirectorySecurity directorySecurity = Directory.GetAccessControl(dir);
                return false;
            }
            catch (System.Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Checks whether the file is currently locked by a process
        /// </summary>
        public static bool IsFileLocked(string file)
        {
            FileStream stream = null;
            // check whether the file exists or not
            if (!File.Exists(file)) { return false; }
            var fileInfo = new FileInfo(file);
            
            // try to open file with read/write access
            // if it succeeds then the file should not be locked, otherwise
            // the file is locked
            try
            {
                stream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException) { return true; }
            finally { if (stream != null) stream.Close(); }
            // file is not locked
            return false;
        }

    }
}
