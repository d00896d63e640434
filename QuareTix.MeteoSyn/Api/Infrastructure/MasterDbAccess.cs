/*
 * Reads data from the master SQL Server Compact database without ever opening the master file
 * itself. Each public read checks that the file exists, copies it into a fixed temp folder, opens
 * the copy through PetaPoco, queries it and deletes the copy in a finally block, so these steps
 * always run in that order and the copy never outlives the call. PathToMasterDb is the only
 * per-instance state; the constructor sets it and Validate may replace it.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;

namespace QuareTix.MeteoSyn.Api.Infrastructure
{
    public class MasterDbAccess
    {
        private string PathToMasterDb;
        /// <summary>
        /// Fixed folder under the user temp path, shared by every instance. Between creation and
        /// deletion it holds the single copy Meteosyn5.sdf.
        /// </summary>
        private readonly string TempDir = Path.Combine(Path.GetTempPath(), "MeteoSyn", "SdfCopyCheck");

        /// <summary>
        /// A null or empty argument triggers a search. A non-empty path is stored without checking
        /// it, and Validate later replaces it with the search result if that file does not exist.
        /// </summary>
        public MasterDbAccess(string pathToMasterDb = "")
        {
            if (string.IsNullOrEmpty(pathToMasterDb))
            {
                PathToMasterDb = GetMasterDb();
            }
            else
            {
                PathToMasterDb = pathToMasterDb;
            }

        }

        /// <summary>
        /// Returns the stored path when it points to an existing file. Otherwise it asks
        /// FileHelper.FindFileInProgramDirs for Meteosyn5.sdf with the folder names db and config,
        /// and it does not store that result itself.
        /// </summary>
        public string GetMasterDb()
        {
            if (!string.IsNullOrEmpty(PathToMasterDb) && File.Exists(PathToMasterDb)) return PathToMasterDb;
            return FileHelper.FindFileInProgramDirs("Meteosyn5.sdf", new[] { "db", "config" });
        }

        /// <summary>
        /// validates existence of masterdb
        /// returns true, if object does at least exist
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            if (!string.IsNullOrEmpty(PathToMasterDb) && File.Exists(PathToMasterDb)) return true;
            PathToMasterDb = GetMasterDb();
            if (!string.IsNullOrEmpty(PathToMasterDb) && File.Exists(PathToMasterDb)) return true;
            return false;
        }


        /// <summary>
        /// returns false if
        ///     no access to db is possible at all
        ///     no dbinfo entries are found (indicating no shipped climate data are listed)
        /// </summary>
        /// <returns></returns>
        public (bool success, decimal version) GetDatabaseInfoOfMasterDb()
        {
            // Returns (true, highest version) or (false, -1). Versions are parsed as
            // invariant-culture decimals and compared by value: entries "2.1", null, "abc" and
            // "2.05" yield 2.1, and "1.9" ranks above "1.10". The finally block deletes the copy
            // on every exit, including the early returns inside the using block.
            try
            {
                var tempFile = CreateTemporaryCopyOfMasterDb();

                var conn = new SqlCeConnectionStringBuilder
                {
                    DataSource = tempFile,
                    FileMode = "Read Write",
                    TempFilePath = Path.GetTempPath()
                };

                using (var db = new PetaPoco.Database(conn.ToString(), "System.Data.SqlServerCe.4.0"))
                {
                    var mySynDb = new MeteoSynDatabase(db, ConfigObj.WbvPath);
                    var dbInfos = mySynDb.GetDbInfos().Item1;
                    if (dbInfos == null || dbInfos.Count == 0) return (false, -1M);

                    var currentMaxMasterDbInfoVersion = decimal.MinValue;
                    foreach (var dbInfo in dbInfos)
                    {
                        if (null == dbInfo || null == dbInfo.Version) continue;
                        if (!decimal.TryParse(dbInfo.Version, NumberStyles.Number, CultureInfo.InvariantCulture,
                            out var dummy)) continue;
                        if (dummy > currentMaxMasterDbInfoVersion) currentMaxMasterDbInfoVersion = dummy;
                    }

                    if (currentMaxMasterDbInfoVersion == decimal.MinValue)
                        return (false, -1M); // db config is wrong if no version was found after iterating all dbinfo entries
                    return (true, currentMaxMasterDbInfoVersion);
                }
            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(e.Message + " " + e.InnerException?.Message,
                    HealthStatus.LogCategory.Error, MethodInfo.GetCurrentMethod().Name);
                return (false, -1);
            }
            finally
            {
                DeleteTemporaryCopyOfMasterdb();
            }
        }

        /// <summary>
        /// Throws when there is no source file, creates the folder if needed and copies with
        /// overwrite, so a leftover copy is replaced. If the target is not visible right away, it
        /// waits one second once and then gives up with an exception.
        /// </summary>
        private string CreateTemporaryCopyOfMasterDb()
        {
            if (string.IsNullOrWhiteSpace(PathToMasterDb) || !File.Exists(PathToMasterDb))
                throw new Exception("Cannot create temporary copy of masterdb : No sourcefile at " + PathToMasterDb);
            Directory.CreateDirectory(TempDir);
            var targetFile = Path.Combine(TempDir, "Meteosyn5.sdf");
            FileHelper.TryCopyWithAutoFix(PathToMasterDb, targetFile, true);
            if (!File.Exists(targetFile))
            {
                // Let's wait for a second and then check for existence
                Thread.Sleep(1000);
                if (!File.Exists(targetFile))
                    throw new Exception("Cannot create temporary copy of masterdb : Copy execution failed. Source : " +
                                         PathToMasterDb + ". Target : " + targetFile);
            }
            return targetFile;
        }

        /// <summary>
        /// Directory.Delete without recursion needs an empty folder, so Meteosyn5.sdf must be the
        /// only file left in it at this point.
        /// </summary>
        private void DeleteTemporaryCopyOfMasterdb()
        {
            if (!Directory.Exists(TempDir)) return;
            File.Delete(Path.Combine(TempDir, "Meteosyn5.sdf"));
            Directory.Delete(TempDir);
        }

        /* Only returns locations of selected countries whose data source is not Meteonorm. */
        public List<Location> GetShippedLocationsFromMasterDb()
        {
            try
            {
                var tempFile = CreateTemporaryCopyOfMasterDb();

                var conn = new SqlCeConnectionStringBuilder
                {
                    DataSource = tempFile,
                    FileMode = "Read Write",
                    TempFilePath = Path.GetTempPath()
                };

                using (var db = new PetaPoco.Database(conn.ToString(), "System.Data.SqlServerCe.4.0"))
                {
                    // ToList runs the filter inside the using block, before the database is
                    // disposed and the finally block deletes the copy. The DSource test is a
                    // case-sensitive substring match.
                    return new AllLocationsQuery(db).Execute().Where(l => (l.Country == "DEU" || l.Country == "GBR" || l.Country == "ITA" || l.Country == "ESP" || l.Country == "USA") && !l.DSource.Contains("Meteonorm")).ToList();
                }
            }
            catch (Exception e)
            {
                // Unlike GetDatabaseInfoOfMasterDb, this method logs a failure and then throws a
                // new exception carrying both the outer and the inner message.
                MeteoSynApi.HealthStatus.AddLog(e.Message + " " + e.InnerException?.Message,
                    HealthStatus.LogCategory.Error, MethodInfo.GetCurrentMethod().Name);
                throw new Exception("Cannot get shipped files from MasterDb : " + e.Message + ", " + e.InnerException?.Message);
            }
            finally
            {
                DeleteTemporaryCopyOfMasterdb();
            }
        }

    }
}
