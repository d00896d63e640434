/*
 * Drives a database check in phases: each phase reloads database entries and weather files, runs
 * its checks and returns findings, each with a chosen action. ShiftPhases advances the shared
 * Phase counter and stores that phase's result in Findings. ProcessFindings then walks Findings,
 * acts on each entry and its change candidates according to the display text of their chosen
 * action, and queues database deletions and inserts so they run as two batches at the end. Counts
 * of changes and errors per phase go into Information, and the static flags IsActive, IsCancelled
 * and OnlyImport, shared by all instances, decide what runs.
 */
using CircularProgressBar;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Backend;
using QuareTix.MeteoSyn.Api.Backend.Models;
using QuareTix.MeteoSyn.Api.Database;
using QuareTix.MeteoSyn.Api.Factories;
using QuareTix.MeteoSyn.Api.Models.DatabaseRepair;
using Infragistics.Win;
using log4net;
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using BravoMex.Common.BinFiles;
using Application = System.Windows.Application;
using Control = System.Windows.Forms.Control;
using Label = System.Windows.Controls.Label;
using MessageBox = System.Windows.MessageBox;
using ProgressBar = System.Windows.Controls.ProgressBar;
using Size = System.Drawing.Size;
using SystemColors = System.Windows.Forms.SystemColors;

namespace QuareTix.MeteoSyn.Models
{
    public partial class DatabaseReport
    {
        #region Fields
        /// <summary>
        /// Reused for the batch delete at the end of ProcessFindings: its Locations is set, then
        /// Execute returns one number per location, and a value above zero is read as a removed
        /// row.
        /// </summary>
        public Api.Database.LocationsDeleteQuery LocationsDeleteQuery;
        /// <summary>
        /// Batch insert run once per ProcessFindings call; Execute returns one row id per queued
        /// location in queue order, which lets results be matched back by position.
        /// </summary>
        readonly LocationsInsertListQuery LocationsInsertListQuery;
        
        /// <summary>
        /// Result of the current phase, replaced on every ShiftPhases call and pruned by
        /// FilterDuplicateFindings before ProcessFindings walks it.
        /// </summary>
        public List<FindingEntry> Findings;
        /// <summary>
        /// Invoked on the current phase's progress control with 0 when the phase starts and with 1
        /// when its findings are processed.
        /// </summary>
        public SwitchColorCircularProgress SwitchColorOfCircularProgress;
        /// <summary>
        /// One control per phase, indexed by Phase, so only indices 0 to 3 are touched.
        /// </summary>
        public CircularProgressBar.CircularProgressBar[] ProgressBar;
        /// <summary>
        /// Holds change and error counters indexed by Phase, plus totals such as deleted entries
        /// and imported files.
        /// </summary>
        public DatabaseReport.DbInformation Information;
        /// <summary>
        /// A finding's Action is an index into these items, and the lowercased display text of that
        /// item picks the branch in ProcessFindings, so a branch runs only when the text equals its
        /// case label.
        /// </summary>
        public Infragistics.Win.ValueList ActionListPhase;
        /// <summary>
        /// Read after GetDbEntries; ProcessFindings reloads it to verify deletions that reported no
        /// removed row.
        /// </summary>
        public List<Location> AllLocationsInCurrentDb;
        /// <summary>
        /// Filled by GetWbvFiles; PhaseFour may narrow it before conversion.
        /// </summary>
        public List<FileInfo> AllWbvFiles = null;
        /// <summary>
        /// Scanned files as locations; PhaseOne groups them by DSource for the before-update
        /// statistics.
        /// </summary>
        public List<Location> AllWbvFilesAsLocation;

        /// <summary>
        /// Current phase, 0 to 3 for real phases; ShiftPhases increments it before running a phase,
        /// and it indexes ProgressBar and the Information counters.
        /// </summary>
        public int Phase;
        /// <summary>
        /// Lowercase column keys hidden in the findings grid at the top level and at deeper levels,
        /// set anew by each phase.
        /// </summary>
        public List<string> HiddenColumnListFirstLevel = null;
        public List<string> HiddenColumnListDeeperLevel = null;

        /// <summary>
        /// Static, so shared by every instance: ShiftPhases sets IsActive, and ProcessFindings does
        /// nothing until it is set.
        /// </summary>
        public static bool IsActive = false;
        /// <summary>
        /// Checked at phase start and between findings; once set, ProcessFindings returns before
        /// both database batches, so nothing queued in that run reaches the database.
        /// </summary>
        public static bool IsCancelled = false;
        /// <summary>
        /// When set, every action other than import is skipped, for findings and their change
        /// candidates alike.
        /// </summary>
        public static bool OnlyImport = false;
        /// <summary>
        /// Reset to 0 together with LastProgress by ShiftPhases at the start of each phase.
        /// </summary>
        public static int Progress = 0;
        static int LastProgress = 0;
        /// <summary>
        /// Looked up afresh on every access from the mode index stored in the app settings, so a
        /// settings change takes effect at the next read.
        /// </summary>
        public DatabaseReportMode CurrentMode { get { return DatabaseReport.DatabaseReportMode.Modes![SettingsManager.Instance.AppSettings.SelectedDatabaseCheckModeIndex]; } }
        

        #endregion

        #region  (Re)moving 

        /// <summary>
        /// Carries out the chosen actions of the current Findings. File work happens per finding as
        /// it is met, while database deletions and inserts are only queued and then run as two
        /// batches at the end; their per-row results are mapped back by position and counted in
        /// Information.
        /// </summary>
        private void ProcessFindings()
        {
            #region Return if not active

            if (!IsActive) { return; }

            #endregion

            ProgressBar![Phase].Invoke(SwitchColorOfCircularProgress, 1);

            // Entries queued for the batch delete; candidate deletions add new FindingEntry
            // objects here, not the parent finding.
            List<FindingEntry> locationListToRemove = new List<FindingEntry>();
            // Locations queued for the batch insert; both import paths skip a location whose
            // FileName is already queued.
            List<Location> locationListToImport = new List<Location>();

            int currentProgress = 0;
            // Counts findings that recommend something: a RecommendedAction other than 0 and 99
            // counts once, and a 99 counts only when one of its candidates recommends something.
            // Example: findings at 0, 1, 99 with a candidate at 2, and 99 with all candidates at 0
            // add 2.
            Information.AllRecommendations = Information.AllRecommendations + Findings!.Where(f => f.RecommendedAction != 0 && f.RecommendedAction != 99).Count();
            Information.AllRecommendations = Information.AllRecommendations + Findings!.Where(f => f.RecommendedAction == 99 && f.ChangeCandidates!.Any(c => c.RecommendedAction != 0)).Count();

            foreach (FindingEntry finding in Findings!)
            {
                #region Cancan

                // Returning here skips both database batches, so nothing queued so far is written.
                if (IsCancelled) { return; }

                #endregion

                // Progress is raised before the finding is handled, so the counter is 0 for the
                // first finding.
                RaiseProgress(currentProgress, 95, 0, Findings!.Count(), "Process findings");
                currentProgress++;

                #region Found Location Action

                FindingEntry listEntry = finding;
                PreProcessFinding(ref listEntry); // Changes UserAction to ignore, if duplicates are handled by user
                // Action must be a valid index into ActionListPhase; its lowercased display text
                // selects the branch.
                string actionLC = ActionListPhase!.ValueListItems[listEntry.Action].DisplayText.ToLower();

                #endregion

                // With OnlyImport set, a non-import finding is skipped together with its whole
                // change-candidate loop.
                if (!(DatabaseReport.OnlyImport && actionLC != "import"))
                {
                    switch (actionLC)
                    {
                        #region Minimize

                        #region If Location File Needs Repair

                        case "repair":
                            {
                                // Saved before any change so the copy and delete below act on the
                                // file as it is on disk.
                                string originalFileName = listEntry.Location.FileName;
                                // Only descriptions mentioning an extension get their extension
                                // swapped to .wbv; other repairs go straight to the length checks.
                                if (listEntry!.ShortDescription!.ToLower().Contains("extension"))
                                {
                                    // Extension
                                    string currentExtension = Path.GetExtension(listEntry.Location.FileName);
                                    listEntry.Location.FileName = listEntry.Location.FileName.Replace(currentExtension, ".wbv");
                                }

                                // Maximum path length is 255
                                int charactersToRemove = listEntry.Location.FileName.Length - 255;
                                // When the path fits the limit, a free name is found and the file
                                // moved. Example: with x.wbv taken, the loop tries x0.wbv, then
                                // x1.wbv, each built from the saved name, until one does not
                                // exist.
                                if (charactersToRemove <= 0)
                                {
                                    #region Try to fix extension

                                    int i = 0;
                                    string oldLocationFileName = listEntry.Location.FileName;
                                    while (File.Exists(listEntry.Location.FileName))
                                    {
                                        listEntry.Location.FileName = Path.Combine(Path.GetDirectoryName(oldLocationFileName), Path.GetFileNameWithoutExtension(oldLocationFileName) + i + Path.GetExtension(oldLocationFileName));
                                        i += 1;
                                    }

                                    if (listEntry.Location.FileName.Length <= 255)
                                    {
                                        // Copy then delete acts as a move; the finding's
                                        // Location.FileName now holds the new name.
                                        try
                                        {
                                            File.Copy(originalFileName, listEntry.Location.FileName);
                                            File.Delete(originalFileName);
                                        }
                                        catch (Exception exc)
                                        {
                                            Information.PhaseErrors[Phase]++;
                                            AddLog("Could not shorten filename : " + exc.Message, "ProcessFindings", "Error");
                                            break;
                                        }
                                        Information.PhaseChanges[Phase]++;

                                        AddLogAction($"Shortened filename [old:{originalFileName}] [new:{listEntry.Location.FileName}]", listEntry, "ProcessFindings");
                                        break;
                                    }
                                    else
                                    {
                                        // The numbered name pushed the path over 255, so the
                                        // overflow is recomputed and shortening is tried below.
                                        charactersToRemove = listEntry.Location.FileName.Length - 255;
                                    }

                                    #endregion
                                }

                                if (charactersToRemove <= 0)
                                {
                                    break;
                                }

                                string filenameWithoutExtension = Path.GetFileNameWithoutExtension(originalFileName);

                                // Shortening is refused when the name has fewer characters than
                                // must go.
                                if (filenameWithoutExtension.Length < charactersToRemove)
                                {
                                    AddLog("Could not shorten filename because it would break the path.", "ProcessFindings", "Error");
                                    break;
                                }

                                try
                                {
                                    // Removes charactersToRemove characters starting at Length -
                                    // (charactersToRemove + 1); for a 20-character name and 3 to
                                    // remove, characters 16 to 18 go and the last one stays.
                                    string newFilename = filenameWithoutExtension.Remove(filenameWithoutExtension.Length - (charactersToRemove + 1), charactersToRemove);
                                    string newFullFileName = Path.GetDirectoryName(originalFileName) + "/" + newFilename + ".wbv";

                                    File.Copy(originalFileName, newFullFileName);
                                    File.Delete(originalFileName);

                                    AddLogAction($"Shortened filename [old:{originalFileName}] [new:{newFullFileName}]", listEntry, "ProcessFindings");
                                    Information.PhaseChanges[Phase]++;
                                }
                                catch (Exception exc)
                                {
                                    // A failed copy or delete here counts one error for the phase
                                    // and the loop moves on.
                                    Information.PhaseErrors[Phase]++;
                                    AddLog("Could not shorten filename : " + exc.Message, "ProcessFindings", "Error");
                                }


                            }
                            break;

                        #endregion

                        #region If Location should be deleted / was marked as duplicate for deletion

                        case "delete":
                            {
                                // Stays true when the finding has no file, so entries that exist
                                // only in the database are still queued for removal.
                                bool filedeletion = true;

                                #region Location Removal

                                if (listEntry.HasWbvFile)
                                {
                                    #region Ignore, if duplicates are about to be deleted

                                    if (listEntry.ChangeCandidates != null)
                                    {
                                        // If any candidate has Action 1, the case is left before
                                        // this entry's file or database row is touched; break only
                                        // exits the switch, so the candidate loop below still
                                        // runs.
                                        if (listEntry.ChangeCandidates.Any(c => c.Action == 1)) { break; }
                                    }

                                    #endregion

                                    try
                                    {
                                        // Without a cached FileInfo one is built from the
                                        // location's file name; an empty name counts as an error
                                        // and nothing is deleted.
                                        if (listEntry.WbvInfo == null)
                                        {
                                            if (!string.IsNullOrEmpty(listEntry.Location.FileName))
                                            {
                                                listEntry.WbvInfo = new FileInfo(listEntry.Location.FileName);

                                                // Sometimes possibly all tests fail.. better double check if file exists again
                                                filedeletion = DoubleCheckDeletion(listEntry.WbvInfo.FullName, listEntry);

                                                if (filedeletion)
                                                {
                                                    // The file is backed up before it is deleted, and
                                                    // both steps run only when the re-check agrees.
                                                    BackUpFile(listEntry.WbvInfo, listEntry.IsInDatabase);
                                                    DeleteFindingFile(listEntry.WbvInfo.FullName, listEntry);
                                                }
                                            }
                                            else
                                            {
                                                Information.PhaseErrors[Phase]++;
                                                AddLog("Could not delete file " + listEntry.Location.Name + " : No filename", "ProcessFindings", "Error");
                                            }
                                        }
                                        else
                                        {
                                            // Sometimes possibly all tests fail.. better double check if file exists again
                                            filedeletion = DoubleCheckDeletion(listEntry.WbvInfo.FullName, listEntry);

                                            if (filedeletion)
                                            {
                                                BackUpFile(listEntry.WbvInfo, listEntry.IsInDatabase);
                                                DeleteFindingFile(listEntry.WbvInfo.FullName, listEntry);
                                            }

                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        filedeletion = false;
                                        Information.PhaseErrors[Phase]++;
                                        AddLog("Could not delete file " + (listEntry.WbvInfo?.FullName ?? listEntry.Location.FileName) + " : " + exc.Message, "ProcessFindings", "Error");
                                    }
                                }

                                #endregion

                                // Database removal is queued only when the re-check did not keep
                                // the file.
                                if (listEntry.IsInDatabase && filedeletion)
                                {
                                    locationListToRemove.Add(listEntry);
                                }

                            }
                            break;

                        #endregion

                        #region If new file should be imported

                        case "import":
                            {
                                // Falls back to the full path of the scanned file when the
                                // location carries no file name.
                                if (String.IsNullOrEmpty(listEntry.Location.FileName))
                                {
                                    listEntry.Location.FileName = listEntry.WbvInfo.FullName;
                                }

                                // Skipping duplicate file names means one file is inserted at most
                                // once per batch.
                                if (locationListToImport.Any(l => l.FileName == listEntry.Location.FileName))
                                {
                                    break;
                                }

                                locationListToImport.Add(listEntry.Location);
                            }
                            break;

                        #endregion

                        #region If another file contains different location data

                        case "update":
                            {
                                // The description text picks the kind of update: a time zone
                                // update calls UpdateFinding with true, decoupling with false;
                                // matching is case-sensitive.
                                if (listEntry.ShortDescription.Contains("Timezone Update"))
                                {
                                    UpdateFinding(listEntry, true);
                                    // continue moves on to the next finding, so candidates of an
                                    // update handled here are not processed; a description
                                    // matching neither text falls through to the candidate loop.
                                    continue;
                                }
                                if (listEntry.ShortDescription.Contains("Decouple file"))
                                {
                                    UpdateFinding(listEntry, false);
                                    continue;
                                }
                            }
                            break;

                            #endregion
                            #endregion
                    }

                    #region Handle user changes

                    // Candidates with Action 0 are left out; the rest go through the same action
                    // texts, after the finding's own action has run.
                    foreach (DuplicateLocation duplicateLocation in listEntry.ChangeCandidates.Where(uc => uc.Action != 0))
                    {
                        #region Get Action

                        // Candidate actions index the same list as finding actions.
                        string subActionLC = ActionListPhase.ValueListItems[duplicateLocation.Action].DisplayText.ToLower();

                        #endregion

                        if (!(DatabaseReport.OnlyImport && subActionLC != "import"))
                        {
                            switch (subActionLC)
                            {
                                #region Update

                                case "update":
                                    {
                                        (Location loc, bool success) = duplicateLocation.CopyToLocation();
                                        if (success)
                                        {
                                            // The finding's location is replaced by the
                                            // candidate's data before the update, so the finding
                                            // now describes the candidate.
                                            listEntry.Location = loc;

                                            UpdateFinding(listEntry, false);
                                        }
                                        break;
                                    }

                                #endregion

                                #region Import

                                case "import":
                                    {
                                        (Location loc, bool success) = duplicateLocation.CopyToLocation();
                                        if (success)
                                        {
                                            // Same batch check as the finding-level import; break
                                            // here leaves only the switch.
                                            if (locationListToImport.Any(l => l.FileName == loc.FileName)) { break; }

                                            locationListToImport.Add(loc);
                                        }
                                        else
                                        {
                                            Information.PhaseErrors[Phase]++;
                                            AddLog($"Tried to import {duplicateLocation.Name} but could not convert to Location", "ProcessFindings", "Error");
                                        }

                                        break;
                                    }

                                #endregion

                                #region Delete

                                case "delete":
                                    {
                                        bool filedeletion = true;

                                        #region Delete Location File

                                        // Candidate file names are stored as objects and cast to
                                        // string; a missing file skips deletion but leaves
                                        // filedeletion true, so database removal can still run.
                                        if (File.Exists((string)duplicateLocation.FileName.value))
                                        {
                                            try
                                            {
                                                FileInfo duplicateLocationWbvInfo = new FileInfo((string)duplicateLocation.FileName.value);

                                                filedeletion = DoubleCheckDeletion((string)duplicateLocation.FileName.value, listEntry);

                                                if (filedeletion)
                                                {
                                                    BackUpFile(duplicateLocationWbvInfo, duplicateLocation.IsInDatabase);
                                                    // The candidate's log is appended to the parent
                                                    // finding first, so the deletion is logged with that
                                                    // history.
                                                    listEntry.DetailLog.AddRange(duplicateLocation.DetailLog);
                                                    DeleteFindingFile((string)duplicateLocation.FileName.value, listEntry);
                                                }
                                            }
                                            catch (Exception exc)
                                            {
                                                Information.PhaseErrors[Phase]++;
                                                AddLog($"Could not delete finding file {duplicateLocation.FileName} : {exc.Message}", "ProcessFindings", "Error");
                                            }
                                        }

                                        #endregion

                                        #region Add To Database Removal

                                        // A database row is removed only for a candidate that has
                                        // a non-empty ID and is in the database, and only if its
                                        // file was deleted or did not exist.
                                        if ((Guid)duplicateLocation.ID.value != Guid.Empty && duplicateLocation.IsInDatabase)
                                        {
                                            // A new finding carries the candidate's location, the
                                            // parent's description and the candidate's log, so the
                                            // delete batch can report it like any other entry.
                                            FindingEntry findingForDb = new FindingEntry();
                                            (Location, bool) duplicateLoc = duplicateLocation.CopyToLocation();
                                            if (duplicateLoc.Item2 && filedeletion)
                                            {
                                                findingForDb.Location = duplicateLoc.Item1;
                                                findingForDb.ShortDescription = listEntry.ShortDescription;
                                                findingForDb.DetailLog = duplicateLocation.DetailLog;
                                                locationListToRemove.Add(findingForDb);
                                            }
                                            else
                                            {
                                                // Reached when conversion fails or the re-check kept
                                                // the file; both count as an error.
                                                Information.PhaseErrors[Phase]++;
                                                AddLog("Could not remove entry from db " + duplicateLocation.FileName.value.ToString(), "ProcessFindings", "Error");
                                            }
                                        }

                                        #endregion
                                    }
                                    break;

                                    #endregion
                            }
                        }
                    }
                    #endregion
                }
            }

            #region Database Removal

            if (locationListToRemove.Count() > 0)
            {
                try
                {
                    // Locations sharing an ID are sent only once.
                    locationListToRemove = locationListToRemove.DistinctBy(le => le.Location.ID).ToList();
                    LocationsDeleteQuery.Locations = locationListToRemove.Select(le => le.Location);
                    List<int> returnDeleteList = LocationsDeleteQuery.Execute();

                    if (returnDeleteList != null)
                    {
                        List<(string, string)> notRemovedDbEntries = new List<(string, string)>();

                        // Results are matched to queued entries by position, so they are checked
                        // only when one result came back per queued entry.
                        if (locationListToRemove.Count() == returnDeleteList.Count())
                        {
                            int currInt = 0;
                            foreach (FindingEntry loc in locationListToRemove)
                            {
                                // A value above zero means the row went; anything else is
                                // rechecked after a reload.
                                if (returnDeleteList[currInt] > 0)
                                {
                                    Information.DeletedDbEntries++;
                                    Information.PhaseChanges[Phase]++;

                                    AddLogAction($"Deleted {loc.Location.Name} from db. ID: {loc.Location.ID}.", loc, "ProcessFindings");
                                }
                                else
                                {
                                    notRemovedDbEntries.Add((loc.Location.ID.ToString(), loc.Location.Name));
                                }
                                currInt++;
                            }



                            if (notRemovedDbEntries.Count() > 0)
                            {
                                // Reloads the database list to see whether rows that reported
                                // nothing removed are really gone.
                                GetDbEntries();

                                foreach ((string, string) dbId in notRemovedDbEntries)
                                {
                                    // IDs that are empty or equal Guid.Empty are skipped and
                                    // neither counted nor logged.
                                    if (!String.IsNullOrEmpty(dbId.Item1) && dbId.Item1 != Guid.Empty.ToString())
                                    {
                                        // A row still present is an error; a row that is gone
                                        // counts as deleted even though the delete reported none.
                                        if (AllLocationsInCurrentDb.Where(l => l.ID.ToString() == dbId.Item1).Count() > 0)
                                        {
                                            Information.PhaseErrors[Phase]++;
                                            AddLog("Tried to delete " + dbId.Item2 + " with ID " + dbId.Item1 + " from db. Something went wrong.", "ProcessFindings", "Error");
                                            continue;
                                        }

                                        Information.DeletedDbEntries++;
                                        Information.PhaseChanges[Phase]++;
                                        AddLog("Deleted " + dbId.Item2 + " with ID " + dbId.Item1, "ProcessFindings");

                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    // One error covers the whole batch.
                    Information.PhaseErrors[Phase]++;
                    AddLog($"Error while deleting {locationListToRemove.Count()} entries from db. {exc.Message}", "ProcessFindings", "Error");
                }
            }

            #endregion

            #region Database Import

            // Before the insert, each queued location's time zone is compared with the zone looked
            // up from its latitude and longitude.
            if (locationListToImport.Count() > 0)
            {
                // Possible timezone corrections (Use these to read the log)
                List<(string, double)> fileChangedTZone = new List<(string, double)>();
                try
                {
                    // The list of all zones is loaded once and reused for every location.
                    var ianaTimeZone = new IANATimezoneInfos();
                    List<IANATimezoneInfos.TimeZone> zones = ianaTimeZone.GetAllTimeZones();

                    foreach (var location in locationListToImport)
                    {
                        try
                        {
                            var timeZone = GeoTimeZone.TimeZoneLookup.GetTimeZone(location.Lat, location.Lon);
                            // GetTimeZoneInformation gives the zone in the form stored in a
                            // location and whether it should be used; the other returned values
                            // are not read here.
                            var (tz, useTimeZone, diff, tzError) = ianaTimeZone.GetTimeZoneInformation(timeZone, zones, location, true);

                            // When the zones differ and the result should be used, the old value
                            // is saved by file name for the import log and the location is changed
                            // before insert.
                            if (tz.TZoneAsUsedInLocation != location.TZone)
                            {
                                if (useTimeZone)
                                {
                                    fileChangedTZone.Add((location.FileName, location.TZone));
                                    location.TZone = tz.TZoneAsUsedInLocation;
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            // A failed lookup for one location only logs a warning; that location
                            // is inserted with its own time zone.
                            AddLog("Tried to double-check timezone for " + location.FileName + ". Problem : " + exc.Message, "ProcessFindings", "Warning");
                        }
                    }
                }
                catch
                {
                    // A failure outside the per-location loop, such as loading the zone list, also
                    // only warns, and the import goes ahead.
                    AddLog($"Tried to double-check timezones for  {locationListToImport.Count} import(s). Something went wrong.", "ProcessFindings", "Warning");
                }


                try
                {
                    // The whole queue is inserted in one call; the returned list is in queue
                    // order.
                    LocationsInsertListQuery.Locations = locationListToImport;
                    List<object> rowIds = LocationsInsertListQuery.Execute();

                    if (rowIds.Count() == locationListToImport.Count())
                    {
                        int currInt = 0;

                        foreach (Location findingEntry in locationListToImport)
                        {
                            // A row counts as failed when its id is null, equals Guid.Empty, reads
                            // false or contains "error" in any case.
                            if (rowIds[currInt] == null || rowIds[currInt].ToString() == Guid.Empty.ToString() || rowIds[currInt].ToString() == "false" || rowIds[currInt].ToString().IndexOf("error", StringComparison.OrdinalIgnoreCase) >= 0)
                            {

                                Information.PhaseErrors[Phase]++;
                                AddLog($"Tried to import {findingEntry.Name} to db - {findingEntry.FileName}. Something went wrong. {rowIds[currInt]}", "ProcessFindings", "Error");
                                // currInt must advance on both paths to keep ids aligned with
                                // locations.
                                currInt++;
                                continue;
                            }

                            Information.PhaseChanges[Phase]++;
                            Information.ImportedWbvs++;
                            // FirstOrDefault on a list of value tuples yields a tuple with a null
                            // file name when nothing matches, which the next check tests for.
                            var geoTimeZone = fileChangedTZone.Where(id => id.Item1 == findingEntry.FileName).FirstOrDefault();
                            if (geoTimeZone.Item1 != null)
                            {
                                // Commas in the coordinates become dots, so cultures with a
                                // decimal comma still give a well-formed coordinate reference.
                                AddLog($"Imported {findingEntry.Name} to db. Changed Timezone from {geoTimeZone.Item2} to {findingEntry.TZone} - See : https://www.timeanddate.com/time/zone/@{findingEntry.Lat.ToString().Replace(",", ".")},{findingEntry.Lon.ToString().Replace(",", ".")}. {findingEntry.FileName}", "ProcessFindings");
                            }
                            else
                            {
                                AddLog($"Imported {findingEntry.Name} to db. {findingEntry.FileName}", "ProcessFindings");
                            }
                            currInt++;
                        }
                    }
                    else
                    {
                        // When counts differ the results can't be matched, so nothing is counted
                        // as imported or failed and only a warning is logged.
                        AddLog($"Cannot verify importlist : {rowIds.Count()} IDs != {locationListToImport.Count()} Imports .", "ProcessFindings", "Warning");
                    }
                }
                catch
                {
                    // One error covers the whole insert.
                    Information.PhaseErrors[Phase]++;
                    AddLog($"Error while adding {locationListToImport.Count()} entries to db.", "ProcessFindings", "Error");
                }
            }
            #endregion
        }

        #endregion

        #region Phases

        /// <summary>
        /// Advances to the next phase and runs it, storing its findings for ProcessFindings. Phase
        /// is raised first, so phase 0 runs only when Phase was -1 before the call, and values past
        /// 3 only reset the progress counters. IsActive is set even on the early exits, and a phase
        /// that throws is logged and leaves the previous Findings in place.
        /// </summary>
        private void ShiftPhases()
        {
            Phase++;

            IsActive = true;

            if (CurrentMode.Index == 5) { return; } // Very easy exit, if only backup should be done
            if (IsCancelled) { return; } // Very easy exit, if everything was cancelled

            // Only four phase controls exist, so the color switch is limited to indices below 4.
            if (Phase < 4)
            {
                ProgressBar[Phase].Invoke(SwitchColorOfCircularProgress, 0);
            }

            // Progress counters restart for each phase.
            LastProgress = 0;
            Progress = 0;

            switch (Phase)
            {
                // Check all files for broken files
                case 0:
                    {
                        try
                        {
                            Findings = PhaseOne();
                        }
                        catch (Exception exc)
                        {
                            AddLog("Phase I ERROR " + exc.Message, "ShiftPhases", "Error");
                        }
                    }
                    break;

                // Check for duplicate files
                case 1:
                    {
                        try
                        {
                            Findings = PhaseTwo();
                        }
                        catch (Exception exc)
                        {
                            AddLog("Phase II ERROR " + exc.Message, "ShiftPhases", "Error");
                        }
                    }
                    break;

                // Check for duplicate database entries
                case 2:
                    {
                        try
                        {
                            Findings = PhaseThree();
                        }
                        catch (Exception exc)
                        {
                            AddLog("Phase III ERROR " + exc.Message, "ShiftPhases", "Error");
                        }
                    }
                    break;

                // Import new files
                case 3:
                    {
                        try
                        {
                            Findings = PhaseFour();
                        }
                        catch (Exception exc)
                        {
                            AddLog("Phase IV ERROR " + exc.Message, "ShiftPhases", "Error");
                        }
                    }
                    break;


                default:
                    break;
            }
        }

        /// <summary>
        /// Scans for broken files and bad data: reloads database entries and files, records counts
        /// by data source, then runs the conversion, bad-data and outdated checks and formats the
        /// findings.
        /// </summary>
        public List<FindingEntry> PhaseOne()
        {
            SetPossibleListActions(new string[] { "ignore", "delete" });

            HiddenColumnListFirstLevel = new List<string> { "findingtime", "meteonormversion", "success", "recommendedaction", "valuelists" };
            HiddenColumnListDeeperLevel = new List<string> { "recommendedaction", "type" };

            GetDbEntries();
            GetWbvFiles();

            // Only PhaseOne records the before-update statistics, grouped by DSource, for the
            // database and for the files.
            Information.DataPerSourceDbBeforeUpdate = AllLocationsInCurrentDb.GroupBy(src => src.DSource).ToList();
            Information.EntriesBeforeUpdate = AllLocationsInCurrentDb.Count();
            Information.DataPerSourceWbvBeforeUpdate = AllWbvFilesAsLocation.GroupBy(src => src.DSource).ToList();

            ConvertFilesToLocationAndCheckForBrokenWBVs(20, 0);
            CheckAllForBadData(75, 20);
            CheckForOutdated(95, 5);

            ProgressFinished();

            return FormatAndReturnFindings();
        }

        /// <summary>
        /// Looks for duplicate files: after conversion it compares the files, then drops findings
        /// that need no action.
        /// </summary>
        public List<FindingEntry> PhaseTwo()
        {
            SetPossibleListActions(new string[] { "ignore", "delete" });

            HiddenColumnListFirstLevel = new List<string> { "findingtime", "meteonormversion", "success", "recommendedaction", "valuelists" };
            HiddenColumnListDeeperLevel = new List<string> { "recommendedaction", "type" };

            GetDbEntries();
            GetWbvFiles();

            ConvertFilesToLocationAndCheckForBrokenWBVs(20, 0, true);
            CheckFilesForDuplicates(80, 20);
            FilterDuplicateFindings();

            ProgressFinished();

            return FormatAndReturnFindings();
        }

        /// <summary>
        /// Looks for duplicate database entries only, so no files are read.
        /// </summary>
        public List<FindingEntry> PhaseThree()
        {
            SetPossibleListActions(new string[] { "ignore", "delete" });

            HiddenColumnListFirstLevel = new List<string> { "findingtime", "success", "recommendedaction", "meteonormversion", "valuelists" };
            HiddenColumnListDeeperLevel = new List<string> { "recommendedaction", "type" };

            GetDbEntries();

            CheckDbForDuplicates(0, 100);
            FilterDuplicateFindings();

            ProgressFinished();

            return FormatAndReturnFindings();
        }

        /// <summary>
        /// Finds new and changed files; the only phase that offers update and import actions.
        /// </summary>
        public List<FindingEntry> PhaseFour(bool onlyDefaults = false)
        {
            SetPossibleListActions(new string[] { "ignore", "delete", "update", "import" });

            HiddenColumnListFirstLevel = new List<string> { "findingtime", "success", "recommendedaction", "meteonormversion", "valuelists" };
            HiddenColumnListDeeperLevel = new List<string> { "recommendedaction" };

            GetDbEntries();
            GetWbvFiles();

            if (onlyDefaults)
            {
                // With onlyDefaults, files whose directory path contains userfiles are left out;
                // Contains is case-sensitive.
                AllWbvFiles = AllWbvFiles.Where(path => !path.Directory.FullName.Contains("userfiles")).ToList();
            }

            ConvertFilesToLocationAndCheckForBrokenWBVs(5, 0, true);
            CheckAllForUpdatesAndImport(95, 5);

            ProgressFinished();

            return FormatAndReturnFindings();
        }
        #endregion

        #region Processes

        /// <summary>
        /// Drops findings that need no work: Action 0, at most one change candidate, and no
        /// candidate with a nonzero Action. Example: a finding at 0 with one candidate at 0 is
        /// dropped, while the same finding with a candidate at 2, or with two candidates, stays.
        /// </summary>
        private void FilterDuplicateFindings()
        {
            IEnumerable<FindingEntry> filter = Findings!.Where(f => f.Action == 0 && f.ChangeCandidates.Count <= 1);
            filter = filter.Where(f => f.ChangeCandidates.All(cc => cc.Action==0));
            Findings = Findings!.Except(filter).ToList();
        }

        /// <summary>
        /// Resets the finding's Action to 0 whenever it has change candidates, so only the
        /// candidates' own actions are carried out for it.
        /// </summary>
        private void PreProcessFinding(ref FindingEntry finding)
        {
            if (finding.ChangeCandidates.Count > 0) { finding.Action = 0; }
        }

        #endregion
    }
}
