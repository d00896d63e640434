using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Database;
using QuareTix.MeteoSyn.Api.Helper;
using Microsoft.WindowsAPICodePack.Taskbar;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace QuareTix.MeteoSyn.Models
{
    /// <summary>
    /// Class used to perform a complete check and repair of the Wbv Files and their respective database reference.
    /// This is only to be used to recover and repair locations in case their database files are lost.
    /// </summary>
    public partial class DatabaseCompleteUpdate
    {
        /// <summary>
        /// <para>
        /// Creates the backup folder, the mappings file and a copy of the database. Returns 3 statuses :
        /// </para>
        /// <para>
        /// First bool is true if the backup folder was prepared correctly.
        /// </para>
        /// <para>
        /// Second bool is true if the mappings file was written
        /// </para>
        /// <para>
        /// Third bool is true if the database file was copied
        /// </para>
        /// </summary>
        /// <param name="autoBackup">If set, creates an automatic backup</param>
        /// <returns>Three booleans stating status and backup results</returns>
        public static (bool success,
                       bool backupSuccess,
                       bool backupExists,
                       string backupPath,
                       string fullPathInfoFile,
                       DateTime dateTime)
                        CreateBackUpMethod(bool autoBackup, string MeteoDirectory)
        {
            var success1 = true;
            var success2 = true;
            var success3 = true;
            var backupPath = string.Empty;
            var backupPathInfofile = string.Empty;
            var now = DateTime.MinValue;

            string backupParentFolder = MeteoDirectory + "\\" + BackupFoldername;

            if (autoBackup)
            {
                backupPath = MeteoDirectory + "\\" + BackupFoldername + "\\" + AutoBackupFoldername;
            }
            else
            {
                backupPath = MeteoDirectory + "\\" + BackupFoldername + "\\" + UserBackupFoldername;
            }

            try
            {
                if (System.IO.Directory.Exists(MeteoDirectory))
                {
                    if (!System.IO.Directory.Exists(backupParentFolder))
                    {
                        // First create parent backup folder if it does not exist yet
                        Directory.CreateDirectory(backupParentFolder);
                    }

                    // Secondly create or retrive the backup directory itself
                    if (!System.IO.Directory.Exists(backupPath))
                    {
                        // Now create "backup\\{usermode ? usermode : automode}" folder 
                        success1 = System.IO.Directory.CreateDirectory(backupPath).Exists;
                    }
                    else
                    {
                        // Verify read-only-status of backup sdf
                        var dbFile = new FileInfo(backupPath + "\\meteosyn5.sdf");

                        if (dbFile.Exists && ((dbFile.Attributes & FileAttributes.ReadOnly) != 0))
                        {
                            MessageBoxHelper.ShowErrorMessageBox("Old backup is set to read-only. Cannot delete/overwrite old backup with new one. \n\nPlease change permission rights of \n" + backupPath + "\n and repeat process.", "", GetDatabaseCheckAsOwner());
                        }

                        DeleteBackUp(backupPath, OnlyBackupFiles);

                        if (!OnlyBackupFiles && !System.IO.Directory.Exists(backupPath))
                        {
                            // Now create "backup\\{usermode ? usermode : automode}" folder 
                            success1 = System.IO.Directory.CreateDirectory(backupPath).Exists;
                        }
                    }
                }
            }
            catch (Exception)
            {
                success1 = false;
            }

            // Thirdly create the info file used to restore all wbv/housekeeping files
            try
            {
                // Create/Overwrite mappings.txt
                //      First, overwrite info file tags infile if it already exists
                backupPathInfofile = backupPath + "\\mappings.txt";

                now = DateTime.Now;

                var info = $"fullPathOrig;fullPathBackup;{now}";

                if (File.Exists(backupPathInfofile))
                {
                    File.Delete(backupPathInfofile);
                }

                File.WriteAllText(backupPathInfofile, info);

            }
            catch (Exception)
            {
                success3 = false;
            }

            // Fourthly overwrite sdf file with backup anyways
            try
            {
                var src = System.IO.Path.GetFullPath(MeteoDirectory + "//meteosyn5.sdf");
                var dst = System.IO.Path.GetFullPath(backupPath + "//meteosyn5.sdf");

                if (System.IO.File.Exists(src))
                {
                    if (!System.IO.File.Exists(dst) || !OnlyBackupFiles)
                    {
                        FileHelper.TryCopyWithAutoFix(src, dst, overwrite: true);
                    }
                }
            }
            catch (Exception)
            {
                success2 = false;
            }

            return (success1, success3, success2, backupPath, backupPathInfofile, now);
        }

        public static (int numSuccessful, int firstError, List<string> errorMessages, List<string> fileNames, List<string> filesReplaced)
        RestoreFiles(string backuppath, string meteodir)
        {
            List<string> performCreate = new List<string>();
            List<string> filesToReplace = new List<string>();
            List<string> errorMessages = new List<string>();

            int lastError = 0;
            int numErrors = 0;

            var dbFullBackupFilename = backuppath + "\\meteosyn5.sdf";
            var dbFullDestFilename = meteodir + "\\meteosyn5.sdf";

            if (string.IsNullOrEmpty(backuppath))
            {
                lastError = 1;
                numErrors++;
                errorMessages.Add($"No backup path passed [ERR {lastError}]");
                return (numErrors, lastError, errorMessages, performCreate, filesToReplace);
            }

            if (!System.IO.Directory.Exists(backuppath) || !System.IO.Directory.Exists(meteodir))
            {

                if (!System.IO.Directory.Exists(backuppath))
                {
                    lastError = 2;
                    numErrors++;
                    errorMessages.Add($"Backup directory does not exist {backuppath} [ERR {lastError}]");
                }

                if (!System.IO.Directory.Exists(meteodir))
                {
                    lastError = 3;
                    numErrors++;
                    errorMessages.Add($"Meteo directory does not exist {meteodir} [ERR {lastError}]");
                }

                return (numErrors, lastError, errorMessages, performCreate, filesToReplace);
            }

            var mappingsfilename = backuppath + "\\mappings.txt";

            if (!System.IO.File.Exists(mappingsfilename))
            {
                lastError = 4;
                numErrors++;
                errorMessages.Add($"Mapping file does not exist {mappingsfilename} [ERR {lastError}]");
                return (numErrors, lastError, errorMessages, performCreate, filesToReplace);
            }

            var mappings = System.IO.File.ReadAllLines(mappingsfilename);

            if (mappings != null && mappings.Count() > 1)
            {
                for (int i = 1; i < mappings.Count(); ++i)
                {
                    var mapping = mappings[i].Split(';');

                    if (mapping != null && mapping.Length == 3 || mapping != null && mapping.Length == 2)
                    {
                        if (!string.IsNullOrEmpty(mapping[0]) && !string.IsNullOrEmpty(mapping[1]))
                        {
                            string destFile = mapping[0];
                            string backupFile = mapping[1];

                            bool isInDb = false;

                            if (mapping != null && mapping.Length == 3)
                            {
                                bool.TryParse(mapping[2], out isInDb);
                            }

                            // 1. Copy or overwrite (if it already exists) the file from backup
                            try
                            {
                                FileHelper.TryCopyWithAutoFix(backupFile, destFile, overwrite: true);

                                filesToReplace.Add(destFile);
                            }
                            catch (Exception exc)
                            {
                                numErrors++;
                                lastError = 5;
                                errorMessages.Add($"Could not copy file from {backupFile} to {destFile} [ERR {lastError}] : {exc.Message}");
                            }

                            // 2. If present, insert it into database later
                            try
                            {
                                if (isInDb)
                                {
                                    performCreate.Add(destFile);
                                }
                            }
                            catch (Exception ins)
                            {
                                errorMessages.Add("Could not insert file " + destFile + " to database [ERR " + ins.Message + "]");
                            }
                        }
                    }
                }
            }


            // 3. Copy database backup over destination anyways
            try
            {
                FileHelper.TryCopyWithAutoFix(dbFullBackupFilename, dbFullDestFilename, overwrite: true);
            }
            catch (Exception exc)
            {
                numErrors++;
                lastError = 6;
                errorMessages.Add($"Could not restore database file from {dbFullBackupFilename} to {dbFullDestFilename} [ERR {lastError}] : {exc.Message}");
            }

            // 4. Delete old backup and backup info file now, unless something could not be restored from it
            try
            {
                if (numErrors == 0)
                    DeleteBackUp(backuppath, false);
            }
            catch (Exception)
            {
                // A folder left in place is reported below with code 7.
            }

            if (numErrors == 0 && System.IO.Directory.Exists(backuppath))
            {
                numErrors++;
                lastError = 7;
                errorMessages.Add($"Could not delete old backup files after restoring. Path : {backuppath} [ERR {lastError}] ");
            }

            return (numErrors, lastError, errorMessages, performCreate, filesToReplace);
        }

        /// <summary>
        /// Deletes all files from a given backup path
        /// </summary>
        private static void DeleteBackUp(string backuppath, bool keepDb = false)
        {


            if (string.IsNullOrEmpty(backuppath))
            {
                return;
            }

            var folder = new System.IO.DirectoryInfo(backuppath);

            foreach (FileInfo file in folder.GetFiles())
            {
                if (file.Extension == ".sdf" && keepDb)
                {
                    continue;
                }

                file.Delete();

                file.Refresh();

                while (file.Exists)
                {
                    System.Threading.Thread.Sleep(100);
                    file.Refresh();
                }
            }

            if (!keepDb)
            {
                System.IO.Directory.Delete(backuppath);
            }
        }

        /// <summary>
        /// This function performs a backup of any given wbv or other file and copies it into the backup folder.
        /// Each file will have its path stored into a (*.txt) logfile, which is later used to restore any backed
        /// up files to their original location in case of a revert. (for instance, if the user does not or not
        /// wanted to assign the file to a specific location)
        /// </summary>
        private bool BackUpFile(FileInfo file, bool isInDb)
        {
            if (file == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(file.FullName))
            {
                return false;
            }

            if (Information.BackupFiles.Contains(file.FullName.ToLower()))
            {
                return true;
            }

            // Not initialized
            if (string.IsNullOrEmpty(FullPathBackup) || string.IsNullOrEmpty(FullPathBackupInfoFile))
            {
                return false;
            }

            var origFilename = file.FullName;
            var destFilename = FullPathBackup + "\\" + Path.GetFileName(file.FullName);
            for (int n = 1; File.Exists(destFilename); n++)
            {
                destFilename = FullPathBackup + "\\" + Path.GetFileNameWithoutExtension(file.FullName) + "_" + n + Path.GetExtension(file.FullName);
            }

            try
            {
                FileHelper.TryCopyWithAutoFix(origFilename, destFilename, overwrite: false);

                File.AppendAllLines(
                    FullPathBackupInfoFile, new[] {
                        $"{Environment.NewLine}{origFilename};{destFilename};{isInDb}"
                    }
                );

                Information.BackupFiles.Add(origFilename.ToLower());
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("already exists"))
                {
                    return true;
                }

                AddLog("Could not backup copy file " + origFilename + " to " + destFilename + " : " + ex.Message, nameof(BackUpFile), "Warning");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a string if there is a backup of the database and the full path of the .sdf file.
        /// </summary>
        public static (bool hasBackup, string backupDate, int nrFiles, string backupfulldir) CheckBackup(string meteodir, bool autoBackup)
        {
            bool hasSavedDbBackUp = false;
            var nrWbvFilesInBackup = 0;
            var backupDate = "?";

            string BackupFullDirPrefix = string.Empty;

            BackupFullDirPrefix = (string.IsNullOrEmpty(meteodir) ? Path.GetDirectoryName(ConfigObj.WbvPath) : meteodir) + "\\" + BackupFoldername;

            if (autoBackup)
            {
                BackupFullDirPrefix = BackupFullDirPrefix + "\\" + AutoBackupFoldername + "\\";
            }
            else
            {
                BackupFullDirPrefix = BackupFullDirPrefix + "\\" + UserBackupFoldername + "\\";
            }


            try
            {
                if (!Directory.Exists(BackupFullDirPrefix))
                {
                    hasSavedDbBackUp = false;
                }
                else
                {

                    nrWbvFilesInBackup = Directory.GetFiles(BackupFullDirPrefix).Where(f => Path.GetExtension(f).ToLower().Contains("wbv")).Count();

                    var dbfile = Directory.GetFiles(BackupFullDirPrefix).Where(f => Path.GetFileName(f).ToLower().Contains("meteosyn5") && Path.GetExtension(f).ToLower().Contains("sdf"));

                    var mappingsfiles = Directory.GetFiles(BackupFullDirPrefix).Where(f => Path.GetFileName(f).ToLower().Contains("mappings"));

                    if (dbfile != null && mappingsfiles != null && dbfile.Count() > 0)
                    {
                        hasSavedDbBackUp = true;

                        // Backup container valid.
                        // Now get Date of backup
                        if (mappingsfiles.Count() > 0)
                        {
                            var mappingsfile = mappingsfiles.FirstOrDefault();

                            if (mappingsfile != null)
                            {
                                var mappings = File.ReadAllLines(mappingsfile);

                                var firstmapping = mappings.FirstOrDefault();

                                if (firstmapping != null)
                                {
                                    var columns = firstmapping.Split(';');

                                    if (columns.Count() > 2)
                                    {
                                        var now = columns[2];


                                        var success = DateTime.TryParse(now, out DateTime parsedDtWithCurDtFormat);

                                        if (!success)
                                        {
                                            success = DateTime.TryParse(now, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out parsedDtWithCurDtFormat);
                                        }

                                        if (!success)
                                        {
                                            success = DateTime.TryParse(now, System.Globalization.CultureInfo.CurrentCulture, DateTimeStyles.AdjustToUniversal, out parsedDtWithCurDtFormat);
                                        }

                                        if (!success)
                                        {
                                            success = DateTime.TryParse(now, System.Globalization.CultureInfo.CurrentUICulture, DateTimeStyles.AdjustToUniversal, out parsedDtWithCurDtFormat);
                                        }

                                        if (success)
                                        {
                                            if (parsedDtWithCurDtFormat.Year < 2020)
                                            {
                                                // Failed, return raw string. Very unlikely scenario anyway
                                                backupDate = now;
                                            }
                                            else
                                            {
                                                backupDate = parsedDtWithCurDtFormat.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                                            }
                                        }
                                        else
                                        {
                                            // Failed, return raw string. Very unlikely scenario anyway
                                            backupDate = now;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                hasSavedDbBackUp = false;
                backupDate = "?";
                nrWbvFilesInBackup = 0;
            }

            return (hasSavedDbBackUp, backupDate, nrWbvFilesInBackup, BackupFullDirPrefix);
        }

        /// <summary>
        /// This function copies any given file into the quarantine folder, together with an info file
        /// describing why the file was quarantined.
        /// The function will return true if it succeeded in copying the file.
        /// </summary>
        /// <param name="pathToFile">Current path to the file inside Meteosyn Db folder</param>
        private bool QuarantineFile(string pathToFile, FindingEntry finding)
        {

            string quarantinepath = MeteoDirectory + "\\" + QuarantineFoldername;

            bool success = true;

            if (!pathToFile.ToLower().Contains(".wbv"))
            {
                // Don't allow this as the functions calling this are only intend for wbvs
                return false;
            }

            try
            {
                if (System.IO.Directory.Exists(MeteoDirectory))
                {
                    // 1. Check if filder exists
                    if (!System.IO.Directory.Exists(quarantinepath))
                    {
                        success = System.IO.Directory.CreateDirectory(quarantinepath).Exists;
                    }

                    if (success)
                    {
                        var fullquarantinepath = quarantinepath + "\\" + Path.GetFileName(pathToFile);

                        if (!System.IO.File.Exists(fullquarantinepath))
                        {
                            // 1.5 Write info on why the file was quarantined into a info.txt in the same folder
                            if (finding.DetailLog.Count > 0)
                            {
                                var ext = Path.GetExtension(pathToFile);

                                var infotxtfile = fullquarantinepath.Replace(ext, "_infos.txt");
                                var logs = finding.DetailLog.Where(l => !l.Contains("Is the reference file.")).ToList();
                                logs.Insert(0, "Original path was : " + pathToFile + "\nReason for quarantine : " + finding.ShortDescription + "\nDetails:\n");
                                File.WriteAllLines(infotxtfile, logs);
                            }

                            // 2. Copy the file into quarantine
                            FileHelper.TryCopyWithAutoFix(pathToFile, fullquarantinepath, overwrite: false);
                        }
                    }
                }
                else
                {
                    success = false;
                }

                return success;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// This function returns a complete string dump for every action performed so far
        /// for debugging and information purpose, including details for every fix.
        /// </summary>
        public string GetLogsAsString(bool includeErrors = true, bool includeWarnings = true, bool includeActions = true, bool includeInfos = false)
        {
            StringBuilder sb = new StringBuilder();

            if (!includeActions && !includeErrors && !includeInfos && !includeWarnings)
            {
                return string.Empty;
            }

            sb.Append("Overall :");

            if (includeErrors)
            {
                sb.Append($"[{ErrorCount("")} errors]");
            }

            if (includeWarnings)
            {
                sb.Append($"[{WarningCount("")} warnings]");
            }

            if (includeActions)
            {
                sb.Append($"[{ActionCount("")} actions]");
            }

            sb.Append(Environment.NewLine);

            foreach (var entry in Log)
            {
                if (!includeErrors && entry.Contains("[Error]"))
                {
                    continue;
                }

                if (!includeWarnings && entry.Contains("[Warning]"))
                {
                    continue;
                }

                if (!includeInfos && entry.Contains("[Info]"))
                {
                    continue;
                }

                if (!includeActions && entry.Contains("[Action]"))
                {
                    continue;
                }

                sb.Append(entry + Environment.NewLine);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Adds a new log entry to the update logs with time stamp
        /// </summary>
        public void AddLog(string log, [CallerMemberName] string section = "", string status = "Info")
        {
            string throwaway = string.Empty;

            log = log.Replace(";]", "]");

            Log.Add($"[{DateTime.Now}];[{status}];[Phase: {Phase + 1}];[{log}];{throwaway}");
        }

        /// <summary>
        /// Adds a specialized Log entry to the update logs with time stamp for user actions performed
        /// </summary>
        public void AddLogAction(string log, FindingEntry finding, [CallerMemberName] string section = "", string status = "Action")
        {
            string throwaway = string.Empty;
            string findingShortDesc = string.Empty;
            string detailLogs = string.Empty;
            string origin = string.Empty;

            if (finding.RecommendedAction == finding.Action && finding.Action != 0)
            {
                origin = $"[Confidence: {finding.Confidence}]";
            }
            else if (finding.ChangeCandidates.Any(f => f.Action != 0))
            {
                var biggestAction = finding.ChangeCandidates.Where(f => f.Action != 0).Select(f => f.Action).Max();
                var smallestAction = finding.ChangeCandidates.Where(f => f.Action != 0).Select(f => f.Action).Min();

                if (biggestAction == smallestAction)
                {
                    if (biggestAction == finding.RecommendedAction)
                    {
                        origin = $"[Confidence: {finding.Confidence}]";
                    }
                    else
                    {
                        origin = $"[User choice]";
                    }
                }
            }

            if (!string.IsNullOrEmpty(finding.ShortDescription))
            {
                findingShortDesc = finding.ShortDescription;
            }

            if (finding.DetailLog.Count > 0)
            {
                detailLogs = $"[Details:";

                foreach (var detailLog in finding.DetailLog)
                {
                    detailLogs += $" [{detailLog}]";
                }

                detailLogs = detailLogs.Remove(detailLogs.Length - 1, 1);
                detailLogs += "]";
            }

            Log.Add($"[{DateTime.Now}];[{status}];[Phase: {Phase + 1}];[{log}];[Finding: {findingShortDesc}];{detailLogs};{origin};{throwaway}");
        }

        /// <summary>
        /// This function logs a summarized result after all actions were performed to a *.csv file
        /// that is located inside the logs folder of the meteo data dir
        /// </summary>
        public (bool success, string filename) LogDbSummaryToFile(bool onlyErrors = false)
        {
            string autoLogsPath = MeteoDirectory + "\\" + AutoLogsFoldername;
            string savedByUserPath = autoLogsPath + "\\SavedByUser";

            dbUpdateLogFileName = Path.Combine(savedByUserPath, DateTime.Now.ToString("yyyyMMddHHmmss") + " MeteoSyn database report.csv");

            try
            {
                if (!Directory.Exists(autoLogsPath))
                {
                    Directory.CreateDirectory(autoLogsPath);
                }

                if (!Directory.Exists(savedByUserPath))
                {
                    Directory.CreateDirectory(savedByUserPath);
                }

                if (onlyErrors)
                {
                    // Create error log only
                    File.WriteAllLines(dbUpdateLogFileName, Log.Where(l => l.Contains("[Error]") || l.Contains("[Warning]")));
                }
                else
                {
                    // Create standard summary report
                    File.WriteAllLines(dbUpdateLogFileName, Information.ReportSummary);
                }
                return (true, dbUpdateLogFileName);
            }
            catch (Exception)
            {
                return (false, dbUpdateLogFileName);
            }
        }

        /// <summary>
        /// This function checks the Database for associated locations. It will overwrite Database IDs if anything stands in the way.
        /// </summary>
        private void CheckDbStatus(FindingEntry finding)
        {
            if (!string.IsNullOrEmpty(finding.Location?.FileName))
            {
                var isInDb = IsThisFileInDatabase(finding.Location.FileName);

                finding.IsInDatabase = isInDb.hasEntry;

                if (isInDb.hasEntry)
                {
                    if (string.IsNullOrEmpty(finding.CurrentDbID))
                    {
                        finding.CurrentDbID = isInDb.location.ID.ToString();
                    }

                    if (finding.CurrentDbID == Guid.Empty.ToString())
                    {
                        finding.CurrentDbID = isInDb.location.ID.ToString();
                    }

                    if (finding.Location.ID == Guid.Empty)
                    {
                        // If there is no db id, the db is probably invalid. Copy the DB ID of the
                        // database entry to make sure potential new locations are written correctly.
                        finding.Location.ID = isInDb.location.ID;
                    }
                }
            }

            if (finding?.ChangeCandidates?.Count > 0)
            {
                foreach (var change in finding.ChangeCandidates)
                {
                    var filenameStr = change.FileName.value.ToString();

                    if (string.IsNullOrEmpty(filenameStr))
                    {
                        continue;
                    }

                    var isInDb = IsThisFileInDatabase(filenameStr);

                    change.IsInDatabase = isInDb.hasEntry;

                    if (isInDb.hasEntry)
                    {
                        if (string.IsNullOrEmpty(change.ID.value.ToString()))
                        {
                            change.ID.value = isInDb.location.ID.ToString();
                        }

                        if (change.ID.value.ToString() == Guid.Empty.ToString())
                        {
                            change.ID.value = isInDb.location.ID.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This function is used to mark this operation as a new MeteoSyn 5 installation.
        /// This can bei either a newly created database or an existing one, but one where the install location
        /// has been changed.
        /// It removes the "first run" location from the database; it is re-added once the check is complete.
        /// </summary>
        private void MarkAsNewInstallation()
        {
            // The "First Run" Tag ID will always have this set ID thus, it will 
            // be used to remove the entry.
            //
            // It will be later re-added after this process is complete.
            //
            Location firstRunLocation = new Location { ID = new Guid("5F16C9A4-3102-4DEA-B679-06EBE0E07B64") };

            var locationToSearchFor = new List<Location> { firstRunLocation };

            LocationsDeleteQuery.Locations = locationToSearchFor;

            LocationsDeleteQuery.Execute();

            MarkedAsNewInstallation = true;

            // Flag this to mark old db as "not finished correctly"
            CheckupNotFinishedCorrectly = true;
        }

        /// <summary>
        /// This function is used to re-mark this operation as a old installation
        /// aka it re-adds the location "first run" to re-inform the API that an installation
        /// with all locations removed (new installation; see above) is no longer valid
        /// </summary>
        public void MarkAsOldInstallation()
        {
            // The "First Run" Tag ID will always have this set ID thus, it will 
            // be used to re-add the entry.
            //
            Location firstRunLocation = new Location { ID = new Guid("5F16C9A4-3102-4DEA-B679-06EBE0E07B64") };

            LocationInsertQuery.Location = firstRunLocation;
            try
            {
                LocationInsertQuery.Execute();

            }
            catch (Exception)
            {
                // Do nothing. 
                // We only need the first run indication in the database after a complete update.
            }

            // Flag this to mark db as finished correctly
            CheckupNotFinishedCorrectly = false;
        }

        /// <summary>
        /// Loads all wbv files from the configured WbvDirectory.
        /// </summary>
        private bool GetWbvFiles()
        {
            try
            {
                // Contains reference to every existing (wbv) files in database folder during runtime
                AllWbvFiles = WbvDirectory.GetFiles("*.wbv", SearchOption.AllDirectories).ToList();

                return true;
            }
            catch (Exception exc)
            {
                AddLog($"Error while getting WBV files : {CreateSingleLogStringFromException(exc)}", nameof(GetWbvFiles), "Error");
                return false;
            }
        }

        /// <summary>
        /// This function returns all database entries and removes bad entries from the list.
        /// </summary>
        private bool GetDbEntries()
        {
            try
            {
                AllLocationsInCurrentDb = AllLocationsQuery.Execute();

                BrokenDbData = AllLocationsInCurrentDb.Where(l => string.IsNullOrEmpty(l.Name)).ToList();

                AllLocationsInCurrentDb = AllLocationsInCurrentDb.Except(BrokenDbData).ToList();
                return true;
            }
            catch (Exception exc)
            {
                AddLog($"Error while getting Database entries : {CreateSingleLogStringFromException(exc)} ", nameof(GetDbEntries), "Error");
                return false;
            }
        }

        /// <summary>
        /// Creates a readable log string for the WBV+Db update that gives all information 
        /// necessary to diagnose the underlying problem of a caught exception
        /// </summary>
        private string CreateSingleLogStringFromException(Exception e)
        {
            // Inner Expception
            var resultStr = $"Exc: {e.Message}\nStckTrc: {e.StackTrace}\n";

            var nr = 1;

            if (e.InnerException != null)
            {
                resultStr += $"\n\tInnerExc{nr}: {e.InnerException.Message}";
                nr++;
            }

            return resultStr;
        }

        /// <summary>
        /// Runs the next phase of the check. After the last phase the database is marked as an old installation again,
        /// the summary is created and the database version is updated.
        /// </summary>
        public List<FindingEntry> Run()
        {
            if (!IsInitialzed || IsCancelled)
            {
                if (TaskbarManager.IsPlatformSupported)
                {
                    SetTaskbarProgress(0, 100);
                }

                IsFinished = true;
                return null;
            }

            if (!MarkedAsNewInstallation)
            {
                MarkAsNewInstallation();
            }

            Findings = new List<FindingEntry>();

            ShiftPhases();

            if (Phase >= MaxPhases - 1)
            {
                IsActive = false;

                MarkAsOldInstallation();

                GetWbvFiles();
                GetDbEntries();

                Information.DataPerSourceDbAfterUpdate = AllLocationsInCurrentDb.GroupBy(src => src.DSource).ToList();
                Information.DataPerSourceWbvAfterUpdate = AllWbvFilesAsLocation.GroupBy(src => src.DSource).ToList();
                Information.EntriesAfterUpdate = AllLocationsInCurrentDb.Count;

                CreateDbSummary();

                UpdateDbVersion(Information.AllActions);

                IsFinished = true;

                MeteoSynApi.HealthStatus.ClearLog();

                FactoryReset = false;
            }

            return Findings;
        }

        /// <summary>
        /// Processes the current findings and reports when the check is finished.
        /// </summary>
        public void Process()
        {
            if (!IsInitialzed || !IsActive || IsCancelled)
            {
                IsFinished = true;
                return;
            }

            if (Findings != null)
            {
                if (Findings.Count() > 0)
                {
                    ProcessFindings();
                }

                if (CurrentMode.Index != 5)
                {
                    AddLog("Finished", nameof(Process), "Info");
                    ProgressFinished(true);
                }
            }
        }
    }
}
