/*
 * Collects data-quality findings about climate locations and their wbv weather files, and drives
 * the progress display for each phase and for the whole run. CheckAllForBadData scans database
 * locations and then wbv files, and passes each FindingEntry it builds to AddToFindings. That
 * method fills in file and database status, derives confidence and action, and appends to the
 * shared Findings list. FormatAndReturnFindings later normalizes confidence and applies the
 * current mode's thresholds, and UpdateFinding writes an accepted finding back through
 * LocationUpdateQuery. The progress methods share Phase, Progress, LastProgress and MainProgress,
 * and marshal bar updates to the control's thread with Invoke.
 */
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Properties;
using Microsoft.WindowsAPICodePack.Taskbar;
using Newtonsoft.Json;
using BrideDex.MinuteSplitter;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Models
{
    public partial class DatabaseCompleteUpdate
    {
        /// <summary>
        /// Enriches a finding from disk, database and its change candidates, then appends it to
        /// Findings, which must already exist; otherwise only a warning is logged. Findings with
        /// action 1 are deduplicated by file name, case-insensitively, against findings already
        /// recorded with action 1 either directly or through a change candidate. Findings with any
        /// other action are always appended.
        /// </summary>
        private void AddToFindings(FindingEntry finding)
        {
            if (Findings == null)
            {
                AddLog("Cannot add finding. Findings are not initialized.", "AddToFindings", "Warning");
                return;
            }
            CheckDbStatus(finding);
            if (!string.IsNullOrEmpty(finding.Location?.FileName))
            {
                if (File.Exists(finding.Location?.FileName))
                {
                    // Lower-casing makes the test case-insensitive, and Contains also accepts
                    // longer extensions that begin with ".wbv".
                    if (Path.GetExtension(finding.Location?.FileName).ToLower().Contains(".wbv"))
                    {
                        finding.HasWbvFile = true;
                        // An existing WbvInfo is kept; a FileInfo is only created when none is
                        // set.
                        if (finding.WbvInfo == null)
                        {
                            finding.WbvInfo = new FileInfo(finding.Location?.FileName);
                        }
                    }
                }
            }
            if (finding.ChangeCandidates?.Count() > 0)
            {
                foreach (var cc in finding.ChangeCandidates)
                {
                    // Each candidate starts with the file name and ID it carries. When value lists
                    // are present, a value whose own index differs from the candidate's Index is
                    // replaced by the list entry with that Index. Example: cc.Index 2 and
                    // FileName.index 0 make the loop take the FileName_VL entry with index 2. If
                    // several entries share an index, the last one wins.
                    string fileName = string.Empty;
                    Guid id = Guid.Empty;
                    if (finding.ValueLists != null)
                    {
                        fileName = (string)cc.FileName.value;
                        id = (Guid)cc.ID.value;
                        if (cc.Index != cc.FileName.index)
                        {
                            foreach (var option in finding.ValueLists.FileName_VL.ValueListItems)
                            {
                                var entry = (Api.Models.DatabaseRepair.VLEntry)option.DataValue;
                                if (entry.index == cc.Index)
                                {
                                    fileName = entry.value.ToString();
                                }
                            }
                        }
                        if (cc.ID.index != cc.Index)
                        {
                            foreach (var option in finding.ValueLists.ID_VL.ValueListItems)
                            {
                                var entry = (Api.Models.DatabaseRepair.VLEntry)option.DataValue;
                                if (entry.index == cc.Index)
                                {
                                    id = (Guid)entry.value;
                                }
                            }
                        }
                    }
                    else
                    {
                        fileName = (string)cc.FileName.value;
                        id = (Guid)cc.ID.value;
                    }
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        if (File.Exists(fileName))
                        {
                            cc.HasWbvFile = true;
                        }
                        // The database lookup overwrites IsInDatabase with hasEntry. The next
                        // check then counts any candidate with a non-empty ID as present, even
                        // when no entry was found for the file.
                        var exists = IsThisFileInDatabase(fileName);
                        cc.IsInDatabase = exists.hasEntry;
                    }
                    if (!cc.IsInDatabase && id != Guid.Empty)
                    {
                        cc.IsInDatabase = true;
                    }

                }
                // Among candidates whose action is not 0, agreement on a single action gives the
                // finding the confidence of the first candidate with a positive action, or 0 if
                // none is positive. Mixed actions give 99, which later formatting treats as a
                // marker exempt from clamping and thresholds. Example: actions {0, 2, 2} take the
                // first action-2 candidate's confidence, while {1, 2} give 99.
                if (finding.ValueLists != null)
                {
                    var cp = finding.ChangeCandidates.Where(cc => cc.Action != 0);
                    if (cp != null && cp.Count() > 0)
                    {
                        if (cp.Select(cc => cc.Action).Max() == cp.Select(cc => cc.Action).Min())
                        {
                            finding.Confidence = finding.ChangeCandidates.Where(cc => cc.Action > 0).Select(cc => cc.Confidence).FirstOrDefault();
                        }
                        else
                        {
                            finding.Confidence = 99;
                        }
                    }
                }
                // Phases 1 and 2 repeat the derivation whether or not value lists exist, and also
                // copy the agreed positive action onto the finding.
                if (this.Phase == 1 || this.Phase == 2)
                {
                    var cp = finding.ChangeCandidates.Where(cc => cc.Action != 0);
                    if (cp != null && cp.Count() > 0)
                    {
                        if (cp.Select(cc => cc.Action).Max() == cp.Select(cc => cc.Action).Min())
                        {
                            finding.Confidence = finding.ChangeCandidates.Where(cc => cc.Action > 0).Select(cc => cc.Confidence).FirstOrDefault();
                            finding.SetAction(finding.ChangeCandidates.Where(cc => cc.Action > 0).Select(cc => cc.Action).FirstOrDefault());
                        }
                        else
                        {
                            finding.Confidence = 99;
                        }
                    }

                }
                // These aggregates replace the HasWbvFile and IsInDatabase values set earlier from
                // the finding's own Location.
                finding.IsInDatabase = finding.ChangeCandidates.Any(d => d.IsInDatabase);
                finding.HasWbvFile = finding.ChangeCandidates.Any(d => d.HasWbvFile);
                // A missing current ID, "-" or empty, is taken from the first candidate that has a
                // non-empty ID and action 2. The cast requires each ID value to hold a boxed Guid.
                if (finding.CurrentDbID == "-" || string.IsNullOrEmpty(finding.CurrentDbID))
                {
                    var id = finding.ChangeCandidates.Where(cc => (Guid)cc.ID.value != Guid.Empty && cc.Action == 2);
                    if (id != null && id.Count() > 0)
                    {
                        finding.CurrentDbID = id.FirstOrDefault().ID.value.ToString();
                    }
                }
                // When every candidate is set to action 0, the finding itself is reset to action
                // 0.
                if (finding.ChangeCandidates.All(c => c.Action == 0))
                {
                    finding.SetAction(0);
                }
            }
            if (finding.Action == 1)
            {
                if (finding.Location != null)
                {
                    // Added when the finding has no file name, or when no recorded action-1
                    // finding or action-1 candidate already points at the same file.
                    if (string.IsNullOrEmpty(finding.Location.FileName) ||
                        (!Findings.Any(f => f.Action == 1 && f.Location?.FileName?.ToLower() == finding.Location.FileName.ToLower()) &&
                        !Findings.Any(f => f.ChangeCandidates.Any(c => c.Action == 1 && c.FileName.value.ToString().ToLower() == finding.Location.FileName.ToLower()))))
                    {
                        Findings.Add(finding);
                    }
                }
                else if (finding.WbvInfo != null)
                {
                    // Without a Location, an action-1 finding is kept only when it carries
                    // WbvInfo.
                    Findings.Add(finding);
                }
            }
            else
            {
                Findings.Add(finding);
            }
        }

        /// <summary>
        /// Sets the current phase bar when value is within 1..100, then averages the four phase
        /// bars over the number of phase modes not at index 5. Example: bars 100, 50, 0, 0 with one
        /// mode at index 5 give 150 / 3 = 50. If all four modes are at index 5, the division by
        /// zero throws, and the fallback gives Phase * 25 plus a quarter of Progress; for example,
        /// Phase 2 and Progress 40 give 60.
        /// </summary>
        private void RaiseProgressOnUi(int value)
        {
            if (value > 0 && value <= 100)
            {
                this.ProgressBar[Phase].Value = value;
                this.ProgressBar[Phase].Text = $"{value}%";
            }
            int entities = 4;
            if (ModePhase1.Index == 5) entities--;
            if (ModePhase2.Index == 5) entities--;
            if (ModePhase3.Index == 5) entities--;
            if (ModePhase4.Index == 5) entities--;
            int overall = 0;
            try
            {
                overall = (this.ProgressBar[0].Value + this.ProgressBar[1].Value + this.ProgressBar[2].Value + this.ProgressBar[3].Value) / entities;
            }
            catch (Exception)
            {
                overall = Phase * 25 + (int)(Progress * 0.25);
            }

            // MainProgress only ever grows, so the overall bar never moves back during a run.
            if (overall > MainProgress)
            {
                MainProgress = overall;
            }
            // The last bar is the overall one. It is written only when MainProgress passes its
            // value while staying below 100, or when MainProgress is 0, so this path never shows
            // 100 there.
            if ((MainProgress > this.ProgressBar[this.ProgressBar.Length - 1].Value && MainProgress < 100) || MainProgress == 0)
            {
                this.ProgressBar[this.ProgressBar.Length - 1].Value = MainProgress;
                this.ProgressBar[this.ProgressBar.Length - 1].Text = $"{MainProgress}%";
            }
            SetTaskbarProgress(MainProgress, 100);
        }
        /// <summary>
        /// Mode 0 selects the search color, 1 the process color and 2 the finished color on the
        /// current phase bar; any other value leaves the color unchanged.
        /// </summary>
        private void SwitchColor(int mode)
        {
            switch (mode)
            {
                case 0:
                    this.ProgressBar[Phase].ProgressColor = SearchColor;
                    break;
                case 1:
                    this.ProgressBar[Phase].ProgressColor = ProcessColor;
                    break;
                case 2:
                    this.ProgressBar[Phase].ProgressColor = FinishedColor;
                    break;
            }
            return;
        }
        /// <summary>
        /// The TaskbarManager instance is fetched once and cached. Nothing is sent until
        /// taskbarWindowHandle has been set, and both branches pass the value through unchanged.
        /// </summary>
        public void SetTaskbarProgress(int value, int max)
        {
            if (TaskbarManager.IsPlatformSupported)
            {
                if (taskbarProcess == null)
                {
                    taskbarProcess = TaskbarManager.Instance;
                }
                if (value == 0)
                {
                    if (taskbarWindowHandle != IntPtr.Zero)
                    {
                        taskbarProcess.SetProgressValue(0, max, taskbarWindowHandle);
                    }
                }
                else
                {
                    if (taskbarWindowHandle != IntPtr.Zero)
                    {
                        taskbarProcess.SetProgressValue(value, max, taskbarWindowHandle);
                    }
                }
            }
        }
        /// <summary>
        /// Hands the value to RaiseProgressDelegate on the control's thread with Invoke. Any
        /// exception is swallowed, so a failing progress display does not interrupt the scan.
        /// </summary>
        private void SetProgress(CircularProgressBar.CircularProgressBar progress, int value, string msg)
        {
            if (progress == null)
            { 
                return; 
            }
            try
            {
                progress.Invoke(RaiseProgressDelegate, value);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Maps item idx of entities into the slice that starts at startingpercentage and spans
        /// maxpercentage, using integer arithmetic with the multiplication done first. Example:
        /// start 20, max 50, 200 entities and idx 100 give 20 + 5000 / 200 = 45. The UI is only
        /// touched when the percentage changes, which limits Invoke calls on long loops.
        /// </summary>
        private void RaiseProgress(int idx, int maxpercentage, int startingpercentage, int entities, string msg = "")
        {
            Progress = startingpercentage + idx * maxpercentage / entities;
            if (Progress != LastProgress)
            {
                SetProgress(this.ProgressBar[Phase], Progress, msg);
                LastProgress = Progress;
            }
        }
        /// <summary>
        /// Marks the current phase as complete: the bar color is set to finished unless the caller
        /// opts out, then the bar and the Progress counters are set to 100.
        /// </summary>
        private void ProgressFinished(bool changeColorToFinished = true)
        {
            if (changeColorToFinished)
            {
                try
                {
                    this.ProgressBar[Phase].Invoke(SwitchColorOfCircularProgress, new object[] { 2 });
                }
                catch (Exception)
                {
                }
            }
            SetProgress(this.ProgressBar[Phase], 100, "");
            LastProgress = 100;
            Progress = 100;
        }

        /// <summary>
        /// Both collections are counted into one total, so a single progress slice covers the
        /// database pass and the file pass together. On cancellation the method returns at once,
        /// leaving findings partially filled and DbDataWithMissingFile unchanged.
        /// </summary>
        private void CheckAllForBadData(int maxpercentage, int startpercentage)
        {
            int idx = 0;
            int entities = AllWbvFilesAsLocation.Count();
            entities += AllLocationsInCurrentDb.Count();

            // Both lists are recreated empty at the start of each run.
            PossibleCorruptDbEntries = new List<(Location location, string whatsWrong)>();
            PossibleCorruptFiles = new List<(Location location, string whatsWrong)>();

            foreach (var location in AllLocationsInCurrentDb)
            {
                if (IsCancelled)
                {
                    return;
                }
                RaiseProgress(idx, maxpercentage, startpercentage, entities, "");
                idx++;
                // A negative invalidityDegree marks the entry for action 1. Its confidence keeps
                // the sign here and is made positive later in FormatAndReturnFindings.
                var result = CheckForValidMetadata(location);
                if (!result.isValid)
                {
                    FindingEntry finding = new FindingEntry();
                    finding.Location = location;
                    finding.DetailLog.AddRange(result.whatsWrong);
                    finding.ShortDescription = "Reduced data quality";
                    finding.Confidence = result.invalidityDegree;
                    finding.IsInDatabase = true;
                    if (finding.Confidence < 0)
                    {
                        finding.SetAction(1);
                    }
                    AddToFindings(finding);
                }
            }
            foreach (var wbvfileasLocation in AllWbvFilesAsLocation)
            {
                if (IsCancelled)
                {
                    return;
                }
                RaiseProgress(idx, maxpercentage, startpercentage, entities, "");
                idx++;
                //Check for sync
                try
                {
                    // The sync check feeds the location's coordinates, time zone and height,
                    // together with the G value of every hourly time step, into MinuteSplitter. A
                    // failed check yields action 1 with UnlockPrivileges, at confidence 9 for a
                    // meteonorm source and 2 otherwise. continue skips the metadata and file-name
                    // checks for that file.
                    MinuteSplitter sp = new MinuteSplitter();
                    sp.SetLocationInfo(new LocationInfo() { Latitude = wbvfileasLocation.Lat, Longitude = wbvfileasLocation.Lon, Timezone = wbvfileasLocation.TZone, Height = wbvfileasLocation.Alt });
                    List<double> hourlyGHI = WbvFileReader.GetFileContent(wbvfileasLocation.FileName).Content.TimeSteps.Select(ts => ts.G).ToList();
                    sp.SetInputData(hourlyGHI);
                    if (!sp.CheckForSync())
                    {
                        FindingEntry finding = new FindingEntry();
                        finding.Location = wbvfileasLocation;
                        finding.DetailLog.Add("Hourly GHI timeseries data broken. This location cannot be used for minutewise simulation.");
                        finding.ShortDescription = "Low quality climate data";
                        if (wbvfileasLocation.DSource.ToLower().Contains("meteonorm"))
                        {
                            finding.Confidence = 9;
                        }
                        else
                        {
                            finding.Confidence = 2;
                            finding.DetailLog.Add("Reduced confidence because source is not meteonorm");
                        }
                        finding.UnlockPrivileges = true;
                        finding.SetAction(1);
                        AddToFindings(finding);
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    // Reached when reading or checking the file throws. Meteonorm sources get
                    // confidence 4. Other sources start at 2 and add the size of a negative
                    // metadata invalidity degree; for example, a degree of -3 gives 5.
                    FindingEntry finding = new FindingEntry();
                    finding.Location = wbvfileasLocation;
                    finding.DetailLog.Add("Hourly GHI timeseries seems to be broken. This location might not be used for minutewise simulation. " + ex.Message);
                    finding.ShortDescription = "Possibly low quality climate data";
                    if (wbvfileasLocation.DSource.ToLower().Contains("meteonorm"))
                    {
                        finding.Confidence = 4;
                    }
                    else
                    {
                        finding.Confidence = 2;
                        var result = CheckForValidMetadata(wbvfileasLocation);
                        if (!result.isValid && result.invalidityDegree < 0)
                        {
                            finding.ShortDescription = "Reduced data quality";
                            finding.DetailLog.AddRange(result.whatsWrong);
                            finding.Confidence += Math.Abs(result.invalidityDegree);
                        }
                    }
                    finding.SetAction(1);
                    AddToFindings(finding);
                    continue;
                }

                //Check for metadata

                var meta = CheckForValidMetadata(wbvfileasLocation);
                // Metadata is checked only for files that passed the sync check. Confidence uses
                // the degree's absolute value, and only negative degrees set action 1.
                if (!meta.isValid)
                {
                    FindingEntry finding = new FindingEntry();
                    finding.Location = wbvfileasLocation;
                    finding.DetailLog.AddRange(meta.whatsWrong);
                    finding.ShortDescription = "Reduced data quality";
                    finding.Confidence = Math.Abs(meta.invalidityDegree);
                    if (meta.invalidityDegree < 0)
                    {
                        finding.SetAction(1);
                    }
                    AddToFindings(finding);
                }
                else
                {
                    if (!string.IsNullOrEmpty(wbvfileasLocation.FileName))
                    {
                        string ext = Path.GetExtension(wbvfileasLocation.FileName);
                        // A file is flagged only when its extension, dot included, is longer than
                        // four characters and is not ".wbv". Examples such as ".wbvx" or
                        // ".wbv_bak" are flagged, while a short extension such as ".txt" is not.
                        if (ext.ToLower() != ".wbv" && ext.Length > 4)
                        {
                            var finding = new FindingEntry();
                            finding.Location = wbvfileasLocation;
                            finding.DetailLog.Add($"Extension is broken. Should be 'wbv'");
                            finding.DetailLog.Add($"Path : {wbvfileasLocation.FileName}");
                            finding.ShortDescription = "Bad Extension";
                            finding.Confidence = 4;
                            finding.SetAction(1);
                            AddToFindings(finding);
                        }
                        else if (wbvfileasLocation.FileName.Length > 255)
                        {
                            //This would only happen if the filename was to long upon creation for some reason. OS would not create it.
                            var finding = new FindingEntry();
                            finding.Location = wbvfileasLocation;
                            finding.DetailLog.Add($"The filename and path should not exceed 255 characters. Currently has {wbvfileasLocation.FileName.Length} characters.");
                            finding.DetailLog.Add($"Path : {wbvfileasLocation.FileName}");
                            finding.ShortDescription = "Bad Filename";
                            finding.Confidence = 4;
                            finding.SetAction(1);
                            AddToFindings(finding);
                        }
                    }
                }
            }

            // After both passes, this collects database locations whose file path is set but no
            // longer exists on disk.
            DbDataWithMissingFile = AllLocationsInCurrentDb.Where(c => !string.IsNullOrEmpty(c.FileName) && !File.Exists(c.FileName)).ToList();
        }

        /// <summary>
        /// Builds ActionListPhase with items keyed 0, 1, 2 and so on in array order, so each item's
        /// data value equals its position in actions. Returns false after logging if building the
        /// list throws.
        /// </summary>
        private bool SetPossibleListActions(string[] actions)
        {
            try
            {
                ActionListPhase = new Infragistics.Win.ValueList();
                int category = 0;
                foreach (var item in actions)
                {
                    ActionListPhase.ValueListItems.Add(category, item);
                    category++;
                }
                return true;
            }
            catch (Exception ex)
            {
                this.AddLog("Problems while settings actionlist : " + ex.Message, "SetPossibleListActions", "Error");
            }
            return false;
        }
        /// <summary>
        /// Mode 0 clears the action of findings and candidates whose confidence is below 5; mode 1
        /// uses 3 as the threshold. Other modes change nothing. The 99 marker is exempt only at the
        /// finding level; candidate values of 99 already exceed both thresholds. Example: in mode
        /// 0, a finding with confidence 4 gets action 0.
        /// </summary>
        private void FormatFindingWithPhaseSetting(FindingEntry entry)
        {
            switch (CurrentMode.Index)
            {
                case 0:
                    if (entry.Confidence < 5 && entry.Confidence != 99)
                    {
                        entry.Action = 0;
                    }
                    foreach (var change in entry.ChangeCandidates)
                    {
                        if (change.Confidence < 5)
                        {
                            change.Action = 0;
                        }
                    }
                    break;
                case 1:
                    if (entry.Confidence < 3 && entry.Confidence != 99)
                    {
                        entry.Action = 0;
                    }
                    foreach (var change in entry.ChangeCandidates)
                    {
                        if (change.Confidence < 3)
                        {
                            change.Action = 0;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Normalizes every finding in place and returns the same list instance. A failure on one
        /// finding is logged and does not stop the others.
        /// </summary>
        private List<FindingEntry> FormatAndReturnFindings()
        {
            foreach (var find in Findings)
            {
                try
                {
                    if (find.Confidence < 0)
                    {
                        // Negative confidences come from invalidity degrees. They are made
                        // positive and then capped at 10, so -12 becomes 12 and then 10.
                        find.Confidence = Math.Abs(find.Confidence);
                    }
                    if (find.Confidence > 10 && find.Confidence != 99)
                    {
                        find.Confidence = 10;
                    }
                    // With a null Location the ID test is false, but the file-name test below
                    // still sets "-".
                    if (find.Location?.ID == Guid.Empty)
                    {
                        find.CurrentDbID = "-";
                    }
                    if (string.IsNullOrEmpty(find.Location?.FileName))
                    {
                        find.CurrentDbID = "-";
                    }
                    FormatFindingWithPhaseSetting(find);
                }
                catch (Exception ex)
                {
                    AddLog($"Could not format finding {find.Location?.Name} {find.Location?.ID} : {ex.Message}", "FormatAndReturnFindings", "Warning");
                }
            }
            return Findings;
        }
        /// <summary>
        /// A finding with action 2 writes its own Location. Otherwise the first action-2 change
        /// candidate is converted with CopyToLocation and written. An empty location ID is filled
        /// by parsing CurrentDbID as a Guid. A value that does not parse, such as "-", throws and
        /// is counted in the catch as a phase error.
        /// </summary>
        private bool UpdateFinding(FindingEntry finding, bool AlsoUpdateWbv = false)
        {
            try
            {
                if (finding.Action == 2)
                {
                    if (finding.Location.ID == Guid.Empty)
                    {
                        finding.Location.ID = new Guid(finding.CurrentDbID);
                    }
                    LocationUpdateQuery.Location = finding.Location;
                    int rec = LocationUpdateQuery.Execute();
                    // On this path the candidate's detail log replaces the finding's log, whereas
                    // the candidate path below appends to it.
                    var candidate = finding.ChangeCandidates.Where(cc => cc.Action == 2).FirstOrDefault();
                    if (candidate != null)
                    {
                        finding.DetailLog = candidate.DetailLog;
                    }
                    if (rec > 0)
                    {
                        this.AddLogAction($"Updated {finding.Location.Name} {finding.Location.ID}", finding, "UpdateFinding");
                        Information.UpdatedDbEntries++;
                        Information.PhaseChanges[Phase] += 1;
                    }
                    else
                    {
                        this.AddLog($"Tried to update {finding.Location.Name} {finding.Location.ID}. Something went wrong", "UpdateFinding", "Error");
                        Information.PhaseErrors[Phase] += 1;
                    }

                    if (AlsoUpdateWbv)
                    {
                        if (!string.IsNullOrEmpty(finding.Location.FileName) && File.Exists(finding.Location.FileName))
                        {
                            // The time zone is rewritten only for dwd or meteonorm sources. The
                            // header stores the time zone with the opposite sign to the location,
                            // so a location TZone of 1 expects a header value of -1. The header is
                            // written only when the two disagree.
                            if (finding.Location.DSource.ToLower().Contains("dwd") || finding.Location.DSource.ToLower().Contains("meteonorm"))
                            {
                                var wbv = WbvFileReader.GetFileContent(finding.Location.FileName);
                                if (wbv.Header.TZone != -finding.Location.TZone)
                                {
                                    wbv.Header.TZone = -finding.Location.TZone;
                                    WBVFileWriter wWriter = new WBVFileWriter();
                                    wWriter.Write(finding.Location.FileName, wbv.Header);
                                    this.AddLogAction($"Updated timezone in WBV {finding.Location.Name} {finding.Location.FileName}", finding, "UpdateFinding");
                                }
                            }
                        }
                    }
                }
                else if (finding.ChangeCandidates?.Count > 0)
                {
                    var candidate = finding.ChangeCandidates.Where(f => f.Action == 2).FirstOrDefault();
                    if (candidate == null)
                    {
                        this.AddLog("Tried to update " + finding.Location.Name + " but could not fetch update-data.", "UpdateFinding", "Error");
                        return false;
                    }

                    finding.DetailLog.AddRange(candidate.DetailLog);

                    var tuple = candidate.CopyToLocation();
                    // If CopyToLocation fails, nothing is written, no error is counted and the
                    // method still returns true.
                    if (tuple.success)
                    {
                        if (tuple.location.ID == Guid.Empty)
                        {
                            tuple.location.ID = new Guid(finding.CurrentDbID);
                        }
                        LocationUpdateQuery.Location = tuple.location;
                        if (LocationUpdateQuery.Execute() > 0)
                        {
                            this.AddLogAction($"Updated {tuple.location.Name} {tuple.location.ID}", finding, "UpdateFinding");
                            Information.UpdatedDbEntries++;
                            Information.PhaseChanges[Phase] += 1;
                        }
                        else
                        {
                            this.AddLog($"Tried to update {tuple.location.Name} {tuple.location.ID}. Something went wrong", "UpdateFinding", "Error");
                            Information.PhaseErrors[Phase] += 1;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // The log identifier prefers the file name, then the location name, and falls back
                // to "unknown".
                string locationID = "unknown";
                if (!string.IsNullOrEmpty(finding.Location.Name))
                {
                    locationID = finding.Location.Name;
                }
                if (!string.IsNullOrEmpty(finding.Location.FileName))
                {
                    locationID = finding.Location.FileName;
                }
                this.AddLog("Could not update " + locationID + " : " + ex.Message, "UpdateFinding", "Error");
                Information.PhaseErrors[Phase] += 1;
            }
            // Returns true even after a logged failure; false is returned only when no action-2
            // candidate can be found.
            return true;
        }
    }
}
