/*
 * Imports a wbv file: reads it, maps its header to a Location, copies the file into
 * wbv\_userfiles\<COUNTRY> next to the given directory, and updates the matching database row or
 * inserts a new one. Import stores the source path and the mapped location in fields that CopyFile
 * and GetDestinationFileName read, so those helpers depend on Import having set them first.
 * Concurrent imports on one instance would share these fields.
 */
using System;
using System.IO;
using PetaPoco;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
{
    public class WbvImporter
    {
        private readonly PetaPoco.Database db;
        private readonly string destinationPath;
        private Location location;
        private string wbv;

        public WbvImporter(string meteoSynDir, PetaPoco.Database db)
        {
            // For example, meteoSynDir "C:\App\MeteoSyn" gives "C:\App\wbv\_userfiles", because
            // the last path segment is dropped.
            destinationPath = Path.Combine(Path.GetDirectoryName(meteoSynDir), "wbv", "_userfiles");
            this.db = db;
        }

        public Guid Import(string importWBV)
        {
            // A file that cannot be read throws to the caller; only the lookup below may fail.
            wbv = importWBV;
            WbvFile content = WbvFileReader.GetFileContent(importWBV);
            location = WbvLocationMapper.WbvToLocation(content.Header);
            try
            {
                Guid ID = new LocationIsInDb(db) { Location = location }.Execute();
                // Guid.Empty means no matching location was found; any exception in this block
                // also falls through to inserting a new row.
                if (ID != Guid.Empty)
                {
                    location.ID = ID;
                    CopyFile(wbv);
                    UpdateLocationInDb();
                    return location.ID;
                }
            }
            catch (Exception)
            {
            }
            return InsertLocationInDb(importWBV);
        }

        private Guid InsertLocationInDb(string importWBV)
        {
            CopyFile(importWBV);
            return new LocationInsertQuery(db) { Location = location }.Execute();
        }

        private void CopyFile(string importWBV)
        {
            location.FileName = GetDestinationFileName();
            try
            {
                // This is the same path without the _userfiles segment, for example
                // "C:\App\wbv\CH\a.wbv"; if that file exists, the copy is skipped, while FileName
                // keeps the _userfiles path.
                var fileName = location.FileName.Replace(@"_userfiles\", "");
                if (Directory.Exists(Path.GetDirectoryName(fileName)) && File.Exists(fileName))                
                    return;                
            }
            catch (Exception)
            {
            }

            // Existing files are never overwritten. A copy error throws to the caller before the
            // database is written, so FileName never points to a missing file.
            if (!File.Exists(location.FileName))
            {
                try
                {
                    File.Copy(importWBV, location.FileName);
                }
                catch (Exception)
                {
                    throw;
                }

            }
        }

        private void UpdateLocationInDb()
        {
            if (!string.IsNullOrEmpty(location.FileName))
            {
                new LocationUpateQuery(db) { Location = location }.Execute();
            }
        }

        private string GetDestinationFileName()
        {
            // Country is upper-cased, so "ch" and "CH" share one folder, which is created when
            // needed.
            var d = Path.Combine(destinationPath, location.Country.ToUpper());
            if (!Directory.Exists(d))            
                Directory.CreateDirectory(d);

            var n = Path.GetFileName(wbv);
            return Path.Combine(d, n);
        }
    }
}
