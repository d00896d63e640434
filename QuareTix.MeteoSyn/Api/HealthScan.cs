/*
 * Runs a diagnostic pass over a MeteoSyn installation and records every finding in the shared
 * static MeteoSynApi.HealthStatus. FullHealthScan resets that state and then runs three groups of
 * checks. The first covers existence and access of the user and master databases and of the
 * Meteonorm DLL and data files. The second checks the quality of the shipped weather files and the
 * Meteonorm version. The third looks for specific bad records, after which HealthStatus evaluates
 * the collected MainDiagnostics against the configured wbv path. Most checks catch their own
 * exceptions and report them as Aborted, so one failure does not stop the rest. Some checks also
 * change data: the Mn72 check deletes weather files and rewrites or deletes location rows, the
 * version check may verify and repair the user SQL CE file, and the hash check unloads and reloads
 * the Meteonorm data.
 */
#region Using
using QuareTix.MeteoSyn.Api.Database;
using QuareTix.MeteoSyn.Api.Helper;
using QuareTix.MeteoSyn.Api.Models;
using QuareTix.MeteoSyn.Models;
using log4net;
using MN9.SelraTor;
using PetaPoco;
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BravoMex;
using static MN9.BravoMex.MN9Wrapper;
using static QuareTix.MeteoSyn.Api.HealthStatus;
#endregion
namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// Keeps no scan results of its own; every verdict and log entry goes to the static
    /// MeteoSynApi.HealthStatus, so two instances scanning at once would write into the same state.
    /// </summary>
    public class HealthScan
    {
        #region privateFields
        /// <summary>
        /// Used only to write the error messages returned by MeteoSynDatabase.GetDbInfos; all other
        /// findings go to HealthStatus.AddLog.
        /// </summary>
        private readonly ILog log;
        /// <summary>
        /// User-database handle copied from api.db once in the constructor; every query object and
        /// MeteoSynDatabase here run against it, so if api.db is later reassigned this instance
        /// keeps using the old reference.
        /// </summary>
        private PetaPoco.Database db;
        private MeteoSynApi api;
        /// <summary>
        /// SQL CE connection string built from api.Config.Database rather than from
        /// HealthStatus.PathToUserDatabase; it is read only by VerifyAndRepairMeteoSynDB.
        /// </summary>
        private string repairEngineConnectionString;
        private string provider;
        #endregion
        #region Constructor
        /// <summary>
        /// Expects a fully set up api: besides db and Config.Database read here, the scans later
        /// read Config.WbvPath, Config.MndPath and MasterDbAccess from it.
        /// </summary>
        public HealthScan(MeteoSynApi api)
        {
            log = LogManager.GetLogger(typeof(HealthScan));
            this.api = api;
            db = api.db;
            provider = "System.Data.SqlServerCe.4.0";
            repairEngineConnectionString = "Data Source=" + api.Config.Database;
        }

        #endregion
        /// <summary>
        /// Runs all scans in a fixed order and returns the overall verdict computed by
        /// HealthStatus. Reset comes first so this run starts from the state Reset leaves, not from
        /// a previous run's diagnostics. The user-database condition check runs inside
        /// ExistentialHealthScan. Because it may verify and repair the SQL CE file, it therefore
        /// runs before the known-bug queries read from that database.
        /// </summary>
        public HealthStatus.StatusEvaluation FullHealthScan()
        {
            MeteoSynApi.HealthStatus.Reset();
            ExistentialHealthScan();
            CommonHealthScan();
            KnownBugsScan();

            // The evaluation gets the wbv path from config and returns the single StatusEvaluation
            // that FullHealthScan hands back to its caller.
            return MeteoSynApi.HealthStatus.EvaluateStatusAndMakeSuggestions(api.Config.WbvPath);
        }
        #region Private Methods

        #region HealthScan
        /// <summary>
        /// Checks if user and mastar database exist and are accessible
        /// </summary>
        private void ExistentialHealthScan()
        {
            // The user database must be present and usable. Without the copy flag,
            // CheckDbAccessibility also tests that its folder is writable and that SQL CE can
            // actually open the file.
            MeteoSynApi.HealthStatus.MainDiagnostics.UserDbExists = CheckDbExistence(MeteoSynApi.HealthStatus.PathToUserDatabase);
            MeteoSynApi.HealthStatus.MainDiagnostics.UserDbIsAccessible = CheckDbAccessibility(MeteoSynApi.HealthStatus.PathToUserDatabase);
            MeteoSynApi.HealthStatus.MainDiagnostics.MasterDbExists = CheckDbExistence(MeteoSynApi.HealthStatus.PathToMasterDatabase);
            // For the master database only copyability is tested. Passing true makes
            // CheckDbAccessibility run CanCopyToTemp after the folder check, instead of the write
            // test and the SQL CE open.
            MeteoSynApi.HealthStatus.MainDiagnostics.MasterDbIsCopyable = CheckDbAccessibility(MeteoSynApi.HealthStatus.PathToMasterDatabase,true);
            MeteoSynApi.HealthStatus.MainDiagnostics.MeteonormDllExists = MeteonormDLLIsAvailable();
            // Presence is checked apart from hashes, so a missing data file shows up under
            // MeteonormDataExists even though MeteonormFilesHaveValidHash also fails for it.
            MeteoSynApi.HealthStatus.MainDiagnostics.MeteonormDataExists = MeteonormDataIsAvailable();
            // This call unloads the Meteonorm data through SingletonInstance.DeInit and loads it
            // again afterwards, see MeteonormFilesHaveValidHash.
            MeteoSynApi.HealthStatus.MainDiagnostics.MeteonormFilesHaveValidHash =  MeteonormFilesHaveValidHash();
            // Sets four user-database diagnostics inside the call and logs their warnings, so the
            // returned DbVersionInfo is discarded here.
            CheckUserDbCondition();
        }
        #region CommonHealthScan
        /// <summary>
        /// Starts health scan which are not essential but important to improve quality for user
        /// </summary>
        private void CommonHealthScan()
        {
            // Each of the two checks has its own try, so a failure in the shipped-file check still
            // lets the version check run. CheckShippedFiles catches its own exceptions and reports
            // them as not in order, so they end up as HasError here rather than Aborted.
            try
            {
                if (!CheckShippedFiles().inordnung)
                {
                    // Only the summary is logged here; the individual missing locations are
                    // available from the public CheckShippedFiles tuple.
                    MeteoSynApi.HealthStatus.MainDiagnostics.ShippedFilesinUserDb = HealthStatus.StatusEvaluation.HasError;
                    MeteoSynApi.HealthStatus.AddLog("Not all shipped wbv files have valid paths", HealthStatus.LogCategory.Error);
                }
                else
                {
                    MeteoSynApi.HealthStatus.MainDiagnostics.ShippedFilesinUserDb = HealthStatus.StatusEvaluation.Healthy;
                }
            }
            catch (Exception)
            {
                MeteoSynApi.HealthStatus.MainDiagnostics.ShippedFilesinUserDb = HealthStatus.StatusEvaluation.Aborted;
            }
            try
            {
                // An older Meteonorm source is recorded as Outdated with a warning, not as an
                // error. Aborted is reached only by an exception that escapes
                // CheckForLatestMeteonormVersion, such as one from the location lookup that sits
                // before its try.
                if (!CheckForLatestMeteonormVersion())
                {
                    MeteoSynApi.HealthStatus.MainDiagnostics.MeteonormVersion = HealthStatus.StatusEvaluation.Outdated;
                    MeteoSynApi.HealthStatus.AddLog("Not latest Meteonorm version", HealthStatus.LogCategory.Warning);
                }
                else
                {
                    MeteoSynApi.HealthStatus.MainDiagnostics.MeteonormVersion = HealthStatus.StatusEvaluation.Healthy;
                }
            }
            catch (Exception)
            {
                MeteoSynApi.HealthStatus.MainDiagnostics.MeteonormVersion = HealthStatus.StatusEvaluation.Aborted;
            }
        }

        #endregion
        /// <summary>
        /// Scans for bugs which are known
        /// </summary>
        private void KnownBugsScan()
        {
            // The checks run one after another against the same user database. HasMn72Bug also
            // deletes files and rewrites location rows while it checks.
            MeteoSynApi.HealthStatus.MainDiagnostics.BugTurangiNZLHasTooHighGm = CheckForTurangiNewZealand();
            MeteoSynApi.HealthStatus.MainDiagnostics.BugMn72Error = HasMn72Bug();
            MeteoSynApi.HealthStatus.MainDiagnostics.BugTuerkishTranslationForHungary = CheckForTurkishCountryName();
            MeteoSynApi.HealthStatus.MainDiagnostics.BugCzechTranslationForVAE = CzechCountryCheck();
            MeteoSynApi.HealthStatus.MainDiagnostics.BugMn73HasWrongTimePeriod = CheckForWrongTimePeriod();
            MeteoSynApi.HealthStatus.MainDiagnostics.BugPrahaDoesNotExist = CheckForCzechLocation();
            MeteoSynApi.HealthStatus.MainDiagnostics.BugRomaniaHasWrongWmo3Code = CheckForWmo3CodeRomania();
            MeteoSynApi.HealthStatus.MainDiagnostics.BugSerbiaHasWrongWmo3Code = CheckForWmo3CodeSerbia();
            MeteoSynApi.HealthStatus.MainDiagnostics.BugIsleOfManDoesNotExist = CheckForIsleOfMan();
            MeteoSynApi.HealthStatus.MainDiagnostics.BugKaliakra = CheckForKaliakraBulgaria();
        }
        /// <summary>
        /// Result of CheckUserdatabaseForDbVersion. All flags default to false, which
        /// CheckUserDbCondition reads as outdated, not yet updated and unreadable, but not corrupt.
        /// </summary>
        public class DbVersionInfo
        {
            public bool HoldCurrentVersion;
            public bool UpdatedInCurrentVersionAtLeastOneTime;
            public bool HasNoErrors;
            public bool BadFormat;
        }
        /// <summary>
        /// Translates the version-check result into four diagnostics plus warning or error log
        /// entries. Example: when the reader returns early because db is null, the default
        /// DbVersionInfo gives UserDbCorruption Healthy, UserDatabaseVersion Outdated,
        /// CanGetUserDbMetaInfos HasError and UserDatabaseWasUpdatedAtLeastOneTime Pending.
        /// </summary>
        private DbVersionInfo CheckUserDbCondition()
        {
            try
            {
                DbVersionInfo result = CheckUserdatabaseForDbVersion();
                MeteoSynApi.HealthStatus.MainDiagnostics.UserDbCorruption = (result.BadFormat == true) ? HealthStatus.StatusEvaluation.HasError : HealthStatus.StatusEvaluation.Healthy;
                if (result.BadFormat == true)
                    MeteoSynApi.HealthStatus.AddLog("User database corrupt", HealthStatus.LogCategory.Error);
                MeteoSynApi.HealthStatus.MainDiagnostics.UserDatabaseVersion = (result.HoldCurrentVersion == false) ? HealthStatus.StatusEvaluation.Outdated : HealthStatus.StatusEvaluation.Healthy;
                if (result.HoldCurrentVersion == false)
                    MeteoSynApi.HealthStatus.AddLog("User database outdated", HealthStatus.LogCategory.Warning);
                MeteoSynApi.HealthStatus.MainDiagnostics.CanGetUserDbMetaInfos = (result.HasNoErrors == false) ? HealthStatus.StatusEvaluation.HasError : HealthStatus.StatusEvaluation.Healthy;
                if (result.HasNoErrors == false)
                    MeteoSynApi.HealthStatus.AddLog("Errors while reading versioninfo of userdatabase", HealthStatus.LogCategory.Error);
                MeteoSynApi.HealthStatus.MainDiagnostics.UserDatabaseWasUpdatedAtLeastOneTime = (result.UpdatedInCurrentVersionAtLeastOneTime == false) ? HealthStatus.StatusEvaluation.Pending : HealthStatus.StatusEvaluation.Healthy;
                if (result.UpdatedInCurrentVersionAtLeastOneTime == false)
                    MeteoSynApi.HealthStatus.AddLog("User database not yet updated", HealthStatus.LogCategory.Warning);
                return result;
            }
            catch (Exception e)
            {
                // The reader catches its own exceptions, so this path covers failures in the
                // mapping or logging itself. All four diagnostics become Aborted and an empty
                // DbVersionInfo is returned.
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error, System.Reflection.MethodBase.GetCurrentMethod().Name);
                MeteoSynApi.HealthStatus.MainDiagnostics.UserDbCorruption = HealthStatus.StatusEvaluation.Aborted;
                MeteoSynApi.HealthStatus.MainDiagnostics.UserDatabaseVersion = HealthStatus.StatusEvaluation.Aborted;
                MeteoSynApi.HealthStatus.MainDiagnostics.CanGetUserDbMetaInfos = HealthStatus.StatusEvaluation.Aborted;
                MeteoSynApi.HealthStatus.MainDiagnostics.UserDatabaseWasUpdatedAtLeastOneTime = HealthStatus.StatusEvaluation.Aborted;
            }
            return new DbVersionInfo();
        }

        /// <summary>
        /// Check if a DB-file exists
        /// </summary>
        /// <param name="pathToDb">Full path to database</param>
        /// <returns></returns>
        private HealthStatus.StatusEvaluation CheckDbExistence(string pathToDb)
        {
            try
            {
                // File.Exists returns false rather than throwing for a null, empty or inaccessible
                // path, so those cases also land here as HasError.
                if (!File.Exists(pathToDb))
                {
                    MeteoSynApi.HealthStatus.AddLog("MeteoSyn database does not exist at path " + pathToDb, HealthStatus.LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }

                return HealthStatus.StatusEvaluation.Healthy;
            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog("Sth. went wrong. Tried to check if MeteoSyn database exists at path " + pathToDb +
                                     ". Error " + e.Message + " " + e.InnerException?.Message, LogCategory.Error,
                    System.Reflection.MethodBase.GetCurrentMethod().Name);
                return HealthStatus.StatusEvaluation.Aborted;
            }
        }
        /// <summary>
        /// Checks access in rising cost: existence, a shared read open, the parent folder, and then
        /// one of two paths. With the flag set it runs a copy check; otherwise it runs a folder
        /// write test and a real SQL CE open. The first failing step logs its reason and returns
        /// HasError, while an unexpected exception yields Aborted.
        /// </summary>
        private HealthStatus.StatusEvaluation CheckDbAccessibility(string pathToDb, bool onlyCheckIfCopyable = false)
        {
            try
            {
                // --- 0) Grundchecks ---
                if (string.IsNullOrWhiteSpace(pathToDb) || !File.Exists(pathToDb))
                {
                    MeteoSynApi.HealthStatus.AddLog("DB not found: " + pathToDb, LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }

                // --- 1) Datei lesbar? ---
                if (!IsFileReadable(pathToDb))
                {
                    MeteoSynApi.HealthStatus.AddLog("DB not readable (access/lock): " + pathToDb, LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }

                // --- 2) Ordner existiert? ---
                var dir = Path.GetDirectoryName(pathToDb);
                // Path.GetDirectoryName returns null for a root path, which the null-or-empty test
                // catches here.
                if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                {
                    MeteoSynApi.HealthStatus.AddLog("DB folder does not exist: " + dir, LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }

                // With the flag set, the check ends after the copy test; the folder write test and
                // the SQL CE open below are skipped.
                if (onlyCheckIfCopyable)
                {
                    string reasonTemp;
                    if (CanCopyToTemp(pathToDb, out reasonTemp))
                        return HealthStatus.StatusEvaluation.Healthy;

                    MeteoSynApi.HealthStatus.AddLog("DB cannot be copied to temp: " + reasonTemp, LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }

                // --- 3) Ordner schreibbar? (wichtig für .lck) ---
                string writeErr;
                // The write test creates and deletes a uniquely named file in the database folder;
                // if that fails, its error text is appended to the error entry below.
                if (!IsDirectoryWritable(dir, out writeErr))
                {
                    // The access report is extra detail logged as a warning. Any failure while
                    // building it is swallowed, so the error entry after it is still written.
                    try
                    {
                        AccessReport diag = AccessDiagnostics.AccessDiagnostic(pathToDb);
                        MeteoSynApi.HealthStatus.AddLog(diag.ToLogString(), LogCategory.Warning);
                    }
                    catch { }
                    MeteoSynApi.HealthStatus.AddLog("DB folder not writable (SQL CE requires write permission for .lck): " + dir + ". " + writeErr, LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }

                // --- 4) Zusätzlich DB-Open versuchen ---
                var builder = new SqlCeConnectionStringBuilder
                {
                    DataSource = pathToDb
                };
                // Tells SQL CE to place its temporary files for this test open in the user's temp
                // path.
                builder["Temp File Directory"] = Path.GetTempPath();
                var conn = builder.ToString();

                try
                {
                    // The connection is opened and disposed at once; only whether Open throws
                    // matters, and its message becomes the logged reason.
                    using (var c = new SqlCeConnection(conn))
                        c.Open();
                }
                catch (Exception ex)
                {
                    MeteoSynApi.HealthStatus.AddLog("SQL CE open failed: " + ex.Message, LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }


                return HealthStatus.StatusEvaluation.Healthy;
            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error,
                    System.Reflection.MethodBase.GetCurrentMethod().Name);
                return HealthStatus.StatusEvaluation.Aborted;
            }
        }

        /// <summary>
        /// Check if bug Mn72 exists and tries to rebuild the locations
        /// </summary>
        /// <returns></returns>
        private HealthStatus.StatusEvaluation HasMn72Bug()
        {
            // Finds locations flagged by Location.HasMn72Bug and repairs them in place. Their
            // weather files are deleted and FileName is cleared. Rows whose DSource contains an
            // 'i' are deleted; all others get the current SingletonInstance.DSource with GStart
            // and GEnd set to 0. HasError is returned only if at least one file was actually
            // deleted, so flagged rows without an existing file are repaired yet reported Healthy.
            try
            {
                var mn72LocationIssues =
                    new AllLocationsQuery(db).Execute().Where(l => l.HasMn72Bug()).ToList();
                if (!mn72LocationIssues.Any())
                    return HealthStatus.StatusEvaluation.Healthy;

                bool firstEntryCandidate = false;
                var locationsToUpdate = new List<Location>();
                var locationesToDelete = new List<Location>();

                foreach (var location in mn72LocationIssues)
                {
                    // A failure on one location is logged and the loop goes on; that location has
                    // then been added to neither list, so the update and delete below leave it
                    // alone.
                    try
                    {
                        if (!string.IsNullOrEmpty(location.FileName) & File.Exists(location.FileName))
                        {
                            File.Delete(location.FileName);
                            firstEntryCandidate = true;
                        }

                        // FileName is cleared for every flagged location, whether or not a file
                        // existed.
                        location.FileName = "";

                        // Contains is case-sensitive, so only a lowercase 'i' anywhere in DSource
                        // sends the row to deletion.
                        if (location.DSource.Contains("i"))
                        {
                            locationesToDelete.Add(location);
                        }
                        else
                        {
                            location.DSource = SingletonInstance.DSource;
                            location.GStart = 0;
                            location.GEnd = 0;
                            locationsToUpdate.Add(location);
                        }
                    }
                    catch (Exception e)
                    {
                        MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    }
                }


                // The update runs before the delete. An exception in either makes the method
                // return Aborted even though files may already have been deleted in the loop
                // above.
                var updateRangeQuery = new LocationsUpdateListQuery(db) { Locations = locationsToUpdate };
                updateRangeQuery.Execute();

                var deleteRangeQuery = new LocationsDeleteQuery(db) { Locations = locationesToDelete };
                deleteRangeQuery.Execute();

                if (firstEntryCandidate)
                {
                    MeteoSynApi.HealthStatus.AddLog("Mn72 bug found", LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }

                return HealthStatus.StatusEvaluation.Healthy;
            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error,
                    System.Reflection.MethodBase.GetCurrentMethod().Name);
                return HealthStatus.StatusEvaluation.Aborted;
            }
        }

        /// <summary>
        /// Check if all files which are shipped with the wbv are in the users database with the orginial path + if they exist
        /// </summary>
        /// <returns></returns>
        public (bool inordnung, List<Location> missingLocations, List<Location> filePathMissingLocations) CheckShippedFiles()
        {
            // The flag is true only when both lists from PrepareLists are empty. On an exception
            // the flag is false and both lists are empty, so the cause appears only in the log.
            try
            {
                var lists = PrepareLists();

                if (lists.filePathMissingLocations.Count == 0 && lists.missingLocations.Count == 0)
                {
                    return (true, lists.missingLocations, lists.filePathMissingLocations);
                }

                return (false, lists.missingLocations, lists.filePathMissingLocations);
            }

            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return (false, new List<Location>(), new List<Location>());
            }
        }

        /// <summary>
        /// Bug where there are 2 columns hold country names in the American-language which should not be.
        /// Causing problems for czech users
        /// </summary>
        /// <returns></returns>
        private HealthStatus.StatusEvaluation CzechCountryCheck()
        {
            try
            {
                // Reads the first row from CzechCountryCheckQuery and tests its deu column. An
                // empty result leaves result null, and the NullReferenceException that follows is
                // caught below as Aborted.
                var result = new CzechCountryCheckQuery(db).Execute().FirstOrDefault();

                // Lower-casing makes the test case-insensitive, so 'Emirate' and 'emirate' both
                // count as correct.
                if (!result.deu.ToLower().Contains("emirate"))
                {
                    MeteoSynApi.HealthStatus.AddLog("Czech wrong transalation VAE", LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }

                return HealthStatus.StatusEvaluation.Healthy;
            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return HealthStatus.StatusEvaluation.Aborted;
            }
        }


        /// <summary>
        /// check if downloaded services are same or newer version as in the software
        /// </summary>
        /// <returns></returns>
        private bool CheckForLatestMeteonormVersion()
        {
            // The Hammerfest record in NOR serves as the reference location; its DSource is
            // compared against SingletonInstance.DSource. The lookup sits outside the try, so an
            // exception here propagates to CommonHealthScan, which records Aborted.
            var hammer = api.GetLocationByNameAndCountry("Hammerfest", "NOR");
            try
            {

                if (hammer.DSource.Contains("Meteonorm"))
                {
                    // Both strings are reduced to their digits and dots. For example, 'Meteonorm
                    // 7.3' becomes '7.3', which parses with the invariant culture to 7.3m. A text
                    // such as '8.1.2' keeps both dots, fails to parse, and falls through to the
                    // substring test below.
                    var desiredVersion = new string(SingletonInstance.DSource.Where(x => Char.IsNumber(x) || x == '.').ToArray());
                    var currentVersion = new string(hammer.DSource.Where(x => char.IsNumber(x) || x == '.')
                        .ToArray());

                    bool isParsingSucceeded = decimal.TryParse(currentVersion, NumberStyles.Float, CultureInfo.InvariantCulture, out var currentDecimalVersion);
                    if (decimal.TryParse(desiredVersion, NumberStyles.Float, CultureInfo.InvariantCulture, out var desiredDecimalVersion) && isParsingSucceeded == true)
                    {
                        // Equal or newer counts as current: user 8.0 against desired 7.3 returns
                        // true, and user 7.3 against desired 8.0 returns false.
                        if (currentDecimalVersion < desiredDecimalVersion)
                            return false;
                        return true;
                    }

                    // Faulback if both numbers can not be read correctly
                    if (hammer.DSource.Contains(SingletonInstance.DSource))
                        return true;

                    // Reached when parsing fails and the reference DSource does not contain the
                    // whole SingletonInstance.DSource text.
                    return false;
                }

                // A reference DSource without 'Meteonorm' counts as not up to date.
                return false;
            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error, System.Reflection.MethodBase.GetCurrentMethod().Name);
                //faulback if program cannot compare versionnumber
                if (hammer.DSource.Contains(SingletonInstance.DSource))
                    return true;
                return false;
            }

        }


        /// <summary>
        /// Check for 1991 Bug for MN73
        /// </summary>
        /// <returns></returns>
        private HealthStatus.StatusEvaluation CheckForWrongTimePeriod()
        {
            try
            {
                // Only locations whose DSource is exactly 'Meteonorm 7.3' are looked at. Any of
                // them with GStart other than 1991 makes the check fail, and having no such
                // locations counts as Healthy.
                var mn73Locations = api.GetAllLocations().Where(l => l.DSource == "Meteonorm 7.3");


                if (mn73Locations.Count() == 0)
                    return HealthStatus.StatusEvaluation.Healthy;

                bool errorCandidate = false;

                if (mn73Locations.Any(l => l.GStart != 1991))
                {
                    errorCandidate = true;
                }

                if (errorCandidate)
                {
                    MeteoSynApi.HealthStatus.AddLog("Mn73 locations have bad parameters", LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }

                return HealthStatus.StatusEvaluation.Healthy;

            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return HealthStatus.StatusEvaluation.Aborted;
            }

        }

        /// <summary>
        /// Check if dll for meteonorm is available
        /// </summary>
        /// <returns></returns>
        private HealthStatus.StatusEvaluation MeteonormDLLIsAvailable()
        {
            try
            {
                // Only the presence of the file at the path SingletonInstance reports is tested;
                // its content is checked by MeteonormFilesHaveValidHash.
                var path = SingletonInstance.GetPathToMeteonormDLL();

                if (!File.Exists(path))
                {
                    MeteoSynApi.HealthStatus.AddLog("Meteonorm DLL not found at " + path, LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }

                return HealthStatus.StatusEvaluation.Healthy;
            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return HealthStatus.StatusEvaluation.Aborted;
            }

        }

        /// <summary>
        /// Compares each expected data file and the Meteonorm DLL against the hashes in
        /// OriginalMethodsAndClasses. The data files are released with DeInit first and reloaded
        /// from api.Config.MndPath in finally. This restores the Meteonorm state whether the check
        /// passes, fails or throws.
        /// </summary>
        private HealthStatus.StatusEvaluation MeteonormFilesHaveValidHash()
        {
            try
            {
                var pathToMeteonomr = SingletonInstance.GetPathToMeteonormDLL();

                //release Connection to all data files otherwise invalid because in use
                SingletonInstance.DeInit();

                var fullpathDatadir = Path.GetFullPath(api.Config.MndPath);

                // From how Item1 and Item2 are used below, each entry pairs a file name relative
                // to MndPath with its expected hash.
                var checksumOfFiles = OriginalMethodsAndClasses.expectedDataFilesWithHash;
                var ncfileAnalyzer = new NetCDFAnalyzer();
                var wrongDataHashForfiles = checksumOfFiles.Where(x => {
                    var pathToFile = Path.Combine(fullpathDatadir, x.Item1);
                    // A missing file counts as a hash mismatch, so it is listed here as well as in
                    // MeteonormDataIsAvailable.
                    if (!File.Exists(pathToFile)) return true;
                    // Data file hashes are compared ignoring case.
                    return !string.Equals(ncfileAnalyzer.GetHashOfFileAndWriteToConsole(pathToFile), x.Item2, StringComparison.OrdinalIgnoreCase);
                })
                .Select(x => x.Item1)
                .ToList();

                var filesWithWrongCheckSum = wrongDataHashForfiles;

                // The DLL hash is compared with != and therefore case-sensitively, unlike the data
                // files. Its full path is then added to the list of relative data-file names used
                // in the log entry.
                var dllCorrupt = ncfileAnalyzer.GetHashOfFileAndWriteToConsole(pathToMeteonomr) != OriginalMethodsAndClasses.expectedDLLHash;
                if (dllCorrupt)
                    filesWithWrongCheckSum.Add(pathToMeteonomr);

                if (!filesWithWrongCheckSum.Any())
                {
                    return HealthStatus.StatusEvaluation.Healthy;
                }

                MeteoSynApi.HealthStatus.AddLog("Meteonorm data has wrong version or is corrupt : "
                        + string.Join(", ", filesWithWrongCheckSum)
                        + ". Please consider replacing these files or reinstalling.",
                        LogCategory.Error);
                return HealthStatus.StatusEvaluation.HasError;
            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return HealthStatus.StatusEvaluation.Aborted;
            }
            finally
            {
                //back to original state
                SingletonInstance.Init(Path.GetFullPath(api.Config.MndPath));
            }
        }
        private HealthStatus.StatusEvaluation MeteonormDataIsAvailable()
        {
            try
            {
                var fullpathDatadir = Path.GetFullPath(api.Config.MndPath);
                // Only presence under the fully resolved MndPath is checked; a relative MndPath
                // resolves against the current working directory.
                var missingfiles = OriginalMethodsAndClasses.expectedDataFilesWithHash.Select(s => s.Item1).Where(file => !File.Exists(Path.Combine(fullpathDatadir, file))).ToList();
                if (!missingfiles.Any()) return HealthStatus.StatusEvaluation.Healthy;

                MeteoSynApi.HealthStatus.AddLog("Meteonorm data is missing : "
                        + string.Join(", ", missingfiles)
                        + ". Please consider reinstalling.",
                        LogCategory.Error);
                return HealthStatus.StatusEvaluation.HasError;
            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return HealthStatus.StatusEvaluation.Aborted;
            }

        }


        /// <summary>
        /// Probelms with missing praha records in Mn8.X AllCities
        /// </summary>
        /// <returns></returns>
        private HealthStatus.StatusEvaluation CheckForCzechLocation()
        {
            try
            {
                // The check fails only when no Praha record in CZE is found; the record's data are
                // not inspected.
                var praha = api.GetLocationByNameAndCountry("Praha", "CZE");
                if (praha == null)
                {
                    MeteoSynApi.HealthStatus.AddLog("Praha not found", LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }

                return HealthStatus.StatusEvaluation.Healthy;
            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return HealthStatus.StatusEvaluation.Aborted;
            }

        }

        /// <summary>
        /// Bug where location Bukarest has wrong country name, no Wmo3 code
        /// </summary>
        /// <returns></returns>
        private HealthStatus.StatusEvaluation CheckForWmo3CodeRomania()
        {
            try
            {
                // Two lookups for the same name: a record under 'ROM' must not exist, and the one
                // under 'ROU' must exist and carry Country 'ROU'. If the 'ROU' lookup returns
                // null, reading Country throws and the catch reports Aborted.
                var bukarest = api.GetLocationByNameAndCountry("Bucuresti", "ROM");
                var bukarest2 = api.GetLocationByNameAndCountry("Bucuresti", "ROU");
                if (!(bukarest == null) || bukarest2.Country != "ROU")
                {
                    MeteoSynApi.HealthStatus.AddLog("Bukarest has wrong country code", LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }

                return HealthStatus.StatusEvaluation.Healthy;
            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return HealthStatus.StatusEvaluation.Aborted;
            }

        }


        /// <summary>
        /// Check for problem where serbia has no location because of no Wmo3 code
        /// </summary>
        /// <returns></returns>
        private HealthStatus.StatusEvaluation CheckForWmo3CodeSerbia()
        {
            try
            {
                // Fails when the name list for 'SRB' is null or empty; one name is enough to pass.
                var locations = api.GetLocationNamesForCountry("SRB");
                if (!(locations != null && locations.Count > 0))
                {
                    MeteoSynApi.HealthStatus.AddLog("Serbia has wrong Wmo3 code", LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }

                return HealthStatus.StatusEvaluation.Healthy;
            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return HealthStatus.StatusEvaluation.Aborted;
            }

        }

        /// <summary>
        /// Problem where island of man does not exist on query for country list
        /// </summary>
        /// <returns></returns>
        private HealthStatus.StatusEvaluation CheckForIsleOfMan()
        {
            try
            {
                // Takes the first country whose wmo3 is 'IMN' and requires its eng name to equal
                // 'Isle of Man' exactly, case included.
                var country = new AllCountriesQuery(db).Execute().FirstOrDefault(x => x.wmo3.Equals("IMN"));
                if (country == null || !country.eng.Equals("Isle of Man"))
                {
                    MeteoSynApi.HealthStatus.AddLog("Isle of man does not exist", LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }

                return HealthStatus.StatusEvaluation.Healthy;
            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return HealthStatus.StatusEvaluation.Aborted;
            }
        }

        private HealthStatus.StatusEvaluation CheckForKaliakraBulgaria()
        {
            try
            {
                // A missing record or a Gm of 1600000 or more fails the check.
                var kaliakra = api.GetLocationByNameAndCountry("Kaliakra ", "BGR");
                if (kaliakra == null || kaliakra.Gm >= 1600000)
                {
                    MeteoSynApi.HealthStatus.AddLog("Kaliakra has bad weatherdata", LogCategory.Info);
                    return StatusEvaluation.HasError;
                }

                return HealthStatus.StatusEvaluation.Healthy;
            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return HealthStatus.StatusEvaluation.Aborted;
            }
        }
        /// <summary>
        /// Problem where username has turkish letters and the turkish translation for Hungary is not correct
        /// </summary>
        /// <returns></returns>
        private HealthStatus.StatusEvaluation CheckForTurkishCountryName()
        {
            try
            {
                // Countries come sorted by Turkish name. The first whose tur column is exactly
                // 'Macaristan' must have deu 'Ungarn', and finding no such country also fails.
                var landTR = api.GetAllCountries(Sortlanguage.Tur).FirstOrDefault(c => c.tur.Equals("Macaristan"));
                if (landTR == null || !landTR.deu.Equals("Ungarn"))
                {
                    MeteoSynApi.HealthStatus.AddLog("Wrong translation Turkey Hungary", LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }

                return HealthStatus.StatusEvaluation.Healthy;
            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return HealthStatus.StatusEvaluation.Aborted;
            }
        }

        /// <summary>
        /// Check for version of user and master-database
        /// </summary>
        /// <returns></returns>
        private DbVersionInfo CheckUserdatabaseForDbVersion()
        {
            // Builds a DbVersionInfo from the version rows of the user database. It also sets
            // DatabaseCompleteUpdate.CurrentDatabaseVersion from the master database and records
            // both versions in HealthStatus. Later code reading CurrentDatabaseVersion therefore
            // sees the value set here.
            try
            {
                var result = new DbVersionInfo();
                // These early returns, and the one for null versions below, hand back the default
                // DbVersionInfo. CheckUserDbCondition turns it into Outdated, Pending and a
                // meta-info error.
                if (db == null)
                {
                    var message = "[DbVersion][Error : No user-database assigned]" + string.Format("[{0}]", MeteoSynApi.HealthStatus.PathToUserDatabase);
                    MeteoSynApi.HealthStatus.AddLog(message, LogCategory.Error);
                    return result;
                }
                if (String.IsNullOrEmpty(MeteoSynApi.HealthStatus.PathToUserDatabase))
                {
                    var message = "[DbVersion][Error : No user-database assigned]" + string.Format("[{0}]", MeteoSynApi.HealthStatus.PathToUserDatabase);
                    MeteoSynApi.HealthStatus.AddLog(message, LogCategory.Error);
                    return result;
                }

                // MeteoSynDatabase wraps the same db handle together with the wbv path; GetDbInfos
                // returns the version rows and a list of error messages as a tuple.
                var sdb = new MeteoSynDatabase(db, api.Config.WbvPath);
                var (wbvVersions, errorMessages) = sdb.GetDbInfos();
                // Errors are written to log4net. If any mentions an SqlCeException, the file is
                // verified and repaired once and the infos are read again, and the second read's
                // rows and errors replace the first.
                if (errorMessages.Count > 0)
                {
                    if (errorMessages.Any(l => l.Contains("System.Data.SqlServerCe.SqlCeException")))
                    {
                        VerifyAndRepairMeteoSynDB();
                        (wbvVersions, errorMessages) = (new MeteoSynDatabase(db, api.Config.WbvPath)).GetDbInfos();
                    }
                    foreach (var errorMessage in errorMessages)
                    {
                        log.Error(errorMessage);
                    }
                }
                var versions = wbvVersions;
                if (versions == null)
                {
                    var message = "[DbVersion][Error : No version infos in current user-database]" + string.Format("[{0}]", MeteoSynApi.HealthStatus.PathToUserDatabase);
                    MeteoSynApi.HealthStatus.AddLog(message, LogCategory.Error);
                    return result;
                }

                bool userDatabaseHasCurrentVersion = false;
                bool userDatabaseHasBeenUpdatedCurrentVersion = false;
                int index = 1;
                bool hasNoErrors = true;
                // The master version becomes the target the user database is compared against.
                // Example: a master version of 0.5 is below 1M, so it is logged as invalid and
                // 2.0m is used instead, the same fallback as when the version cannot be read.
                var masterVersion = api.MasterDbAccess.GetDatabaseInfoOfMasterDb();
                if (masterVersion.success)
                {
                    MeteoSynApi.HealthStatus.MasterDatabaseVersion = masterVersion.version;
                    if (masterVersion.version >= 1M)
                        DatabaseCompleteUpdate.CurrentDatabaseVersion = masterVersion.version;
                    else
                    {
                        var message = string.Format("[DbVersion][Invalid master-db-version read : {0}]", masterVersion.version) +
                             string.Format("[{0}]", MeteoSynApi.HealthStatus.PathToUserDatabase);
                        MeteoSynApi.HealthStatus.AddLog(message, LogCategory.Error);
                        DatabaseCompleteUpdate.CurrentDatabaseVersion = 2.0m;
                    }
                }
                else
                {
                    var message = "[DbVersion][Cannot read master-db-version]" + string.Format("[{0}]", MeteoSynApi.HealthStatus.PathToUserDatabase);
                    MeteoSynApi.HealthStatus.AddLog(message, LogCategory.Error);
                    // fallback value
                    DatabaseCompleteUpdate.CurrentDatabaseVersion = 2.0m;
                }
                // A row counts as current when its Version text parses to exactly
                // CurrentDatabaseVersion, and one matching row is enough.
                // HealthStatus.UserDatabaseVersion is overwritten by each parsed row, so it ends
                // up holding the last one.
                foreach (var version in versions)
                {
                    if (version == null)
                    {
                        var message = "[DbVersion][Cannot read db-info]" + string.Format("[{0}]", MeteoSynApi.HealthStatus.PathToUserDatabase);
                        MeteoSynApi.HealthStatus.AddLog(message, LogCategory.Error);
                        hasNoErrors = false;
                        continue;
                    }
                    try
                    {
                        // A row with null Version is logged but, unlike a null row, does not clear
                        // hasNoErrors.
                        if (version.Version == null)
                        {
                            var message = string.Format("[DbVersion][Cannot read db-info {0}/{1}]", index, versions.Count) +
                                 string.Format("[{0}]", MeteoSynApi.HealthStatus.PathToUserDatabase);
                            MeteoSynApi.HealthStatus.AddLog(message, LogCategory.Error);
                            continue;
                        }


                        // Text that does not parse is skipped silently. Example: '2.00' parses to
                        // 2.00m, which equals 2.0m because decimal comparison ignores trailing
                        // zeros.
                        if (decimal.TryParse(version.Version, NumberStyles.Float, CultureInfo.InvariantCulture,
                                out var userDbVersion))
                        {

                            MeteoSynApi.HealthStatus.UserDatabaseVersion = userDbVersion;
                            //Contains info about if user database has db version that all current functionality is available 
                            if (userDbVersion == DatabaseCompleteUpdate.CurrentDatabaseVersion)
                            {
                                // The 'updated' description is only looked at on a matching row. A
                                // null Description would throw on ToLower and be caught below,
                                // clearing hasNoErrors after this flag is already set.
                                userDatabaseHasCurrentVersion = true;
                                //Contains info about if user database has been updated at least one time
                                if (version.Description.ToLower().Contains("updated"))
                                    userDatabaseHasBeenUpdatedCurrentVersion = true;

                            }

                        }
                    }
                    catch (Exception e)
                    {
                        var message = string.Format("[DbVersion][Cannot read db-info {0}/{1} : {2}]", index, versions.Count, e.Message) +
                             string.Format("[{0}]", MeteoSynApi.HealthStatus.PathToUserDatabase);
                        MeteoSynApi.HealthStatus.AddLog(message, LogCategory.Error);
                        hasNoErrors = false;
                    }

                    index++;
                }

                // BadFormat stays false here and on the early returns above; only the catch
                // below sets it.
                result.BadFormat = false;
                // HoldCurrentVersion is true if any row matched, even when other rows failed to
                // read.
                result.HoldCurrentVersion = userDatabaseHasCurrentVersion;
                result.UpdatedInCurrentVersionAtLeastOneTime = userDatabaseHasBeenUpdatedCurrentVersion;
                result.HasNoErrors = hasNoErrors;
                return result;
            }
            catch (Exception e)
            {
                // Any exception outside the per-row handling returns BadFormat true, which
                // CheckUserDbCondition reports as user-database corruption.
                var message = "$[DbVersion][Error : " + e.Message + "]" + string.Format("[{0}]", MeteoSynApi.HealthStatus.PathToUserDatabase);
                MeteoSynApi.HealthStatus.AddLog(message, LogCategory.Error);
                return new DbVersionInfo { BadFormat = true };
            }

        }

        private HealthStatus.StatusEvaluation CheckForTurangiNewZealand()
        {
            try
            {
                // A missing Turangi record in NZL or a Gm of 2065294.0 or more fails the check.
                var turangi = api.GetLocationByNameAndCountry("Turangi", "NZL");
                if (turangi == null || turangi.Gm >= 2065294.0)
                {
                    MeteoSynApi.HealthStatus.AddLog("Turangi NZL has too high Gm", LogCategory.Error);
                    return HealthStatus.StatusEvaluation.HasError;
                }

                return HealthStatus.StatusEvaluation.Healthy;
            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog(string.Format("{0} {1}", e.Message, e.InnerException?.Message), LogCategory.Error, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return HealthStatus.StatusEvaluation.Aborted;
            }
        }

        /// <summary>
        /// Opens the file for reading while allowing others to read and write. A file already open
        /// elsewhere still counts as readable unless that other handle denies sharing, and any
        /// exception means false.
        /// </summary>
        private bool IsFileReadable(string path)
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                return true;
            }
            catch
            {
                return false;
            }
            finally { if (fs != null) fs.Dispose(); }
        }

        /// <summary>
        /// Checks that a copy could be made without making one. The source must exist and be
        /// readable, a temp subfolder must be creatable and writable, and the temp drive needs room
        /// for the file plus 4 MiB. Example: a 100 MiB database needs at least 104 MiB free. reason
        /// stays null on success and names the failed step otherwise.
        /// </summary>
        private bool CanCopyToTemp(string sourcePath, out string reason)
        {
            reason = null;

            try
            {
                if (!File.Exists(sourcePath)) { reason = "source not found"; return false; }
                if (!IsFileReadable(sourcePath)) { reason = "source locked/not readable"; return false; }

                var dir = Path.Combine(Path.GetTempPath(), "MeteoSyn", "SdfCopyCheck");
                // CreateDirectory does nothing if the folder already exists, so repeated scans
                // reuse it.
                Directory.CreateDirectory(dir);

                string err;
                if (!IsDirectoryWritable(dir, out err))
                {
                    reason = "temp dir not writable: " + err;
                    return false;
                }

                long srcLen = new FileInfo(sourcePath).Length;
                // Free space is read from the drive that holds the temp folder, not the one
                // holding the source.
                var drive = new DriveInfo(Path.GetPathRoot(dir));
                if (drive.AvailableFreeSpace < (srcLen + 4L * 1024 * 1024))
                {
                    reason = "not enough free space in temp drive";
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                reason = e.GetType().Name + ": " + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Proves write access by creating a new file with a GUID-based name, writing one byte and
        /// deleting it. CreateNew with a fresh GUID never overwrites an existing file. On failure
        /// it tries to remove a leftover test file and returns the exception type and message in
        /// err.
        /// </summary>
        private bool IsDirectoryWritable(string directoryPath, out string err)
        {
            err = null;
            var testFile = Path.Combine(directoryPath, ".__writetest_" + Guid.NewGuid().ToString("N") + ".tmp");
            try
            {
                using (var fs = new FileStream(testFile, FileMode.CreateNew, FileAccess.Write, FileShare.Read))
                    fs.WriteByte(0);
                File.Delete(testFile);
                return true;
            }
            catch (Exception e)
            {
                try { if (File.Exists(testFile)) File.Delete(testFile); } catch { }
                err = e.GetType().Name + ": " + e.Message;
                return false;
            }
        }



        /// <summary>
        /// For every shipped location from the master database, finds matching non-Meteonorm rows
        /// in the user database by name, coordinates rounded to 6 decimals, DSource and Gm. A
        /// shipped location with no match goes to missingLocations. A match whose FileName is empty
        /// or points to no existing file goes to filePathMissingLocations.
        /// </summary>
        private (List<Location> missingLocations, List<Location> filePathMissingLocations) PrepareLists()
        {
            List<Location> shippedLocations = api.MasterDbAccess.GetShippedLocationsFromMasterDb();
            List<Location> allLocations = new AllLocationsQuery(db).Execute();

            var filePathMissingLocations = new List<Location>();
            var missingLocations = new List<Location>();


            // use dsource not only filename 
            foreach (var shippedLocation in shippedLocations)
            {
                // Rounding absorbs tiny floating-point differences: 47.1234567 and 47.1234571 both
                // round to 47.123457 and match. Gm, by contrast, must be exactly equal.
                var shippedLocationMatchesList = (from userEntry in allLocations
                                                  where userEntry.Name == shippedLocation.Name &&
                                                  Math.Round(userEntry.Lat, 6) == Math.Round(shippedLocation.Lat, 6) &&
                                                  Math.Round(userEntry.Lon, 6) == Math.Round(shippedLocation.Lon, 6) &&
                                                  userEntry.DSource == shippedLocation.DSource &&
                                                  userEntry.Gm == shippedLocation.Gm &&
                                                  !userEntry.DSource.Contains("Meteonorm")
                                                  select userEntry).ToList();

                // When several user rows match, rows with an empty FileName are preferred. If
                // every row has a file name, copies whose name ends in a bracketed number before
                // the extension are dropped.
                if (shippedLocationMatchesList.Count > 1)
                {
                    var nullValues = shippedLocationMatchesList.Where(m => string.IsNullOrEmpty(m.FileName)).Count();
                    if (nullValues == 0)
                    {
                        // Example: 'station(2).wbv' matches and is dropped, while 'station.wbv'
                        // and 'station(2)x.wbv' do not match and are kept. If every row has such a
                        // suffix, the list becomes empty and the shipped location is reported as
                        // missing.
                        Regex numberInBracketsAtEnd = new Regex(@"\(\d+\)(?=\.[^.]+$)"); // makes sure it is a bracket at the end right before the file end
                        shippedLocationMatchesList = shippedLocationMatchesList.Where(m => !numberInBracketsAtEnd.IsMatch(m.FileName)).ToList();
                    }
                    else if (nullValues >= 1)
                    {
                        shippedLocationMatchesList =
                            shippedLocationMatchesList.Where(m => string.IsNullOrEmpty(m.FileName)).ToList();
                    }
                }


                // After the filtering above, the first remaining row in the order returned by
                // AllLocationsQuery is the one judged.
                var matchingItem = shippedLocationMatchesList.FirstOrDefault();

                if (matchingItem == null)
                {
                    missingLocations.Add(shippedLocation);
                    continue;
                }

                if (string.IsNullOrEmpty(matchingItem.FileName) || !File.Exists(matchingItem.FileName))
                {
                    filePathMissingLocations.Add(matchingItem);
                }
            }



            return (missingLocations, filePathMissingLocations);

        }

        /// <summary>
        /// Runs SqlCeEngine.Verify on the database from repairEngineConnectionString and, if that
        /// fails, Repair with DeleteCorruptedRows. It returns true only when verification passes.
        /// After a repair attempt it returns false whether or not Repair threw, and every outcome
        /// is logged rather than thrown.
        /// </summary>
        private bool VerifyAndRepairMeteoSynDB()
        {
            MeteoSynApi.HealthStatus.AddLog("Starting database verification " + repairEngineConnectionString, HealthStatus.LogCategory.Info);

            try
            {
                // The using statement covers the whole if/else below, so the engine is disposed
                // after both the verify and the repair.
                using (var sqlEngine = new SqlCeEngine(repairEngineConnectionString))
                if (!sqlEngine.Verify())
                {
                    MeteoSynApi.HealthStatus.AddLog("Database is corrupted. Try repairing...", HealthStatus.LogCategory.Error);

                    try
                    {
                        sqlEngine.Repair(null, RepairOption.DeleteCorruptedRows);
                    }
                    catch (SqlCeException e)
                    {
                        // A sharing violation gets its own message; any other SqlCeException logs
                        // the raw message and inner message.
                        if (e.Message.Contains("There is a file sharing violation"))
                            MeteoSynApi.HealthStatus.AddLog("Cannot repair because another process is using the file", HealthStatus.LogCategory.Error);
                        else
                            MeteoSynApi.HealthStatus.AddLog("Repairing failed. " + e.Message + " " + e.InnerException?.Message + " ", HealthStatus.LogCategory.Error);
                    }
                }
                else
                {
                    return true; //no need to repair. No exception to throw
                }

            }
            catch (Exception e)
            {
                MeteoSynApi.HealthStatus.AddLog("Repairing failed. " + e.Message + " " + e.InnerException?.Message + " ", HealthStatus.LogCategory.Error);
            }
            //No correct workaround found
            return false;
        }

        #endregion
        #endregion
    }
}
