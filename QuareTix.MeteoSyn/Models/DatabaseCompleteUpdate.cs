/*
 * Holds the state of a full check-up of the MeteoSyn meteo folder. The constructor works out the
 * meteo folder, the WBV folder and the database path, stores the injected location queries, and
 * builds the confidence and action lookup lists. Problems are written into Log instead of being
 * thrown. Initialize then loads database entries and WBV files, starts an empty Findings list, and
 * succeeds only when ErrorCount finds no error entries, which IsInitialzed also requires. The
 * summary properties count findings per confidence band, and CurrentMode picks the report mode for
 * the current Phase. Static helpers reset the user database from the master file, and InitBackup
 * requests a backup before changes are made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CircularProgressBar;
using Dapper;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Helper;
using Infragistics.Win;
using log4net;
using Microsoft.WindowsAPICodePack.Taskbar;
using Newtonsoft.Json.Bson;

using QuareTix.MeteoSyn.Api.Database;
using QuareTix.MeteoSyn.Api.Infrastructure;
using Location = QuareTix.MeteoSyn.Api.Location;

namespace QuareTix.MeteoSyn.Models
{
    public partial class DatabaseCompleteUpdate
    {
        public int MainProgress;
        public string InfoPopupContent = String.Empty;
        public string InfoPopupTitle = String.Empty;
        public string PathToNotDeletedFile = String.Empty;

        /// <summary>
        /// Static, so every instance shares the same startup location and selected location.
        /// </summary>
        public static Location StartupLocation;
        public static Location CurrentlySelectedLocation;
        public List<string> HiddenColumnListFirstLevel = new List<string>();
        public List<string> HiddenColumnListDeeperLevel = new List<string>();

        //used for taskbar icon
        public TaskbarManager taskbarProcess;
        public IntPtr taskbarWindowHandle;


        /// <summary>
        /// Set only when the constructor finds a "wbv" subfolder; otherwise it stays null and
        /// IsInitialzed returns false.
        /// </summary>
        public DirectoryInfo WbvDirectory;
        public List<Location> AllLocationsInCurrentDb = new List<Location>();
        public List<FileInfo> AllWbvFiles = new List<FileInfo>();
        public List<Location> AllWbvFilesAsLocation = new List<Location>();
        public string MeteoDirectory;
        public AllLocationsQuery AllLocationsQuery;
        public LocationsDeleteQuery LocationsDeleteQuery;
        /// <summary>
        /// Readonly and assigned once in the constructor, like the update and insert queries below.
        /// </summary>
        private readonly LocationsInsertListQuery LocationsInsertListQuery;
        private readonly LocationUpateQuery LocationUpdateQuery;
        private readonly LocationInsertQuery LocationInsertQuery;
        public string DbPath;
        public bool MarkedAsNewInstallation;
        public bool NotDeletedCauseSelectedOrInProject;
        public bool BackupCreated;
        public bool FactoryResetDone;
        public string FullPathBackup;
        public DateTime BackUpTime;
        public string FullPathBackupInfoFile;

        /// <summary>
        /// Data in DB that cannot be loaded with the current method
        /// </summary>
        public List<Location> BrokenDbData;
        /// <summary>
        /// Data in DB but with no matching WBV File
        /// </summary>
        public List<Location> DbDataWithMissingFile;
        /// <summary>
        /// Data in DB with another locationID but same keyParameters list. Needs manuel check.
        /// </summary>
        public List<(Location dbMeasurement, IEnumerable<Location> possibleDuplicatesInDb)> PossibleDuplicatesInDb;
        /// <summary>
        /// Data in DB with another locationID or no locationID but same signature and same start/end/duration. Needs manuel check.
        /// </summary>
        public List<(Location dbMeasurement, IEnumerable<Location> possibleDuplicateFile)> PossibleDuplicateFile;
        public List<(Location dbMeasurement, string reason)> PossibleCorruptFiles;
        public List<(Location dbMeasurement, string reason)> PossibleCorruptDbEntries;
        /// <summary>
        /// Files that failed the initial checkForUnreadableFiles
        /// </summary>
        public List<(FileInfo File, String FailedReason)> ErroneousWbv;
        /// <summary>
        /// Files older than most of the other files
        /// </summary>
        public List<Location> PossibleOldData;
        /// <summary>
        /// Files that are newer and have same data in DB
        /// </summary>
        public List<(Location dbMeasurement, Location possibleUpdate, string reason)> PossibleUpdate;

        public List<Location> NewFiles;

        public List<FindingEntry> Findings;

        /// <summary>
        /// The constructor points this at RaiseProgressOnUi, so callers can update progress through
        /// the delegate.
        /// </summary>
        public DatabaseCompleteUpdate.RaiseCircularProgress RaiseProgressDelegate;

        /// <summary>
        /// The constructor points this at SwitchColor.
        /// </summary>
        public DatabaseCompleteUpdate.SwitchColorCircularProgress SwitchColorOfCircularProgress;

        private double DeviationMaxPerc = 0.01;
        public CircularProgressBar.CircularProgressBar[] ProgressBar;
        public DbInformation Information;
        public RepairSetup SetUp;
        public List<string> Log;
        private String dbUpdateLogFileName;

        /// <summary>
        /// -1 means no phase has started yet; CurrentMode then falls back to the first entry of
        /// Modes.
        /// </summary>
        public int Phase = -1;

        public bool IsFinished;
        public ViewModes ViewMode;

        /// <summary>
        /// Written only by Initialize; IsInitialzed reads it together with the query and folder
        /// checks.
        /// </summary>
        private bool successFullInitialization = false;

        /// <summary>
        /// The static properties wrap static backing fields, so a mode set here applies to every
        /// instance.
        /// </summary>
        public static DatabaseReportMode[] Modes { get { return _modes; } set { _modes = value; } }
        public static DatabaseReportMode ModePhase1 { get { return _modePhase1; } set { _modePhase1 = value; } }
        public static DatabaseReportMode ModePhase2 { get { return _modePhase2; } set { _modePhase2 = value; } }
        public static DatabaseReportMode ModePhase3 { get { return _modePhase3; } set { _modePhase3 = value; } }
        public static DatabaseReportMode ModePhase4 { get { return _modePhase4; } set { _modePhase4 = value; } }

        public DatabaseReportMode CurrentMode
        {
            get
            {
                
                // Phase values 0 to 3 map to ModePhase1 to ModePhase4. Any other value, including
                // the initial -1, returns the first entry of Modes, which is null when Modes is
                // empty and throws when Modes is null.
                switch (Phase)
                {
                    case 0: return ModePhase1;
                    case 1: return ModePhase2;
                    case 2: return ModePhase3;
                    case 3: return ModePhase4;
                    default: return Modes.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Counts Log lines that contain both the section text and "[Error]". The default empty
        /// section matches every line, so a call with no argument counts all errors. Matching is by
        /// substring, so the section "Init" also matches lines tagged "Initialize".
        /// </summary>
        public int ErrorCount(string section = "")
        {
            return Log.Where(l => l.Contains(section) && l.Contains("[Error]")).Count();
        }
        public int ActionCount(string section = "")
        {
            return Log.Where(l => l.Contains(section) && l.Contains("[Action]")).Count();
        }
        public int WarningCount(string section = "")
        {
            return Log.Where(l => l.Contains(section) && l.Contains("[Warning]")).Count();
        }

        public bool IsInitialzed
        {
            get
            {
                // All three conditions must hold: a query object was injected, a WBV folder was
                // found, and the last Initialize call reported no errors.
                return (AllLocationsQuery != null && !String.IsNullOrEmpty(WbvDirectory?.FullName)) && successFullInitialization;
            }
        }

        public int LowConfidenceFindings
        {
            get
            {
                // Counts findings, not candidates. A finding is counted when its own confidence or
                // any candidate's confidence is below 3, so one finding can appear in several
                // bands. With Findings null the result is 0.
                return Findings?.Where(f => f.Confidence < 3 || f.ChangeCandidates.Any(c => c.Confidence<3 )).Count() ?? 0;
            }
        }
        public int MediumConfidenceFindings
        {
            get
            {
                // The medium band is 3 to 4 inclusive, checked on the finding and on each of its
                // candidates.
                return Findings?.Where(f => (3 <= f.Confidence && f.Confidence <= 4) || f.ChangeCandidates.Any(c => 3 <= c.Confidence && c.Confidence <= 4)).Count() ?? 0;

            }
        }
        public int HighConfidenceFindings
        {
            get
            {
                // The high band is 5 and above, except 99, which the confidence list labels "check
                // list" and which falls into no band by itself.
                return Findings?.Where(f => (f.Confidence >= 5 && f.Confidence != 99) || f.ChangeCandidates.Any(c => c.Confidence >= 5 && c.Confidence != 99)).Count() ?? 0;
            }
        }

        public int RecommendedLowConfidenceFindings
        {
            get
            {
                // Same low band as above, but only entries with a RecommendedAction greater than 0
                // count.
                return Findings?.Where(f => (f.RecommendedAction > 0 && f.Confidence < 3) || f.ChangeCandidates.Any(c => c.RecommendedAction > 0 && c.Confidence<3)).Count() ?? 0;
            }
        }
        public int RecommendedMediumConfidenceFindings
        {
            get
            {
                // Counts each finding that matches by its own values, then adds every matching
                // candidate separately. This is unlike the other counters, which count a finding
                // at most once. Example: a finding with its own confidence at 4 and a
                // recommendation, plus two recommended candidates at confidence 3, adds 1 + 2 = 3.
                return (Findings?.Where(f => f.RecommendedAction > 0 && (3 <= f.Confidence && f.Confidence <= 4)).Count() ?? 0) + 
                       (Findings?.Select(f => f.ChangeCandidates.Where(c => c.RecommendedAction > 0 && 3 <= c.Confidence && c.Confidence <= 4).Count()).Sum() ?? 0);
            }
        }
        public int RecommendedHighConfidenceFindings
        {
            get
            {
                // A finding counts once if it or any of its candidates has a recommendation at
                // confidence 5 or above, excluding 99.
                return Findings?.Where(f => (f.RecommendedAction > 0 && f.Confidence >= 5 && f.Confidence != 99) || f.ChangeCandidates.Any(c => c.RecommendedAction > 0 && c.Confidence >= 5 && c.Confidence != 99)).Count() ?? 0;
            }
        }

        public int SelectedLowConfidenceFindings
        {
            get
            {
                // The Selected counters test Action where the Recommended counters test
                // RecommendedAction; the confidence bands are the same.
                return Findings?.Where(f => (f.Action > 0 && f.Confidence<3 && f.Confidence != 99) || f.ChangeCandidates.Any(c => c.Action > 0 && c.Confidence<3 && c.Confidence != 99)).Count() ?? 0;
            }
        }
        public int SelectedMediumConfidenceFindings
        {
            get
            {
                return Findings?.Where(f => (f.Action > 0 && (3 <= f.Confidence && f.Confidence <= 4) && f.Confidence != 99) || f.ChangeCandidates.Any(c => c.Action > 0 && 3 <= c.Confidence && c.Confidence <= 4 && c.Confidence != 99)).Count() ?? 0;
            }
        }
        public int SelectedHighConfidenceFindings
        {
            get
            {
                return Findings?.Where(f => (f.Action > 0 && f.Confidence >= 5 && f.Confidence != 99) || f.ChangeCandidates.Any(c => c.Action > 0 && c.Confidence >= 5 && c.Confidence != 99)).Count() ?? 0;
            }
        }

        /// <summary>
        /// Infragistics value lists that map integer codes to display text; the constructor fills
        /// the confidence, update, minimum and import lists.
        /// </summary>
        public ValueList ActionListPhase;
        public ValueList ActionListMinimum;
        public ValueList ActionListUpdate;
        public ValueList ActionListImport;
        public ValueList ConfidenceList;

        public DatabaseCompleteUpdate(String PathToMeteoDir, CircularProgressBar.CircularProgressBar[] progress,
            AllLocationsQuery allLocQuery, LocationUpateQuery locationUpateQuery,
            LocationsDeleteQuery locationsDeleteQuery, LocationInsertQuery _locationInsertQuery,
            LocationsInsertListQuery _locInsListQ)
        {
            // Every setup step runs inside one try, so any exception ends setup early and becomes
            // an error entry. The final "Created" entry is still written after the catch.
            try
            {
                IsActive = false;
                SetUp = new RepairSetup();
                Information = new DbInformation();
                Log = new List<string>();

                AllLocationsQuery = allLocQuery;
                LocationsDeleteQuery = locationsDeleteQuery;
                LocationUpdateQuery = locationUpateQuery;
                LocationInsertQuery = _locationInsertQuery;
                LocationsInsertListQuery = _locInsListQ;
                FullPathBackup = String.Empty;
                FullPathBackupInfoFile = String.Empty;

                // When the given folder is missing, the parent folder of the configured WBV path
                // is used instead, with a warning.
                if (Directory.Exists(PathToMeteoDir))
                {
                    MeteoDirectory = PathToMeteoDir;
                }
                else
                {
                    AddLog("No matching Meteo directory at " + PathToMeteoDir, ".ctor", AssistColor.Warning);
                    // Derives the meteo folder as the folder that holds the configured WBV path.
                    MeteoDirectory = Path.GetDirectoryName(ConfigObj.WbvPath);
                }

                // The folder is found by appending "\wbv\" to the meteo folder.
                if (Directory.Exists(MeteoDirectory+"\\wbv\\"))
                {
                    WbvDirectory = new DirectoryInfo(MeteoDirectory + "\\wbv\\");
                }
                else
                {
                    AddLog("No matching WBV directory at " + MeteoDirectory + "\\wbv\\", ".ctor", AssistColor.Warning);
                    MeteoDirectory = ConfigObj.WbvPath;
                }

                ProgressBar = progress;

                SwitchColorOfCircularProgress = SwitchColor;
                RaiseProgressDelegate = RaiseProgressOnUi;

                ConfidenceList = new ValueList();
                IsFinished = false;

                // Lists only top-level files of the meteo folder and keeps those named
                // meteosyn5.sdf. The name is compared case-insensitively through ToLower.
                var additionalFiles = Directory.GetFiles(MeteoDirectory);
                additionalFiles = additionalFiles.Where(f => Path.GetFileName(f).ToLower() == "meteosyn5.sdf").ToArray();

                if (additionalFiles != null)
                {
                    // No database file is logged as an error, which later makes Initialize fail.
                    // The expected path is still built from the passed-in directory.
                    if (additionalFiles.Count() == 0)
                    {
                        AddLog("No matching database in directory with name 'Meteosyn5'", "buildup", AssistColor.Error);
                        DbPath = PathToMeteoDir + "//MeteoSyn5.sdf";
                    }
                    // With several matches, the file with the latest creation time is used. For
                    // example, of two copies created on different days, the later one wins.
                    if (additionalFiles.Count() > 1)
                    {
                        // Orders by creation time and takes the newest file.
                        var firstFi = additionalFiles.Select(s => new FileInfo(s)).OrderByDescending(fi=>fi.CreationTime).FirstOrDefault();
                        DbPath = firstFi.FullName;
                        AddLog($"Multiple matching databases in directory with name 'Meteosyn5'. Taking the newest {firstFi.FullName} w. creationTime {firstFi.CreationTime}", "buildup", AssistColor.Warning);
                    }
                    if (additionalFiles.Count() == 1)
                    {
                        DbPath = additionalFiles.FirstOrDefault();
                    }
                }
                else
                {
                    AddLog("No matching database in directory with name 'Meteosyn5'", ".ctor", AssistColor.Error);
                    DbPath = PathToMeteoDir + "//MeteoSyn5.sdf";
                }
                // Maps confidence scores 0 to 10 to labels in bands that match the counters: below
                // 3 is low, 3 to 4 medium, 5 and above high. 99 is a separate "check list" value.
                ConfidenceList.ValueListItems.Add(0, "Very low");
                ConfidenceList.ValueListItems.Add(1, "Low");
                ConfidenceList.ValueListItems.Add(2, "Low");
                ConfidenceList.ValueListItems.Add(3, "Medium");
                ConfidenceList.ValueListItems.Add(4, "Medium");
                ConfidenceList.ValueListItems.Add(5, "High");
                ConfidenceList.ValueListItems.Add(6, "High");
                ConfidenceList.ValueListItems.Add(7, "High");
                ConfidenceList.ValueListItems.Add(8, "Very High");
                ConfidenceList.ValueListItems.Add(9, "Very High");
                ConfidenceList.ValueListItems.Add(10, "Very High");
                ConfidenceList.ValueListItems.Add(99, "check list");

                ActionListUpdate = new ValueList();
                ActionListMinimum = new ValueList();
                ActionListImport = new ValueList();
                // Each list offers the RepairActions codes as integers. Update rows allow ignore,
                // delete or update; import rows allow ignore, delete or import; the minimum list
                // allows only ignore or delete.
                ActionListUpdate.ValueListItems.Add((int)RepairActions.None, "ignore");
                ActionListUpdate.ValueListItems.Add((int)RepairActions.Delete, "delete");
                ActionListUpdate.ValueListItems.Add((int)RepairActions.Update, "update");
                ActionListImport.ValueListItems.Add((int)RepairActions.None, "ignore");
                ActionListImport.ValueListItems.Add((int)RepairActions.Delete, "delete");
                ActionListImport.ValueListItems.Add((int)RepairActions.Insert, "import");
                ActionListMinimum.ValueListItems.Add((int)RepairActions.None, "ignore");
                ActionListMinimum.ValueListItems.Add((int)RepairActions.Delete, "delete");

            }
            catch (Exception e)
            {
                AddLog("Error while creating report object" + CreateSingleLogStringFromException(e), "buildup", AssistColor.Error);
            }

            // Runs even after a caught exception, so the entry records how many errors setup
            // produced.
            AddLog($"Created with {ErrorCount()} errors", "buildup", AssistColor.Info);
        }


        /// <summary>
        /// Initialize internal db reports and WBV file queries - if any errors show them
        /// </summary>
        /// <returns></returns>
        public bool Initialize()
        {
            try
            {
                // Runs in order: database entries, then WBV files, then a fresh Findings list. If
                // an earlier step throws, the later steps are skipped and Findings keeps its
                // previous value.
                GetDbEntries();
                GetWbvFiles();
                Findings = new List<FindingEntry>();
            }
            catch (Exception ex)
            {
                // The exception goes to log4net with full details, and an error entry is added to
                // Log so the ErrorCount check below sees the failure.
                LogManager.GetLogger(typeof(MeteoSynApi)).Error($"DbCheckUp - Initialize", ex);
                AddLog("Error while initiating report", nameof(Initialize), AssistColor.Error);
            }

            // Taskbar progress is used only where the platform supports it. An existing manager is
            // reused, and progress is reset to 0 of 100.
            if (TaskbarManager.IsPlatformSupported)
            {
                if (taskbarProcess == null)
                {
                    taskbarProcess = TaskbarManager.Instance;
                }
                SetTaskbarProgress(0, 100);
            }
            AddLog("Initalized", nameof(Initialize), AssistColor.Info);
            // Counts every error in Log, including those written by the constructor. For example,
            // a missing database file logged during construction makes this return false even when
            // loading succeeded.
            if (ErrorCount() < 1)
            {
                successFullInitialization = true;
                return true;
            }
            successFullInitialization = false;
            return false;
        }

        public static Form GetDatabaseCheckAsOwner()
        {
            // Finds the open check-up window by the full name of its type and returns null when it
            // is not open. The result is used as the owner of message boxes.
            return Application.OpenForms.Cast<Form>().Where(o => o.GetType().ToString() == "QuareTix.MeteoSyn.Views.DatabaseCheck").FirstOrDefault();
        }
        /// <summary>
        /// Replace the DB with the empty masterfile. At none finding, this should be the state of delivery.
        /// </summary>
        /// <returns></returns>
        public static (bool dbResetSuccessfull, string resultMessage) ReplaceUserDbWithMasterDb(bool onlyCheckIfPossible = false, bool askToProceed = true)
        {
            // Collects the message returned in the result tuple; text from several steps can be
            // appended to it.
            String LogString = String.Empty;
            try
            {
                String pathToDefaultUserDb = ConfigObj.DefaultUserDataBasePath;
                // A missing target database only sets the message and shows it; the method goes
                // on.
                if (!File.Exists(pathToDefaultUserDb))
                {
                    LogString = $"Target database missing at {pathToDefaultUserDb}.";
                    if (!onlyCheckIfPossible & askToProceed)
                    {
                        MessageBoxHelper.ShowErrorMessageBox(LogString, "", GetDatabaseCheckAsOwner());
                    }
                }
                MasterDbAccess masterDbAccess = new MasterDbAccess("");
                var masterDbReady = masterDbAccess.Validate();
                String PathToMasterFile = masterDbAccess.GetMasterDb();
                // An invalid master database ends the method with false even in check-only mode.
                // The message box depends only on askToProceed.
                if (!masterDbReady)
                {
                    if (askToProceed)
                    {
                        MessageBoxHelper.ShowErrorMessageBox($"No access to master database at {PathToMasterFile}", "", GetDatabaseCheckAsOwner());
                    }
                    return (false, LogString);
                }
                if (!File.Exists(PathToMasterFile))
                {
                    LogString = $"Master database missing at {PathToMasterFile}";
                    if (!onlyCheckIfPossible & askToProceed)
                    {
                        MessageBoxHelper.ShowErrorMessageBox(LogString, "", GetDatabaseCheckAsOwner());
                    }
                    return (false, LogString);
                }

                // Check-only mode returns here, before any prompt or copy; the message may still
                // hold the missing-target text.
                if (onlyCheckIfPossible)
                {
                    return (true, LogString);
                }
                if (askToProceed)
                {
                    if (MessageBoxHelper.ShowYesNoMessageBox("This will reset your database to the delivery condition. WBV files won't be changed. Proceed?", "Reset database", GetDatabaseCheckAsOwner()) == DialogResult.Yes)
                    {
                        // The third argument is true, so the existing user database is overwritten
                        // by the master file.
                        FileHelper.TryCopyWithAutoFix(PathToMasterFile, pathToDefaultUserDb, true);
                        LogString += "Replaced current database with master database";
                    }
                    else
                    {
                        // Declining the prompt returns false without copying.
                        return (false, "Cancelled by user");
                    }
                }
                else
                {
                    FileHelper.TryCopyWithAutoFix(PathToMasterFile, pathToDefaultUserDb, true);
                    LogString += "Replaced current database with master database";
                }
                

            }
            catch (Exception ex)
            {
                // Any exception becomes a false result with the exception message appended.
                LogString += ex.Message;
                if (askToProceed)
                {
                    MessageBoxHelper.ShowErrorMessageBox($"Something went wrong : {LogString}", "", GetDatabaseCheckAsOwner());
                }
                return (false, LogString);
            }
            return (true, LogString);
        }
        /// <summary>
        /// Create backup of the full meteoDir (WBV + DB) either automatically or with the users consent
        /// </summary>
        public void InitBackup()
        {
            // The branches differ only in the first argument to CreateBackUpMethod: false when
            // CreateUserBackup is set, true otherwise.
            if (CreateUserBackup)
            {
                var results = CreateBackUpMethod(false, this.MeteoDirectory);
                // The backup paths and time are stored before success is checked, so a failed
                // backup can still leave them set.
                FullPathBackup = results.Item4;
                FullPathBackupInfoFile = results.Item5;
                BackUpTime = results.Item6;
                if (!results.Item3)
                {
                    // On failure IsCancelled is set, an error box is shown, and BackupCreated
                    // stays unchanged.
                    IsCancelled = true;
                    MessageBoxHelper.ShowErrorMessageBox("Problems while creating user backup. Cancelled process" ,"",DatabaseCompleteUpdate.GetDatabaseCheckAsOwner());
                    return;
                }
                // On success BackupCreated is set and CreateUserBackup is cleared, so a later call
                // takes the other branch.
                BackupCreated = true;
                CreateUserBackup = false;
            }
            else
            {
                var results = CreateBackUpMethod(true, this.MeteoDirectory);
                FullPathBackup = results.Item4;
                FullPathBackupInfoFile = results.Item5;
                BackUpTime = results.Item6;
                if (!results.Item3)
                {
                    IsCancelled = true;
                    MessageBoxHelper.ShowErrorMessageBox("Problems while creating user backup. Cancelled process", "",
                        DatabaseCompleteUpdate.GetDatabaseCheckAsOwner());
                    return;
                }
                BackupCreated = true;
                CreateUserBackup = false;
            }

        }

        /// <summary>
        /// Wipe the databse clean, replace with masterfile and optionally import all default WBV files.
        /// </summary>
        /// <param name="importDefaultWbvs"></param>
        /// <returns>
        /// bool - instance/task success 
        /// bool - reset succcess
        /// bool - import success
        /// string - log
        /// </returns>
        public static (bool, bool, bool, string) InitDbReset(bool importDefaultWbvs = true, bool importAllPreviousLocations = false)
        {
            // Does nothing unless the static FactoryReset flag is set; otherwise it returns all
            // false with an explanation.
            if (FactoryReset)
            {
                if (importDefaultWbvs)
                {
                    String logStr = String.Empty;
                    // Builds a separate API instance with interpolation on and the configured
                    // MeteoSyn folder as data folder. Its database initialization performs the
                    // reset and the default import together.
                    MeteoSynApi mapi = new MeteoSynApi(new MeteoSynConfig
                    {
                        Interpolation = true,
                        DataDir = ConfigObj.MeteoSynPath
                    });
                    // The first argument asks InitializeDatabase to run with reset; the second
                    // controls whether all previous locations are imported as well.
                    var initApi = mapi.InitializeDatabase(true, importAllPreviousLocations);
                    //Reset is included in DB quickCheck

                    if (!initApi.Result.ExpressUpdateDiagnostics.ExpressUpdateStarted)
                    {
                        logStr += "[QuickCheck canceled start]";
                    }
                    else
                    {
                        if (initApi.Result.ResetStatus != HealthStatus.DbResetStatus.ResetSuccess)
                        {
                            logStr += "[QuickCheck-Reset Failed]";
                        }
                        if (!initApi.Result.ExpressUpdateDiagnostics.ImportSuccess)
                        {
                            logStr += "[QuickCheck-Import-Default Failed]";
                        }
                    }

                    // An empty message means no marker was added, so it is replaced by a success
                    // text.
                    if (String.IsNullOrEmpty(logStr)) logStr = "Reset database and imported default WBVs";

                    // The flag is cleared on both paths, so a second call does nothing until
                    // FactoryReset is set again.
                    FactoryReset = false;
                    return (initApi.Result.ExpressUpdateDiagnostics.ExpressUpdateStarted,
                        initApi.Result.ResetStatus == HealthStatus.DbResetStatus.ResetSuccess,
                        initApi.Result.ExpressUpdateDiagnostics.ImportSuccess,
                        logStr);
                }

                // Without the import, the master file is copied directly with no prompts. The
                // first element is then always true and the import element always false.
                var (firstAttemptSuccessful, logString) = ReplaceUserDbWithMasterDb(false, false);

                FactoryReset = false;
                return (true, firstAttemptSuccessful, false, logString);

            }
            return (false, false, false, "Started factory reset but the trigger was not set to active. Cancelled.");
        }




    }
}
