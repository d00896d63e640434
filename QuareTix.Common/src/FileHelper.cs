using System;
using System.Diagnostics;
using System.IO;
using System.Drawing;

namespace QuareTix.Common
{
	/// <summary>
	/// Provides helper for file operations.
	/// </summary>
	public static class FileHelper
	{
		/// <summary>
		/// Determines if access is possible for the specified file.
		/// </summary>
		/// <param name="path">The file path.</param>
		/// <param name="timeout">The timeout for the file.</param>
		/// <returns>True if file access is possible, otherwise false.</returns>
		public static bool WaitForFileAccess(string path, TimeSpan timeout)
		{
			DateTime start = DateTime.Now;

			do
			{
				try
				{
					using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read)) { }
					return true;
				}
				catch
				{
					System.Threading.Thread.Sleep(100);
				}
			} while (DateTime.Now - start < timeout);
			return false;
		}

		/// <summary>
		/// Kopiert die angegebene Quelldatei in die Zieldatei, falls die Zieldatei noch nicht
		/// existiert.
		/// </summary>
		/// <param name="source">Der Pfad der Quelldatei mit ihrem Dateinamen.</param>
		/// <param name="target">Der Pfad der Zieldatei mit ihrem Dateinamen.</param>
		public static void CopyIfNotExists(string source, string target)
		{
			string dir = Path.GetDirectoryName(target);
			if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
			if (!File.Exists(target))
			{
				File.Copy(source, target);
			}
		}

		/// <summary>
		/// Kopiert die angegebene Quelldatei in die Zieldatei, falls die Zieldatei noch nicht
		/// existiert oder falls die Quelldatei neuer ist.
		/// </summary>
		/// <param name="source">Der Pfad der Quelldatei mit ihrem Dateinamen.</param>
		/// <param name="target">Der Pfad der Zieldatei mit ihrem Dateinamen.</param>
		public static void CopyIfNewer(string source, string target)
		{
			CopyIfNotExists(source, target);
			if (IsNewer(source, target))
			{
				File.Copy(source, target, true);
			}
		}

		/// <summary>
		/// Bestimmt, ob die angegebene Quelldatei neuer als die Zieldatei ist. Dieser Vergleich
		/// bezieht sich auf das Erstellungsdatum der Datei, nicht auf die Versionsnummer der Datei.
		/// </summary>
		/// <param name="source">Der Pfad der Quelldatei mit ihrem Dateinamen.</param>
		/// <param name="target">Der Pfad der Zieldatei mit ihrem Dateinamen.</param>
		/// <returns>True falls die Quelldatei neuer als die Zieldatei, false falls nicht.</returns>
		public static bool IsNewer(string source, string target)
		{
			return (File.GetLastWriteTime(source) > File.GetLastWriteTime(target));
		}

		/// <summary>
		/// Die Methode prüft, ob die Datei ein gültiges Bild enthält.
		/// </summary>
		/// <param name="fileName">Der Dateiname mit ggf. zugehörigem Pfad.</param>
		/// <returns>True wenn die Datei ein gültiges Bild enthält, ansonsten false.</returns>
		public static bool IsImageValid(string fileName)
		{
			bool isValid = false;

			try
			{
				using (Bitmap bitmap = new Bitmap(fileName))
				{
					isValid = true;
				}
			}
			catch (ArgumentException)
			{
			}
			return isValid;
		}

		/// <summary>
		/// Gibt zu allen Dateien die im angegebenen Verzeichnis vorhanden sind und dem angegebenen
		/// Suchmuster entsprechen die Dateiinformationen zurück.
		/// </summary>
		/// <param name="searchPattern">Das Suchmuster für die Dateinamen.</param>
		/// <param name="folder">Das Verzeichnis mit den Dateien.</param>
		/// <param name="searchOption">Der Parameter der angibt, ob Unterverzeichnisse durchsucht werden sollen.</param>
		/// <returns>
		/// Ein <see cref="IDictionary{TKey,TValue}"/>. Der Schlüssel des Dictionaries ist der Dateinamen, der Wert ist die Dateiversion.
		/// </returns>
		public static System.Collections.Generic.IDictionary<string, string> GetFileInfos(string searchPattern, string folder, SearchOption searchOption)
		{
			System.Collections.Generic.Dictionary<string, string> sourceFiles = new System.Collections.Generic.Dictionary<string, string>();

			foreach (string file in Directory.GetFiles(folder, searchPattern, searchOption))
			{
				sourceFiles[new FileInfo(file).Name] = FileVersionInfo.GetVersionInfo(file).FileVersion;
			}

			return sourceFiles;
		}
	}
}
