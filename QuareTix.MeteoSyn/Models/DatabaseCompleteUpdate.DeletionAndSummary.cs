/*
 * Decides whether a file tied to a database finding may be removed from disk, deletes it, groups
 * matching WBV files on disk into duplicate findings with suggested actions, updates the stored
 * database version, and writes an end-of-run report. DoubleCheckDeletion is the gate in front of
 * DeleteFindingFile. DeleteFindingFile raises the counters on Information, and CreateDbSummary
 * later turns those counters into summary lines and chart series. CreateDbSummary always finishes
 * by calling LogReport, which trims the log folder and writes ReportSummary to a timestamped CSV
 * file. Phase, Information, Findings and AllLocationsInCurrentDb are shared across these methods,
 * so the result of each method depends on which phase is running and on what earlier steps have
 * loaded.
 */
using System;
using System.Linq;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Helper;

namespace QuareTix.MeteoSyn.Models
{
    public partial class DatabaseCompleteUpdate
    {
        /// <summary>
        /// Check delete permission and sets bools if necessary. DO NOT remove the code after each "true" set/return.
        /// </summary>
        /// <returns>True if deletion is permitted</returns>
        private bool DoubleCheckDeletion(string path, FindingEntry finding)
        {
            // When no path is passed, the finding's own location file name is used instead. If
            // that is empty too, deletion is refused before any other check runs.
            if (string.IsNullOrEmpty(path))
            {
                //trying to find path in finding.Location.FileName
                path = finding.Location.FileName;
                if (string.IsNullOrEmpty(path))
                {
                    AddLog($"Did not delete {finding.Location.ID} from disk because there was no file-path.", nameof(DoubleCheckDeletion), "Warning");
                    return false;
                }
            }

            // deletable starts true and is only ever switched to false. Apart from the selection
            // check, no check returns early, so every check that fails writes its own warning
            // before the single return at the end.
            bool deletable = true;
            //Check for currently selected locations and do not delete these files
            string currentFileName = string.Empty;
            // At this point path is non-empty, so a name left empty here can never match it in the
            // comparison below.
            string startupFileName = string.Empty;
            try
            {
                // Any exception while reading the selected location leaves currentFileName empty,
                // and the check goes on with the startup location.
                if (CurrentlySelectedLocation != null && CurrentlySelectedLocation.FileName != null)
                    currentFileName = CurrentlySelectedLocation.FileName.ToLower();
            }
            catch (Exception)
            {
                //DoNothing
            }
            try
            {
                if (StartupLocation != null && StartupLocation.FileName != null)
                    startupFileName = StartupLocation.FileName.ToLower();
            }
            catch (Exception)
            {
                //DoNothing
            }
            // Both sides are lowered, so the match ignores case but otherwise compares the whole
            // path string.
            if (currentFileName == path.ToLower() || startupFileName == path.ToLower())
            {
                // Answering Yes returns true at once, which skips the multiple-entry and
                // user-folder checks further down. It also flags that the UI must reselect a
                // location once the phase has ended.
                if (MessageBoxHelper.ShowYesNoMessageBox(string.Format(InfoPopupContent, finding.ShortDescription), InfoPopupTitle, GetDatabaseCheckAsOwner()) == System.Windows.Forms.DialogResult.Yes)
                {
                    //Reload Locationsets in ui after finished phase
                    ForceReselectionOfNewLocation = true;
                    return deletable;
                }

                // Answering No records that a file was kept because it is selected or in use, and
                // remembers that file's path. The startup location's name wins when both names
                // match.
                deletable = false;
                NotDeletedCauseSelectedOrInProject = true;
                if (startupFileName == path.ToLower())
                    PathToNotDeletedFile = StartupLocation.FileName;
                else
                {
                    try
                    {
                        PathToNotDeletedFile = CurrentlySelectedLocation.FileName;
                    }
                    catch (Exception)
                    {
                        //DoNothing
                    }
                }
                AddLog("Did not delete " + path + " from disk because it is currently selected or used in the current project.", nameof(DoubleCheckDeletion), "Warning");
                return deletable;
            }

            // This guard applies only in the Duplicates and InvalidWBVs phases. A file is kept
            // when more than one distinct database ID refers to it, compared without regard to
            // case. For example, if the entries with IDs 12 and 40 both reference the file,
            // allLocations holds two items and ids becomes "[12] [40] ".
            if (DoNotDeleteFileWhenMultipleEntriesAreRelated)
            {
                //Number of multiple entries is not important anymore, but whether the other entries influence the reference chosen!!
                if (Phase == DbCheckPhase.Duplicates || Phase == DbCheckPhase.InvalidWBVs)
                {
                    if (finding.Action == ModificationAction.DELETE && finding.HasWbvFile)
                    {
                        // The file name comes from the finding's location first and falls back to
                        // the WBV info's full name.
                        string findingFileName = string.Empty;
                        if (finding.Location != null)
                            findingFileName = finding.Location.FileName;

                        if (string.IsNullOrEmpty(findingFileName) && finding.WbvInfo != null)
                            findingFileName = finding.WbvInfo.FullName;

                        findingFileName = findingFileName.ToLower();
                        // DistinctBy on ID counts database entries rather than rows, so the same
                        // ID listed twice counts once and does not block deletion by itself.
                        var allLocations = AllLocationsInCurrentDb.Where(l => l.FileName.ToLower() == findingFileName).DistinctBy(f => f.ID);
                        if (allLocations.Count() > 1)
                        {
                            string ids = string.Empty;
                            foreach (var id in allLocations.Select(e => e.ID))
                            {
                                ids += $"[{id}] ";
                            }

                            deletable = false;
                            AddLog("Did not delete " + path + " from disk because it is currently used in one or more other database entries. ID(s): " + ids + " .", nameof(DoubleCheckDeletion), "Warning");
                        }
                    }

                    // Every change candidate marked DELETE is checked the same way, even when the
                    // finding itself is not a deletion. Any candidate whose file is shared by more
                    // than one ID makes the whole call return false.
                    var changecandidates = finding.ChangeCandidates.Where(cc => cc.Action == ModificationAction.DELETE);

                    if (changecandidates.Count() > 0)
                    {
                        foreach (DuplicateLocation dupL in changecandidates)
                        {
                            var test = dupL.FileName.value.ToString().ToLower();
                            if (!string.IsNullOrEmpty(test))
                            {
                                var allLocations = AllLocationsInCurrentDb.Where(l => l.FileName.ToLower() == test).DistinctBy(f => f.ID);
                                if (allLocations.Count() > 1)
                                {
                                    //Check if is linked to a db entry
                                    string ids = string.Empty;
                                    foreach (var id in allLocations.Select(e => e.ID))
                                    {
                                        // The IDs are joined here without a separating space, for
                                        // example "[12][40]".
                                        ids += $"[{id}]";
                                    }

                                    deletable = false;
                                    AddLog("Did not delete " + path + " from disk because it is currently used in one or more other database entries. ID(s): " + ids + " .", nameof(DoubleCheckDeletion), "Warning");
                                }
                            }
                        }
                    }
                }
            }

            // The user-folder rule is a case-insensitive substring test for "_user" anywhere in
            // the path. finding.UnlockPrivileges bypasses it. The rule runs even if an earlier
            // check already refused, which adds a second warning.
            if (!finding.UnlockPrivileges && OnlyDeleteFilesInUserFolders && !path.ToLower().Contains("_user"))
            {
                deletable = false;
                AddLog("Did not delete " + path + " from disk. Reason : Was not in userfolder", nameof(DoubleCheckDeletion), "Warning");
            }
            return deletable;
        }
        /// <summary>
        /// Quarantines the file first when QuarantineWbvsBeforeDelete is set, then deletes it. The
        /// counters DeletedWbvs and PhaseChanges[Phase] rise only after File.Delete returns. Any
        /// exception, including one thrown by QuarantineFile, logs an error and raises
        /// PhaseErrors[Phase]. When quarantine throws, the delete is not attempted.
        /// </summary>
        private void DeleteFindingFile(string path, FindingEntry finding)
        {
            try
            {
                if (QuarantineWbvsBeforeDelete)
                    QuarantineFile(path, finding);

                System.IO.File.Delete(path);
                AddLogAction("Deleted " + path + " from disk.", finding);
                Information.DeletedWbvs++;
                Information.PhaseChanges[Phase]++;
            }
            catch (Exception)
            {
                AddLog("Could not delete " + path + " from disk.", nameof(DeleteFindingFile), "Error");
                Information.PhaseErrors[Phase]++;
            }
        }
        /// <summary>
        /// The version is written only when none of the four phase modes has Index 5. Once written,
        /// the user database version diagnostic is set to Healthy, and RemoveLog is called with
        /// "not yet updated" if the diagnostic was not already Healthy.
        /// </summary>
        private void UpdateDbVersion(int actions)
        {
            if (_modePhase1.Index != 5
                && _modePhase2.Index != 5
                && _modePhase3.Index != 5
                && _modePhase4.Index != 5)
            {
                LocationInsertQuery.UpdateDbVersion(CurrentDatabaseVersion, actions);
                if (MeteoSynApi.HealthStatus.MainDiagnostics.UserDatabaseVersion != HealthStatus.StatusEvaluation.Healthy)
                {
                    MeteoSynApi.HealthStatus.MainDiagnostics.UserDatabaseVersion = HealthStatus.StatusEvaluation.Healthy;
                    MeteoSynApi.HealthStatus.RemoveLog("not yet updated");
                }
            }
        }
        /// <summary>
        /// Groups WBV files on disk whose names match once ReplaceUmlaute is applied, ignoring
        /// case. Country must also match ignoring case, and GStart and GEnd must be equal. Each
        /// file is compared against every file, including itself. A group becomes a FindingEntry
        /// whose change candidates carry a suggested action and a confidence.
        /// </summary>
        private void CheckFilesForDuplicates(int maxpercentage, int startpercentage)
        {
            int wbvscount = 0;
            var allFiles = AllWbvFiles.Count();
            foreach (var wbvLoc in AllWbvFilesAsLocation)
            {
                if (IsCancelled) return;

                try
                {
                    // The post-increment passes the count before the step, so the first call
                    // reports 0. The total comes from AllWbvFiles even though the loop walks
                    // AllWbvFilesAsLocation.
                    RaiseProgress(wbvscount++, maxpercentage, startpercentage, allFiles);

                    var list = AllWbvFilesAsLocation
                        .Where(l => string.Compare(ReplaceUmlaute(l.Name), ReplaceUmlaute(wbvLoc.Name), true) == 0
                        && string.Compare(l.Country, wbvLoc.Country, true) == 0
                        && (wbvLoc.GStart == l.GStart) && (wbvLoc.GEnd == l.GEnd)).ToList();

                    // The list always contains wbvLoc itself, so a count above one means at least
                    // one other file matches.
                    if (list != null && list.Count > 1)
                    {
                        if (string.IsNullOrEmpty(wbvLoc.FileName))
                        {
                            AddLog("Found WBV, converted it to location, but still has no filename : " + wbvLoc.Name, nameof(CheckFilesForDuplicates), "Error");
                            continue;
                        }
                        else
                        {
                            // Files already covered by an existing finding are skipped, whether as
                            // its Location or as a change candidate matched by QuickCompare. Once
                            // a group's finding is in Findings, the other members of that group do
                            // not create it again.
                            if (Findings.Any(f => f.Location == wbvLoc || f.ChangeCandidates.Any(dc => wbvLoc.QuickCompare(dc))))
                            {
                                continue;
                            }
                        }
                        var duplicateLocations = new System.Collections.Generic.List<DuplicateLocation>();

                        // wbvLoc becomes the reference of the new finding. The loop below also
                        // visits wbvLoc, and that visit produces the reference candidate.
                        FindingEntry tempFinding = new FindingEntry { Location = wbvLoc };
                        foreach (Location wbv in list)
                        {
                            (DuplicateLocation dup, bool success) = wbv.CopyToDup();

                            if (success)
                            {
                                dup.HasWbvFile = true;

                                //Compare file locations
                                if (tempFinding.Location.QuickCompare(dup) && tempFinding.Location.FileName == (string)dup.FileName.value)
                                {
                                    // The reference keeps whatever action CopyToDup gave it, and
                                    // its confidence is 4.
                                    dup.DetailLog.Add("Is the reference file.");
                                    dup.IsReference = true;
                                    dup.Confidence = 4;
                                }
                                else
                                {
                                    // Every branch below sets Confidence. An identical file gets
                                    // DELETE with 8. A file with no stacked difference and the
                                    // same coordinates gets DELETE with 4. Anything else gets NONE
                                    // with 1, plus 4 for different coordinates and plus 3 when
                                    // GmDiffPerc is above 5. For example, different coordinates
                                    // with GmDiffPerc 7 give 1+4+3=8, while GmDiffPerc exactly 5
                                    // adds nothing.
                                    var check = CheckAndCompareLocations(wbvLoc, wbv, true);

                                    dup.Confidence = check.differences.Select(m => m.diff).Sum();

                                    if (check.identical)
                                    {
                                        dup.DetailLog.Add("Is identical to reference (" + wbvLoc.FileName + ").");
                                        dup.DetailLog.AddRange(check.differences.Select(m => m.desc).ToList());
                                        dup.SetAction(ModificationAction.DELETE, Reason.CHANGE);
                                        dup.Confidence = 8;
                                    }
                                    else if (check.StackedDiffPerc == 0 && !check.differentCoords)
                                    {
                                        dup.DetailLog.Add("Has only minor differences.");
                                        dup.DetailLog.AddRange(check.differences.Select(m => m.desc));
                                        dup.SetAction(ModificationAction.DELETE, Reason.CHANGE);
                                        dup.Confidence = 4;
                                    }
                                    else
                                    {
                                        dup.SetAction(ModificationAction.NONE, Reason.CHANGE);
                                        dup.DetailLog.AddRange(check.differences.Select(m => m.desc).ToList());
                                        dup.Confidence = 1;
                                        if (check.differentCoords)
                                            dup.Confidence += 4;

                                        if (check.GmDiffPerc > 5)
                                            dup.Confidence += 3;
                                    }


                                }
                                //Set IsInDatabase and db ID if found
                                var (isindb, loc) = IsThisFileInDatabase((string)dup.FileName.value);
                                // When the file is also referenced by the database, the candidate
                                // is flagged and takes that entry's ID.
                                if (isindb)
                                {
                                    dup.IsInDatabase = true;
                                    dup.ID.value = loc.ID;
                                }


                                // In intense mode, only the reference and candidates whose action
                                // is not NONE are kept. Otherwise every successfully copied
                                // candidate is kept.
                                if (DuplicateIntenseCheck)
                                {
                                    if (dup.Action != ModificationAction.NONE || dup.IsReference)
                                        duplicateLocations.Add(dup);
                                }
                                else
                                {
                                    duplicateLocations.Add(dup);
                                }
                            }
                            else
                            {
                                // Candidates that fail to copy are logged and left out, so
                                // duplicateLocations can be shorter than list.
                                AddLog($"Could not create possible DuplicateLocation from Location {wbvLoc} - {wbv}", nameof(CheckFilesForDuplicates), "Error");
                            }
                        }

                        // This second pass compares every pair of candidates that are still NONE,
                        // in both orders. When a pair is identical, the one whose file name
                        // contains "_user" switches to DELETE with confidence 8, and the i side is
                        // tried first. If neither name contains "_user", nothing changes. The NONE
                        // recheck inside the loop skips entries that have already switched, so of
                        // two identical user files only one gets marked. An exception while
                        // comparing a pair is ignored for that pair.
                        var dels = duplicateLocations.Where(d => d.Action == ModificationAction.NONE).ToList();
                        if (dels != null && dels.Count > 1)
                        {
                            for (int i = 0; i < dels.Count; i++)
                            {
                                for (int j = 0; j < dels.Count; j++)
                                {
                                    if (i != j && dels[i].Action == ModificationAction.NONE && dels[j].Action == ModificationAction.NONE)
                                    {
                                        try
                                        {
                                            var check = CheckAndCompareLocations(dels[i].CopyToLocation().Item1, dels[j].CopyToLocation().Item1, true);

                                            if (check.identical)
                                            {
                                                if (dels[i].FileName.value.ToString().Contains("_user"))
                                                {
                                                    dels[i].DetailLog.Add($"Is identical to {dels[j].FileName}.");
                                                    dels[i].DetailLog.AddRange(check.differences.Select(m => m.desc).ToList());
                                                    dels[i].SetAction(ModificationAction.DELETE, Reason.CHANGE);
                                                    dels[i].Confidence = 8;
                                                }
                                                else if (dels[j].FileName.value.ToString().Contains("_user"))
                                                {
                                                    dels[j].DetailLog.Add($"Is identical to {dels[i].FileName}.");
                                                    dels[j].DetailLog.AddRange(check.differences.Select(m => m.desc).ToList());
                                                    dels[j].SetAction(ModificationAction.DELETE, Reason.CHANGE);
                                                    dels[j].Confidence = 8;
                                                }

                                            }
                                        }
                                        catch (Exception)
                                        {
                                            //DoNothing
                                        }
                                    }
                                }
                            }
                        }
                        // delete is a deferred query, so each Count() and Where below sees the
                        // actions as they are at that moment. With more than one DELETE, one file
                        // is set back to NONE with CONFIRM: the first DELETE candidate whose name
                        // lacks "_user", or the reference when every DELETE name contains "_user".
                        var delete = duplicateLocations.Where(d => d.Action == ModificationAction.DELETE);

                        if (delete != null && delete.Count() > 1)
                        {
                            if (delete != null)
                            {
                                var userdelete = delete.Where(d => !d.FileName.value.ToString().Contains("_user"));
                                if (userdelete != null && userdelete.Count() > 0)
                                {
                                    userdelete.FirstOrDefault().SetAction(ModificationAction.NONE, Reason.CONFIRM);
                                }
                                else
                                {
                                    duplicateLocations.Where(d => d.IsReference).FirstOrDefault().SetAction(ModificationAction.NONE, Reason.CONFIRM);
                                }
                            }

                        }
                        else if (delete != null && delete.Count() == 1)
                        {
                            // With exactly one DELETE, the first candidate still marked NONE takes
                            // that candidate's confidence.
                            duplicateLocations.Where(d => d.Action == ModificationAction.NONE).FirstOrDefault().Confidence = delete.FirstOrDefault().Confidence;
                        }

                        tempFinding.HasWbvFile = true;
                        // One candidate is counted as the reference, so three candidates give "2
                        // Duplicate(s)".
                        tempFinding.ShortDescription = string.Format("{0} Duplicate(s)", duplicateLocations.Count() - 1);
                        tempFinding.ChangeCandidates = duplicateLocations;
                        AddToFindings(tempFinding);

                    }
                }
                catch (Exception)
                {
                    // An exception for one file logs an error and moves on to the next file. A
                    // finding for that file is not added unless AddToFindings already ran.
                    AddLog("Error while checking for duplicates at loc " + wbvLoc.Name, nameof(CheckFilesForDuplicates), "Error");
                }
            }
        }
        /// <summary>
        /// Builds ReportSummary lines and charts in four separate try blocks. A failure in one
        /// block logs a warning and the remaining blocks still run. LogReport is called at the end
        /// in every case.
        /// </summary>
        private void CreateDbSummary()
        {
            double percentage = 0;
            try
            {
                // The version shown in the header is read from the executing assembly's file.
                string productVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).ProductVersion;
                Information.ReportSummary.Add($"-----------Overview of MeteoSyn db update from {DateTime.Now.ToLongDateString()} {DateTime.Now.ToLongTimeString()} v{productVersion} -----------{Environment.NewLine}");
                try
                {
                    Information.ReportSummary.Add(string.Empty);
                    if (FactoryResetDone)
                        Information.ReportSummary.Add($"Reset database to default before beginning");
                    if (BackupCreated)
                        Information.ReportSummary.Add($"Created backup : {BackUpTime.ToLongDateString()} {BackUpTime.ToLongTimeString()}");

                    Information.ReportSummary.Add($"Mode Phase I : {ReplaceUmlaute(_modePhase1.Name)} ({_modePhase1.Index})");
                    Information.ReportSummary.Add($"Mode Phase II : {ReplaceUmlaute(_modePhase2.Name)} ({_modePhase2.Index})");
                    Information.ReportSummary.Add($"Mode Phase III : {ReplaceUmlaute(_modePhase3.Name)} ({_modePhase3.Index})");
                    Information.ReportSummary.Add($"Mode Phase IV : {ReplaceUmlaute(_modePhase4.Name)} ({_modePhase4.Index})");

                    Information.ReportSummary.Add(string.Empty);
                }
                catch (Exception)
                {
                    //DONothing
                }
                Information.ReportSummary.Add($"{Information.UpdatedDbEntries} updated db entries");
                Information.ReportSummary.Add($"{Information.DeletedWbvs} deleted WBVs");
                Information.ReportSummary.Add($"{Information.DeletedDbEntries} deleted db entries");
                Information.ReportSummary.Add($"{Information.ImportedWbvs} imported WBVs");


                Information.ReportSummary.Add($"{ErrorCount()} errors");
                Information.ReportSummary.Add($"{WarningCount()} warnings");
            }
            catch (Exception ex)
            {
                AddLog($"Could not create summary overview : {ex.Message}", nameof(CreateDbSummary), "Warning");
            }
            try
            {
                ChartData chart = new ChartData();

                chart.Title = "Summary actions";
                // When there were no actions, errors or warnings, an empty chart titled "No
                // actions" is added in place of the series.
                if (Information.AllActions == 0 && ErrorCount() == 0 && WarningCount() == 0)
                {
                    chart.Title = "No actions";
                    Information.Charts.Add(chart);
                }
                else
                {
                    // Each share is computed against AllActions, for example 3 deleted WBVs out of
                    // 12 actions give 25.0. Errors and warnings are divided by AllActions too, so
                    // the shares need not add up to 100. When AllActions is 0, every series keeps
                    // the initial 0.
                    if (Information.AllActions > 0)
                    {
                        // When AllActions is 0, percentage keeps its previous value, which is 0 on
                        // the first series.
                        percentage = Information.DeletedWbvs * 100.0 / Information.AllActions;
                    }
                    chart.series.Add(new SeriesData()
                    {
                        name = "Deleted WBVs",
                        value = Information.DeletedWbvs,
                        perc = percentage
                    });

                    if (Information.AllActions > 0)
                    {
                        percentage = Information.DeletedDbEntries * 100.0 / Information.AllActions;
                    }
                    chart.series.Add(new SeriesData()
                    {
                        name = "Deleted Db Entries",
                        value = Information.DeletedDbEntries,
                        perc = percentage
                    });

                    if (Information.AllActions > 0)
                    {
                        percentage = Information.UpdatedDbEntries * 100.0 / Information.AllActions;
                    }
                    chart.series.Add(new SeriesData()
                    {
                        name = "Updated Db Entries",
                        value = Information.UpdatedDbEntries,
                        perc = percentage
                    });

                    if (Information.AllActions > 0)
                    {
                        percentage = Information.ImportedWbvs * 100.0 / Information.AllActions;
                    }
                    chart.series.Add(new SeriesData()
                    {
                        name = "Imported WBVs",
                        value = Information.ImportedWbvs,
                        perc = percentage
                    });

                    if (Information.AllActions > 0)
                    {
                        percentage = ErrorCount() * 100.0 / Information.AllActions;
                    }
                    chart.series.Add(new SeriesData()
                    {
                        name = "Errors",
                        value = ErrorCount(),
                        perc = percentage
                    });

                    if (Information.AllActions > 0)
                    {
                        percentage = WarningCount() * 100.0 / Information.AllActions;
                    }
                    chart.series.Add(new SeriesData()
                    {
                        name = "Warnings",
                        value = WarningCount(),
                        perc = percentage
                    });

                    Information.Charts.Add(chart);
                }
            }
            catch (Exception ex)
            {
                AddLog($"Could not create action Summary : {ex.Message}", nameof(CreateDbSummary), "Warning");
            }
            try
            {
                ChartData chartDbBeforeChanges = new ChartData();

                chartDbBeforeChanges.Title = "Database before update";
                if (Information.DataPerSourceDbBeforeUpdate != null)
                {
                    // Sources are ordered by key. Each share uses the size of
                    // AllLocationsInCurrentDb before the reload below, for example 50 of 200
                    // entries gives 25.0.
                    foreach (var group in Information.DataPerSourceDbBeforeUpdate.ToList().OrderBy(e => e.Key))
                    {
                        percentage = group.Count() * 100.0 / AllLocationsInCurrentDb.Count();
                        chartDbBeforeChanges.series.Add(new SeriesData()
                        {
                            name = $"{group.Key}",
                            value = group.Count(),
                            perc = percentage
                        });
                    }
                    Information.Charts.Add(chartDbBeforeChanges);
                }
            }
            catch (Exception ex)
            {
                AddLog($"Could not create DB Summary before update : {ex.Message}", nameof(CreateDbSummary), "Warning");
            }
            try
            {
                // The location list is reloaded from the database here, so the after-update shares
                // use the new total. Any code that reads AllLocationsInCurrentDb later also sees
                // the reloaded list.
                AllLocationsInCurrentDb = AllLocationsQuery.Execute();


                ChartData chartDbAfterChanges = new ChartData();

                chartDbAfterChanges.Title = "Database after update";
                if (Information.DataPerSourceDbAfterUpdate != null)
                {
                    try
                    {
                        foreach (var group in Information.DataPerSourceDbAfterUpdate.ToList().OrderBy(e => e.Key))
                        {
                            percentage = group.Count() * 100.0 / AllLocationsInCurrentDb.Count();
                            chartDbAfterChanges.series.Add(new SeriesData()
                            {
                                name = $"{group.Key}",
                                value = group.Count(),
                                perc = percentage
                            });
                        }
                        Information.Charts.Add(chartDbAfterChanges);
                    }
                    catch (Exception)
                    {

                    }
                }
                // Log lines follow a CSV header row, and lines containing "[Info]" are left out.
                if (Log.Count > 0)
                {
                    Information.ReportSummary.Add(Environment.NewLine + "-----------Logs-----------" + Environment.NewLine);
                    //Write header
                    Information.ReportSummary.Add("Timestamp;Type;Phase;Action;Reason;Details");
                    Information.ReportSummary.AddRange(Log.Where(l => !l.Contains("[Info]")));
                }
            }
            catch (Exception ex)
            {
                AddLog($"Could not create DB Summary after update : {ex.Message}", nameof(CreateDbSummary), "Warning");
            }

            LogReport();
        }
        /// <summary>
        /// Makes sure the log folder exists. If the folder already holds AutoLogsCount files or
        /// more, it sorts them newest first and deletes from index AutoLogsCount-1 on, so that the
        /// new report brings the count back to AutoLogsCount. For example, with a limit of 10 and
        /// 12 files, indices 9 to 11 are deleted, which leaves 9 files plus the new one. The count
        /// covers every file in the folder. Any failure is ignored.
        /// </summary>
        private void LogReport()
        {
            try
            {
                System.IO.DirectoryInfo di;
                System.IO.FileInfo[] files = null;

                string logpath = System.IO.Path.Combine(MeteoDirectory, AutoLogsFoldername);
                if (!System.IO.Directory.Exists(logpath))
                {
                    System.IO.Directory.CreateDirectory(logpath);
                }
                else
                {
                    di = new System.IO.DirectoryInfo(logpath);
                    if (di.GetFiles().Length >= AutoLogsCount)
                    {
                        files = di.GetFiles().OrderByDescending(file => file.CreationTime).ToArray();
                        for (int i = AutoLogsCount - 1; i < files.Length; i++)
                        {
                            try
                            {
                                // A file that cannot be deleted is skipped, and the loop goes on
                                // with the remaining old files.
                                System.IO.File.Delete(files[i].FullName);
                            }
                            catch (Exception)
                            {
                                //DoNothing
                            }

                        }
                    }
                }
                // The name starts with the local time down to the second. It is stored in
                // dbUpdateLogFileName before WriteAllLines writes one line per ReportSummary
                // entry.
                dbUpdateLogFileName = System.IO.Path.Combine(logpath, $"{DateTime.Now.ToString("yyyyMMddHHmmss")} MeteoSyn database report.csv");
                System.IO.File.WriteAllLines(dbUpdateLogFileName, Information.ReportSummary);
            }
            catch (Exception)
            {
            }
        }

    }
}
