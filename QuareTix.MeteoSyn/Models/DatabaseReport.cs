/*
 * Holds the state of a consistency check between the MeteoSyn5.sdf location database and the WBV
 * files in the Meteo directory. The constructor stores the query objects and resolves the Meteo,
 * WBV and database paths, logging a fallback when one is missing. It also fills the value lists
 * that map confidence and action codes to labels. Initialize then loads database entries and WBV
 * files, and it marks the report usable only if the log holds no errors. Log is the shared record:
 * problems are added as tagged strings and later counted by ErrorCount, ActionCount and
 * WarningCount, while the count properties summarise Findings by confidence band. The static
 * CopyMasterDb and InitDbReset work without an instance to restore the database from a master copy
 * or by full reinitialisation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Net.Http;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using log4net;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Taskbar;

namespace QuareTix.MeteoSyn.Models
{
    public partial class DatabaseReport
    {
        public int MainProgress = 0;

        /// <summary>
        /// Static, so the selected locations are shared by every DatabaseReport instance rather
        /// than held per report.
        /// </summary>
        public static Api.Location StartupLocation;
        public static Api.Location CurrentlySelectedLocation;
        /// <summary>
        /// Set by Initialize to TaskbarManager.Instance only when the platform supports taskbar
        /// progress, and stays null otherwise.
        /// </summary>
        public TaskbarManager taskbarProcess = null;
        public IntPtr taskbarWindowHandle = IntPtr.Zero;

        public string InfoPopupContent = string.Empty;
        public string InfoPopupTitle = string.Empty;

        public DirectoryInfo WbvDirectory;
        public string MeteoDirectory;

        /// <summary>
        /// Initialised empty so they can be enumerated before Initialize runs.
        /// </summary>
        public List<Api.Location> AllLocationsInCurrentDb = new List<Api.Location>();
        public List<FileInfo> AllWbvFiles = new List<FileInfo>();
        public List<Api.Location> AllWbvFilesAsLocation = new List<Api.Location>();

        public Api.AllLocationsQuery AllLocationsQuery;
        public Api.Database.LocationsDeleteQuery LocationsDeleteQuery;
        /// <summary>
        /// Assigned once in the constructor and fixed afterwards, unlike the public
        /// AllLocationsQuery and LocationsDeleteQuery fields.
        /// </summary>
        readonly Api.Database.LocationsInsertListQuery LocationsInsertListQuery;
        readonly Api.LocationUpateQuery LocationUpdateQuery;
        readonly Api.LocationInsertQuery LocationInsertQuery;

        public string DbPath;
        /// <summary>
        /// Static trigger read by InitDbReset: a reset runs only while it is true, and InitDbReset
        /// sets it back to false after either reset path has run.
        /// </summary>
        public static bool FactoryReset
        {
            get { return _factoryReset; }
            set { _factoryReset = value; }
        }
        public bool MarkedAsNewInstallation = false;
        public bool NotDeletedCauseSelectedOrInProject = false;
        public string PathToNotDeletedFile = string.Empty;
        public bool BackupCreated = false;
        public bool FactoryResetDone = false;
        public string FullPathBackup = string.Empty;
        public DateTime BackUpTime;
        public string FullPathBackupInfoFile = string.Empty;

        private double DeviationMaxPerc = 0.01;

        /// <summary>
        /// Result lists of the check, each pairing a location or file with related locations or a
        /// message string; neither the constructor nor Initialize creates them, so they start null.
        /// </summary>
        public List<Api.Location> BrokenDbData;
        public List<Api.Location> DbDataWithMissingFile;
        public List<(Api.Location, IEnumerable<Api.Location>)> PossibleDuplicatesInDb;
        public List<(Api.Location, IEnumerable<Api.Location>)> PossibleDuplicateFile;
        public List<(Api.Location, string)> PossibleCorruptFiles;
        public List<(Api.Location, string)> PossibleCorruptDbEntries;
        public List<(FileInfo, string)> ErroneousWbv;
        public List<Api.Location> PossibleOldData;
        public List<(Api.Location, Api.Location, string)> PossibleUpdate;
        public List<Api.Location> NewFiles;

        /// <summary>
        /// Created empty by Initialize; the confidence count properties return 0 while it is still
        /// null.
        /// </summary>
        public List<FindingEntry> Findings;

        /// <summary>
        /// Bound in the constructor to this instance's SwitchColor and RaiseProgressOnUi.
        /// </summary>
        public RaiseCircularProgress RaiseProgressDelegate;
        public SwitchColorCircularProgress SwitchColorOfCircularProgress;
        public CircularProgressBar.CircularProgressBar[] ProgressBar;
        public DbInformation Information;
        public RepairSetup SetUp;

        /// <summary>
        /// Stays -1 until a phase is chosen; CurrentMode maps phases 0 to 3 onto the four phase
        /// modes.
        /// </summary>
        public int Phase = -1;
        public List<string> Log;
        private string dbUpdateLogFileName;
        public bool IsFinished;
        public ViewModes ViewMode;
        /// <summary>
        /// Set only by Initialize and read by IsInitialzed.
        /// </summary>
        private bool successFullInitialization = false;

        public Infragistics.Win.ValueList ActionListPhase;
        public Infragistics.Win.ValueList ActionListMinimum;
        public Infragistics.Win.ValueList ActionListUpdate;
        public Infragistics.Win.ValueList ActionListImport;
        public Infragistics.Win.ValueList ConfidenceList;

        public List<string> HiddenColumnListFirstLevel = new List<string>();
        public List<string> HiddenColumnListDeeperLevel = new List<string>();

        public static DatabaseReportMode[] Modes
        {
            get { return _modes; }
            set { _modes = value; }
        }
        public static DatabaseReportMode ModePhase1
        {
            get { return _modePhase1; }
            set { _modePhase1 = value; }
        }
        public static DatabaseReportMode ModePhase2
        {
            get { return _modePhase2; }
            set { _modePhase2 = value; }
        }
        public static DatabaseReportMode ModePhase3
        {
            get { return _modePhase3; }
            set { _modePhase3 = value; }
        }
        public static DatabaseReportMode ModePhase4
        {
            get { return _modePhase4; }
            set { _modePhase4 = value; }
        }

        public DatabaseReportMode CurrentMode
        {
            get
            {
                switch (Phase)
                {
                    case 0:
                        return _modePhase1;
                    case 1:
                        return _modePhase2;
                    case 2:
                        return _modePhase3;
                    case 3:
                        return _modePhase4;
                    // Covers the initial -1 and any out-of-range phase; FirstOrDefault yields null
                    // when Modes is empty.
                    default:
                        return _modes.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Counts log lines that contain both the section text and the [Error] tag. With the
        /// default empty section every line passes the section test, because Contains("") is always
        /// true, so the whole log is counted. The section test is a substring match, so a section
        /// name contained in another name also matches those lines.
        /// </summary>
        public int ErrorCount(string section = "")
        {
            return Log.Where(l => l.Contains(section) && l.Contains("[Error]")).Count();
        }

        /// <summary>
        /// Same substring counting as ErrorCount, applied to [Action] lines here and to [Warning]
        /// lines below.
        /// </summary>
        public int ActionCount(string section = "")
        {
            return Log.Where(l => l.Contains(section) && l.Contains("[Action]")).Count();
        }

        public int WarningCount(string section = "")
        {
            return Log.Where(l => l.Contains(section) && l.Contains("[Warning]")).Count();
        }

        /// <summary>
        /// True only when a query object exists, the WBV directory resolved to a non-empty path,
        /// and the last Initialize call logged no errors; the null-conditional keeps a missing
        /// WbvDirectory from throwing.
        /// </summary>
        public bool IsInitialzed
        {
            get { return AllLocationsQuery != null && !string.IsNullOrEmpty(WbvDirectory?.FullName) && successFullInitialization; }
        }

        /// <summary>
        /// A finding counts once if its own confidence is below 3 or any of its change candidates
        /// is, so a finding with several low candidates still adds 1. Code 99 is not below 3 and
        /// never lands here. The bands are tested independently, so one finding can be counted in
        /// more than one band.
        /// </summary>
        public int LowConfidenceFindings
        {
            get
            {
                if (Findings != null)
                {
                    return Findings.Where(f => f.Confidence < 3
                        || f.ChangeCandidates.Any(c => c.Confidence < 3)).Count();
                }
                return 0;
            }
        }

        /// <summary>
        /// Band 3 to 4 inclusive; &amp;&amp; binds tighter than ||, so the test reads (own
        /// confidence in band) or (any candidate in band).
        /// </summary>
        public int MediumConfidenceFindings
        {
            get
            {
                if (Findings != null)
                {
                    return Findings.Where(f => f.Confidence >= 3 && f.Confidence <= 4
                        || f.ChangeCandidates.Any(c => c.Confidence >= 3 && c.Confidence <= 4)).Count();
                }
                return 0;
            }
        }

        /// <summary>
        /// Band 5 and above with 99 excluded, since 99 is the 'check list' code in ConfidenceList
        /// rather than a score.
        /// </summary>
        public int HighConfidenceFindings
        {
            get
            {
                if (Findings != null)
                {
                    return Findings.Where(f => f.Confidence >= 5 && f.Confidence != 99
                        || f.ChangeCandidates.Any(c => c.Confidence >= 5 && c.Confidence != 99)).Count();
                }
                return 0;
            }
        }

        /// <summary>
        /// Recommended counts also require RecommendedAction above 0, because 0 is 'ignore' in
        /// every action list.
        /// </summary>
        public int RecommendedLowConfidenceFindings
        {
            get
            {
                if (Findings != null)
                {
                    return Findings.Where(f => f.RecommendedAction > 0 && f.Confidence < 3
                        || f.ChangeCandidates.Any(c => c.RecommendedAction > 0 && c.Confidence < 3)).Count();
                }
                return 0;
            }
        }

        /// <summary>
        /// Unlike the other counts, this one adds direct findings and matching candidates
        /// separately instead of counting each finding once. Example: a finding at confidence 4
        /// with RecommendedAction 1, plus two candidates at confidence 3 with RecommendedAction 2,
        /// gives 1 + 2 = 3 rather than 1.
        /// </summary>
        public int RecommendedMediumConfidenceFindings
        {
            get
            {
                if (Findings != null)
                {
                    int directFindings = Findings.Where(f => f.RecommendedAction > 0 && f.Confidence >= 3 && f.Confidence <= 4).Count();
                    int candidateFindings = Findings.Select(f => f.ChangeCandidates.Where(c => c.RecommendedAction > 0 && c.Confidence >= 3 && c.Confidence <= 4).Count()).Sum();
                    return directFindings + candidateFindings;
                }
                return 0;
            }
        }

        public int RecommendedHighConfidenceFindings
        {
            get
            {
                if (Findings != null)
                {
                    return Findings.Where(f => f.RecommendedAction > 0 && f.Confidence >= 5 && f.Confidence != 99
                        || f.ChangeCandidates.Any(c => c.RecommendedAction > 0 && c.Confidence >= 5 && c.Confidence != 99)).Count();
                }
                return 0;
            }
        }

        /// <summary>
        /// Selected counts test Action, the chosen action code, instead of RecommendedAction; a
        /// finding counts once whether it or any candidate matches.
        /// </summary>
        public int SelectedLowConfidenceFindings
        {
            get
            {
                if (Findings != null)
                {
                    return Findings.Where(f => f.Action > 0 && f.Confidence < 3 && f.Confidence != 99
                        || f.ChangeCandidates.Any(c => c.Action > 0 && c.Confidence < 3 && c.Confidence != 99)).Count();
                }
                return 0;
            }
        }

        public int SelectedMediumConfidenceFindings
        {
            get
            {
                if (Findings != null)
                {
                    return Findings.Where(f => f.Action > 0 && f.Confidence >= 3 && f.Confidence <= 4 && f.Confidence != 99
                        || f.ChangeCandidates.Any(c => c.Action > 0 && c.Confidence >= 3 && c.Confidence <= 4 && c.Confidence != 99)).Count();
                }
                return 0;
            }
        }

        public int SelectedHighConfidenceFindings
        {
            get
            {
                if (Findings != null)
                {
                    return Findings.Where(f => f.Action > 0 && f.Confidence >= 5 && f.Confidence != 99
                        || f.ChangeCandidates.Any(c => c.Action > 0 && c.Confidence >= 5 && c.Confidence != 99)).Count();
                }
                return 0;
            }
        }

        /// <summary>
        /// Everything runs inside one try block, so an exception at any step stops the remaining
        /// setup and is only logged. The object is still returned, and the final log line reports
        /// the error count, so callers should check that count or Initialize's result before using
        /// the report.
        /// </summary>
        public DatabaseReport(string PathToMeteoDir, CircularProgressBar.CircularProgressBar[] progress, Api.AllLocationsQuery allLocQuery, Api.LocationUpateQuery locationUpateQuery,
            Api.Database.LocationsDeleteQuery locationsDeleteQuery,
            Api.LocationInsertQuery _locationInsertQuery, Api.Database.LocationsInsertListQuery _locInsListQ)
        {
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
                FullPathBackup = string.Empty;
                FullPathBackupInfoFile = string.Empty;
                // A missing Meteo directory falls back to the configured WBV path with its \WBV
                // part removed.
                if (Directory.Exists(PathToMeteoDir))
                {
                    MeteoDirectory = PathToMeteoDir;
                }
                else
                {
                    AddLog("No matching Meteo directory at " + PathToMeteoDir, ".ctor", "Warning");
                    MeteoDirectory = Api.ConfigObj.WbvPath.Replace("\\WBV", string.Empty);
                }

                // When no WBV subfolder exists, WbvDirectory stays null and MeteoDirectory is
                // replaced by the configured WBV path itself, which keeps IsInitialzed false.
                if (Directory.Exists(MeteoDirectory + @"\WBV\"))
                {
                    WbvDirectory = new DirectoryInfo(MeteoDirectory + @"\WBV\");
                }
                else
                {
                    AddLog("No matching WBV directory at " + MeteoDirectory + @"\WBV\", ".ctor", "Warning");
                    MeteoDirectory = Api.ConfigObj.WbvPath;
                }

                ProgressBar = progress;

                SwitchColorOfCircularProgress = new SwitchColorCircularProgress(this.SwitchColor);
                RaiseProgressDelegate = new RaiseCircularProgress(RaiseProgressOnUi);

                ConfidenceList = new Infragistics.Win.ValueList();

                IsFinished = false;

                // Directory.GetFiles throws if MeteoDirectory does not exist; the outer catch then
                // logs the error, and the confidence and action lists below stay unfilled.
                string[] dbs = Directory.GetFiles(MeteoDirectory);
                // Lowering the file name makes the match case-insensitive, so MeteoSyn5.SDF is
                // found as well.
                dbs = dbs.Where(f => Path.GetFileName(f).ToLower() == "meteosyn5.sdf").ToArray();
                if (dbs == null)
                {
                    AddLog(@"No matching database in directory with name 'Meteosyn5'", ".ctor", "Error");
                    DbPath = PathToMeteoDir + @"//MeteoSyn5.sdf";
                }
                else
                {
                    // With no match, DbPath is still set to the expected name inside
                    // PathToMeteoDir, so later code gets a path even though the file is absent.
                    if (dbs.Count() == 0)
                    {
                        AddLog(@"No matching database in directory with name 'Meteosyn5'", "buildup", "Error");
                        DbPath = PathToMeteoDir + @"//MeteoSyn5.sdf";
                    }
                    // With several matches the file with the latest creation time is used, so an
                    // older and a newer copy give the newer one.
                    if (dbs.Count() > 1)
                    {
                        FileInfo newestDb = dbs.Select(s => new FileInfo(s)).OrderByDescending(fi => fi.CreationTime).FirstOrDefault();
                        DbPath = newestDb.FullName;
                        AddLog(string.Format(@"Multiple matching databases in directory with name 'Meteosyn5'. Taking the newest {0} w. creationTime {1}", newestDb.FullName, newestDb.CreationTime), "buildup", "Warning");
                    }
                    if (dbs.Count() == 1)
                    {
                        DbPath = dbs.FirstOrDefault();
                    }
                }

                // Maps confidence codes 0 to 10 onto labels that follow the count bands: below 3
                // low, 3 to 4 medium, 5 and up high. Code 99 is the separate 'check list' marker
                // that the high counts leave out.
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

                ActionListUpdate = new Infragistics.Win.ValueList();
                ActionListMinimum = new Infragistics.Win.ValueList();
                ActionListImport = new Infragistics.Win.ValueList();

                // Codes are shared across the lists, so an Action value means the same in each: 0
                // ignore, 1 delete, 2 update, 3 import. The import list skips 2 rather than
                // renumbering.
                ActionListUpdate.ValueListItems.Add(0, "ignore");
                ActionListUpdate.ValueListItems.Add(1, "delete");
                ActionListUpdate.ValueListItems.Add(2, "update");

                ActionListImport.ValueListItems.Add(0, "ignore");
                ActionListImport.ValueListItems.Add(1, "delete");
                ActionListImport.ValueListItems.Add(3, "import");

                ActionListMinimum.ValueListItems.Add(0, "ignore");
                ActionListMinimum.ValueListItems.Add(1, "delete");

            }
            catch (Exception exc)
            {
                // The exception is flattened into one log string and not rethrown.
                AddLog("Error while creating report object" + CreateSingleLogStringFromException(exc), "buildup", "Error");
            }

            AddLog(string.Format(@"Created with {0} errors", ErrorCount()), "buildup", "Info");
        }
        /// <summary>
        /// Loads database entries, then WBV files, then starts an empty Findings list. A throw in
        /// either loader skips the rest and leaves Findings null, and the error goes to both
        /// log4net and Log.
        /// </summary>
        public bool Initialize()
        {

            try
            {
                GetDbEntries();
                GetWbvFiles();
                Findings = new List<FindingEntry>();
            }
            catch (Exception exc)
            {
                (LogManager.GetLogger(typeof(Api.MeteoSynApi))).Error(@"DbCheckUp - Initialize", exc);
                AddLog("Error while initiating report", "Initialize", "Error");
            }

            // Taskbar progress is reset to 0 of 100 whenever the platform supports it, even after
            // a failed load.
            if (TaskbarManager.IsPlatformSupported)
            {
                if (taskbarProcess == null)
                    taskbarProcess = TaskbarManager.Instance;

                SetTaskbarProgress(0, 100);
            }

            AddLog("Initalized", "Initialize", "Info");

            // ErrorCount scans the entire Log, not only lines from this call. The flag is reset to
            // false on failure, so a repeated call cannot keep an earlier success.
            if (ErrorCount() < 1)
            {
                successFullInitialization = true;
                return true;
            }
            else
            {
                successFullInitialization = false;
                return false;
            }
        }

        /// <summary>
        /// Overwrites the database beside the configured WBV folder with a master copy found near
        /// the assembly, and returns (success, message). onlyCheckIfPossible stops once the master
        /// is located. askToProceed controls both the confirmation prompt and whether problems are
        /// shown in message boxes.
        /// </summary>
        public static (bool, string) CopyMasterDb(bool onlyCheckIfPossible = false, bool askToProceed = true)
        {
            string result = string.Empty;
            try
            {
                string dbName = "meteosyn5.sdf";
                // The target comes from replacing \WBV in the configured path, so X\WBV becomes
                // X\Meteosyn5.sdf.
                string fileCurrentPath = Api.ConfigObj.WbvPath.Replace(@"\WBV", @"\Meteosyn5.sdf");
                // A missing target only records a message; the method does not return here, so the
                // copy below can create the file.
                if (!File.Exists(fileCurrentPath))
                {
                    result = @"Target database missing at " + fileCurrentPath + ".";
                    if (!onlyCheckIfPossible & askToProceed) { MessageBox.Show(result); }
                }

                // The master is searched in three places in order: a config subfolder of the
                // assembly directory, the assembly path with 'out' replaced by 'db\', and the
                // assembly directory itself. The method fails only when all three miss.
                string filePath = Path.Combine(Api.FileHelper.AssemblyDirectory, "config", dbName);
                if (!File.Exists(filePath))
                {
                    filePath = Api.FileHelper.AssemblyDirectory.Replace("out", @"db\") + dbName;
                    if (!File.Exists(filePath))
                    {
                        filePath = Path.Combine(Api.FileHelper.AssemblyDirectory, dbName);
                        if (!File.Exists(filePath))
                        {
                            result = @"Master database missing at " + filePath;
                            if (!onlyCheckIfPossible & askToProceed) { MessageBox.Show(result); }
                            return (false, result);
                        }
                    }
                }

                // In check mode a found master returns true, and result still carries any
                // missing-target message.
                if (onlyCheckIfPossible)
                {
                    return (true, result);
                }

                // Declining the prompt skips the copy but still ends in (true, result), and result
                // then lacks the 'Replaced' text.
                if (askToProceed)
                {
                    if (MessageBox.Show(@"This will reset your database to the delivery condition. WBV files won't be changed. Proceed?", "Reset database", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        // The third argument allows overwriting the existing database file.
                        File.Copy(filePath, fileCurrentPath, true);
                        result += "Replaced current database with master database";
                    }
                }
                else
                {
                    File.Copy(filePath, fileCurrentPath, true);
                    result += "Replaced current database with master database";
                }

            }
            catch (Exception exc)
            {
                // Lookup or copy exceptions come back as (false, message), and the message box
                // appears only when askToProceed is set.
                result += exc.Message;
                if (askToProceed)
                {
                    MessageBox.Show("Something went wrong : " + result);
                }
                return (false, result);
            }
            return (true, result);
        }

        /// <summary>
        /// Passes false to CreateBackUpMethod when CreateUserBackup is set and true otherwise. Both
        /// branches store the returned backup path, info file path and time before checking
        /// success, so these fields are set even when the backup failed.
        /// </summary>
        public void InitBackup()
        {
            if (CreateUserBackup)
            {
                var res = CreateBackUpMethod(false, this.MeteoDirectory);
                FullPathBackup = res.Item4;
                FullPathBackupInfoFile = res.Item5;
                BackUpTime = res.Item6;
                // On failure IsCancelled is set and the method returns early; on success
                // BackupCreated is set and CreateUserBackup is cleared, so a second call takes the
                // other branch.
                if (!res.Item3)
                {
                    IsCancelled = true;
                    MessageBox.Show("Problems while creating user backup. Cancelled process");
                    return;
                }
                else
                {
                    BackupCreated = true;
                    CreateUserBackup = false;
                }
            }
            else
            {
                var res = CreateBackUpMethod(true, this.MeteoDirectory);
                FullPathBackup = res.Item4;
                FullPathBackupInfoFile = res.Item5;
                BackUpTime = res.Item6;
                if (!res.Item3)
                {
                    IsCancelled = true;
                    MessageBox.Show("Problems while creating user backup. Cancelled process");
                    return;
                }
                else
                {
                    BackupCreated = true;
                    CreateUserBackup = false;
                }
            }
        }

        /// <summary>
        /// With importDefaultWbvs, a new API instance reinitialises the database and imports
        /// default WBV files; otherwise CopyMasterDb runs without prompts. The tuple reports
        /// whether the reset started, whether reset and import succeeded, and a message.
        /// </summary>
        public static (bool started, bool resetSuccess, bool importSuccess, string result) InitDbReset(bool importDefaultWbvs = true, bool importAllPreviousLocations = false)
        {
            if (FactoryReset)
            {
                if (importDefaultWbvs)
                {
                    string result = "";
                    // Uses a fixed data folder under the common application data path with
                    // interpolation on, independent of any report's MeteoDirectory.
                    Api.MeteoSynConfig config = new Api.MeteoSynConfig { Interpolation = true, DataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Gardazo DalreRel\MeteoSyn\") };
                    Api.MeteoSynApi api = new Api.MeteoSynApi(config);
                    // Reading .Result blocks the calling thread until InitializeDatabase
                    // completes; every flag below is read from the same completed task.
                    var resultFuture = api.InitializeDatabase(true, importAllPreviousLocations);
                    if (!resultFuture.Result.Started)
                    {
                        // Failure markers are appended in brackets, so several can combine: a
                        // failed reset and a failed import give two markers. Only an empty result
                        // is replaced by the success text.
                        result += "[QuickCheck canceled start]";
                    }
                    else
                    {
                        if (!resultFuture.Result.ResetSuccess)
                        {
                            result += "[QuickCheck-Reset Failed]";
                        }
                        if (!resultFuture.Result.ImportSuccess)
                        {
                            result += "[QuickCheck-Import-Default Failed]";
                        }
                    }
                    if (string.IsNullOrEmpty(result))
                    {
                        result = "Reset database and imported default WBVs";
                    }

                    FactoryReset = false;
                    return (resultFuture.Result.Started, resultFuture.Result.ResetSuccess, resultFuture.Result.ImportSuccess, result);
                }
                else
                {
                    // This path never imports, so importSuccess is always false here. Started is
                    // reported as true even when the copy failed, and resetSuccess carries
                    // CopyMasterDb's flag.
                    var res = CopyMasterDb(false, false);
                    FactoryReset = false;
                    return (true, res.Item1, false, res.Item2);
                }
            }
            else
            {
                // Without the trigger nothing runs and all three flags are false.
                return (false, false, false, "Started factory reset but the trigger was not set to active. Cancelled.");
            }
        }
    }
}
