/*
 * Backs up, restores and checks a meteo data directory, and records what the check finds and does.
 * A backup is a folder holding a copy of Meteosyn5.sdf and a mappings.txt file. Its header line
 * carries the creation time, and each later line pairs an original file path with its backup copy
 * and a flag saying whether the file had a database entry. CreateBackUpMethod writes the header
 * and copies the database, BackUpFile adds a copy and a mapping line per file, CheckBackup reads
 * the header date, and RestoreFiles copies everything back and deletes the folder. Run and Process
 * drive the phased check, and log lines from AddLog and AddLogAction feed GetLogsAsString and
 * LogDbSummaryToFile.
 */
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Database;
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Taskbar;
using Dapper;
using System.Data;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Diagnostics;
using System.Security.Cryptography;

namespace QuareTix.MeteoSyn.Models
{
    public partial class DatabaseReport
    {
        /// <summary>
        /// Error counter (int counter)
        /// Code of the last error (int)
        /// List of error messages (List string)
        /// List of restored files that need a database entry (List string)
        /// List of copied files (List string)
        /// </summary>
        public static (int, int, List<string>, List<string>, List<string>) RestoreFiles(string backuppath, string meteodir)
        {
            // Returned to the caller: files whose restored copy should get a database entry again,
            // files copied back, and error messages.
            var recreateDb = new List<string>();
            var copyFiles = new List<string>();
            var copyErrors = new List<string>();

            // Holds only the code of the last error, while counter counts all of them, so a caller
            // must read copyErrors to see every failure.
            int resultMsgCode = 0;
            int counter = 0;
            string backupDb = backuppath + "\\Meteosyn5.sdf";
            string destDb = meteodir + "\\Meteosyn5.sdf";

            // Some basic checks
            if (string.IsNullOrEmpty(backuppath))
            {
                resultMsgCode = 1;
                counter++;
                copyErrors.Add(string.Format("No backup path passed [ERR {0}]", resultMsgCode));

                return (counter, resultMsgCode, copyErrors, recreateDb, copyFiles);
            }

            // Both directories are tested before returning, so both messages are reported; if both
            // are missing, counter is 2 and the returned code is 3.
            if (!System.IO.Directory.Exists(backuppath) || !System.IO.Directory.Exists(meteodir))
            {
                if (!System.IO.Directory.Exists(backuppath))
                {
                    resultMsgCode = 2;
                    counter++;
                    copyErrors.Add(string.Format("Backup directory does not exist {0} [ERR {1}]", backuppath, resultMsgCode));
                }
                if (!System.IO.Directory.Exists(meteodir))
                {
                    resultMsgCode = 3;
                    counter++;
                    copyErrors.Add(string.Format("Meteo directory does not exist {0} [ERR {1}]", meteodir, resultMsgCode));
                }

                return (counter, resultMsgCode, copyErrors, recreateDb, copyFiles);
            }

            string backupMappings = backuppath + "\\mappings.txt";
            if (!System.IO.File.Exists(backupMappings))
            {
                resultMsgCode = 4;
                counter++;
                copyErrors.Add(string.Format("Mapping file does not exist {0} [ERR {1}]", backupMappings, resultMsgCode));

                return (counter, resultMsgCode, copyErrors, recreateDb, copyFiles);
            }

            // It is not enough just to copy the database file because the database carries path information
            // So we need to use the actual copy on time at time of backup creation to not lose any files in the process

            string[] content = System.IO.File.ReadAllLines(backupMappings);
            if (content != null && content.Count() > 1)
            {
                for (int i = 1; i < content.Count(); i++)
                {
                    // BackUpFile writes each entry with a leading newline, so blank lines sit
                    // between entries; a blank line splits into one field and is skipped by the
                    // length test.
                    string[] infos = content[i].Split(';');
                    // Accepts original;backup;flag and also original;backup without a flag;
                    // anything else is ignored silently, without counting an error.
                    if (infos != null && infos.Length == 3 || (infos != null && infos.Length == 2))
                    {
                        if (!string.IsNullOrEmpty(infos[0]) && !string.IsNullOrEmpty(infos[1]))
                        {
                            // Mapping entries are original path first and backup copy second, so
                            // the copy runs from the backup back to the original location.
                            string targetFile = infos[0];
                            string sourceFile = infos[1];

                            bool recreateReferenceLocation = false;
                            if (infos != null && infos.Length == 3)
                            {
                                // bool.TryParse ignores case, so the "True"/"False" text written
                                // by BackUpFile parses; an unreadable flag leaves
                                // recreateReferenceLocation false.
                                bool.TryParse(infos[2], out bool recreateBool);
                                recreateReferenceLocation = recreateBool;
                            }

                            // Try copy the file
                            try
                            {
                                // Overwrites whatever is at the original path now; a failure is
                                // recorded with code 5 and the loop goes on with the next entry.
                                System.IO.File.Copy(sourceFile, targetFile, true);
                                copyFiles.Add(targetFile);
                            }
                            catch (Exception e)
                            {
                                counter++;
                                resultMsgCode = 5;
                                copyErrors.Add(String.Format("Could not copy file from {0} to {1} [ERR {2}] : {3}", sourceFile, targetFile, resultMsgCode, e.Message));
                            }

                            // Try recreate the entry
                            try
                            {
                                // The file is queued for a new database entry even when its copy
                                // above failed, so a caller should compare this list with
                                // copyFiles.
                                if (recreateReferenceLocation == true)
                                {
                                    recreateDb.Add(targetFile);
                                }
                            }
                            catch (Exception e)
                            {
                                // Unlike the other failures, this one does not raise counter or
                                // change resultMsgCode.
                                copyErrors.Add("Could not insert file " + targetFile + " to database [ERR " + e.Message + "]");
                            }

                        }
                    }
                }
            }

            try
            {
                // The database is restored after the data files, and a failure here only records
                // code 6, so the copied files stay in place.
                System.IO.File.Copy(backupDb, destDb, true);
            }
            catch (Exception e)
            {
                counter++;
                resultMsgCode = 6;
                copyErrors.Add(String.Format("Could not restore database file from {0} to {1} [ERR {2}] : {3}", backupDb, destDb, resultMsgCode, e.Message));
            }

            // Delete directory
            try
            {
                DeleteBackUp(backuppath);
            }
            catch (Exception)
            {
                // A folder left in place is reported below with code 7.
            }
            // DeleteBackUp is run without keepDb, so the whole folder should be gone; if it still
            // exists, code 7 is recorded.
            if (System.IO.Directory.Exists(backuppath))
            {
                counter++;
                resultMsgCode = 7;
                copyErrors.Add(String.Format("Could not delete old backup files after restoring. Path : {0} [ERR {1}] ", backuppath, resultMsgCode));
            }

            return (counter, resultMsgCode, copyErrors, recreateDb, copyFiles);
        }

        /// <summary>
        /// Deletes every file directly in the folder and then the folder itself. With keepDb set,
        /// .sdf files are kept and the folder is left in place. Directory.Delete without recursion
        /// needs an empty folder, so subfolders would make it throw.
        /// </summary>
        static void DeleteBackUp(string backuppath, bool keepDb = false)
        {
            if (string.IsNullOrEmpty(backuppath))
            {
                return;
            }

            var di = new DirectoryInfo(backuppath);
            foreach (FileInfo file in di.GetFiles())
            {
                if (file.Extension == ".sdf" & keepDb)
                {
                    continue;
                }

                file.Delete();
                file.Refresh();
                // Polls every 100 ms until the file system reports the file gone, so the later
                // Directory.Delete does not meet files still pending deletion.
                while (file.Exists)
                {
                    Thread.Sleep(100);
                    file.Refresh();
                }
            }
            if (!keepDb)
            {
                System.IO.Directory.Delete(backuppath);
            }
        }

        /// <summary>
        /// Copies a file into the current backup folder once and records it in mappings.txt so
        /// RestoreFiles can copy it back. Returns true when the file is already backed up,
        /// including when a copy with that name already exists. Returns false when no backup folder
        /// is set or the copy fails.
        /// </summary>
        bool BackUpFile(FileInfo file, bool isInDb)
        {
            if (file == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(file.FullName))
            {
                return false;
            }

            // Information.BackupFiles holds lowercased full paths, so the lookup ignores case, as
            // Windows paths do.
            if (Information.BackupFiles.Contains(file.FullName.ToLower())) // Already backed up
            {
                return true;
            }

            // Create a backup
            if (string.IsNullOrEmpty(FullPathBackup) || string.IsNullOrEmpty(FullPathBackupInfoFile))
            {
                return false;
            }

            string sourceFile = file.FullName;
            // Only the file name is kept, so every backed up file lands flat in the one backup
            // folder; a number is appended when that name is already taken.
            string destFile = FullPathBackup + "\\" + Path.GetFileName(file.FullName);
            for (int n = 1; System.IO.File.Exists(destFile); n++)
            {
                destFile = FullPathBackup + "\\" + Path.GetFileNameWithoutExtension(file.FullName) + "_" + n + Path.GetExtension(file.FullName);
            }

            try
            {
                System.IO.File.Copy(sourceFile, destFile);
                // For example, a line of the form "\r\n<original path>;<backup path>;True" is
                // appended. The leading newline moves the first entry off the header line, which
                // WriteAllText left without a line ending.
                System.IO.File.AppendAllLines(FullPathBackupInfoFile, new string[] { string.Format("{0}{1};{2};{3}", Environment.NewLine, sourceFile, destFile, isInDb) });
                // Recorded only after both the copy and the mapping line have worked, so a failed
                // attempt can be retried later.
                Information.BackupFiles.Add(sourceFile.ToLower());
            }
            catch (Exception e)
            {
                // A copy without overwrite fails when the destination already exists; that case
                // counts as an earlier successful backup, and no second mapping line is written.
                if (e.Message.Contains("already exists"))
                {
                    // File got already copied once
                    return true;
                }

                AddLog("Could not backup copy file " + sourceFile + " to " + destFile + " : " + e.Message, "BackUpFile", "Warning");

                // Don't delete file, because copy error might have been caused by original file being locked and victim of another process
                // If backup has failed, we cannot risk letting an unknown process read our possibly corrupted file.
                // On the other hand, if backup has worked but the source file is locked, we could face very weird behaviors as well
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the auto or user backup folder and reports whether it holds a database copy, how
        /// many wbv files it holds, the creation date shown to the user ("?" if unknown), and the
        /// folder path. The path is built from ConfigObj.WbvPath by replacing its "\WBV" part with
        /// the backup folder name, for example "...\WBV" becomes "...\&lt;backup
        /// folder&gt;\&lt;auto or user folder&gt;\".
        /// </summary>
        public static (bool, string, int, string) CheckBackup(string meteodir, bool autoBackup)
        {
            var isThere = false;
            var numFiles = 0;
            var dateAsString = "?";
            string backuppath = String.Empty;

            // User backup in root directory
            if (String.IsNullOrEmpty(meteodir))
            {
                backuppath = ConfigObj.WbvPath.Replace("\\WBV", "\\" + BackupFoldername);
            }
            else
            {
                backuppath = ConfigObj.WbvPath.Replace("\\WBV", "\\" + BackupFoldername);
            }

            if (autoBackup)
            {
                backuppath += "\\" + AutoBackupFoldername + "\\";
            }
            else
            {
                backuppath += "\\" + UserBackupFoldername + "\\";
            }

            try
            {
                if (!System.IO.Directory.Exists(backuppath))
                {
                    isThere = false;
                    return (isThere, dateAsString, numFiles, backuppath);
                }

                // The extension test ignores case and uses Contains, so ".wbv" and ".WBV" both
                // count.
                numFiles = System.IO.Directory.GetFiles(backuppath).Where(f => System.IO.Path.GetExtension(f).ToLower().Contains("wbv")).Count();
                IEnumerable<string> foundDb = System.IO.Directory.GetFiles(backuppath).Where(f => System.IO.Path.GetFileName(f).ToLower().Contains("meteosyn5") && System.IO.Path.GetExtension(f).ToLower().Contains("sdf"));
                IEnumerable<string> foundMapping = System.IO.Directory.GetFiles(backuppath).Where(f => System.IO.Path.GetFileName(f).ToLower().Contains("mappings"));
                // The LINQ results are never null; a backup counts as present once a meteosyn5
                // .sdf file is found. The mapping file is only needed for the date, which stays
                // "?" without it.
                if (foundDb != null && foundMapping != null && foundDb.Count() > 0)
                {
                    isThere = true;

                    if (foundMapping.Count() > 0)
                    {
                        var backupMappings = foundMapping.FirstOrDefault();
                        if (backupMappings != null)
                        {
                            var firstLine = System.IO.File.ReadAllLines(backupMappings).FirstOrDefault();
                            if (firstLine != null)
                            {
                                var content = firstLine.Split(';');
                                // The header has three fields, so content[2] is the time
                                // CreateBackUpMethod wrote with DateTime's default format for the
                                // culture current at backup time.
                                if (content.Count() > 2)
                                {
                                    var dateString = content[2];
                                    // The first attempt uses the current culture. The later
                                    // attempts try the invariant culture, the current culture and
                                    // the UI culture with AdjustToUniversal, so a header written
                                    // under another culture setting may still parse.
                                    var parsed = DateTime.TryParse(dateString, out DateTime dto);

                                    // If parsing failed, we give several other tries with specific cultures
                                    if (!parsed)
                                    {
                                        parsed = DateTime.TryParse(dateString, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out dto);
                                    }
                                    if (!parsed)
                                    {
                                        parsed = DateTime.TryParse(dateString, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out dto);
                                    }
                                    if (!parsed)
                                    {
                                        parsed = DateTime.TryParse(dateString, System.Globalization.CultureInfo.CurrentUICulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out dto);
                                    }

                                    if (parsed)
                                    {
                                        // Dates before 2020 are shown as the raw header text
                                        // instead of the reformatted value.
                                        if (dto.Year < 2020)
                                        {
                                            // Don't use our dysfunctional 2019 time of universe crashes
                                            dateAsString = dateString;
                                        }
                                        else
                                        {
                                            // With the invariant culture the slashes are literal,
                                            // so the date always reads like 05/03/2024 14:07:09
                                            // whatever the user's culture.
                                            dateAsString = dto.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                                        }
                                    }
                                    else
                                    {
                                        dateAsString = dateString;
                                    }


                                }
                            }

                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while reading the folder reports no backup, but still returns the
                // computed path.
                isThere = false;
                dateAsString = "?";
                numFiles = 0;
            }

            return (isThere, dateAsString, numFiles, backuppath);
        }

        /// <summary>
        /// Copies a suspect wbv file into the quarantine folder under MeteoDirectory and writes a
        /// companion _infos.txt with the reason and the finding's details. The original file stays
        /// where it is. Returns false for paths without ".wbv", when MeteoDirectory is missing, or
        /// on any exception. Returns true when the quarantined copy already exists, without writing
        /// anything again.
        /// </summary>
        bool QuarantineFile(string pathToFile, FindingEntry finding)
        {
            // Standard quarantine dir
            string qdir = MeteoDirectory + "\\" + QuarantineFoldername;
            bool r = true;

            // Contains rather than an extension test, so ".wbv" anywhere in the lowercased path
            // passes.
            if (!pathToFile.ToLower().Contains(".wbv"))
            {
                return false;
            }

            // If quarantine folder doesn't exist, we create it his way
            // Since we're already hooked up on an error we don't need to take care for the is-hidden attribute here.
            try
            {
                if (System.IO.Directory.Exists(MeteoDirectory))
                {
                    if (!System.IO.Directory.Exists(qdir))
                    {
                        // r stays true when the folder already exists from an earlier quarantine.
                        r = System.IO.Directory.CreateDirectory(qdir).Exists;
                    }

                    // Move file only if quarantine dir creation has been successful
                    // If it already exists from a prior quarantine, then we don't need extra action here
                    if (r)
                    {
                        var extension = System.IO.Path.GetExtension(pathToFile);
                        var targetFilename = qdir + "\\" + System.IO.Path.GetFileName(pathToFile);
                        // A file already quarantined under the same name is neither overwritten
                        // nor given a new info file.
                        if (!File.Exists(targetFilename))
                        {
                            // Copy more infos about how file has been found via DB log
                            if (finding.DetailLog.Count > 0)
                            {
                                // For example, "abc.wbv" gives "abc_infos.txt" beside the
                                // quarantined copy.
                                var logExtension = targetFilename.Replace(extension, "_infos.txt");
                                // Lines marking the reference file are left out, and the original
                                // path and the reason are put at the top.
                                var logInfo = finding.DetailLog.Where(l => !l.Contains("Is the reference file.")).ToList();
                                logInfo.Insert(0, "Original path was : " + pathToFile + "\nReason for quarantine : " + finding.ShortDescription + "\nDetails:\n");

                                System.IO.File.WriteAllLines(logExtension, logInfo);
                            }

                            // File doesn't exist, we can copy, permission will be probably set higher up in the stack
                            System.IO.File.Copy(pathToFile, targetFilename);
                        }
                    }
                }
                else
                {
                    r = false;
                }

                return r;
            }
            catch (Exception)
            {
                // Do nothing, we don't want to fail due to this, because this feature is only for securing, its NOT related to our core functionality
                return false;
            }
        }

        /// <summary>
        /// Prepares the auto or user backup folder, writes a fresh mappings.txt header and copies
        /// the database into it. Returns folder ok, mapping ok, database ok, the backup path, the
        /// mapping path and the time written into the header. The second and third flags are
        /// result3 and result2, in that order. BackUpFile depends on the returned paths to add
        /// files later.
        /// </summary>
        public static (bool, bool, bool, string, string, DateTime) CreateBackUpMethod(bool autoBackup, string MeteoDirectory)
        {
            bool result1 = true, result2 = true, result3 = true;
            string backuppath = string.Empty;
            string mappingpath = string.Empty;
            DateTime chosenTime = DateTime.MinValue;

            // The parameter MeteoDirectory, not a member of the same name, is the base for all
            // paths here.
            string mbase = MeteoDirectory + "\\" + BackupFoldername;

            if (autoBackup)
            {
                backuppath = MeteoDirectory + "\\" + BackupFoldername + "\\" + AutoBackupFoldername;
            }
            else
            {
                backuppath = MeteoDirectory + "\\" + BackupFoldername + "\\" + UserBackupFoldername;
            }


            // Create backup folder
            try
            {
                if (System.IO.Directory.Exists(MeteoDirectory))
                {
                    if (!System.IO.Directory.Exists(mbase))
                    {
                        System.IO.Directory.CreateDirectory(mbase);
                    }

                    if (!System.IO.Directory.Exists(backuppath))
                    {
                        result1 = System.IO.Directory.CreateDirectory(backuppath).Exists;
                    }
                    else
                    {
                        // Check if we can delete the old backup (because it is set to read-only for example)
                        FileInfo fi = new FileInfo(backuppath + "\\MeteoSyn5.sdf");
                        // Only warns the user; the method goes on, and a failure in the deletion
                        // below is caught and reported as result1 false.
                        if (fi.Exists && (fi.Attributes & FileAttributes.ReadOnly) != 0)
                        {
                            MessageBox.Show("Old backup is set to read-only. Cannot delete/overwrite old backup with new one. \n\nPlease change permission rights of \n" + backuppath + "\n and repeat process.");
                        }

                        // Delete existing backup, because we are going to create a new one
                        DeleteBackUp(backuppath, OnlyBackupFiles);

                        // .. and then create
                        if (!OnlyBackupFiles && !System.IO.Directory.Exists(backuppath))
                        {
                            result1 = System.IO.Directory.CreateDirectory(backuppath).Exists;
                        }
                    }
                }

            }
            catch (Exception)
            {
                result1 = false;
            }

            // Create mappings file
            try
            {
                // Create mapping file
                mappingpath = backuppath + "\\mappings.txt";
                // The header time is written with DateTime's default ToString for the current
                // culture, which is why CheckBackup tries several cultures when reading it back.
                chosenTime = DateTime.Now;
                string firstInsert = string.Format("fullPathOrig;fullPathBackup;{0}", chosenTime);
                // Any old mapping file is removed, so the mapping always starts with just the
                // header, even when the database copy is kept.
                if (System.IO.File.Exists(mappingpath))
                {
                    System.IO.File.Delete(mappingpath);
                }
                System.IO.File.WriteAllText(mappingpath, firstInsert);
            }
            catch (Exception)
            {
                result3 = false;
            }

            // Copy local db to backup location
            try
            {
                // Path.GetFullPath turns the "//" separator into a normal backslash path.
                string currentDir = Path.GetFullPath(MeteoDirectory + "//MeteoSyn5.sdf");
                string backupDir = Path.GetFullPath(backuppath + "//MeteoSyn5.sdf");
                if (System.IO.File.Exists(currentDir))
                {
                    // Outside OnlyBackupFiles mode the database copy is always overwritten; in
                    // that mode it is copied only when the backup has none yet.
                    if (!System.IO.File.Exists(backupDir) || !OnlyBackupFiles) // Don't copy db in onlyBackup mode
                    {
                        System.IO.File.Copy(currentDir, backupDir, true);
                    }
                }

            }
            catch (Exception)
            {
                result2 = false;
            }

            return (result1, result3, result2, backuppath, mappingpath, chosenTime);
        }

        /// <summary>
        /// Builds a text report: a heading with the counts of the included kinds, then every Log
        /// line not excluded by its status tag. With the defaults, Info lines are dropped and
        /// everything else is kept. Lines that carry none of the four tags are always included.
        /// </summary>
        public string GetLogsAsString(bool includeErrors = true, bool includeWarnings = true, bool includeActions = true, bool includeInfos = false)
        {
            var sb = new StringBuilder();

            // With every kind excluded, even the heading is left out.
            if (!includeActions && !includeErrors && !includeInfos && !includeWarnings)
            {
                return string.Empty;
            }

            sb.Append("Overall :");
            if (includeErrors)
            {
                sb.Append(string.Format("[{0} errors]", ErrorCount("")));
            }
            if (includeWarnings)
            {
                sb.Append(string.Format("[{0} warnings]", WarningCount("")));
            }
            if (includeActions)
            {
                sb.Append(string.Format("[{0} actions]", ActionCount("")));
            }
            sb.Append(Environment.NewLine);

            foreach (string l in Log)
            {
                // Filtering matches the "[Status]" field written by AddLog and AddLogAction, so
                // other statuses are never filtered.
                if (!includeErrors && l.Contains("[Error]"))
                {
                    continue;
                }
                if (!includeWarnings && l.Contains("[Warning]"))
                {
                    continue;
                }
                if (!includeInfos && l.Contains("[Info]"))
                {
                    continue;
                }
                if (!includeActions && l.Contains("[Action]"))
                {
                    continue;
                }
                sb.Append(l + Environment.NewLine);
            }

            return sb.ToString();

        }

        /// <summary>
        /// Appends a line of the form "[time];[status];[Phase: n];[message];". Phase is shown plus
        /// one, so phase 0 appears as "Phase: 1". The status decides how GetLogsAsString and
        /// LogDbSummaryToFile filter the line.
        /// </summary>
        public void AddLog(string log, [CallerMemberName] string section = "", string status = "Info")
        {
            string member = string.Empty;

            // Every ";]" in the message becomes "]".
            log = log.Replace(";]", "]");
            Log.Add(string.Format("[{0}];[{1}];[Phase: {2}];[{3}];{4}", DateTime.Now, status, Phase + 1, log, member));
        }

        /// <summary>
        /// Logs an action taken on a finding, adding its short description, its detail lines and,
        /// where it applies, either its confidence or "[User choice]".
        /// </summary>
        public void AddLogAction(string log, FindingEntry finding, [CallerMemberName] string section = "", string status = "Action")
        {
            string member = string.Empty;

            string ex = string.Empty;
            string confidence = string.Empty;
            string details = string.Empty;

            // Confidence is shown when the action taken equals the recommended one and is not 0.
            if (finding.RecommendedAction == finding.Action && finding.Action != 0)
            {
                confidence = string.Format("[Confidence: {0}]", finding.Confidence);
            }
            else
            {
                if (finding.ChangeCandidates.Any(f => f.Action != 0))
                {
                    // Candidates with action 0 are ignored here. When all others share one action,
                    // confidence is shown if it matches the recommendation and "[User choice]" if
                    // not; mixed actions leave the confidence field empty.
                    var max = finding.ChangeCandidates.Where(f => f.Action != 0).Select(f => f.Action).Max();
                    var min = finding.ChangeCandidates.Where(f => f.Action != 0).Select(f => f.Action).Min();

                    if (max == min)
                    {
                        if (max == finding.RecommendedAction)
                        {
                            confidence = string.Format("[Confidence: {0}]", finding.Confidence);
                        }
                        else
                        {
                            confidence = "[User choice]";
                        }
                    }
                }

            }

            if (!string.IsNullOrEmpty(finding.ShortDescription))
            {
                ex = finding.ShortDescription;
            }

            // Every DetailLog entry is written into the line, so an action line repeats the
            // finding's full detail trail.
            if (finding.DetailLog.Count > 0)
            {
                details = "[Details:";
                foreach (string l in finding.DetailLog)
                {
                    details = details + " [" + l + "]";
                }
                details = details.Remove(details.Length - 1, 1);
                details += "]";
            }

            Log.Add(string.Format("[{0}];[{1}];[Phase: {2}];[{3}];[Finding: {4}];{5};{6};{7}", DateTime.Now, status, Phase + 1, log, ex, details, confidence, member));
        }

        /// <summary>
        /// Writes the report into a SavedByUser folder under the auto logs folder and returns
        /// success and the file path. The name starts with a yyyyMMddHHmmss timestamp, so saved
        /// reports sort by time.
        /// </summary>
        public (bool, string) LogDbSummaryToFile(bool onlyErrors = false)
        {
            string statuslog = MeteoDirectory + "\\" + AutoLogsFoldername;
            string storagelog = statuslog + "\\SavedByUser";

            // Set before the try, so the path is returned and kept in dbUpdateLogFileName even
            // when writing fails.
            dbUpdateLogFileName = Path.Combine(storagelog, DateTime.Now.ToString("yyyyMMddHHmmss") + " MeteoSyn database report.csv");

            try
            {
                if (!System.IO.Directory.Exists(statuslog))
                {
                    System.IO.Directory.CreateDirectory(statuslog);
                }
                if (!System.IO.Directory.Exists(storagelog))
                {
                    System.IO.Directory.CreateDirectory(storagelog);
                }

                if (onlyErrors)
                {
                    // Error and warning lines come from Log, while the full report comes from
                    // Information.ReportSummary, not from Log.
                    System.IO.File.WriteAllLines(dbUpdateLogFileName, Log.Where(l => l.Contains("[Error]") || l.Contains("[Warning]")));
                }
                else
                {
                    System.IO.File.WriteAllLines(dbUpdateLogFileName, Information.ReportSummary);
                }

                return (true, dbUpdateLogFileName);
            }
            catch (Exception)
            {
                return (false, dbUpdateLogFileName);
            }

        }

        /// <summary>
        /// Asks IsThisFileInDatabase whether the finding's file and each candidate's file have a
        /// database entry, and stores the answer on each. A database ID is filled in only where
        /// none is set or it is the empty Guid, so an existing ID is never replaced.
        /// </summary>
        void CheckDbStatus(FindingEntry finding)
        {
            if (!string.IsNullOrEmpty(finding.Location?.FileName))
            {
                var res = IsThisFileInDatabase(finding.Location.FileName);
                finding.IsInDatabase = res.Item1;
                if (res.Item1)
                {
                    if (string.IsNullOrEmpty(finding.CurrentDbID))
                    {
                        finding.CurrentDbID = res.Item2.ID.ToString();
                    }

                    if (finding.CurrentDbID == Guid.Empty.ToString())
                    {
                        finding.CurrentDbID = res.Item2.ID.ToString();
                    }


                    // This is overriding the previous data
                    if (finding.Location != null && finding.Location.ID == Guid.Empty)
                    {
                        finding.Location.ID = res.Item2.ID;
                    }
                }
            }

            if (finding.ChangeCandidates?.Count() > 0)
            {
                foreach (DuplicateLocation sol in finding.ChangeCandidates)
                {
                    // Candidates keep their file name and ID in value wrappers, so they are
                    // compared as strings here.
                    var fn = sol.FileName.value.ToString();
                    if (!string.IsNullOrEmpty(fn))
                    {
                        var res = IsThisFileInDatabase(fn);
                        sol.IsInDatabase = res.Item1;
                        if (res.Item1)
                        {
                            if (string.IsNullOrEmpty(sol.ID.value.ToString()))
                            {
                                sol.ID.value = res.Item2.ID.ToString();
                            }

                            if (sol.ID.value.ToString() == Guid.Empty.ToString())
                            {
                                sol.ID.value = res.Item2.ID.ToString();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the location with the fixed marker ID. The marker stays absent until
        /// MarkAsOldInstallation inserts it again at the end of Run, so an interrupted check leaves
        /// the database marked as a new installation.
        /// </summary>
        void MarkAsNewInstallation()
        {
            // Remove the marker entry to mark as new installation
            Location l1 = new Location { ID = new Guid("5F16C9A4-3102-4DEA-B679-06EBE0E07B64") };
            var locs = new List<Location>() { l1 };
            LocationsDeleteQuery.Locations = locs;
            LocationsDeleteQuery.Execute();
            MarkedAsNewInstallation = true;
            CheckupNotFinishedCorrectly = true;
        }

        /// <summary>
        /// Inserts the marker location again and clears CheckupNotFinishedCorrectly; a failed
        /// insert is ignored and the flag is still cleared.
        /// </summary>
        public void MarkAsOldInstallation()
        {
            Location l1 = new Location { ID = new Guid("5F16C9A4-3102-4DEA-B679-06EBE0E07B64") };
            this.LocationInsertQuery.Location = l1;

            try
            {
                LocationInsertQuery.Execute();
            }
            catch (Exception)
            {
                // Ignore if marker attempt is checked multiple times 
            }
            CheckupNotFinishedCorrectly = false;

        }

        bool GetWbvFiles()
        {
            try
            {
                // Searches all subfolders under WbvDirectory; on failure the error is logged and
                // AllWbvFiles keeps its previous content.
                AllWbvFiles = WbvDirectory.GetFiles("*.wbv", SearchOption.AllDirectories).ToList();
                return true;
            }
            catch (Exception e)
            {
                AddLog("Error while getting WBV files : " + CreateSingleLogStringFromException(e), "GetWbvFiles", "Error");
                return false;
            }
        }

        bool GetDbEntries()
        {
            try
            {
                AllLocationsInCurrentDb = AllLocationsQuery.Execute();
                // Entries without a name are set aside as BrokenDbData and removed from the
                // working list. Except returns distinct items, so entries equal under Location's
                // equality remain only once.
                BrokenDbData = AllLocationsInCurrentDb.Where(l => string.IsNullOrEmpty(l.Name)).ToList();
                AllLocationsInCurrentDb = AllLocationsInCurrentDb.Except(BrokenDbData).ToList();

                return true;
            }
            catch (Exception e)
            {
                AddLog("Error while getting Database entries : " + CreateSingleLogStringFromException(e) + " ", "GetDbEntries", "Error");
                return false;
            }
        }

        /// <summary>
        /// Runs one step of the check and returns the findings of that step, or null when the
        /// report is not initialized or is cancelled. Before the first step the marker is removed;
        /// at the last phase the marker is restored, the files and database entries are reloaded,
        /// the after-update statistics and summary are built, and the run is marked finished.
        /// </summary>
        public List<FindingEntry> Run()
        {
            // Resets the taskbar progress where the platform supports it, so an aborted run does
            // not leave a progress bar showing.
            if (!IsInitialzed || IsCancelled)
            {
                if (TaskbarManager.IsPlatformSupported)
                {
                    SetTaskbarProgress(0, 100);
                }

                IsFinished = true;
                return null;
            }

            // Mark as new installation
            if (!MarkedAsNewInstallation)
            {
                MarkAsNewInstallation();
            }

            // A new list on every call, so findings from an earlier phase are not returned again.
            Findings = new List<FindingEntry>();

            ShiftPhases();

            // Phase counts from 0, so this branch runs once Phase reaches the last phase index.
            if (Phase >= MaxPhases - 1)
            {
                // Update Flags
                IsActive = false;
                MarkAsOldInstallation();

                // Finish processing
                GetWbvFiles();
                // The return values are ignored; if loading fails, the error is logged and the
                // lists below use whatever they held before.
                GetDbEntries();

                // Create final datalist
                Information.DataPerSourceDbAfterUpdate = AllLocationsInCurrentDb.GroupBy(src => src.DSource).ToList();
                Information.DataPerSourceWbvAfterUpdate = AllWbvFilesAsLocation.GroupBy(src => src.DSource).ToList();
                Information.EntriesAfterUpdate = AllLocationsInCurrentDb.Count();

                CreateDbSummary();

                UpdateDbVersion(Information.AllActions);
                IsFinished = true;

                // Clean up
                PreCheckLog.Clear();
                // PreCheckLog is cleared and FactoryReset is switched off only after a finished
                // run, so both stay set for aborted runs.
                FactoryReset = false;
            }

            return Findings;
        }

        /// <summary>
        /// Handles the current findings of an active run; it ends the run at once when the report
        /// is not initialized, not active or cancelled. Logs "Finished" and calls ProgressFinished
        /// unless the current mode's Index is 5, and does neither when Findings is null.
        /// </summary>
        public void Process()
        {
            // Step checks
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
                    AddLog("Finished", "Process", "Info");
                    ProgressFinished(true);
                }
            }
        }

        /// <summary>
        /// Flattens an exception and its inner chain into one log text, for example "Exc:
        /// outer\nStckTrc: ...\n\n\tInnerExc1: inner". Only the outer exception's stack trace is
        /// kept.
        /// </summary>
        string CreateSingleLogStringFromException(Exception e)
        {
            var single = "Exc: " + e.Message + "\nStckTrc: " + e.StackTrace + "\n";

            int j = 1;
            var eInner = e.InnerException;
            while (eInner != null)
            {
                single = single + string.Format("\n\tInnerExc{0}: {1}", j, eInner.Message);
                eInner = eInner.InnerException;
                j++;
            }

            return single;
        }
    }
}
