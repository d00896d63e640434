/*
 * Builds the output path for a ClimateData and stores it on both the record and its Location, for
 * FileWriter to write to. The path is the configured WBV folder, a _userfiles subfolder, a
 * subfolder named by Location.Country, and a file name made from the normalized location name with
 * the PCode prefix and a year suffix.
 */
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using MN9.BravoMex;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
{
    public class WBVFileContentCreator : IOperation<ClimateData>
    {
        private readonly ConfigObj _configObj;
        private ClimateData _climateData;

        public static string AppendYearToFilename(Location loc, string filename)
        {
            // The single & evaluates both tests; both years are appended when GEnd > GStart and
            // GStart > 1899, otherwise GEnd alone when above 1899: 1991–2020 gives
            // "Name_1991_2020", 2020–2020 gives "Name_2020", and zero years leave the name
            // unchanged.
            if (loc.GEnd > loc.GStart & loc.GStart > 1899)
                filename = $"{filename}_{loc.GStart}_{loc.GEnd}";

            else if (loc.GEnd > 1899)
                filename = $"{filename}_{loc.GEnd}";

            return filename;
        }

        public static string NormalizeWbvFilename(Location loc)
        {
            var newFileName = FileHelper.GetNameNormalForm(loc.Name);

            // The prefix goes on before the year suffix, giving "P1_Name_1991_2020".
            newFileName = PrependPCodeToFilename(loc, newFileName);

            newFileName = AppendYearToFilename(loc, newFileName);
            return newFileName;
        }

        public static string PrependPCodeToFilename(Location loc, string filename)
        {
           if(!string.IsNullOrEmpty(loc.PCode))
                return loc.PCode + "_" + filename;
           else return filename;
        }

        /// <summary>
        /// Nimmt das ClimateData Objekt und setzt den Filenamen
        /// </summary>
        /// <param name="climateData"></param>
        public ClimateData Execute(ClimateData climateData)
        {
            _climateData = climateData;
            // Error is set only after SetFileName, so a folder-creation exception propagates and
            // leaves Error at its previous value.
            SetFileName();

            Error = false;
            return _climateData;
        }

        public bool Error { get; private set; }

        private static DirectorySecurity GetDirectorySecurity()
        {
            var dirSec = new DirectorySecurity();
            // Grants the world SID the listed rights, inherited by subfolders and files.
            var sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            dirSec.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.ReadData | FileSystemRights.WriteData
                    | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile
                    | FileSystemRights.DeleteSubdirectoriesAndFiles | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete
                    | FileSystemRights.ReadPermissions | FileSystemRights.Synchronize, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None, AccessControlType.Allow));
            return dirSec;
        }

        private void SetFileName()
        {

            var dirSec = GetDirectorySecurity();
            var userfilesfolder = Path.Combine(ConfigObj.WbvPath, "_userfiles");
            // These rights apply only to folders created here; an existing folder keeps its own.
            if (!Directory.Exists(userfilesfolder)) { Directory.CreateDirectory(userfilesfolder, dirSec); }
            // Path.Combine throws on a null Country, so the Location must have one.
            userfilesfolder = Path.Combine(userfilesfolder, _climateData.Location.Country);
            if (!Directory.Exists(userfilesfolder)) { Directory.CreateDirectory(userfilesfolder, dirSec); }

            var filename = NormalizeWbvFilename(_climateData.Location);
            _climateData.FileName = Path.Combine(userfilesfolder, filename + ".wbv");
            _climateData.Location.FileName = _climateData.FileName;
        }
    }
}
