/*
 * Runs an external program and exchanges data with it through an INI-style profile file in the
 * common application data folder, which it reads and writes with the Win32 private-profile
 * functions. The constructor resolves that file's path and writes the current UI language into it.
 * GetSelectedLocation reads the program's path from the file, starts it with the accumulated
 * parameters and waits for it to exit, then reads back a location. On failure it returns null and
 * sets LastErrorMessage. ConfigureWithInterpolation affects only runs started after it is called.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

using QuareTix.Common.Properties;

namespace QuareTix.Common.Configuration
{
	public class MeteoSynWrapper
	{
		readonly string _path;

		/// <summary>
		/// Command-line arguments. They start empty, and each ConfigureWithInterpolation call
		/// formats the previous value into the new one.
		/// </summary>
		string _parameters;

		/// <summary>
		/// Fallback location, returned when the profile's flag value does not match.
		/// </summary>
		readonly string _old;

		public MeteoSynWrapper(string oldWbv)
		{
			_old = oldWbv;
			_path = GetAlsavexConfigPath();
			_parameters = string.Empty;

			UseCurrentLanguage();
		}

		public string LastErrorMessage { get; set; }

		[DllImport("kernel32")]
		private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

		[DllImport("kernel32")]
		private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

		private string GetAlsavexConfigPath()
		{
			var commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			return Path.Combine(commonAppData, Resources2.StringTable.GetString(3298));
		}

		private void WriteValue(string section, string key, string value)
		{
			WritePrivateProfileString(section, key, value, _path);
		}

		private String ReadValue(string section, string Key)
		{
			var retVal = new StringBuilder(255);
			// A missing key yields the empty default, and values longer than the 254 characters
			// the buffer holds are truncated.
			var i = GetPrivateProfileString(section, Key, string.Empty, retVal, 255, _path);
			return retVal.ToString();
		}

		public String GetVersionInfo()
		{
			var exePath = this.ReadValue(Resources2.StringTable.GetString(3380), Resources2.StringTable.GetString(3410));
			
			try
			{
				// Any exception, such as an empty or missing path, gives an empty string.
				return FileVersionInfo.GetVersionInfo(exePath).ProductVersion;
			}
			catch
			{
				return string.Empty;
			}
		}

		public string GetSelectedLocation()
		{
			if (string.Empty == _path)
			{
				LastErrorMessage = Resources.RS_BitteInstallierenSieDieKlimadaten;
				return null;
			}

			var exePath = this.ReadValue(Resources2.StringTable.GetString(3428), Resources2.StringTable.GetString(3458));

			if (string.Empty == exePath)
			{
				LastErrorMessage = Resources.RS_BitteInstallierenSieDasMeteoSynModul;
				return null;
			}

			var processStartInfo = GetProcessStartInfo(exePath);

			if (!File.Exists(processStartInfo.FileName))
			{
				LastErrorMessage = Resources.RS_BitteInstallierenSieDasMeteoSynModul;
				return null;
			}

			// Blocks until the external program exits, so its profile writes are complete before
			// the location is read back.
			using (var process = Process.Start(processStartInfo))
			{
				process.WaitForExit();
			}

			var selectedLocation = this.ReadSelectedLocation();

			// This check also covers the constructor's fallback value.
			if (!File.Exists(selectedLocation))
			{
				LastErrorMessage = Resources.RS_BitteAktualisierenSieDieMeteoSynModulDatenbank;
				return null;
			}

			return selectedLocation;
		}

		private ProcessStartInfo GetProcessStartInfo(string exePath)
		{
			var processStartInfo = new ProcessStartInfo(exePath, _parameters);
			processStartInfo.WorkingDirectory = Path.GetDirectoryName(exePath);
			return processStartInfo;
		}

		private string ReadSelectedLocation()
		{
			if (this.ReadValue(Resources2.StringTable.GetString(3476), Resources2.StringTable.GetString(3506)) != Resources2.StringTable.GetString(3540))
				return _old;

			return this.ReadValue(Resources2.StringTable.GetString(3552), Resources2.StringTable.GetString(3582));
		}

		public MeteoSynWrapper ConfigureWithInterpolation()
		{
			_parameters = string.Format(Resources2.StringTable.GetString(3618), _parameters, Resources2.StringTable.GetString(3636));
			return this;
		}

		public MeteoSynWrapper UseCurrentLanguage()
		{
			var ci = Thread.CurrentThread.CurrentUICulture;
			// Writes the two-letter ISO code, for example "de" under a German UI culture.
			this.WriteValue(Resources2.StringTable.GetString(3672), Resources2.StringTable.GetString(3702), ci.TwoLetterISOLanguageName);
			return this;
		}
	}
}
