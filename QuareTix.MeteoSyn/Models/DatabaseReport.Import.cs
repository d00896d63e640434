/*
 * Compares weather files, loaded as Location objects, with the entries of the current database and
 * turns each difference into a FindingEntry through AddToFindings. CheckAllForUpdatesAndImport
 * drives the work in two passes. The first pass goes over the file locations, matching them by
 * file name and then by name, country and year range. It builds change lists through
 * CreateChangelist, EvaluateUpdates, UpdatePreCheck and ApplyUpdatesToChangeList. The second pass
 * goes over the database entries and checks their timezone and whether their files exist.
 * CheckForIntegrityOfClimateData is a separate static scoring of one location's file and shares no
 * state with the rest.
 */
using CircularProgressBar;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Database;
using QuareTix.MeteoSyn.Api.Models.DatabaseRepair;
using GeoTimeZone;
using Infragistics.Shared;
using Infragistics.Win;
using BrideDex.MinuteSplitter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using static QuareTix.MeteoSyn.Api.Location;
using static QuareTix.MeteoSyn.Api.Models.DatabaseRepair.MetadataExtractor;
using static QuareTix.MeteoSyn.Api.LocationOperators;

namespace QuareTix.MeteoSyn.Models
{
    public partial class DatabaseReport
    {
        /// <summary>
        /// Builds the candidate list shown for one finding. Index 0 is the file side and indexes
        /// 1..n are the database side of each check, in order. Returns null when checks is null or
        /// empty, or when the first file object cannot be copied. As a side effect it fills
        /// finding.ValueLists.
        /// </summary>
        private List<DuplicateLocation> CreateChangelist(List<LocationCheck> checks, FindingEntry finding)
        {
            if (checks == null)
                return null;
            
            if (checks.Count <= 0)
                return null;

            List <DuplicateLocation> changelist = new List<DuplicateLocation> ();

            // Only the first check's ObjA becomes the file entry. The ObjA of the other checks is
            // never read, so every check is assumed to compare the same file.
            var locationa = checks.FirstOrDefault().ObjA.CopyToDup();
            if (locationa.Item2)
            {
                // Only the differences of the first check go into the file entry's log. Each
                // database entry below gets the differences of its own check.
                locationa.Item1.DetailLog.AddRange((from d in checks.FirstOrDefault().differences select d.Item1));
                locationa.Item1.Type = "File";
                locationa.Item1.HasWbvFile = true;
                locationa.Item1.IsReference = true;
                locationa.Item1.SetIndex(0);
                locationa.Item1.SetAction(checks.FirstOrDefault().suggestedAction, checks.FirstOrDefault().suggestedActionConfidence);
                // Action 3 is the code the caller labels "Import". For it, DoubleCheckImport's
                // score replaces the confidence that SetAction gave, and its messages are appended
                // to the log.
                if(locationa.Item1.Action == 3)
                {
                    var doublecheck = DoubleCheckImport(locationa.Item1.CopyToLocation().Item1);
                    locationa.Item1.Confidence = doublecheck.Item1;
                    locationa.Item1.DetailLog.AddRange(doublecheck.Item2);
                }
                changelist.Add(locationa.Item1);

                int indexA = 1;
                foreach (var check in checks)
                {
                    var locationb = check.ObjB.CopyToDup();
                    if (locationb.Item2)
                    {
                        locationb.Item1.Type = "Db-Entry";
                        locationb.Item1.IsInDatabase = true;
                        locationb.Item1.DetailLog.AddRange((from d in check.differences select d.Item1));
                        locationb.Item1.SetIndex(indexA);
                        // An import suggestion for a pair is not copied onto the database side.
                        // That entry gets action 0 with confidence 2 instead, so only the file
                        // entry at index 0 carries action 3.
                        if (check.suggestedAction == 3)
                        {
                            locationb.Item1.SetAction(0, 2);
                        }
                        else
                        {
                            locationb.Item1.SetAction(check.suggestedAction, check.suggestedActionConfidence);
                        }
                        // The index only advances when the copy succeeded. Indexes therefore stay
                        // contiguous: with three checks where the second copy fails, the entries
                        // get 1 and 2.
                        indexA++;
                        changelist.Add(locationb.Item1);
                    }
                }
                // Must run before the loop, which reads the lists from finding.ValueLists.
                InitiateValueLists(finding);
                int indexB = 0;
                foreach (var entry in changelist)
                {
                    try
                    {
                        // Pairs properties by name. A DuplicateLocation property X is fed into the
                        // DuplicateLocationValueLists property named X_VL, and properties without
                        // such a partner are ignored. Any exception, for example a paired property
                        // whose value is not a VLEntry, ends the work for that entry silently and
                        // moves on to the next entry.
                        PropertyInfo[] props = typeof(DuplicateLocation).GetProperties();
                        PropertyInfo[] vlprops = typeof(DuplicateLocationValueLists).GetProperties();
                        foreach (var prop in props)
                        {
                            foreach (var vlprop in vlprops)
                            {
                                if (vlprop.Name == prop.Name + "_VL")
                                {
                                    var entryack = (Api.Models.DatabaseRepair.VLEntry)prop.GetValue(entry);
                                    // Stamps the entry's index on the value so that AddToValueList
                                    // can tell which candidate a list item belongs to.
                                    entryack.index = entry.Index;
                                    entryack.valueTypeCode = Type.GetTypeCode(prop.PropertyType);
                                    ValueList vl = (ValueList)vlprop.GetValue(finding.ValueLists);
                                    // A null value is stored as an empty string before it is
                                    // handed to the value list.
                                    if(entryack.value == null)
                                        entryack.value = "";
                                    if (entryack != null)
                                    {
                                        AddToValueList(entryack, vl);
                                    }
                                }

                            }
                        }
                        indexB++;
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else
                return null;

            return changelist;
        }

        /// <summary>
        /// Adds an update finding for a database location that MN81As82LocCheck flags. A copy of
        /// the location with only DSource replaced serves as the target. The single check yields a
        /// two-entry change list: index 0 is loc and index 1 is the modified copy.
        /// </summary>
        private void AddMN82CorrectionFinding(Location loc)
        {
            FindingEntry finding = new FindingEntry();
            finding.Location = loc;
            finding.SetAction(2);
            Location modif = loc.Copy().Item1;
            modif.DSource = "Meteonorm 8.1";
            finding.ShortDescription = "Update";
            List<LocationCheck> checks = new List<LocationCheck>();
            checks.Add(CheckAndCompareLocations(loc, modif, false));
            finding.ChangeCandidates = CreateChangelist(checks, finding);
            // The last candidate is the modified copy. It is forced to action 2 with the value
            // -99, confidence 9, and an explaining log line.
            finding.ChangeCandidates.LastOrDefault().SetAction(2, -99);
            finding.ChangeCandidates.LastOrDefault().Confidence = 9;
            finding.ChangeCandidates.LastOrDefault().DetailLog.Add($"This location was created with MN8.1 but is declared as MN82 location.");
            // A second, separate copy of the target goes through UpdatePreCheck and
            // ApplyUpdatesToChangeList. Passing true there matches the flag
            // CheckAllForUpdatesAndImport passes when it finds the same condition.
            DuplicateLocation tempob = checks.FirstOrDefault().ObjB.CopyToDup().Item1;
            tempob.Confidence = 9;
            UpdatePreCheck(checks, tempob, finding);
            ApplyUpdatesToChangeList(tempob, finding, true);
            AddToFindings(finding);
        }

        /// <summary>
        /// Scores a location's climate file. DataIntegrity starts at 1 and every problem found only
        /// lowers it to a cap, never raises it, so the result is the lowest cap triggered. Caps
        /// are: P10 or P90 zero 0.9, many peak anomalies 0.8, sync check failing 0.4, hourly values
        /// changed by the splitter 0.7, GHI zero runs 0.3, temperature zero runs 0.7, humidity or
        /// wind zero runs 0.9. Example: a failed sync plus a temperature zero run gives 0.4.
        /// </summary>
        public static LocationIntegrityCheck CheckForIntegrityOfClimateData(Location Location)
        {
            LocationIntegrityCheck check = new LocationIntegrityCheck();
            try
            {
                // Returns before reading anything when there is no file name or no file. Only
                // ValidFile and a log line are set then.
                if (string.IsNullOrEmpty(Location.FileName))
                {
                    check.ValidFile = false;
                    check.Logs.Add("No filename");
                    return check;
                }
                if (!File.Exists(Location.FileName))
                {
                    check.ValidFile = false;
                    check.Logs.Add("File does not exist");
                    return check;
                }

                check.ValidFile = true;
                check.DataIntegrity = 1;

                if (Location.P10 == 0 || Location.P90 == 0)
                {
                    check.DataIntegrity = 0.9;
                }

                var wbv = BravoMex.Common.WbvFileReader.GetFileContent(Location.FileName);

                double[] timeseriesGHI = new double[wbv.Content.TimeSteps.Length];
                double[] timeseriesT = new double[wbv.Content.TimeSteps.Length];
                double[] timeseriesRelH = new double[wbv.Content.TimeSteps.Length];
                double[] timeseriesWind = new double[wbv.Content.TimeSteps.Length];

                int zerocountGHI = 0;
                int zerocountT = 0;
                int zerocountRH = 0;
                int zerocountW = 0;
                List<int> wronghoursghi = new List<int>();
                // Collects GHI values into 24 slots and evaluates them every 24th time step. A
                // trailing partial day is never evaluated. Log positions are computed as (day - 1)
                // * 24 + slot, which treats each step as one hour.
                double[] oneday = new double[24];

                int counter = 0;
                int day = 1;

                List<int> wronghourst = new List<int>();
                List<int> wronghoursrelh = new List<int>();
                List<int> wronghourswind = new List<int>();

                int dayIrradiationPeak = 0;
                double IrradiationRatio = 0;
                int deviations = 0;
                int deviationsMorning = 0;
                List<string> deviationlogs = new List<string>();
                List<double> ratios = new List<double>();

                LocationInfo info = new LocationInfo()
                {
                    Latitude = Location.Lat,
                    Longitude = Location.Lon,
                    Timezone = Location.TZone,
                    Height = Location.Alt
                };


                for (int i = 0; i < wbv.Content.TimeSteps.Length; i++)
                {
                    timeseriesGHI[i] = wbv.Content.TimeSteps[i].G;
                    timeseriesT[i] = wbv.Content.TimeSteps[i].T;
                    timeseriesRelH[i] = wbv.Content.TimeSteps[i].H;
                    timeseriesWind[i] = wbv.Content.TimeSteps[i].F;

                    oneday[counter] = timeseriesGHI[i];
                    counter++;
                    if (counter > 23)
                    {
                        try
                        {
                            double max = oneday.Max();
                            // All values before the first positive one are zero or negative, so
                            // IndexOf of that value is the first hour with irradiation.
                            double minnotis0 = oneday.Where(ghi => ghi > 0).First();
                            int dayIrradiationStart = Array.IndexOf(oneday, minnotis0);
                            // LastIndexOf of the last positive value gives the last hour of the
                            // day with irradiation. On an all-zero day First above finds no
                            // positive hour and throws, so night-only days are skipped by the
                            // catch.
                            int dayIrradiationEnd = Array.LastIndexOf(oneday, oneday.Where(ghi => ghi > 0).LastOrDefault());
                            dayIrradiationPeak = Array.IndexOf(oneday, max);
                            // Puts the peak hour as a percentage of the span from the first to the
                            // last hour with irradiation. All operands are int, so the division
                            // truncates. Example: start 6, peak 12, end 18 gives 600 / 12 = 50.
                            // Peak 17 gives 1100 / 12 = 91, a late peak. When only one hour is
                            // positive, start equals end and the integer division throws, so the
                            // day is skipped by the catch.
                            IrradiationRatio = ((dayIrradiationPeak - dayIrradiationStart) * 100) / ((dayIrradiationEnd - dayIrradiationStart));
                            // Values over 80 are logged as late peaks and values under 20 as early
                            // peaks. Both kinds end up in deviationlogs.
                            if (IrradiationRatio > 80)
                            {
                                deviationlogs.Add($"GHI irradiation peak anomaly at hour {((day - 1) * 24) + dayIrradiationPeak} : unusual late peak of irradation at {IrradiationRatio}%");
                                deviations++;
                            }
                            if (IrradiationRatio < 20)
                            {
                                deviationsMorning++;
                                deviationlogs.Add($"GHI irradiation peak anomaly at hour {((day - 1) * 24) + dayIrradiationPeak} : unusual early peak of irradation at {IrradiationRatio}%");
                            }
                            ratios.Add(IrradiationRatio);
                        }
                        catch (Exception)
                        {

                        }

                        counter = 0;
                        day++;
                    }

                    // Counts runs of exactly zero for each variable. Negative values end a run
                    // like positive ones.
                    if (timeseriesGHI[i] == 0)
                    {
                        zerocountGHI++;
                    }
                    else
                    {
                        zerocountGHI = 0;
                    }
                    if (timeseriesT[i] == 0)
                    {
                        zerocountT++;
                    }
                    else
                    {
                        zerocountT = 0;
                    }
                    if (timeseriesRelH[i] == 0)
                    {
                        zerocountRH++;
                    }
                    else
                    {
                        zerocountRH = 0;
                    }
                    if (timeseriesWind[i] == 0)
                    {
                        zerocountW++;
                    }
                    else
                    {
                        zerocountW = 0;
                    }

                    // The 25th consecutive zero records the current step and restarts the count. A
                    // run of 50 zero hours therefore records two steps, at its 25th and 50th zero.
                    if (zerocountGHI > 24)
                    {
                        wronghoursghi.Add(i);
                        zerocountGHI = 0;
                    }
                    if (zerocountT > 24)
                    {
                        wronghourst.Add(i);
                        zerocountT = 0;
                    }
                    if (zerocountRH > 24)
                    {
                        wronghoursrelh.Add(i);
                        zerocountRH = 0;
                    }
                    if (zerocountW > 24)
                    {
                        wronghourswind.Add(i);
                        zerocountW = 0;
                    }


                }
                // Only locations with an absolute latitude below 70 are judged here. At 70 and
                // above, the peak anomalies neither add logs nor lower the score. More than 35
                // anomaly lines, early and late together, add all the lines and cap the score at
                // 0.8.
                if (Math.Abs(Location.Lat) < 70)
                {
                    if (deviationlogs.Count > 35)
                    {
                        foreach (string log in deviationlogs)
                        {
                            check.Logs.Add(log);
                        }
                        if (check.DataIntegrity > 0.8)
                            check.DataIntegrity = 0.8;
                    }
                }
                // The GHI checks run only if at least one value is positive. An empty or all-zero
                // series leaves HasGHI unset.
                if (!timeseriesGHI.All(d => d <= 0))
                {
                    check.HasGHI = true;
                    try
                    {
                        // Hands the hourly GHI series and the location's coordinates, timezone and
                        // height to the splitter. A failed CheckForSync caps the score at 0.4 and
                        // clears CanBeSynced. Any exception here is logged and does not stop the
                        // remaining checks.
                        MinuteSplitter splitter = new MinuteSplitter();
                        splitter.SetLocationInfo(info);
                        splitter.SetInputData(wbv.Content.TimeSteps.Select(ts => ts.G).ToList());
                        if (!splitter.CheckForSync())
                        {
                            if (check.DataIntegrity > 0.4)
                                check.DataIntegrity = 0.4;
                            check.CanBeSynced = false;
                        }
                        var hd = splitter.ListOfHourValues;
                        if (hd.Any(a => a > 0))
                        {
                            bool identical = true;
                            // Compares the splitter's hourly values with the file over the file's
                            // length. Any single difference sets NeedsSyncCorrection and caps the
                            // score at 0.7. A shorter splitter list throws, and the inner catch
                            // logs it.
                            for (int d = 0; d < timeseriesGHI.Length; d++)
                            {
                                if (hd[d] != timeseriesGHI[d])
                                {
                                    identical = false;
                                    break;
                                }
                            }
                            if (!identical)
                            {
                                check.NeedsSyncCorrection = true;
                                if (check.DataIntegrity > 0.7)
                                    check.DataIntegrity = 0.7;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        check.Logs.Add(ex.Message ?? "");
                    }



                    // Long GHI zero runs are penalised with the lowest cap, 0.3, but like the peak
                    // check only below 70 degrees of latitude.
                    if (wronghoursghi.Count > 0)
                    {
                        if (Math.Abs(Location.Lat) < 70)
                        {
                            foreach (int h in wronghoursghi)
                            {
                                check.Logs.Add($"GHI with value 0 for more than 24 hours at hour {h}");
                            }
                            if (check.DataIntegrity > 0.3)
                                check.DataIntegrity = 0.3;
                        }
                    }
                }
                // A temperature series with no value above zero, such as one that stays at or
                // below zero all year, is treated as absent. Its zero runs are then not reported
                // either.
                if (!timeseriesT.All(d => d <= 0))
                {
                    check.HasTemp = true;
                    if (wronghourst.Count > 0)
                    {
                        foreach (int h in wronghourst)
                        {
                            check.Logs.Add($"Temperature with value 0 more than 24 hours at hour {h}");
                        }
                        if (check.DataIntegrity > 0.7)
                            check.DataIntegrity = 0.7;
                    }
                }
                // Humidity and wind below follow the temperature rule, but their zero runs only
                // cap the score at 0.9.
                if (!timeseriesRelH.All(d => d <= 0))
                {
                    check.HasRHI = true;
                    if (wronghoursrelh.Count > 0)
                    {
                        foreach (int h in wronghoursrelh)
                        {
                            check.Logs.Add($"Relative humidity with value 0 more than 24 hours at hour {h}");
                        }
                        if (check.DataIntegrity > 0.9)
                            check.DataIntegrity = 0.9;
                    }
                }
                if (!timeseriesWind.All(d => d <= 0))
                {
                    check.HasWind = true;
                    if (wronghourswind.Count > 0)
                    {
                        foreach (int h in wronghourswind)
                        {
                            check.Logs.Add($"Wind speed with value 0 more than 24 hours at hour {h}");
                        }
                        if (check.DataIntegrity > 0.9)
                            check.DataIntegrity = 0.9;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as an unreadable file, is logged. The check is returned with
                // whatever was set before the failure.
                check.Logs.Add($"{ex.Message}");
            }



            return check;
        }

        /// <summary>
        /// True only when DSource contains the tested source string and the period is exactly 1996
        /// to 2015. Both conditions are needed.
        /// </summary>
        private bool MN81As82LocCheck(Location loc)
        {
            if (loc.DSource.Contains("Meteonorm 8.2"))
            {
                if (loc.GStart == 1996 && loc.GEnd == 2015)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when cancelled, or when any error was logged under this method's name. The
        /// catch in the first loop logs with exactly that name, so one failing location makes the
        /// result false even though the loop continues. The first pass reports progress from
        /// startingpercentage to maxpercentage - 10, and the second pass covers the last 10 points.
        /// </summary>
        private bool CheckAllForUpdatesAndImport(int maxpercentage, int startingpercentage)
        {
            SetProgress(ProgressBar[Phase], 1, "");
            int iwbvfiles = 2;
            int cwbvfiles = AllWbvFilesAsLocation.Count();
            // Timezone data is loaded once and reused by every EvaluateUpdates call and by the
            // second pass.
            IANATimezoneInfos tz = new IANATimezoneInfos();
            var timezonesdat = tz.GetAllTimeZones();
            AddLog("Process locations", "CheckAllForUpdatesAndImport", "Info");
            foreach (Location wbvLocation in AllWbvFilesAsLocation)
            {
                if (IsCancelled)
                    return false;
                try
                {
                    RaiseProgress(iwbvfiles, maxpercentage - 10, startingpercentage, cwbvfiles, "Processing Locations");
                    iwbvfiles++;
                    // A file already linked to a database entry is skipped when it compares
                    // identical, and counted as unchanged. If it is identical but flagged by
                    // MN81As82LocCheck, a correction finding is added unless a finding for that
                    // entry exists. When such a finding already exists, the location falls through
                    // to the name matching below.
                    if (!string.IsNullOrEmpty(wbvLocation.FileName))
                    {
                        var isinDb = IsThisFileInDatabase(wbvLocation.FileName);
                        if (isinDb.Item1)
                        {
                            var c = CheckAndCompareLocations(wbvLocation, isinDb.Item2);
                            if (c.identical)
                            {
                                if (!MN81As82LocCheck(isinDb.Item2))
                                {
                                    Information.Unchanged++;
                                    continue;
                                }
                                else
                                {
                                    if(!Findings.Any(f => f.Location == isinDb.Item2))
                                    {
                                        AddMN82CorrectionFinding(isinDb.Item2);
                                        continue;
                                    }
                                }
                                
                            }
                            // The file location takes the database ID, so that later comparisons
                            // and updates refer to the same record.
                            wbvLocation.ID = isinDb.Item2.ID;
                        }
                    }
                    // A match needs the same name after ReplaceUmlaute, compared
                    // case-insensitively, the same country compared case-insensitively, and equal
                    // GStart and GEnd.
                    var duplicateCheck = AllLocationsInCurrentDb.Where(l =>
                       String.Compare(ReplaceUmlaute(l.Name), ReplaceUmlaute(wbvLocation.Name), true) == 0 &&
                       String.Compare(l.Country, wbvLocation.Country, true) == 0 &&
                       wbvLocation.GStart == l.GStart && wbvLocation.GEnd == l.GEnd
                    ).ToList();
                    if (duplicateCheck != null)
                    {
                        if (duplicateCheck.Count() > 0)
                        {
                            FindingEntry finding = new FindingEntry();
                            finding.Location = wbvLocation;

                            List<LocationCheck> suggestions = new List<LocationCheck>();
                            foreach (var loc in duplicateCheck)
                            {
                                var check = CheckAndCompareLocations(wbvLocation, loc);
                                suggestions.Add(check);

                            }

                            // When every match is identical, no finding is made and the correction
                            // check further down is skipped for this file.
                            if (suggestions.All(c => c.identical))
                                continue;

                            // Only the orders 2, 3, 0 and -1 produce a finding below. Any other
                            // value adds nothing, apart from the correction check.
                            int order = SuggestActionsForChecks(suggestions);

                            if (order == 2)
                            {

                                finding.SetAction(2);
                                // If no suggestion has a non-zero action, All over the empty
                                // selection is true, and the finding is labelled as coupling.
                                if (suggestions.Where(c => c.suggestedAction != 0).All(c => c.onlyFilenameIsDifferent))
                                {
                                    finding.ShortDescription = "Couple file and dbentry";
                                }
                                else
                                {
                                    finding.ShortDescription = "Update";
                                }
                                bool Mn81CorrectionNeeded = false;
                                // The last suggestion's ObjB is corrected before CreateChangelist
                                // copies it. The copied candidate therefore already carries the
                                // replaced DSource and confidence 9.
                                if (suggestions.All(c => MN81As82LocCheck(c.ObjA) && MN81As82LocCheck(c.ObjB)))
                                {
                                    Mn81CorrectionNeeded = true;
                                    suggestions.LastOrDefault().suggestedActionConfidence = 9;
                                    suggestions.LastOrDefault().ObjB.DSource = "Meteonorm 8.1";

                                }

                                finding.ChangeCandidates = CreateChangelist(suggestions, finding);
                                
                                DuplicateLocation tempob = EvaluateUpdates(suggestions, timezonesdat, tz);
                                UpdatePreCheck(suggestions, tempob, finding);
                                if (Mn81CorrectionNeeded)
                                {
                                    finding.ChangeCandidates.LastOrDefault().DetailLog.Add($"This location was created with MN8.1 but is declared as MN82 location.");
                                    tempob.Confidence = 9;
                                }
                                ApplyUpdatesToChangeList(tempob, finding, Mn81CorrectionNeeded);
                                AddToFindings(finding);
                            }
                            if (order == 3)
                            {
                                // A file that is already in the database is counted as unchanged
                                // instead of being proposed for import.
                                if (IsThisFileInDatabase(finding.Location.FileName).Item1)
                                {
                                    Information.Unchanged += 1;
                                }
                                else
                                {
                                    // Failed metadata sets confidence 0 and logs the reasons, but
                                    // the action stays 3.
                                    var check = CheckForValidMetadata(finding.Location);
                                    if (!check.Item1)
                                    {
                                        finding.DetailLog.AddRange(check.Item2);
                                        finding.Confidence = 0;
                                    }
                                    finding.SetAction(3);
                                    finding.ShortDescription = "Import";
                                    finding.ChangeCandidates = CreateChangelist(suggestions, finding);
                                    DuplicateLocation tempob = EvaluateUpdates(suggestions, timezonesdat, tz);
                                    ApplyUpdatesToChangeList(tempob, finding);
                                    AddToFindings(finding);
                                }
                            }
                            // Orders 0 and -1 are handled identically: action 0 with confidence
                            // 99.
                            if (order == 0)
                            {
                                finding.SetAction(0);
                                finding.ChangeCandidates = CreateChangelist(suggestions, finding);
                                finding.Confidence = 99;
                                DuplicateLocation tempob = EvaluateUpdates(suggestions, timezonesdat, tz);
                                ApplyUpdatesToChangeList(tempob, finding);
                                AddToFindings(finding);
                            }
                            if (order == -1)
                            {
                                finding.SetAction(0);
                                finding.ChangeCandidates = CreateChangelist(suggestions, finding);
                                finding.Confidence = 99;
                                DuplicateLocation tempob = EvaluateUpdates(suggestions, timezonesdat, tz);
                                ApplyUpdatesToChangeList(tempob, finding);
                                AddToFindings(finding);
                            }
                            // Whatever the order, the first matching database entry gets a
                            // correction finding when it is flagged and has none yet.
                            if(MN81As82LocCheck(duplicateCheck.FirstOrDefault()))
                            {
                                if(!Findings.Any(f => f.Location == duplicateCheck.FirstOrDefault()))
                                {
                                    AddMN82CorrectionFinding(duplicateCheck.FirstOrDefault());
                                }
                            }
                        }
                        else
                        {
                            // A file with no name match becomes a "New WBV File" finding, unless
                            // one exists for it or its file name is already in the database. A
                            // DoubleCheckImport score of 0 turns it into action 0 with confidence
                            // 0, and any other score into an import with that score as confidence.
                            if (!Findings.Any(f => f.Location == wbvLocation))
                            {
                                FindingEntry finding = new FindingEntry();
                                finding.Location = wbvLocation;
                                if (IsThisFileInDatabase(finding.Location.FileName).Item1)
                                {
                                    Information.Unchanged += 1;
                                }
                                else
                                {
                                    finding.ShortDescription = "New WBV File";
                                    var checkp = DoubleCheckImport(wbvLocation);
                                    if (checkp.Item1 == 0)
                                    {
                                        finding.DetailLog.AddRange(checkp.Item2);
                                        finding.SetAction(0);
                                        finding.Confidence = 0;
                                    }
                                    else
                                    {
                                        finding.DetailLog.AddRange(checkp.Item2);
                                        finding.SetAction(3);
                                        finding.Confidence = checkp.Item1;
                                    }
                                    finding.HasWbvFile = true;
                                    finding.IsInDatabase = false;
                                    if (!string.IsNullOrEmpty(finding.Location.FileName))
                                        finding.WbvInfo = new FileInfo(finding.Location.FileName);
                                    AddToFindings(finding);
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // The first frame of the exception's own trace is where it was thrown,
                    // possibly inside a called method. Its file position goes into the log entry
                    // and is 0 without debug symbols.
                    StackTrace st = new StackTrace(ex, true);
                    StackFrame frame = st.GetFrame(0);
                    int line = frame.GetFileLineNumber();
                    AddLog($"Could not CheckUp WBV-Location for {wbvLocation.Name} : {ex.Message} {ex.InnerException?.Message} {ex.InnerException} [line{line}]", "CheckAllForUpdatesAndImport", "Error");
                }
            }
            // The second pass reuses the counter from 0 for its own progress range.
            iwbvfiles = 0;
            int cdbfiles = AllLocationsInCurrentDb.Count;
            foreach (var dbfile in AllLocationsInCurrentDb)
            {
                if (IsCancelled)
                    return false;
                RaiseProgress(iwbvfiles, maxpercentage, maxpercentage - 10, cdbfiles, "Processing Locations");
                iwbvfiles++;

                // Entries that IsDbIdAlreadyInFindings reports for their id with the argument 2
                // get no further finding here.
                if (IsDbIdAlreadyInFindings(dbfile.ID.ToString(), 2))
                    continue;

                // Looks up the timezone from the coordinates and converts it to the offset form
                // stored in TZone. A mismatch only counts when the conversion reports success in
                // Item2.
                var tz2 = GeoTimeZone.TimeZoneLookup.GetTimeZone(dbfile.Lat, dbfile.Lon);
                var loctz = tz.GetTimeZoneInformation(tz2, timezonesdat, dbfile, true);
                if (dbfile.TZone != loctz.Item1.TZoneAsUsedInLocation && loctz.Item2)
                {
                    FindingEntry finding = new FindingEntry();
                    finding.Location = dbfile;
                    finding.SetAction(2);
                    finding.Confidence = 9;
                    finding.ShortDescription = "Timezone Update";
                    if (!string.IsNullOrEmpty(dbfile.FileName))
                        finding.HasWbvFile = true;
                    finding.IsInDatabase = true;
                    if (!string.IsNullOrEmpty(finding.Location.FileName))
                        finding.WbvInfo = new FileInfo(finding.Location.FileName);

                    // The coordinates go through ToString, which follows the current culture, so a
                    // decimal comma is replaced by a dot in the text.
                    finding.DetailLog.Add($"The current Db Entry has a deviation to UTC0 of {dbfile.TZone}. Determined timezone for {dbfile.Name} is {tz2.Result}. Deviation to UTC0 should be updated from {dbfile.TZone} to {loctz.Item1.TZoneAsUsedInLocation}. See : https://www.timeanddate.com/time/zone/@{dbfile.Lat.ToString().Replace(",", ".")},{dbfile.Lon.ToString().Replace(",", ".")}");
                    finding.Location.TZone = loctz.Item1.TZoneAsUsedInLocation;
                    // A file that is recorded but gone is cleared from the entry in both branches.
                    // When the lower-cased DSource contains the tested source name, the entry is
                    // decoupled and keeps action 2. Otherwise the finding becomes "Missing file"
                    // with action 1.
                    if (!string.IsNullOrEmpty(finding.Location.FileName) && !File.Exists(finding.Location.FileName))
                    {
                        finding.IsInDatabase = true;
                        finding.HasWbvFile = false;
                        if (dbfile.DSource.ToLower().Contains("meteonorm"))
                        {
                            finding.ShortDescription = "Timezone Update & Decouple file and database entry";
                            finding.DetailLog.Add("The current assigned file does not exist anymore - decouple file and database-entry. (Path : " + dbfile.FileName + ")");
                            finding.Location.FileName = string.Empty;
                        }
                        else
                        {
                            finding.DetailLog.Add("The current assigned file does not exist anymore and could not be recreated. (Path : " + dbfile.FileName + ")");
                            finding.ShortDescription = "Missing file";
                            finding.SetAction(1);
                            finding.Location.FileName = string.Empty;
                        }
                    }
                    AddToFindings(finding);
                }
                else if (!string.IsNullOrEmpty(dbfile.FileName) && !File.Exists(dbfile.FileName))
                {
                    FindingEntry finding = new FindingEntry();
                    finding.Location = dbfile;
                    finding.Confidence = 9;
                    finding.IsInDatabase = true;
                    finding.HasWbvFile = false;
                    if (dbfile.DSource.ToLower().Contains("meteonorm"))
                    {
                        finding.DetailLog.Add("The current assigned file does not exist anymore - decouple file and database-entry. (Path : " + dbfile.FileName + ")");
                        finding.ShortDescription = "Decouple file and database entry";
                        finding.SetAction(2);
                        finding.Location.FileName = string.Empty;
                    }
                    else
                    {
                        finding.DetailLog.Add("The current assigned file does not exist anymore and could not be recreated. (Path : " + dbfile.FileName + ")");
                        finding.ShortDescription = "Missing file";
                        finding.SetAction(1);
                        finding.Location.FileName = string.Empty;
                    }
                    AddToFindings(finding);
                }
            }
            // The per-location errors from the first loop are not counted until both passes are
            // done.
            if (ErrorCount(System.Reflection.MethodBase.GetCurrentMethod().Name) > 0)
                return false;
            return true;
        }
    }

}
