using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Helper;
using QuareTix.MeteoSyn.Views;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// The start-up health scan: the main window follows the scan's suggestions (error popup,
    /// silent express update, suggested database check with or without factory reset).
    /// </summary>
    public partial class MeteoSynShell
    {
        partial void CheckDatabaseOnStart()
        {
            var status = _api.RunHealthScan();
            // The express update scans again and resets the suggestions, so they are read first.
            var suggestions = MeteoSynApi.HealthStatus.Suggestions;
            bool expressUpdate = suggestions.ForceSilentExpressUpdateOnStart;
            bool importAll = suggestions.ImportAllPreviousFilesOnQuickUpdate;
            bool suggestCheck = suggestions.SuggestDbUpdateOnStart;
            bool suggestReset = suggestions.SuggestDbUpdateOnStartWithReset;
            string checkInfo = suggestions.SuggestDbUpdateInfotext;

            if (suggestions.ShowErrorPopup)
                MessageBoxHelper.ShowErrorMessageBox(suggestions.ErrorPopupInfotext, Properties.Resources.RS_Fehler, this);
            if (status == HealthStatus.StatusEvaluation.Fatal)
                return;
            if (expressUpdate)
                _api.InitializeDatabase(true, importAll).Wait();
            if (suggestCheck)
                OpenDatabaseCheck(checkInfo, suggestReset);
        }

        /// <summary>
        /// The database check with the scan's text; a check closed before it finished is logged.
        /// </summary>
        private void OpenDatabaseCheck(string overview, bool suggestReset)
        {
            using (var check = new DatabaseCheck(overview, suggestReset, false, false))
            {
                check.ShowDialog(this);
                if (!check.FormClosedInValidWay)
                    MeteoSynApi.HealthStatus.AddLog("Database check closed before it finished", HealthStatus.LogCategory.Warning);
            }
        }
    }
}
