using QuareTix.MeteoSyn.Api;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;

namespace QuareTix.MeteoSyn.Models
{
    /// <summary>
    /// This class holds general methods used for contitious database checkups.
    /// </summary>
    public partial class DatabaseReport
    {
        /// <summary>
        /// Indicates if the current checkup is already running.
        /// </summary>
        public static bool IsActive = false;

        /// <summary>
        /// Indicates that process was cancelled and shall be terminated as soon as possible.
        /// </summary>
        public static bool IsCancelled = false;

        /// <summary>
        /// Indicates if the process is currently resetting.
        /// </summary>
        public static bool IsResetting = false;

        /// <summary>
        /// Setting to quickly identify if existing user is ok to use updated meteosyn release.
        /// </summary>
        public static string AskForCheckupOnStartIniID = "AskForCheckupOnStart";

        /// <summary>
        /// Determines the database checkup to only import *.wbv-files, but not executing further steps, like removing obsolete *.wbv-files and database-entries.<para/>
        /// Furthermore this state ignores and negates all settings made in <see cref="DatabaseReport.DefaultMode"/>. <para/>
        /// This function is normally used during application start to import files not shipped with the installation, created by user or demo-files.
        /// </summary>
        public static bool OnlyImport = false;

        private static bool _factoryReset = false;

        /// <summary>
        /// Furthermore this state ignores and negates all settings made in <see cref="DatabaseReport.DefaultMode"/>. <para/>
        /// This function is normally used during application start to import files not shipped with the installation, created by user or demo-files.
        /// </summary>
        public static bool ForceQuickUpdateOnStart = false;

        /// <summary>
        /// Determines the <see cref="OnlyImport">quick update</see> to ignore the previously set timestamp of files to determine new files for import. <para/>
        /// This option has no effect without <see cref="ForceQuickUpdateOnStart"/>.
        /// </summary>
        public static bool ImportAllPreviousFilesOnQuickUpdate = false;

        /// <summary>
        /// Setting to suggest users to check up their folders, if a new database is delivered by setup. <para/>
        /// You need to change the flag <see cref="CurrentDatabaseVersion"/> to show, that the new database has updates.
        /// </summary>
        public static bool SuggestDbUpdateOnStart = false;

        /// <summary>
        /// Setting to decide whether the user should suggest a warning about existing database, that will be removed or not.
        /// </summary>
        public static bool SuggestDbUpdateOnStartWithReset = false;

        /// <summary>
        /// Contains the infotext, users get, if they start after a database update.
        /// </summary>
        public static string SuggestDbUpdateInfotext = string.Empty;

        /// <summary>
        /// Creates a backup of all files affected by automated changes. <para/>
        /// This creates a lot of files, but it helps you, if you deleted files, which you shouldn't, since you found them by accident.<para/>
        /// This setting should be kept to true, since it allows users to trace decisions made by theis checkup.
        /// </summary>
        public static bool CreateUserBackup = true;

        /// <summary>
        /// Creates a backup of all files, not only the changed ones. <para/>
        /// This creates a lot of files, but it helps you, if you rollback to another version.<para/>
        /// This setting should be kept to true, else you have to revert changes manually.
        /// </summary>
        public static bool OnlyBackupFiles = false;

        /// <summary>
        /// Determines whether a popup is shown.
        /// </summary>
        public static bool ShowPopup = false;

        /// <summary>
        /// This folder will create an usermanaged backup-folder within the current database-folder. This folder create a subfolder for every backup made per point in time.
        /// </summary>
        public static string BackupFoldername = "Backups";

        /// <summary>
        /// Subfolder used for user based backups and active stuff currently used to restore.
        /// </summary>
        public static string UserBackupFoldername = "UserBackup";

        /// <summary>
        /// Subfolder used for automated and non automated backups per version or arbitrary point in time.
        /// </summary>
        public static string AutoBackupFoldername = "AutomaticBackup";

        /// <summary>
        /// Subfolder used for manual or automated moves to delete files, which are not needed or shouldn't stay in the wbv-repository anymore.
        /// </summary>
        public static string QuarantineFoldername = "WbvQuarantine";

        /// <summary>
        /// Subfolder used to save exports of command-prompt. These exports are used to check, if updates were successful.
        /// </summary>
        public static string AutoLogsFoldername = "CheckReports";

        /// <summary>
        /// Maximum of logs to keep in subfolder <see cref="AutoLogsFoldername"/>.
        /// </summary>
        public static int AutoLogsCount = 3;

        /// <summary>
        /// Indicates if <see cref="QuarantineFoldername"/> should be used or not.
        /// </summary>
        public static bool QuarantineWbvsBeforeDelete = true;

        /// <summary>
        /// Indicates if the db-checkup aims to remove duplicates, when multiple entries in the database are affected. <para/>
        /// Set this flag to false, if you wannt o remove the latest datapoint, independent from the other entry/entries.
        /// </summary>
        public static bool DoNotDeleteFileWhenMultipleEntriesAreRelated = false;

        /// <summary>
        /// For security issues, only delete *.wbv-file in user folders. Framework- and Interpolationfiles should be ignored by default. Set this flag to false to cascade all wbv-files related to a duplicate entry in the database to be deleted.
        /// </summary>
        public static bool OnlyDeleteFilesInUserFolders = true;

        /// <summary>
        /// Number of steps the checkup is made of.
        /// </summary>
        public static int MaxPhases = 5;

        /// <summary>
        /// Descriptions of each step the checkup is made of.
        /// </summary>
        public static string[] PhaseDescriptions = new string[]
        {
            @"This tool will checkup your Meteosyn database. The process takes four phases. Click start to begin.",
            @"Searching climate-data with reduced quality, outdated timerange or broken files.",
            @"Searching for duplicates in WBV files",
            @"Searching for duplicates in database-entries",
            @"Searching for imports and updates",
            @"Finished",
        };

        /// <summary>
        /// Define all default modes. They define auto-process-rules.
        /// </summary>
        private static DatabaseReport.DatabaseReportMode[] _modes =
        {
            new DatabaseReport.DatabaseReportMode { Index = 5, Name="Skip", Description="Skip this step. This can lead to undesirable results in the next phase." } ,
            new DatabaseReport.DatabaseReportMode { Index = 0, Name="Safe", Description="Auto-Process only data with high confidence for recommended change." } ,
            new DatabaseReport.DatabaseReportMode { Index = 1, Name="Basic", Description="Auto-Process data with high or medium confidence for recommended change." } ,
            new DatabaseReport.DatabaseReportMode { Index = 2, Name="All", Description="Auto-Process all recommended changes. Use with caution." } ,
            new DatabaseReport.DatabaseReportMode { Index = 4, Name="Expert", Description="Decide yourself which findings will be processed." } ,
        };

        /// <summary>
        /// This overwrites all further settings for one mode. Use values within 0<see cref="Modes"/>1.
        /// </summary>
        public static int DefaultMode = 2;

        /// <summary>
        /// This is the current mode for Phase 1
        /// </summary>
        private static DatabaseReport.DatabaseReportMode _modePhase1 = DatabaseReport.Modes[DefaultMode];

        /// <summary>
        /// This is the current mode for Phase 2
        /// </summary>
        private static DatabaseReport.DatabaseReportMode _modePhase2 = DatabaseReport.Modes[DefaultMode];

        /// <summary>
        /// This is the current mode for Phase 3
        /// </summary>
        private static DatabaseReport.DatabaseReportMode _modePhase3 = DatabaseReport.Modes[DefaultMode];

        /// <summary>
        /// This is the current mode for Phase 4
        /// </summary>
        private static DatabaseReport.DatabaseReportMode _modePhase4 = DatabaseReport.Modes[DefaultMode];
        public class DatabaseReportMode
        {
            public int Index {get;set;}
            public string Name {get;set;}
            public string Description {get;set;}

            public DatabaseReportMode() { }
        }

        public class RepairSetup
        {
            /// <summary>
            /// Climatic data to be considered significant different from the other set of climatic data.
            /// </summary>
            public double SchwellenwertAbweichungKlimadatenStacked { get => _schwellenwertAbweichungKlimadatenStacked; set => _schwellenwertAbweichungKlimadatenStacked = value; }
            /// <summary>
            /// The stacked threshold is kept only as a property. The average threshold has no
            /// accessor in this class.
            /// </summary>
            private double _schwellenwertAbweichungKlimadatenStacked = 0.1D;
            private double _schwellenwertAbweichungKlimadatenAverage = 0.05D;
        }

        /// <summary>
        /// This info-tuple shows the difference between two lists and the state if we can decide one of them to be right or not.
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

            public string InsignificantMarker = "Insignificant";
            public List<(string, int)> differences;

            /// <summary>
            /// This is recounted on every access. Only entries whose text contains
            /// InsignificantMarker are excluded.
            /// </summary>
            public int significantDifferences { get { return this.differences.Where(d => !d.Item1.Contains(this.InsignificantMarker)).Count(); } }

            public LocationCheck()
            {
                this.differences = new List<(string, int)>();
                this.identical = false;
                this.onlyFilenameIsDifferent = false;
                this.differentCoords = false;
                this.GmDiffPerc = 0D;
                this.TmDiffPerc = 0D;
                this.AltDiffPerc = 0D;
                this.P90DiffPerc = 0D;
                this.P10DiffPerc = 0D;
            }

            public void SumUpPercDiffs()
            {
                // Infinity comes from dividing by a zero B value and is reset to 0 so it cannot
                // dominate the sums. NaN, from 0/0, passes through unchanged.
                if(double.IsInfinity(this.GmDiffPerc))
                {
                    this.GmDiffPerc = 0D;
                }
                if(double.IsInfinity(this.TmDiffPerc))
                {
                    this.TmDiffPerc = 0D;
                }
                if(double.IsInfinity(this.P10DiffPerc))
                {
                    this.P10DiffPerc = 0D;
                }
                if(double.IsInfinity(this.P90DiffPerc))
                {
                    this.P90DiffPerc = 0D;
                }
                // Example: Gm 2, Tm 4, P10 0, P90 2 give an average of 2 and a stacked total of 8.
                // Alt is not included.
                this.AverageDiffPerc = (this.GmDiffPerc + this.TmDiffPerc + this.P10DiffPerc + this.P90DiffPerc) / 4.0D;
                if(double.IsInfinity(this.AverageDiffPerc))
                {
                    this.AverageDiffPerc = 0D;
                }
                this.StackedDiffPerc = this.GmDiffPerc + this.TmDiffPerc + this.P10DiffPerc + this.P90DiffPerc;
                if(double.IsInfinity(this.StackedDiffPerc))
                {
                    this.StackedDiffPerc = 0D;
                }
                // A record counts as differing only by file name when that is its single
                // significant difference, no climate value differs and neither coordinates nor
                // source differ.
                if(this.significantDifferences == 1 && this.StackedDiffPerc == 0D && !this.differentCoords  && !this.differentSource && this.differences.Any(d => d.Item1.Contains("FileName")))
                {
                    this.onlyFilenameIsDifferent = true;
                }
                if(this.preferBmeteonorm != 0)
                {
                    this.meteoNormSpecificsAreDifferent = true;
                }
                // The weights of the difference entries are summed into the quantity score. The
                // overall preference is the sum of all four scores, and a positive value favours
                // B. Call this only once per check, because it overwrites these totals.
                this.preferBquantity = this.differences.Select(i => i.Item2).Sum();
                this.preferBOverall = this.preferBSrc + this.preferBquantity + this.preferBclimateData + this.preferBmeteonorm;
            }

        }

        /// <summary>
        /// This is a function to check data by comparing each class, even unknown ones
        /// </summary>
        /// <param name="ObjA"></param>
        /// <param name="ObjB"></param>
        /// <param name="ignoreFilename"></param>
        /// <returns></returns>
        private LocationCheck CheckAndCompareLocations(Location ObjA, Location ObjB, bool ignoreFilename = false)
        {
            // Compares A against B by reflection over every public property and field of A's
            // runtime type, so both objects must share that type or GetValue throws and the catch
            // returns a partial result. Each preferB counter rises when B looks better and falls
            // when A does. The result is marked identical only when no difference outside the
            // insignificant marker was recorded.
            var LocationCheck = new LocationCheck();
            LocationCheck.ObjA = ObjA;
            LocationCheck.ObjB = ObjB;

            // Type abrufen                  
            var type = ObjA.GetType();

            // Properties (= öffentliche Felder) ermitteln                           
            var properties = type.GetProperties();

            // Felder ermitteln                           
            var fields = type.GetFields();

            // Any cast or parse failure in the property loop ends the whole comparison. The check
            // is then returned with whatever was gathered so far, summed up, plus one "Problem
            // while comparing data" entry of weight zero.
            try
            {
                foreach(var p in properties)
                {
                    var valueA = p.GetValue(ObjA);
                    var valueB = p.GetValue(ObjB);
                    // The file name check sits outside the ID/else chain, so after it the property
                    // still falls into the else branch. There it is compared again as a string and
                    // can add a "FileName" difference, which the filename-only rule in
                    // SumUpPercDiffs depends on. When ignoreFilename is set, continue skips the
                    // property completely.
                    if(p.Name == "FileName")
                    {
                        if(ignoreFilename)
                        {
                            continue;
                        }
                        else
                        {
                            if(!object.Equals(valueA, valueB))
                            {
                                LocationCheck.differentFilename = true;
                            }
                            if(valueA != null && !String.IsNullOrEmpty((string)valueA) && File.Exists((string)valueA))
                            {
                                LocationCheck.FileAExists = true;
                                LocationCheck.FileAHasDbReference = IsThisFileInDatabase((string)valueA).Item1;
                            }
                            if(valueB != null && !String.IsNullOrEmpty((string)valueB) && File.Exists((string)valueB))
                            {
                                LocationCheck.FileBExists = true;
                                LocationCheck.FileBHasDbReference = IsThisFileInDatabase((string)valueB).Item1;

                            }
                        }
                    }

                    //If the same entry referes to different files and or migth be located in different regions, we wont treat different IDs as "different", since we want in fact to override everything to have the highest possible data quality.
                    if(p.Name == "ID")
                    {
                        if(!object.Equals(valueA, valueB))
                        {
                            LocationCheck.differentID = true;
                        }

                        // The unboxing cast assumes ID is a Guid. A different type throws here and
                        // aborts the property loop.
                        if(valueA != null && (Guid)valueA != Guid.Empty)
                        {
                            LocationCheck.ObjAHasDbGuid = true;
                            LocationCheck.ObjAGuidIsActuallyInDb = IsThisGuidInDatabase((Guid)valueA).Item1;
                        }

                        if(valueB != null && (Guid)valueB != Guid.Empty)
                        {
                            LocationCheck.ObjBHasDbGuid = true;
                            LocationCheck.ObjBGuidIsActuallyInDb = IsThisGuidInDatabase((Guid)valueB).Item1;

                        }
                    }
                    else
                    {
                        #region determine recommendation
                        // Source handling only weights preferBSrc. Once this block ends, the
                        // TStart/TEnd test fails and the else-if chain below still compares
                        // DSource as a plain string, so a change in source wording also shows up
                        // as a difference entry.
                        if(p.Name == "DSource")
                        {
                            if(!String.IsNullOrEmpty((string)valueA) && !String.IsNullOrEmpty((string)valueB))
                            {
                                string curValue = (string)valueA;
                                string newValue = (string)valueB;

                                if(curValue != newValue)
                                {
                                    LocationCheck.differentSource = true;

                                    // Search for the first word in each string
                                    try
                                    {
                                        // Get the first word of curValue, remove punctuation and convert to lowercase
                                        string curValueFirstWord = new string(curValue.Split(' ').FirstOrDefault().ToLower().Where(c => Char.IsLetter(c)).ToArray());

                                        // Get the first word of newValue, remove punctuation and convert to lowercase
                                        string newValueFirstWord = new string(newValue.Split(' ').FirstOrDefault().ToLower().Where(c => Char.IsLetter(c)).ToArray());

                                        // Check whether the first word of the new source is contained in the current one
                                        if(curValueFirstWord.Contains(newValueFirstWord))
                                        {
                                            LocationCheck.differentSourceMajor = false;
                                        }
                                        else
                                        {
                                            LocationCheck.differentSourceMajor = true;
                                        }
                                    }
                                    catch(Exception) { LocationCheck.differentSourceMajor = true; }
                                }
                                else
                                {
                                    LocationCheck.differentSource = false;
                                    LocationCheck.differentSourceMajor = false;
                                }
                            }

                            if(!String.IsNullOrEmpty((string)valueA))
                            {
                                // A and B both get the special DWD rule.
                                if(valueA.ToString().ToLower().Contains("meteonorm"))
                                {
                                    (decimal, bool, bool) versionValues = GetMeteoNormVersion(ObjA);
                                    LocationCheck.MeteoNormAVersion = versionValues.Item1;
                                    LocationCheck.SrcAIsNewest = versionValues.Item2;
                                }

                                //previous table for climatic data didn't contain multiple sources. Thus we use a different procedure to mark something as newer.
                                if(valueA.ToString().ToLower().Contains("dwd"))
                                {
                                    if(valueA.ToString().ToLower().Contains("dwd tmy3"))
                                    {
                                        LocationCheck.SrcAIsNewest = true;
                                    }
                                    else
                                    {
                                        LocationCheck.SrcAIsNewest = false;
                                    }
                                }
                            }
                            if(!String.IsNullOrEmpty((string)valueB))
                            {
                                if(valueB.ToString().ToLower().Contains("meteonorm"))
                                {
                                    (decimal, bool, bool) versionValues = GetMeteoNormVersion(ObjB);
                                    LocationCheck.MeteoNormBVersion = versionValues.Item1;
                                    LocationCheck.SrcBIsNewest = versionValues.Item2;
                                }

                                if(valueB.ToString().ToLower().Contains("dwd"))
                                {
                                    if(valueB.ToString().ToLower().Contains("dwd tmy3"))
                                    {
                                        LocationCheck.SrcBIsNewest = true;
                                    }
                                    else
                                    {
                                        LocationCheck.SrcBIsNewest = false;
                                    }
                                }
                            }

                            // When both Meteonorm versions are known, the higher version wins by
                            // one point. Otherwise the newest flags decide, and a tie or
                            // both-unknown case leaves preferBSrc unchanged.
                            if(LocationCheck.MeteoNormAVersion != 0M && LocationCheck.MeteoNormBVersion != 0M)
                            {
                                if(LocationCheck.MeteoNormAVersion > LocationCheck.MeteoNormBVersion)
                                {
                                    LocationCheck.preferBSrc--;
                                }

                                if(LocationCheck.MeteoNormAVersion < LocationCheck.MeteoNormBVersion)
                                {
                                    LocationCheck.preferBSrc++;
                                }
                            }
                            else
                            {
                                if(LocationCheck.SrcAIsNewest && !LocationCheck.SrcBIsNewest)
                                {
                                    LocationCheck.preferBSrc--;
                                }

                                if(!LocationCheck.SrcAIsNewest && LocationCheck.SrcBIsNewest)
                                {
                                    LocationCheck.preferBSrc++;
                                }
                            }
                        }

                        // We wont treat this check as significant, but we kinda preferr that Location B has a proper timerange, but data quality and Dsource has another priority.
                        if(p.Name == "TStart" || p.Name == "TEnd")
                        {
                            try
                            {
                                if((int)valueA == 0 && (int)valueB != 0)
                                {
                                    LocationCheck.preferBmeteonorm++;
                                }

                                if((int)valueA != 0 && (int)valueB == 0)
                                {
                                    LocationCheck.preferBmeteonorm--;
                                }
                            }
                            catch(Exception) { }
                        }
                        #endregion

                        #region collect differnces in comparison
                        else if(p.PropertyType == typeof(string) && valueA != null && valueB != null && String.Compare(valueA.ToString(), valueB.ToString(), ignoreCase: true) == 0)
                        {
                            //Do not suggest something recommended because the Casing might be different.
                        }
                        else if(!object.Equals(valueA, valueB))
                        {
                            // The empty-string test compares string values, so any empty string
                            // counts as empty.
                            bool NULLorEmptyA = valueA == null ? true : ((valueA as string) == string.Empty);
                            bool NULLorEmptyB = valueB == null ? true : ((valueB as string) == string.Empty);
                            // do not suggest a difference, if both values are null or empty
                            if(!NULLorEmptyA || !NULLorEmptyB)
                            {
                                #region comparision for folder-sorted data
                                //The NearestStationGrade and Share of Satellitedata will be taken much lower, but the maximum possible value is enough to differ
                                if(p.Name == "ShareOfSatelliteData" || p.Name == "YearToYearVariability" || p.Name == "UncertaintyOfInterpolation" || p.Name == "GNearestStationStart" || p.Name == "GNearestStationEnd")
                                {
                                    if(!NULLorEmptyA && !NULLorEmptyB)
                                    {
                                        try
                                        {
                                            if((int)valueA == 0 && (int)valueB != 0)
                                            {
                                                LocationCheck.preferBmeteonorm++;
                                            }

                                            if((int)valueA != 0 && (int)valueB == 0)
                                            {
                                                LocationCheck.preferBmeteonorm--;
                                            }
                                        }
                                        catch(Exception) { }
                                    }
                                }

                                // Prepare intent to scale the ohter climate data one down, in comparison to P10-, P90-, Gm,- and Tm-, which are more important
                                if(p.Name == "P10" || p.Name == "P90")
                                {
                                    double valA = Math.Round((double)valueA, 1);
                                    double valB = Math.Round((double)valueB, 1);

                                    if(valA == 0D)
                                    {
                                        LocationCheck.preferBclimateData += 1;
                                    }
                                    if(valB == 0D)
                                    {
                                        LocationCheck.preferBclimateData -= 1;
                                    }

                                    if(p.Name == "P10")
                                    {
                                        LocationCheck.P10DiffPerc = Math.Abs(100D - (valA * 100D / valB));

                                    }
                                    if(p.Name == "P90")
                                    {
                                        LocationCheck.P90DiffPerc = Math.Abs(100D - valA * 100D / valB);
                                    }

                                    // Equal rounded percentiles skip the rest of this property, so
                                    // no difference entry is added for them.
                                    if(valA == valB)
                                    {
                                        continue;
                                    }

                                }

                                //Parse coords only if they are acutal coords, used for Nearest Station
                                if(p.Name == "Lat" || p.Name == "Lon")
                                {
                                    double a = (double)valueA;
                                    double c = (double)valueB;

                                    // Parse into two decimals
                                    string aFirstDecimal = a.ToString("0.000");
                                    string cFirstDecimal = c.ToString("0.000");

                                    string[] aFirstDecimalSplit = aFirstDecimal.Replace('.', ',').Split(',');
                                    string[] cFirstDecimalSplit = cFirstDecimal.Replace('.', ',').Split(',');

                                    // If primarity is different, these coords are to be checked manually.
                                    if(aFirstDecimalSplit.FirstOrDefault() != cFirstDecimalSplit.FirstOrDefault())
                                    {
                                        LocationCheck.differentCoords = true;
                                        LocationCheck.differences.Add(("Referring to different " + p.Name + " Coords", 1));
                                    }
                                    else
                                    {
                                        // This relies on the "0.000" format giving exactly three
                                        // fractional digits, so the last part parses as 0-999.
                                        // Values on each side of a whole number, such as x.999 and
                                        // (x+1).000, are already caught by the integer-part test.
                                        int aSecondDecimal = int.Parse(aFirstDecimalSplit.LastOrDefault());
                                        int cSecondDecimal = int.Parse(cFirstDecimalSplit.LastOrDefault());

                                        // If differs at only one place, we can suppose, that the center of the Nearest Station Point has been moved the proceedings on elevation, which is not harmful.
                                        if(Math.Abs(aSecondDecimal - cSecondDecimal) > 1)
                                        {
                                            LocationCheck.differentCoords = true;
                                            LocationCheck.differences.Add(("Referring to different " + p.Name + " Coords", 1));
                                        }
                                    }
                                    continue;
                                }

                                //alt is nearly the same towards accuracy
                                if(p.Name == "Alt")
                                {
                                    // Altitude is rounded to two decimals. Its percent difference
                                    // is relative to B: for example A 500 and B 400 give 25. It is
                                    // stored but never used in the average or stacked totals. The
                                    // property still falls into the generic else branch further
                                    // down and is recorded there as a difference.
                                    double valA = Math.Round((double)valueA, 2);
                                    double valB = Math.Round((double)valueB, 2);
                                    if(valA == 0D)
                                    {
                                        LocationCheck.preferBclimateData += 1;
                                    }
                                    if(valB == 0D)
                                    {
                                        LocationCheck.preferBclimateData -= 1;
                                    }
                                    if(valA != valB)
                                    {
                                        LocationCheck.AltDiffPerc = Math.Abs(100D - (valA * 100D / valB));
                                    }
                                }


                                //Gm, Tm are very siginificant for all datapoints
                                if(p.Name == "Gm")
                                {
                                    double valA = Math.Round((double)valueA, 2);
                                    double valB = Math.Round((double)valueB, 2);

                                    if(valA == 0D)
                                    {
                                        LocationCheck.preferBclimateData += 1;
                                    }
                                    if(valB == 0D)
                                    {
                                        LocationCheck.preferBclimateData -= 1;
                                    }
                                    if(valA != valB)
                                    {
                                        LocationCheck.GmDiffPerc = Math.Abs(100D - (double)valueA * 100D / (double)valueB);
                                        if(LocationCheck.GmDiffPerc > this.DeviationMaxPerc)
                                        {
                                            LocationCheck.differences.Add(($"Difference at {p.Name} : [(A) {valueA}] - [(B) {valueB}]", 0));
                                        }
                                        else
                                        {
                                            LocationCheck.differences.Add(($"\t({LocationCheck.InsignificantMarker} difference at {p.Name} : [(A) {valueA}] - [(B) {valueB}])", 0));
                                        }
                                    }


                                }
                                else if(p.Name == "Tm")
                                {
                                    double valA = Math.Round((double)valueA, 2);
                                    double valB = Math.Round((double)valueB, 2);
                                    if(valA == 0D)
                                    {
                                        LocationCheck.preferBclimateData += 1;
                                    }
                                    if(valB == 0D)
                                    {
                                        LocationCheck.preferBclimateData -= 1;
                                    }
                                    if(valA != valB)
                                    {
                                        LocationCheck.TmDiffPerc = Math.Abs(100D - (double)valueA * 100D / (double)valueB);
                                        if(LocationCheck.TmDiffPerc > this.DeviationMaxPerc)
                                        {
                                            LocationCheck.differences.Add(($"Difference at {p.Name} : [(A) {valueA}] - [(B) {valueB}]", 0));
                                        }
                                        else
                                        {
                                            LocationCheck.differences.Add(($"\t({LocationCheck.InsignificantMarker} difference at {p.Name} : [(A) {valueA}] - [(B) {valueB}])", 0));
                                        }
                                    }

                                }
                                else
                                {
                                    // For int properties, a zero on one side is weighted towards
                                    // the non-zero record, with +1 meaning prefer B, and continue
                                    // stops further processing. Other values are weighted only by
                                    // null/empty versus present. Two present values that differ
                                    // get weight 0.
                                    if(p.PropertyType == typeof(int))
                                    {
                                        if((int)valueA == 0 && (int)valueB != 0)
                                        {
                                            LocationCheck.differences.Add(($"Difference at {p.Name} : [(A) {valueA}] - [(B) {valueB}]", 1));
                                            continue;
                                        }

                                        if((int)valueA != 0 && (int)valueB == 0)
                                        {
                                            LocationCheck.differences.Add(($"Difference at {p.Name} : [(A) {valueA}] - [(B) {valueB}]", -1));
                                            continue;
                                        }
                                    }

                                    if(NULLorEmptyA && !NULLorEmptyB)
                                    {
                                        LocationCheck.differences.Add(($"Difference at {p.Name} : [(A) {valueA}] - [(B) {valueB}]", 1));
                                    }
                                    else if(!NULLorEmptyA && NULLorEmptyB)
                                    {
                                        LocationCheck.differences.Add(($"Difference at {p.Name} : [(A) {valueA}] - [(B) {valueB}]", -1));
                                    }
                                    else
                                    {
                                        //unkonwn value types
                                        LocationCheck.differences.Add(($"Difference at {p.Name} : [(A) {valueA}] - [(B) {valueB}]", 0));
                                    }
                                }
                            }

                            #endregion
                        }
                        #endregion

                    }

                }
            }
            catch(Exception ex)
            {
                LocationCheck.SumUpPercDiffs();
                LocationCheck.differences.Add(("Problem while comparing data", 0));
                return LocationCheck;
            }

            try
            {
                // Fields are handled only by presence. ID is skipped because records normally
                // carry different IDs.
                foreach(var p in fields)
                {
                    var valueA = p.GetValue(ObjA);
                    var valueB = p.GetValue(ObjB);

                    // IDs are never the same, and the value won't suggest a difference here.
                    if(p.Name == "ID")
                    {
                        continue;
                    }
                    else
                    {
                        if(!object.Equals(valueA, valueB))
                        {
                            if(!object.Equals(valueA, valueB))
                            {
                                // The cast assumes every public field that can be non-null is a
                                // string. Any other field type throws InvalidCastException, and
                                // the catch returns the partial check.
                                bool NULLorEmptyA = valueA == null ? true : ((string)valueA == string.Empty);
                                bool NULLorEmptyB = valueB == null ? true : ((string)valueB == string.Empty);
                                // do not suggest a difference, if both values are null or empty
                                if(!NULLorEmptyA || !NULLorEmptyB)
                                {
                                    if(NULLorEmptyA && !NULLorEmptyB)
                                    {
                                        LocationCheck.differences.Add(($"Difference at {p.Name} : [(A) {valueA}] - [(B) {valueB}]", 1));
                                    }
                                    else if(!NULLorEmptyA && NULLorEmptyB)
                                    {
                                        LocationCheck.differences.Add(($"Difference at {p.Name} : [(A) {valueA}] - [(B) {valueB}]", -1));
                                    }
                                    else
                                    {
                                        //unkonwn value types
                                        LocationCheck.differences.Add(($"Difference at {p.Name} : [(A) {valueA}] - [(B) {valueB}]", 0));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                LocationCheck.SumUpPercDiffs();
                LocationCheck.differences.Add(("Problem while comparing data", 0));
                return LocationCheck;
            }


            // Only significant differences decide identity. When identical, the mapping and
            // summary lines below are not added.
            if(LocationCheck.significantDifferences == 0)
            {
                //Everything else ist not worth displaying
                LocationCheck.identical = true;
                LocationCheck.SumUpPercDiffs();
                return LocationCheck;
            }
            else
            {
                LocationCheck.SumUpPercDiffs();
                if(LocationCheck.differentCoords)
                {
                    LocationCheck.differences.Add(("! Location seems to point to another coordinate !", 0));
                }

                // The threshold 0.1 is compared with a sum of percentage points, so almost any Gm,
                // Tm or percentile deviation adds this summary line.
                if(LocationCheck.StackedDiffPerc > 0.1D)
                {
                    LocationCheck.differences.Add(($"-- difference(s) at one or more important datapoint(s) [Gm,Tm,P10,P90,Alt]: [avg. ∆% {LocationCheck.AverageDiffPerc}] [stacked ∆% {LocationCheck.StackedDiffPerc}] --", 0));
                }

                // Records without a database GUID are told apart by file name. Names of different
                // files are shown without their folder; when both refer to the same name, the full
                // path is shown instead.
                if(ObjA.ID == Guid.Empty && ObjB.ID == Guid.Empty)
                {
                    if(Path.GetFileName(ObjA.FileName) != Path.GetFileName(ObjB.FileName))
                    {
                        LocationCheck.differences.Add(("-- Mappinginfo:[Filename: '" + Path.GetFileName(ObjA.FileName) + "' as '(A)'] --", 0));
                        LocationCheck.differences.Add(("-- Mappinginfo:[Filename: '" + Path.GetFileName(ObjB.FileName) + "' as '(B)'] --", 0));
                    }
                    else
                    {
                        LocationCheck.differences.Add(("-- Mappinginfo:[Filename: '" + Path.GetFullPath(ObjA.FileName) + "' as '(A)'] --", 0));
                        LocationCheck.differences.Add(("-- Mappinginfo:[Filename: '" + Path.GetFullPath(ObjB.FileName) + "' as '(B)'] --", 0));
                    }
                }
                else
                {
                    LocationCheck.differences.Add(("-- Mappinginfo:[ID: '" + ObjA.ID + "' as '(A)'] --", 0));
                    LocationCheck.differences.Add(("-- Mappinginfo:[ID: '" + ObjB.ID + "' as '(B)'] --", 0));
                }

                return LocationCheck;
            }
        }

        public class ChartData
        {
            public string Title;
            public List<SeriesData> series = new List<SeriesData>(); //List of point pairs
            public ChartData() { }
        }
        public class SeriesData
        {
            public string name;
            public int value;
            public double perc;
            public SeriesData() { }
        }

        public class DbInformation
        {
            public int Unchanged;
            public int ImportedWbvs;
            public int DeletedWbvs;
            public int UpdatedDbEntries;
            public int DeletedDbEntries;
            public int AllActions { get { return this.ImportedWbvs + this.DeletedWbvs + this.DeletedDbEntries + this.UpdatedDbEntries; } }
            public List<string> ReportSummary;
            public List<string> BackupFiles;
            /// <summary>
            /// Sized from MaxPhases when the object is created, so changing MaxPhases later does
            /// not resize existing instances.
            /// </summary>
            public int[] PhaseChanges = new int[DatabaseReport.MaxPhases];
            public int[] PhaseErrors = new int[DatabaseReport.MaxPhases];
            public List<IGrouping<string, Location>> DataPerSourceDbBeforeUpdate;
            public List<IGrouping<string, Location>> DataPerSourceWbvBeforeUpdate;
            public int EntriesBeforeUpdate;
            public int EntriesAfterUpdate;
            public int AllRecommendations;
            public List<IGrouping<string, Location>> DataPerSourceDbAfterUpdate;
            public List<IGrouping<string, Location>> DataPerSourceWbvAfterUpdate;
            public List<ChartData> Charts = new List<ChartData>();
            public decimal currentMeteonormVersion;
            public bool gotCurrentMeteonormVersion;
            public string DbVersion;
            public bool gotCurrentDbVersion;

            public DbInformation()
            {
                string meteonormSource = string.Empty;
                this.ReportSummary = new List<string>();
                this.BackupFiles = new List<string>();
                try
                {
                    // The current Meteonorm version is taken from the digits and dots of the
                    // configured source. Example: "Meteonorm 8.1" gives 8.1. A source with several
                    // numbers, such as "v8.1 (2.0)", gives "8.12.0", which fails to parse.
                    meteonormSource = new string(new MeteoSynConfig().DSource.Where(x => Char.IsNumber(x) || x == '.').ToArray());
                    //TryParse
                    this.gotCurrentMeteonormVersion = decimal.TryParse(meteonormSource, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out this.currentMeteonormVersion);
                }
                catch(Exception x)
                {
                    // On an exception the version falls back to 8.2, but the flag stays false so
                    // that callers can tell the value was not read.
                    meteonormSource = "8.2";
                    this.gotCurrentMeteonormVersion = decimal.TryParse(meteonormSource, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out this.currentMeteonormVersion);
                    this.gotCurrentMeteonormVersion = false;
                }
                this.DbVersion = "1.0";
                this.gotCurrentDbVersion = false;
            }
        }


        public enum BulkActionModes
        {
            Recommended,
            ignore,
            delete,
            ignore_except_Recommended_with_HighConfidence,
        }

        public enum ViewModes
        {
            Recommended,
            All,
            SelectedForChange,
            NotRecommended,
            Recommended_LowConfidence,
            Recommended_MediumConfidence,
            Recommended_HighConfidence,
            LowConfidence,
            MediumConfidence,
            HighConfidence,
        }

        /// <summary>
        /// Result of the integrity check of a location.
        /// </summary>
        public class LocationIntegrityCheck
        {
            public double DataIntegrity {get;set;}
            public List<string> Logs { get; set; }
            public bool ValidFile { get; set; }
            public bool CanBeSynced { get; set; }
            public bool NeedsSyncCorrection { get; set; }
            public bool HasGHI { get; set; }
            public bool HasTemp { get; set; }
            public bool HasRHI { get; set; }
            public bool HasWind { get; set; }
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

        // A delegat to raise the circular progress from another thread
        public delegate void RaiseCircularProgress(int val);
        public delegate void SwitchColorCircularProgress(int mode);

        #region Database checkup functions
        /// <summary>
        /// Progress 0-100%
        /// </summary>
        public static int Progress = 0;
        public static Color ErrorColor = Color.Red;
        public static Color MainProgressColor = Color.RoyalBlue;
        public static Color SearchColor = Color.DimGray;
        public static Color ProcessColor = Color.DarkSlateGray;
        public static Color FinishedColor = Color.Green;
        public static Color ContinueColor = Color.Orange;
        public static ChartColorPalette ChartColorPalette = ChartColorPalette.SeaGreen;
        private static int LastProgress = 0;

        public static decimal CurrentDatabaseVersion { get; set; } = 1.2M; // String representation of current database version. Datbases of other versions with missing files but not yet imported files will be checked up again on start.
        /// <summary>
        /// While this is set, the checked database version is not saved on start.
        /// </summary>
        public static bool CheckupNotFinishedCorrectly = false; // Shows, if the last checkup was ended prematurely. If yes, it can not save the newly checked database version on start.


        public static List<string> PreCheckLog = new List<string>();
        public static bool DuplicateIntenseCheck = true;
        #endregion


        #region Overwrite settings
        /// <summary>
        /// Determines if the user should reselect their NearestStationLocation
        /// </summary>
        public static bool ForceReselectionOfNewLocation = false;
        #endregion

    }
}
