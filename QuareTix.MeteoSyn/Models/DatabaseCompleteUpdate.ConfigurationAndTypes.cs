/*
 * Holds the shared static settings of a database checkup (folder names for backups, quarantine and
 * reports, phase texts, progress colors, report modes) and the data types its phases fill. It also
 * compares two Location records. CheckAndCompareLocations walks the public properties and fields
 * of both records by reflection. It sets flags and adds per-property difference entries to a
 * LocationCheck, and it scores which record to prefer, where a positive score favors B. Every
 * return path calls SumUpPercDiffs first, so the percentage totals and preference sums match the
 * entries collected. DbInformation, ChartData and LocationIntegrityCheck carry counts, chart
 * series and per-file results.
 */
#pragma warning disable CS8605 // Unboxing a possibly null value.
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Models;

using MN9.BravoMex;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace QuareTix.MeteoSyn.Models
{
    public partial class DatabaseCompleteUpdate
    {
        /// <summary>
        /// These flags are static, so one value is shared by every instance and every caller in the
        /// process.
        /// </summary>
        public static bool IsActive = false;
        public static bool IsCancelled = false;
        public static bool FactoryReset { get; set; } = false;

        public static string AskForCheckupOnStartIniID = "AskForCheckupOnStart";
        public static bool OnlyImport = false;

        public static bool CreateUserBackup = true;
        public static bool OnlyBackupFiles = false;
        public static bool ShowPopup = false;
        public static string BackupFoldername = "Backups";
        public static string UserBackupFoldername = "UserBackup";
        public static string AutoBackupFoldername = "AutomaticBackup";
        public static string QuarantineFoldername = "WbvQuarantine";
        public static string AutoLogsFoldername = "CheckReports";
        public static int AutoLogsCount = 3;
        public static bool QuarantineWbvsBeforeDelete = true;

        /// <summary>
        /// MaxPhases sizes PhaseChanges and PhaseErrors when each DbInformation is constructed, so
        /// changing it only affects objects created afterwards; PhaseDescriptions holds six texts:
        /// an intro, four search phases and a closing text.
        /// </summary>
        public static int MaxPhases = 5;
        public static decimal CurrentDatabaseVersion { get; set; } = 1.2m;
        public static bool CheckupNotFinishedCorrectly = false;
        public static int Progress = 0;
        private static int LastProgress = 0;
        public static Color ErrorColor = Color.Red;
        public static Color MainProgressColor = Color.RoyalBlue;
        public static Color SearchColor = Color.DimGray;
        public static Color ProcessColor = Color.DarkSlateGray;
        public static Color FinishedColor = Color.Green;
        public static Color ContinueColor = Color.Orange;
        public static ChartColorPalette ChartColorPalette = ChartColorPalette.SeaGreen;

        public static bool DuplicateIntenseCheck = true;
        public static bool DoNotDeleteFileWhenMultipleEntriesAreRelated = false;
        public static bool OnlyDeleteFilesInUserFolders = true;

        public delegate void RaiseCircularProgress(int val);
        public delegate void SwitchColorCircularProgress(int mode);


        public static string[] PhaseDescriptions = new string[] { "This tool will checkup your Meteosyn database. The process takes four phases. Click start to begin.", "Searching climate-data with reduced quality, outdated timerange or broken files.", "Searching for duplicates in WBV files", "Searching for duplicates in database-entries", "Searching for imports and updates", "Finished" };


        /// <summary>
        /// Index is a value carried with the mode and is not its position in _modes.
        /// </summary>
        public class DatabaseReportMode
        {
            public int Index { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
        }


        /// <summary>
        /// The array is ordered Skip, Safe, Basic, All, Expert, while the Index values run 5, 0, 1,
        /// 2, 4, so a position and an Index are different numbers: position 2 holds Basic, whose
        /// Index is 1.
        /// </summary>
        private static DatabaseReportMode[] _modes = new DatabaseReportMode[] {     new DatabaseReportMode() { Index = 5, Name = "Skip", Description = "Skip this step. This can lead to undesirable results in the next phase." },
                                                                                    new DatabaseReportMode() { Index = 0, Name = "Safe", Description = "Auto-Process only data with high confidence for recommended change." },
                                                                                    new DatabaseReportMode() { Index = 1, Name = "Basic", Description = "Auto-Process data with high or medium confidence for recommended change." },
                                                                                    new DatabaseReportMode() { Index = 2, Name = "All", Description = "Auto-Process all recommended changes. Use with caution." },
                                                                                    new DatabaseReportMode() { Index = 4, Name = "Expert", Description = "Decide yourself which findings will be processed." },
                                                                                    };
        /// <summary>
        /// DefaultMode is declared before the four phase fields, and static field initializers run
        /// in textual order, so it already holds 2 when they pass it to Modes.
        /// </summary>
        public static int DefaultMode = 2;
        private static DatabaseReportMode _modePhase1 = Modes[DefaultMode];
        private static DatabaseReportMode _modePhase2 = Modes[DefaultMode];
        private static DatabaseReportMode _modePhase3 = Modes[DefaultMode];
        private static DatabaseReportMode _modePhase4 = Modes[DefaultMode];

        public static bool ForceReselectionOfNewLocation = false;

        /// <summary>
        /// Compares ObjA with ObjB and fills a LocationCheck; each difference entry carries a
        /// preference of +1 (favor B), -1 (favor A) or 0, and the preferB counters follow the same
        /// sign. With ignoreFilename the FileName property is skipped entirely, so it sets no file
        /// flags and adds no entry.
        /// </summary>
        private LocationCheck CheckAndCompareLocations(Location ObjA, Location ObjB, bool ignoreFilename = false)
        {
            LocationCheck check = new LocationCheck();
            check.ObjA = ObjA;
            check.ObjB = ObjB;

            // Members are taken from ObjA's runtime type and also read from ObjB, so ObjB needs
            // the same members; any read or cast that throws lands in the outer catch, which
            // returns what was gathered so far.
            Type type = ObjA.GetType();
            PropertyInfo[] properties = type.GetProperties();
            FieldInfo[] fields = type.GetFields();

            try
            {
                foreach (PropertyInfo prop in properties)
                {
                    object valA = prop.GetValue(ObjA);
                    object valB = prop.GetValue(ObjB);

                    // This branch has no continue, so a FileName that differs beyond letter case
                    // still reaches the generic comparison below and adds an entry whose text
                    // contains "FileName", which SumUpPercDiffs searches for.
                    if (prop.Name == "FileName")
                    {
                        if (ignoreFilename) continue;

                        if (!Equals(valA, valB)) check.differentFilename = true;

                        // Existence and database-reference checks only run for non-empty paths
                        // that exist on disk; the reference flag is the first item of
                        // IsThisFileInDatabase's result.
                        if (valA != null && !string.IsNullOrEmpty((string)valA) && File.Exists((string)valA))
                        {
                            check.FileAExists = true;
                            check.FileAHasDbReference = IsThisFileInDatabase((string)valA).Item1;
                        }
                        if (valB != null && !string.IsNullOrEmpty((string)valB) && File.Exists((string)valB))
                        {
                            check.FileBExists = true;
                            check.FileBHasDbReference = IsThisFileInDatabase((string)valB).Item1;
                        }
                    }

                    // IDs only set flags and always continue, so they never add a difference
                    // entry; the values are cast to Guid, and Guid.Empty counts as having no
                    // database ID.
                    if (prop.Name == "ID")
                    {
                        if (!Equals(valA, valB)) check.differentID = true;

                        if (valA != null && (Guid)valA != Guid.Empty)
                        {
                            check.ObjAHasDbGuid = true;
                            check.ObjAGuidIsActuallyInDb = IsThisGuidInDatabase((Guid)valA).Item1;
                        }
                        if (valB != null && (Guid)valB != Guid.Empty)
                        {
                            check.ObjBHasDbGuid = true;
                            check.ObjBGuidIsActuallyInDb = IsThisGuidInDatabase((Guid)valB).Item1;
                        }
                        continue;
                    }

                    if (prop.Name == "DSource")
                    {
                        string srcA = (string)valA;
                        string srcB = (string)valB;

                        if (!string.IsNullOrEmpty(srcA))
                        {
                            if (srcA.ToLower().Contains("meteonorm"))
                            {
                                // The version and newest flag come from GetMeteoNormVersion; a
                                // source text that also contains "dwd" then has its newest flag
                                // replaced by the rule below.
                                var versionA = GetMeteoNormVersion(ObjA);
                                check.MeteoNormAVersion = versionA.Item1;
                                check.SrcAIsNewest = versionA.Item2;
                            }
                            // For DWD sources, only a source containing "dwd tmy3" counts as
                            // newest.
                            if (srcA.ToLower().Contains("dwd"))
                            {
                                check.SrcAIsNewest = srcA.ToLower().Contains("dwd tmy3");
                            }
                        }
                        if (!string.IsNullOrEmpty(srcB) && srcB.ToLower().Contains("meteonorm"))
                        {
                            var versionB = GetMeteoNormVersion(ObjB);
                            check.MeteoNormBVersion = versionB.Item1;
                            check.SrcBIsNewest = versionB.Item2;
                        }
                        if (!string.IsNullOrEmpty(srcB) && srcB.ToLower().Contains("dwd"))
                        {
                            check.SrcBIsNewest = srcB.ToLower().Contains("dwd tmy3");
                        }

                        // Versions decide the source preference only when both are nonzero;
                        // otherwise the newest flags do. Example: version 7.3 for A and 8.1 for B
                        // raise preferBSrc to 1, favoring B.
                        if (check.MeteoNormAVersion != 0 && check.MeteoNormBVersion != 0)
                        {
                            if (check.MeteoNormAVersion > check.MeteoNormBVersion) check.preferBSrc--;
                            if (check.MeteoNormAVersion < check.MeteoNormBVersion) check.preferBSrc++;
                        }
                        else
                        {
                            if (check.SrcAIsNewest && !check.SrcBIsNewest) check.preferBSrc--;
                            if (!check.SrcAIsNewest && check.SrcBIsNewest) check.preferBSrc++;
                        }

                        if (!string.IsNullOrEmpty(srcA) && !string.IsNullOrEmpty(srcB))
                        {
                            string cleanA = srcA;
                            string cleanB = srcB;
                            // The user-created symbol is removed first, so a user copy matches the
                            // source text it came from; cleaned texts that are equal
                            // (case-sensitive) end the property with no entry.
                            if (!string.IsNullOrEmpty(ConfigObj.UserCreatedFilesSymbol))
                            {
                                cleanA = cleanA.Replace(ConfigObj.UserCreatedFilesSymbol, string.Empty).Trim();
                                cleanB = cleanB.Replace(ConfigObj.UserCreatedFilesSymbol, string.Empty).Trim();
                            }

                            if (cleanA == cleanB)
                            {
                                check.differentSource = false;
                                check.differentSourceMajor = false;
                                continue;
                            }

                            check.differentSource = true;
                            try
                            {
                                // The major name is the letters of the first word, lowercased:
                                // "Alpha 8.1" and "alpha7 x" both give "alpha", so
                                // differentSourceMajor stays false while differentSource is true.
                                // The test only checks whether B's name occurs inside A's.
                                string majorA = new string(cleanA.Split(' ').FirstOrDefault().ToLower().Where(c => char.IsLetter(c)).ToArray());
                                string majorB = new string(cleanB.Split(' ').FirstOrDefault().ToLower().Where(c => char.IsLetter(c)).ToArray());
                                check.differentSourceMajor = !majorA.Contains(majorB);
                            }
                            catch (Exception)
                            {
                                check.differentSourceMajor = true;
                            }
                        }
                    }

                    // A zero start or end on A with a nonzero value on B adds one toward B, and
                    // the reverse subtracts one; cast failures are swallowed, and the continue
                    // means these properties never add a difference entry.
                    if (prop.Name == "TStart" || prop.Name == "TEnd")
                    {
                        try
                        {
                            if ((int)valA == 0 && (int)valB != 0) check.preferBmeteonorm++;
                            if ((int)valA != 0 && (int)valB == 0) check.preferBmeteonorm--;
                        }
                        catch (Exception)
                        {
                        }
                        continue;
                    }

                    // Strings equal ignoring case, equal values and both sides null or empty end
                    // the property here, so the branches below only see real differences.
                    if (prop.PropertyType == typeof(string) && valA != null && valB != null && string.Compare(valA.ToString(), valB.ToString(), true) == 0) continue;
                    if (Equals(valA, valB)) continue;

                    bool emptyA = valA == null || string.Empty.Equals(valA);
                    bool emptyB = valB == null || string.Empty.Equals(valB);
                    if (emptyA && emptyB) continue;

                    // When both sides hold a value, a zero on one side only shifts
                    // preferBmeteonorm; these properties still go on to the generic entry in the
                    // final else branch.
                    if (prop.Name == "ShareOfSatelliteData" || prop.Name == "YearToYearVariability" || prop.Name == "UncertaintyOfInterpolation" || prop.Name == "GNearestStationStart" || prop.Name == "GNearestStationEnd")
                    {
                        if (!emptyA && !emptyB)
                        {
                            try
                            {
                                if ((int)valA == 0 && (int)valB != 0) check.preferBmeteonorm++;
                                if ((int)valA != 0 && (int)valB == 0) check.preferBmeteonorm--;
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                    // Example: P10 of 950.0 on A and 1000.0 on B gives |100 - 95000/1000| = 5
                    // percent. A zero on B yields infinity, which SumUpPercDiffs resets to 0.
                    // Values equal after rounding stop here; otherwise they fall through to a
                    // generic entry.
                    if (prop.Name == "P10" || prop.Name == "P90")
                    {
                        double percentileA = Math.Round((double)valA, 1);
                        double percentileB = Math.Round((double)valB, 1);
                        // A zero on one side counts toward the other side's climate data: zero on
                        // A adds one toward B.
                        if (percentileA == 0) check.preferBclimateData++;
                        if (percentileB == 0) check.preferBclimateData--;

                        if (prop.Name == "P10") check.P10DiffPerc = Math.Abs(100 - percentileA * 100 / percentileB);
                        if (prop.Name == "P90") check.P90DiffPerc = Math.Abs(100 - percentileA * 100 / percentileB);

                        if (percentileA == percentileB) continue;
                    }

                    if (prop.Name == "Lat" || prop.Name == "Lon")
                    {
                        // Formatting with "0.000" and then replacing '.' with ',' makes the split
                        // work whether the current culture writes a dot or a comma. The result is
                        // the integer part and the thousandths.
                        string[] partsA = ((double)valA).ToString("0.000").Replace('.', ',').Split(',');
                        string[] partsB = ((double)valB).ToString("0.000").Replace('.', ',').Split(',');

                        // Equal integer parts and thousandths at most one apart count as the same
                        // place: 48.137 and 48.138 match, 48.137 and 48.139 do not, and 47.999 and
                        // 48.000 differ because their integer parts differ.
                        if (partsA.FirstOrDefault() == partsB.FirstOrDefault())
                        {
                            int decimalsA = int.Parse(partsA.LastOrDefault());
                            int decimalsB = int.Parse(partsB.LastOrDefault());
                            if (Math.Abs(decimalsA - decimalsB) <= 1) continue;

                            check.differentCoords = true;
                            check.differences.Add(("Referring to different " + prop.Name + " Coords", 1));
                            continue;
                        }

                        // When the integer parts differ there is no continue, so the property also
                        // reaches the generic entry in the final else branch.
                        check.differentCoords = true;
                        check.differences.Add(("Referring to different " + prop.Name + " Coords", 1));
                    }

                    if (prop.Name == "Alt")
                    {
                        // Altitude is rounded to two decimals; AltDiffPerc is not part of the
                        // average or stacked totals in SumUpPercDiffs, and the property still gets
                        // a generic entry below.
                        double altA = Math.Round((double)valA, 2);
                        double altB = Math.Round((double)valB, 2);
                        if (altA == 0) check.preferBclimateData++;
                        if (altB == 0) check.preferBclimateData--;
                        if (altA != altB) check.AltDiffPerc = Math.Abs(100 - altA * 100 / altB);
                    }

                    // Rounding decides whether Gm or Tm differ, but the percentage uses the
                    // unrounded values. Example: Gm 1000 on A and 1020 on B gives |100 - 98.04| ≈
                    // 1.96. Above DeviationMaxPerc the entry is significant; otherwise its text
                    // carries InsignificantMarker and significantDifferences skips it. Both kinds
                    // have preference 0.
                    if (prop.Name == "Gm" || prop.Name == "Tm")
                    {
                        double roundedA = Math.Round((double)valA, 2);
                        double roundedB = Math.Round((double)valB, 2);
                        if (roundedA == 0) check.preferBclimateData++;
                        if (roundedB == 0) check.preferBclimateData--;

                        if (roundedA != roundedB)
                        {
                            double diffPerc = Math.Abs(100 - (double)valA * 100 / (double)valB);
                            if (prop.Name == "Gm") check.GmDiffPerc = diffPerc;
                            else check.TmDiffPerc = diffPerc;

                            if (diffPerc > DeviationMaxPerc)
                                check.differences.Add((string.Format("Difference at {0} : [(A) {1}] - [(B) {2}]", prop.Name, valA, valB), 0));
                            else
                                check.differences.Add((string.Format("\t({0} difference at {1} : [(A) {2}] - [(B) {3}])", check.InsignificantMarker, prop.Name, valA, valB), 0));
                        }
                    }
                    else
                    {
                        // An int that is zero on A but set on B gets +1, and the reverse gets -1.
                        // Other types get a preference only when exactly one side is null or
                        // empty, and two present values give 0.
                        if (prop.PropertyType == typeof(int))
                        {
                            if ((int)valA == 0 && (int)valB != 0)
                            {
                                check.differences.Add((string.Format("Difference at {0} : [(A) {1}] - [(B) {2}]", prop.Name, valA, valB), 1));
                                continue;
                            }
                            if ((int)valA != 0 && (int)valB == 0)
                            {
                                check.differences.Add((string.Format("Difference at {0} : [(A) {1}] - [(B) {2}]", prop.Name, valA, valB), -1));
                                continue;
                            }
                        }

                        int preference = 0;
                        if (emptyA && !emptyB) preference = 1;
                        else if (!emptyA && emptyB) preference = -1;
                        check.differences.Add((string.Format("Difference at {0} : [(A) {1}] - [(B) {2}]", prop.Name, valA, valB), preference));
                    }
                }

                // Fields follow the same Equals and emptiness rules as properties. The ID field is
                // skipped, and the emptiness test treats the values as strings.
                foreach (FieldInfo field in fields)
                {
                    if (field.Name == "ID") continue;

                    object valA = field.GetValue(ObjA);
                    object valB = field.GetValue(ObjB);
                    if (Equals(valA, valB)) continue;

                    bool emptyA = valA == null || (string)valA == string.Empty;
                    bool emptyB = valB == null || (string)valB == string.Empty;
                    if (emptyA && emptyB) continue;

                    int preference = 0;
                    if (emptyA && !emptyB) preference = 1;
                    else if (!emptyA && emptyB) preference = -1;
                    check.differences.Add((string.Format("Difference at {0} : [(A) {1}] - [(B) {2}]", field.Name, valA, valB), preference));
                }
            }
            catch (Exception)
            {
                check.SumUpPercDiffs();
                check.differences.Add(("Problem while comparing data", 0));
                return check;
            }

            // The records count as identical when no entry lacks the insignificant marker, so
            // pairs that differ only in insignificant Gm or Tm entries still qualify. They are
            // returned before any notes are added.
            if (check.significantDifferences == 0)
            {
                check.identical = true;
                check.SumUpPercDiffs();
                return check;
            }

            // This runs before the notes below are appended, so preferBquantity and
            // onlyFilenameIsDifferent reflect only the comparison entries; every note has
            // preference 0.
            check.SumUpPercDiffs();

            if (check.differentCoords)
            {
                check.differences.Add(("! Location seems to point to another coordinate !", 0));
            }
            // StackedDiffPerc is the sum of the Gm, Tm, P10 and P90 percentages; a total above 0.1
            // adds a summary note.
            if (check.StackedDiffPerc > 0.1)
            {
                check.differences.Add((string.Format("-- difference(s) at one or more important datapoint(s) [Gm,Tm,P10,P90,Alt]: [avg. ∆% {0}] [stacked ∆% {1}] --", check.AverageDiffPerc, check.StackedDiffPerc), 0));
            }

            // The mapping notes tell the reader which record is (A) and which is (B): by ID when
            // either record has one, otherwise by file name, and by full path when both file names
            // are the same.
            if (ObjA.ID == Guid.Empty && ObjB.ID == Guid.Empty)
            {
                if (Path.GetFileName(ObjA.FileName) != Path.GetFileName(ObjB.FileName))
                {
                    check.differences.Add(("-- Mappinginfo:[Filename: '" + Path.GetFileName(ObjA.FileName) + "' as '(A)'] --", 0));
                    check.differences.Add(("-- Mappinginfo:[Filename: '" + Path.GetFileName(ObjB.FileName) + "' as '(B)'] --", 0));
                }
                else
                {
                    check.differences.Add(("-- Mappinginfo:[Filename: '" + Path.GetFullPath(ObjA.FileName) + "' as '(A)'] --", 0));
                    check.differences.Add(("-- Mappinginfo:[Filename: '" + Path.GetFullPath(ObjB.FileName) + "' as '(B)'] --", 0));
                }
            }
            else
            {
                check.differences.Add((string.Format("-- Mappinginfo:[ID: '{0}' as '(A)'] --", ObjA.ID), 0));
                check.differences.Add((string.Format("-- Mappinginfo:[ID: '{0}' as '(B)'] --", ObjB.ID), 0));
            }

            return check;
        }

        /// <summary>
        /// The stacked threshold is exposed through a property and defaults to 0.1.
        /// </summary>
        public class RepairSetup
        {
            public double SchwellenwertAbweichungKlimadatenStacked
            {
                get { return _schwellenwertAbweichungKlimadatenStacked; }
                set { _schwellenwertAbweichungKlimadatenStacked = value; }
            }

            private double _schwellenwertAbweichungKlimadatenStacked = 0.1;
            private double _schwellenwertAbweichungKlimadatenAverage = 0.05;
            
        }

        /// <summary>
        /// Holds the result of one comparison; positive preferB counters favor B, negative ones
        /// favor A.
        /// </summary>
        public class LocationCheck
        {
            public bool identical;
            public bool differentID;
            public bool ObjAHasDbGuid;
            public bool ObjBHasDbGuid;
            public bool ObjAGuidIsActuallyInDb;
            public bool ObjBGuidIsActuallyInDb;
            public bool differentFilename;
            public bool FileAExists;
            public bool FileBExists;
            public bool FileAHasDbReference;
            public bool FileBHasDbReference;
            public bool onlyFilenameIsDifferent;
            public bool differentCoords;
            public double AltDiffPerc;
            public Location ObjA;
            public Location ObjB;
            public int suggestedAction;
            public int suggestedActionConfidence;

            public int preferBOverall;
            public int preferBquantity;

            public double GmDiffPerc;
            public double TmDiffPerc;
            public double P10DiffPerc;
            public double P90DiffPerc;
            public double AverageDiffPerc;
            public double StackedDiffPerc;

            public int preferBclimateData;

            public bool differentSource;
            public bool differentSourceMajor;

            public bool SrcAIsNewest;
            public bool SrcBIsNewest;
            public int preferBSrc;

            public bool meteoNormSpecificsAreDifferent;
            public decimal MeteoNormAVersion;
            public decimal MeteoNormBVersion;
            public int preferBmeteonorm;

            /// <summary>
            /// Each entry pairs a text with a preference: +1 favors B, -1 favors A, 0 is neutral.
            /// </summary>
            public List<(string desc, int diff)> differences;
            /// <summary>
            /// This is recomputed on every read by searching the entry texts, so entries added
            /// later change the count.
            /// </summary>
            public int significantDifferences {
                get
                {
                    return this.differences.Where(d => !d.Item1.Contains(InsignificantMarker)).Count();
                }
            }

            /// <summary>
            /// Entries are tagged with the marker's value at the moment they are written, so
            /// changing it afterwards changes which entries count as insignificant.
            /// </summary>
            public string InsignificantMarker = "Insignificant";


            public LocationCheck()
            {
                this.differences = new List<(string, int)>();
                this.identical = false;
                this.onlyFilenameIsDifferent = false;
                this.differentCoords = false;

                this.GmDiffPerc = 0;
                this.TmDiffPerc = 0;
                this.AltDiffPerc = 0;
                this.P90DiffPerc = 0;
                this.P10DiffPerc = 0;
            }

            /// <summary>
            /// Infinite percentages, which come from a zero value on B, are reset to 0 before
            /// totaling. Example: Gm 2, Tm 1, P10 0 and P90 5 give a stacked total of 8 and an
            /// average of 2.
            /// </summary>
            public void SumUpPercDiffs()
            {
               

                if (double.IsInfinity(this.GmDiffPerc)) this.GmDiffPerc = 0;
                if (double.IsInfinity(this.TmDiffPerc)) this.TmDiffPerc = 0;
                if (double.IsInfinity(this.P10DiffPerc)) this.P10DiffPerc = 0;
                if (double.IsInfinity(this.P90DiffPerc)) this.P90DiffPerc = 0;

                this.AverageDiffPerc = (GmDiffPerc + TmDiffPerc + P10DiffPerc + P90DiffPerc) / 4;
                if (double.IsInfinity(this.AverageDiffPerc)) this.AverageDiffPerc = 0;

                this.StackedDiffPerc = GmDiffPerc + TmDiffPerc + P10DiffPerc + P90DiffPerc;
                if (double.IsInfinity(this.StackedDiffPerc)) this.StackedDiffPerc = 0;

                // onlyFilenameIsDifferent needs exactly one significant entry, no percentage
                // difference, the same coordinates and source, and an entry mentioning FileName.
                if (this.significantDifferences == 1 && StackedDiffPerc == 0 && !this.differentCoords && !this.differentSource)
                {
                    if (this.differences.Any(d => d.Item1.Contains("FileName"))) this.onlyFilenameIsDifferent = true;
                }

                if (this.preferBmeteonorm != 0)
                {
                    //some criteria have changed due to new meteonorm version
                    this.meteoNormSpecificsAreDifferent = true;
                }

                // preferBquantity sums every entry's preference. Example: preferBSrc 1, quantity
                // -1, climate data 0 and Meteonorm score 1 give an overall score of 1, favoring B.
                preferBquantity = (differences.Select(i => i.Item2).Sum());

                preferBOverall =  (preferBSrc + preferBquantity + preferBclimateData + preferBmeteonorm);
            }
        }

        public class ChartData
        {
            public String Title;
            public List<SeriesData> series = new List<SeriesData>();
        }

        public class SeriesData
        {
            public String name;
            public int value;
            public double perc;
        }
        public class DbInformation
        {
            public int Unchanged;
            public int ImportedWbvs;
            public int DeletedWbvs;
            public int UpdatedDbEntries;
            public int DeletedDbEntries;
            /// <summary>
            /// Unchanged is not counted in AllActions.
            /// </summary>
            public int AllActions { get { return this.ImportedWbvs + this.DeletedWbvs + this.DeletedDbEntries + this.UpdatedDbEntries; } }
            /// <summary>
            /// Both arrays get MaxPhases slots, using the value MaxPhases holds when this object is
            /// constructed.
            /// </summary>
            public int[] PhaseChanges = new int[MaxPhases];
            public int[] PhaseErrors = new int[MaxPhases];
            public List<string> ReportSummary;
            public List<string> BackupFiles;
            public List<IGrouping<string, Location>> DataPerSourceDbBeforeUpdate;
            public List<IGrouping<string, Location>> DataPerSourceWbvBeforeUpdate;
            public int EntriesBeforeUpdate;
            public int EntriesAfterUpdate;
            public int AllRecommendations;
            public List<ChartData> Charts = new List<ChartData>();
            public List<IGrouping<string, Location>> DataPerSourceDbAfterUpdate;
            public List<IGrouping<string, Location>> DataPerSourceWbvAfterUpdate;
            public decimal currentMeteonormVersion;
            public bool gotCurrentMeteonormVersion;
            public string DbVersion;
            public bool gotCurrentDbVersion;
            /// <summary>
            /// The version is built from the digits and dots of the wrapper's DSource and parsed
            /// with the invariant culture. Example: "Version 8.1" gives 8.1 with the flag true,
            /// while "8.1.2" fails to parse, leaving 0 and the flag false.
            /// </summary>
            public DbInformation()
            {
                string version = string.Empty;
                this.ReportSummary = new List<string>();
                this.BackupFiles = new List<string>();
                try
                {
                    version = new string( MN9Wrapper.SingletonInstance.DSource.Where(x => Char.IsNumber(x) || x == '.').ToArray());
                    this.gotCurrentMeteonormVersion = Decimal.TryParse(version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.currentMeteonormVersion);
                    
                }
                catch (Exception)
                {
                    version = "8.2";
                    this.gotCurrentMeteonormVersion = Decimal.TryParse(version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.currentMeteonormVersion);                   
                    this.gotCurrentMeteonormVersion = false;
                }
                this.DbVersion = "1.0";
                this.gotCurrentDbVersion = false;
            }
        }

        public class LocationIntegrityCheck
        {
            public double DataIntegrity { get; set; }
            public List<string> Logs { get; set; }
            public bool ValidFile { get; set; }
            public bool CanBeSynced { get; set; }
            public bool NeedsSyncCorrection { get; set; }
            public bool HasGHI { get; set; }
            public bool HasTemp { get; set; }
            public bool HasRHI { get; set; }
            public bool HasWind { get; set; }
            /// <summary>
            /// CanBeSynced starts true, while validity and every data flag start false.
            /// </summary>
            public LocationIntegrityCheck()
            {
                this.Logs = new List<string>();
                this.ValidFile = false;
                this.DataIntegrity = 0;
                this.HasGHI = false;
                this.HasTemp = false;
                this.HasRHI = false;
                this.HasWind = false;
                this.CanBeSynced = true;
                this.NeedsSyncCorrection = false;
            }
        }


        /// <summary>
        /// Values are explicit, so a stored or cast int keeps its meaning if members are reordered.
        /// </summary>
        public enum ViewModes
        {
            Recommended = 0,
            All = 1,
            SelectedForChange = 2,
            NotRecommended = 3,
            Recommended_LowConfidence = 4,
            Recommended_MediumConfidence = 5,
            Recommended_HighConfidence = 6,
            LowConfidence = 7,
            MediumConfidence = 8,
            HighConfidence = 9
        }

        /// <summary>
        /// Values are explicit, so an int mapped to a bulk action stays stable if members are
        /// reordered.
        /// </summary>
        public enum BulkActionModes
        {
            Recommended = 0,
            ignore = 1,
            delete = 2,
            ignore_except_Recommended_with_HighConfidence = 3
        }
    }
}
