/*
 * Runs a sequence of scan phases over a location database and its .wbv files, then applies the
 * actions chosen for the findings those phases produce. ShiftPhases raises Phase and runs the
 * matching PhaseOne to PhaseFour, each of which loads the database and, except PhaseThree, the
 * files, then checks them and stores its result in Findings. ProcessFindings then walks Findings,
 * renaming, backing up, deleting or updating files directly, and collects database deletions and
 * imports into two lists that it runs as batches after the loop. Phase, Findings, IsActive,
 * IsCancelled, OnlyImport and the Information counters are state shared by all of these methods,
 * and every counter is charged to the current Phase index.
 */
using Dapper;
using QuareTix.MeteoSyn.Api.Database;
using Infragistics.Win;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing.Drawing2D;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using static QuareTix.MeteoSyn.Api.FileHelper;
using static System.Math;
using QuareTix.MeteoSyn.Api;
using System.Data.SqlClient;
using CircularProgressBar;

namespace QuareTix.MeteoSyn.Models
{
    public partial class DatabaseCompleteUpdate
    {
        /// <summary>
        /// Applies each finding's own action first and then the actions on its change candidates.
        /// File work happens immediately, inside the loop, while database deletes and inserts are
        /// collected and run once at the end. A cancellation therefore leaves completed file
        /// operations in place without their database batch.
        /// </summary>
        void ProcessFindings()
        {
            if (!IsActive)
                return;

            // Sets this phase's progress indicator to colour state 1 by running
            // SwitchColorOfCircularProgress through Invoke.
            ProgressBar[Phase].Invoke(SwitchColorOfCircularProgress, 1);

            // Locations whose database rows should be removed; they are collected here and deleted
            // in one query after the loop.
            var dbFindings = new List<FindingEntry>();
            // Locations to insert in one batch after the loop; entries are kept unique by
            // FileName.
            var imports = new List<Location>();
            var counter = 0;

            // Counts findings whose recommended action is neither 0 nor 99. A finding marked 99
            // counts only if at least one of its candidates recommends something (next statement),
            // so each finding adds at most one. Example: three findings with 0, 5 and 99
            // (candidates 0 and 3) add 1 + 1 = 2. The total is added to the existing value, not
            // reset.
            Information.AllRecommendations += Findings.Where(f => f.RecommendedAction != 0 && f.RecommendedAction != 99).Count();
            Information.AllRecommendations += Findings.Where(f => f.RecommendedAction == 99 &&
            f.ChangeCandidates.Any(c => c.RecommendedAction != 0)).Count();

            foreach (var finding in Findings)
            {
                // Checked once per finding. Returning here also skips the batch database deletion
                // and import below.
                if (IsCancelled)
                    return;

                // UI Progress
                RaiseProgress(counter, 95, 0, Findings.Count(), "Process findings");
                // Raised after RaiseProgress, so the first report is made with 0.
                counter++;

                // A foreach iteration variable cannot be passed by ref, so the finding is copied
                // into a local first.
                var listEntry = finding;

                // A finding that has change candidates gets Action 0 here, so its own action is
                // usually not applied and its candidates' actions are applied instead.
                PreProcessFinding(ref listEntry);

                // Action is an index into the phase's action list; the lowercased display text
                // picks the case. A text no case matches does nothing in this switch.
                var actionName = ActionListPhase.ValueListItems[listEntry.Action].DisplayText.ToLower();

                // continue also skips the candidate loop, so in import-only mode candidates of
                // non-import findings are never looked at.
                if (OnlyImport && actionName != "import")
                    continue;

                switch (actionName)
                {
                    // Renames the file: to a .wbv extension when the description mentions
                    // "extension", and to a shorter name when the path is longer than 255
                    // characters.
                    case "repair":
                        var originalName = listEntry.Location.FileName;

                        if (listEntry.ShortDescription.ToLower().Contains("extension"))
                        {
                            var ext = Path.GetExtension(listEntry.Location.FileName);

                            listEntry.Location.FileName = listEntry.Location.FileName.Replace(ext, ".wbv");
                        }

                        // How many characters the path is over the 255 limit; zero or less means
                        // it already fits.
                        var exceed = listEntry.Location.FileName.Length - 255;

                        if (exceed <= 0)
                        {
                            var p = 0;

                            var n = listEntry.Location.FileName;

                            // Appends a counter before the extension until the name is free. With
                            // n = "a.wbv", the tries are "a0.wbv", "a1.wbv" and so on. Each try is
                            // built from n, so the counters never stack.
                            while (File.Exists(listEntry.Location.FileName))
                            {
                                listEntry.Location.FileName = Path.Combine(Path.GetDirectoryName(n), Path.GetFileNameWithoutExtension(n) + p + Path.GetExtension(n));
                                p++;
                            }

                            // The counter suffix can push the name over the limit again; then
                            // exceed is recomputed below and the chopping path is tried.
                            if (listEntry.Location.FileName.Length <= 255)
                            {
                                try
                                {
                                    // TryCopyWithAutoFix throws when the copy fails. The original
                                    // is deleted only after the copy, so the data exists under at
                                    // least one name at every point.
                                    FileHelper.TryCopyWithAutoFix(originalName, listEntry.Location.FileName);
                                    File.Delete(originalName);
                                }
                                catch (Exception e)
                                {
                                    Information.PhaseErrors[Phase]++;
                                    AddLog($"Could not shorten filename : {e.Message}", "ProcessFindings", "Error");
                                    // break leaves only the switch, so this finding's candidates
                                    // are still processed.
                                    break;
                                }

                                // Counted only after both the copy and the delete succeeded.
                                Information.PhaseChanges[Phase]++;
                                AddLogAction($"Shortened filename [old:{originalName}] [new:{listEntry.Location.FileName}]", listEntry, "ProcessFindings", "Action");

                                break;
                            }

                            // Now positive, and measured on the suffixed name rather than the
                            // original one.
                            exceed = listEntry.Location.FileName.Length - 255;
                        }

                        // Reached with a positive exceed either from the start or after suffixing
                        // made the name too long.
                        if (exceed <= 0)
                            break;

                        //try chopping then
                        var fn = Path.GetFileName(originalName);

                        // Removing more characters than the name has is impossible, so this case
                        // is logged. It is not added to PhaseErrors.
                        if (fn.Length < exceed)
                        {
                            AddLog($"Could not shorten filename because it would break the path.", "ProcessFindings", "Error");
                            break;
                        }

                        try
                        {
                            // Removes the last `exceed` characters of the name without its
                            // extension.
                            var chop = Path.GetFileNameWithoutExtension(fn);
                            // Example: chop = "abcdef", exceed = 2 gives "abcd". If the name
                            // without its extension is shorter than exceed, Remove throws and the
                            // catch below logs it.
                            chop = chop.Remove(chop.Length - exceed, exceed);

                            // The chopped name gets ".wbv" as its extension.
                            var pa = Path.GetDirectoryName(originalName) + "/" + chop + ".wbv";

                            FileHelper.TryCopyWithAutoFix(originalName, pa);
                            File.Delete(originalName);

                            AddLogAction($"Shortened filename [old:{originalName}] [new:{pa}]", listEntry, "ProcessFindings", "Action");
                            Information.PhaseChanges[Phase]++;
                            break;
                        }
                        catch (Exception e)
                        {
                            Information.PhaseErrors[Phase]++;
                            AddLog($"Could not shorten filename : {e.Message}", "ProcessFindings", "Error");
                            break;
                        }

                    case "delete":
                        // Starts as true, so an entry without a .wbv file goes straight to
                        // database removal if IsInDatabase is set.
                        var deleteableFile = true;

                        if (listEntry.HasWbvFile)
                        {
                            // Any candidate with Action 1 cancels the whole case: no file is
                            // deleted and no database entry is queued.
                            if (listEntry.ChangeCandidates != null)
                                if (listEntry.ChangeCandidates.Any(c => c.Action == 1))
                                    break;


                            try
                            {
                                if (listEntry.WbvInfo is null)
                                {
                                    // Builds the FileInfo from the location's file name when none
                                    // was attached.
                                    if (!string.IsNullOrEmpty(listEntry.Location.FileName))
                                    {
                                        listEntry.WbvInfo = new FileInfo(listEntry.Location.FileName);

                                        // DoubleCheckDeletion decides whether the file may go. The
                                        // backup is made before the delete so the file stays
                                        // recoverable.
                                        deleteableFile = DoubleCheckDeletion(listEntry.WbvInfo.FullName, listEntry);

                                        if (deleteableFile)
                                        {
                                            BackUpFile(listEntry.WbvInfo, listEntry.IsInDatabase);
                                            DeleteFindingFile(listEntry.WbvInfo.FullName, listEntry);
                                        }

                                    }

                                    else
                                    {
                                        // No file name is counted as an error, but deleteableFile
                                        // stays true, so a database entry is still queued when
                                        // IsInDatabase is set.
                                        Information.PhaseErrors[Phase]++;
                                        AddLog($"Could not delete file {listEntry.Location.Name} : No filename", "ProcessFindings", "Error");
                                    }
                                }

                                else
                                {
                                    deleteableFile = DoubleCheckDeletion(listEntry.WbvInfo.FullName, listEntry);

                                    if (deleteableFile)
                                    {
                                        BackUpFile(listEntry.WbvInfo, listEntry.IsInDatabase);
                                        DeleteFindingFile(listEntry.WbvInfo.FullName, listEntry);
                                    }
                    
                                }
                            }
                            catch (Exception e)
                            {
                                // If this catch fires while WbvInfo is still null, the log message
                                // uses the location's file name.
                                deleteableFile = false;
                                // Setting the flag to false on any failure keeps the database row
                                // when its file could not be removed.
                                Information.PhaseErrors[Phase]++;
                                AddLog($"Could not delete file {listEntry.WbvInfo?.FullName ?? listEntry.Location.FileName} : {e.Message}", "ProcessFindings", "Error");
                            }
                        }

                        // Only entries that exist in the database and whose file check passed are
                        // queued for the batch delete.
                        if ((!listEntry.IsInDatabase) || (!deleteableFile))
                            break;

                        dbFindings.Add(listEntry);

                        break;
                    case "import":
                        // Falls back to the attached FileInfo's path when the location has no file
                        // name.
                        if (string.IsNullOrEmpty(listEntry.Location.FileName))
                            listEntry.Location.FileName = listEntry.WbvInfo.FullName;

                        // Two findings for the same file must not be inserted twice, so the file
                        // name is the de-duplication key.
                        if (imports.Any(l => l.FileName == listEntry.Location.FileName))
                            break;

                        imports.Add(listEntry.Location);

                        break;
                    case "update":

                        //Timezone update
                        if (listEntry.ShortDescription.Contains("Timezone Update"))
                        {
                            UpdateFinding(listEntry, true);
                            continue;
                        }


                        if (listEntry.ShortDescription.Contains("Decouple file"))
                        {
                            UpdateFinding(listEntry, false);
                            continue;
                        }


                        break;

                }


                //Repair double entries
                foreach (var dupeChange in listEntry.ChangeCandidates.Where(uc => uc.Action != 0))
                {
                    // Candidates with Action 0 are filtered out above. The rest are dispatched by
                    // display text, in the same way as the finding.
                    var da = ActionListPhase.ValueListItems[dupeChange.Action].DisplayText.ToLower();

                    if (OnlyImport && da != "import")
                        continue;

                    switch (da)
                    {
                        case "update":
                            // CopyToLocation returns the converted Location and a success flag. On
                            // success the finding's Location is replaced, so later candidates of
                            // this finding see the candidate's location. A failed conversion is
                            // skipped without a log entry here.
                            var update = dupeChange.CopyToLocation();

                            if (update.Item2)
                            {
                                listEntry.Location = update.Item1;
                                UpdateFinding(listEntry, false);
                            }

                            break;
                        case "import":
                            var importFromDupe = dupeChange.CopyToLocation();

                            if (importFromDupe.Item2)
                            {
                                // Same FileName de-duplication as in the finding-level import
                                // case.
                                if (!imports.Any(l => l.FileName == importFromDupe.Item1.FileName))
                                    imports.Add(importFromDupe.Item1);
                            }

                            else
                            {
                                Information.PhaseErrors[Phase]++;
                                AddLog($"Tried to import {dupeChange.Name} but could not convert to Location", "ProcessFindings", "Error");
                            }

                            break;
                        case "delete":
                            // A candidate whose file is missing keeps this true, so its database
                            // row can still be queued below.
                            var deleteableFile = true;

                            if (File.Exists((string)dupeChange.FileName.value))
                            {
                                try
                                {
                                    var fileInfo = new FileInfo((string)dupeChange.FileName.value);

                                    // The check runs on the candidate's path but is given the
                                    // parent finding.
                                    deleteableFile = DoubleCheckDeletion((string)dupeChange.FileName.value, listEntry);

                                    if (deleteableFile)
                                    {
                                        BackUpFile(fileInfo, dupeChange.IsInDatabase);
                                        // The candidate's log is merged into the finding's before
                                        // the delete, so the deletion is recorded together with
                                        // the candidate's history.
                                        listEntry.DetailLog.AddRange(dupeChange.DetailLog);
                                        DeleteFindingFile((string)dupeChange.FileName.value, listEntry);
                                    }
                                }
                                catch (Exception e)
                                {
                                    // Unlike the finding-level case, a failure here leaves
                                    // deleteableFile unchanged, so the database row may still be
                                    // queued.
                                    Information.PhaseErrors[Phase]++;
                                    AddLog($"Could not delete finding file {dupeChange.FileName} : {e.Message}", "ProcessFindings", "Error");
                                }
                            }

                            // Only candidates with a real ID that are marked as stored in the
                            // database get a removal entry.
                            if ((Guid)dupeChange.ID.value != Guid.Empty && dupeChange.IsInDatabase)
                            {
                                // A fresh entry carries the candidate's location and log together
                                // with the parent's description into the batch.
                                var dbEntry = new FindingEntry();
                                var toLoc = dupeChange.CopyToLocation();

                                if (toLoc.Item2 && deleteableFile)
                                {
                                    dbEntry.Location = toLoc.Item1;
                                    dbEntry.ShortDescription = listEntry.ShortDescription;
                                    dbEntry.DetailLog = dupeChange.DetailLog;
                                    dbFindings.Add(dbEntry);
                                }

                                else
                                {
                                    // Reached when conversion failed or the deletion check refused
                                    // the file.
                                    Information.PhaseErrors[Phase]++;
                                    AddLog($"Could not remove entry from db {dupeChange.FileName.value.ToString()}", "ProcessFindings", "Error");
                                }
                            }

                            break;

                    }
                }
            }

            if (dbFindings.Count() > 0)
            {
                try
                {
                    // DistinctBy keeps the first entry for each Location.ID.
                    dbFindings = dbFindings.DistinctBy(le => le.Location.ID).ToList();
                    LocationsDeleteQuery.Locations = dbFindings.Select(le => le.Location);

                    // The result is read as one value per location, in the same order. A null
                    // result skips all counting and logging.
                    var sqlResult = LocationsDeleteQuery.Execute();

                    if (sqlResult != null)
                    {
                        var dbScan = new List<(string dbId, string desc)>();

                        // dbFindings is de-duplicated by ID first, so results match it by
                        // position.
                        if (dbFindings.Count == sqlResult.Count())
                        {
                            int resCount = 0;

                            foreach (var dbEntry in dbFindings)
                            {
                                // A value above 0 counts as a confirmed deletion. Anything else is
                                // rechecked against a fresh read below.
                                if (sqlResult[resCount] > 0)
                                {
                                    Information.DeletedDbEntries++;
                                    Information.PhaseChanges[Phase]++;

                                    AddLogAction($"Deleted {dbEntry.Location.Name} from db. ID: {dbEntry.Location.ID}.", dbEntry, "ProcessFindings", "Action");
                                }

                                else
                                    dbScan.Add((dbEntry.Location.ID.ToString(), dbEntry.Location.Name));

                                resCount++;
                            }

                            // When the result count differs from the entry count, nothing is
                            // counted or logged.
                            if (dbScan.Count() > 0)
                            {
                                // Reloads AllLocationsInCurrentDb. An ID that is still present is
                                // an error; one that is gone counts as deleted even though the
                                // query result did not show it.
                                GetDbEntries();

                                foreach (var dbId in dbScan)
                                {
                                    // Empty IDs and the empty Guid are skipped without being
                                    // counted either way.
                                    if (!string.IsNullOrEmpty(dbId.dbId))
                                    {
                                        if (dbId.dbId != Guid.Empty.ToString())
                                        {
                                            if (AllLocationsInCurrentDb.Where(l => l.ID.ToString() == dbId.dbId).Count() > 0)
                                            {
                                                Information.PhaseErrors[Phase]++;
                                                AddLog($"Tried to delete {dbId.desc} with ID {dbId.dbId} from db. Something went wrong.", "ProcessFindings", "Error");
                                                continue;
                                            }

                                            Information.DeletedDbEntries++;
                                            Information.PhaseChanges[Phase]++;
                                            AddLog($"Deleted {dbId.desc} with ID {dbId.dbId}", "ProcessFindings", "Action");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // One error is counted for the whole batch, whatever number of entries it
                    // held.
                    Information.PhaseErrors[Phase]++;
                    AddLog($"Error while deleting {dbFindings.Count()} entries from db. {e.Message}", "ProcessFindings", "Error");
                }
            }

            if (imports.Count() > 0)
            {
                // Records the old timezone of each import whose timezone is corrected, so the
                // import log can show the change.
                var tzChanges = new List<(string filename, double old)>();

                try
                {
                    // One wrapper is used for all locations. If creating it throws, the outer
                    // catch logs a warning and the imports go ahead with their own timezones.
                    var tZ = new Api.Models.Timezone.TimezoneWrapper();

                    //fix importlist-timezones
                    foreach (var location in imports)
                    {
                        try
                        {
                            var check = tZ.TryGetStandardOffset(location.Lat, location.Lon, out var cTz);

                            // TZone is overwritten only when the lookup succeeded and gave a
                            // different offset. The change is made on the Location object in
                            // imports, so the insert below uses it.
                            if (cTz != location.TZone && check)
                            {
                                tzChanges.Add((location.FileName, location.TZone));
                                location.TZone = cTz;
                            }   
                        }
                        catch (Exception e)
                        {
                            // A failed lookup is only a warning; the location is imported with its
                            // existing timezone.
                            AddLog($"Tried to double-check timezone for {location.FileName}. Problem : {e.Message}", "ProcessFindings", "Warning");
                        }
                    }
                }
                catch (Exception)
                {
                    AddLog($"Tried to double-check timezones for  {imports.Count} import(s). Something went wrong.", "ProcessFindings", "Warning");
                }

                try
                {
                    LocationsInsertListQuery.Locations = imports;

                    // Results are matched to imports by position, so they are used only when the
                    // counts agree.
                    var res = LocationsInsertListQuery.Execute();

                    if (res.Count() == imports.Count())
                    {
                        var cc = 0;

                        foreach (var findingEntry in imports)
                        {
                            // Success needs a result that is non-null, is not the empty Guid, is
                            // not "false" and does not contain "error" in any case. Example: a new
                            // Guid string passes, and "Error: duplicate" fails.
                            if (res[cc] != null && res[cc].ToString() != Guid.Empty.ToString() && res[cc].ToString() != "false" && res[cc].ToString().IndexOf("error", StringComparison.OrdinalIgnoreCase) < 0)
                            {
                                Information.PhaseChanges[Phase]++;
                                Information.ImportedWbvs++;

                                // FirstOrDefault on a value tuple yields (null, 0) when nothing
                                // matches, so a null filename means the timezone was not changed.
                                var tz = tzChanges.Where(id => id.filename == findingEntry.FileName).FirstOrDefault();

                                // Commas in Lat and Lon are replaced with dots, so cultures that
                                // write a decimal comma still give a dot-separated coordinate in
                                // the message.
                                if (tz.filename != null)
                                    AddLog($"Imported {findingEntry.Name} to db. Changed Timezone from {tz.old} to {findingEntry.TZone} - See : https://www.timeanddate.com/time/zone/@{findingEntry.Lat.ToString().Replace(",", ".")},{findingEntry.Lon.ToString().Replace(",", ".")}. {findingEntry.FileName}", "ProcessFindings", "Action");

                                else
                                    AddLog($"Imported {findingEntry.Name} to db. {findingEntry.FileName}", "ProcessFindings", "Action");
                            }

                            else
                            {
                                Information.PhaseErrors[Phase]++;
                                AddLog($"Tried to import {findingEntry.Name} to db - {findingEntry.FileName}. Something went wrong. {res[cc]}", "ProcessFindings", "Error");
                            }

                            cc++;
                        }
                    }

                    else
                    {
                        // On a count mismatch nothing is counted as imported or failed; only this
                        // warning is written.
                        AddLog($"Cannot verify importlist : {res.Count()} IDs != {imports.Count()} Imports .", "ProcessFindings", "Warning");
                    }
                }
                catch (Exception)
                {
                    // Timezone changes already made on the Location objects remain even when the
                    // insert fails.
                    Information.PhaseErrors[Phase]++;
                    AddLog($"Error while adding {imports.Count()} entries to db.", "ProcessFindings", "Error");
                }
            }
        }

        /// <summary>
        /// Phase is raised before anything else, so a call made while Phase is 0 runs PhaseTwo.
        /// Phase and IsActive are updated even when the method then returns because of mode index 5
        /// or cancellation. A Phase of 4 or more matches no case and runs no phase.
        /// </summary>
        void ShiftPhases()
        {
            Phase++;
            IsActive = true;

            if (CurrentMode.Index == 5 || IsCancelled)
                return;

            //dirty fix to reset the last progressbar
            if (Phase < 4)
                ProgressBar[Phase].Invoke(SwitchColorOfCircularProgress, 0);

            // Both progress values restart for the new phase.
            LastProgress = 0;
            Progress = 0;


            switch (Phase)
            {
                case 0:
                    try
                    {
                        // When a phase throws, the error is only logged and Findings keeps the
                        // previous phase's list.
                        Findings = PhaseOne();
                    }
                    catch (Exception e)
                    {
                        AddLog($"Phase I ERROR {e.Message}", "ShiftPhases", "Error");
                    }
                    break;
                case 1:
                    try
                    {
                        Findings = PhaseTwo();
                    }
                    catch (Exception e)
                    {
                        AddLog($"Phase II ERROR {e.Message}", "ShiftPhases", "Error");
                    }
                    break;
                case 2:
                    try
                    {
                        Findings = PhaseThree();
                    }
                    catch (Exception e)
                    {
                        AddLog($"Phase III ERROR {e.Message}", "ShiftPhases", "Error");
                    }
                    break;
                case 3:
                    try
                    {
                        Findings = PhaseFour();
                    }
                    catch (Exception e)
                    {
                        AddLog($"Phase IV ERROR {e.Message}", "ShiftPhases", "Error");
                    }
                    break;
            }
        }

        /// <summary>
        /// Offers only ignore and delete, and hides the listed grid columns. It is the only phase
        /// that snapshots per-source counts and the entry total before checking for broken files,
        /// bad data and outdated entries.
        /// </summary>
        public List<FindingEntry> PhaseOne()
        {
            SetPossibleListActions(new string[] { "ignore", "delete" });

            HiddenColumnListFirstLevel = new List<string>() { "findingtime", "meteonormversion", "success", "recommendedaction", "valuelists" };
            HiddenColumnListDeeperLevel = new List<string>() { "recommendedaction", "type" };

            GetDbEntries();
            GetWbvFiles();

            // The before-update statistics must be taken right after loading and before any check
            // runs.
            Information.DataPerSourceDbBeforeUpdate = AllLocationsInCurrentDb.GroupBy(src => src.DSource).ToList();
            Information.EntriesBeforeUpdate = AllLocationsInCurrentDb.Count;
            Information.DataPerSourceWbvBeforeUpdate = AllWbvFilesAsLocation.GroupBy(src => src.DSource).ToList();

            ConvertFilesToLocationAndCheckForBrokenWBVs(20, 0, false);

            CheckAllForBadData(75, 20);
            CheckForOutdated(95, 5);

            ProgressFinished(false);

            return FormatAndReturnFindings();
        }

        /// <summary>
        /// Looks for duplicate files, then drops findings that need no decision through
        /// FilterDuplicateFindings.
        /// </summary>
        public List<FindingEntry> PhaseTwo()
        {
            SetPossibleListActions(new string[] { "ignore", "delete" });

            HiddenColumnListFirstLevel = new List<string>() { "findingtime", "meteonormversion", "success", "recommendedaction", "valuelists" };
            HiddenColumnListDeeperLevel = new List<string>() { "recommendedaction", "type" };

            GetDbEntries();
            GetWbvFiles();

            ConvertFilesToLocationAndCheckForBrokenWBVs(20, 0, true);
            CheckFilesForDuplicates(80, 20);

            FilterDuplicateFindings();

            ProgressFinished(false);

            return FormatAndReturnFindings();
        }

        /// <summary>
        /// Works on the database alone, with no file scan, and filters its duplicate findings in
        /// the same way as PhaseTwo.
        /// </summary>
        public List<FindingEntry> PhaseThree()
        {
            SetPossibleListActions(new string[] { "ignore", "delete" });

            HiddenColumnListFirstLevel = new List<string>() { "findingtime", "success", "recommendedaction", "meteonormversion", "valuelists" };
            HiddenColumnListDeeperLevel = new List<string>() { "recommendedaction", "type" };

            GetDbEntries();

            CheckDbForDuplicates(0, 100);

            FilterDuplicateFindings();

            ProgressFinished(false);

            return FormatAndReturnFindings();
        }

        /// <summary>
        /// Also offers update and import, and keeps the "type" column visible at the deeper level.
        /// ShiftPhases calls it without an argument, so onlyDefaults is false there.
        /// </summary>
        public List<FindingEntry> PhaseFour(bool onlyDefaults = false)
        {
            SetPossibleListActions(new string[] { "ignore", "delete", "update", "import" });

            HiddenColumnListFirstLevel = new List<string>() { "findingtime", "success", "recommendedaction", "meteonormversion", "valuelists" };
            HiddenColumnListDeeperLevel = new List<string>() { "recommendedaction" };

            GetDbEntries();
            GetWbvFiles();

            if (onlyDefaults)
                AllWbvFiles = AllWbvFiles.Where(path => !path.Directory.FullName.Contains("userfiles")).ToList();

            ConvertFilesToLocationAndCheckForBrokenWBVs(5, 0, true);
            CheckAllForUpdatesAndImport(95, 5);

            ProgressFinished(false);

            return FormatAndReturnFindings();
        }

        /// <summary>
        /// Removes findings that have Action 0, at most one candidate and no candidate with an
        /// action. Example: a finding with candidates [0] is removed, while [0, 0] (two candidates)
        /// and [2] are kept. Except also drops repeated elements from Findings.
        /// </summary>
        void FilterDuplicateFindings()
        {
            var auto = Findings.Where(f => f.Action == 0 && f.ChangeCandidates.Count() <= 1);
            auto = auto.Where(f => f.ChangeCandidates.All(cc => cc.Action == 0));

            Findings = Findings.Except(auto)
                .ToList();
        }

        /// <summary>
        /// Any change candidate forces Action to 0, so the candidates' actions apply instead of the
        /// finding's own action.
        /// </summary>
        private void PreProcessFinding(ref FindingEntry finding)
        {
            if (finding.ChangeCandidates.Count > 0)
                finding.Action = 0;
        }

    }
}
