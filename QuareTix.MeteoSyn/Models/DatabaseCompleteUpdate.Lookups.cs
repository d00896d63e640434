/*
 * Classifies weather files and database locations during a complete database update, and builds
 * and prunes the shared Findings list. ConvertFilesToLocationAndCheckForBrokenWBVs turns each
 * entry of AllWbvFiles into a Location. Files that fail to convert, or that are flagged by version
 * and age, go into findings instead of AllWbvFilesAsLocation. IsThisFileInDatabase, which searches
 * AllLocationsInCurrentDb and then BrokenDbData, attaches the matching database entry to each such
 * finding. CheckForValidMetadata scores a Location's fields into a bounded degree with reasons,
 * and CheckForDuplicateFindings uses SetAllFindingEntryActionsTo to collapse findings on the same
 * file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using QuareTix.MeteoSyn.Api;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Models
{
    public partial class DatabaseCompleteUpdate
    {
        /// <summary>
        /// Overwrites the action on a finding and on each of its change candidates, skipping any
        /// whose action equals exceptThisAction. The entry itself also keeps an Action of 99, an
        /// exemption its candidates do not get. Example: action 0 and except 2 leave an entry with
        /// Action 2 at 2 and turn a candidate with Action 3 into 0.
        /// </summary>
        private void SetAllFindingEntryActionsTo(FindingEntry entry, int action, int exceptThisAction)
        {
            if (entry.Action != exceptThisAction && entry.Action != 99)
            {
                entry.Action = action;
            }

            // With a null ChangeCandidates the lifted comparison null > 0 is false, so the loop is
            // skipped rather than throwing.
            if (entry.ChangeCandidates?.Count() > 0)
            {
                foreach (var chc in entry.ChangeCandidates)
                {
                    if (chc.Action != exceptThisAction)
                    {
                        chc.Action = action;
                    }
                }
            }
        }

        /// <summary>
        /// Linear search by ID that returns the first match. It returns (false, null) when the list
        /// is null, empty or holds no such ID.
        /// </summary>
        private (bool, Location) IsThisGuidInDatabase(Guid DbId)
        {
            if (AllLocationsInCurrentDb != null)
            {
                if (AllLocationsInCurrentDb?.Count() > 0)
                {
                    Location loc = AllLocationsInCurrentDb.Where(l => l.ID == DbId).FirstOrDefault();
                    if (loc != null)
                    {
                        return (true, loc);
                    }
                }
            }

            return (false, null);
        }

        /// <summary>
        /// The lookup ignores case. BrokenDbData is consulted only when the primary list is
        /// non-empty and has no hit, and it is dereferenced without a null check, so it must be
        /// non-null here.
        /// </summary>
        private (bool hasEntry, Location location) IsThisFileInDatabase(string FileName)
        {
            if (AllLocationsInCurrentDb != null)
            {
                if (AllLocationsInCurrentDb?.Count() > 0)
                {
                    Location loc = AllLocationsInCurrentDb.Where(l => string.Compare(l.FileName, FileName, true) == 0).FirstOrDefault();
                    if (BrokenDbData.Count > 0 && loc == null)
                    {
                        loc = BrokenDbData.Where(l => string.Compare(l.FileName, FileName, true) == 0).FirstOrDefault();
                    }

                    // The lower-cased comparison decides hasEntry, but a found location is
                    // returned even when it reports false, so callers can receive a location
                    // together with hasEntry false.
                    if (loc != null)
                    {
                        if (loc.FileName.ToLower() != FileName.ToLower())
                        {
                            return (false, loc);
                        }
                        else
                        {
                            return (true, loc);
                        }
                    }
                }
            }

            return (false, null);
        }

        private (decimal, bool, bool) GetMeteoNormVersion(Location loc)
        {
            // Builds a number from every digit and dot in DSource, wherever they appear. "abc 8.1"
            // yields 8.1, while "7.3 build 2" yields 7.32. If parsing fails, dversion is 0 and
            // success is false.
            bool success = decimal.TryParse(new string((from x in loc.DSource where char.IsNumber(x) || x == '.' select x).ToArray()), NumberStyles.Float, CultureInfo.InvariantCulture, out decimal dversion);
            // The second tuple item is true only when parsing succeeded, a current version is
            // known, and the parsed value is at least that version. In every other case it is
            // false.
            if (success && Information.gotCurrentMeteonormVersion)
            {
                if (dversion < Information.currentMeteonormVersion)
                {
                    return (dversion, false, success);
                }
                else
                {
                    return (dversion, true, success);
                }
            }

            return (dversion, false, success);
        }

        /// <summary>
        /// Checks if location is already part of our finding-report entries.
        /// The Two parameters are used to check if a location has already been addressed as an action that can be excepttiond.
        /// </summary>
        private bool IsDbIdAlreadyInFindings(string dbid, int LookForAction = -99, int ExceptAction = -99)
        {
            // A null or empty id returns false. Ids are compared against Guid.ToString(), so dbid
            // must use that default lower-case hyphenated form. With both defaults, only findings
            // whose Action is -99 are excluded.
            if (!string.IsNullOrEmpty(dbid))
            {
                if (LookForAction == -99)
                {
                    if (Findings.Any(f => f.Location.ID.ToString() == dbid && f.Action != ExceptAction))
                    {
                        return true;
                    }
                    else
                    if (Findings.Any(f => f.ChangeCandidates.Any(fc => fc.ID.ToString() == dbid && f.Action != ExceptAction)))
                    {
                        return true;
                    }
                }
                else
                {
                    if (Findings.Any(f => f.Location.ID.ToString() == dbid && f.Action == LookForAction && f.Action != ExceptAction))
                    {
                        return true;
                    }
                    else
                    if (Findings.Any(f => f.ChangeCandidates.Any(fc => fc.ID.ToString() == dbid && f.Action == LookForAction && f.Action != ExceptAction)))
                    {
                        return true;
                    }
                }
            }


            return false;
        }

        /// <summary>
        /// Normalises a name by spelling umlauts as two letters and removing hyphens, parentheses,
        /// underscores and spaces. "Zürich (Nord)-1" becomes "ZuerichNord1". A null string throws.
        /// </summary>
        private string ReplaceUmlaute(string s)
        {
            return s.Replace("ä", "ae")
                .Replace("ö", "oe")
                .Replace("ü", "ue")
                .Replace("Ä", "AE")
                .Replace("Ö", "OE")
                .Replace("Ü", "UE")
                .Replace("-", string.Empty)
                .Replace("(", string.Empty)
                .Replace(")", string.Empty)
                .Replace("_", string.Empty)
                .Replace(" ", string.Empty);
        }

        private void CheckForDuplicateFindings(Location loc)
        {
            // Gathers the findings whose main location has exactly this file name, or that have a
            // candidate whose FileName.value, cast to string, equals it. The cast throws if that
            // value is not a string. The query is lazy and is re-run on each enumeration below.
            IEnumerable<FindingEntry> fs = Findings.Where(l => l.Location.FileName == loc.FileName || l.ChangeCandidates.Where(c => loc.FileName == (string)c.FileName.value).Count()>0);

            // Nothing happens unless at least two findings refer to the same file.
            if (fs != null && fs != null && fs.Count() > 1)
            {
                // List of Actions that dictate behavior of insertion and duplicate handling
                bool HasThereAlreadyBeenADeleteAction = fs.Any(f => f.RecommendedAction == 1 || f.ChangeCandidates.Any(c => c.RecommendedAction == 1));
                bool HasThereAlreadyBeenASoftDeleteAction = fs.Any(f => f.RecommendedAction == 2 || f.ChangeCandidates.Any(c => c.RecommendedAction == 2));
                bool HasThereAlreadyBeenAIgnoreAction = fs.Any(f => f.RecommendedAction == 3 || f.ChangeCandidates.Any(c => c.RecommendedAction == 3));


                // Recommendations that are stronger take precedence
                foreach (var i in fs)
                {

                    // Precedence is soft delete (2), then ignore (3), then delete (1). Within the
                    // group, every action that differs from the winning one is set to 0. Example:
                    // if one finding recommends 1 and another recommends 2, soft delete wins and
                    // all actions other than 2 become 0.
                    if (HasThereAlreadyBeenASoftDeleteAction)
                    {
                        SetAllFindingEntryActionsTo(i, 0, 2);
                    }
                    else if (HasThereAlreadyBeenAIgnoreAction)
                    {
                        SetAllFindingEntryActionsTo(i, 0, 3);
                    }
                    else if (HasThereAlreadyBeenADeleteAction)
                    {
                        SetAllFindingEntryActionsTo(i, 0, 1);
                    }
                }

                // Remove all duplicate same findings
                var invalidItemss = fs.Where(f => f.Action == 0 && f.ChangeCandidates.All(fc => fc.Action == 0));
                // Except is a set operation, so the rebuilt list also drops repeated references to
                // the same finding. Findings becomes a new list object.
                Findings = Findings.Except(invalidItemss).ToList();
            }

        }



        /// <summary>
        /// Each file is read and mapped individually, so one bad file only produces a finding and
        /// the loop continues.
        /// </summary>
        private bool ConvertFilesToLocationAndCheckForBrokenWBVs(int maxpercentage, int startpercentage, bool logErrors = true)
        {
            AddLog("Starting Conversion", MethodBase.GetCurrentMethod().Name, "Info");
            // Reset on every call, so only the results of the latest run remain.
            AllWbvFilesAsLocation = new List<Location>();
            int i = 0;
            var totalc = AllWbvFiles.Count();

            foreach (var WbvFile in AllWbvFiles)
            {
                try
                {
                    // Progress is reported before the counter advances, so the first report uses
                    // 0.
                    RaiseProgress(i, maxpercentage, startpercentage, totalc);
                    i++;
                    Location loc = WbvLocationMapper.WbvToLocation(WbvHeaderReader.GetHeader(WbvFile.FullName));
                    loc.FileName = WbvFile.FullName;
                    // A file whose source text contains "7.2" and whose creation time is before
                    // the cutoff becomes a finding with recommended action 1 and confidence -5. It
                    // is left out of AllWbvFilesAsLocation.
                    if (loc.DSource.Contains("7.2") & WbvFile.CreationTime < new DateTime(2018, 5, 30))
                    {
                        FindingEntry finding = new FindingEntry();
                        finding.ShortDescription = "Buggy 7.2 file";
                        finding.WbvInfo = WbvFile;

                        (bool located, Location dbentry) x = IsThisFileInDatabase(WbvFile.FullName);
                        finding.IsInDatabase = x.located;
                        if (finding.IsInDatabase)
                        {
                            finding.Location = x.dbentry;
                        }

                        if (AllLocationsInCurrentDb != null)
                        {
                            if (AllLocationsInCurrentDb?.Count() > 0)
                            {
                                // This exact, case-sensitive path match overrides the result of
                                // IsThisFileInDatabase when it finds an entry.
                                Location loci = AllLocationsInCurrentDb.Where(l => l.FileName == WbvFile.FullName).FirstOrDefault();
                                if (loci != null)
                                {
                                    finding.IsInDatabase = true;
                                    finding.Location = loci;
                                }
                            }
                        }

                        finding.DetailLog.Add("Buggy MeteoNorm 7.2 file. Files of this version tend to be buggy. Recommended to replace with newer versions.");
                        finding.SetAction(1);
                        finding.Confidence = -5;
                        finding.HasWbvFile = true;
                        // check for already existing finding new finding with same file!
                        if (!Findings.Any(f => f.WbvInfo.FullName.ToLower() == finding.WbvInfo.FullName.ToLower()))
                        {
                            AddToFindings(finding);
                        }
                        if (logErrors)
                        {
                            AddLog("Found Buggy72File " + WbvFile.FullName, MethodBase.GetCurrentMethod().Name, "Error");
                        }

                        continue;
                    }
                    AllWbvFilesAsLocation.Add(loc);
                }
                catch (Exception ex)
                {
                    {
                        // Any exception from header reading or mapping produces a "Broken file"
                        // finding with action 1 and confidence -10, using the same database lookup
                        // as above.
                        FindingEntry finding = new FindingEntry();
                        finding.ShortDescription = "Broken file";
                        finding.WbvInfo = WbvFile;

                        (bool located, Location dbentry) x = IsThisFileInDatabase(WbvFile.FullName);
                        finding.IsInDatabase = x.located;
                        if (finding.IsInDatabase)
                        {
                            finding.Location = x.dbentry;
                        }

                        if (AllLocationsInCurrentDb != null)
                        {
                            if (AllLocationsInCurrentDb?.Count() > 0)
                            {
                                Location loci = AllLocationsInCurrentDb.Where(l => l.FileName == WbvFile.FullName).FirstOrDefault();
                                if (loci != null)
                                {
                                    finding.IsInDatabase = true;
                                    finding.Location = loci;
                                }
                            }
                        }

                        finding.DetailLog.Add("Broken file : Could not Convert WBV file to Location " + WbvFile.FullName + " : " + ex.Message);
                        finding.SetAction(1);
                        finding.Confidence = -10;
                        finding.HasWbvFile = true;
                        // check for already existing finding new finding with same file!
                        if (!Findings.Any(f => f.WbvInfo.FullName.ToLower() == finding.WbvInfo.FullName.ToLower()))
                        {
                            AddToFindings(finding);
                        }
                    }
                    if (logErrors)
                    {
                        AddLog("Could not Convert WBV file to Location " + WbvFile.FullName + " : " + ex.Message, MethodBase.GetCurrentMethod().Name, "Error");
                    }
                }
            }

            // Success is judged by ErrorCount for this method's name, not directly by whether any
            // file was diverted.
            if (ErrorCount(MethodBase.GetCurrentMethod().Name) > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns whether every hard check passed, the reasons, and a score limited to the range
        /// -10 to 10. Only five checks add points, so the score never exceeds 5 before clamping.
        /// </summary>
        public (bool isValid, List<string> whatsWrong, int invalidityDegree) CheckForValidMetadata(Location loc)
        {
            bool success = true;
            List<string> log = new List<string>();
            int score = 0;

            try
            {
                // Example: a missing country (-3) and a missing name (-7), with altitude, time
                // range and temperature fine (+3), give -7 and isValid false.
                if (string.IsNullOrEmpty(loc.Country))
                {
                    score -= 3;
                    log.Add("No Location Country");
                    success = false;
                }
                else { score += 1; }

                if (string.IsNullOrEmpty(loc.Name))
                {
                    score -= 7;
                    log.Add("No Location Name");
                    success = false;
                }
                else if (loc.Name.All(c => !char.IsLetter(c)))
                {
                    score -= 7;
                    log.Add("Location Name contains no valid letters");
                    success = false;
                }
                else { score += 1; }

                if (loc.Alt < -499)
                {
                    score -= 9;
                    log.Add("Location altitude below -499 Meters. This is below the accepted minimum for simulation.");
                    success = false;
                }
                else { score += 1; }

                // Bad coordinates cost 9, and this check never adds a point.
                if (loc.Lat > 90 || loc.Lat < -90 || loc.Lon > 180 || loc.Lon < -180)
                {
                    log.Add("Location has broken Lat Lon coordinates");
                    score -= 9;
                    success = false;
                }

                // A short time range and, below, missing P10 or P90 values lower the score but
                // leave isValid true.
                if ((loc.GEnd - loc.GStart) < 5)
                {
                    log.Add($"Location has a timerange from GStart to GEnd of only {loc.GEnd - loc.GStart} years");
                    score -= 2;
                }
                else { score += 1; }

                if (loc.P10 == 0 || loc.P90 == 0)
                {
                    log.Add($"Location has missing P10 and/or P90 values");
                    score -= 2;
                }

                if (loc.Tm == 0 || loc.Tm == -999)
                {
                    score -= 3;
                    log.Add($"Suspicious temperature information (Temp. avg : {loc.Tm})");
                    success = false;
                } else { score += 1; }

                // The GHI checks are not exclusive. A sum of -999 matches this check and the
                // negative check below, costing 14 in total.
                if (loc.Gm == 0 || loc.Gm == -999)
                {
                    score -= 5;
                    log.Add($"Suspicious GHI information (GHI sum : {loc.Gm})");
                    success = false;
                }

                // One exact GHI sum is treated as broken.
                if (loc.Gm == 2065294)
                {
                    score -= 9;
                    log.Add($"Broken GHI information (TRPCL-Bug) (GHI sum : {loc.Gm})");
                    success = false;
                }

                if (loc.Gm < 0)
                {
                    if (loc.Gm == -8751240)
                    {
                        log.Add($"Broken GHI information (MN-Bug) (GHI sum : {loc.Gm})");
                    } else
                    {
                        log.Add($"Broken GHI information (GHI sum : {loc.Gm})");
                    }
                    score -= 9;
                    success = false;
                }

                // Applies to latitudes beyond 55 degrees either way or to the two listed country
                // codes. An average temperature of 21 or more there costs 6.
                if (loc.Lat > 55 || loc.Lat < -55 || loc.Country == "DE" || loc.Country == "DEU")
                {
                    if (loc.Tm >= 21)
                    {
                        score -= 6;
                        log.Add($"Suspicious Temperature information (TRPCL-Bug) (Temp avg : {loc.Tm})");
                        success = false;
                    }
                }

                // The source keyword test ignores case. A null DSource throws and lands in the
                // catch block.
                if (!loc.DSource.ToLower().Contains("meteonorm"))
                {
                    // An empty FileName skips the file checks entirely.
                    if (!string.IsNullOrEmpty(loc.FileName))
                    {
                        if (File.Exists(loc.FileName))
                        {
                            // An existing file with any extension other than .wbv costs 1.
                            if (Path.GetExtension(loc.FileName).ToLower() != ".wbv")
                            {
                                score -= 1;
                                log.Add("Wrong filename extension");
                                success = false;
                            }
                        }
                        else
                        {
                            // BravoMex sources are exempt from the missing-file penalty.
                            if (!loc.DSource.Contains("(BravoMex)"))
                            {
                                // A missing file costs 5 unless DSource contains the tag tested
                                // above.
                                score -= 5;
                                log.Add($"Missing file. Database entry points to a file which cannot be found at the referenced location.");
                                log.Add($"Unable to automatically recreate the file referenced in the database entry (source not MeteoNorm or Gardazo TMY3). Suggest to delete the db-entry.");
                                success = false;
                            }
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(loc.WmoId))
                    {
                        // The test is for more than one entry with the same WMO ID and source, so
                        // a single matching entry, which may be loc itself, passes. A null
                        // AllLocationsInCurrentDb throws here and is caught below.
                        if (AllLocationsInCurrentDb.Where(l => l.WmoId == loc.WmoId && l.DSource == loc.DSource).Count() > 1)
                        {
                            score -= 2;
                            log.Add($"MeteoNorm-Location with that WMO ID is already in the database");
                            success = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception costs 1 and returns isValid false, with the log collected so far
                // and the score clamped as on the normal path.
                score -= 1;
                log.Add($"Something went wrong : {ex.Message}");
                if (score > 10)
                {
                    score = 10;
                }

                if (score < -10)
                {
                    score = -10;
                }
                return (false, log, score);
            }

            if (score > 10)
            {
                score = 10;
            }

            if (score < -10)
            {
                score = -10;
            }
            return (success, log, score);
        }

    }


}
