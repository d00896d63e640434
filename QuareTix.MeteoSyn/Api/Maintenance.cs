/*
 * Handles installation upkeep: places the bundled database file meteosyn5.sdf into the given
 * folder when it is absent, checks that location files and registry keys exist, and passes
 * old-installation queries and marking on to the injected location model. Copy failures are logged
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using log4net;
using Microsoft.Win32;

namespace QuareTix.MeteoSyn.Api
{
    public class Maintenance
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Maintenance));
        private readonly WbvLocationModel _wbvLocationModel;
        private readonly string _dbPath;

        public Maintenance(WbvLocationModel wbvLocationModel, string dbPath)
        {
            _wbvLocationModel = wbvLocationModel;
            // _dbPath is a full file path, so dbPath must be the folder; for example, "C:\Data"
            // gives "C:\Data\meteosyn5.sdf".
            _dbPath = Path.Combine(dbPath, "meteosyn5.sdf");
        }

        /// <summary>
        /// Stops at the first missing file; an empty list returns true.
        /// </summary>
        public static bool AllFilesExists(List<Location> locations)
        {
            foreach (var location in locations)
            {
                if (!File.Exists(location.FileName))
                {
                    return false;
                }
            }
            return true;
        }

        public void CopyMasterDBIfNotExist()
        {
            if (!File.Exists(_dbPath))
                CopyMasterDb();
        }

        public void CopyMasterDb()
        {
            try
            {
                var dbfile = "meteosyn5.sdf";
                // The source is the config folder next to the running assembly; if that file is
                // absent, an error is logged and nothing is copied.
                var source = Path.Combine(FileHelper.AssemblyDirectory, "config", dbfile);
                if (!File.Exists(source))
                {
                    log.Error("backup db missing");
                    return;
                }

                FileHelper.TryCopyWithAutoFix(source, _dbPath, true);
            }
            catch (Exception e)
            {
                log.Warn(e.ToString());
                log.Warn(e.Message);
            }
        }

        public bool IsOldInstallation()
        {
            return _wbvLocationModel.IsOldInstallation();
        }

        public static bool RegistryEntryExist(string entry)
        {
            // Opens the subkey under HKEY_LOCAL_MACHINE read-only only to test that it exists.
            using (var key = Registry.LocalMachine.OpenSubKey(entry, false))
            {
                if (key != null)
                    return true;
            }
            return false;
        }

        public void MarkAsOldInstallation()
        {
            _wbvLocationModel.MarkAsOldInstallation();
        }
    }
}
