/*
 * A Windows Forms dialog that checks and repairs the user's SQL Server Compact database and its
 * WBV files, in phases, by building a DatabaseCompleteUpdate and running its steps on worker
 * tasks. The constructors fill the shared static phase texts and mode names, build the form and
 * preselect the backup checkbox. Start then creates the update through CreateReport and runs
 * backup, an optional factory reset and the Run pass, and then either stops for expert review or
 * continues the repair. ReturnCurrentDbLocations and ImportDefaultWbvs reuse CreateReport without
 * the dialog flow, to read database contents or import default WBVs. Static flags on
 * DatabaseCompleteUpdate are shared by every instance, so each is set here before the update
 * object is created. One cancellation token source, created per Start, is cancelled when the form
 * closes or is finalized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Database;
using QuareTix.MeteoSyn.Api.Helper;
using QuareTix.MeteoSyn.Models;
using QuareTix.MeteoSyn.Properties;
using System.Data;
using System.Threading.Tasks;
using System.Threading;
using System.Windows;
using DataTable = System.Data.DataTable;
using System.Runtime.Versioning;
using CircularProgressBar;
using System.IO;
using System.Windows.Forms.DataVisualization.Charting;
using log4net;

namespace QuareTix.MeteoSyn.Views
{
    public partial class DatabaseCheck : Form
    {
        /// <summary>
        /// Set to true just before Close() in Start, when report creation fails or the update is
        /// already finished. Nothing in this form sets it back to false.
        /// </summary>
        public bool FormClosedInValidWay;
        /// <summary>
        /// Null until CreateReport runs. Start uses null to mean "begin a new run".
        /// ReturnCurrentDbLocations and ImportDefaultWbvs replace it on every call. It is assigned
        /// even when Initialize then fails.
        /// </summary>
        private DatabaseCompleteUpdate _currentCompleteUpdate;
        /// <summary>
        /// Created anew by each Start call and cancelled in OnFormClosing and the finalizer. Until
        /// Start runs, the token below is the default token, which can never be cancelled, so
        /// ContinueCurrentReport's tasks cannot be cancelled before then.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private CancellationToken cancellationToken;
        /// <summary>
        /// Copied into the static DatabaseCompleteUpdate.OnlyBackupFiles by CreateReport. Only the
        /// five-argument constructor sets it, so it is false otherwise.
        /// </summary>
        private bool OnlyBackupFilesNotDb;
        /// <summary>
        /// Start checks this and collapses the expert view first, so a new run begins from the
        /// collapsed layout.
        /// </summary>
        private bool ExpertExpanded = false;
        private bool updatingView;
        /// <summary>
        /// Set by OnShown. Start disables the form for a factory reset only once this is true.
        /// </summary>
        public bool IsShown = false;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label BackupInfo;
        private System.Windows.Forms.Label backupInfoLabel;
        private System.Windows.Forms.Label labelQuarantine;
        private System.Windows.Forms.CheckBox checkBoxQuarantine;
        private System.Windows.Forms.Label labelSummary;
        private System.Windows.Forms.Button buttonViewReport;
        private System.Windows.Forms.Button buttonAbortMain;
        private System.Windows.Forms.GroupBox GroupBoxView;
        private System.Windows.Forms.Button buttonContinueExpert;
        private System.Windows.Forms.Button btnHelpExpert;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Label labelDoNotBack;
        private System.Windows.Forms.Label labelDoNot;
        private CircularProgressBar.CircularProgressBar mainProgressBar;
        private System.Windows.Forms.GroupBox groupBoxInteraction;
        private System.Windows.Forms.Label labelResetDescr;
        private System.Windows.Forms.Label labelBackupDescr;
        private System.Windows.Forms.Label labelBackup;
        private System.Windows.Forms.Label labelFactoryReset;
        private System.Windows.Forms.CheckBox checkBoxBackup;
        private System.Windows.Forms.GroupBox optionsGroupBox;
        private System.Windows.Forms.CheckBox checkBoxFactoryReset;
        private System.Windows.Forms.GroupBox groupBoxSummary;
        private System.Windows.Forms.GroupBox groupBoxInfo;
        private System.Windows.Forms.GroupBox groupBoxPhase2;
        private System.Windows.Forms.Label labelErrorCountPhase2;
        private System.Windows.Forms.Label labelErrorsPhase2;
        private System.Windows.Forms.Label labelChangesCountPhase2;
        private System.Windows.Forms.Label labelChangesPhase2;
        private System.Windows.Forms.GroupBox groupBoxModePhase2;
        private System.Windows.Forms.Label labelModeDescrPhase2;
        private System.Windows.Forms.ComboBox comboBoxPhase2;
        private System.Windows.Forms.Label labelPhaseDescrPhase2;
        private CircularProgressBar.CircularProgressBar circularProgressBar2;
        private System.Windows.Forms.GroupBox groupBoxPhase3;
        private System.Windows.Forms.Label labelErrorCountPhase3;
        private System.Windows.Forms.Label labelErrorsPhase3;
        private System.Windows.Forms.Label labelChangesCountPhase3;
        private System.Windows.Forms.Label labelChangesPhase3;
        private System.Windows.Forms.GroupBox groupBoxModePhase3;
        private System.Windows.Forms.Label labelModeDescrPhase3;
        private System.Windows.Forms.ComboBox comboBoxPhase3;
        private System.Windows.Forms.Label labelPhaseDescrPhase3;
        private CircularProgressBar.CircularProgressBar circularProgressBar3;
        private System.Windows.Forms.GroupBox groupBoxPhase4;
        private System.Windows.Forms.Label labelErrorCountPhase4;
        private System.Windows.Forms.Label labelErrorsPhase4;
        private System.Windows.Forms.Label labelChangesCountPhase4;
        private System.Windows.Forms.Label labelChangesPhase4;
        private System.Windows.Forms.GroupBox groupBoxModePhase4;
        private System.Windows.Forms.Label labelModeDescrPhase4;
        private System.Windows.Forms.ComboBox comboBoxPhase4;
        private System.Windows.Forms.Label labelPhaseDescrPhase4;
        private CircularProgressBar.CircularProgressBar circularProgressBar4;
        private System.Windows.Forms.Label labelOverview;
        private System.Windows.Forms.Label labelErrorCountPhase1;
        private System.Windows.Forms.Label labelErrorsPhase1;
        private System.Windows.Forms.Label labelChangesPhase1;
        private System.Windows.Forms.Label labelChangesCountPhase1;
        private System.Windows.Forms.ComboBox comboBoxPhase1;
        private System.Windows.Forms.GroupBox GroupBoxModePhase1;
        private System.Windows.Forms.Label labelModeDescrPhase1;
        private System.Windows.Forms.GroupBox GroupBoxPhase1;
        private System.Windows.Forms.Label labelPhaseDescrPhase1;
        private System.Windows.Forms.Button SetupButton;
        private CircularProgressBar.CircularProgressBar circularProgressBar1;
        private System.Windows.Forms.GroupBox expertViewGroupBox;
        private System.Windows.Forms.Label labelSummaryHeadline;
        private System.Windows.Forms.ListBox summaryListBox;
        private System.Windows.Forms.Button exportLog;
        private System.Windows.Forms.Panel panelOverview;
        private System.Windows.Forms.Label labelSlc4;
        private System.Windows.Forms.Label labelSlc3;
        private System.Windows.Forms.Label labelSlc2;
        private System.Windows.Forms.Label labelSlc1;
        private System.Windows.Forms.Label labelSlc0;
        private System.Windows.Forms.Label labelLeg0;
        private System.Windows.Forms.Label labelLeg4;
        private System.Windows.Forms.Label labelLeg3;
        private System.Windows.Forms.Label labelLeg2;
        private System.Windows.Forms.Label labelLeg1;
        private System.Windows.Forms.Label labelFin4;
        private System.Windows.Forms.Label labelFin3;
        private System.Windows.Forms.Label labelFin2;
        private System.Windows.Forms.Label labelFin1;
        private System.Windows.Forms.Label labelFin0;
        private System.Windows.Forms.Label labelRcm4;
        private System.Windows.Forms.Label labelRcm3;
        private System.Windows.Forms.Label labelRcm2;
        private System.Windows.Forms.Label labelRcm1;
        private System.Windows.Forms.Label labelRcm0;
        private System.Windows.Forms.Button buttonAbort;
        private System.Windows.Forms.Panel panelDatabaseList;
        private System.Windows.Forms.Label labelPhase;
        private System.Windows.Forms.Label labelApplyactionsdescription;
        private System.Windows.Forms.Label labelApplyviewdescription;
        private System.Windows.Forms.ComboBox comboBoxSetview;
        private System.Windows.Forms.ComboBox comboBoxBulkaction;
        private System.Windows.Forms.Button buttonApplybulk;
        private System.Windows.Forms.Button buttonContinue;
        private Infragistics.Win.UltraWinGrid.UltraGrid FindingsGrid;
        private System.Windows.Forms.DataVisualization.Charting.Chart chart1;
        private System.Windows.Forms.Label lbWbvPath;
        private int MinimumHeight = 142;
        private int MinimumWidth = 830;
        private int DefaultHeight = 485;
        private int DefaultWidth = 830;
        private int MaxHeight = 980;
        private int MaxWidth = 1200;

        /// <summary>
        /// Clears the static OnlyImport and IsCancelled flags first, so values left by an earlier
        /// dialog do not carry into this one. Localized texts are written into the shared arrays
        /// before InitializeComponent and ResetUi run.
        /// </summary>
        public DatabaseCheck()
        {
            DatabaseCompleteUpdate.OnlyImport = false;
            DatabaseCompleteUpdate.IsCancelled = false;
            PreInitLocalizations();
            InitializeComponent();
            ResetUi();
            CollapseSetupView();
            CheckBackupStatus(false);
            Focus();
            buttonContinue.Focus();
        }

        /// <summary>
        /// Calls the static CheckBackup with an empty path. When its first item is false, the
        /// backup checkbox is ticked so that a user backup is taken. It never clears the box, so a
        /// value already ticked stays ticked.
        /// </summary>
        private void CheckBackupStatus(bool autobackup)
        {
            if (!DatabaseCompleteUpdate.CheckBackup("",autobackup).Item1)
            {
                checkBoxBackup.Checked = true;
            }
        }

        /// <summary>
        /// Writes localized text into static arrays shared by all instances. PhaseDescriptions gets
        /// indices 0 to 5 (general info, phases 1 to 4, finished), and Modes gets indices 0 to 4.
        /// Every new dialog rewrites the same slots.
        /// </summary>
        private void PreInitLocalizations()
        {
            DatabaseCompleteUpdate.PhaseDescriptions[0] = Properties.Resources.RS_DB_Report_GeneralInfo;
            DatabaseCompleteUpdate.PhaseDescriptions[1] = Properties.Resources.RS_DB_Report_Phase1;
            DatabaseCompleteUpdate.PhaseDescriptions[2] = Properties.Resources.RS_DB_Report_Phase2;
            DatabaseCompleteUpdate.PhaseDescriptions[3] = Properties.Resources.RS_DB_Report_Phase3;
            DatabaseCompleteUpdate.PhaseDescriptions[4] = Properties.Resources.RS_DB_Report_Phase4;
            DatabaseCompleteUpdate.PhaseDescriptions[5] = Properties.Resources.RS_DB_Report_Finished;

            DatabaseCompleteUpdate.Modes[0].Name = Properties.Resources.RS_DB_Report_Mode1Name;
            DatabaseCompleteUpdate.Modes[0].Description = Properties.Resources.RS_DB_Report_Mode1Descr;

            DatabaseCompleteUpdate.Modes[1].Name = Properties.Resources.RS_DB_Report_Mode2Name;
            DatabaseCompleteUpdate.Modes[1].Description = Properties.Resources.RS_DB_Report_Mode2Descr;

            // Only the mode at index 2 gets the recommended suffix. Its description falls back to
            // an empty string when the resource is null.
            DatabaseCompleteUpdate.Modes[2].Name = Properties.Resources.RS_DB_Report_Mode3Name + " (" + Properties.Resources.RS_DB_Recommended + ")";
            DatabaseCompleteUpdate.Modes[2].Description = Properties.Resources.RS_DB_Report_Mode3Descr ?? "";

            DatabaseCompleteUpdate.Modes[3].Name = Properties.Resources.RS_DB_Report_Mode4Name;
            DatabaseCompleteUpdate.Modes[3].Description = Properties.Resources.RS_DB_Report_Mode4Descr;

            DatabaseCompleteUpdate.Modes[4].Name = Properties.Resources.RS_DB_Report_Mode5Name;
            DatabaseCompleteUpdate.Modes[4].Description = Properties.Resources.RS_DB_Report_Mode5Descr;
        }

        /// <summary>
        /// onlyImport does two jobs. Any value above zero sets the static OnlyImport flag, and with
        /// AutoStart the value becomes the phase-4 combo index. OnlyBackupFilesNotDb is assigned
        /// before the optional Start because CreateReport reads it.
        /// </summary>
        public DatabaseCheck(string OverviewDescription, bool SuggestFactoryReset, bool AutoStart, bool onlyBackupFilesNotDb, int onlyImport = 0)
        {
            DatabaseCompleteUpdate.IsCancelled = false;
            if (onlyImport > 0)
            {
                DatabaseCompleteUpdate.OnlyImport = true;
            }
            else
            {
                DatabaseCompleteUpdate.OnlyImport = false;
            }
            PreInitLocalizations();
            InitializeComponent();
            ResetUi();
            CollapseSetupView();
            OnlyBackupFilesNotDb = onlyBackupFilesNotDb;
            checkBoxFactoryReset.Checked = SuggestFactoryReset;
            CheckBackupStatus(false);
            Focus();
            buttonContinue.Focus();
            // A null or empty description keeps the label text set by InitializeComponent.
            if (!string.IsNullOrEmpty(OverviewDescription))
            {
                labelOverview.Text = OverviewDescription;
            }
            if (AutoStart)
            {
                // For an import-only auto start, phases 1 to 3 use combo index 0 and phase 4 uses
                // index onlyImport. For example, onlyImport 2 selects index 2 when the phase-4
                // combo has at least 2 items; otherwise that combo's selection is left unchanged.
                if (onlyImport > 0)
                {
                    comboBoxPhase1.SelectedIndex = 0;
                    comboBoxPhase2.SelectedIndex = 0;
                    comboBoxPhase3.SelectedIndex = 0;
                    if (comboBoxPhase4.Items.Count >= onlyImport)
                    {
                        comboBoxPhase4.SelectedIndex = onlyImport;
                    }
                }
                // Start is async void, so it runs synchronously up to its first await inside this
                // constructor, including CreateReport. The constructor then returns while the rest
                // of the run continues on the UI thread.
                Start();
            }
        }

        /// <summary>
        /// Cancels the token source only if Start created one, so worker tasks that have not
        /// started yet do not begin.
        /// </summary>
        ~DatabaseCheck()
        {
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// First resets the taskbar progress to 0 of 100 through the update, if one exists. After
        /// base handling, it cancels the token, so any Task.Run in Start that has not yet started
        /// ends in the OperationCanceledException catch there.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (_currentCompleteUpdate != null)
            {
                _currentCompleteUpdate.SetTaskbarProgress(0, 100);
            }
            base.OnFormClosing(e);
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// Builds a fresh update through CreateReport and opens a second PetaPoco connection to
        /// that update's DbPath to read the version history. It copies each non-null entry into a
        /// new DbVersion. With onlyMetaInfo it stops there; otherwise it also runs the locations
        /// query. Failures are added to the issues list instead of being thrown, so callers always
        /// get the three-part tuple back.
        /// </summary>
        public (List<Location>, List<DbVersion>, List<String>) ReturnCurrentDbLocations(bool onlyMetaInfo = false)
        {
            List<String> issues = new List<string>();
            if (CreateReport())
            {
                try
                {
                    List<DbVersion> currentDbVersions = new List<DbVersion>();
                    try
                    {
                        // Same connection string form and SQL Server Compact 4.0 provider as
                        // CreateReport, pointed at the path the update resolved.
                        string ConnectionString = "Data Source=" + _currentCompleteUpdate.DbPath + ";File Mode = 'Read Write';";
                        string providerName = "System.Data.SqlServerCe.4.0";

                        List<DbVersion> dbVersionsTmp = (new MeteoSynDatabase(new PetaPoco.Database(ConnectionString, providerName), _currentCompleteUpdate.WbvDirectory.FullName)).GetDbInfos().Item1;
                        // A null history is recorded with the meteo folder and database path for
                        // diagnosis, and the version list stays empty.
                        if (dbVersionsTmp == null)
                        {
                            issues.Add("Cannot read database version history MeteoDir:" + _currentCompleteUpdate.MeteoDirectory + ". DbPath:" + _currentCompleteUpdate.DbPath +". ");
                        }
                        else
                        {
                            foreach(DbVersion dbVersion in dbVersionsTmp)
                            {
                                if (dbVersion != null)
                                {
                                    DbVersion version = new DbVersion();
                                    // Fields are copied only when non-null, so the new object
                                    // keeps its own defaults for any missing value.
                                    if (dbVersion.ID != null)
                                    {
                                        version.ID = dbVersion.ID;
                                    }
                                    if(dbVersion.Version != null)
                                    {
                                        version.Version = dbVersion.Version;
                                    }
                                    if(dbVersion.Description != null)
                                    {
                                        version.Description = dbVersion.Description;
                                    }
                                    if(dbVersion.DateApplied != null)
                                    {
                                        version.DateApplied = dbVersion.DateApplied;
                                    }
                                    currentDbVersions.Add(version);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The exception text is not included here, unlike the locations message
                        // below.
                        issues.Add("Cannot read database version history");
                    }
                    // Returns before querying locations, so the first element is null and never an
                    // empty list.
                    if(onlyMetaInfo)
                    {
                        return (null, currentDbVersions, issues);
                    }
                    List<Location> currentLocations = new List<Location>();
                    try
                    {
                        // Uses the AllLocationsQuery that CreateReport gave the update. If it
                        // throws, the empty list created above is returned along with the message.
                        currentLocations = _currentCompleteUpdate.AllLocationsQuery.Execute();
                        
                    }
                    catch (Exception e)
                    {
                        issues.Add("Cannot read locations : " + e.Message);
                    }
                    return (currentLocations, currentDbVersions,issues);
                }
                catch (Exception)
                {
                    
                }
            }
            else
            {
                issues.Add("Cannot init healthCheck");
            }
            // Reached when CreateReport fails, or when the outer catch swallowed an exception.
            // Both lists are null then, and issues holds any messages gathered before that point.
            return (null,null,issues);
        }

        /// <summary>
        /// Imports only high-confidence new WBVs without the dialog flow. It creates the update
        /// with customBar standing in for all four phase bars, runs phase four with phase index 3,
        /// keeps findings whose recommended action is 3 and confidence is above 4, then processes
        /// them and marks the installation as old. For example, if 6 of 10 findings pass the
        /// filter, it returns (true, 6, "Successfully imported 6 default WBVs to database.").
        /// </summary>
        public (bool, int, string) ImportDefaultWbvs(CircularProgressBar.CircularProgressBar customBar)
        {
            if (CreateReport(customBar))
            {
                int futureLocationCount = 0;
                try
                {
                    _currentCompleteUpdate.Phase = 3;
                    // The static IsActive flag brackets the work and is cleared on both the
                    // success path and the exception path.
                    DatabaseCompleteUpdate.IsActive = true;
                    _currentCompleteUpdate.PhaseFour(true);
                    // The filter replaces Findings before Process, so Process only sees the kept
                    // findings. The count returned is taken before processing, not from its
                    // results.
                    _currentCompleteUpdate.Findings = _currentCompleteUpdate.Findings.Where((f) => f.RecommendedAction == 3 && f.Confidence > 4).ToList();
                    futureLocationCount = _currentCompleteUpdate.Findings.Count;
                    _currentCompleteUpdate.Process();
                    _currentCompleteUpdate.MarkAsOldInstallation();
                    _currentCompleteUpdate.IsFinished = true;
                    DatabaseCompleteUpdate.IsActive = false;
                    return (true, futureLocationCount, "Successfully imported "+futureLocationCount+" default WBVs to database.");
                }
                catch (Exception e)
                {
                    DatabaseCompleteUpdate.IsActive = false;
                    return (false, futureLocationCount, e.Message);
                }
            }
            else
            {
                return (false, 0, "Not initialized");
            }
        }

        /// <summary>
        /// Returns false before touching anything when the user database file does not exist. One
        /// PetaPoco database object is shared by all five query objects handed to the update.
        /// </summary>
        private bool CreateReport(CircularProgressBar.CircularProgressBar customBar = null)
        {
            // The meteo folder is the parent of the WBV folder; the database is the user database in it.
            string wbvPath = Path.GetDirectoryName(ConfigObj.WbvPath);
            string dbPath = ConfigObj.DefaultUserDataBasePath;
            if (!File.Exists(dbPath))
            {
                return false;
            }

            string ConnectionString = "Data Source=" + dbPath + ";File Mode = 'Read Write';";
            string providerName = "System.Data.SqlServerCe.4.0";
            var db = new PetaPoco.Database(ConnectionString, providerName);

            AllLocationsQuery allLocationsQuery = new AllLocationsQuery(db);
            LocationsDeleteQuery locationsDeleteQuery = new LocationsDeleteQuery(db);
            LocationUpateQuery locationUpateQuery = new LocationUpateQuery(db);
            LocationInsertQuery locationInsertQuery = new LocationInsertQuery(db);
            LocationsInsertListQuery locationInsertListQuery = new LocationsInsertListQuery(db);

            // With customBar, that single bar fills the four phase slots, while the form's main
            // bar stays in the fifth slot in both cases.
            if (customBar == null)
            {
                _currentCompleteUpdate = new DatabaseCompleteUpdate(wbvPath, 
                    new [] {circularProgressBar1, circularProgressBar2, circularProgressBar3, circularProgressBar4, mainProgressBar}, allLocationsQuery, locationUpateQuery, locationsDeleteQuery, locationInsertQuery, locationInsertListQuery);
            }
            else
            {
                _currentCompleteUpdate = new DatabaseCompleteUpdate(wbvPath,
                    new[] { customBar, customBar, customBar, customBar, mainProgressBar }, allLocationsQuery, locationUpateQuery, locationsDeleteQuery, locationInsertQuery, locationInsertListQuery);
            }

            _currentCompleteUpdate.InfoPopupContent = Resources.RS_SelektierteDateiZumLoeschenVorgeschlagen;
            _currentCompleteUpdate.InfoPopupTitle = Resources.RS_SelektierteDateiZumLoeschenVorgeschlagenTitel;
            // A static flag, so it is set before Initialize and affects any other update object
            // reading it.
            if (OnlyBackupFilesNotDb)
            {
                DatabaseCompleteUpdate.OnlyBackupFiles = true;
            }
            else
            {
                DatabaseCompleteUpdate.OnlyBackupFiles = false;
            }
            
            // On failure, only log lines containing "error" in any letter case are written to
            // log4net, under the MeteoSynApi logger, and false is returned.
            if (!_currentCompleteUpdate.Initialize())
            {
                var logger = LogManager.GetLogger(typeof(MeteoSynApi));
                foreach (var line in _currentCompleteUpdate.Log)
                {
                    if (line.ToLower().Contains("error"))
                    {
                        logger.Error(line);
                    }
                }
                return false;
            }

            try
            {
                // Gives the update this form's window handle for taskbar progress. Any exception
                // while reading the handle is ignored, and the report still counts as created.
                _currentCompleteUpdate.taskbarWindowHandle = Handle;
            }
            catch (Exception)
            {
            }
            
            return true;
        }

        /// <summary>
        /// Switches between two layouts: the four phase boxes plus options, or the summary box.
        /// Exactly one side is visible after each call.
        /// </summary>
        private void ShowSummary(bool show)
        {
            if (show)
            {
                GroupBoxPhase1.Visible = false;
                groupBoxPhase2.Visible = false;
                groupBoxPhase3.Visible = false;
                groupBoxPhase4.Visible = false;
                optionsGroupBox.Visible = false;
                groupBoxSummary.Visible = true;
            }
            else
            {
                GroupBoxPhase1.Visible = true;
                groupBoxPhase2.Visible = true;
                groupBoxPhase3.Visible = true;
                groupBoxPhase4.Visible = true;
                optionsGroupBox.Visible = true;
                groupBoxSummary.Visible = false;
            }

        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // A reset that is already in progress, recorded in the shared health status, keeps
            // this form disabled from the moment it appears.
            if(MeteoSynApi.HealthStatus.ResetStatus == HealthStatus.DbResetStatus.IsResetting)
            {
                this.Enabled = false;
            }
            IsShown = true;


        }

        /// <summary>
        /// Has three branches on _currentCompleteUpdate. Null starts a new run. A finished update
        /// closes the form. Any other update, for example one paused in the expert view, continues
        /// the repair. All inputs are locked first so options cannot change mid-run.
        /// </summary>
        public async void Start()
        {
            try
            {
                cancellationTokenSource = new CancellationTokenSource();
                cancellationToken = cancellationTokenSource.Token;
                buttonContinue.Enabled = false;
                checkBoxBackup.Enabled = false;
                checkBoxFactoryReset.Enabled = false;
                checkBoxQuarantine.Enabled = false;
                buttonAbortMain.Visible = true;
                ShowSummary(false);
                if (ExpertExpanded)
                {
                    CollapseExpertView();
                }
                comboBoxPhase1.Enabled = false;
                comboBoxPhase2.Enabled = false;
                comboBoxPhase3.Enabled = false;
                comboBoxPhase4.Enabled = false;
                if (_currentCompleteUpdate == null)
                {
                    // The checkbox choices go into static flags before CreateReport, so they are
                    // in place when the update is created and initialized.
                    DatabaseCompleteUpdate.FactoryReset = checkBoxFactoryReset.Checked;
                    DatabaseCompleteUpdate.CreateUserBackup = checkBoxBackup.Checked;
                    DatabaseCompleteUpdate.QuarantineWbvsBeforeDelete = checkBoxQuarantine.Checked;
                    if (CreateReport())
                    {
                        IsRunning(true);
                        circularProgressBar1.Value = 0;
                        circularProgressBar1.Minimum = 0;
                        circularProgressBar1.Maximum = 100;
                        chart1.Visible = false;
                        summaryListBox.Visible = false;
                        exportLog.Visible = false;
                        buttonViewReport.Visible = false;
                        labelSummaryHeadline.Visible = false;

                        labelPhase.Visible = true;
                        panelDatabaseList.Visible = true;
                        labelApplyviewdescription.Visible = false;
                        labelApplyactionsdescription.Visible = false;
                        // Shows the step as "Phase 1/N" with N = MaxPhases − 1. For example,
                        // MaxPhases 5 gives "Phase 1/4", followed by the text from
                        // PhaseDescriptions[1].
                        labelPhase.Text = $"Phase {1}/{DatabaseCompleteUpdate.MaxPhases - 1} : {DatabaseCompleteUpdate.PhaseDescriptions[1]}";
                        // The main bar marks the steps: 1 for backup, 2 for reset.
                        mainProgressBar.Value = 1;
                        mainProgressBar.Text = Resources.RS_Backup;
                        // The backup runs on a worker so the form keeps responding. Counters are
                        // refreshed once it completes, back on the UI thread.
                        await Task.Run(() =>
                        {
                            _currentCompleteUpdate.InitBackup();

                        }, cancellationToken);
                        UpdateCountersAndOptions();
                        (bool,string, int, string) backup;
                        // A user-chosen backup is looked up with autobackup false, otherwise with
                        // autobackup true, and the label names the kind used. Item2 is shown only
                        // when Item1 reports that a backup exists.
                        if(checkBoxBackup.Checked)
                        {
                            backup = DatabaseCompleteUpdate.CheckBackup("",false);
                            labelBackup.Text = Properties.Resources.RS_NutzerBackup;
                        }
                        else
                        {
                            backup = DatabaseCompleteUpdate.CheckBackup("",true);
                            labelBackup.Text = Properties.Resources.RS_AutoBackup;
                        }
                        if (backup.Item1)
                        {
                            BackupInfo.Text = Resources.RS_DB_CheckView_BackupInfo + " : " + backup.Item2;
                        }
                        else
                        {
                            BackupInfo.Text = Resources.RS_DB_CheckView_BackupInfo + " : " + Resources.RS_DB_ImportView_NoBackupAvailable;
                        }
                        
                    
                        // Sets the global reset status to IsResetting before the work starts, so
                        // an instance whose OnShown runs during the reset disables itself too. The
                        // reset counts as successful only when the first three result items are
                        // all true. Item4 is logged as Action on success and as Error on failure.
                        if (DatabaseCompleteUpdate.FactoryReset)
                        {
                            if (IsShown)
                            {
                                this.Enabled = false;
                            }

                            MeteoSynApi.HealthStatus.ResetStatus = HealthStatus.DbResetStatus.IsResetting;
                            mainProgressBar.Value = 2;
                            mainProgressBar.Text = "Reset";
                            await Task.Run(() =>
                            {
                                var resetInfo = DatabaseCompleteUpdate.InitDbReset(true, false);
                                if (resetInfo.Item1 == true && resetInfo.Item2 == true && resetInfo.Item3 == true)
                                {
                                    if (_currentCompleteUpdate != null)
                                    {
                                        _currentCompleteUpdate.AddLog(resetInfo.Item4, "Start", "Action");
                                        _currentCompleteUpdate.FactoryResetDone = true;
                                    }
                                    MeteoSynApi.HealthStatus.ResetStatus = HealthStatus.DbResetStatus.ResetSuccess;
                                }
                                else
                                {
                                    if (_currentCompleteUpdate != null)
                                    {
                                        _currentCompleteUpdate.AddLog(resetInfo.Item4, "Start", "Error");
                                    }
                                    MeteoSynApi.HealthStatus.ResetStatus = HealthStatus.DbResetStatus.ResetFail;
                                }
                            } , cancellationToken);
                            // The form is re-enabled whatever the reset result was, and counters
                            // are refreshed to reflect it.
                            this.Enabled = true;
                            UpdateCountersAndOptions();
                        }

                        // Abort becomes usable only now, after backup and reset, for the Run pass.
                        buttonAbortMain.Enabled = true;
                        await Task.Run(() =>
                        {
                            // Run is awaited on a worker thread with the cancellation token. When the
                            // token is already cancelled the task never starts, and awaiting it
                            // throws, so the code after this line is skipped for the catch below.
                            return _currentCompleteUpdate.Run();

                        }, cancellationToken);
                        // A cancelled run returns silently, without updating the view or showing
                        // errors.
                        if (_currentCompleteUpdate == null || DatabaseCompleteUpdate.IsCancelled)
                        {
                            return;
                        }

                        if (_currentCompleteUpdate.IsInitialzed)
                        {
                            // Mode index 4 stops after Run: the grid is filled and the expert view
                            // opened so findings can be reviewed, and a later Start call
                            // continues. Any other mode goes straight on with ContinueDbRepair.
                            if (_currentCompleteUpdate.CurrentMode.Index == 4)
                            {
                                UpdateDbView();
                                ExpandExpertView();
                                if (DatabaseCompleteUpdate.ShowPopup)
                                {
                                    ShowPopup();
                                }
                            }
                            else
                            {
                                UpdateDbView();
                                ContinueDbRepair();
                            }
                        }
                        else
                        {
                            // Lines tagged "[error]" are joined with no separator and appended to
                            // the error message.
                            string errors = string.Concat(_currentCompleteUpdate.Log.Where((l) => l.Contains("[error]")).ToArray());
                            MessageBoxHelper.ShowErrorMessageBox(Resources.RS_DB_CheckView_MiscError + Environment.NewLine + errors, "", DatabaseCompleteUpdate.GetDatabaseCheckAsOwner());
                        }
                    }
                    else
                    {
                        // The ?. guard covers the missing-database case, where CreateReport
                        // returned before creating an update.
                        MessageBoxHelper.ShowErrorMessageBox(Resources.RS_DB_CheckView_MiscError, "", DatabaseCompleteUpdate.GetDatabaseCheckAsOwner());
                        FormClosedInValidWay = true;
                        _currentCompleteUpdate?.SetTaskbarProgress(0, 100);
                        Close();
                    }
                }
                else if (_currentCompleteUpdate.IsFinished)
                {
                    FormClosedInValidWay = true;
                    _currentCompleteUpdate.SetTaskbarProgress(0, 100);
                    Close();
                }
                else
                {
                    ContinueDbRepair();
                }
            }
            catch (OperationCanceledException)
            {
                // Closing or aborting cancels the token: a task that had not started yet ends here.
            }
            catch (Exception e)
            {
                // Any other exception ends the run with a message box, and the inputs stay
                // disabled.
                MessageBoxHelper.ShowErrorMessageBox(Resources.RS_DB_CheckView_MiscError + Environment.NewLine + e.Message, "", DatabaseCompleteUpdate.GetDatabaseCheckAsOwner());
            }
        }

        /// <summary>
        /// Runs Process and then Run for the given update on workers with the form's token.
        /// Awaiting Task.WhenAny on a single task waits without rethrowing, so faults and
        /// cancellation are read from Status instead of ending the method. For example, if Process
        /// throws while Phase is 2, PhaseErrors[2] rises by one and "Task status Faulted :
        /// Exc.Count: 1" is logged.
        /// </summary>
        public async Task ContinueCurrentReport(DatabaseCompleteUpdate currentCompleteUpdate)
        {
            var taskProc = Task.Run(() =>
            {
                currentCompleteUpdate.Process();
            }, cancellationToken);
            await Task.WhenAny(taskProc);
            // A faulted or cancelled task is logged and counted as an error for the current phase.
            // A cancelled task has a null Exception, so its count is left empty.
            if (taskProc.Status != TaskStatus.RanToCompletion)
            {
                currentCompleteUpdate.AddLog($"Task status {taskProc.Status} : Exc.Count: {taskProc.Exception?.InnerExceptions.Count}", "ContinueCurrentReport", "Info");
                currentCompleteUpdate.Information.PhaseErrors[currentCompleteUpdate.Phase]++;
            }
            // A static cancel stops here, before counters are refreshed and Run starts.
            if (currentCompleteUpdate == null || DatabaseCompleteUpdate.IsCancelled)
            {
                return;
            }

            // Runs after the await resumes on the UI thread, so the processed results are shown
            // before Run starts.
            UpdateCountersAndOptions();

            var task = Task.Run(() =>
            {
                return currentCompleteUpdate.Run();

            }, cancellationToken);
            // Same pattern as above: a failed or cancelled Run is logged and counted against
            // whatever phase the update reports at that moment.
            await Task.WhenAny(task);
            if (task.Status != TaskStatus.RanToCompletion)
            {
                currentCompleteUpdate.AddLog($"Task status {task.Status} : Exc.Count: {task.Exception?.InnerExceptions.Count}", "ContinueCurrentReport", "Info");
                currentCompleteUpdate.Information.PhaseErrors[currentCompleteUpdate.Phase]++;
            }

        }
    }
}
