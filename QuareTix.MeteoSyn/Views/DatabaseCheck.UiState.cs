using System;
using System.Windows.Forms;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Models;

namespace QuareTix.MeteoSyn.Views
{
    /// <summary>
    /// The members that the other parts of the form and its designer call: the initial state, the
    /// set-up and expert views, help, abort, continue and the report.
    /// </summary>
    public partial class DatabaseCheck : Form
    {
        /// <summary>
        /// Initial state: one mode box per phase holding the modes in their order, each on the mode
        /// its phase holds; texts of the phases; no run, no summary, no expert view.
        /// </summary>
        private void ResetUi()
        {
            // The views' heights and widths are pixels of the designer's 6x13 font, to which the
            // controls have been scaled from the font at hand.
            var scale = new System.Drawing.SizeF(CurrentAutoScaleDimensions.Width / 6F, CurrentAutoScaleDimensions.Height / 13F);
            MinimumHeight = (int)(MinimumHeight * scale.Height);
            DefaultHeight = (int)(DefaultHeight * scale.Height);
            MaxHeight = (int)(MaxHeight * scale.Height);
            MinimumWidth = (int)(MinimumWidth * scale.Width);
            DefaultWidth = (int)(DefaultWidth * scale.Width);
            MaxWidth = (int)(MaxWidth * scale.Width);

            var boxes = new[] { comboBoxPhase1, comboBoxPhase2, comboBoxPhase3, comboBoxPhase4 };
            var modes = new[] { DatabaseCompleteUpdate.ModePhase1, DatabaseCompleteUpdate.ModePhase2, DatabaseCompleteUpdate.ModePhase3, DatabaseCompleteUpdate.ModePhase4 };
            var descriptions = new[] { labelPhaseDescrPhase1, labelPhaseDescrPhase2, labelPhaseDescrPhase3, labelPhaseDescrPhase4 };
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i].Items.Clear();
                foreach (var mode in DatabaseCompleteUpdate.Modes)
                    boxes[i].Items.Add(mode.Name);
                boxes[i].SelectedIndex = Array.FindIndex(DatabaseCompleteUpdate.Modes, m => m.Index == modes[i].Index);
                descriptions[i].Text = DatabaseCompleteUpdate.PhaseDescriptions[i + 1];
            }

            labelOverview.Text = DatabaseCompleteUpdate.PhaseDescriptions[0];
            labelResetDescr.Text = "Replace the database with the delivered one first";
            labelBackupDescr.Text = "Save the database and the WBV files first";
            labelQuarantine.Text = "Move WBV files to quarantine instead of deleting them";
            labelApplyviewdescription.Text = "View";
            labelApplyactionsdescription.Text = "Action";
            labelDoNotBack.Text = string.Empty;
            if (btnHelp.BackgroundImage == null) btnHelp.Text = "Help";
            if (btnHelpExpert.BackgroundImage == null) btnHelpExpert.Text = "?";
            BackupInfo.Text = string.Empty;

            foreach (var bar in new[] { circularProgressBar1, circularProgressBar2, circularProgressBar3, circularProgressBar4, mainProgressBar })
                bar.Value = 0;
            mainProgressBar.Text = string.Empty;

            IsRunning(false);
            ShowSummary(false);
            buttonAbortMain.Visible = false;
            expertViewGroupBox.Visible = false;
            ExpertExpanded = false;
        }

        private void CollapseSetupView()
        {
            Height = MinimumHeight;
            Width = MinimumWidth;
        }

        private void ExpandSetupView()
        {
            Height = ExpertExpanded ? MaxHeight : DefaultHeight;
            Width = ExpertExpanded ? MaxWidth : DefaultWidth;
        }

        private void ExpandExpertView()
        {
            ExpertExpanded = true;
            expertViewGroupBox.Visible = true;
            Height = MaxHeight;
            Width = MaxWidth;
        }

        private void CollapseExpertView()
        {
            ExpertExpanded = false;
            expertViewGroupBox.Visible = false;
            Height = DefaultHeight;
            Width = DefaultWidth;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            DomainEvents.Raise(new ShowHelpId { Id = ConfigObj.MeteoSynLocationDatabaseCheckViewInfo.ID.ToString() });
        }

        private void btnHelpExpert_Click(object sender, EventArgs e)
        {
            DomainEvents.Raise(new ShowHelpId { Id = ConfigObj.MeteoSynLocationDatabaseCheckExpertViewInfo.ID.ToString() });
        }

        /// <summary>Cancels the running check and closes the dialog, as the expert view's abort does.</summary>
        private void buttonAbortMain_Click(object sender, EventArgs e)
        {
            buttonAbort_Click(sender, e);
        }

        /// <summary>Applies the actions chosen in the expert view and goes on, as the main button does.</summary>
        private void buttonContinueExpert_Click_1(object sender, EventArgs e)
        {
            Start();
        }

        /// <summary>Shows or hides the check's summary report beside the chart.</summary>
        private void buttonViewReport_Click(object sender, EventArgs e)
        {
            if (_currentCompleteUpdate == null)
                return;
            summaryListBox.Items.Clear();
            foreach (var line in _currentCompleteUpdate.Information.ReportSummary)
                summaryListBox.Items.Add(line);
            summaryListBox.Visible = !summaryListBox.Visible;
        }
    }
}
