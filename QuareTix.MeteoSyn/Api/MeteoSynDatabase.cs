/*
 * Keeps a location database in step with .wbv climate files on disk and reports its schema
 * versions. GetListOfDbIdsOfFilesInWbvFolder maps files under the folder to existing row IDs, and
 * ImportPassedFiles turns each given file's header into a Location and inserts them as one list,
 * optionally dropping rows of older source versions. GetDbInfos reads the version table over a
 * shared connection with tolerant conversions. All queries share the one PetaPoco database passed
 * in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Dapper;
using QuareTix.MeteoSyn.Api.Database;
using log4net;
using MN9.BravoMex;
using PetaPoco;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
{
    public class MeteoSynDatabase
    {
        private readonly PetaPoco.Database db;
        private readonly string meteoFolder;
        private readonly LocationUpateQuery _locationUpateQuery;
        private readonly LocationInsertQuery _locationInsertQuery;


        public MeteoSynDatabase(PetaPoco.Database database, string meteoFolder)
        {
            this.db = database;
            this.meteoFolder = meteoFolder;
            _locationUpateQuery = new LocationUpateQuery(db);
            _locationInsertQuery = new LocationInsertQuery(db);
        }

        /// <summary>
        /// Rewrites the source text of the first location with a fixed name; allok is never
        /// changed, so the result is always true and failures surface as exceptions.
        /// </summary>
        public bool FinalizeDatabase()
        {
            var allok = true;
            AllLocationsQuery allLocationsQuery = new AllLocationsQuery(db);
            var jamayen = allLocationsQuery.Execute().Where(l => l.Name == "Jan Mayen").FirstOrDefault();
            if (jamayen != null)
            {
                jamayen.DSource = "Meteonorm 8.1";
                _locationUpateQuery.Location = jamayen;
                _locationUpateQuery.Execute();
            }

            return allok;
        }

        public (bool, int) ImportPassedFiles(Dictionary<string, Guid> allPreviousFiles, bool onlyNewestMeteonormfiles)
        {
            // An empty dictionary returns (true, 0) before the folder is touched.
            if (allPreviousFiles.Count == 0)
            { return (true, 0); }
            var allok = true;
            if (!Directory.Exists(meteoFolder))
            {
                Directory.CreateDirectory(meteoFolder);
            }
            List<Location> locsFromPassedWbvFiles = new List<Location>();
            foreach (var previousFile in allPreviousFiles)
            {
                // Skips a path already taken under a different letter case, so only the first
                // spelling of each file is imported.
                if (locsFromPassedWbvFiles.Any(f => f.FileName.ToLower() == previousFile.Key.ToLower()))
                {
                    continue;
                }
                // Header reading runs outside the try below, so an unreadable file throws out of
                // this method instead of setting allok to false.
                var loc = WbvLocationMapper.WbvToLocation(WbvHeaderReader.GetHeader(previousFile.Key));
                loc.ID = previousFile.Value;
                loc.FileName = previousFile.Key;
                locsFromPassedWbvFiles.Add(loc);
            }

            var sum = 0;
            try
            {
                var distinctLocations = locsFromPassedWbvFiles.DistinctBy(l => l.FileName);
                if (onlyNewestMeteonormfiles)
                {
                    distinctLocations = RemoveOldMeteonormfiles(distinctLocations);
                }

                var lInsertListQuery = new LocationsInsertListQuery(db);
                lInsertListQuery.Locations = distinctLocations;
                var countInserted = lInsertListQuery.Execute();
                if (countInserted != null)
                {
                    // Counts every returned entry except strings starting with "Import error": for
                    // [row, "Import error: x", row] the sum is 2, and a null result leaves it 0.
                    sum = countInserted.Count(r => !(r is string s && s.StartsWith("Import error")));
                }
            }
            catch (Exception exception)
            {
                // An exception returns allok false with sum still 0; the logging is itself guarded
                // so it cannot escape the catch.
                allok = false;
                try
                {
                    var logger = LogManager.GetLogger(typeof(MeteoSynApi));
                    logger.Error("[QuickCheck] Error while importing files to db ", exception);
                }
                catch (Exception e) { }
            }

            return (allok, sum);
        }

        /// <summary>
        /// Drops locations of one data source whose source text lacks the current version string,
        /// taken from the wrapper's DSource.
        /// </summary>
        private List<Location> RemoveOldMeteonormfiles(IEnumerable<Location> distinctLocations)
        {
            // Default when the source text cannot be parsed; only a parsed version replaces it.
            decimal currentMVersion = 8.2M;

            try
            {
                // Only numeric characters and dots are kept before parsing, so "v8.1" yields 8.1,
                // while separate numbers run together: "8.1 b2" becomes "8.12".
                if (decimal.TryParse(
               new string(MN9Wrapper.SingletonInstance.DSource.Where(x => Char.IsNumber(x) || x == '.').ToArray()),
               NumberStyles.Float,
               CultureInfo.InvariantCulture,
               out var parsedMVersion))
                {
                    currentMVersion = parsedMVersion;
                }
            }
            catch (Exception)
            {
                // If reading DSource throws, the list is returned unfiltered.
                MeteoSynApi.HealthStatus.AddLog($"Problem parsing Meteonorm version]", HealthStatus.LogCategory.Warning);
                return distinctLocations.ToList();
            }

            try
            {
                // Only locations whose DSource contains the filtered source name, ignoring case,
                // are candidates for removal; all others stay.
                var meteonormFiles = distinctLocations.Where(l => l.DSource.ToLower().Contains("meteonorm"));
                // decimal.ToString follows the current culture, so a comma separator is turned
                // back into a dot: 8.1 under a comma culture gives "8,1", then "8.1". The parsed
                // scale is kept, so a parsed "8.10" only matches sources containing "8.10".
                var currentMeteoVAsString = currentMVersion.ToString().Replace(",", ".");
                // This Contains is a case-sensitive text match, so a source naming 8.15 also
                // counts as version 8.1.
                var versionsToBeRemoved = meteonormFiles.Where(l => !l.DSource.Contains(currentMeteoVAsString));
                distinctLocations = distinctLocations.Except(versionsToBeRemoved);
            }
            catch (Exception exception)
            {
                MeteoSynApi.HealthStatus.AddLog($"Could not remove old meteonorm locations] : " + exception.Message, HealthStatus.LogCategory.Warning);
                return distinctLocations.ToList();
            }
            return distinctLocations.ToList();
        }

        /// <summary>
        /// Maps full paths of .wbv files under the folder, subfolders included, to their database
        /// IDs, the paths compared ignoring case; files without a row or with an empty ID are left out.
        /// </summary>
        public Dictionary<string, Guid> GetListOfDbIdsOfFilesInWbvFolder()
        {
            var allFiles = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
            if (!Directory.Exists(meteoFolder))
            {
                Directory.CreateDirectory(meteoFolder);
            }

            DirectoryInfo directory = new DirectoryInfo(meteoFolder);
            var filesInDir = directory.GetFiles("*.wbv", SearchOption.AllDirectories);

            var locFiles = new LocationsGetViaFileQuery(db);
            // Lowercased paths go to the query and rows are matched back by lowercased FileName,
            // so the stored case does not matter.
            locFiles.FileNames = filesInDir.Select(x => x.FullName.ToLower()).ToList();
            var locationsInDb = locFiles.Execute();

            foreach (var file in filesInDir)
            {
                var loc = locationsInDb.FirstOrDefault(x => x.FileName.ToLower() == file.FullName.ToLower());
                if (loc != null)
                {
                    if (loc.ID != Guid.Empty && !allFiles.ContainsKey(file.FullName))
                    {
                        allFiles.Add(file.FullName, loc.ID);
                    }
                }
            };
            return allFiles;
        }

        public static bool WbvIsOldDwdData(Location location, FileInfo file)
        {
            // True only for Country "DEU", one fixed pair of start and end years, and a file whose
            // immediate parent folder is also named "DEU"; a file with no parent directory gives
            // false.
            return location.Country == "DEU" && location.GStart == 1981 && location.GEnd == 2010 && file.Directory?.Name == "DEU";
        }

        private bool HandleWmo(IEnumerable<string> wmoNumbers, Location loc, List<Location> wmos)
        {
            // The single & evaluates both operands, so the DSource comparison runs even without a
            // matching number; a location is added only when its WmoId is listed and its DSource
            // differs from the one excluded text.
            if (wmoNumbers.Where(w => w.Equals(loc.WmoId)).FirstOrDefault() != null &
                (loc.DSource != "DWD"))
            {
                wmos.Add(loc);
                return true;
            }
            return false;
        }

        public (List<DbVersion>, List<string>) GetDbInfos()
        {
            var addtionalErrorInfo = new List<string>();
            var dbversions = new List<DbVersion>();
            try
            {
                // The shared connection opened here is closed in finally whether reading succeeds
                // or throws.
                db.OpenSharedConnection();

                using (var cmd = db.Connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT ID, Version, Description, DateApplied FROM DbVersion ORDER BY DateApplied";
                    cmd.CommandType = System.Data.CommandType.Text;

                    using (var reader = cmd.ExecuteReader())
                    {
                        // capture ordinals once (names match SQL columns)
                        int ordId = reader.GetOrdinal("ID");
                        int ordVersion = reader.GetOrdinal("Version");
                        int ordDescription = reader.GetOrdinal("Description");
                        int ordDateApplied = reader.GetOrdinal("DateApplied");

                        while (reader.Read())
                        {
                            // Null columns get fallbacks (Guid.Empty, "0", "?") so no row is
                            // dropped for missing values.
                            var dbVersion = new DbVersion
                            {
                                ID = reader.IsDBNull(ordId) ? Guid.Empty : SafeGetGuid(reader, ordId),
                                Version = reader.IsDBNull(ordVersion) ? "0" : reader.GetString(ordVersion),
                                Description = reader.IsDBNull(ordDescription) ? "?" : reader.GetString(ordDescription),
                                DateApplied = SafeGetDate(reader, ordDateApplied, addtionalErrorInfo)
                            };

                            dbversions.Add(dbVersion);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Healthstatus Logging
                MeteoSynApi.HealthStatus.AddLog("Error while reading db-version at " + db.Connection.Database + " : " + ex.Message + " " + ex.InnerException?.Message, HealthStatus.LogCategory.Info);

                // info for the log-file
                addtionalErrorInfo.Add($"[GetDbInfos] Fehler beim Lesen aus der DbVersion-Tabelle.");
                addtionalErrorInfo.Add($"[Exception] {ex.GetType().FullName}: {ex.Message}");

                // Each extra diagnostic has its own try, so a failure while describing the error
                // only leaves that line out.
                try { addtionalErrorInfo.Add($"[DbLastSql] {db.LastSQL}"); } catch { }

                try { addtionalErrorInfo.Add($"[DbConnStr] {RemovePassword(db.Connection?.ConnectionString)}"); } catch { }
            }
            finally
            {
                try { db.CloseSharedConnection(); } catch { }
            }

            // The list can be partial: rows read before an exception are returned alongside the
            // diagnostics.
            return (dbversions, addtionalErrorInfo);
        }

        private static string RemovePassword(string connectionString)
        {
            // DbConnectionStringBuilder matches keys ignoring case, and removing an absent key is
            // harmless; a malformed string throws, which the caller's try swallows.
            if (string.IsNullOrEmpty(connectionString)) return connectionString;
            var builder = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = connectionString };
            builder.Remove("Password");
            builder.Remove("Pwd");
            builder.Remove("ssce:database password");
            return builder.ConnectionString;
        }

        private static Guid SafeGetGuid(System.Data.IDataRecord r, int ordinal)
        {
            // Accepts a Guid, a string Guid.TryParse can read, or a 16-byte array; anything else,
            // such as a 15-byte array, becomes Guid.Empty.
            object v = r.GetValue(ordinal);
            if (v is Guid g) return g;
            if (v is string s && Guid.TryParse(s, out var g2)) return g2;
            // possible bytes storage
            if (v is byte[] b && b.Length == 16) return new Guid(b);
            return Guid.Empty;
        }

        // multi-format DateTime converter
        private static DateTime SafeGetDate(System.Data.IDataRecord r, int ordinal, List<string> log)
        {
            // A database null returns default(DateTime) without a log line; past it, native values
            // get Kind Unspecified, and strings parse invariantly as local time converted to UTC,
            // then with the current culture.
            if (r.IsDBNull(ordinal)) return default;

            // Try native DateTime first
            object raw;
            try
            {
                // Long values between 62e9 and 1e13 are read as Unix milliseconds, between 1e9 and
                // 5e9 as Unix seconds, and other positive values as ticks: 1700000000 is seconds,
                // 1700000000000 milliseconds, and 50000000000 about 83 minutes after
                // DateTime.MinValue.
                raw = r.GetValue(ordinal);

                // native
                if (raw is DateTime dt) return DateTime.SpecifyKind(dt, DateTimeKind.Unspecified);

                // try strings
                if (raw is string s)
                {
                    // invariant ISO
                    if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal, out var parsed))
                        return parsed;

                    // fallback general parse
                    if (DateTime.TryParse(s, out parsed)) return parsed;
                }

                // try numeric (ticks or unix ms/seconds)
                if (raw is long l)
                {
                    // heuristics: ms since epoch
                    if (l > 62000000000L && l < 10000000000000L)
                        return DateTimeOffset.FromUnixTimeMilliseconds(l).DateTime;

                    // unix seconds
                    if (l > 1000000000L && l < 5000000000L) // seconds
                        return DateTimeOffset.FromUnixTimeSeconds(l).DateTime;

                    // otherwise try ticks
                    if (l > DateTime.MinValue.Ticks && l < DateTime.MaxValue.Ticks)
                        return new DateTime(l);
                }

                // A double is truncated and accepted only as Unix seconds in the same 1e9 to 5e9
                // range; other types, such as an int, fall through to the log line.
                if (raw is double d)
                {
                    // maybe seconds with fraction
                    var asLong = (long)d;
                    if (asLong > 1000000000L && asLong < 5000000000L)
                        return DateTimeOffset.FromUnixTimeSeconds(asLong).DateTime;
                }

                log.Add("[GetDbInfos] Konnte DateApplied nicht konvertieren (Typ: " + raw?.GetType().Name + ").");
                return default;
            }
            catch (Exception ex)
            {
                log.Add("[GetDbInfos] DateApplied-Konvertierung fehlgeschlagen: " + ex.Message);
                return default;
            }
        }
    }
}
