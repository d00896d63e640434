/*
 * Helper methods for the database audit. Each weather file's header is read into a Location.
 * Unreadable files, and files caught by the version-and-creation-time check, become findings
 * instead. Location metadata is scored separately. Lookups by GUID or file name search
 * AllLocationsInCurrentDb, and also BrokenDbData for file names; their results decide whether a
 * finding is tied to a database entry. Findings is shared state: the conversion adds entries, and
 * CheckForDuplicateFindings later reconciles each group sharing a file name, setting Action codes
 * and removing groups left entirely at 0. AllWbvFiles and the database list must be filled before
 * conversion runs, because the lookups and progress reporting read them.
 */
using QuareTix.MeteoSyn.Api;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Models
{
    public partial class DatabaseReport
    {
        /// <summary>
        /// Sets Action on the entry and on every change candidate to action, leaving alone any
        /// whose Action equals exceptThisAction. The entry itself is also kept when its Action is
        /// 99, a guard the candidates do not get. Example: called with (entry, 0, 2), an entry at 1
        /// becomes 0, while an entry at 2 or 99 keeps its value.
        /// </summary>
        private void SetAllFindingEntryActionsTo(DatabaseReport.FindingEntry entry, int action, int exceptThisAction)
        {
            if (entry.Action != exceptThisAction && entry.Action != 99)
                entry.Action = action;
            // num works as a flag: it is 1 only when ChangeCandidates exists and has at least one
            // element; otherwise the method ends after updating the entry alone.
            int num;
            if (entry.ChangeCandidates != null)
            {
                List<DuplicateLocation> changeCandidates = entry.ChangeCandidates;
                num = changeCandidates != null 
                    ? ((IEnumerable<DuplicateLocation>) changeCandidates).Count<DuplicateLocation>() > 0 ? 1 : 0 
                    : 0;
            }
            else
                num = 0;
            if (num == 0)
                return;
            foreach (DuplicateLocation changeCandidate in entry.ChangeCandidates)
            {
                if (changeCandidate.Action != exceptThisAction)
                    changeCandidate.Action = action;
            }
        }

        /// <summary>
        /// Returns (true, location) for the first entry in AllLocationsInCurrentDb whose ID equals
        /// DbId, and (false, null) when the list is null, empty or has no match.
        /// </summary>
        private (bool, Location) IsThisGuidInDatabase(Guid DbId)
        {
            if (this.AllLocationsInCurrentDb != null)
            {
                List<Location> locationsInCurrentDb = this.AllLocationsInCurrentDb;
                int num;
                if (locationsInCurrentDb != null)
                    num = Enumerable.Count<Location>((IEnumerable<Location>)locationsInCurrentDb) > 0 ? 1 : 0;
                else
                    num = 0;
                if (num != 0)
                {
                    Location fromCurrentDb = Enumerable.FirstOrDefault<Location>(Enumerable.Where<Location>((IEnumerable<Location>)this.AllLocationsInCurrentDb, (Func<Location, bool>)(l => l.ID == DbId)));
                    if (fromCurrentDb != null)
                        return (true, fromCurrentDb);
                }
            }
            return (false, (Location) null);
        }

        /// <summary>
        /// Finds a location by file name, ignoring case, first in AllLocationsInCurrentDb and then
        /// in BrokenDbData only if nothing matched and BrokenDbData has entries. Both searches sit
        /// inside the non-empty check on the current database, so with an empty database
        /// BrokenDbData is never consulted and (false, null) comes back.
        /// </summary>
        private (bool, Location) IsThisFileInDatabase(string FileName)
        {
            if (this.AllLocationsInCurrentDb != null)
            {
                List<Location> locationsInCurrentDb = this.AllLocationsInCurrentDb;
                int num;
                if (locationsInCurrentDb != null)
                    num = Enumerable.Count<Location>((IEnumerable<Location>)locationsInCurrentDb) > 0 ? 1 : 0;
                else
                    num = 0;
                if (num != 0)
                {
                    Location locationInDb = Enumerable.FirstOrDefault<Location>(Enumerable.Where<Location>((IEnumerable<Location>)this.AllLocationsInCurrentDb, (Func<Location, bool>)(l => string.Compare(l.FileName, FileName, true) == 0)));
                    if (this.BrokenDbData.Count > 0 && locationInDb == null)
                        locationInDb = Enumerable.FirstOrDefault<Location>(Enumerable.Where<Location>((IEnumerable<Location>)this.BrokenDbData, (Func<Location, bool>)(l => string.Compare(l.FileName, FileName, true) == 0)));
                    if (locationInDb != null)
                    {
                        // The match flag comes from comparing lowercase forms, not from the
                        // ignore-case search, so a found location can still be returned with false
                        // when the two comparisons disagree.
                        if (locationInDb.FileName.ToLower() != FileName.ToLower())
                            return (false, locationInDb);
                        return (true, locationInDb);
                    }
                }
            }
            return (false, (Location) null);
        }

        /// <summary>
        /// Builds a number from DSource by keeping only digits and dots, then parses it with the
        /// invariant culture. Digits from anywhere in the text join together, so 'v7.3 build 2'
        /// becomes '7.32', and text with two dots such as '7.3.2' fails to parse. On failure ver is
        /// 0 and both flags are false.
        /// </summary>
        private (decimal ver, bool isNewer, bool versionIsNumeric) GetMeteoNormVersion(Location loc)
        {
            string s = new string(Enumerable.ToArray<char>(Enumerable.Where<char>((IEnumerable<char>)loc.DSource, (Func<char, bool>)(x => char.IsNumber(x) || x == '.'))));
            NumberStyles nstyle = NumberStyles.Float;
            CultureInfo invariantCulture = CultureInfo.InvariantCulture;
            decimal ver;
            bool versionIsNumeric = decimal.TryParse(s, nstyle, (IFormatProvider)invariantCulture, out ver);
            // isNewer is true when the parsed version equals or exceeds currentMeteonormVersion;
            // if that current version was not obtained, isNewer is always false. Example: parsed
            // 8.1 against a current 8.0 gives (8.1, true, true).
            if (versionIsNumeric && this.Information.gotCurrentMeteonormVersion)
            {
                if (ver < this.Information.currentMeteonormVersion)
                    return (ver, false, versionIsNumeric);
                return (ver, true, versionIsNumeric);
            }
            return (ver, false, versionIsNumeric);
        }

        /// <summary>
        /// Reports whether dbid appears in Findings, either as an entry's Location.ID or as the ID
        /// of one of its ChangeCandidates. dbid is compared with Guid.ToString(), the lowercase
        /// hyphenated form, so an uppercase or braced string never matches. With LookForAction left
        /// at -99, any entry whose Action differs from ExceptAction counts; otherwise the entry's
        /// Action must also equal LookForAction. For a candidate match, the Action tested is always
        /// the owning entry's, not the candidate's own.
        /// </summary>
        private bool IsDbIdAlreadyInFindings(string dbid, int LookForAction = -99, int ExceptAction = -99)
        {
            if (string.IsNullOrEmpty(dbid))
                return false;
            if (LookForAction == -99)
            {
                if (Enumerable.Any<DatabaseReport.FindingEntry>((IEnumerable<DatabaseReport.FindingEntry>)this.Findings, (Func<DatabaseReport.FindingEntry, bool>)(f => f.Location.ID.ToString() == dbid && f.Action != ExceptAction)) || Enumerable.Any<DatabaseReport.FindingEntry>((IEnumerable<DatabaseReport.FindingEntry>)this.Findings, (Func<DatabaseReport.FindingEntry, bool>)(f => Enumerable.Any<DuplicateLocation>((IEnumerable<DuplicateLocation>)f.ChangeCandidates, (Func<DuplicateLocation, bool>)(fc =>
                {
                    if (fc.ID.ToString() == dbid)
                        return f.Action != ExceptAction;
                    return false;
                })))))
                    return true;
            }
            else if (Enumerable.Any<DatabaseReport.FindingEntry>((IEnumerable<DatabaseReport.FindingEntry>)this.Findings, (Func<DatabaseReport.FindingEntry, bool>)(f =>
            {
                if (!(f.Location.ID.ToString() == dbid) || f.Action != LookForAction)
                    return false;
                return f.Action != ExceptAction;
            })) || Enumerable.Any<DatabaseReport.FindingEntry>((IEnumerable<DatabaseReport.FindingEntry>)this.Findings, (Func<DatabaseReport.FindingEntry, bool>)(f => Enumerable.Any<DuplicateLocation>((IEnumerable<DuplicateLocation>)f.ChangeCandidates, (Func<DuplicateLocation, bool>)(fc =>
            {
                if (fc.ID.ToString() == dbid && f.Action == LookForAction)
                    return f.Action != ExceptAction;
                return false;
            })))))
                return true;
            return false;
        }

        /// <summary>
        /// Normalises a name for comparison: umlauts become two-letter ASCII pairs, and hyphens,
        /// parentheses, underscores and spaces are removed. Example: 'Köln (Süd)' becomes
        /// 'KoelnSued'. ß and other accented letters pass through unchanged.
        /// </summary>
        private string ReplaceUmlaute(string s)
        {
            return s
                .Replace("ä", "ae")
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

        /// <summary>
        /// Collects every finding tied to loc's file name, either as its own Location or through a
        /// change candidate, and reconciles their Action codes so that one recommendation wins. If
        /// any member recommends 2, every other Action becomes 0; failing that, 3 wins, then 1.
        /// Example: a group recommending 1, 2 and 0 keeps the entry at 2, sets the others to 0
        /// (unless they are at 99) and then removes them.
        /// </summary>
        private void CheckForDuplicateFindings(Location loc)
        {
            IEnumerable<DatabaseReport.FindingEntry> source = Enumerable.Where<DatabaseReport.FindingEntry>((IEnumerable<DatabaseReport.FindingEntry>)this.Findings, (Func<DatabaseReport.FindingEntry, bool>)(l =>
            {
                // File names are compared exactly and case-sensitively here, unlike the
                // ignore-case lookup in IsThisFileInDatabase.
                if (!(l.Location.FileName == loc.FileName))
                    return Enumerable.Count<DuplicateLocation>(Enumerable.Where<DuplicateLocation>((IEnumerable<DuplicateLocation>)l.ChangeCandidates, (Func<DuplicateLocation, bool>)(c => loc.FileName == (string)c.FileName.value))) > 0;
                return true;
            }));
            // A group with zero or one finding has nothing to reconcile.
            if (source == null || source == null || Enumerable.Count<DatabaseReport.FindingEntry>(source) <= 1)
                return;
            // Each flag is true when any finding in the group, or any of its candidates, has that
            // RecommendedAction. The flags read RecommendedAction, but the loop below writes
            // Action.
            bool flag1 = Enumerable.Any<DatabaseReport.FindingEntry>(source, (Func<DatabaseReport.FindingEntry, bool>)(f =>
            {
                if (f.RecommendedAction != 1)
                    return Enumerable.Any<DuplicateLocation>((IEnumerable<DuplicateLocation>)f.ChangeCandidates, (Func<DuplicateLocation, bool>)(c => c.RecommendedAction == 1));
                return true;
            }));
            bool flag2 = Enumerable.Any<DatabaseReport.FindingEntry>(source, (Func<DatabaseReport.FindingEntry, bool>)(f =>
            {
                if (f.RecommendedAction != 2)
                    return Enumerable.Any<DuplicateLocation>((IEnumerable<DuplicateLocation>)f.ChangeCandidates, (Func<DuplicateLocation, bool>)(c => c.RecommendedAction == 2));
                return true;
            }));
            bool flag3 = Enumerable.Any<DatabaseReport.FindingEntry>(source, (Func<DatabaseReport.FindingEntry, bool>)(f =>
            {
                if (f.RecommendedAction != 3)
                    return Enumerable.Any<DuplicateLocation>((IEnumerable<DuplicateLocation>)f.ChangeCandidates, (Func<DuplicateLocation, bool>)(c => c.RecommendedAction == 3));
                return true;
            }));
            // source is a deferred query over Findings, so it is evaluated again for each flag,
            // for this loop and for the filter below.
            foreach (DatabaseReport.FindingEntry entry in source)
            {
                if (flag2)
                    this.SetAllFindingEntryActionsTo(entry, 0, 2);
                else if (flag3)
                    this.SetAllFindingEntryActionsTo(entry, 0, 3);
                else if (flag1)
                    this.SetAllFindingEntryActionsTo(entry, 0, 1);
            }
            // Selects findings whose own Action and every candidate's Action ended at 0. With an
            // empty candidate list, All returns true, so only the entry's Action decides.
            IEnumerable<DatabaseReport.FindingEntry> second = Enumerable.Where<DatabaseReport.FindingEntry>(source, (Func<DatabaseReport.FindingEntry, bool>)(f =>
            {
                if (f.Action == 0)
                    return Enumerable.All<DuplicateLocation>((IEnumerable<DuplicateLocation>)f.ChangeCandidates, (Func<DuplicateLocation, bool>)(fc => fc.Action == 0));
                return false;
            }));
            // Except yields distinct elements, so repeated equal entries elsewhere in Findings are
            // also collapsed when the list is rebuilt.
            this.Findings = Enumerable.ToList<DatabaseReport.FindingEntry>(Enumerable.Except<DatabaseReport.FindingEntry>((IEnumerable<DatabaseReport.FindingEntry>)this.Findings, second));
        }

        /// <summary>
        /// Reads the header of each file in AllWbvFiles into a Location and rebuilds
        /// AllWbvFilesAsLocation from the files that pass. Files caught by the version check, and
        /// files whose read or mapping throws, become findings instead. Returns false when
        /// ErrorCount reports errors under this method's name. Errors are logged here only when
        /// logErrors is true, so passing false leaves this run's problems out of that count.
        /// </summary>
        private bool ConvertFilesToLocationAndCheckForBrokenWBVs(int maxpercentage, int startpercentage, bool logErrors = true)
        {
            this.AddLog("Starting Conversion", nameof(ConvertFilesToLocationAndCheckForBrokenWBVs), "Info");
            // Replaced on every run, so repeated calls never accumulate locations.
            this.AllWbvFilesAsLocation = new List<Location>();
            int CurrentFile = 0;
            int count = Enumerable.Count<FileInfo>((IEnumerable<FileInfo>)this.AllWbvFiles);
            foreach (FileInfo WbvFile in this.AllWbvFiles)
            {
                try
                {
                    // Progress is raised before the counter increments, so the first file reports
                    // 0 of count.
                    this.RaiseProgress(CurrentFile, maxpercentage, startpercentage, count, "");
                    ++CurrentFile;
                    Location locationFromWbv = WbvLocationMapper.WbvToLocation(WbvHeaderReader.GetHeader(WbvFile.FullName));
                    // The full path overrides the header's file name, so later path-based lookups
                    // and the duplicate grouping can match it.
                    locationFromWbv.FileName = WbvFile.FullName;
                    // The non-short-circuit & evaluates both sides. A file is caught only when
                    // DSource contains the substring '7.2' and the file was created before the
                    // fixed cutoff.
                    bool isBuggy72File = locationFromWbv.DSource.Contains("7.2") & WbvFile.CreationTime < new DateTime(2018, 5, 30);
                    if (isBuggy72File)
                    {
                        DatabaseReport.FindingEntry finding = new DatabaseReport.FindingEntry
                        {
                            ShortDescription = "Buggy 7.2 file",
                            WbvInfo = WbvFile
                        };
                        // The tuple's match flag sets IsInDatabase; the exact-path search below
                        // can then overrule the location it found.
                        var (item1, Item2) = this.IsThisFileInDatabase(WbvFile.FullName);
                        finding.IsInDatabase = item1;
                        if (finding.IsInDatabase)
                            finding.Location = Item2;
                        if (this.AllLocationsInCurrentDb != null)
                        {
                            List<Location> locationsInCurrentDb = this.AllLocationsInCurrentDb;
                            int num;
                            if (locationsInCurrentDb != null)
                                num = Enumerable.Count<Location>((IEnumerable<Location>)locationsInCurrentDb) > 0 ? 1 : 0;
                            else
                                num = 0;
                            if (num != 0)
                            {
                                // An exact, case-sensitive path match in the current database
                                // takes precedence over the first case-insensitive hit and marks
                                // the finding as in the database.
                                Location location = Enumerable.FirstOrDefault<Location>(Enumerable.Where<Location>((IEnumerable<Location>)this.AllLocationsInCurrentDb, (Func<Location, bool>)(l => l.FileName == WbvFile.FullName)));
                                if (location != null)
                                {
                                    finding.IsInDatabase = true;
                                    finding.Location = location;
                                }
                            }
                        }
                        finding.DetailLog.Add("Buggy MeteoNorm 7.2 file. Files of this version tend to be buggy. Recommended to replace with newer versions.");
                        finding.SetAction(1);
                        // This case gets Confidence -5, while broken files get the lower -10.
                        finding.Confidence = -5;
                        finding.HasWbvFile = true;
                        // A finding is added only if none exists for the same path compared in
                        // lowercase, so a path already reported is not reported twice.
                        if (!Enumerable.Any<DatabaseReport.FindingEntry>((IEnumerable<DatabaseReport.FindingEntry>)this.Findings, (Func<DatabaseReport.FindingEntry, bool>)(f => f.WbvInfo.FullName.ToLower() == finding.WbvInfo.FullName.ToLower())))
                            this.AddToFindings(finding);
                        if (logErrors)
                            this.AddLog("Found Buggy72File " + WbvFile.FullName, nameof(ConvertFilesToLocationAndCheckForBrokenWBVs), "Error");
                    }
                    else
                        this.AllWbvFilesAsLocation.Add(locationFromWbv);
                }
                catch (Exception ex)
                {
                    {
                        // Any exception from reading or mapping the header lands here, and the
                        // file is left out of AllWbvFilesAsLocation.
                        DatabaseReport.FindingEntry finding = new DatabaseReport.FindingEntry
                        {
                            ShortDescription = "Broken file",
                            WbvInfo = WbvFile
                        };
                        var (item1, Item2) = this.IsThisFileInDatabase(WbvFile.FullName);
                        finding.IsInDatabase = item1;
                        if (finding.IsInDatabase)
                            finding.Location = Item2;
                        if (this.AllLocationsInCurrentDb != null)
                        {
                            List<Location> locationsInCurrentDb = this.AllLocationsInCurrentDb;
                            int num;
                            if (locationsInCurrentDb != null)
                                num = Enumerable.Count<Location>((IEnumerable<Location>)locationsInCurrentDb) > 0 ? 1 : 0;
                            else
                                num = 0;
                            if (num != 0)
                            {
                                Location location = Enumerable.FirstOrDefault<Location>(Enumerable.Where<Location>((IEnumerable<Location>)this.AllLocationsInCurrentDb, (Func<Location, bool>)(l => l.FileName == WbvFile.FullName)));
                                if (location != null)
                                {
                                    finding.IsInDatabase = true;
                                    finding.Location = location;
                                }
                            }
                        }
                        finding.DetailLog.Add("Broken file : Could not Convert WBV file to Location " + WbvFile.FullName + " : " + ex.Message);
                        finding.SetAction(1);
                        finding.Confidence = -10;
                        finding.HasWbvFile = true;
                        if (!Enumerable.Any<DatabaseReport.FindingEntry>((IEnumerable<DatabaseReport.FindingEntry>)this.Findings, (Func<DatabaseReport.FindingEntry, bool>)(f => f.WbvInfo.FullName.ToLower() == finding.WbvInfo.FullName.ToLower())))
                            this.AddToFindings(finding);
                    }
                    // The error is logged after the finding, so each failing file counts once
                    // toward ErrorCount.
                    if (logErrors)
                        this.AddLog("Could not Convert WBV file to Location " + WbvFile.FullName + " : " + ex.Message, nameof(ConvertFilesToLocationAndCheckForBrokenWBVs), "Error");
                }
            }
            // MethodBase.GetCurrentMethod().Name yields the same string that nameof passes to
            // AddLog above.
            if (this.ErrorCount(MethodBase.GetCurrentMethod().Name) > 0)
                return false;
            return true;
        }

        /// <summary>
        /// Scores location metadata. Each passed check adds 1 and each failure subtracts a fixed
        /// penalty; the score is then clamped to -10..10. The positive checks can add at most 5.
        /// passed becomes false on most failures, but a short time range or missing P10/P90 only
        /// lowers the score. Example: failing only the GHI-zero check gives Country +1, Name +1,
        /// Alt +1, range +1, Tm +1 and Gm -5, for 0 with passed false.
        /// </summary>
        public (bool passed, List<string> issues, int Score) CheckForValidMetadata(
          Location loc)
        {
            bool flag = true;
            List<string> stringList = new List<string>();
            int Score = 0;
            try
            {
                if (string.IsNullOrEmpty(loc.Country))
                {
                    Score -= 3;
                    stringList.Add("No Location Country");
                    flag = false;
                }
                else
                    ++Score;
                if (string.IsNullOrEmpty(loc.Name))
                {
                    Score -= 7;
                    stringList.Add("No Location Name");
                    flag = false;
                }
                else if (Enumerable.All<char>((IEnumerable<char>)loc.Name, (Func<char, bool>)(c => !char.IsLetter(c))))
                {
                    Score -= 7;
                    stringList.Add("Location Name contains no valid letters");
                    flag = false;
                }
                else
                    ++Score;
                if (loc.Alt < -499.0)
                {
                    Score -= 9;
                    stringList.Add("Location altitude below -499 Meters. This is below the accepted minimum for simulation.");
                    flag = false;
                }
                else
                    ++Score;
                // Out-of-range coordinates subtract 9; valid ones add nothing.
                if (loc.Lat > 90.0 || loc.Lat < -90.0 || loc.Lon > 180.0 || loc.Lon < -180.0)
                {
                    stringList.Add("Location has broken Lat Lon coordinates");
                    Score -= 9;
                    flag = false;
                }
                // The check triggers when GEnd - GStart is under 5, including negative spans where
                // GEnd precedes GStart.
                if (loc.GEnd - loc.GStart < 5)
                {
                    stringList.Add(string.Format("Location has a timerange from GStart to GEnd of only {0} years", (object)(loc.GEnd - loc.GStart)));
                    Score -= 2;
                }
                else
                    ++Score;
                // Zero counts as missing, and either value alone triggers the penalty.
                if (loc.P10 == 0.0 || loc.P90 == 0.0)
                {
                    stringList.Add("Location has missing P10 and/or P90 values");
                    Score -= 2;
                }
                // Only the exact values 0 and -999 are flagged.
                if (loc.Tm == 0.0 || loc.Tm == -999.0)
                {
                    Score -= 3;
                    stringList.Add(string.Format("Suspicious temperature information (Temp. avg : {0})", (object)loc.Tm));
                    flag = false;
                }
                else
                    ++Score;
                if (loc.Gm == 0.0 || loc.Gm == -999.0)
                {
                    Score -= 5;
                    stringList.Add(string.Format("Suspicious GHI information (GHI sum : {0})", (object)loc.Gm));
                    flag = false;
                }
                // Floating-point equality, so only this exact stored sum is caught.
                if (loc.Gm == 2065294.0)
                {
                    Score -= 9;
                    stringList.Add(string.Format("Broken GHI information (TRPCL-Bug) (GHI sum : {0})", (object)loc.Gm));
                    flag = false;
                }
                // Any negative sum costs 9, and the specific value only changes the message. A sum
                // of -999 is hit by both this check and the one above, losing 14 in total.
                if (loc.Gm < 0.0)
                {
                    if (loc.Gm == -8751240.0)
                        stringList.Add(string.Format("Broken GHI information (MN-Bug) (GHI sum : {0})", (object)loc.Gm));
                    else
                        stringList.Add(string.Format("Broken GHI information (GHI sum : {0})", (object)loc.Gm));
                    Score -= 9;
                    flag = false;
                }
                // Applies to latitudes beyond ±55 or the country codes DE and DEU, when the mean
                // temperature is 21 or more.
                if ((loc.Lat > 55.0 || loc.Lat < -55.0 || loc.Country == "DE" || loc.Country == "DEU") && loc.Tm >= 21.0)
                {
                    Score -= 6;
                    stringList.Add(string.Format("Suspicious Temperature information (TRPCL-Bug) (Temp avg : {0})", (object)loc.Tm));
                    flag = false;
                }
                // The source text is checked case-insensitively. For other sources the referenced
                // file on disk is inspected; for matching sources, entries sharing the WmoId are
                // counted instead.
                if (!loc.DSource.ToLower().Contains("meteonorm"))
                {
                    if (!string.IsNullOrEmpty(loc.FileName))
                    {
                        // An existing file only needs the .wbv extension, which is compared in
                        // lowercase. A missing file costs 5 unless DSource contains the specific
                        // marker checked below.
                        if (File.Exists(loc.FileName))
                        {
                            if (Path.GetExtension(loc.FileName).ToLower() != ".wbv")
                            {
                                --Score;
                                stringList.Add("Wrong filename extension");
                                flag = false;
                            }
                        }
                        else if (!loc.DSource.Contains("(Gardazo Software)"))
                        {
                            Score -= 5;
                            stringList.Add("Missing file. Database entry points to a file which cannot be found at the referenced location.");
                            stringList.Add("Unable to automatically recreate the file referenced in the database entry (source not MeteoNorm or Gardazo TMY3). Suggest to delete the db-entry.");
                            flag = false;
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(loc.WmoId) && Enumerable.Count<Location>(Enumerable.Where<Location>((IEnumerable<Location>)this.AllLocationsInCurrentDb, (Func<Location, bool>)(l => l.WmoId == loc.WmoId && l.DSource == loc.DSource))) > 1)
                {
                    // The count includes loc itself when it is in the list, so more than 1 means
                    // another entry shares both WmoId and DSource; each such entry receives this
                    // penalty when scored.
                    Score -= 2;
                    stringList.Add("MeteoNorm-Location with that WMO ID is already in the database");
                    flag = false;
                }
            }
            catch (Exception ex)
            {
                // An exception, such as a null DSource reaching ToLower, ends the checks early:
                // the partial score loses one more point, is clamped, and passed is always false.
                --Score;
                stringList.Add("Something went wrong : " + ex.Message);
                if (Score > 10)
                    Score = 10;
                if (Score < -10)
                    Score = -10;
                return (false, stringList, Score);
            }
            // Clamping keeps every returned score within -10..10 whatever penalties accumulated.
            if (Score > 10)
                Score = 10;
            if (Score < -10)
                Score = -10;
            return (flag, stringList, Score);
        }
    }
}
