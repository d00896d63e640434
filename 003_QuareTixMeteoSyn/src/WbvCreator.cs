/*
 * Builds .wbv weather files for a location, from hourly climate data fetched through the
 * repository or from hourly values the caller supplies. Each public CreateWbv fills the shared
 * _rawWbvContent buffer with 8760 hourly G, T, F and H steps and builds a header whose Gm is the
 * annual sum of G and whose Tm is the mean of T. The private CreateWbv then picks the country
 * folder under the user path, builds a normalized file name, makes it unique and passes header and
 * buffer to the writer. The buffer must be filled before that final call, and because calls
 * overwrite each other's steps, one instance should not run two creations at once. The passed
 * Location objects are changed along the way (years, time zone, source, altitude, means, file
 * name).
 */
using QuareTix.MeteoSyn.Api;
using log4net;
using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using BravoMex.Common;

namespace QuareTix.MeteoSyn
{
    public interface IWbvCreator
    {
        void CreateData(Location location);

        string CreateWbv(Location loc);

        string CreateWbv(LocationWithMonthlyValues loc);

        string CreateWbv(LocationWithHourlyValues loc);
    }

    public class WbvCreator : IWbvCreator
    {
        private readonly IMeteonormRepository _meteonormRepository;
        /// <summary>
        /// Shared hourly buffer that every CreateWbv overload overwrites index by index; the writer
        /// receives whatever the latest fill left in it.
        /// </summary>
        private readonly WbvContent _rawWbvContent;
        private readonly IWBVFileWriter _writer;

        private static readonly log4net.ILog Log = LogManager.GetLogger(typeof(WbvCreator));

        public WbvCreator(IMeteonormRepository meteonormRepository, WbvContent wbvContent, IWBVFileWriter writer)
        {
            _writer = writer;
            _rawWbvContent = wbvContent;
            _meteonormRepository = meteonormRepository;
        }

        // #763261
        public static string AppendYearToFilename(Location loc, string filename)
        {
            // With GStart 1990 and GEnd 2010, "name" becomes "name_1990_2010". With GStart 0 and
            // GEnd 2010, only "_2010" is appended. If GEnd is 1899 or lower, the name stays
            // unchanged.
            if (loc.GEnd > loc.GStart && loc.GStart > 1899)
                filename = $"{filename}_{loc.GStart}_{loc.GEnd}";
            else if (loc.GEnd > 1899)
                filename = $"{filename}_{loc.GEnd}";

            return filename;
        }

        public static string NormalizeWbvFilename(Location loc)
        {
            // Prefix comes before the year suffix, so PCode "P1" with years 1990–2010 gives
            // "P1_<normalized name>_1990_2010".
            var filename = FileHelper.GetNameNormalForm(loc.Name);

            //#762635
            filename = PrependPCodeToFilename(loc, filename);
            //#766838
            filename = AppendYearToFilename(loc, filename);
            return filename;
        }

        public static string PrependPCodeToFilename(Location loc, string filename)
        {
            if (!string.IsNullOrEmpty(loc.PCode))
                return $"{loc.PCode}_{filename}";
            return filename;
        }

        public void CalcMeanTandG(MeteonormHours data, ref double t, ref double g)
        {
            // Assumes exactly 8760 hours. Both values are added onto what the caller passes in, so
            // callers start them at 0. Only t is divided, so t ends as the mean temperature while
            // g stays the yearly sum.
            for (int i = 0; i < 8760; i++)
            {
                t += data.T(i); // neue Jahressumme
                g += data.G(i); // neue Jahressumme
            }
            t = t / 8760d;
        }

        public void CreateData(Location location)
        {
            _meteonormRepository.GetHourlyClimateData(ref location);
        }

        public void CreateData(LocationWithMonthlyValues location)
        {
            _meteonormRepository.GetHourlyClimateDataForMeasuredData(location);
        }

        public (MeteonormHours a, double g, double t) GetMeteonormDataAndSetMetadata(Location loc)
        {
            // Called only to create the user and country folders; the path it returns is not used
            // here.
            GetFilePath(ConfigObj.WbvUserPath, loc);

            System.Diagnostics.Trace.Assert(!string.IsNullOrEmpty(loc.Country));

            // Time zone info shall be not set based on AdjustToStandardTime but be calculated (default) (#898305)
            if (loc.TZone < -12) loc.TZone = -999;
            // Alternative meteo93 source has been selected internally by Meteonorm if wmo is available.
            if (!string.IsNullOrEmpty(loc.WmoId)) loc.DSource = Meteonorm8.DSource;

            // The repository takes loc by ref and may replace the object, so every later step
            // works on whatever it returns.
            MeteonormHours data = _meteonormRepository.GetHourlyClimateData(ref loc);
            // The years are copied before SetMetaData, so its fallback for years below 1950 only
            // applies if the fetched years are themselves below 1950.
            loc.GEnd = data.GEndYear;
            loc.GStart = data.GStartYear;
            SetMetaData(loc, data);

            double g = 0;
            double t = 0;
            CalcMeanTandG(data, ref t, ref g);
            // recalc data without wmo (Meteosat) if globalTotal is zero (#779919) or too constant (#780091 NEPAL)
            if (g < 0 || Math.Abs(g - 2065294) < 1l) // 2065294 is the default G meteosat value for no wmo
            {
                // A retry happens only when a WmoId is present; clearing it makes the second fetch
                // take a different path. Without a WmoId the default-value case falls through
                // unchanged.
                if (!string.IsNullOrEmpty(loc.WmoId))
                {
                    loc.WmoId = null; //MnD8 will, due to valid selectedMeteonormSourceForLocation, not process an alternative source.
                    data = _meteonormRepository.GetHourlyClimateData(ref loc);
                    loc.GEnd = data.GEndYear;
                    loc.GStart = data.GStartYear;
                    SetMetaData(loc, data);
                    // Reset because CalcMeanTandG adds onto its inputs.
                    g = 0;
                    t = 0;
                    CalcMeanTandG(data, ref t, ref g);
                }

                // A negative sum, whether after the retry or with no WmoId, ends in
                // InvalidDataException; CreateWbv(Location) catches it and returns an empty
                // string.
                if (g < 0)
                {
                    Log.Error(@"---> Zero Wirkung wbv creation #799625");
                    throw new InvalidDataException();
                }
            }

            // Values already above zero on the location are kept; only missing or non-positive
            // means are filled from the computed ones.
            if (loc.Gm <= 0) loc.Gm = g;
            if (loc.Tm <= 0) loc.Tm = t;
            // The -999 set earlier survives SetMetaData, which only replaces a zone near 0, so it
            // is replaced here by the data's zone.
            if (loc.TZone < -12) loc.TZone = data.TZone;

            return (data, g, t);
        }

        /// <summary>
        ///     Create WBV File from Location
        /// </summary>
        /// <param name="loc"></param>
        /// <returns>wbv path</returns>
        public string CreateWbv(Location loc)
        {
            try
            {
                var (data, g, t) = GetMeteonormDataAndSetMetadata(loc);

                // The header is built after the metadata changes so it carries the filled-in
                // fields. Gm and Tm are then overwritten with the computed values, whatever loc
                // holds.
                var wbvHeader = WbvLocationMapper.LocationToWbvHeader(loc);
                wbvHeader.Gm = g;
                wbvHeader.Tm = t;

                //#799625
                if (g < 0)
                {
                    var filePath = GetFilePath(ConfigObj.WbvUserPath, loc);
                    if (File.Exists(filePath)) File.Delete(filePath);
                    return String.Empty;
                }


                // The header's Normaussentemp is the lowest hourly temperature of the year.
                wbvHeader.Normaussentemp = CalcMinTemp(data);



                // Must run before the private CreateWbv, which writes the shared buffer.
                MoveDataToWbvContent(data);

                return CreateWbv(loc, wbvHeader);
            }
            catch (InvalidDataException)
            {
                return string.Empty;
            }
            catch (Exception ex)
            {
                // Unexpected errors are logged and rethrown with their original stack.
                Log.Error(ex);
                throw;
            }
        }

        private double CalcMinTemp(MeteonormHours a)
        {
            // Seeded with hour 0 so the scan needs no sentinel value.
            double min = a.T(0);
            for (var i = 0; i < 8760; i++)
            {
                var t = a.T(i);
                if (t < min) min = t;
            }

            return min;
        }

        /// <summary>
        ///     Create WBV File from LocationWithMonthlyValues
        /// </summary>
        /// <param name="loc"></param>
        /// <returns>wbv path</returns>
        public string CreateWbv(LocationWithMonthlyValues loc)
        {
            // Unlike the Location overload, this one neither retries nor sets Normaussentemp, and
            // a negative sum returns an empty string without throwing.
            var data = _meteonormRepository.GetHourlyClimateDataForMeasuredData(loc);
            SetMetaData(loc.location, data);

            double g = 0;
            double t = 0;
            CalcMeanTandG(data, ref t, ref g);
            if (g < 0)
                return string.Empty;

            var wbvHeader = WbvLocationMapper.LocationToWbvHeader(loc.location);
            wbvHeader.Gm = g;
            wbvHeader.Tm = t;

            MoveDataToWbvContent(data);

            return CreateWbv(loc.location, wbvHeader);
        }

        public void MoveDataToWbvContent(MeteonormHours data)
        {
            // save data to module global  FWbv 
            for (var i = 0; i < 8760; i++)
            {
                // Rows 0 to 3 of fd hold G, T, F and H, in that order.
                _rawWbvContent.TimeSteps[i].G = data.hours.fd[0, i];
                _rawWbvContent.TimeSteps[i].T = data.hours.fd[1, i];
                _rawWbvContent.TimeSteps[i].F = data.hours.fd[2, i];
                _rawWbvContent.TimeSteps[i].H = data.hours.fd[3, i];
            }
        }

        /// <summary>
        ///     Create WBV File from LocationWithHourlyValues
        /// </summary>
        /// <param name="loc"></param>
        /// <returns>wbv path</returns>
        public string CreateWbv(LocationWithHourlyValues loc)
        {
            var wbvHeader = WbvLocationMapper.LocationToWbvHeader(loc.location);

            // Follows the same convention as CalcMeanTandG: G is summed and T is averaged. Both
            // use the whole array, while the loop copies only the first 8760 entries.
            wbvHeader.Gm = loc.G.Sum();
            wbvHeader.Tm = loc.T.Average();

            // save data to module global  FWbv 
            for (var i = 0; i < 8760; i++)
            {
                _rawWbvContent.TimeSteps[i].G = loc.G[i];
                _rawWbvContent.TimeSteps[i].T = loc.T[i];
                _rawWbvContent.TimeSteps[i].F = loc.F[i];
                _rawWbvContent.TimeSteps[i].H = loc.H[i];
            }

            return CreateWbv(loc.location, wbvHeader);
        }

        private static DirectorySecurity GetUserDirectorySecurity()
        {
            // Grants broad read, write and delete rights to the CREATOR OWNER identity, inherited
            // by subfolders and files.
            var securityDescriptor = new DirectorySecurity();
            var sidCreatorOwner = new SecurityIdentifier(WellKnownSidType.CreatorOwnerSid, null);
            securityDescriptor.AddAccessRule(new FileSystemAccessRule(sidCreatorOwner,
                FileSystemRights.ListDirectory | FileSystemRights.ReadData | FileSystemRights.WriteData |
                FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes |
                FileSystemRights.WriteExtendedAttributes | FileSystemRights.Traverse |
                FileSystemRights.ExecuteFile |
                FileSystemRights.DeleteSubdirectoriesAndFiles | FileSystemRights.ReadAttributes |
                FileSystemRights.WriteAttributes | FileSystemRights.Write | FileSystemRights.Delete |
                FileSystemRights.Read | FileSystemRights.ReadPermissions | FileSystemRights.Modify |
                FileSystemRights.Synchronize, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.None, AccessControlType.Allow));

            return securityDescriptor;
        }

        private void SetMetaData(Location a, MeteonormHours b)
        {
            if (string.IsNullOrEmpty(a.DSource))
                a.DSource = string.IsNullOrEmpty(a.WmoId)
                    ? Meteonorm8.DSourceInterpolated
                    : Meteonorm8.DSource;

            // A zone within 0.1 of zero counts as unset and is taken from the data. Three named
            // locations that already have a nonzero zone are forced to 0.
            if (Math.Abs(a.TZone - 0) < 0.1)
                a.TZone = b.TZone;
            else if (a.Name.Equals("EO Eisquell") || a.Name.Equals("EO Muehlbach") ||
                     a.Name.Equals("EO Skigebiet")) a.TZone = 0; // fix for #619624

            if (a.Alt < 1) a.Alt = b.Alt;
            // DSource is non-empty here because the first step fills it.
            if (a.GStart < 1950 && a.DSource.ToLower().Contains("mm8")) a.GStart = b.GStartYear;
            // The end-year fallback is skipped for "mm8.11c" sources, even though the start-year
            // fallback still applies to them.
            if (a.GEnd < 1950 && a.DSource.ToLower().Contains("mm8") && !a.DSource.ToLower().Contains("mm8.11c"))
                a.GEnd = b.GEndYear;
        }

        private string CreateWbv(Location a, WbvHeader b)
        {
            // Returns the country subfolder and creates it if needed.
            var path = GetFilePath(ConfigObj.WbvUserPath, a); // set filePath path of user location
            Log.Debug(path);

            //"Normalize wbv filename #762635 #761091 #766838"
            string normalizedName = NormalizeWbvFilename(a);
            a.FileName = Path.Combine(path, normalizedName + ".wbv");

            // Runs before writing so that an existing file is not overwritten.
            ChangeFileNameIfAlreadyExisting(ref a);

            Log.Info(a.FileName);

            _writer.Write(a.FileName, b, _rawWbvContent);
            return a.FileName;
        }

        private void ChangeFileNameIfAlreadyExisting(ref Location a)
        {
            string path = a.FileName;
            int i = 0;
            bool ok = false;
            string name = Path.GetFileName(a.FileName);
            // If "X_1990_2010.wbv" exists and GStart is 1990, the loop tries "X_1_1990_2010.wbv",
            // then "X_2_1990_2010.wbv", and so on. Each try is rebuilt from the original name,
            // with the counter incremented.
            while (!ok)
                //22239_Costen_19890809_19980208_1965
                if (File.Exists(path))
                {
                    i++;
                    // The source-tag renames (MM8 to MnD8, then MnD8.11C to MnD810) are applied
                    // only to renamed candidates, never to a name that was free at once.
                    var stem = (Path.GetFileName(a.FileName) ?? "")
                        .Replace(".wbv", "")
                        .Replace("MM8", "MnD8")
                        .Replace("MnD8.11C", "MnD810");
                    // A name without "_GStart" gets the counter at its end, so each try differs.
                    name = (stem.Contains($"_{a.GStart}")
                        ? stem.Replace($"_{a.GStart}", $"_{i}_{a.GStart}")
                        : $"{stem}_{i}") + ".wbv";
                    path = Path.Combine(Path.GetDirectoryName(a.FileName) ?? "", name);
                }
                else
                {
                    // Swaps the file-name part of the full path for the chosen name; when there
                    // was no conflict, name is still the original and the path stays unchanged.
                    a.FileName = a.FileName.Replace(Path.GetFileName(a.FileName) ?? "", name);
                    ok = true;
                }
        }

        public static string GetFilePath(string wbvPath, Location loc)
        {
            var securityDescriptor = GetUserDirectorySecurity();

            // The ACL is applied only to folders created here; folders that already exist keep
            // their permissions.
            if (!Directory.Exists(wbvPath))
                Directory.CreateDirectory(wbvPath, securityDescriptor);
            // create file path if not yet exited at user location (#740760)
            string directorypath = Path.Combine(wbvPath, loc.Country);
            if (!Directory.Exists(directorypath))
                Directory.CreateDirectory(directorypath, securityDescriptor);
            // with Country name as subfolder (#726011, #740760)
            return directorypath;
        }
    }
}
