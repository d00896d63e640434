/*
 * Rates hourly weather files and reconciles them with the location database during an update.
 * CheckForIntegrityOfClimateData reads a file's hourly series and lowers an integrity score
 * between 0 and 1 for absent columns, long runs of zeros, odd daily irradiation peak positions and
 * synchronization problems, collecting log messages alongside. CheckAllForUpdatesAndImport first
 * walks the file-based locations, matching each to database entries by file path and then by name,
 * country and year range, and turns differences into FindingEntry objects with an action,
 * confidence and change candidates. It then walks the database locations not yet covered by a
 * finding to flag disagreeing timezone offsets and stored paths whose files are gone. Both passes
 * stop early when IsCancelled is set.
 */
using CircularProgressBar;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Helper;
using QuareTix.MeteoSyn.Api.Models;
using QuareTix.MeteoSyn.Api.Models.Timezone;
using log4net;
using Newtonsoft.Json;
using BrideDex;
using BrideDex.MinuteSplitter;
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TimeZoneConverter;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Models
{
    public partial class DatabaseCompleteUpdate
    {
        #region Import Process

        /// <summary>
        /// Returns a status object instead of throwing: a failure after the start, including file
        /// reading, is caught at the end and its message added to Logs, leaving whichever flags and
        /// score were set before it. DataIntegrity starts at 1 and each later check only lowers it
        /// to a cap, so the final value is the smallest cap reached, whatever the order of the
        /// checks.
        /// </summary>
        public static LocationIntegrityCheck CheckForIntegrityOfClimateData(Location Location)
        {
            //check if path is empty
            //if not take file-object and check, if it is a valid wbv-file
            //check for symmetry of the daily irradiation peak
            LocationIntegrityCheck status = new LocationIntegrityCheck();
            try
            {
                // A missing name or a missing file leaves ValidFile false and DataIntegrity at its
                // default without reading any content.
                if (string.IsNullOrEmpty(Location.FileName))
                {
                    status.ValidFile = false;
                    status.Logs.Add("No filename");
                    return status;
                }
                if (!File.Exists(Location.FileName))
                {
                    status.ValidFile = false;
                    status.Logs.Add("File does not exist");
                    return status;
                }
                status.ValidFile = true;
                status.DataIntegrity = 1;
                // A zero P10 or P90 caps the score at 0.9 before the content is even read.
                if (Location.P10 == 0 || Location.P90 == 0)
                    status.DataIntegrity = 0.9;


                // The four series arrays get one slot per time step; arrDayData is reused as a
                // 24-hour window of G values that is evaluated each time it fills.
                var wbvFileTest = WbvFileReader.GetFileContent(Location.FileName);
                double[] arrG = new double[wbvFileTest.Content.TimeSteps.Length];
                double[] arrT = new double[wbvFileTest.Content.TimeSteps.Length];
                double[] arrF = new double[wbvFileTest.Content.TimeSteps.Length];
                double[] arrH = new double[wbvFileTest.Content.TimeSteps.Length];
                var iCountG = 0;
                var iCountT = 0;
                var iCountH = 0;
                var iCountF = 0;
                List<int> lstPosG = new List<int>();
                double[] arrDayData = new double[24];
                int iHourCount = 0;
                int iDayCount = 1;
                List<int> lstPosT = new List<int>();
                List<int> lstPosH = new List<int>();
                List<int> lstPosF = new List<int>();
                // Set per day below: iDayPeakPos to the index of the day's first positive hour,
                // firstDayPosGHI to the index of the day's maximum and lastDayPosGHI to the index
                // of its last positive hour.
                var iDayPeakPos = 0;
                var firstDayPosGHI = 0;
                var lastDayPosGHI = 0;
                double averagePeak = 0;
                int iAlarmHoursForEarlyPeak = 0;
                int iAlarmHoursForLatePeak = 0;
                double percentagePos = 0;
                List<string> lstAnomaliesTotal = new List<string>();
                List<double> lstPercentages = new List<double>();
                // Built from the location's coordinates, timezone and altitude and handed to the
                // minute splitter for the synchronization check further down.
                var xLocInfo = new LocationInfo()
                {
                    Latitude = Location.Lat,
                    Longitude = Location.Lon,
                    Timezone = Location.TZone,
                    Height = Location.Alt
                };

                for (int i = 0; i < wbvFileTest.Content.TimeSteps.Length; i++)
                {

                    arrG[i] = wbvFileTest.Content.TimeSteps[i].G;
                    arrT[i] = wbvFileTest.Content.TimeSteps[i].T;
                    arrH[i] = wbvFileTest.Content.TimeSteps[i].H;
                    arrF[i] = wbvFileTest.Content.TimeSteps[i].F;
                    // The hour counter runs independently of i, so a file whose step count is not
                    // a multiple of 24 leaves its last partial day unchecked.
                    arrDayData[iHourCount] = arrG[i];
                    iHourCount++;
                    if (iHourCount > 23)
                    {
                        //check,for the distribution pattern of the GHI -> per day
                        try
                        {
                            // Any exception in this block, such as the integer division by zero
                            // when a day has exactly one positive hour (first and last positive
                            // index equal), is swallowed, so that day adds no anomaly and no
                            // percentage.
                            averagePeak = arrDayData.Max();
                            double firstPositiveValue = arrDayData.Where(ghi => ghi > 0).FirstOrDefault();
                            // IndexOf returns the first cell equal to the first positive value,
                            // which is that hour itself because all earlier cells are not
                            // positive.
                            iDayPeakPos = Array.IndexOf(arrDayData, firstPositiveValue);
                            // LastIndexOf of the last positive value likewise gives the last
                            // positive hour of the day.
                            lastDayPosGHI = Array.LastIndexOf(arrDayData, arrDayData.Where(ghi => ghi > 0).LastOrDefault());
                            // If the maximum occurs more than once, the earliest hour holding it
                            // is used.
                            firstDayPosGHI = Array.IndexOf(arrDayData, averagePeak);
                            var midTime = (lastDayPosGHI - iDayPeakPos) / 2;
                            var posInDay = firstDayPosGHI % 24;
                            // Share of the day's positive-GHI span at which the maximum falls, in
                            // integer arithmetic. For example, first positive hour 6, maximum at
                            // hour 12 and last positive hour 18 give (12-6)*100/(18-6) = 50. A
                            // day without any positive hour is left out of the checks below.
                            percentagePos = ((firstDayPosGHI - iDayPeakPos) * 100) / (lastDayPosGHI - iDayPeakPos);
                            // With the 80/20 bounds, a day with positive hours 6 to 18 is flagged
                            // late for a maximum at hour 16 (100/12 = 83) and early for one at
                            // hour 8 (200/12 = 16); hours 9 to 15 give 25 to 75 and pass.
                            if (averagePeak > 0 && percentagePos > 80)
                            {
                                // The reported hour is 24*(day-1) plus the hour of the maximum,
                                // because iHourCount is 24 at this point; a maximum at hour 13 on
                                // day 3 is reported as hour 61.
                                lstAnomaliesTotal.Add("GHI irradiation peak anomaly at hour " + (iHourCount * (iDayCount - 1) + firstDayPosGHI) + " : unusual late peak of irradation at " + percentagePos + "%");
                                iAlarmHoursForLatePeak += 1;
                            }

                            if (averagePeak > 0 && percentagePos < 20)
                            {
                                iAlarmHoursForEarlyPeak += 1;
                                lstAnomaliesTotal.Add("GHI irradiation peak anomaly at hour " + (iHourCount * (iDayCount - 1) + firstDayPosGHI) + " : unusual early peak of irradation at " + percentagePos + "%");
                            }
                            if (averagePeak > 0)
                                lstPercentages.Add(percentagePos);

                        }
                        catch (System.Exception ex)
                        {

                        }

                        //after 24 hours, return back to iHourCount == 0
                        iHourCount = 0;
                        // iDayCount starts at 1, so the first day contributes offset 0 to the
                        // reported hour.
                        iDayCount += 1;
                    }


                    // Each of the four counters measures the current run of exact zeros and
                    // restarts on any other value, negative ones included.
                    if (arrG[i] == 0)
                    {
                        iCountG += 1;
                    }
                    else
                    {
                        iCountG = 0;
                    }

                    if (arrT[i] == 0)
                    {
                        iCountT += 1;
                    }
                    else
                    {
                        iCountT = 0;
                    }

                    if (arrH[i] == 0)
                    {
                        iCountH += 1;
                    }
                    else
                    {
                        iCountH = 0;
                    }

                    if (arrF[i] == 0)
                    {
                        iCountF += 1;
                    }
                    else
                    {
                        iCountF = 0;
                    }

                    // Once a run passes 24 steps the current index is recorded and the counter
                    // restarts, so a run of 60 zeros records the indices of its 25th and 50th
                    // zero, not where the run starts.
                    if (iCountG > 24)
                    {
                        lstPosG.Add(i);
                        iCountG = 0;
                    }

                    if (iCountT > 24)
                    {
                        lstPosT.Add(i);
                        iCountT = 0;
                    }

                    if (iCountH > 24)
                    {
                        lstPosH.Add(i);
                        iCountH = 0;
                    }

                    if (iCountF > 24)
                    {
                        lstPosF.Add(i);
                        iCountF = 0;
                    }
                }

                // Peak anomalies only count when more than 35 days were flagged and absolute
                // latitude is below 70; then every message is logged and the score is capped at
                // 0.8.
                if (Math.Abs(Location.Lat) < 70 && lstAnomaliesTotal.Count > 35)
                {
                    foreach (var item in lstAnomaliesTotal)
                    {
                        status.Logs.Add(item);
                    }

                    if (status.DataIntegrity > 0.8)
                    {
                        status.DataIntegrity = 0.8;
                    }
                }

                // A series counts as present only if some value is positive; an all-zero or
                // all-negative G series skips the HasGHI flag, the sync check and the zero-run
                // penalty.
                if (arrG.All(d => d <= 0) != false) { } else
                {
                    status.HasGHI = true;
                    try
                    {
                        // The splitter gets the raw hourly G values plus the location info; a
                        // failed CheckForSync caps the score at 0.4 and marks the data as not
                        // syncable.
                        var minSplit = new MinuteSplitter();
                        minSplit.SetLocationInfo(xLocInfo);
                        minSplit.SetInputData(wbvFileTest.Content.TimeSteps.Select(ts => ts.G).ToList());
                        if (!minSplit.CheckForSync())
                        {
                            if (status.DataIntegrity > 0.4)
                            {
                                status.DataIntegrity = 0.4;
                            }

                            status.CanBeSynced = false;
                        }

                        // When the splitter exposes hour values with a positive entry, they are
                        // compared position by position with the original G series over arrG's
                        // length; the first mismatch marks the file as needing sync correction and
                        // caps the score at 0.7.
                        if (minSplit.ListOfHourValues != null)
                        {
                            var lstGValues = minSplit.ListOfHourValues;
                            if (lstGValues.Any(a => a > 0))
                            {                                
                                var isArraySame = true;
                                for (int i = 0; i < arrG.Length; i++)
                                {
                                    if (lstGValues[i] != arrG[i])
                                    {
                                        isArraySame = false;
                                        break;
                                    }
                                }

                                if (!isArraySame)
                                {
                                    status.NeedsSyncCorrection = true;
                                    if (status.DataIntegrity > 0.7)
                                    {
                                        status.DataIntegrity = 0.7;
                                    }
                                }
                            }                            
                        }
                    }
                    catch (Exception ex)
                    {
                        // Splitter errors are logged, HasGHI stays set and the zero-run check
                        // below still runs.
                        status.Logs.Add(ex.Message ?? "");
                    }

                    // Same latitude limit as the peak check: long zero runs of G cap the score at
                    // 0.3 only when absolute latitude is below 70.
                    if (lstPosG.Count > 0 && Math.Abs(Location.Lat) < 70)
                    {
                        foreach (var pos in lstPosG)
                        {
                            status.Logs.Add("GHI with value 0 for more than 24 _persistentData at hour " + pos);
                        }

                        if (status.DataIntegrity > 0.3)
                        {
                            status.DataIntegrity = 0.3;
                        }
                    }
                }

                // A temperature series with no positive value, such as a site that never rises
                // above 0, is treated as absent, so HasTemp stays false and its zero runs are not
                // penalized; otherwise each recorded run is logged and the score capped at 0.7.
                if (arrT.All(d => d <= 0) != false)
                {
                }
                else
                {
                    status.HasTemp = true;
                    if (lstPosT.Count > 0)
                    {
                        foreach (var pos in lstPosT)
                        {
                            status.Logs.Add("Temperature with value 0 more than 24 _persistentData at hour " + pos);
                        }

                        if (status.DataIntegrity > 0.7)
                        {
                            status.DataIntegrity = 0.7;
                        }
                    }
                }

                // Humidity follows the same rule as temperature, with a milder cap of 0.9 for zero
                // runs.
                if (arrH.All(d => d <= 0) != false)
                {
                }
                else
                {
                    status.HasRHI = true;
                    if (lstPosH.Count > 0)
                    {
                        foreach (var pos in lstPosH)
                        {
                            status.Logs.Add("Relative humidity with value 0 more than 24 _persistentData at hour " + pos);
                        }

                        if (status.DataIntegrity > 0.9)
                        {
                            status.DataIntegrity = 0.9;
                        }
                    }
                }

                // Wind speed likewise: present only with some positive value, zero runs capping
                // the score at 0.9.
                if (arrF.All(d => d <= 0) != false) { }
                else
                {
                    status.HasWind = true;
                    if (lstPosF.Count > 0)
                    {
                        foreach (var pos in lstPosF)
                        {
                            status.Logs.Add("Wind speed with value 0 more than 24 _persistentData at hour " + pos);
                        }

                        if (status.DataIntegrity > 0.9)
                        {
                            status.DataIntegrity = 0.9;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reading or parsing failures land here; flags set before the failure stay as they
                // are.
                status.Logs.Add(ex.Message);
            }
            return status;
        }


        /// <summary>
        /// Checks for MN81 flaw introduced by WBV Generator which labeles MN81 as MN82 and vice versa.
        /// Assumes that you searched for identical location by name.
        /// </summary>
        /// <param name="loc"></param>
        /// <returns></returns>
        private bool MN81As82LocCheck(Location loc)
        {
            // Matches only when the source label contains the 8.2 text (case-sensitive) and the
            // start and end years are exactly this pair.
            return loc.DSource.Contains("Meteonorm 8.2") && loc.GStart == 1996 && loc.GEnd == 2015;            
        }

        /// <summary>
        /// Returns false when cancelled or when an error was logged under this method's name during
        /// the run, otherwise true; the results themselves are delivered through Findings,
        /// Information.Unchanged and the log.
        /// </summary>
        private bool CheckAllForUpdatesAndImport(int maxpercentage, int startingpercentage)
        {
            ///the idea is to
            ///check all files first
            // if file-content has changed -> update License(?), update file, reimport file
            // if file hasn´t changed, but content
            // if file hasn´t changed, but metadata
            SetProgress(ProgressBar[Phase], 1, "");
            // First-pass progress runs from startingpercentage up to maxpercentage - 10; the last
            // 10 points are reported by the database pass.
            var item = 2;
            // property counting is very slow
            var itemCount = AllWbvFilesAsLocation.Count();
            AddLog("Process locations", MethodInfo.GetCurrentMethod().Name, "Info");
            foreach (var wbvLocation in AllWbvFilesAsLocation)
            {
                if (IsCancelled)        //for cancelation use
                {
                    return false;
                }
                try
                {
                    RaiseProgress(item, maxpercentage - 10, startingpercentage, itemCount, "Processing Locations");
                    item++;
                    
                    // Locations without a file name skip the path lookup and go straight to the
                    // name-based duplicate search.
                    if (!string.IsNullOrEmpty(wbvLocation.FileName))
                    {
                        // Item1 tells whether a database entry uses this file path and Item2 is
                        // that entry.
                        var isInDb = IsThisFileInDatabase(wbvLocation.FileName);
                        if (isInDb.Item1)
                        {                            
                            if (CheckAndCompareLocations(wbvLocation, isInDb.Item2).identical)
                            {
                                
                                // An identical entry is left alone unless it carries the mislabel
                                // signature; then a correction finding is added once per database
                                // location and the loop moves on.
                                if (!MN81As82LocCheck(isInDb.Item2))
                                {
                                    //nothing needs to be done
                                    Information.Unchanged++;
                                    continue;
                                }
                                else //only in case of MN81/82 Mislabeling at previous versions of the WBV generator
                                {
                                    //check on detailed location : if found it exists the finding entry
                                    //if it does not exist - someone else independently found this missing file already - so we would need to check for both mislabeling options now
                                    if (!Findings.Any(f => f.Location == isInDb.Item2))
                                    {
                                        AddMN82CorrectionFinding(isInDb.Item2);
                                        continue;
                                    }
                                }
                            }

                            // Reached for entries that differ, or for a mislabeled identical entry
                            // whose correction finding already exists; the file location then
                            // carries the matching row's ID into the comparisons below.
                            wbvLocation.ID = isInDb.Item2.ID;                            
                        }
                    }
                    
                    // Candidates must match on name after ReplaceUmlaute ignoring case, on country
                    // ignoring case, and on both GStart and GEnd; the file path plays no part
                    // here.
                    var duplicateCheck = AllLocationsInCurrentDb.Where(l =>
                        string.Compare(ReplaceUmlaute(l.Name), ReplaceUmlaute(wbvLocation.Name), true) == 0 &&
                        string.Compare(l.Country, wbvLocation.Country, true) == 0 &&
                        wbvLocation.GStart == l.GStart &&
                        wbvLocation.GEnd == l.GEnd).ToList();

                    if (duplicateCheck != null && duplicateCheck.Count() > 0)
                    {
                        FindingEntry finding = new FindingEntry();
                        finding.Location = wbvLocation;
                        List<LocationCheck> checks = new List<LocationCheck>();
                        foreach (var l in duplicateCheck)
                        {
                            checks.Add(CheckAndCompareLocations(wbvLocation, l));
                        }

                        // If the file matches every candidate exactly, nothing is recorded for it.
                        if (checks.All(c => c.identical))
                        {
                            continue;
                        }

                        // The combined code from SuggestActionsForChecks selects one of the
                        // branches below (2, 3, 0 or -1); any other value adds no finding but
                        // still reaches the mislabel check and the continue.
                        var suggestedAction = SuggestActionsForChecks(checks);
                        if (suggestedAction == 2)
                        {
                            finding.SetAction(2);
                            // Only checks with a non-zero suggested action are considered; if each
                            // of them differs solely in file name, the finding just links file and
                            // entry.
                            if (checks.Where(c => c.suggestedAction != 0).All(c => c.onlyFilenameIsDifferent))
                            {
                                finding.ShortDescription = "Couple file and dbentry";
                            }
                            else
                            {
                                finding.ShortDescription = "Update";
                            }

                            var isMN81Mislabelfix = false;
                            // When both sides of every check carry the mislabel signature, the
                            // last check gets confidence 9 and its ObjB is relabeled to the 8.1
                            // source before the change list is built from the checks.
                            if (checks.All(c => MN81As82LocCheck(c.ObjA) && MN81As82LocCheck(c.ObjB)))
                            {
                                isMN81Mislabelfix = true;
                                checks.LastOrDefault().suggestedActionConfidence = 9;
                                checks.LastOrDefault().ObjB.DSource = "Meteonorm 8.1";
                            }

                            // For the mislabel case, the detail note and confidence 9 are set
                            // after UpdatePreCheck and before ApplyUpdatesToChangeList, which also
                            // receives the mislabel flag.
                            finding.ChangeCandidates = CreateChangelist(checks, finding);
                            var smallestDeviationInLocation = EvaluateUpdates(checks);
                            UpdatePreCheck(checks, smallestDeviationInLocation, finding);

                            if (isMN81Mislabelfix)
                            {
                                finding.ChangeCandidates.LastOrDefault().DetailLog.Add("This location was created with MN8.1 but is declared as MN82 location.");
                                smallestDeviationInLocation.Confidence = 9;
                            }

                            ApplyUpdatesToChangeList(smallestDeviationInLocation, finding, isMN81Mislabelfix);
                            AddToFindings(finding);
                        }

                        if (suggestedAction == 3)
                        {
                            //theoretically not possible anymore
                            if (IsThisFileInDatabase(finding.Location.FileName).Item1)
                            {
                                Information.Unchanged += 1;
                            }
                            else
                            {
                                // Metadata failing CheckForValidMetadata still yields an Import
                                // finding, but with confidence 0 and the reasons in its detail
                                // log.
                                var locData = CheckForValidMetadata(finding.Location);
                                if (!locData.Item1)
                                {
                                    //confidence is 0% - leave out of select with < 1 % not selectable
                                    finding.DetailLog.AddRange(locData.Item2);
                                    finding.Confidence = 0;
                                }
                                finding.SetAction(3);
                                finding.ShortDescription = "Import";                            
                                finding.ChangeCandidates = CreateChangelist(checks, finding);
                                var smallestDeviationInLocation = EvaluateUpdates(checks);
                                ApplyUpdatesToChangeList(smallestDeviationInLocation, finding);
                                AddToFindings(finding);
                            }
                        }

                        // Codes 0 and -1 are handled identically: action 0 with confidence 99 and
                        // the evaluated changes applied.
                        if (suggestedAction == 0)
                        {
                            finding.SetAction(0);
                            finding.ChangeCandidates = CreateChangelist(checks, finding);
                            finding.Confidence = 99;
                            var smallestDeviationInLocation = EvaluateUpdates(checks);
                            ApplyUpdatesToChangeList(smallestDeviationInLocation, finding);
                            AddToFindings(finding);
                        }

                        if (suggestedAction == -1)
                        {
                            finding.SetAction(0);
                            finding.ChangeCandidates = CreateChangelist(checks, finding);
                            finding.Confidence = 99;
                            var smallestDeviationInLocation = EvaluateUpdates(checks);
                            ApplyUpdatesToChangeList(smallestDeviationInLocation, finding);
                            AddToFindings(finding);
                        }

                        // Whatever branch ran, the first duplicate candidate is checked for the
                        // mislabel signature and gets a correction finding unless one already
                        // refers to it.
                        if (MN81As82LocCheck(duplicateCheck.FirstOrDefault()) && !Findings.Any(f => f.Location == duplicateCheck.FirstOrDefault()))
                        {
                            //only in case of MN81/82 Mislabeling at previous versions of the WBV generator
                            //check on detailed location : if found it exists the finding entry
                            //if it does not exist - someone else independently found this missing file already - so we would need to check for both mislabeling options now
                            AddMN82CorrectionFinding(duplicateCheck.FirstOrDefault());
                        }
                        // The duplicate path always ends here, so a file with name matches never
                        // reaches the new-file handling below.
                        continue;
                    }

                    // Files without name matches become new-file findings unless a finding for
                    // this location already exists or its path is already in the database.
                    if (!Findings.Any(f => f.Location == wbvLocation))
                    {
                        //check wbv file
                        FindingEntry finding = new FindingEntry();
                        finding.Location = wbvLocation;
                        if (IsThisFileInDatabase(finding.Location.FileName).Item1)
                        {
                            Information.Unchanged += 1;
                            continue;
                        }
                        finding.ShortDescription = "New WBV File";
                        var locData = DoubleCheckImport(wbvLocation);
                        // DoubleCheckImport returns a confidence and messages; confidence 0 makes
                        // the finding a non-selectable action 0, any other value an import
                        // carrying that confidence.
                        if (locData.Item1 == 0)
                        {
                            //confidence is 0% - leave out of select with < 1 % not selectable
                            finding.DetailLog.AddRange(locData.Item2);
                            finding.SetAction(0); //bit of gimmick - non selectables get wrote as "import " - but in it´s essence , if Name and Coordinates and City is more or less missing - it must be a "don´t import"
                            finding.Confidence = 0;
                        }
                        else
                        {
                            finding.DetailLog.AddRange(locData.Item2);
                            finding.SetAction(3);
                            finding.Confidence = locData.Item1;
                        }
                        finding.HasWbvFile = true;
                        
                        finding.IsInDatabase = false;
                        if (!string.IsNullOrEmpty(finding.Location.FileName))
                        {
                            // The file info is attached only when a path is set, so a location
                            // without a file name keeps WbvInfo unset.
                            finding.WbvInfo = new FileInfo(finding.Location.FileName);
                        }

                        AddToFindings(finding);                        
                    }
                }
                catch (Exception ex)
                {
                    {
                        // The line number comes from the exception's innermost frame and is 0 when
                        // no debug symbols are available; this error entry is counted by
                        // ErrorCount at the end, so one failed location makes the method return
                        // false while the loop continues.
                        var st = new StackTrace(ex, true);
                        var frame = st.GetFrame(0);
                        var line = frame.GetFileLineNumber();
                        AddLog($"Could not CheckUp WBV-Location for {wbvLocation.Name} : {ex.Message} {ex.InnerException?.Message} {ex.InnerException} [line{line}]", MethodInfo.GetCurrentMethod().Name, "Error");
                    }
                }
            }
            // Second pass: progress runs from maxpercentage - 10 to maxpercentage over all
            // database locations.
            item = 0;
            var itemMax = AllLocationsInCurrentDb.Count;
            var tzw = new TimezoneWrapper();

            foreach (var dbLoc in AllLocationsInCurrentDb)
            {
                if (IsCancelled)        //for cancelation use
                {
                    return false;
                }
                RaiseProgress(item, maxpercentage, maxpercentage - 10, itemMax, "Processing Locations");
                item++;
                // Database IDs already covered by a finding from the first pass are skipped.
                if (IsDbIdAlreadyInFindings(dbLoc.ID.ToString(),2,-99))
                {
                    continue;   //continue
                }
                // The offset lookup uses only the coordinates; when no timezone is found the entry
                // is judged on its file alone.
                var foundTimezone = tzw.TryGetStandardOffset(dbLoc.Lat, dbLoc.Lon, out double offset);

                //check on timezone offset
                if (dbLoc.TZone != offset && foundTimezone)
                {
                    // A stored offset that differs from the looked-up standard offset yields an
                    // update finding with confidence 9, and the new offset is written into
                    // finding.Location.
                    FindingEntry finding = new FindingEntry();
                    finding.Location = dbLoc;
                    finding.SetAction(2);//update
                    finding.Confidence = 9;
                    finding.ShortDescription = "Timezone Update";
                    if (!string.IsNullOrEmpty(dbLoc.FileName))
                    {
                        finding.HasWbvFile = true;
                    }
                    finding.IsInDatabase = true;
                    if (!string.IsNullOrEmpty(finding.Location.FileName))
                    {
                        finding.WbvInfo = new FileInfo(finding.Location.FileName);
                    }
                    // Coordinates are printed with commas replaced by dots so the message reads
                    // the same under cultures using a decimal comma.
                    finding.DetailLog.Add($"The current Db Entry has a deviation to UTC0 of {dbLoc.TZone}. Determined timezone-Offset for {dbLoc.Name} is {offset}. Deviation to UTC0 should be updated from {dbLoc.TZone} to {offset}. See : https://www.timeanddate.com/time/zone/@{dbLoc.Lat.ToString().Replace(",", ".")},{dbLoc.Lon.ToString().Replace(",", ".")}");
                    finding.Location.TZone = offset;
                    // A stored path whose file is gone also turns this finding into a decouple or
                    // missing-file case and clears the path; entries whose lower-cased DSource
                    // contains the checked source name keep action 2, others switch to action 1.
                    if (!string.IsNullOrEmpty(finding.Location.FileName) && !File.Exists(finding.Location.FileName))
                    {
                        finding.IsInDatabase = true;
                        finding.HasWbvFile = false;
                        if (dbLoc.DSource.ToLower().Contains("meteonorm"))
                        {
                            finding.ShortDescription = "Timezone Update & Decouple file and database entry";
                            finding.DetailLog.Add($"The current assigned file does not exist anymore - decouple file and database-entry. (Path : {dbLoc.FileName})");
                            finding.Location.FileName = string.Empty;
                        }
                        else
                        {
                            finding.DetailLog.Add($"The current assigned file does not exist anymore and could not be recreated. (Path : {dbLoc.FileName})");
                            finding.ShortDescription = "Missing file";
                            finding.SetAction(1); //ask 1//"Import, but could not be found, ask what to do",                            
                            finding.Location.FileName = string.Empty;
                        }
                    }
                    AddToFindings(finding);
                }
                else //no deviation in timezone but check for missing file
                {
                    // Without a timezone change, only a stored path pointing to a missing file
                    // yields a finding, with the same source-based choice between decoupling
                    // (action 2) and asking (action 1).
                    if (!string.IsNullOrEmpty(dbLoc.FileName) && !File.Exists(dbLoc.FileName))
                    {
                        FindingEntry finding = new FindingEntry();
                        finding.Location = dbLoc;
                        finding.Confidence = 9;
                        finding.IsInDatabase = true;
                        finding.HasWbvFile = false;
                        if (dbLoc.DSource.ToLower().Contains("meteonorm"))
                        {
                            finding.DetailLog.Add($"The current assigned file does not exist anymore - decouple file and database-entry. (Path : {dbLoc.FileName})");
                            finding.ShortDescription = "Decouple file and database entry";
                            finding.SetAction(2);
                            finding.Location.FileName = string.Empty;
                        }
                        else
                        {
                            finding.DetailLog.Add($"The current assigned file does not exist anymore and could not be recreated. (Path : {dbLoc.FileName})");
                            finding.ShortDescription = "Missing file";
                            finding.SetAction(1); //ask 1//"Import, but could not be found, ask what to do",
                            finding.Location.FileName = string.Empty;
                        }

                        AddToFindings(finding);
                    }
                }                
            }

            // Cancellation returns earlier; reaching here, the result is false if any error was
            // logged under this method's name, including those from the per-location catch.
            if (ErrorCount(MethodInfo.GetCurrentMethod().Name) > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }       



        #endregion
    }
}
