/*
 * Drives the database-check window once a check has produced results. It configures the findings
 * grid, fills the confidence summary board and per-phase counters, and draws the summary doughnut
 * chart. The window state lives in the shared _currentCompleteUpdate instance and in static
 * DatabaseCompleteUpdate members such as ModePhase1–4 and the colours. UpdateDbView refreshes the
 * findings view in a fixed order, while button and combo-box handlers start, abort, export or
 * reconfigure the run.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using QuareTix.MeteoSyn.Api.Helper;
using QuareTix.MeteoSyn.Models;
using QuareTix.MeteoSyn.Properties;
using Infragistics.Win.UltraWinGrid;

namespace QuareTix.MeteoSyn.Views
{
    public partial class DatabaseCheck : Form
    {
        /// <summary>
        /// Makes only the Action and SelectedGm columns editable, in every band of the findings
        /// grid, and attaches the drop-down lists. Run it after the grid is bound so that all bands
        /// and columns exist.
        /// </summary>
        private void SetCellActivations()
        {
            // Counts bands so that the first band (position 0) is skipped by the header block
            // below. Only the bands after it get a visible, activated header.
            var enumerator = 0;
            foreach (var ultraGridBand in FindingsGrid.DisplayLayout.Bands)
            {
                if (enumerator > 0)
                {
                    ultraGridBand.Header.Activated = true;
                    ultraGridBand.HeaderVisible = true;
                    var s = ultraGridBand.Header.Caption;
                }

                foreach (var cl in ultraGridBand.Columns)
                {
                    // Every column starts as read-only, and the key checks below then override it.
                    // A column with any other key stays NoEdit.
                    cl.CellActivation = Activation.NoEdit;
                    if (cl.Key == "Action")
                    {
                        cl.CellActivation = Activation.AllowEdit;
                        cl.ValueList = _currentCompleteUpdate.ActionListPhase;
                        cl.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownValidate;
                    }

                    // No ValueList is assigned to SelectedGm here, so its drop-down offers
                    // whatever list the column already carries.
                    if (cl.Key == "SelectedGm")
                    {
                        cl.CellActivation = Activation.AllowEdit;
                        cl.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownValidate;
                    }

                    if (cl.Key == "Confidence")
                    {
                        // Confidence gets a value list and drop-down style but stays NoEdit. The
                        // list then only turns stored values into display text.
                        cl.CellActivation = Activation.NoEdit;
                        cl.ValueList = _currentCompleteUpdate.ConfidenceList;
                        cl.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownValidate;
                    }
                }

                enumerator++;
            }
        }

        /// <summary>
        /// Writes the counts per confidence level into a 4×5 label grid. Rows are all findings,
        /// recommended and selected; columns are the row caption, Low, Mid, High and their sum.
        /// </summary>
        private void FillFindingsBoard()
        {
            panelOverview.Visible = true;

            labelLeg0.Text = "Confidence";
            labelLeg1.Text = "Low";
            labelLeg2.Text = "Mid";
            labelLeg3.Text = "High";
            labelLeg4.Text = "All";

            labelFin0.Text = "Findings";
            labelFin1.Text = $"{_currentCompleteUpdate.LowConfidenceFindings}";
            labelFin2.Text = $"{_currentCompleteUpdate.MediumConfidenceFindings}";
            labelFin3.Text = $"{_currentCompleteUpdate.HighConfidenceFindings}";
            // The "All" column is the sum of the three levels. For example, 2 low, 3 mid and 5
            // high give "10".
            labelFin4.Text = $"{_currentCompleteUpdate.LowConfidenceFindings + _currentCompleteUpdate.MediumConfidenceFindings + _currentCompleteUpdate.HighConfidenceFindings}";

            labelRcm0.Text = "Findings recommended for change";
            labelRcm1.Text = $"{_currentCompleteUpdate.RecommendedLowConfidenceFindings}";
            labelRcm2.Text = $"{_currentCompleteUpdate.RecommendedMediumConfidenceFindings}";
            labelRcm3.Text = $"{_currentCompleteUpdate.RecommendedHighConfidenceFindings}";
            labelRcm4.Text =
                $"{_currentCompleteUpdate.RecommendedLowConfidenceFindings + _currentCompleteUpdate.RecommendedMediumConfidenceFindings + _currentCompleteUpdate.RecommendedHighConfidenceFindings}";

            labelSlc0.Text = "Findings selected for change";
            labelSlc1.Text = $"{_currentCompleteUpdate.SelectedLowConfidenceFindings}";
            labelSlc2.Text = $"{_currentCompleteUpdate.SelectedMediumConfidenceFindings}";
            labelSlc3.Text = $"{_currentCompleteUpdate.SelectedHighConfidenceFindings}";
            labelSlc4.Text =
                $"{_currentCompleteUpdate.SelectedLowConfidenceFindings + _currentCompleteUpdate.SelectedMediumConfidenceFindings + _currentCompleteUpdate.SelectedHighConfidenceFindings}";
        }

        /// <summary>
        /// Refreshes the findings view. The order matters: the board and list come first, then
        /// combo boxes, display order and cell activations on the bound grid, then the view mode,
        /// and the phase counters last.
        /// </summary>
        private void UpdateDbView()
        {
            FillFindingsBoard();
            var rc = _currentCompleteUpdate.Findings.Where(f => f.Action != 0).Count();
            var sd = _currentCompleteUpdate.Findings.Select(f => f.ChangeCandidates?.Where(dc => dc.Action != 0).Count()).Sum();
            ChangeDatabaseListVisibility(true);

            FillComboBoxes(_currentCompleteUpdate.ActionListPhase);
            SetDisplayOrder();
            SetCellActivations();
            SetViewMode();
            UpdateCountersAndOptions();
        }

        /// <summary>
        /// Starts the run with the phase modes currently chosen in the four combo boxes.
        /// </summary>
        private void buttonContinue_Click(object sender, EventArgs e)
        {
            Start();
        }

        private void comboBoxSetview_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetViewMode();
        }

        /// <summary>
        /// Cancels the repair and marks the form as closed on purpose before calling Close. That
        /// way, code that runs while the form closes can already read the flag.
        /// </summary>
        private void buttonAbort_Click(object sender, EventArgs e)
        {
            CancelDbRepair();
            FormClosedInValidWay = true;
            // Resets the taskbar progress to 0 of 100. Any exception is swallowed so that closing
            // goes ahead regardless.
            try
            {
                _currentCompleteUpdate.SetTaskbarProgress(0, 100);
            }
            catch (Exception)
            {
                // ignored
            }

            Close();
            panelOverview.Visible = false;
        }

        private void buttonSetbulk_Click(object sender, EventArgs e)
        {
            // Casts the selected combo item straight to BulkActionModes. A null or differently
            // typed selection throws here.
            SetActionsToFindings((DatabaseCompleteUpdate.BulkActionModes)comboBoxBulkaction.SelectedItem, true);
        }

        /// <summary>
        /// Does nothing when no update is loaded.
        /// </summary>
        private void exportLog_Click(object sender, EventArgs e)
        {
            if (_currentCompleteUpdate != null)
            {
                // Returns a success flag and the written file name. On success the user can choose
                // Yes to pass that file name to Process.Start.
                var export = _currentCompleteUpdate.LogDbSummaryToFile(false);
                if (export.success)
                {
                    var result = MessageBoxHelper.ShowYesNoMessageBox(string.Format(Resources.RS_DB_CheckView_ExportLog, export.filename),
                        Resources.RS_DB_CheckView_ExportSuccessful, DatabaseCompleteUpdate.GetDatabaseCheckAsOwner());
                    if (result == DialogResult.Yes)
                    {
                        System.Diagnostics.Process.Start(export.filename);
                    }
                }
                else
                {
                    MessageBoxHelper.ShowErrorMessageBox(Resources.RS_DB_CheckView_MiscError, "", DatabaseCompleteUpdate.GetDatabaseCheckAsOwner());
                }
            }
        }

        /// <summary>
        /// Toggles the setup panel: a window taller than MinimumHeight collapses, and one at or
        /// below it expands.
        /// </summary>
        private void ShowSetupButton_Click(object sender, EventArgs e)
        {
            if (Height > MinimumHeight)
            {
                CollapseSetupView();
            }
            else
            {
                ExpandSetupView();
            }
        }

        /// <summary>
        /// Disables Continue only when all four phases have the mode at index 5 of Modes. Any other
        /// mode in any phase enables it.
        /// </summary>
        private void CheckIfStartIsPossible()
        {
            if (DatabaseCompleteUpdate.ModePhase1.Index == 5 && DatabaseCompleteUpdate.ModePhase2.Index == 5 &&
                DatabaseCompleteUpdate.ModePhase3.Index == 5 && DatabaseCompleteUpdate.ModePhase4.Index == 5)
            {
                buttonContinue.Enabled = false;
            }
            else
            {
                buttonContinue.Enabled = true;
            }
        }

        private void comboBoxPhase1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex indexes Modes directly, so each phase combo box must list the modes in
            // the same order as Modes.
            labelModeDescrPhase1.Text = DatabaseCompleteUpdate.Modes[comboBoxPhase1.SelectedIndex].Description;
            DatabaseCompleteUpdate.ModePhase1 = DatabaseCompleteUpdate.Modes[comboBoxPhase1.SelectedIndex];
            CheckIfStartIsPossible();
        }

        private void comboBoxPhase2_SelectedIndexChanged(object sender, EventArgs e)
        {
            labelModeDescrPhase2.Text = DatabaseCompleteUpdate.Modes[comboBoxPhase2.SelectedIndex].Description;
            DatabaseCompleteUpdate.ModePhase2 = DatabaseCompleteUpdate.Modes[comboBoxPhase2.SelectedIndex];
            CheckIfStartIsPossible();
        }

        private void comboBoxPhase3_SelectedIndexChanged(object sender, EventArgs e)
        {
            labelModeDescrPhase3.Text = DatabaseCompleteUpdate.Modes[comboBoxPhase3.SelectedIndex].Description;
            DatabaseCompleteUpdate.ModePhase3 = DatabaseCompleteUpdate.Modes[comboBoxPhase3.SelectedIndex];
            CheckIfStartIsPossible();
        }

        private void comboBoxPhase4_SelectedIndexChanged(object sender, EventArgs e)
        {
            labelModeDescrPhase4.Text = DatabaseCompleteUpdate.Modes[comboBoxPhase4.SelectedIndex].Description;
            DatabaseCompleteUpdate.ModePhase4 = DatabaseCompleteUpdate.Modes[comboBoxPhase4.SelectedIndex];
            CheckIfStartIsPossible();
        }

        /// <summary>
        /// Adapts the chart data in place before binding: it switches between chart and text
        /// summary and replaces known English series names with resource strings.
        /// </summary>
        private void LocalizeChart(DatabaseCompleteUpdate.ChartData chart)
        {
            // The exact title "No actions" hides the chart and shows a localized text instead. Any
            // other title shows the chart.
            if (chart.Title == "No actions")
            {
                chart1.Size = Size.Empty;
                chart1.Visible = false;
                labelSummary.Visible = true;
                labelSummary.Text = Resources.RS_DB_Report_SummaryCharttitleNoActions;
            }
            else
            {
                chart1.Visible = true;
                labelSummary.Visible = false;
                groupBoxSummary.Text = Resources.RS_DB_Report_SummaryCharttitle;
                // Clearing the title here means FillCharts adds no title for a chart that has
                // actions.
                chart.Title = string.Empty;
            }

            // Series whose name matches none of the six English names keep their name unchanged.
            foreach (var s in chart.series)
            {
                if (s.name == "Deleted WBVs") s.name = Resources.RS_DB_Report_SummaryDeletedFile;
                if (s.name == "Deleted Db Entries") s.name = Resources.RS_DB_Report_SummaryDeletedDb;
                if (s.name == "Updated Db Entries") s.name = Resources.RS_DB_Report_SummaryUpdated;
                if (s.name == "Imported WBVs") s.name = Resources.RS_DB_Report_SummaryImported;
                if (s.name == "Errors") s.name = Resources.RS_DB_Report_SummaryErrors;
                if (s.name == "Warnings") s.name = Resources.RS_DB_Report_SummaryWarnings;
            }
        }

        /// <summary>
        /// Binds the first chart from Information.Charts to chart1 as a doughnut.
        /// </summary>
        private void FillCharts()
        {
            // If Charts is null, the lifted comparison with 0 is false. The method then goes on,
            // and indexing Charts[0] below fails into the logging catch.
            if (_currentCompleteUpdate.AllLocationsQuery == null || _currentCompleteUpdate.Information.Charts?.Count() == 0) return;
            try
            {
                // Any failure while building the chart is passed on by the inner handler, so the
                // outer catch writes its log entry.
                try
                {
                    var c = _currentCompleteUpdate.Information.Charts[0];
                    LocalizeChart(c);

                    chart1.Titles.Clear();
                    if (!string.IsNullOrEmpty(c.Title))
                    {
                        chart1.Titles.Add(c.Title);
                    }

                    chart1.Palette = DatabaseCompleteUpdate.ChartColorPalette;
                    // Only the first series of chart1 is used; FirstOrDefault returns null if the
                    // chart has no series, which the outer catch logs.
                    chart1.Series.FirstOrDefault().ChartType = SeriesChartType.Doughnut;

                    // Zero-value series are filtered the same way in both arrays, so labels and
                    // values stay aligned. A series with value 4 and name Errors becomes the point
                    // labelled "4" followed by the localized Errors text.
                    chart1.Series.FirstOrDefault().Points.DataBindXY(
                        c.series.Where(s => s.value != 0)
                            .Select(v => $"{v.value} {v.name}").ToArray(),
                        c.series.Where(s => s.value != 0)
                            .Select(v => v.value).ToArray());

                    chart1.Legends.FirstOrDefault().Enabled = true;
                }
                catch (Exception)
                {
                    throw;
                }
            }
            catch (Exception e)
            {
                // A failure becomes an error log entry and is not shown to the user.
                _currentCompleteUpdate.AddLog("Could not map db-data to chart " + e.Message, "FillCharts", "error");
            }
            finally
            {
                // Runs after success or a logged failure, but not after the early return above,
                // which happens before the try.
                ShowSummary(true);
                chart1.Visible = true;
            }
        }

        /// <summary>
        /// Copies per-phase change and error counts into the labels. Array indexes 0 to 3 belong to
        /// phases 1 to 4.
        /// </summary>
        private void UpdateCountersAndOptions()
        {
            // After a cancel the labels keep their last values.
            if (DatabaseCompleteUpdate.IsCancelled) return;

            labelChangesCountPhase1.Text = _currentCompleteUpdate.Information.PhaseChanges[0].ToString();
            labelErrorCountPhase1.Text = _currentCompleteUpdate.Information.PhaseErrors[0].ToString();
            // Back colours are only set when a count is above zero and are never cleared here. A
            // label that was coloured once stays coloured on later refreshes.
            if (_currentCompleteUpdate.Information.PhaseChanges[0] > 0)
            {
                labelChangesCountPhase1.BackColor = DatabaseCompleteUpdate.FinishedColor;
            }

            if (_currentCompleteUpdate.Information.PhaseErrors[0] > 0)
            {
                labelErrorCountPhase1.BackColor = DatabaseCompleteUpdate.ErrorColor;
            }

            labelChangesCountPhase2.Text = _currentCompleteUpdate.Information.PhaseChanges[1].ToString();
            labelErrorCountPhase2.Text = _currentCompleteUpdate.Information.PhaseErrors[1].ToString();
            if (_currentCompleteUpdate.Information.PhaseChanges[1] > 0)
            {
                labelChangesCountPhase2.BackColor = DatabaseCompleteUpdate.FinishedColor;
            }

            if (_currentCompleteUpdate.Information.PhaseErrors[1] > 0)
            {
                labelErrorCountPhase2.BackColor = DatabaseCompleteUpdate.ErrorColor;
            }

            labelChangesCountPhase3.Text = _currentCompleteUpdate.Information.PhaseChanges[2].ToString();
            labelErrorCountPhase3.Text = _currentCompleteUpdate.Information.PhaseErrors[2].ToString();
            if (_currentCompleteUpdate.Information.PhaseChanges[2] > 0)
            {
                labelChangesCountPhase3.BackColor = DatabaseCompleteUpdate.FinishedColor;
            }

            if (_currentCompleteUpdate.Information.PhaseErrors[2] > 0)
            {
                labelErrorCountPhase3.BackColor = DatabaseCompleteUpdate.ErrorColor;
            }

            labelChangesCountPhase4.Text = _currentCompleteUpdate.Information.PhaseChanges[3].ToString();
            labelErrorCountPhase4.Text = _currentCompleteUpdate.Information.PhaseErrors[3].ToString();
            if (_currentCompleteUpdate.Information.PhaseChanges[3] > 0)
            {
                labelChangesCountPhase4.BackColor = DatabaseCompleteUpdate.FinishedColor;
            }

            if (_currentCompleteUpdate.Information.PhaseErrors[3] > 0)
            {
                labelErrorCountPhase4.BackColor = DatabaseCompleteUpdate.ErrorColor;
            }

            // Backup and factory-reset labels turn to the finished colour once their flag is set.
            if (_currentCompleteUpdate.BackupCreated) labelBackup.BackColor = DatabaseCompleteUpdate.FinishedColor;
            if (_currentCompleteUpdate.FactoryResetDone) labelFactoryReset.BackColor = DatabaseCompleteUpdate.FinishedColor;
        }

        /// <summary>
        /// Switches the UI between running and idle state.
        /// </summary>
        private void IsRunning(bool running)
        {
            if (running)
            {
                // Replaces the Setup text inside the button caption with the Details text.
                SetupButton.Text = SetupButton.Text.Replace(Resources.RS_DB_CheckView_Setup, Resources.RS_DB_CheckView_Details);
                buttonContinue.Text = Resources.RS_DB_CheckView_Running + "...";
                buttonContinue.Enabled = false;
                labelDoNotBack.Visible = true;
                labelDoNotBack.BackColor = DatabaseCompleteUpdate.MainProgressColor;
                labelDoNot.Visible = true;
                labelDoNot.ForeColor = DatabaseCompleteUpdate.MainProgressColor;
                // Brings the text label to the front so it is drawn above the coloured backing
                // label.
                labelDoNot.BringToFront();
            }
            else
            {
                // When not running, only the two warning labels are hidden. The captions and
                // Enabled state set in the running branch are not changed here.
                labelDoNotBack.Visible = false;
                labelDoNot.Visible = false;
            }
        }
    }
}
