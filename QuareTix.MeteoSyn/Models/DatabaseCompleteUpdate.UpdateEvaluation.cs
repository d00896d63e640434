/*
 * Picks and applies one update for a group of duplicate location records. EvaluateUpdates reduces
 * the pairwise LocationCheck comparisons to a single DuplicateLocation copy assembled from A or B
 * sides, scores it with a confidence value and corrects its timezone offset when a lookup
 * succeeds. UpdatePreCheck switches some change candidates to a plain add when a filename-only
 * match exists. ApplyUpdatesToChangeList takes the EvaluateUpdates result, compares it by
 * reflection with each database candidate of the finding, marks matching value-list entries as
 * recommended and sets each candidate's action. It then passes per-candidate difference counts to
 * DoubleCheckUpdateDecision, so finding.ValueLists and finding.ChangeCandidates must be filled
 * before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Models;
using QuareTix.MeteoSyn.Api.Models.DatabaseRepair;
using QuareTix.MeteoSyn.Api.Models.Timezone;

namespace QuareTix.MeteoSyn.Models
{
    public partial class DatabaseCompleteUpdate
    {
        /// <summary>
        /// Builds the update proposal from the checks whose coordinates are not flagged as
        /// different, and returns null when none remain. Each preference field is summed over the
        /// remaining checks, where a positive sum favours B and a negative sum favours A. The sign
        /// of each sum decides which side supplies which group of values.
        /// </summary>
        DuplicateLocation EvaluateUpdates(List<LocationCheck> checks, bool allowMixedValues = false)
        {
            IEnumerable<LocationCheck> diffCands = checks.Where(c => !c.differentCoords);
            if (diffCands == null)
            {
                return null;
            }

            // With no usable comparison there is nothing to propose, so callers get null and
            // ApplyUpdatesToChangeList returns at once.
            if (diffCands.Count() == 0)
            {
                return null;
            }

            // Count was checked above, so Max always has at least one element here.
            int maxPreferB = diffCands.Select(r => r.preferBOverall).Max();
            DuplicateLocation bestUpdate;

            // Narrows to exactly one check. Example: preferBOverall values 2, 5, 5 keep the two
            // checks with 5; if one of them is filename-only it alone remains, otherwise the first
            // of the two is kept.
            if (!allowMixedValues) //verhindert, dass verschiedene Werte gemischt werden
            {
                diffCands = diffCands.Where(rc => rc.preferBOverall == maxPreferB);
                if (diffCands != null)
                {
                    if (diffCands.Any(r => r.onlyFilenameIsDifferent == true))
                    {
                        diffCands = diffCands.Where(r => r.onlyFilenameIsDifferent == true);
                    }

                    if (diffCands.Count() > 1)
                    {
                        List<LocationCheck> tmp = diffCands.ToList();
                        // Removes everything after index 0, leaving only the first candidate.
                        tmp.RemoveRange(1, tmp.Count() - 1);
                        diffCands = tmp;
                    }
                }
            }

            if (diffCands == null)
            {
                return null;
            }

            if (diffCands.Count() == 0)
            {
                return null;
            }

            // Default base is a copy of the first check's A object; only the first item of the
            // tuple returned by CopyToDup is used.
            bestUpdate = diffCands.FirstOrDefault().ObjA.CopyToDup().Item1;

            // When every remaining check differs only in filename, B's copy is taken with A's
            // filename and the four climate values. Confidence is fixed at 9, and the method
            // returns early, skipping the timezone correction below.
            if (diffCands.All(c => c.onlyFilenameIsDifferent == true))
            {
                bestUpdate = diffCands.FirstOrDefault().ObjB.CopyToDup().Item1;
                bestUpdate.FileName.value = diffCands.FirstOrDefault().ObjA.FileName;
                bestUpdate.Gm.value = diffCands.FirstOrDefault().ObjA.Gm;
                bestUpdate.Tm.value = diffCands.FirstOrDefault().ObjA.Tm;
                bestUpdate.P10.value = diffCands.FirstOrDefault().ObjA.P10;
                bestUpdate.P90.value = diffCands.FirstOrDefault().ObjA.P90;
                bestUpdate.Confidence = 9;
                return bestUpdate;
            }

            int preferBSrc = diffCands.Sum(c => c.preferBSrc);
            int preferQty = diffCands.Sum(c => c.preferBquantity);
            int preferClimateData = diffCands.Sum(c => c.preferBclimateData);
            int preferBmynorm = diffCands.Sum(c => c.preferBmeteonorm);

            // A conflict means at least one sum points to B and at least one other points to A.
            bool hasConflict = (preferBSrc > 0 || preferQty > 0 || preferClimateData > 0 || preferBmynorm > 0) &&
                               (preferBSrc < 0 || preferQty < 0 || preferClimateData < 0 || preferBmynorm < 0);

            //lets evaluate how some confidence how sure are we about the findings in the evaluate stage
            int confidence = Math.Abs(preferBSrc * 3 + preferQty * 3 + preferBmynorm + preferClimateData * 5);
            // The weighted sum is capped at 10. Example: preferBSrc 1, preferQty -1, climateData
            // 1, meteonorm 0 gives |3 - 3 + 0 + 5| = 5; this is a conflict, so the next step
            // lowers it to 4.
            if (confidence > 10)
            {
                confidence = 10;
            }

            //eif are some bad and some good findings reduce the conficence
            if (hasConflict && confidence > 4)
            {
                confidence = 4;
            }

            // Weights can cancel out: preferBSrc 1 and preferQty -1 give 0, and this floor raises
            // it to 2. A nonzero quantity sum alone only guarantees 1.
            if (Math.Abs(preferBSrc) > 0 && confidence < 2)
            {
                confidence = 2;
            }
            if (Math.Abs(preferQty) > 0 && confidence < 1)
            {
                confidence = 1;
            }

            // The base object is chosen by quantity first; the source blocks below run afterwards,
            // so a nonzero source sum overrides the quantity choice.
            if (preferQty > 0)
            {
                bestUpdate = diffCands.Where(c => c.preferBquantity > 0)
                    .Select(s => s.ObjB)
                    .FirstOrDefault()
                    .CopyToDup()
                    .Item1;
                bool allParamsBetter = diffCands.All(c => c.preferBquantity > 0);
            }

            if (preferQty < 0)
            {
                //update with A
                bestUpdate = diffCands.Where(c => c.preferBquantity < 0)
                    .Select(s => s.ObjA)
                    .FirstOrDefault()
                    .CopyToDup()
                    .Item1;
                bool allParamsBetter = diffCands.All(c => c.preferBquantity < 0);
            }

            // Takes B from the first check that individually prefers B's source.
            if (preferBSrc > 0)
            {
                bestUpdate = diffCands.Where(c => c.preferBSrc > 0)
                    .Select(s => s.ObjB)
                    .FirstOrDefault()
                    .CopyToDup()
                    .Item1;
            }

            if (preferBSrc < 0)
            {
                bestUpdate = diffCands.Where(c => c.preferBSrc < 0)
                    .Select(s => s.ObjA)
                    .FirstOrDefault()
                    .CopyToDup()
                    .Item1;
            }

            // Climate values are overlaid on the chosen base only when the source sums to zero, so
            // a source decision keeps its own climate values.
            if (preferClimateData > 0 && preferBSrc == 0)
            {
                Location loc = diffCands.Where(c => c.preferBclimateData > 0)
                    .Select(s => s.ObjB)
                    .FirstOrDefault();
                // The null guard covers a nonzero total with no single check of that sign, e.g.
                // values 2 and -1 summing to 1 still find the check with 2; the guard stops an
                // empty match from throwing.
                if (loc != null)
                {
                    bestUpdate.Gm.value = loc.Gm;
                    bestUpdate.Tm.value = loc.Tm;
                    bestUpdate.P10.value = loc.P10;
                    bestUpdate.P90.value = loc.P90;
                }
            }

            if (preferClimateData < 0 && preferBSrc == 0)
            {
                Location loc = diffCands.Where(c => c.preferBclimateData < 0)
                    .Select(s => s.ObjA)
                    .FirstOrDefault();
                if (loc != null)
                {
                    bestUpdate.Gm.value = loc.Gm;
                    bestUpdate.Tm.value = loc.Tm;
                    bestUpdate.P10.value = loc.P10;
                    bestUpdate.P90.value = loc.P90;
                }
            }

            //Übernehme alle relevanten Meteonorm-Infwmationen
            if (preferBmynorm > 0)
            {
                // The meteonorm group is copied regardless of the source decision, replacing the
                // five uncertainty-related values on the base.
                Location loc = diffCands.Where(c => c.preferBmeteonorm > 0)
                    .Select(s => s.ObjB)
                    .FirstOrDefault();
                if (loc != null)
                {
                    bestUpdate.UncertaintyOfInterpolation.value = loc.UncertaintyOfInterpolation;
                    bestUpdate.ShareOfSatelliteData.value = loc.ShareOfSatelliteData;
                    bestUpdate.GNearestStationEnd.value = loc.GNearestStationEnd;
                    bestUpdate.GNearestStationStart.value = loc.GNearestStationStart;
                    bestUpdate.YearToYearVariability.value = loc.YearToYearVariability;
                }
            }

            if (preferBmynorm < 0)
            {
                Location loc = diffCands.Where(c => c.preferBmeteonorm < 0)
                    .Select(s => s.ObjA)
                    .FirstOrDefault();
                if (loc != null)
                {
                    bestUpdate.UncertaintyOfInterpolation.value = loc.UncertaintyOfInterpolation;
                    bestUpdate.ShareOfSatelliteData.value = loc.ShareOfSatelliteData;
                    bestUpdate.GNearestStationEnd.value = loc.GNearestStationEnd;
                    bestUpdate.GNearestStationStart.value = loc.GNearestStationStart;
                    bestUpdate.YearToYearVariability.value = loc.YearToYearVariability;
                }
            }


            // Looks up the standard offset for the proposal's coordinates; nothing changes when no
            // zone is found.
            TimezoneWrapper timezoneWrapper = new TimezoneWrapper();

            bool hasZone = timezoneWrapper.TryGetStandardOffset(bestUpdate.Lat, bestUpdate.Lon, out double calcOffset);

            // On a mismatch the old and new offsets are written to DetailLog before TZone is
            // overwritten, so the log keeps the previous value.
            if ((double)bestUpdate.TZone.value != calcOffset && hasZone)
            {
                bestUpdate.DetailLog.Add(string.Format(
                    @"Determined timezone-Offset for {0} is {1}. Should be updated from {2} to {3}. See : https://www.timeanddate.com/time/zone/@{4},{5}",
                    bestUpdate.Name, calcOffset, bestUpdate.TZone, calcOffset,
                    bestUpdate.Lat.ToString().Replace(",", "."), bestUpdate.Lon.ToString().Replace(",", ".")));
                bestUpdate.TZone.value = calcOffset;
            }

            // Set last so it replaces any Confidence carried over by CopyToDup.
            bestUpdate.Confidence = confidence;


            return bestUpdate;
        }

        /// <summary>
        /// Prüft in der UpdateCmpliete Funktion, ob auswählbare Kombinationen von Updates durchgeführt werden können. According to the results of PreCheck, these combinations in a dropdown menu will be available to the user can actually work
        /// </summary>
        void UpdatePreCheck(List<LocationCheck> checks, DuplicateLocation referenceLocation, FindingEntry finding)
        {
            // Runs only when at least one check is a filename-only match. Each other check whose
            // quantity favours A then gets its B object's change candidate, matched by the string
            // form of the ID, set to add with no secondary action, and the check records the same
            // action.
            if (checks.Any(c => c.onlyFilenameIsDifferent == true))
            {
                foreach (LocationCheck lc in checks.Where(c => c.preferBquantity < 0))
                {
                    if (!lc.onlyFilenameIsDifferent)
                    {
                        finding.ChangeCandidates.Where(cc => cc.ID.value.ToString() == lc.ObjB.ID.ToString())
                            .FirstOrDefault()
                            .SetAction((int) Actions.add, (int) Actions.none);
                        lc.suggestedAction = (int) Actions.add;
                    }
                }
            }
        }

        /// <summary>
        /// Übernimmt Änderungsvorschläge für die Komplettauswertung in die Änderungsliste
        /// </summary>
        /// <param name="objToUpdate">Der Update Vorschlag</param>
        /// <param name="finding">Der Fund Eintrag</param>
        private void ApplyUpdatesToChangeList(DuplicateLocation objToUpdate, FindingEntry finding, bool ignoreChangeTest = false)
        {
            // A null proposal, as returned by EvaluateUpdates when nothing qualifies, leaves the
            // finding untouched.
            if (objToUpdate == null)
            {
                return; //no update required
            }

            // Without value lists no recommendation can be marked, so the method also skips
            // DoubleCheckUpdateDecision.
            if (finding.ValueLists == null)
            {
                return;
            }

            // One entry per candidate that stays remove_and_add: filename, ID, count of area
            // differences, count of other differences, and whether the filename differed.
            List<(string, string, int, int, bool)> doubleCheckAreaDifferences = new List<(string, string, int, int, bool)>(); 
            
            // Differences in these properties count as area differences; all others count as other
            // differences.
            string[] areaPropertyNames = new string[] {  "Gm", "Tm", "P10", "P90", "Lat", "Lon", "FileName" };

            foreach (DuplicateLocation cc in finding.ChangeCandidates)
            {
                //in die INdex-0 darf niemals hochgestuft werden, das ist die Referenzdatenbank des Updates
                if (cc.Index == 0 && cc.Action == (int)Actions.remove_and_add)
                {
                    // The reference entry at index 0 is never replaced, so its remove_and_add is
                    // turned back into add.
                    cc.SetAction((int)Actions.add, (int)Actions.none);
                }

                //only applies to database entries, not to items the will be added
                if (cc.Action == (int)Actions.remove_and_add && cc.IsInDatabase && cc.Index != 0)
                {
                    // Only candidates already stored in the database and marked for replacement
                    // reach here. Counters are per candidate.
                    int areaDiffs = 0;
                    int otherDiffs = 0;
                    bool hasFilenameDiff = false;

                    // Every public property of DuplicateLocation is compared. The value list for a
                    // property is found by name, e.g. Gm matches Gm_VL.
                    var candidateProperties = typeof(DuplicateLocation).GetProperties();

                    //type of values assocciated with ellements
                    PropertyInfo[] objToUpdateValueListProperties =
                        typeof(DuplicateLocationValueLists).GetProperties();
                    // Stays true until at least one differing value is found in its value list and
                    // applied to this candidate.
                    bool nowDiffs = true;
                    object candidateValue;
                    object updatedValue;
                    TypeCode candidateValueTypeCode;
                    foreach (PropertyInfo matchProp in candidateProperties) //Evaluate single properties in objects
                    {
                        // Bookkeeping properties are excluded so that action, index, ID and
                        // similar fields never count as differences.
                        if (matchProp.Name != "Action" &&
                            matchProp.Name != "Confidence" &&
                            matchProp.Name != "DSource" &&
                            matchProp.Name != "Index" &&
                            matchProp.Name != "Type" &&
                            matchProp.Name != "ID" &&
                            matchProp.Name != "IsInDatabase" &&
                            matchProp.Name != "IsReference" &&
                            matchProp.Name != "HasWbvFile")
                        {
                            try
                            {
                                // VLEntry-wrapped properties are compared by their inner value,
                                // using the type code stored in the update's entry.
                                if (matchProp.PropertyType.FullName.Contains("VLEntry"))
                                {
                                    candidateValue = ((VLEntry)matchProp.GetValue(cc)).value;
                                    VLEntry updatedPropValue = (VLEntry)matchProp.GetValue(objToUpdate);
                                    updatedValue = updatedPropValue.value;
                                    candidateValueTypeCode = updatedPropValue.valueTypeCode;
                                }
                                else
                                {
                                    candidateValue = matchProp.GetValue(cc);
                                    updatedValue = matchProp.GetValue(objToUpdate);
                                    candidateValueTypeCode = Type.GetTypeCode(matchProp.PropertyType);
                                }

                                
                                bool areEqual = false;

                                // Both null counts as equal and is skipped; exactly one null
                                // leaves areEqual false, so it counts as a difference.
                                if (candidateValue == null && updatedValue==null)
                                {
                                    continue;
                                }
                                if (candidateValue != null && updatedValue != null)
                                {
                                    // Type codes not listed, such as DateTime, fall to default and
                                    // leave areEqual false, so they are always treated as
                                    // differing.
                                    switch (candidateValueTypeCode)
                                    {
                                        case TypeCode.Double:
                                            areEqual = (double)candidateValue == (double)updatedValue;
                                            break;
                                        case TypeCode.String:
                                            areEqual = candidateValue.ToString() == updatedValue.ToString();
                                            break;
                                        case TypeCode.Int32:
                                            areEqual = (int)candidateValue == (int)updatedValue;
                                            break;
                                        case TypeCode.Boolean:
                                            areEqual = (bool)candidateValue == (bool)updatedValue;
                                            break;
                                        case TypeCode.Decimal:
                                            areEqual = (decimal)candidateValue == (decimal)updatedValue;
                                            break;
                                        case TypeCode.Object:
                                            areEqual = candidateValue.ToString() == updatedValue.ToString();
                                            break;
                                        default:
                                            break;
                                    }
                                }

                                if (!areEqual) //i.e. there is a not matching property, that can be updated
                                {
                                    foreach (PropertyInfo propoUpd in objToUpdateValueListProperties)
                                    {
                                        // Only a property with a matching _VL list can be updated;
                                        // a difference with no such list changes nothing.
                                        if (matchProp.Name + "_VL" == propoUpd.Name)
                                        {
                                            // A timezone difference copies any proposal log lines
                                            // containing "UTC0" into the finding, otherwise a
                                            // generic note is added.
                                            if (matchProp.Name == "TZone")
                                            {
                                                IEnumerable<string> detailLogs= objToUpdate.DetailLog.Where(log => log.Contains("UTC0"));
                                                if (detailLogs != null && detailLogs.Count() > 0)
                                                {
                                                    finding.DetailLog.AddRange(detailLogs);
                                                }
                                                else
                                                {
                                                    finding.DetailLog.Add("Difference in timezone");
                                                }

                                            }

                                            ValueList valueListToSet = (ValueList)propoUpd.GetValue(finding.ValueLists);

                                            int indexInList = GetIndexOfValueListItem(updatedValue, candidateValueTypeCode, valueListToSet);

                                            // Only when the proposed value exists in the list
                                            // (index 0 or more) is the difference counted and
                                            // applied; otherwise the candidate stays as it was.
                                            if (indexInList >= 0)
                                            {
                                                if (areaPropertyNames.Contains(matchProp.Name))
                                                {
                                                    areaDiffs += 1;
                                                }
                                                else
                                                {
                                                    otherDiffs += 1;
                                                }

                                                if (matchProp.Name == "FileName")
                                                {
                                                    hasFilenameDiff = true;
                                                }

                                                // Marks the list entry as recommended, replaces
                                                // "[-]" with "[recommended]" in its display text,
                                                // writes the entry into the candidate's property,
                                                // and copies the proposal's confidence.
                                                nowDiffs = false;
                                                VLEntry updatedValueListObj =
                                                    (VLEntry)valueListToSet.ValueListItems[indexInList].DataValue;
                                                updatedValueListObj.recommended = true;
                                                valueListToSet.ValueListItems[indexInList].DataValue =
                                                    updatedValueListObj;
                                                valueListToSet.ValueListItems[indexInList].DisplayText =
                                                    valueListToSet.ValueListItems[indexInList].DisplayText
                                                        .Replace("[-]", "[recommended]");
                                                matchProp.SetValue(cc, updatedValueListObj);
                                                cc.SetAction((int) Actions.remove_and_add, (int) Actions.none);
                                                cc.Confidence = objToUpdate.Confidence;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                // A failing comparison is logged and the loop moves on to the next
                                // property, so one bad property does not stop the others.
                                finding.DetailLog.Add(string.Format("Comparison of property {0} failed: {1}",
                                    matchProp.Name, exc.Message));
                            }
                        }
                    }

                    // If nothing was applied, the candidate would be replaced by an identical
                    // entry, so it falls back to add unless ignoreChangeTest keeps the
                    // replacement.
                    if (nowDiffs && !ignoreChangeTest)
                    {
                        cc.SetAction((int) Actions.add, (int) Actions.none);
                    }
                    
                    if (cc.Action == (int) Actions.remove_and_add)
                    {                       
                        
                        // Only candidates still marked for replacement are recorded for the second
                        // decision pass.
                        doubleCheckAreaDifferences.Add((cc.FileName.value.ToString(), cc.ID.value.ToString(), areaDiffs, otherDiffs, hasFilenameDiff));
                    }
                }
            }

            // Called even when the list is empty, after all candidates have been processed.
            DoubleCheckUpdateDecision(doubleCheckAreaDifferences, finding);
        }
    }
}
