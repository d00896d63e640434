/*
 * Builds WBV weather files from hourly climate series and writes them into a per-country folder
 * under the user's WBV path. The series come from the MN9Wrapper singleton, computed from a
 * Location or from monthly measured values, or directly from a LocationWithHourlyValues. In each
 * case WbvLocationMapper builds the header, the design outside temperature is set from the hourly
 * temperatures, and the G, T, F and H values for each hour are copied into the instance's single
 * WbvContent. WriteFile then picks a file name not yet on disk, stores it in the Location and
 * passes header and content to the injected writer.
 */
namespace QuareTix.MeteoSyn
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Security.AccessControl;
    using System.Security.Principal;

    using QuareTix.MeteoSyn.Api;

    using log4net;

    using MN9.BravoMex;

    using BravoMex.Common;
    using QuareTix.MeteoSyn.Api.Services;

    public class WbvCreator : IWbvCreator
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WbvCreator));
        /// <summary>
        /// A single buffer reused by every CreateWbv call; each call overwrites its time steps
        /// before writing, so one instance cannot build two files at the same time.
        /// </summary>
        private readonly WbvContent _wbvContent;
        private readonly IWBVFileWriter _writer;

        private readonly NormaussenTemperaturData normaussenTemperaturDaten;


        public WbvCreator(WbvContent wbvContent, IWBVFileWriter writer)
        {
            _writer = writer;
            _wbvContent = wbvContent;
            normaussenTemperaturDaten = new NormaussenTemperaturData();
        }


        public static string AppendYearToFilename(Location loc, string filename)
        {
            // The non-short-circuit & evaluates both sides, with the same result as &&. GStart
            // 2010 and GEnd 2018 give name_2010_2018; GStart 0, or GStart equal to a GEnd of 2018,
            // gives name_2018; a GEnd of 1899 or less leaves the name unchanged.
            if (loc.GEnd > loc.GStart & loc.GStart > 1899) // for instance 2010_2018
            {
                filename = $"{filename}_{loc.GStart}_{loc.GEnd}";
            }
            else if (loc.GEnd > 1899) // for instance 2018
            {
                filename = $"{filename}_{loc.GEnd}";
            }
            return filename;
        }

        public static string NormalizeWbvFilename(Location loc)
        {
            // The postal code goes in front and the years at the end, so postal code 10115 with
            // years 2010 to 2018 gives 10115_, then the normal form, then _2010_2018.
            string filename = FileHelper.GetNameNormalForm(loc.Name);
            filename = PrependPCodeToFilename(loc, filename);
            filename = AppendYearToFilename(loc, filename);
            return filename;
        }

        public static string PrependPCodeToFilename(Location loc, string filename)
        {
            if (!string.IsNullOrEmpty(loc.PCode))
            {
                return $"{loc.PCode}_{filename}";
            }
            return filename;
        }

        /// <summary>
        /// The result of the calculation is discarded; only what the wrapper changes on location
        /// remains.
        /// </summary>
        public void CreateData(Location location)
        {
            // GetHourlyClimateData() will set 'location.DSource' to the exact source value used for interpolation.
            MN9Wrapper.SingletonInstance.GetHourlyClimateData(ref location, true);
        }

        public void CreateData(LocationWithMonthlyValues location)
        {
            // GetHourlyClimateDataForMeasuredData() will set 'location.DSource' to the exact source value used for interpolation.
            MN9Wrapper.SingletonInstance.GetHourlyClimateDataForMeasuredData(ref location, true);
        }

        public MeteonormPersistentData GetMeteonormDataAndSetMetadata(Location loc)
        {
            // Called for its side effect of creating the base and country folders; the returned
            // path is not used here.
            GetFilePath(ConfigObj.WbvUserPath, loc);
            System.Diagnostics.Trace.Assert(!string.IsNullOrEmpty(loc.Country));

            // 'false, postalcode not trusted': prepare for detection of Meteonorm failure of deriving global radiation for 'parameter'
            // -> can't construct a usable WBV file, wbv has to be deleted afterwards
            if (loc.TZone < -12)
            {
                loc.TZone = -999;  // cause for error down the line
            }

            // Any location with a WMO station id is switched to the interpolated data source
            // before the calculation, whatever source was set before.
            if (!string.IsNullOrEmpty(loc.WmoId))
            {
                // latest improved version would include stations with daily data up to distance 0 (previously lower limit of >15km)
                // -> for simplify use always force interpolation.
                loc.DSource = MN9Wrapper.SingletonInstance.DSourceInterpolated;
            }

            return MN9Wrapper.SingletonInstance.GetHourlyClimateData(ref loc, true);
        }

        /// <summary>
        /// Returns the written file path. It returns null when the calculation has no valid results
        /// or throws, and the reason then goes to the health log. It returns the text "Invalid mnd"
        /// when the header's Gm is negative, so callers must tell these three outcomes apart.
        /// </summary>
        public string CreateWbv(Location loc)
        {
            try
            {
                MeteonormPersistentData calcResult = GetMeteonormDataAndSetMetadata(loc);

                if (calcResult.HasValidResults)
                {
                    WbvHeader wbvHeader = WbvLocationMapper.LocationToWbvHeader(loc);

                    if (wbvHeader.Gm < 0)
                    {
                        // Delete the written wbv file, because Meteonorm was not able to derive global radiation.
                        string fileToDelete = GetFilePath(ConfigObj.WbvUserPath, loc);
                        if (File.Exists(fileToDelete)) { File.Delete(fileToDelete); }

                        return "Invalid mnd";
                    }

                    wbvHeader.Normaussentemp = normaussenTemperaturDaten.GetNormaussentemp(calcResult.T, loc);

                    // The hourly series must be in the shared buffer before WriteFile hands that
                    // buffer to the writer.
                    MoveDataToWbvContent(calcResult);
                    return WriteFile(loc, wbvHeader);
                }

                foreach (string log in calcResult.Logs)
                {
                    // Target implemented by Mcc.Proto
                    MeteoSynApi.HealthStatus.AddLog(log);
                }
                return null;
            }
            catch (Exception ex)
            {
                MeteoSynApi.HealthStatus.AddLog(ex.Message);

                return null;
            }
        }

        /// <summary>
        /// Unlike the Location overload, this one has no try/catch, so exceptions from the wrapper,
        /// the mapper or the writer reach the caller.
        /// </summary>
        public string CreateWbv(LocationWithMonthlyValues loc)
        {
            // GetHourlyClimateDataForMeasuredData() sets 'location.DSource' to the exact source value used for interpolation, so keep the selected one.
            string DSourceInterpolated = loc.location.DSource;

            // The DSource saved above is put back only on valid results, so after an invalid run
            // DSource holds whatever the wrapper left.
            MeteonormPersistentData calcResult = MN9Wrapper.SingletonInstance.GetHourlyClimateDataForMeasuredData(ref loc, true);

            if (calcResult.HasValidResults)
            {
                // restore user selected DSource -- INTERPOLASTION_AVG shouldn't never leak here in the first place
                loc.location.DSource = DSourceInterpolated;

                WbvHeader wbvHeader = WbvLocationMapper.LocationToWbvHeader(loc.location);

                wbvHeader.Normaussentemp = normaussenTemperaturDaten.GetNormaussentemp(calcResult.T, loc.location);

                MoveDataToWbvContent(calcResult);
                return WriteFile(loc.location, wbvHeader);
            }

            foreach (string log in calcResult.Logs)
            {
                // Target implemented by Mcc.Proto
                MeteoSynApi.HealthStatus.AddLog(log);
            }
            return null;
        }

        public void MoveDataToWbvContent(MeteonormPersistentData data)
        {
            // Copies exactly HoursInYear entries per series; shorter arrays throw
            // IndexOutOfRangeException and leave the buffer partly updated.
            for (int hour = 0; hour < WbvConstants.HoursInYear; hour++)
            {
                _wbvContent.TimeSteps[hour].G = data.G[hour];
                _wbvContent.TimeSteps[hour].T = data.T[hour];
                _wbvContent.TimeSteps[hour].F = data.F[hour];
                _wbvContent.TimeSteps[hour].H = data.H[hour];
            }
        }

        public string CreateWbv(LocationWithHourlyValues loc)
        {
            WbvHeader wbvHeader = WbvLocationMapper.LocationToWbvHeader(loc.location);

            // Gm is the sum and Tm the mean over the whole arrays, while only the first
            // HoursInYear values are copied below; an empty T makes Average throw.
            wbvHeader.Gm = loc.G.Sum();
            wbvHeader.Tm = loc.T.Average();

            wbvHeader.Normaussentemp = normaussenTemperaturDaten.GetNormaussentemp(loc.T, loc.location);

            for (int hour = 0; hour < WbvConstants.HoursInYear; hour++)
            {
                _wbvContent.TimeSteps[hour].G = loc.G[hour];
                _wbvContent.TimeSteps[hour].T = loc.T[hour];
                _wbvContent.TimeSteps[hour].F = loc.F[hour];
                _wbvContent.TimeSteps[hour].H = loc.H[hour];
            }

            return WriteFile(loc.location, wbvHeader);
        }

        /// <summary>
        /// Grants the world SID read, write, append, execute, delete and attribute rights, but not
        /// ChangePermissions or TakeOwnership, inherited by subfolders and files. The rule is
        /// applied only to folders that GetFilePath creates, so existing folders keep their own
        /// rules.
        /// </summary>
        private static DirectorySecurity GetDirectorySecurity()
        {
            DirectorySecurity directorySecurity = new DirectorySecurity();
            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            directorySecurity.AddAccessRule(
                new FileSystemAccessRule(sid,
                                         FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes
                                         | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.DeleteSubdirectoriesAndFiles
                                         | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions
                                         | FileSystemRights.Synchronize,
                                         InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                         PropagationFlags.None,
                                         AccessControlType.Allow));
            return directorySecurity;
        }

        public string WriteFile(Location loc, WbvHeader wbvHeader)
        {
            string wbvPath = GetFilePath(ConfigObj.WbvUserPath, loc);
            Log.Debug(wbvPath);
            string normalizedWbvFilename = NormalizeWbvFilename(loc);
            // Overwrites the caller's loc.FileName with the full target path, which stays set
            // after the call.
            loc.FileName = Path.Combine(wbvPath, normalizedWbvFilename + ".wbv");
            CheckIfFilenameAlreadyExists(ref loc);

            Log.Info(loc.FileName);
            _writer.Write(loc.FileName, wbvHeader, _wbvContent);
            return loc.FileName;
        }

        private void CheckIfFilenameAlreadyExists(ref Location loc)
        {
            string checkFilename = loc.FileName;
            int nameCount = 0;
            bool nameOkay = false;
            string normalizedWbvFilename = Path.GetFileName(loc.FileName);
            while (!nameOkay)
            {
                // Each pass rebuilds the candidate from the unchanged original name, so counters
                // do not pile up: with X_2010_2018.wbv and X(1)_2010_2018.wbv present, the next
                // candidate is X(2)_2010_2018.wbv.
                if (File.Exists(checkFilename))
                {
                    nameCount++;
                    // A counter is added before "_GStart", for example "X_2010_2018.wbv" becomes
                    // "X(1)_2010_2018.wbv". If the name has no "_GStart", the counter goes
                    // before the extension, for example "X(1).wbv".
                    string baseWbvFilename = Path.GetFileName(loc.FileName).Replace("\\", "-").Replace("/", "-");
                    // Replace swaps every occurrence of the "_GStart" text in the name, not only
                    // the year part.
                    normalizedWbvFilename = baseWbvFilename.Contains($"_{loc.GStart}")
                        ? baseWbvFilename.Replace($"_{loc.GStart}", $"({nameCount})_{loc.GStart}")
                        : $"{Path.GetFileNameWithoutExtension(baseWbvFilename)}({nameCount}){Path.GetExtension(baseWbvFilename)}";
                    checkFilename = Path.Combine(Path.GetDirectoryName(loc.FileName) ?? string.Empty, normalizedWbvFilename);
                }
                else
                {
                    // When the first candidate was already free, the name stays the same and this
                    // step only ends the loop.
                    loc.FileName = loc.FileName.Replace(Path.GetFileName(loc.FileName) ?? "", normalizedWbvFilename);
                    nameOkay = true;
                }
            }
        }

        /// <summary>
        /// Returns the country folder, not a file path. The base folder and the country folder are
        /// each created with the access rules above when missing, and a null Country makes
        /// Path.Combine throw.
        /// </summary>
        public static string GetFilePath(string wbvPath, Location loc)
        {
            DirectorySecurity directorySecurity = GetDirectorySecurity();
            if (!Directory.Exists(wbvPath))
            {
                Directory.CreateDirectory(wbvPath, directorySecurity);
            }

            string countryPath = Path.Combine(wbvPath, loc.Country);
            if (!Directory.Exists(countryPath))
            {
                Directory.CreateDirectory(countryPath, directorySecurity);
            }

            return countryPath;
        }
    }
}
