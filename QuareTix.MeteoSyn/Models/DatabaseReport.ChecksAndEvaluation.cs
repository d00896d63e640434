/*
 * Scans locations for duplicates and outdated climate data and merges compared pairs into one
 * proposed update. Results are recorded as FindingEntry objects through AddToFindings.
 * CheckDbForDuplicates groups database locations by normalised name, country and period, or by
 * identical coordinates. It compares each group member with the scanned location and attaches a
 * DuplicateLocation per member, each with an action and a confidence. CheckForOutdated flags old
 * entries first from the database and then from the file-derived locations, merging the latter
 * into findings that share a file name. EvaluateUpdates folds a list of LocationCheck results into
 * one DuplicateLocation, and UpdatePreCheck resets candidate actions on a finding.
 */
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Models.DatabaseRepair;
using GeoTimeZone;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuareTix.MeteoSyn.Models
{
    public partial class DatabaseReport
    {
        /// <summary>
        /// Will search the db for possible duplicates within itself
        /// </summary>
        /// <param name="startingperc"></param>
        /// <param name="maxperc"></param>
        /// <returns></returns>
        private bool CheckDbForDuplicates(int startingperc, int maxperc)
        {
            // i counts processed locations and ii is the total; both are passed with startingperc
            // and maxperc to RaiseProgress on every pass.
            int i = 0, ii = AllLocationsInCurrentDb.Count;

            foreach (Location loc in AllLocationsInCurrentDb)
            {
                // Cancellation is checked once per location before any work and returns false, so
                // the caller can tell an aborted scan from a finished one, which returns true.
                if (IsCancelled) return false;
                RaiseProgress(i, maxperc, startingperc, ii, "Processing Locations");
                i++;
                try
                {
                    string nameFormatted = ReplaceUmlaute(loc.Name);
                    // A location matches when its umlaut-normalised name and its country are equal
                    // ignoring case and GStart and GEnd are the same, or when latitude and
                    // longitude are exactly equal. Because loc meets its own condition it is
                    // always in the list, so a count above one means at least one other match.
                    List<Location> possible = AllLocationsInCurrentDb.Where(l =>
                            (string.Compare(ReplaceUmlaute(l.Name), nameFormatted, true) == 0 && string.Compare(l.Country, loc.Country, true) == 0 && loc.GStart == l.GStart && loc.GEnd == l.GEnd) || (l.Lat == loc.Lat && l.Lon == loc.Lon)
                        ).ToList();

                    // The Findings test stops a group from being reported once per member. After
                    // location A creates a finding listing A and B as candidates, B is skipped
                    // when reached later, because it QuickMatches one of those candidates.
                    if (possible != null && possible.Count() > 1 && !Findings.Any(f => f.Location == loc || f.ChangeCandidates.Any(dc => loc.QuickMatch(dc))))
                    {
                        var entry = new FindingEntry { Location = loc };

                        List<DuplicateLocation> changeCandidates = new List<DuplicateLocation>();
                        // Ensures at most one member of the group is marked as the reference, even
                        // if several copies QuickMatch loc and share its file name.
                        bool foundReferenceCache = false;
                        foreach (Location ploc in possible)
                        {

                            // CopyToDup returns the copy plus a success flag; on failure the
                            // member is only logged and is left out of the candidates.
                            var res = ploc.CopyToDup();
                            if (res.Item2)
                            {
                                res.Item1.IsInDatabase = true;
                                // Compare loc with ploc
                                // special case:
                                // The reference entry will match without differences
                                // Here we will mark it as such with an info entry
                                if (!foundReferenceCache && entry.Location.QuickMatch(res.Item1) && entry.Location.FileName == (string)res.Item1.FileName.value)
                                {
                                    res.Item1.DetailLog.Add("Is the reference entry.");
                                    res.Item1.IsReference = true;
                                    foundReferenceCache = true;
                                }
                                else
                                {
                                    // Reached for every member other than the reference. The
                                    // comparison supplies the identical and differentCoords flags,
                                    // StackedDiffPerc and the difference messages with their
                                    // weights.
                                    var compres = CheckAndCompareLocations(loc, ploc, true);
                                    res.Item1.Confidence = compres.differences.Select(m => m.Item2).Sum();

                                    // determine action based on differences. We are much less critical of ClimateData differences than of any other differences
                                    if (compres.identical)
                                    {
                                        // The confidence values set in the branches rank the
                                        // outcomes: identical 8, same source with minor
                                        // differences 4, same source with major differences 2,
                                        // different sources with equal climate data 1, otherwise
                                        // 3, and same source at other coordinates 0.
                                        res.Item1.DetailLog.Add($"Is identical to reference (Ref.ID: {loc.ID}).");
                                        res.Item1.DetailLog.AddRange(compres.differences.Select(m => m.Item1));
                                        res.Item1.SetAction(1 /*DBUpdate*/ , -99);
                                        res.Item1.Confidence = 8;
                                    } // same sources and different stuff. We want this cross-checked
                                    else if ((string)res.Item1.DSource.value == entry.Location.DSource)
                                    {
                                        res.Item1.DetailLog.Add("There are differences in both entries, but they claim to have the same source");
                                        // A claimed common source at different coordinates is not
                                        // proposed as an update: action 0 and confidence 0, with
                                        // the differences still logged below.
                                        if (compres.differentCoords)
                                        {
                                            res.Item1.SetAction(0 /* DoNothing */ , -99);
                                            res.Item1.Confidence = 0;
                                        }
                                        else if (compres.StackedDiffPerc == 0)
                                        {
                                            // A StackedDiffPerc of zero counts as minor
                                            // differences; any other value counts as major, and
                                            // both cases get action 1.
                                            res.Item1.DetailLog.Add($"Both entries have only minor differences (Ref.ID: {loc.ID}).");
                                            res.Item1.SetAction(1 /* DBUpdate */ , -99);
                                            res.Item1.Confidence = 4;
                                        }
                                        else
                                        {
                                            res.Item1.DetailLog.Add($"Both entries have major differences (Ref.ID: {loc.ID})");
                                            res.Item1.SetAction(1 /* DBUpdate */ , -99);
                                            res.Item1.Confidence = 2;
                                        }
                                        res.Item1.DetailLog.AddRange(compres.differences.Select(m => m.Item1));
                                    } // there are differences but this time both claim to have different sources, so we don't bother the user
                                    else if (compres.StackedDiffPerc == 0 && compres.differentCoords == false)
                                    {
                                        // Different sources with matching coordinates and a
                                        // StackedDiffPerc of zero are proposed for update at the
                                        // lowest confidence, and unlike the other branches no
                                        // difference messages are added.
                                        res.Item1.DetailLog.Add($"Both entries have different sources but have the same climatedata-information (Ref.ID: {loc.ID})");
                                        res.Item1.SetAction(1 /* DBUpdate */ , -99);
                                        res.Item1.Confidence = 1;
                                    }
                                    else
                                    {
                                        // Remaining case: different sources with a coordinate or
                                        // stacked-percentage difference. The member gets no action
                                        // but keeps a confidence of 3 and the full difference log,
                                        // so the match is still shown.
                                        res.Item1.SetAction(0 /* Do nothing */ , -99);
                                        res.Item1.DetailLog.AddRange(compres.differences.Select(m => m.Item1));
                                        res.Item1.Confidence = 3;
                                    }
                                }


                                // HasWbvFile needs a non-empty path and a file that exists on disk
                                // at scan time.
                                if (!string.IsNullOrEmpty((string)res.Item1.FileName.value) && System.IO.File.Exists((string)res.Item1.FileName.value))
                                {
                                    res.Item1.HasWbvFile = true;
                                }

                                // With DuplicateIntenseCheck on, members left at action 0 are
                                // dropped unless they are the reference; with it off, every
                                // successfully copied member is kept.
                                if (DuplicateIntenseCheck)
                                {
                                    if (res.Item1.Action != 0 || res.Item1.IsReference)
                                    {
                                        changeCandidates.Add(res.Item1);
                                    }
                                }
                                else
                                {
                                    changeCandidates.Add(res.Item1);
                                }

                            }
                            else
                                AddLog($"Could not create possible DuplicateLocation from Location {loc} - {ploc}", "CheckDbForDuplicates", "Error");
                        }

                        // we might not act on a DuplicateLocation but we want to at least notify the user of a match!
                        var great = changeCandidates.Where(d => d.Action == 1);
                        // When exactly one candidate is proposed for update, the first do-nothing
                        // candidate takes over its confidence. For example, with one candidate at
                        // action 1 and confidence 4 and two at action 0, the first of the two gets
                        // 4 and the second keeps its own value.
                        if (great != null && great.Count() == 1)
                        {
                            changeCandidates.Where(d => d.Action == 0).FirstOrDefault().Confidence = great.FirstOrDefault().Confidence;
                        }

                        // A finding is recorded only when at least one candidate has a nonzero
                        // action. The group entry itself carries action 0 and confidence 99, and
                        // its description counts those candidates.
                        if (changeCandidates.Where(d => d.Action != 0).Count() > 0)
                        {
                            entry.SetAction(0/*NotaDup*/);
                            entry.Confidence = 99;
                            entry.ShortDescription = $"{changeCandidates.Where(d => d.Action != 0).Count()} Duplicate(s)";
                            entry.ChangeCandidates = changeCandidates;
                            AddToFindings(entry);
                        }

                    }
                }
                catch (Exception ex)
                {
                    // An exception for one location is logged and the loop moves on to the next,
                    // so one bad record does not end the scan.
                    AddLog($"Error while checking for duplicates in db " + ex.Message, "CheckDbForDuplicates", "Error");
                }
            }

            return true;
        }

        /// <summary>
        /// Checks for outdated information
        ///  * Climate data more than 35 years old and no data from SAP ior imported
        ///  * DWD old data
        /// </summary>
        /// <param name="startingperc"></param>
        /// <param name="maxperc"></param>
        /// <returns></returns>
        private bool CheckForOutdated(int startingperc, int maxperc)
        {
            // The total covers both lists because the same counter i runs on through the second
            // loop.
            int i = 0, ii = AllLocationsInCurrentDb.Count + AllWbvFilesAsLocation.Count;

            foreach (Location loc in AllLocationsInCurrentDb)
            {
                RaiseProgress(i, maxperc, startingperc, ii, "Processing Locations");
                i++;
                // A location is flagged when its source string contains none of the three markers
                // and its period ends in 1985 or earlier, or when its country is DEU with the
                // 1981–2010 period whatever its source. Example: no marker, GStart 1951, GEnd 1980
                // is flagged; the same with one of the markers is not.
                try
                {
                    // outdated also means missing critical information
                    if (
                        (!loc.DSource.Contains("SAP") && !loc.DSource.Contains("Imported") && !loc.DSource.Contains("UNE_EN") && loc.GEnd <= 1985)
                        || (loc.Country == "DEU" && loc.GStart == 1981 && loc.GEnd == 2010)
                        )
                    {
                        // The new finding is marked as held in the database. Here HasWbvFile only
                        // requires a file name to be set; it does not check that the file exists.
                        var entry = new FindingEntry
                        {
                            Location = loc,
                            IsInDatabase = true
                        };

                        // Setting the comparison flag
                        if (!string.IsNullOrEmpty(entry.Location.FileName))
                        {
                            entry.HasWbvFile = true;
                        }

                        entry.ShortDescription = "Outdated";

                        // GStart and GEnd both equal to 1899 are taken as a missing period. Such
                        // an entry is reported with action 0 and confidence 0 rather than proposed
                        // for update.
                        if (loc.GStart == 1899 && loc.GEnd == 1899)
                        {
                            entry.DetailLog.Add("Missing time range specifications.");
                            entry.Confidence = 0;
                            entry.SetAction(sugAction: 0/* DoNothing */);
                        }
                        else
                        {
                            // The 1981–2010 case gets its own message only when the source is
                            // exactly "DWD"; other flagged entries get the generic message showing
                            // both years.
                            if (loc.GStart == 1981 && loc.GEnd == 2010 && loc.DSource == "DWD")
                            {
                                entry.DetailLog.Add($"Old DWD data. We offer newer data for this location for free.");
                            }
                            else
                            {
                                entry.DetailLog.Add($"Might be outdated. GStart : {loc.GStart} - GEnd : {loc.GEnd}");
                            }
                            // Flagged entries with a usable period get action 1 and confidence 3.
                            entry.Confidence = 3;
                            entry.SetAction(sugAction: 1/* RunIt */);

                        }

                        AddToFindings(entry);
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged per location and the scan continues.
                    AddLog("Error while checking for outdated " + ex.Message, "CheckForOutdated", "Error");
                }
            }

            // now, for all wbv files we should have the same entries as well

            foreach (Location loc in AllWbvFilesAsLocation)
            {
                // The running counter i continues from the database loop, so progress keeps rising
                // toward maxperc.
                RaiseProgress(i, maxperc, startingperc, ii, "Processing Locations");
                i++;
                try
                {
                    // Same criterion as for database entries.
                    if (
                        (!loc.DSource.Contains("SAP") && !loc.DSource.Contains("Imported") && !loc.DSource.Contains("UNE_EN") && loc.GEnd <= 1985)
                        || (loc.Country == "DEU" && loc.GStart == 1981 && loc.GEnd == 2010)
                        )
                    {
                        // existing
                        var existing = Findings.Where(f => f.Location?.FileName == loc.FileName);
                        // A finding with the same file name already covers this location. It only
                        // gets the file flag and possibly a raised confidence, so no second
                        // finding is created.
                        if (existing != null && existing.Count() > 0)
                        {
                            existing.FirstOrDefault().HasWbvFile = true;
                            // Confidence rises by one, and a reason is logged, only when the
                            // existing finding has a nonzero action and was not itself created as
                            // "Outdated". A finding already flagged as outdated is therefore not
                            // counted twice.
                            if (existing.FirstOrDefault().Action != 0)
                            {
                                if (!(existing.FirstOrDefault().ShortDescription == "Outdated"))
                                {
                                    existing.FirstOrDefault().Confidence += 1;

                                    // Special case GStart1899 = 0
                                    if (loc.GStart == 1899 && loc.GEnd == 1899)
                                    {
                                        existing.FirstOrDefault().DetailLog.Add("Missing time range specifications.");
                                    }
                                    else
                                    {
                                        existing.FirstOrDefault().DetailLog.Add("Outdated");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Not existing
                            var entry = new FindingEntry
                            {
                                Location = loc,
                                IsInDatabase = false
                            };

                            // Setting the comparison flag
                            if (!string.IsNullOrEmpty(entry.Location.FileName))
                            {
                                entry.HasWbvFile = true;
                            }

                            //  Reasons for an entry
                            entry.ShortDescription = "Outdated";

                            if (loc.GStart == 1899 && loc.GEnd == 1899)
                            {
                                entry.DetailLog.Add("Missing time range specifications.");
                                entry.Confidence = 0;
                                entry.SetAction(sugAction: 0/* DoNothing */);
                            }
                            else
                            {
                                if (loc.GStart == 1981 && loc.GEnd == 2010 && loc.DSource == "DWD")
                                {
                                    entry.DetailLog.Add($"Old DWD data. We offer newer data for this location for free.");
                                }
                                else
                                {
                                    entry.DetailLog.Add($"Might be outdated. GStart : {loc.GStart} - GEnd : {loc.GEnd}");
                                }
                                entry.Confidence = 3;
                                entry.SetAction(sugAction: 1/* RunIt */);
                            }


                            AddToFindings(entry);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged per file location and the loop continues.
                    AddLog("Error while checking for outdated " + ex.Message, "CheckForOutdated", "Error");
                }

            }
            // Returns true whenever both loops finish.
            return true;
        }

        /// <summary>
        /// Takes a set of checks and evaluates a uniform DuplicateLocation held within potential change candidates
        /// </summary>
        /// <param name="checks"></param>
        /// <param name="zones"></param>
        /// <param name="tzdb"></param>
        /// <param name="allowMixedValues"></param>
        /// <returns></returns>
        DuplicateLocation EvaluateUpdates(List<LocationCheck> checks, List<IANATimezoneInfos.TimeZone> zones, IANATimezoneInfos tzdb, bool allowMixedValues = false)
        {

            // evaluate results
            // Get only the not-centric ones
            var notcentric = checks.Where(c => c.differentCoords == false);
            // Only checks without a coordinate difference are considered; if none remain, the
            // method returns null.
            if (notcentric == null) return null;
            if (notcentric.Count() == 0) return null;
            // maxPreferB is taken before filtering, so the filter keeps the checks tied at the
            // highest preferBOverall. For example, values 2, 2 and -1 leave the two checks with 2.
            var maxPreferB = notcentric.Max(r => r.preferBOverall);
            DuplicateLocation ret = null;
            // Exclude the short ones if we are running for final update
            if (allowMixedValues == false)
            {
                notcentric = notcentric.Where(rc => rc.preferBOverall == maxPreferB);
                if (notcentric != null)
                {
                    // Among those, checks that differ only in file name are preferred whenever any
                    // exist.
                    if (notcentric.Any(r => r.onlyFilenameIsDifferent))
                    {
                        notcentric = notcentric.Where(r => r.onlyFilenameIsDifferent);
                    }

                    // Without mixed values, only the first remaining check is kept, so the sums
                    // below come from a single comparison.
                    if (notcentric.Count() > 1)
                    {
                        List<LocationCheck> updatedlocs = notcentric.ToList();
                        updatedlocs.RemoveRange(1, notcentric.Count() - 1);
                        notcentric = updatedlocs;
                    }
                }
            }

            if (notcentric == null) return null;
            if (notcentric.Count() == 0) return null;
            // The default result is a copy of the first check's ObjA; the steps below may replace
            // it or overlay fields on it.
            ret = notcentric.FirstOrDefault().ObjA.CopyToDup().Item1;
            // If every remaining check differs only in file name, ObjB becomes the base but takes
            // ObjA's file name and its Gm, Tm, P10 and P90 values. It returns at fixed confidence
            // 9 without the timezone step.
            if (notcentric.All(c => c.onlyFilenameIsDifferent == true))
            {
                ret = notcentric.FirstOrDefault().ObjB.CopyToDup().Item1;
                ret.FileName.value = notcentric.FirstOrDefault().ObjA.FileName;
                ret.Gm.value = notcentric.FirstOrDefault().ObjA.Gm;
                ret.Tm.value = notcentric.FirstOrDefault().ObjA.Tm;
                ret.P10.value = notcentric.FirstOrDefault().ObjA.P10;
                ret.P90.value = notcentric.FirstOrDefault().ObjA.P90;
                ret.Confidence = 9;
                return ret;
            }
            // In each check, a positive prefer value favours ObjB and a negative one favours ObjA;
            // the sums net these values across the remaining checks.
            int sumB = notcentric.Select(c => c.preferBSrc).Sum();
            int sumBQ = notcentric.Select(c => c.preferBquantity).Sum();
            int sumBClim = notcentric.Select(c => c.preferBclimateData).Sum();
            int sumBMN = notcentric.Select(c => c.preferBmeteonorm).Sum();

            // hasmixed is true when at least one sum is positive and at least one is negative.
            bool hasmixed = (sumB > 0 || sumBQ > 0 || sumBClim > 0 || sumBMN > 0) && (sumB < 0 || sumBQ < 0 || sumBClim < 0 || sumBMN < 0);

            // Confidence based on these
            int confidence = Math.Abs((sumB * 3) + (sumBQ * 3) + sumBMN + (sumBClim * 5));
            // The weighted sum is capped at 10, and at 4 when preferences are mixed. Example: sumB
            // 1 and sumBClim -1 give |3 - 5| = 2; sumB 2 and sumBClim 1 give 11, which is capped
            // to 10.
            if (confidence > 10) confidence = 10;
            if (hasmixed == true && confidence > 4) confidence = 4;
            // These floors apply after the caps: any source preference gives at least 2 and any
            // quantity preference at least 1, so sumB 1 with sumBClim -1 stays at 2.
            if (Math.Abs(sumB) > 0 && confidence < 2) confidence = 2;
            if (Math.Abs(sumBQ) > 0 && confidence < 1) confidence = 1;

            // preferB
            if (sumBQ > 0) ret = notcentric.Where(c => c.preferBquantity > 0).Select(s => s.ObjB).FirstOrDefault().CopyToDup().Item1;

            // preferA
            if (sumBQ < 0) ret = notcentric.Where(c => c.preferBquantity < 0).Select(s => s.ObjA).FirstOrDefault().CopyToDup().Item1;

            // preferB src based

            if (sumB > 0) ret = notcentric.Where(c => c.preferBSrc > 0).Select(s => s.ObjB).FirstOrDefault().CopyToDup().Item1;

            // preferA src based
            if (sumB < 0) ret = notcentric.Where(c => c.preferBSrc < 0).Select(s => s.ObjA).FirstOrDefault().CopyToDup().Item1;

            // preferB climate data based
            if (sumBClim > 0 && sumB == 0)
            {
                // The base copy above is chosen by quantity first and then replaced by a source
                // preference if there is one. Climate values are overlaid only when the source
                // sums to zero, so a source preference decides the base record and its climate
                // data together.
                var bloc = notcentric.Where(c => c.preferBclimateData > 0).Select(s => s.ObjB).FirstOrDefault();
                if (bloc != null)
                {
                    ret.Gm.value = bloc.Gm;
                    ret.Tm.value = bloc.Tm;
                    ret.P10.value = bloc.P10;
                    ret.P90.value = bloc.P90;
                }

            }

            // preferA climate data based
            if (sumBClim < 0 && sumB == 0)
            {
                // Same overlay from the ObjA of the first check that prefers A on climate data.
                var bloc = notcentric.Where(c => c.preferBclimateData < 0).Select(s => s.ObjA).FirstOrDefault();
                if (bloc != null)
                {
                    ret.Gm.value = bloc.Gm;
                    ret.Tm.value = bloc.Tm;
                    ret.P10.value = bloc.P10;
                    ret.P90.value = bloc.P90;
                }
            }

            //preferB MeteoNorm stuff
            if (sumBMN > 0)
            {
                // The interpolation and station fields (uncertainty, satellite share,
                // nearest-station period and variability) are overlaid from ObjB whatever the
                // source sums are.
                var bloc = notcentric.Where(c => c.preferBmeteonorm > 0).Select(s => s.ObjB).FirstOrDefault();
                if (bloc != null)
                {
                    ret.UncertaintyOfInterpolation.value = bloc.UncertaintyOfInterpolation;
                    ret.ShareOfSatelliteData.value = bloc.ShareOfSatelliteData;
                    ret.GNearestStationEnd.value = bloc.GNearestStationEnd;
                    ret.GNearestStationStart.value = bloc.GNearestStationStart;
                    ret.YearToYearVariability.value = bloc.YearToYearVariability;
                }

            }

            //preferA MeteoNorm Stuff 
            if (sumBMN < 0)
            {
                // Same overlay taken from the ObjA of the first check that prefers A on these
                // fields.
                var bloc = notcentric.Where(c => c.preferBmeteonorm < 0).Select(s => s.ObjA).FirstOrDefault();
                if (bloc != null)
                {
                    ret.UncertaintyOfInterpolation.value = bloc.UncertaintyOfInterpolation;
                    ret.ShareOfSatelliteData.value = bloc.ShareOfSatelliteData;
                    ret.GNearestStationEnd.value = bloc.GNearestStationEnd;
                    ret.GNearestStationStart.value = bloc.GNearestStationStart;
                    ret.YearToYearVariability.value = bloc.YearToYearVariability;
                }

            }

            // check timezone
            var actualTz = GeoTimeZone.TimeZoneLookup.GetTimeZone(ret.Lat, ret.Lon);


            // The timezone id is looked up with GeoTimeZone from the result's coordinates and
            // resolved through tzdb against zones. The returned flag must be true for the value to
            // be used.
            var tz = tzdb.GetTimeZoneInformation(actualTz, zones, ret.CopyToLocation().Item1, true);

            // When the resolved offset is valid and differs from the current TZone, the old and
            // new values are logged and TZone is replaced.
            if ((double)ret.TZone.value != tz.Item1.TZoneAsUsedInLocation && tz.Item2)
            {
                ret.DetailLog.Add($"Determined timezone for {ret.Name} is {actualTz.Result}. Deviation to UTC0 should be updated from {ret.TZone} to {tz.Item1.TZoneAsUsedInLocation}. See : https://www.timeanddate.com/time/zone/@{ret.Lat.ToString().Replace(",", ".")},{ret.Lon.ToString().Replace(",", ".")}");
                ret.TZone.value = tz.Item1.TZoneAsUsedInLocation;
            }

            // The computed confidence is applied last, so it replaces whatever value the copied
            // record carried.
            ret.Confidence = confidence;
            return ret;
        }

        /// <summary>
        /// Checks if a set of Checks contains a onlyFilenameIsDifferent that is actually only the FileName.
        /// Will set the Action fot the DuplicateLocation to 0..
        /// </summary>
        /// <param name="checks"></param>
        /// <param name="referenceLocation"></param>
        private void UpdatePreCheck(List<LocationCheck> checks, DuplicateLocation referenceLocation, FindingEntry finding)
        {

            // Acts only when at least one check differs only in file name.
            if (checks.Any(c => c.onlyFilenameIsDifferent == true))
            {
                // Among checks that prefer A by quantity, each one that is not filename-only has
                // its matching change candidate and its own suggestedAction set to 0.
                var onlyfnd = checks.Where(c => c.preferBquantity < 0);
                foreach (var ofnd in onlyfnd)
                {
                    if (!ofnd.onlyFilenameIsDifferent)
                    {
                        // The candidate is matched by comparing the string form of its ID with
                        // that of ObjB's ID.
                        finding.ChangeCandidates.Where(cc => cc.ID.value.ToString() == ofnd.ObjB.ID.ToString()).FirstOrDefault().SetAction(0 /* Do nothing */, -99);
                        ofnd.suggestedAction = 0;
                    }
                }
            }
        }
    }
}
