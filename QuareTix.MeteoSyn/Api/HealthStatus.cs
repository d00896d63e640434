/*
 * Gathers the outcomes of startup checks on the user database, the master database, the weather
 * library files and a set of known data bugs. EvaluateStatusAndMakeSuggestions turns those
 * outcomes into a verdict and into flags telling startup whether to run or suggest a database
 * update. The caller is expected to call Reset, fill MainDiagnostics and the path and version
 * fields, and then evaluate. Messages go to an in-memory log, and only errors are also written to
 * log4net. GenerateHealthStatusReport renders the paths, versions, non-bug checks and log as text
 * lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using MN9.BravoMex;
using QuareTix.MeteoSyn.Api.Properties;

namespace QuareTix.MeteoSyn.Api
{
    public class HealthStatus
    {
        public HealthStatus()
        {
        }

        public enum DbResetStatus
        {
            None,
            IsResetting,
            ResetSuccess,
            ResetFail
        }

        /// <summary>
        /// Flags and texts that startup reads after evaluation. EvaluateStatusAndMakeSuggestions
        /// only ever sets flags to true. Results from an earlier evaluation persist until Reset
        /// clears them.
        /// </summary>
        public class DbSuggestions
        {
            public void Reset()
            {
                ForceSilentExpressUpdateOnStart = false;
                SuggestDbUpdateOnStart = false;
                ImportAllPreviousFilesOnQuickUpdate = false;
                SuggestDbUpdateOnStartWithReset = false;
                SuggestDbUpdateInfotext = string.Empty;
                ErrorPopupInfotext = string.Empty;
                ShowErrorPopup = false;
            }
            public bool ForceSilentExpressUpdateOnStart = false;
            public bool SuggestDbUpdateOnStart = false;
            public bool ImportAllPreviousFilesOnQuickUpdate = false;
            public bool SuggestDbUpdateOnStartWithReset = false;
            public string SuggestDbUpdateInfotext = string.Empty;
            public string ErrorPopupInfotext = string.Empty;
            public bool ShowErrorPopup = false;
        }

        /// <summary>
        /// HealthStatus.Reset sets this back to None.
        /// </summary>
        public DbResetStatus ResetStatus { get; set; }

        /// <summary>
        /// Holds express update results. HealthStatus.Reset leaves these values in place.
        /// </summary>
        public class ExpressUpdateDiagnostic
        {
            public bool ImportSuccess = false;
            public bool FinalizationSuccessful = false;
            public int Imports = 0;
            public bool ExpressUpdateStarted = false;
        }

        public class MeteoSynDiagnostics
        {
            public void Reset()
            {
                UserDbExists = StatusEvaluation.Untested;
                UserDbIsAccessible = StatusEvaluation.Untested;
                UserDbCorruption = StatusEvaluation.Untested;
                MasterDbExists = StatusEvaluation.Untested;
                MasterDbIsCopyable = StatusEvaluation.Untested;
                CanGetUserDbMetaInfos = StatusEvaluation.Untested;
                UserDatabaseVersion = StatusEvaluation.Untested;
                MeteonormVersion = StatusEvaluation.Untested;
                ShippedFilesinUserDb = StatusEvaluation.Untested;
                UserDatabaseWasUpdatedAtLeastOneTime = StatusEvaluation.Untested;
                BugMn72Error = StatusEvaluation.Untested;
                BugTurangiNZLHasTooHighGm = StatusEvaluation.Untested;
                BugTuerkishTranslationForHungary = StatusEvaluation.Untested;
                BugCzechTranslationForVAE = StatusEvaluation.Untested;
                BugPrahaDoesNotExist = StatusEvaluation.Untested;
                BugMn73HasWrongTimePeriod = StatusEvaluation.Untested;
                BugRomaniaHasWrongWmo3Code = StatusEvaluation.Untested;
                BugSerbiaHasWrongWmo3Code = StatusEvaluation.Untested;
                BugIsleOfManDoesNotExist = StatusEvaluation.Untested;
                BugKaliakra = StatusEvaluation.Untested;
            }

            /// <summary>
            /// Each field holds one check's outcome, and Untested means the check has not run. The
            /// evaluation treats Aborted and HasError as failure. The report finds these fields by
            /// reflection, so adding a public field here adds it to the report unless its name
            /// contains "bug".
            /// </summary>
            public StatusEvaluation UserDbExists = StatusEvaluation.Untested;

            public StatusEvaluation UserDbIsAccessible = StatusEvaluation.Untested;
            public StatusEvaluation UserDbCorruption = StatusEvaluation.Untested;
            public StatusEvaluation CanGetUserDbMetaInfos = StatusEvaluation.Untested;

            public StatusEvaluation MasterDbExists = StatusEvaluation.Untested;
            public StatusEvaluation MasterDbIsCopyable = StatusEvaluation.Untested;

            public StatusEvaluation MeteonormDllExists = StatusEvaluation.Untested;
            public StatusEvaluation MeteonormDataExists = StatusEvaluation.Untested;
            public StatusEvaluation MeteonormFilesHaveValidHash = StatusEvaluation.Untested;

            public StatusEvaluation UserDatabaseVersion = StatusEvaluation.Untested;
            public StatusEvaluation MeteonormVersion = StatusEvaluation.Untested;
            public StatusEvaluation ShippedFilesinUserDb = StatusEvaluation.Untested;
            public StatusEvaluation UserDatabaseWasUpdatedAtLeastOneTime = StatusEvaluation.Untested;

            //bugs
            public StatusEvaluation BugMn72Error = StatusEvaluation.Untested;
            public StatusEvaluation BugTurangiNZLHasTooHighGm = StatusEvaluation.Untested;
            public StatusEvaluation BugTuerkishTranslationForHungary = StatusEvaluation.Untested;
            public StatusEvaluation BugCzechTranslationForVAE = StatusEvaluation.Untested;
            public StatusEvaluation BugPrahaDoesNotExist = StatusEvaluation.Untested;
            public StatusEvaluation BugMn73HasWrongTimePeriod = StatusEvaluation.Untested;
            public StatusEvaluation BugRomaniaHasWrongWmo3Code = StatusEvaluation.Untested;
            public StatusEvaluation BugSerbiaHasWrongWmo3Code = StatusEvaluation.Untested;
            public StatusEvaluation BugIsleOfManDoesNotExist = StatusEvaluation.Untested;
            public StatusEvaluation BugKaliakra = StatusEvaluation.Untested;
        }

        public MeteoSynDiagnostics MainDiagnostics { get; set; } = new MeteoSynDiagnostics();
        public DbSuggestions Suggestions { get; set; } = new DbSuggestions();
        public ExpressUpdateDiagnostic ExpressUpdateDiagnostics { get; set; } = new ExpressUpdateDiagnostic();

        /// <summary>
        /// Receives only Error entries from AddLog.
        /// </summary>
        public ILog MainLogger = LogManager.GetLogger(typeof(HealthStatus));
        /// <summary>
        /// The caller sets these path and version fields. They are used only in messages and in the
        /// report.
        /// </summary>
        public string PathToUserDatabase;
        public string PathToMasterDatabase;
        public decimal UserDatabaseVersion;
        public decimal MasterDatabaseVersion;
        
        /// <summary>
        /// Clears the suggestions, the reset status and the diagnostics. The log, the express
        /// update diagnostics, the paths and the versions are kept.
        /// </summary>
        public void Reset()
        {
            Suggestions.Reset();
            ResetStatus = DbResetStatus.None;
            MainDiagnostics.Reset();
        }

        /// <summary>
        /// Checks run in a fixed order. A missing master database, failing library files or an
        /// inaccessible user database return Fatal at once, so later checks add no flags. Before
        /// that, a missing user database sets its flags and continues. If the database is also
        /// inaccessible, the popup text is overwritten with the read-only message while the update
        /// flags stay set. All other checks only accumulate flags.
        /// </summary>
        public StatusEvaluation EvaluateStatusAndMakeSuggestions(string pathToWbvDirectory)
        {
            // Untested, Healthy and Pending all pass here; only Aborted or HasError count as
            // failure.
            if (MainDiagnostics.MasterDbExists == StatusEvaluation.Aborted || MainDiagnostics.MasterDbExists == StatusEvaluation.HasError)
            {
                Suggestions.ErrorPopupInfotext = string.Format(Resources.RS_IhreMeteoSynDatenbankKannNichtGefundenWerden, PathToMasterDatabase);
                AddLog(Suggestions.ErrorPopupInfotext ?? "");
                Suggestions.ShowErrorPopup = true;
                return StatusEvaluation.Fatal;
            }
            if (MainDiagnostics.MeteonormDataExists == StatusEvaluation.Aborted || MainDiagnostics.MeteonormDataExists == StatusEvaluation.HasError || MainDiagnostics.MeteonormDllExists == StatusEvaluation.Aborted || MainDiagnostics.MeteonormDllExists == StatusEvaluation.HasError || MainDiagnostics.MeteonormFilesHaveValidHash == StatusEvaluation.Aborted || MainDiagnostics.MeteonormFilesHaveValidHash == StatusEvaluation.HasError)
            {
                Suggestions.ErrorPopupInfotext = Resources.Meteonormaufruf_gescheitert;
                AddLog(Resources.Meteonormaufruf_gescheitert + ". Please consider reinstalling or copy the files to the expected location.", LogCategory.Error);
                Suggestions.ShowErrorPopup = true;
                return StatusEvaluation.Fatal;
            }

            // Not fatal on its own: the flags ask startup to rebuild the database by a silent
            // update with reset.
            if (MainDiagnostics.UserDbExists == StatusEvaluation.Aborted || MainDiagnostics.UserDbExists == StatusEvaluation.HasError)
            {
                AddLog(string.Format(Resources.RS_IhreMeteoSynDatenbankKannNichtGefundenWerden, PathToUserDatabase) ?? "");
                Suggestions.ErrorPopupInfotext = string.Format(Resources.RS_IhreMeteoSynDatenbankKannNichtGefundenWerden, PathToUserDatabase);
                Suggestions.ShowErrorPopup = true;
                Suggestions.ForceSilentExpressUpdateOnStart = true;
                Suggestions.ImportAllPreviousFilesOnQuickUpdate = true;
                Suggestions.SuggestDbUpdateOnStart = true;
                Suggestions.SuggestDbUpdateOnStartWithReset = true;
                Suggestions.SuggestDbUpdateInfotext = Resources.RS_IhreMeteoSynDatenbankWurdeNachEinemFehlerWiederhergestellt;
            }
            if (MainDiagnostics.UserDbIsAccessible == StatusEvaluation.Aborted || MainDiagnostics.UserDbIsAccessible == StatusEvaluation.HasError)
            {
                AddLog(string.Format(Resources.RS_IhreMeteoSynDatenbankIstAufReadOnlyGesetzt, PathToUserDatabase) ?? "");
                Suggestions.ErrorPopupInfotext = string.Format(Resources.RS_IhreMeteoSynDatenbankIstAufReadOnlyGesetzt, PathToUserDatabase);
                Suggestions.ShowErrorPopup = true;
                return StatusEvaluation.Fatal;
            }
            // Only logs; it sets no suggestion and does not change the result.
            if (MainDiagnostics.MasterDbIsCopyable == StatusEvaluation.Aborted || MainDiagnostics.MasterDbIsCopyable == StatusEvaluation.HasError)
            {
                AddLog(string.Format(Resources.RS_IhreMeteoSynDatenbankIstAufReadOnlyGesetzt, PathToMasterDatabase) ?? "");
            }
            // Outdated versions count here as well as failures, and they force a silent update
            // without a reset.
            if (MainDiagnostics.MeteonormVersion == StatusEvaluation.Aborted || MainDiagnostics.MeteonormVersion == StatusEvaluation.HasError || MainDiagnostics.MeteonormVersion == StatusEvaluation.Outdated || MainDiagnostics.UserDatabaseVersion == StatusEvaluation.Aborted || MainDiagnostics.UserDatabaseVersion == StatusEvaluation.HasError || MainDiagnostics.UserDatabaseVersion == StatusEvaluation.Outdated || MainDiagnostics.ShippedFilesinUserDb == StatusEvaluation.Aborted || MainDiagnostics.ShippedFilesinUserDb == StatusEvaluation.HasError)
            {
                Suggestions.ForceSilentExpressUpdateOnStart = true;
                Suggestions.ImportAllPreviousFilesOnQuickUpdate = true;
            }
            // Pending also counts here. Directory.GetDirectories throws if the WBV folder is
            // missing, and the exception is not caught in this method.
            if (MainDiagnostics.UserDatabaseWasUpdatedAtLeastOneTime == StatusEvaluation.Aborted || MainDiagnostics.UserDatabaseWasUpdatedAtLeastOneTime == StatusEvaluation.HasError || MainDiagnostics.UserDatabaseWasUpdatedAtLeastOneTime == StatusEvaluation.Pending)
            {
                // Matches on the full subfolder path, so a WBV path that itself contains
                // "_userfiles" matches any subfolder.
                if (Directory.GetDirectories(pathToWbvDirectory).Any(d => d.Contains("_userfiles")))
                {
                    Suggestions.SuggestDbUpdateOnStart = true;
                    Suggestions.ImportAllPreviousFilesOnQuickUpdate = true;
                    Suggestions.SuggestDbUpdateInfotext = Resources.RS_EsWirdEmpfohlenIhreDatenbankMindestensEinmalZuPruefen;
                }
            }
            // Treated like a missing user database, with a forced update and reset, but without an
            // error popup.
            if (MainDiagnostics.UserDbCorruption == StatusEvaluation.Aborted || MainDiagnostics.UserDbCorruption == StatusEvaluation.HasError || MainDiagnostics.CanGetUserDbMetaInfos == StatusEvaluation.Aborted || MainDiagnostics.CanGetUserDbMetaInfos == StatusEvaluation.HasError)
            {
                Suggestions.ForceSilentExpressUpdateOnStart = true;
                Suggestions.ImportAllPreviousFilesOnQuickUpdate = true;
                Suggestions.SuggestDbUpdateOnStart = true;
                Suggestions.SuggestDbUpdateOnStartWithReset = true;
                Suggestions.SuggestDbUpdateInfotext = Resources.RS_IhreMeteoSynDatenbankWurdeNachEinemFehlerWiederhergestellt;
            }
            // Any failing bug check suggests an update without a reset.
            if (MainDiagnostics.BugCzechTranslationForVAE == StatusEvaluation.Aborted || MainDiagnostics.BugCzechTranslationForVAE == StatusEvaluation.HasError || MainDiagnostics.BugIsleOfManDoesNotExist == StatusEvaluation.Aborted || MainDiagnostics.BugIsleOfManDoesNotExist == StatusEvaluation.HasError || MainDiagnostics.BugMn72Error == StatusEvaluation.Aborted || MainDiagnostics.BugMn72Error == StatusEvaluation.HasError || MainDiagnostics.BugMn73HasWrongTimePeriod == StatusEvaluation.Aborted || MainDiagnostics.BugMn73HasWrongTimePeriod == StatusEvaluation.HasError || MainDiagnostics.BugPrahaDoesNotExist == StatusEvaluation.Aborted || MainDiagnostics.BugPrahaDoesNotExist == StatusEvaluation.HasError || MainDiagnostics.BugRomaniaHasWrongWmo3Code == StatusEvaluation.Aborted || MainDiagnostics.BugRomaniaHasWrongWmo3Code == StatusEvaluation.HasError || MainDiagnostics.BugSerbiaHasWrongWmo3Code == StatusEvaluation.Aborted || MainDiagnostics.BugSerbiaHasWrongWmo3Code == StatusEvaluation.HasError || MainDiagnostics.BugTuerkishTranslationForHungary == StatusEvaluation.Aborted || MainDiagnostics.BugTuerkishTranslationForHungary == StatusEvaluation.HasError || MainDiagnostics.BugKaliakra == StatusEvaluation.Aborted || MainDiagnostics.BugKaliakra == StatusEvaluation.HasError || MainDiagnostics.BugTurangiNZLHasTooHighGm == StatusEvaluation.Aborted || MainDiagnostics.BugTurangiNZLHasTooHighGm == StatusEvaluation.HasError)
            {
                Suggestions.ForceSilentExpressUpdateOnStart = true;
                Suggestions.ImportAllPreviousFilesOnQuickUpdate = true;
                Suggestions.SuggestDbUpdateOnStart = true;
                Suggestions.SuggestDbUpdateInfotext = Resources.RS_IhreMeteoSynDatenbankWurdeNachEinemFehlerWiederhergestellt;
            }

            // For example, if only MeteonormVersion is Outdated, the force flag is set and the
            // result is HasError. If only UserDatabaseWasUpdatedAtLeastOneTime is Pending and a
            // "_userfiles" folder exists, just SuggestDbUpdateOnStart is set and the result is
            // Healthy.
            return Suggestions.ForceSilentExpressUpdateOnStart ? StatusEvaluation.HasError : StatusEvaluation.Healthy;
        }

        public enum StatusEvaluation
        {
            Untested,
            Healthy,
            Pending,
            Outdated,
            HasError,
            Fatal,
            Aborted
        }

        /// <summary>
        /// Builds the report as a list of lines. withHealthSates adds the non-bug checks and
        /// withLogs adds every log entry. If anything throws, the error is logged and the method
        /// returns the log lines instead of a partial report. That list includes the error just
        /// added.
        /// </summary>
        public List<string> GenerateHealthStatusReport(bool withHealthSates, bool withLogs)
        {
            var result = new List<string>();
            try
            {
                result.Add("============");
                result.Add($"BEGIN HealthStatusReport : {DateTime.Now}");
                result.Add(string.Empty);
                result.Add(string.Empty);

                result.Add("\nGeneral");
                result.Add("------------");
                result.Add("User db at : " + PathToUserDatabase);
                // Decimal.ToString follows the current culture, so commas are replaced; for
                // example 5,1 is reported as "5.1".
                result.Add("User db version : " + UserDatabaseVersion.ToString().Replace(",", "."));
                result.Add("Master db at : " + PathToMasterDatabase);
                result.Add("Master db version : " + MasterDatabaseVersion.ToString().Replace(",", "."));
                // An exception from the version lookup sends the method to the catch block.
                result.Add("Meteonorm version : " + MN9Wrapper.SingletonInstance.VersionNumber.Replace(",", "."));

                if (withHealthSates)
                {
                    result.Add(string.Empty);
                    result.Add("\nChecks");
                    result.Add("------------");
                    // GetFields returns only public fields, so each check appears as a line like
                    // "\tUserDbExists : Healthy".
                    var allFields = typeof(MeteoSynDiagnostics).GetFields();
                    foreach (var field in allFields)
                    {
                        var key = field.Name;
                        var value = field.GetValue(MainDiagnostics);
                        // Lowercases the name first, so any casing of "bug" excludes the field.
                        if (!key.ToLower().Contains("bug"))
                            result.Add($"\t{key} : {value}");
                    }
                }

                if (withLogs)
                {
                    result.Add(string.Empty);
                    result.Add("\nLogs");
                    result.Add("------------");
                    foreach (var logEntry in Log)
                    {
                        result.Add(logEntry.ToString());
                    }
                }

                result.Add(string.Empty);
                result.Add("END HealthStatusReport");
                result.Add("============");

                return result;
            }
            catch (Exception ex)
            {
                AddLog("Error while generating summary " + ex.Message, LogCategory.Error);
                return Log.Select(l => l.ToString()).ToList();
            }
        }

        public List<string> PrintLog() => Log.Select(l => l.ToString()).ToList();

        /// <summary>
        /// Every entry stays in the in-memory log; only Error entries also reach log4net.
        /// </summary>
        public void AddLog(string message, LogCategory category = LogCategory.Info, string caller = null)
        {
            var entry = new LogEntry
            {
                Message = message,
                Category = category,
                Caller = caller
            };
            Log.Add(entry);

            if (category == LogCategory.Error)
                MainLogger.Error(entry.ToString());
        }

        public void ClearLog() => Log.Clear();

        /// <summary>
        /// Removes only the first entry whose message contains the text, ignoring case; nothing
        /// happens when none matches.
        /// </summary>
        public void RemoveLog(string messageContains)
        {
            var log = Log.Where(l => l.Message.ToLower().Contains(messageContains.ToLower())).FirstOrDefault();
            if (log != null)
                Log.Remove(log);
        }

        public int LogErrorCount() => Log.Where(l => l.Category == LogCategory.Error).Count();
        public int LogWarningCount() => Log.Where(l => l.Category == LogCategory.Warning).Count();

        /// <summary>
        /// Grows with every AddLog until ClearLog or RemoveLog shrinks it.
        /// </summary>
        private List<LogEntry> Log { get; set; } = new List<LogEntry>();

        public enum LogCategory
        {
            Info,
            Warning,
            Error
        }

        public class LogEntry
        {
            /// <summary>
            /// Set in local time when the entry is created.
            /// </summary>
            public DateTime Timestamp { get; set; } = DateTime.Now;
            public LogCategory Category { get; set; }
            public string Message { get; set; }
            public string Caller { get; set; }

            public override string ToString()
            {
                // Formats the timestamp to the second, then the category name and the message. The
                // Caller suffix is added only when Caller is set.
                return $"[{Timestamp:yyyy-MM-dd HH:mm:ss}] [{Category}] {Message}" +
                       (string.IsNullOrEmpty(Caller) ? "" : $" (Caller: {Caller})");
            }
        }
    }
}
