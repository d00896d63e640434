/*
 * Rebuilds the user weather database quickly. Run first captures the ids of files already in the
 * WBV folder, then replaces the user database with the master copy and repairs or inserts records
 * for shipped files. Only if the reset succeeded does it import the remaining files and finalize.
 * Each step reports into the static MeteoSynApi.HealthStatus, whose reset status is what links
 * ResetUserDatabase to the import decision in Run. The shipped-file repair matches files in a few
 * country folders to locations flagged by HealthScan, by name variants first and by the file
 * header name second.
 */
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Models;
using log4net;
using PetaPoco;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api.Database.ExpressUpdate
{
    public class DatabaseExpressUpdate
    {
        private readonly ILog log; 

        HealthScan _healthScan;

        public DatabaseExpressUpdate(HealthScan healthScan)
        {
            log = LogManager.GetLogger(typeof(MeteoSynApi));
            this._healthScan = healthScan;
        }


        public void Run(PetaPoco.Database currentUserDatabase, string meteoDirPath, bool onlyNewestMeteonormFiles = false)
        {
            MeteoSynApi.HealthStatus.AddLog("Initializing ExpressUpdate", HealthStatus.LogCategory.Info);
            var db = new MeteoSynDatabase(currentUserDatabase, meteoDirPath);

            // Read before the reset below, which replaces the user database with the master copy;
            // keys are later matched against lowercased file paths.
            var tempListOfIds = db.GetListOfDbIdsOfFilesInWbvFolder();

            ResetUserDatabase(db);
            // Passed by ref so it can be emptied or pruned; this runs whatever the reset outcome,
            // while the import below waits for ResetSuccess.
            UpdateShippedFilesAndPrepareImports(ref tempListOfIds, currentUserDatabase);

            if (MeteoSynApi.HealthStatus.ResetStatus == HealthStatus.DbResetStatus.ResetSuccess)
            {
                MeteoSynApi.HealthStatus.ExpressUpdateDiagnostics.ExpressUpdateStarted = true;


                (bool allImportsDone, int imports) importResult = db.ImportPassedFiles(tempListOfIds, onlyNewestMeteonormFiles);
                if (!importResult.allImportsDone) { MeteoSynApi.HealthStatus.AddLog($"Not all files could be imported on ExpressUpdate ({importResult.imports} imports)", HealthStatus.LogCategory.Info); }


                // Finalization runs even when some imports failed; both outcomes are stored in the
                // diagnostics below.
                var finalizationResult = db.FinalizeDatabase();
                if (!finalizationResult) { MeteoSynApi.HealthStatus.AddLog($"Finalization of database failed on ExpressUpdate", HealthStatus.LogCategory.Info); }

                MeteoSynApi.HealthStatus.ExpressUpdateDiagnostics.ImportSuccess = importResult.allImportsDone;
                MeteoSynApi.HealthStatus.ExpressUpdateDiagnostics.Imports =      importResult.imports;
                MeteoSynApi.HealthStatus.ExpressUpdateDiagnostics.FinalizationSuccessful = finalizationResult;


            }

        }

        /// <summary>
        /// Returns (true, empty) when HealthScan reports everything in order. Otherwise it scans
        /// files and writes updates and inserts for whatever matched, even if some locations stayed
        /// unmatched, in which case success is false. The returned list holds updated records
        /// followed by inserted ones.
        /// </summary>
        public (bool updatedSuccessfully, List<Location> updateLocationRecords) ExpressRepairShippedFiles(PetaPoco.Database currentUserMeteoSynDatabase)
        {
            var locationGroups = _healthScan.CheckShippedFiles();

            List<Location> updateLocations = new List<Location>();
            List<Location> newLocations = new List<Location>();

            if (locationGroups.inordnung)
            {
                return (true, updateLocations);
            }

            bool successfulScan = true;

            // Markers are tested case-sensitively against the full path returned by
            // EnumerateDirectories, and any path containing "userfiles" is left out.
            var directories = Directory.EnumerateDirectories(ConfigObj.WbvPath)
                .Where(d => 
                (d.Contains("DEU") || d.Contains("GBR") || d.Contains("ITA") || d.Contains("SPA") || d.Contains("USA_TMY3")) 
                && !d.Contains("userfiles")).ToList();

 
            foreach (var folder in directories)
            {
                    var opsfiles = Directory.GetFiles(folder);

                foreach (var file in opsfiles)
                {
                    // A file is tried against locations that need a new file path first; only if
                    // none matches is it tried against locations that need a new record.
                    if (!MatchFileToLocation(locationGroups.filePathMissingLocations, file, updateLocations))
                    {
                         MatchFileToLocation(locationGroups.missingLocations, file, newLocations);
                    }
                }
            }

            // Except works on the same Location instances that MatchFileToLocation added, so only
            // entries left without any file remain.
            var missingForUpdate = locationGroups.filePathMissingLocations.Except(updateLocations);
            var missingForInsert = locationGroups.missingLocations.Except(newLocations);

            var missingCount = missingForUpdate.Count() + missingForInsert.Count();

            if (missingCount > 0)
            {
                successfulScan = false;
                log.Error($"[ShippedFiles-Update] Could not find suitable files for {missingCount} entries");
            }
            else
            {
                successfulScan = true;
            }
            
            // Update Database
            new LocationsUpdateListQuery(currentUserMeteoSynDatabase) { Locations = updateLocations }.Execute();
            // Inserts run after updates, and both run even when some entries were not found.
            new LocationsInsertListQuery(currentUserMeteoSynDatabase) { Locations = newLocations }.Execute();


            // Merged so the caller can drop every repaired or added shipped file from the import
            // list.
            updateLocations.AddRange(newLocations);

            return (successfulScan, updateLocations);
        }


        /// <summary>
        /// Matches a file to exactly one location in three tries: file-name variants, then the name
        /// in the file header, then that header name with backslashes as hyphens. A try with zero
        /// or several matches falls through to the next. On success it sets the location's FileName
        /// to the full path, adds that instance to resultList and returns true.
        /// </summary>
        private bool MatchFileToLocation(List<Location> sourceLocations, string file, List<Location> resultList)
        {
            // Returning early also skips reading the file.
            if (sourceLocations.Count == 0)
            {
                return false;
            }

            // A file named Berlin.wbv gives Berlin; the replace is case-sensitive, so a .WBV
            // extension would stay.
            var fileName = Path.GetFileName(file).Replace(".wbv", string.Empty);
            var nameVariants = ExtractVariants(fileName);


            var matches2 = sourceLocations.Where(f => nameVariants.Any(v => v == f.Name));
            if (matches2 != null && matches2.Count() == 1)
            {
                var match1 = matches2.FirstOrDefault();
                match1.FileName = file;
                resultList.Add(match1);
                return true;
            }


            // The file content is read only when no name variant gave a single match.
            var wbv = WbvFileReader.GetFileContent(file);

            var name = wbv.Header.Name;
            var matches = sourceLocations.Where(l => l.Name == name);
            if (matches != null && matches.Count() == 1)
            {
                var match1 = matches.FirstOrDefault();
                match1.FileName = file;
                resultList.Add(match1);
                return true;
            }
            // E.g. a header name A\B is retried as A-B.
            name = name.Replace("\\", "-");

            var matches1 = sourceLocations.Where(l => l.Name == name);
            if (matches1 != null && matches1.Count() == 1)
            {
                var match1 = matches1.FirstOrDefault();
                match1.FileName = file;
                resultList.Add(match1);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds candidate location names from a file name with an optional digits-and-underscore
        /// prefix and an optional part after a slash. E.g. "12_Bad_Homburg" yields "Bad-Homburg"
        /// and "Bad Homburg", with the prefix dropped; "Zurich_2005_2020" yields
        /// "Zurich-2005-2020", "Zurich 2005 2020" and "Zurich". Input the pattern cannot match,
        /// such as an empty string, comes back as the single variant.
        /// </summary>
        public IList<string> ExtractVariants(string input)
        {

            var variants = new List<string>();


            var kSeparaterRegEx = new System.Text.RegularExpressions.Regex("^(?:(?<prefix>\\d+_))?(?<name>[^/]+)(?:/(?<suffix>.+))?$");

            var match = kSeparaterRegEx.Match(input);

            if (!match.Success)
            {
                variants.Add(input);
                return variants;
            }
            
            string prefix = match.Groups["prefix"].Value;
            string mainName = match.Groups["name"].Value;
            string suffix = match.Groups["suffix"].Value;

                if (!string.IsNullOrEmpty(suffix)) { variants.Add(mainName + "/" + suffix); }

                string normalized = mainName.Replace('_', '-').Replace(' ', '-');
                variants.Add(normalized);


                // Default Variants for clean names
                string spacified = normalized.Replace('-', ' ');
                variants.Add(spacified);


                // Keeps the prefix, unlike the other variants.
                if (!string.IsNullOrEmpty(suffix)) { variants.Add(prefix + mainName + "-" + suffix); }


                if (string.IsNullOrEmpty(suffix))
                {
                    string[] parts = mainName.Split('_');
                    int n = parts.Length;

                    int trySplit1 = 0;
                    int trySplit2 = 0;
                    // Needs at least three parts with the last two parsing as int; a number beyond
                    // int range fails the parse and adds nothing.
                    if (n >= 3 && int.TryParse(parts[n - 2], out trySplit1) && int.TryParse(parts[n - 1], out trySplit2))
                    {
                        // The name ends with two numeric parts separated by _ - remove the last two numbers
                        var usernames = string.Join("_", parts, 0, n - 2);

                        variants.Add(usernames);
                        variants.Add(usernames.Replace('_', ' '));
                        variants.Add(usernames.Replace("_", " "));
                        variants.Add(usernames.Replace("_", "-"));
                        variants.Add(usernames.Replace("//", "-"));
                        variants.Add(usernames.Replace("(", "").Replace(")", ""));
                        variants.Add(usernames.Replace("(", "").Replace(")", "").Replace("_", " "));
                        variants.Add(usernames.Replace("(", "").Replace(")", "").Replace("_", "-"));
                    }
                }

            // Distinct collapses repeats such as the two identical underscore-to-space
            // replacements.
            return variants.Distinct().ToList();
        }


        /// <summary>
        /// Fixes the exact paths of the wbv files for the shipped files. Also, if a file isn't
        /// lacking anymore, we don't want to import it (overwriting it with Meteonorm default)
        /// as the user might have manually set it or already created it by himself.
        /// </summary>
        private void UpdateShippedFilesAndPrepareImports(ref Dictionary<string, Guid> tempListOfIds, PetaPoco.Database userDb)
        {
            // The repair writes to userDb before the import list is decided.
            var result = ExpressRepairShippedFiles(userDb);
            // With the suggestion off, nothing from the old list is imported; otherwise each
            // repaired or added shipped file is removed from it.
            if (!MeteoSynApi.HealthStatus.Suggestions.ImportAllPreviousFilesOnQuickUpdate)
            {
                tempListOfIds = new Dictionary<string, Guid>();
                return;
            }
            foreach (var item in result.updateLocationRecords)
            {
                // Lowercased to match the keys; Remove ignores paths that are not present.
                tempListOfIds.Remove(item.FileName.ToLower());
            }
        }

        /// <summary>
        /// Sets IsResetting first and ends in ResetSuccess or ResetFail, also when the copy throws;
        /// Run reads this status to decide on importing.
        /// </summary>
        private void ResetUserDatabase(MeteoSynDatabase currentUserMeteoSynDatabase)
        {
            MeteoSynApi.HealthStatus.ResetStatus = HealthStatus.DbResetStatus.IsResetting;
            try
            {
                //Replace user db with master db
                MeteoSynApi.HealthStatus.AddLog("MeteoSynDb Reset started", HealthStatus.LogCategory.Info);
                var result = DatabaseCompleteUpdate.ReplaceUserDbWithMasterDb();

                if (result.dbResetSuccessfull)
                {
                    MeteoSynApi.HealthStatus.ResetStatus = HealthStatus.DbResetStatus.ResetSuccess;
                }
                else
                {
                    MeteoSynApi.HealthStatus.ResetStatus = HealthStatus.DbResetStatus.ResetFail;
                    MeteoSynApi.HealthStatus.AddLog(result.resultMessage, HealthStatus.LogCategory.Error);
                }
            }
            catch (Exception ex)
            {
                MeteoSynApi.HealthStatus.ResetStatus = HealthStatus.DbResetStatus.ResetFail;
                // A missing inner exception adds only an empty text after the line break.
                MeteoSynApi.HealthStatus.AddLog("[ExpressUpdate] Error - Can't copy master db. " + ex.Message + " \n " +
                                                ex.InnerException?.Message, HealthStatus.LogCategory.Error);
            }
        }
    }
}
