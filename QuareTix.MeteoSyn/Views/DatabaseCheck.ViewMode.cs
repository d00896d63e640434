/*
 * Filters and bulk-edits the findings of a database check inside the DatabaseCheck form.
 * SetViewMode reads the view-mode combo box, sets each finding's IsVisible flag, binds the
 * matching findings to FindingsGrid and redraws through RefreshViews. SetActionsToFindings writes
 * Action values onto findings and their change candidates, optionally only on findings that
 * SetViewMode left visible, and then reruns SetViewMode so the filter reflects the new actions.
 * SetRowItemsToRecommended copies value-list entries onto a change candidate by pairing properties
 * through reflection. ShowPopup reports a finished phase and lets the user continue the repair at
 * once.
 */
using CircularProgressBar;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Helper;
using QuareTix.MeteoSyn.Api.Models;
using QuareTix.MeteoSyn.Api.Models.DatabaseRepair;
using QuareTix.MeteoSyn.Models;
using QuareTix.MeteoSyn.Properties;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace QuareTix.MeteoSyn.Views
{
    public partial class DatabaseCheck : Form
    {
        /// <summary>
        /// Each branch filters the findings, flags them visible or hidden, binds the matches to the
        /// grid and stores the mode. A finding matches when either its own fields or any of its
        /// change candidates satisfy the test, so one finding can show up in several modes.
        /// Example: a finding with RecommendedAction 0 and Confidence 4 whose candidate has
        /// RecommendedAction 2 and Confidence 6 appears under Recommended, NotRecommended,
        /// MediumConfidence, HighConfidence and Recommended_HighConfidence.
        /// </summary>
        private void SetViewMode()
        {
            // Nothing is filtered or redrawn until the update has been initialized.
            if (_currentCompleteUpdate.IsInitialzed)
            {
                if ((DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem == DatabaseCompleteUpdate.ViewModes.Recommended)
                {
                    // This query is lazy and is re-run by the Except and ToList calls below; the
                    // results stay the same because the test never reads IsVisible.
                    IEnumerable<FindingEntry> visibleFindings = _currentCompleteUpdate.Findings.Where(f => f.RecommendedAction != 0 || f.ChangeCandidates.Any(dc => dc.RecommendedAction != 0));

                    foreach (FindingEntry fe in visibleFindings)
                        fe.IsVisible = true;
                    // Hiding the rest matters because SetActionsToFindings with onlyVisible set
                    // acts only on findings whose IsVisible is true.
                    foreach (FindingEntry fe in _currentCompleteUpdate.Findings.Except(visibleFindings))
                        fe.IsVisible = false;

                    // The grid gets its own list copy, not the query.
                    FindingsGrid.DataSource = visibleFindings.ToList();
                    _currentCompleteUpdate.ViewMode = (DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem;
                }

                if ((DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem == DatabaseCompleteUpdate.ViewModes.SelectedForChange)
                {
                    // At finding level an Action of 99 counts as not selected, while candidates
                    // count as selected with any Action other than 0.
                    IEnumerable<FindingEntry> visibleFindings = _currentCompleteUpdate.Findings.Where(f => f.Action != 0 && f.Action != 99 || f.ChangeCandidates.Any(dc => dc.Action != 0));
                    
                    foreach (FindingEntry fe in visibleFindings)
                        fe.IsVisible = true;
                    foreach (FindingEntry fe in _currentCompleteUpdate.Findings.Except(visibleFindings))
                        fe.IsVisible = false;

                    FindingsGrid.DataSource = visibleFindings.ToList();
                    _currentCompleteUpdate.ViewMode = (DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem;
                }

                if ((DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem == DatabaseCompleteUpdate.ViewModes.NotRecommended)
                {
                    // Unlike Recommended, a finding counts here if its own RecommendedAction is 0
                    // or if any single candidate has RecommendedAction 0.
                    List<FindingEntry> visibleFindings = _currentCompleteUpdate.Findings.Where(f => (f.RecommendedAction == 0 || f.ChangeCandidates.Any(dc => dc.RecommendedAction == 0))).ToList();

                    foreach (FindingEntry fe in visibleFindings)
                        fe.IsVisible = true;
                    foreach (FindingEntry fe in _currentCompleteUpdate.Findings.Except(visibleFindings))
                        fe.IsVisible = false;

                    FindingsGrid.DataSource = visibleFindings.ToList();
                    _currentCompleteUpdate.ViewMode = (DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem;
                }

                if ((DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem == DatabaseCompleteUpdate.ViewModes.Recommended_LowConfidence)
                {
                    // Low confidence means below 3, counted only where a change is also
                    // recommended.
                    IEnumerable<FindingEntry> visibleFindings = _currentCompleteUpdate.Findings.Where(f => (f.RecommendedAction != 0 && f.Confidence < 3) || f.ChangeCandidates.Any(dc => dc.RecommendedAction != 0 && dc.Confidence < 3));

                    foreach (FindingEntry fe in visibleFindings)
                        fe.IsVisible = true;
                    foreach (FindingEntry fe in _currentCompleteUpdate.Findings.Except(visibleFindings))
                        fe.IsVisible = false;

                    FindingsGrid.DataSource = visibleFindings.ToList();
                    _currentCompleteUpdate.ViewMode = (DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem;
                }

                if ((DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem == DatabaseCompleteUpdate.ViewModes.Recommended_MediumConfidence)
                {
                    // Medium confidence is the closed range 3 to 4, so values 3 and 4 match and 5
                    // does not.
                    IEnumerable<FindingEntry> visibleFindings = _currentCompleteUpdate.Findings.Where(f => (f.RecommendedAction != 0 && f.Confidence >= 3 && f.Confidence <= 4) || f.ChangeCandidates.Any(dc => dc.RecommendedAction != 0 && dc.Confidence >= 3 && dc.Confidence <= 4));

                    foreach (FindingEntry fe in visibleFindings)
                        fe.IsVisible = true;
                    foreach (FindingEntry fe in _currentCompleteUpdate.Findings.Except(visibleFindings))
                        fe.IsVisible = false;

                    FindingsGrid.DataSource = visibleFindings.ToList();
                    _currentCompleteUpdate.ViewMode = (DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem;
                }

                if ((DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem == DatabaseCompleteUpdate.ViewModes.Recommended_HighConfidence)
                {
                    // A confidence of 99 passes the >= 5 test, so it is excluded explicitly from
                    // the high band.
                    IEnumerable<FindingEntry> visibleFindings = _currentCompleteUpdate.Findings.Where(f => (f.RecommendedAction != 0 && f.Confidence >= 5 &&f.Confidence != 99) || f.ChangeCandidates.Any(dc => dc.RecommendedAction != 0 && dc.Confidence >= 5 && dc.Confidence != 99));

                    foreach (FindingEntry fe in visibleFindings)
                        fe.IsVisible = true;
                    foreach (FindingEntry fe in _currentCompleteUpdate.Findings.Except(visibleFindings))
                        fe.IsVisible = false;

                    FindingsGrid.DataSource = visibleFindings.ToList();
                    _currentCompleteUpdate.ViewMode = (DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem;
                }

                if ((DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem == DatabaseCompleteUpdate.ViewModes.LowConfidence)
                {
                    // These three modes use the same confidence bands as the Recommended_ variants
                    // but ignore RecommendedAction.
                    IEnumerable<FindingEntry> visibleFindings = _currentCompleteUpdate.Findings.Where(f => f.Confidence < 3 || f.ChangeCandidates.Any(dc => dc.Confidence < 3));

                    foreach (FindingEntry fe in visibleFindings)
                        fe.IsVisible = true;
                    foreach (FindingEntry fe in _currentCompleteUpdate.Findings.Except(visibleFindings))
                        fe.IsVisible = false;

                    FindingsGrid.DataSource = visibleFindings.ToList();
                    _currentCompleteUpdate.ViewMode = (DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem;
                }

                if ((DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem == DatabaseCompleteUpdate.ViewModes.MediumConfidence)
                {
                    List<FindingEntry> visibleFindings = _currentCompleteUpdate.Findings.Where(f => (f.Confidence >= 3 && f.Confidence <= 4) || f.ChangeCandidates.Any(dc => dc.Confidence >= 3 && dc.Confidence <= 4)).ToList();

                    foreach (FindingEntry fe in visibleFindings)
                        fe.IsVisible = true;
                    foreach (FindingEntry fe in _currentCompleteUpdate.Findings.Except(visibleFindings))
                        fe.IsVisible = false;

                    FindingsGrid.DataSource = visibleFindings.ToList();
                    _currentCompleteUpdate.ViewMode = (DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem;
                }

                if ((DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem == DatabaseCompleteUpdate.ViewModes.HighConfidence)
                {
                    List<FindingEntry> visibleFindings = _currentCompleteUpdate.Findings.Where(f => (f.Confidence >= 5 && f.Confidence != 99) || f.ChangeCandidates.Any(dc => dc.Confidence >= 5 && dc.Confidence != 99)).ToList();

                    foreach (FindingEntry fe in visibleFindings)
                        fe.IsVisible = true;
                    foreach (FindingEntry fe in _currentCompleteUpdate.Findings.Except(visibleFindings))
                        fe.IsVisible = false;

                    FindingsGrid.DataSource = visibleFindings.ToList();
                    _currentCompleteUpdate.ViewMode = (DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem;
                }

                if ((DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem == DatabaseCompleteUpdate.ViewModes.All)
                {
                    // This is the live Findings list, not a copy, so Except below yields nothing
                    // and no finding is hidden.
                    List<FindingEntry> allFindings = _currentCompleteUpdate.Findings;

                    foreach (FindingEntry fe in allFindings)
                        fe.IsVisible = true;
                    foreach (FindingEntry fe in _currentCompleteUpdate.Findings.Except(allFindings))
                        fe.IsVisible = false;

                    FindingsGrid.DataSource = allFindings.ToList();
                    _currentCompleteUpdate.ViewMode = (DatabaseCompleteUpdate.ViewModes)comboBoxSetview.SelectedItem;
                }

                // Runs after the branches even when the selected item matched none of them.
                RefreshViews();
            }
        }

        /// <summary>
        /// The updatingView flag stops a second redraw from starting while one is in progress.
        /// Without it, a grid event raised during the refresh could re-enter this method.
        /// </summary>
        private void RefreshViews()
        {
            if (updatingView == false)
            {
                updatingView = true;
                FindingsGrid.Refresh();
                // Column widths are set before formatting and the findings board are rebuilt, and
                // the grid is refreshed on both sides of that work.
                SetAllColumnWidths(90);
                ApplyConditionalFormatting();
                FillFindingsBoard();
                FindingsGrid.Refresh();
                updatingView = false;
            }
        }

        private void ShowPopup()
        {
            // The phase shown is Phase + 1 out of MaxPhases - 1. For example, Phase 0 with
            // MaxPhases 4 reads "Phase 1/3 finished".
            string topText = string.Format("Phase {0}/{1} finished",
                _currentCompleteUpdate.Phase + 1, DatabaseCompleteUpdate.MaxPhases - 1);

            // The count of recommended changes is the sum of the high, medium and low confidence
            // counters.
            int recommens = _currentCompleteUpdate.RecommendedHighConfidenceFindings + _currentCompleteUpdate.RecommendedMediumConfidenceFindings + _currentCompleteUpdate.RecommendedLowConfidenceFindings;
            // PhaseDescriptions is indexed with Phase + 1, so it must hold an entry past the
            // current phase.
            string msgText = string.Format(
                "{0}[ Current Phase : {1} ]{2}[ {3} recommended changes ]{4}{5}Proceed without inspection?",
                Environment.NewLine,
                DatabaseCompleteUpdate.PhaseDescriptions[_currentCompleteUpdate.Phase+1],
                Environment.NewLine,
                recommens,
                Environment.NewLine,
                Environment.NewLine);
            string msgTextHeadsUp = Environment.NewLine + Environment.NewLine + "(click 'No' if you want to inspect or adjust the findings. You can still proceed afterwards.)";
            // Answering No only closes the box and leaves the findings for inspection; Yes
            // continues the repair at once.
            if (MessageBoxHelper.ShowYesNoMessageBox(msgText + msgTextHeadsUp, topText, DatabaseCompleteUpdate.GetDatabaseCheckAsOwner()) == DialogResult.Yes)
            {
                ContinueDbRepair();
            }
        }

        /// <summary>
        /// For every property of DuplicateLocation that has a partner named with the suffix "_VL"
        /// on DuplicateLocationValueLists, this looks up the finding's value list for that partner
        /// and writes one of its entries back onto the candidate. A property named Name would pair
        /// with Name_VL. Properties without a partner are left alone.
        /// </summary>
        private void SetRowItemsToRecommended(FindingEntry finding, DuplicateLocation duplicateCandidate)
        {
            int activeIndex = duplicateCandidate.Index;
            if (activeIndex == 0) return; //we dont want to stress the user with an error popup, but if we encounter a 0 here, something is definitly wrong and we should exit! Bad things will happen with that index...

            // Both property arrays are read through reflection, and every pair is compared by name
            // in the nested loop below.
            PropertyInfo[] valueListItemProperties = typeof(DuplicateLocation).GetProperties();
            PropertyInfo[] valueListItemProperites2 = typeof(DuplicateLocationValueLists).GetProperties();

            foreach (PropertyInfo valueListItemProperty in valueListItemProperties)
            {
                foreach (PropertyInfo valueListItemProperty2 in valueListItemProperites2)
                {
                    if (valueListItemProperty.Name + "_VL" != valueListItemProperty2.Name) continue;

                    // The partner property must hold a ValueList, and each item's DataValue must
                    // be a VLEntry, or the casts throw.
                    ValueList rowItemValueUserControlsValueList = (ValueList)valueListItemProperty2.GetValue(finding.ValueLists);

                    bool recommendedFound = false;
                    bool indexFound = false;
                    // Stays a default entry unless an item carries the candidate's index.
                    VLEntry current = new VLEntry();
                    foreach (ValueListItem vlItem in rowItemValueUserControlsValueList.ValueListItems)
                    {
                        VLEntry entry = (VLEntry)vlItem.DataValue;
                        if (entry.index == activeIndex)
                        {
                            indexFound = true;
                            current = entry;
                        }
                        // A recommended entry wins only when the candidate's Action is 2. If
                        // several entries are marked recommended, the last one in the list is
                        // written.
                        if (entry.recommended && duplicateCandidate.Action == 2)
                        {
                            recommendedFound = true;
                            valueListItemProperty.SetValue(duplicateCandidate, entry);
                        }
                    }
                    // Without a recommended entry, the property falls back to the entry whose
                    // index matches the candidate. If neither is found, the property keeps its
                    // value.
                    if (!recommendedFound & indexFound)
                    {
                        valueListItemProperty.SetValue(duplicateCandidate, current);
                    }
                }
            }
        }

        /// <summary>
        /// Applies one bulk mode to the findings and their candidates. With onlyVisible set, a
        /// candidate is changed only when its parent finding is visible; the candidate's own values
        /// play no part in that check. Visibility comes from the last SetViewMode run.
        /// </summary>
        private void SetActionsToFindings(DatabaseCompleteUpdate.BulkActionModes slct, bool onlyVisible)
        {
            if (_currentCompleteUpdate.IsInitialzed)
            {
                if (slct == DatabaseCompleteUpdate.BulkActionModes.Recommended)
                {
                    foreach (FindingEntry finding in _currentCompleteUpdate.Findings)
                    {
                        if (onlyVisible)
                        {
                            if (finding.IsVisible)
                                finding.Action = finding.RecommendedAction;
                        }
                        else
                            finding.Action = finding.RecommendedAction;

                        foreach (DuplicateLocation location in finding.ChangeCandidates)
                        {
                            if (onlyVisible)
                            {
                                if (finding.IsVisible)
                                {
                                    // Action is set before SetRowItemsToRecommended runs, because
                                    // that method reads Action to decide whether recommended
                                    // entries apply.
                                    location.Action = location.RecommendedAction;

                                    // Row items are only mapped when the finding has value lists.
                                    if (finding.ValueLists != null)
                                        SetRowItemsToRecommended(finding, location);
                                }
                            }
                            else
                            {
                                location.Action = location.RecommendedAction;

                                if (finding.ValueLists != null)
                                    SetRowItemsToRecommended(finding, location);
                            }
                        }
                    }
                }
                if (slct == DatabaseCompleteUpdate.BulkActionModes.ignore_except_Recommended_with_HighConfidence)
                {
                    foreach (FindingEntry finding in _currentCompleteUpdate.Findings)
                    {
                        // Findings with Confidence 99 keep their Action here; any other finding
                        // loses its Action unless it is recommended with confidence 5 or more.
                        if (finding.Confidence != 99)
                        {
                            if (!(finding.RecommendedAction > 0 && finding.Confidence >= 5))
                            {
                                if (onlyVisible)
                                {
                                    if (finding.IsVisible)
                                    {
                                        finding.Action = 0;
                                    }
                                }
                                else
                                    finding.Action = 0;
                            }
                        }

                        // Candidates have no 99 check, so a candidate with Confidence 99 and a
                        // positive RecommendedAction passes the >= 5 test and keeps its Action.
                        foreach (var location in finding.ChangeCandidates)
                        {
                            if (!(location.RecommendedAction > 0 && location.Confidence >= 5))
                            {
                                if (onlyVisible)
                                {
                                    if (finding.IsVisible)
                                        location.Action = 0;
                                }
                                else
                                    location.Action = 0;
                            }
                        }
                    }
                }
                // Clears Action to 0 on every finding and every candidate in scope, with no
                // confidence check.
                if (slct == DatabaseCompleteUpdate.BulkActionModes.ignore)

                {
                    foreach (FindingEntry finding in _currentCompleteUpdate.Findings)
                    {
                        if (onlyVisible)
                        {
                            if (finding.IsVisible)
                                finding.Action = 0;
                        }
                        else
                            finding.Action = 0;

                        foreach (DuplicateLocation location in finding.ChangeCandidates)
                        {
                            if (onlyVisible)
                            {
                                if (finding.IsVisible)
                                    location.Action = 0;
                            }
                            else
                                location.Action = 0;
                        }
                    }
                }
                if (slct == DatabaseCompleteUpdate.BulkActionModes.delete)
                {
                    // Deletion needs a Yes from the user. On No, nothing is changed, but the grid
                    // refresh and view reset below still run.
                    if (MessageBoxHelper.ShowYesNoMessageBox(Resources.RS_DB_CheckView_DeleteHeadsup, Resources.RS_DB_CheckView_DeleteHeadsupCaption, DatabaseCompleteUpdate.GetDatabaseCheckAsOwner()) == DialogResult.Yes)
                    {
                        foreach (FindingEntry finding in _currentCompleteUpdate.Findings)
                        {
                            // As in the high-confidence mode, findings with Confidence 99 keep
                            // their Action, while their candidates are still set to 1.
                            if (finding.Confidence != 99)
                            {
                                if (onlyVisible)
                                {
                                    if (finding.IsVisible)
                                        finding.Action = 1;
                                }
                                else
                                    finding.Action = 1;
                            }
                            foreach (DuplicateLocation location in finding.ChangeCandidates)
                            {
                                if (onlyVisible)
                                {
                                    if (finding.IsVisible)
                                        location.Action = 1;
                                }
                                else
                                    location.Action = 1;
                            }
                        }
                    }
                }
                // The view is rebuilt after the change because modes such as SelectedForChange
                // filter on Action, so visibility must be recomputed.
                FindingsGrid.Refresh();
                SetViewMode();
            }
        }

    }
}
