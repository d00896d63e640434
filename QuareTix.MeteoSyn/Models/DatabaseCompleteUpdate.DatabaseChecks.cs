/*
 * Scans the loaded locations for duplicate groups and for outdated climate data, turning each hit
 * into a FindingEntry passed to AddToFindings. CheckDbForDuplicates groups AllLocationsInCurrentDb
 * by matching name, country and time range, or by identical coordinates. It copies each group
 * member into a DuplicateLocation and scores it against the location that opened the group.
 * CheckForOutdated first flags database locations, then walks AllWbvFilesAsLocation, either
 * enriching a finding already recorded for the same file name or adding a new one. Both report
 * progress between startingperc and maxperc and log per-location exceptions instead of stopping.
 */
using Dapper;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace QuareTix.MeteoSyn.Models
{
    public partial class DatabaseCompleteUpdate
    {
        #region Datenbank pruefen



        /// <summary>
        /// Returns false only when IsCancelled is seen before a location is processed, otherwise
        /// true. Findings already added before cancellation stay in place.
        /// </summary>
        private bool CheckDbForDuplicates(int startingperc, int maxperc)
        {
            int done = 0;
            int all = AllLocationsInCurrentDb.Count;
            foreach (Location loc in AllLocationsInCurrentDb)
            {
                if (IsCancelled)
                {
                    return false;
                }
                // Progress is raised before done is incremented, so the first report covers 0 of
                // all locations.
                RaiseProgress(done, maxperc, startingperc, all, "Processing Locations");
                done++;

                try
                {
                    string nameFormatted = ReplaceUmlaute(loc.Name);
                    // A location matches when its umlaut-normalised name and its country compare
                    // equal ignoring case and GStart and GEnd are equal, or when Lat and Lon are
                    // exactly equal. The current location always matches itself, so the list holds
                    // it too.
                    List<Location> duplicates = AllLocationsInCurrentDb.Where(l => (string.Compare(ReplaceUmlaute(l.Name), nameFormatted, true) == 0 &&
                    string.Compare(l.Country, loc.Country, true) == 0 && loc.GStart == l.GStart && loc.GEnd == l.GEnd) || (l.Lat == loc.Lat && l.Lon == loc.Lon)).ToList();
                    // Count > 1 means at least one other match exists. The Findings check stops a
                    // group from being reported again when its other members come up later in the
                    // loop, because the first member's finding already lists them as candidates.
                    if (duplicates != null && duplicates.Count() > 1 && !Findings.Any(f => f.Location == loc || f.ChangeCandidates.Any(dc => loc.QuickCompare(dc))))
                    {
                        FindingEntry fe = new FindingEntry();
                        fe.Location = loc;
                        List<DuplicateLocation> newChangeCandidates = new List<DuplicateLocation>();
                        bool isReferenceFoundForLocation = false;
                        
                        foreach (Location dupLocation in duplicates)
                        {
                            // CopyToDup yields the copy and a success flag. When the flag is
                            // false, the member is only logged as an error and is not added as a
                            // candidate.
                            var (d, isCopied) = dupLocation.CopyToDup();
                            string foundLink = d.FileName.value as string;
                            if (isCopied)
                            {
                                d.IsInDatabase = true;
                                // Only the first copy that quick-compares with the group's
                                // location and has the same file name becomes the reference. The
                                // flag keeps a second matching copy from also being marked.
                                if (!isReferenceFoundForLocation && fe.Location.QuickCompare(d) && fe.Location.FileName == (string)d.FileName.value)
                                {
                                    d.DetailLog.Add("Is the reference entry.");
                                    d.IsReference = true;
                                    isReferenceFoundForLocation = true;
                                }
                                else
                                {
                                    // Every other member is compared with the group's location.
                                    // Each later branch overwrites the summed confidence with a
                                    // fixed value.
                                    var checkresult = CheckAndCompareLocations(loc, dupLocation, true);
                                    d.Confidence = checkresult.differences.Select(m => m.Item2).Sum();
                                    if (checkresult.identical == true)
                                    {
                                        // A non-empty file path that does not contain "_userfiles"
                                        // in any casing counts as a default file. Identical
                                        // default files end at action 0, matching the log text
                                        // that they should not be deleted. Identical non-default
                                        // files get action 1 with confidence 8.
                                        if (!string.IsNullOrEmpty(foundLink) && !foundLink.ToLower().Contains("_userfiles"))
                                        {
                                            d.DetailLog.Add("Is identical to reference (Ref.ID: " + loc.ID + ").");
                                            d.DetailLog.Add("Is a default-file and should not be deleted : " + foundLink);
                                            d.DetailLog.AddRange(checkresult.differences.Select(m => m.Item1).ToArray());
                                            d.SetAction(0);
                                            d.Confidence = 3;
                                        }
                                        else
                                        {
                                            d.DetailLog.Add("Is identical to reference (Ref.ID: " + loc.ID + ").");
                                            d.DetailLog.AddRange(checkresult.differences.Select(m => m.Item1).ToArray());
                                            d.SetAction(1);
                                            d.Confidence = 8;
                                        }

                                    }
                                    else if ((string)d.DSource.value == fe.Location.DSource)
                                    {
                                        d.DetailLog.Add("There are differences in both entries, but they claim to have the same source");
                                        if (checkresult.differentCoords)
                                        {
                                            d.SetAction(0);
                                            d.Confidence = 0;
                                        }
                                        else if (checkresult.StackedDiffPerc == 0)
                                        {
                                            d.DetailLog.Add("Both entries have only minor differences (Ref.ID: " + loc.ID + ").");
                                            if (!string.IsNullOrEmpty(foundLink) && !foundLink.ToLower().Contains("_userfiles"))
                                            {
                                                d.DetailLog.Add("Is a default-file and should not be deleted : " + foundLink);
                                                d.SetAction(0);
                                                d.Confidence = 2;
                                            }
                                            else
                                            {
                                                d.SetAction(1);
                                                d.Confidence = 4;
                                            }
                                        }
                                        else
                                        {
                                            d.DetailLog.Add("Both entries have major differences (Ref.ID: " + loc.ID + ")");
                                            d.SetAction(1);
                                            d.Confidence = 2;
                                        }
                                        d.DetailLog.AddRange(checkresult.differences.Select(m => m.Item1).ToArray());
                                    }
                                    else
                                    {
                                        // Different sources yield action 1 only when the stacked
                                        // difference is zero and the coordinates agree. For
                                        // example, differing coordinates with no climate
                                        // differences still fall to action 0 with confidence 3.
                                        if (checkresult.StackedDiffPerc == 0 && !checkresult.differentCoords)
                                        {
                                            d.DetailLog.Add("Both entries have different sources but have the same climatedata-information (Ref.ID: " + loc.ID + ")");
                                            d.SetAction(1);
                                            d.Confidence = 1;
                                        }
                                        else
                                        {
                                            d.SetAction(0);
                                            d.DetailLog.AddRange(checkresult.differences.Select(m => m.Item1).ToArray());
                                            d.Confidence = 3;
                                        }

                                    }
                                }
                                // HasWbvFile is set only when the path also exists on disk at
                                // check time.
                                if (!string.IsNullOrEmpty((string)d.FileName.value) && File.Exists((string)d.FileName.value))
                                {
                                    d.HasWbvFile = true;
                                }
                                // In intense mode, members left at action 0 are dropped unless
                                // they are the reference. Otherwise every successfully copied
                                // member is kept.
                                if (DuplicateIntenseCheck)
                                {
                                    if (d.Action != 0 || d.IsReference)
                                    {
                                        newChangeCandidates.Add(d);
                                    }
                                }
                                else
                                {
                                    newChangeCandidates.Add(d);
                                }
                            }
                            else
                            {
                                AddLog($"Could not create possible DuplicateLocation from Location {loc} - {dupLocation}", "CheckDbForDuplicates", "Error");
                            }

                        }
                        // When at most one candidate is marked with action 1, that candidate's
                        // confidence is copied onto the first action-0 candidate. If no action-0
                        // candidate exists, nothing is copied.
                        var fewer = newChangeCandidates.Where(d => d.Action == 1);
                        if (fewer == null || fewer.Count() <= 1)
                        {
                            if (fewer != null && fewer.Count() == 1)
                            {
                                var firstKept = newChangeCandidates.Where(d => d.Action == 0).FirstOrDefault();
                                if (firstKept != null)
                                {
                                    firstKept.Confidence = fewer.FirstOrDefault().Confidence;
                                }
                            }

                        }

                        // The group is reported only when at least one candidate has a non-zero
                        // action. The finding itself gets action 0 and confidence 99. For example,
                        // two candidates at action 1 give the description "2 Duplicate(s)".
                        if (newChangeCandidates.Where(d => d.Action != 0).Count() > 0)
                        {
                            fe.SetAction(0);
                            fe.Confidence = 99;
                            fe.ShortDescription = $"{newChangeCandidates.Where(d => d.Action != 0).Count()} Duplicate(s)";
                            fe.ChangeCandidates = newChangeCandidates;
                            AddToFindings(fe);
                        }


                    }

                }
                catch (Exception exc)
                {
                    // An exception for one location is logged and the loop moves on to the next
                    // location.
                    AddLog("Error while checking for duplicates in db " + exc.Message, "CheckDbForDuplicates", "Error");
                }
            }
            return true;
        }

        /// <summary>
        /// Always returns true. The progress total counts both the database locations and the file
        /// locations, so the shared done counter runs through both loops and ends at the combined
        /// count.
        /// </summary>
        private bool CheckForOutdated(int startingperc, int maxperc)
        {
            int done = 0;
            int all = AllLocationsInCurrentDb.Count + AllWbvFilesAsLocation.Count();
            foreach (Location loc in AllLocationsInCurrentDb)
            {
                RaiseProgress(done, maxperc, startingperc, all, "Processing Locations");
                done++;
                try
                {

                    // A location is flagged when its source contains none of "SAP", "Imported" or
                    // "UNE_EN" (case-sensitive) and GEnd is 1985 or earlier. Any German location
                    // with the range 1981 to 2010 is also flagged, whatever its source. For
                    // example, a range of 1961 to 1990 outside Germany is not flagged, because
                    // GEnd is 1990. A null DSource throws and is logged by the catch below.
                    if ((!loc.DSource.Contains("SAP") && !loc.DSource.Contains("Imported") && !loc.DSource.Contains("UNE_EN") && loc.GEnd <= 1985) || (loc.Country == "DEU" && loc.GStart == 1981 && loc.GEnd == 2010))
                    {

                        FindingEntry fe = new FindingEntry();
                        fe.Location = loc;
                        fe.IsInDatabase = true;
                        if (!string.IsNullOrEmpty(fe.Location.FileName))
                        {
                            fe.HasWbvFile = true;
                        }
                        fe.ShortDescription = "Outdated";
                        // Both years at 1899 are treated as a missing range. Such entries get
                        // action 0 with confidence 0 rather than the action 1 with confidence 3
                        // given to dated entries.
                        if (loc.GStart == 1899 && loc.GEnd == 1899)
                        {
                            fe.DetailLog.Add("Missing time range specifications.");
                            fe.Confidence = 0;
                            fe.SetAction(0);
                        }
                        else
                        {
                            // The DWD message applies only when the source equals "DWD" exactly.
                            // Other flagged entries get a generic message with their years.
                            if (loc.GStart == 1981 && loc.GEnd == 2010 && loc.DSource == "DWD")
                            {
                                fe.DetailLog.Add("Old DWD data. We offer newer data for this location for free.");
                            }
                            else
                            {
                                fe.DetailLog.Add($"Might be outdated. GStart : {loc.GStart} - GEnd : {loc.GEnd}");
                            }
                            fe.Confidence = 3;
                            fe.SetAction(1);
                        }
                        AddToFindings(fe);
                    }

                }
                catch (Exception exc)
                {
                    AddLog("Error while checking for outdated " + exc.Message, "CheckForOutdated", "Error");
                }

            }

            foreach (Location loc in AllWbvFilesAsLocation)
            {
                RaiseProgress(done, maxperc, startingperc, all, "Processing Locations");
                done++;

                try
                {
                    // As in the database pass, "Imported" sources are excluded here.
                    if ((!loc.DSource.Contains("SAP") && !loc.DSource.Contains("Imported") && !loc.DSource.Contains("UNE_EN") && loc.GEnd <= 1985) || (loc.Country == "DEU" && loc.GStart == 1981 && loc.GEnd == 2010))
                    {
                        // File locations are matched to existing findings by file name. The
                        // null-conditional guards findings without a Location, and only the first
                        // match is updated.
                        var fes = Findings.Where(f => f.Location?.FileName == loc.FileName);
                        if (fes != null && fes.Count() > 0)
                        {
                            fes.FirstOrDefault().HasWbvFile = true;
                            // The confidence bump and extra note apply only to a matched finding
                            // with a non-zero action that is not itself an "Outdated" finding.
                            // This keeps a file already reported from the database pass from being
                            // counted twice.
                            if (fes.FirstOrDefault().Action != 0 && fes.FirstOrDefault().ShortDescription != "Outdated")
                            {
                                fes.FirstOrDefault().Confidence += 1;
                                if (loc.GStart == 1899 && loc.GEnd == 1899)
                                {
                                    fes.FirstOrDefault().DetailLog.Add("Missing time range specifications.");
                                }
                                else
                                {
                                    fes.FirstOrDefault().DetailLog.Add("Outdated");
                                }
                            }
                        }
                        else
                        {
                            // No finding refers to this file, so it is reported as a file-only
                            // entry. IsInDatabase is false here, unlike in the database pass, and
                            // the same 1899 and DWD rules apply.
                            FindingEntry fe = new FindingEntry();
                            fe.Location = loc;
                            fe.IsInDatabase = false;
                            if (!string.IsNullOrEmpty(fe.Location.FileName))
                            {
                                fe.HasWbvFile = true;
                            }
                            fe.ShortDescription = "Outdated";
                            if (loc.GStart == 1899 && loc.GEnd == 1899)
                            {
                                fe.DetailLog.Add("Missing time range specifications.");
                                fe.Confidence = 0;
                                fe.SetAction(0);
                            }
                            else
                            {
                                if (loc.GStart == 1981 && loc.GEnd == 2010 && loc.DSource == "DWD")
                                {
                                    fe.DetailLog.Add("Old DWD data. We offer newer data for this location for free.");
                                }
                                else
                                {
                                    fe.DetailLog.Add($"Might be outdated. GStart : {loc.GStart} - GEnd : {loc.GEnd}");
                                }
                                fe.Confidence = 3;
                                fe.SetAction(1);
                            }
                            AddToFindings(fe);
                        }

                    }

                }
                catch (Exception exc)
                {
                    // As in the first loop, a failing file location is logged and skipped.
                    AddLog("Error while checking for outdated " + exc.Message, "CheckForOutdated", "Error");
                }
            }
            return true;
        }
        #endregion
    }
}
