/*
 * Turns comparisons between a location read from a file and matching database entries into
 * suggested actions and change candidates, then adjusts those candidates so that no two of them
 * end up with the same file name. SuggestActionsForChecks grades each comparison and merges the
 * grades into one result. CreateChangelist builds the candidates: the file location at index 0 and
 * the database entries after it. For each candidate property with a matching "_VL" list, it adds
 * the value to that list in the finding's ValueLists, using InitiateValueLists and AddToValueList.
 * DoubleCheckUpdateDecision then works on those candidates and lists and checks file names against
 * AllLocationsInCurrentDb. DoubleCheckImport grades a location for import, and
 * AddMN82CorrectionFinding chains these steps into one finding.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QuareTix.MeteoSyn.Api;

using System.IO;
using Newtonsoft.Json.Linq;
using Microsoft.SqlServer.Server;
using GeoTimeZone;


using Infragistics.Win;
using QuareTix.MeteoSyn.Api.Models.DatabaseRepair;
using System.Runtime.Remoting.Contexts;

namespace QuareTix.MeteoSyn.Models
{
    public partial class DatabaseCompleteUpdate
    {
        /// <summary>
        /// Settles file-name clashes in one finding. Each tuple holds file name, entry id, number
        /// of differing area properties, number of other differing properties and a flag for an
        /// above-threshold file difference. Empty input
        /// returns with no change to the candidates.
        /// </summary>
        private void DoubleCheckUpdateDecision(List<(string, string, int, int, bool)> updateDecisions, FindingEntry finding)
        {
            // An empty list leaves the candidates and the file-name check at the end untouched.
            if (updateDecisions.Count() == 0)
            {
                return;
            }
            // Collects every id named by a decision; the decouple step may add more, and the final
            // check skips database locations with these ids.
            List<string> involvedIds = new List<string>();
            foreach (var d in updateDecisions)
            {
                involvedIds.Add(d.Item2);
            }
            // If the distinct count is lower than the full count, at least two decisions share a
            // file name, so the clash branch runs instead of the decouple branch.
            var FilenamesDistinct = updateDecisions.DistinctBy(u => u.Item1);

            if (FilenamesDistinct.Count() != updateDecisions.Count)
            {
                // Stays empty when no group has more than one member. Each clashing group
                // overwrites it, so only the choice from the last such group remains.
                string IDToBeUpdated = string.Empty;

                foreach (var up in FilenamesDistinct)
                {
                    var samenames = updateDecisions.Where(u => u.Item1 == up.Item1);
                    if (samenames.Count() > 1)
                    {
                        //multiple updatecandidates share the same filename.Select highest/most recent one

                        //first let's try finding based on file version
                        int minimumMajor = samenames.Select(u => u.Item3).Min();
                        // Despite its name, this flag turns true when the Item3 values in the
                        // group differ, that is, when some value is above the minimum.
                        bool minimalMajorIsRepeated = false;
                        int minimumMinor = samenames.Select(u => u.Item4).Min();
                        bool minimalMinorIsRepeated = false;
                        // Holds the same value as minimumMajor and is not read afterwards.
                        var minimumMajorVersionidus = samenames.Select(u => u.Item3).Min();
                        foreach (var el2 in samenames)
                        {
                            if (el2.Item3 != minimumMajor)
                            {
                                minimalMajorIsRepeated = true;
                            }
                            if (el2.Item4 != minimumMinor)
                            {
                                minimalMinorIsRepeated = true;
                            }
                        }
                        // The lookup runs over the group with the shared name only. The entry
                        // with the fewest differing area properties wins, then the fewest other
                        // differences.
                        if (minimalMajorIsRepeated)
                        {
                            // Example: Item3 values 2, 0, 0 set the flag, and the first entry with
                            // 0 wins. Values 1, 1 leave the flag false, so the choice falls to
                            // Item4.
                            IDToBeUpdated = samenames.Where(u => u.Item3 == minimumMajor).Select(u => u.Item2).FirstOrDefault();
                        }
                        else if (minimalMinorIsRepeated)
                        {
                            IDToBeUpdated = samenames.Where(u => u.Item4 == minimumMinor).Select(u => u.Item2).FirstOrDefault();
                        }
                        else
                        {
                            // With identical versions the first decision in the list wins, taken
                            // from the group with the shared name.
                            IDToBeUpdated = samenames.FirstOrDefault().Item2;
                        }
                    }
                }
                // Maps the chosen id back to its file name. If the id is empty or not found, this
                // stays null and no candidate matches the file-name test below.
                string filenameToUpdateSTR = updateDecisions.Where(u => u.Item2 == IDToBeUpdated).Select(u => u.Item1).FirstOrDefault();
                foreach (var cc in finding.ChangeCandidates)
                {
                    // Covers candidates that were given the chosen file name but carry another id.
                    // The "File" row is excluded because it owns the name.
                    if (cc.FileName.value.ToString() == filenameToUpdateSTR && cc.ID.value.ToString() != IDToBeUpdated && cc.Type != "File")
                    {
                        // Puts back the candidate's own file name: the FileName_VL entry whose
                        // index equals the candidate's index.
                        foreach (ValueListItem item in finding.ValueLists.FileName_VL.ValueListItems)
                        {
                            VLEntry el = (VLEntry)item.DataValue;
                            if (el.index == cc.Index)
                            {
                                cc.FileName = el;
                                break;
                            }
                        }

                        cc.SetAction(0, -99);
                        cc.Confidence = 2;
                        // If the candidate's own name is still the contested one, action 1 is set
                        // in place of the 0 set just above, and the reason is logged.
                        if (cc.FileName.value.ToString() == filenameToUpdateSTR)
                        {
                            cc.SetAction(1, -99);
                            cc.Confidence = 2;
                            cc.DetailLog.Add($"Was supposed to be updated to new filename but entry with {IDToBeUpdated} was prefered.(cannot have two entries with the same filename).");
                        }
                    }
                    else if (cc.Action == 2 && cc.ID.value.ToString() != IDToBeUpdated)
                    {
                        cc.SetAction(0, -99);
                        cc.Confidence = 2;
                        cc.DetailLog.Add($"Was supposed to be updated to new filename but entry with {IDToBeUpdated} was prefered (cannot have two entries with the same filename).");
                    }
                    // The chosen entry keeps action 2, but a confidence above 3 is lowered to 2 so
                    // the choice is flagged for review.
                    if (cc.Action == 2 && cc.ID.value.ToString() == IDToBeUpdated && cc.Confidence > 3)
                    {
                        cc.Confidence = 2;
                    }
                }
            }
            else
            {
                //We need to decouple filenames
                if (updateDecisions.Any(u => u.Item5))
                {
                    // Only the file name of the first decision that changed it is decoupled, and
                    // the match ignores case.
                    var tup = updateDecisions.FirstOrDefault(u => u.Item5);

                    foreach (var cc in finding.ChangeCandidates)
                    {

                        // The "File" candidate is skipped; only database rows are checked against
                        // the name.
                        if (cc.Type != "File")
                        {
                            foreach (ValueListItem item in finding.ValueLists.FileName_VL.ValueListItems)
                            {
                                VLEntry el = (VLEntry)item.DataValue;
                                if (el.index == cc.Index)
                                {
                                    // Only the value-list entry with the candidate's own index is
                                    // looked at; if its name differs, the inner loop ends and the
                                    // candidate stays unchanged.
                                    if (el.value.ToString().ToLower() != tup.Item1.ToLower())
                                    {
                                        break;
                                    }
                                    cc.SetAction(2, -99);
                                    bool newFileNameFound = false;

                                    // Reuses the first entry in the list whose name is "-" or
                                    // empty. Its index may belong to another candidate.
                                    foreach (ValueListItem item2 in finding.ValueLists.FileName_VL.ValueListItems)
                                    {
                                        VLEntry el2 = (VLEntry)item2.DataValue;
                                        if (el2.value.ToString() == "-" || string.IsNullOrEmpty(el2.value.ToString()))
                                        {
                                            newFileNameFound = true;
                                            cc.FileName = el2;
                                            break;
                                        }
                                    }
                                    // If no placeholder exists, a new "-" entry with the
                                    // candidate's index is made; it is assigned to the candidate
                                    // but not added to FileName_VL.
                                    if (!newFileNameFound)
                                    {
                                        VLEntry entry = new VLEntry();
                                        entry.index = cc.Index;
                                        entry.value = "-";
                                        entry.recommended = true;
                                        cc.FileName = entry;
                                    }
                                    cc.Confidence = 2;
                                    cc.DetailLog.Add("Decouple : This entry has a file associated which is supposed to be assigned to another dbentry.(cannot have two entries with the same filename).");
                                    // The decoupled entry counts as involved, so the check below
                                    // does not report it as a conflict.
                                    involvedIds.Add(cc.ID.value.ToString());
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            //check whether any Changecanidates have not been intended to be updated/inserted but have an above threshold file difference
            if (updateDecisions.Any(u => u.Item5))
            {


                // Guarded by the Any above, so a match exists; the null check only catches a
                // decision whose file name is itself null.
                string filenameToUpdateEnd = updateDecisions.FirstOrDefault(u => u.Item5).Item1;
                if (filenameToUpdateEnd != null)
                {
                    filenameToUpdateEnd = filenameToUpdateEnd.ToLower();

                    // Names are compared in lower case on both sides, so a stored FileName with
                    // capital letters still matches.
                    var notmatchingcandidates = AllLocationsInCurrentDb.Where(l => l.FileName?.ToLower() == filenameToUpdateEnd).Where(l => !involvedIds.Any(id => id == l.ID.ToString())).ToList();

                    if (notmatchingcandidates.Count() > 0)
                    {
                        string idsNotToBeMatched = string.Empty;
                        foreach (var entry in notmatchingcandidates)
                        {
                            idsNotToBeMatched = idsNotToBeMatched + $"[{entry.ID.ToString()}] ";
                        }
                        // One such conflict sets every candidate with action 2 in this finding
                        // back to 0 with confidence 0, not just the one using that name.
                        foreach (var cc in finding.ChangeCandidates)
                        {
                            if (cc.Action == 2)
                            {
                                cc.SetAction(0, -99);
                                cc.Confidence = 0;
                                cc.DetailLog.Add($"This entry was supposed to be updated, but the filename it should be assigned to was used on one or more other locations. Db-IDs : {idsNotToBeMatched}");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 when no check is left with a non-zero action, the shared action when all
        /// non-zero actions agree, or -1 when they differ. Each check's suggestedAction and
        /// confidence are also written in place.
        /// </summary>
        private int SuggestActionsForChecks(List<LocationCheck> checks)

        {
            foreach (var check in checks)
            {
                // Identical checks keep whatever action and confidence they already had.
                if (check.identical == false)
                {
                    //first make differentiation between locations with differing file names
                    if (check.onlyFilenameIsDifferent)
                    {
                        check.suggestedAction = 2;
                        check.suggestedActionConfidence = 9;
                    }
                    else
                    {

                        if (check.differentCoords)
                        {
                            check.suggestedAction = 3;
                            check.suggestedActionConfidence = 5;
                        }
                        else
                        {
                            {
                                // This is not exclusive: the threshold test below runs afterwards
                                // and may overwrite this action 3 with action 2.
                                if (check.differentSource && check.preferBSrc == 0 && check.preferBclimateData != 0)
                                {
                                    {
                                        check.suggestedAction = 3;
                                        check.suggestedActionConfidence = 2;
                                    }
                                }
                                // Example: a check above the threshold whose object A is in the
                                // database, with no major source or id difference, gets action 2
                                // with confidence 4.
                                if (check.AverageDiffPerc > SetUp.SchwellenwertAbweichungKlimadatenStacked)
                                {
                                    //decide wether to update or not

                                    if (check.ObjAGuidIsActuallyInDb && !check.differentSourceMajor && !check.differentID)
                                    {
                                        check.suggestedAction = 2;
                                        check.suggestedActionConfidence = 4;
                                        //update
                                    }
                                    else
                                    {
                                        // Outside that case, a combined Gm and Tm difference above
                                        // 1.0 gives action 3 with confidence 2.
                                        if (check.GmDiffPerc + check.TmDiffPerc > 1.0)
                                        {
                                            check.suggestedAction = 3;
                                            check.suggestedActionConfidence = 2;
                                            //no update
                                        }
                                        else
                                        {
                                            // Otherwise action 2 is chosen only if file B neither
                                            // exists nor is referenced by the database; either way
                                            // the confidence is 0.
                                            if (!check.FileBExists && !check.FileBHasDbReference)
                                            {
                                                check.suggestedAction = 2;
                                                check.suggestedActionConfidence = 0;
                                                //update
                                            }
                                            else
                                            {
                                                check.suggestedAction = 3;
                                                check.suggestedActionConfidence = 0;
                                                //no update
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Below the threshold, action 2 needs at least one prefer-B
                                    // flag; without one, any earlier value stays, including action
                                    // 3 from the source test.
                                    if (check.preferBSrc != 0 || check.preferBquantity != 0 || check.preferBclimateData != 0 || check.preferBmeteonorm != 0)
                                    {
                                        check.suggestedAction = 2;
                                        check.suggestedActionConfidence = 4;
                                        //update
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Action 3 survives only when every check agrees. Example: actions 2, 3, 3 become 2,
            // 0, 0, and the 3s get confidence 4.
            if (checks.Any(c => c.suggestedAction == 3))
            {
                if (!checks.All(c => c.suggestedAction == 3))
                {
                    foreach (var check in checks.Where(c => c.suggestedAction == 3))
                    {
                        check.suggestedAction = 0;
                        check.suggestedActionConfidence = 4;
                    }
                }
            }

            var acceptableEntries = checks.Where(c => c.suggestedAction != 0);
            if (acceptableEntries == null)
            {
                return 0;
            }
            else
            {
                if (acceptableEntries.Count() == 0)
                {
                    return 0;
                }
                // Max equal to Min means all remaining non-zero actions are the same.
                if (acceptableEntries.Select(c => c.suggestedAction).Max() == acceptableEntries.Select(c => c.suggestedAction).Min())
                {
                    return acceptableEntries.Select(c => c.suggestedAction).Min();
                }
                else
                {
                    return -1;
                }
            }
        }
        /// <summary>
        /// Returns the position of the first list item whose value equals the item, or -1 if the
        /// item is null or nothing matches. The position counts all items in the list, so it can
        /// differ from a VLEntry's own index field.
        /// </summary>
        private int GetIndexOfValueListItem(object item, TypeCode propType, ValueList valuelist)
        {
            if (item == null)
            {
                return -1;
            }
            int index = 0;

            // For Object, a VLEntry is unwrapped to its value. If the cast fails, the exception is
            // swallowed and the item is compared as it is.
            if (propType == TypeCode.Object)
            {
                try
                {
                    item = ((VLEntry)item).value;
                }
                catch (Exception)
                {

                }
            }
            foreach (ValueListItem listItem in valuelist.ValueListItems)
            {
                VLEntry entry = (VLEntry)listItem.DataValue;
                // The unboxing casts need both values to be boxed as exactly the type named by
                // propType; any other boxed type throws InvalidCastException.
                if (propType == TypeCode.Double)
                {
                    if ((double)item == (double)entry.value)
                    {
                        return index;
                    }
                }
                if (propType == TypeCode.String)
                {
                    if (item.ToString() == entry.value.ToString())
                    {
                        return index;
                    }
                }
                if (propType == TypeCode.Int32)
                {
                    if ((int)item == (int)entry.value)
                    {
                        return index;
                    }
                }

                if (propType == TypeCode.Boolean)
                {
                    if ((bool)item == (bool)entry.value)
                    {
                        return index;
                    }
                }
                if (propType == TypeCode.Decimal)
                {
                    if ((decimal)item == (decimal)entry.value)
                    {
                        return index;
                    }
                }
                // Object compares by string form, the same as String.
                if (propType == TypeCode.Object)
                {
                    if (item.ToString() == entry.value.ToString())
                    {
                        return index;
                    }
                }
                index++;
            }
            return -1;
        }
        /// <summary>
        /// Does nothing if the entry, its value or the list is null. Otherwise the entry is the
        /// item's data value and the display text is built from it.
        /// </summary>
        private void AddToValueList(VLEntry entry, ValueList valueList, bool noIndex = false)
        {
            if (entry == null)
            {
                return;
            }
            if (entry.value == null)
            {
                return;
            }

            if (valueList == null)
            {
                return;
            }
            if (noIndex)
            {
                valueList.ValueListItems.Add(entry, entry.value.ToString());
            }
            else
            {
                // With indices on, the text is "value [index][-]". Index -1 is replaced by the
                // list's item count. Example: value 450 and index -1 in a list of 3 items gives
                // "450 [3][-]".
                if (entry.index == -1)
                {
                    valueList.ValueListItems.Add(entry, $"{entry.value} [{valueList.ValueListItems.Count}][-]");
                }
                else
                {
                    valueList.ValueListItems.Add(entry, $"{entry.value} [{entry.index}][-]");
                }
            }
        }
        /// <summary>
        /// Replaces every list with an empty one, so items from a previous run on this finding are
        /// dropped; CreateChangelist calls this before filling the lists.
        /// </summary>
        private void InitiateValueLists(FindingEntry finding)
        {
            if (finding.ValueLists == null)
            {
                finding.ValueLists = new DuplicateLocationValueLists();
            }
            finding.ValueLists.Alt_VL = new ValueList();
            finding.ValueLists.Country_VL = new ValueList();
            finding.ValueLists.Fm_VL = new ValueList();
            finding.ValueLists.Gm_VL = new ValueList();
            finding.ValueLists.Name_VL = new ValueList();
            finding.ValueLists.P10_VL = new ValueList();
            finding.ValueLists.P90_VL = new ValueList();
            finding.ValueLists.State_VL = new ValueList();
            finding.ValueLists.Tm_VL = new ValueList();
            finding.ValueLists.DSource_VL = new ValueList();
            finding.ValueLists.FileName_VL = new ValueList();
            finding.ValueLists.GEnd_VL = new ValueList();
            finding.ValueLists.GStart_VL = new ValueList();
            finding.ValueLists.ID_VL = new ValueList();
            finding.ValueLists.PCode_VL = new ValueList();
            finding.ValueLists.TEnd_VL = new ValueList();
            finding.ValueLists.TStart_VL = new ValueList();
            finding.ValueLists.TZone_VL = new ValueList();
            finding.ValueLists.WmoId_VL = new ValueList();
            finding.ValueLists.UncertaintyOfInterpolation_VL = new ValueList();
            finding.ValueLists.GNearestStationEnd_VL = new ValueList();
            finding.ValueLists.GNearestStationStart_VL = new ValueList();
            finding.ValueLists.ShareOfSatelliteData_VL = new ValueList();
            finding.ValueLists.YearToYearVariability_VL = new ValueList();
        }

        /// <summary>
        /// Returns the import level with its log; 6 can drop to 1 for an outdated meteonorm source.
        /// </summary>
        private (int, List<string>) DoubleCheckImport(Location loc)
        {
            List<string> importLevelDetailLog = new List<string>();
            int importLevel = 0;
            /// 0: will not be imported
            /// 1: a review of this import is highly recommended
            /// 2: should be well suited to be imported
            /// 6 : import by correction mechanisms 

            var MetadataResult = CheckForValidMetadata(loc);

            // The third metadata value picks the level: below 0 gives 0, 0 to 2 gives 2, and 3 or
            // more gives 6. The metadata messages are logged in each case.
            if (MetadataResult.Item3 < 0)
            {
                importLevelDetailLog.AddRange(MetadataResult.Item2);
                importLevel = 0;
            }
            else
            {

                if (MetadataResult.Item3 < 3)
                {
                    importLevelDetailLog.AddRange(MetadataResult.Item2);
                    importLevel = 2;

                }
                else
                {
                    importLevelDetailLog.AddRange(MetadataResult.Item2);
                    importLevel = 6;
                }
            }

            // Only level 6 can be lowered here. The source test ignores case, so "MeteoNorm"
            // counts too.
            if (importLevel > 2)
            {
                if (loc.DSource.ToLower().Contains("meteonorm"))
                {
                    if (GetMeteoNormVersion(loc).Item2 == false)
                    {
                        importLevel = 1;
                        importLevelDetailLog.Add($"Outdated meteonorm version");
                    }
                }
            }
            return (importLevel, importLevelDetailLog);
        }
        /// <summary>
        /// Returns null for null or empty checks, or when the first check's object A cannot be
        /// copied. Otherwise the list holds the file candidate first, then one candidate per object
        /// B that copies.
        /// </summary>
        private List<DuplicateLocation> CreateChangelist(List<LocationCheck> checks, FindingEntry finding)
        {
            if (checks == null)
            {
                return null;
            }
            if (checks.Count <= 0)
            {
                return null;
            }
            List<DuplicateLocation> changelist = new List<DuplicateLocation>();

            // The origin comes from the first check only; its DetailLog takes only that check's
            // differences, and its action comes from that check's suggestion.
            var origin = checks.FirstOrDefault().ObjA.CopyToDup();
            if (origin.Item2)
            {
                origin.Item1.DetailLog.AddRange(checks.FirstOrDefault().differences.Select(d => d.Item1));
                origin.Item1.Type = "File";
                origin.Item1.HasWbvFile = true;
                origin.Item1.IsReference = true;
                origin.Item1.SetIndex(0);
                origin.Item1.SetAction(checks.FirstOrDefault().suggestedAction, checks.FirstOrDefault().suggestedActionConfidence);
                //NEUER IMPORT DOPPEL CHECK
                if (origin.Item1.Action == 3)
                {
                    // For an origin with action 3, the confidence is replaced by the import level
                    // from DoubleCheckImport.
                    var importResult = DoubleCheckImport(origin.Item1.CopyToLocation().Item1);

                    origin.Item1.Confidence = importResult.Item1;
                    origin.Item1.DetailLog.AddRange(importResult.Item2);
                }


                changelist.Add(origin.Item1);
                // Database candidates are numbered from 1 in list order; a check whose object B
                // fails to copy gets no number, so the numbers stay consecutive.
                int idDbEntries = 1;
                foreach (var check in checks)
                {
                    var candidate2Converison = check.ObjB.CopyToDup();
                    if (candidate2Converison.Item2)
                    {

                        candidate2Converison.Item1.Type = "Db-Entry";
                        candidate2Converison.Item1.IsInDatabase = true;
                        candidate2Converison.Item1.DetailLog.AddRange(check.differences.Select(d => d.Item1));
                        candidate2Converison.Item1.SetIndex(idDbEntries);
                        // A database entry whose check suggests action 3 is set to action 0 with 2
                        // as the second argument.
                        if (check.suggestedAction == 3)
                        {
                            candidate2Converison.Item1.SetAction(0, 2);
                        }
                        else
                        {
                            candidate2Converison.Item1.SetAction(check.suggestedAction, check.suggestedActionConfidence);
                        }

                        idDbEntries++;
                        changelist.Add(candidate2Converison.Item1);
                    }
                }
                InitiateValueLists(finding);
                int k = 0;
                foreach (var entry in changelist)
                {
                    try
                    {
                        //++VALUE LISTS
                        var properties = typeof(DuplicateLocation).GetProperties();
                        var valueListProperties = typeof(DuplicateLocationValueLists).GetProperties();
                        foreach (var prop in properties)
                        {
                            foreach (var vlProp in valueListProperties)
                            {
                                if (vlProp.Name == prop.Name + "_VL")
                                {
                                    VLEntry entryValueList = (VLEntry)prop.GetValue(entry);
                                    // Before adding, the entry is stamped with the candidate's
                                    // index and the property's type code, so its display text is
                                    // "value [index][-]".
                                    entryValueList.index = entry.Index;
                                    entryValueList.valueTypeCode = Type.GetTypeCode(prop.PropertyType);
                                    ValueList vlist = (ValueList)vlProp.GetValue(finding.ValueLists);
                                    // A null value becomes an empty string, so AddToValueList does
                                    // not skip it.
                                    if (entryValueList.value == null)
                                    {
                                        entryValueList.value = string.Empty;
                                    }
                                    if (entryValueList != null)
                                    {
                                        AddToValueList(entryValueList, vlist);
                                    }
                                }
                            }
                        }
                        k++;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                return null;
            }
            return changelist;
        }

        /// <summary>
        /// Builds and adds a finding that compares the location with a copy whose source is
        /// "Meteonorm 8.1". The copy is proposed as an update with confidence 9.
        /// </summary>
        private void AddMN82CorrectionFinding(Location loc)
        {
            FindingEntry entry = new FindingEntry();
            entry.Location = loc;
            entry.SetAction(2);
            var locCopy = loc.Copy().Item1;
            locCopy.DSource = "Meteonorm 8.1";
            entry.ShortDescription = "Update";

            List<LocationCheck> checks = new List<LocationCheck>();
            // Only one check is made, so CreateChangelist returns the location at index 0 and at
            // most one database candidate at index 1.
            checks.Add(CheckAndCompareLocations(loc, locCopy, false));

            entry.ChangeCandidates = CreateChangelist(checks, entry);
            // The last candidate is the one built from the check's object B. Its action and
            // confidence are then set directly, replacing those from the suggestion.
            entry.ChangeCandidates.LastOrDefault().SetAction(2, -99);
            entry.ChangeCandidates.LastOrDefault().Confidence = 9;
            entry.ChangeCandidates.LastOrDefault().DetailLog.Add("This location was created with MN8.1 but is declared as MN82 location.");

            // A separate copy of object B with confidence 9 is passed to UpdatePreCheck and then
            // ApplyUpdatesToChangeList, after the change list and value lists exist.
            var level8Candidate = checks.FirstOrDefault().ObjB.CopyToDup().Item1;
            level8Candidate.Confidence = 9;
            UpdatePreCheck(checks, level8Candidate, entry);
            ApplyUpdatesToChangeList(level8Candidate, entry, true);

            AddToFindings(entry);
        }
    }
}
