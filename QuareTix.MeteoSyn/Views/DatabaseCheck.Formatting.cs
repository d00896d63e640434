/*
 * Colours and adjusts the findings grid after it is filled. ApplyConditionalFormatting walks every
 * parent row: it loads the reference child of the "ChangeCandidates" band into a shared
 * DuplicateLocation, formats that child and the other candidates through FormatRow, and collects
 * each child's action and confidence. From those it sets the parent's Action and Confidence, then
 * colours every parent cell through FormatCell, which maps a cell's displayed text to colours and,
 * for some actions, a value list.
 */
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Models;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace QuareTix.MeteoSyn.Views;

public partial class DatabaseCheck : Form
{
    private void ApplyConditionalFormatting()
    {
        // Rows gives only the top-level rows; child rows are reached through each parent's
        // ChildBands.
        var rows = FindingsGrid.Rows;
        // Reflection is used so every DuplicateLocation property can be filled from the cell with
        // the same name; each property needs a matching column, or the row's processing throws.
        var properties = typeof(DuplicateLocation).GetProperties();
        // Both objects are reused for all rows, so values from an earlier row stay in any property
        // not overwritten.
        var currentDuplicateLocation = new DuplicateLocation();
        var currentDuplicateLocationForChild = new DuplicateLocation();
        // Holds one (action, confidence) pair per child of the current parent; it is cleared at
        // the start of each parent.
        var rowActions = new List<(int action, int confidence)>();
        bool childChanged = false;
        foreach (var parentRow in rows)
        {
            try
            {
                rowActions.Clear();
                if (parentRow.HasChild())
                {
                    var childBands = parentRow.ChildBands;
                    DuplicateLocationValueLists valueLists = null;
                    if (parentRow.Cells["ValueLists"].Value != null)
                        valueLists = (DuplicateLocationValueLists) parentRow.Cells["ValueLists"].Value;
                    foreach (UltraGridChildBand childBand in childBands)
                    {
                        // Only the "ChangeCandidates" band feeds the parent's summary; other child
                        // bands are skipped.
                        if (childBand.Key != "ChangeCandidates") continue;
                        childChanged = false;
                        var rowsCollection = childBand.Rows;
                        var refRow = from childRow in rowsCollection
                            where (bool) childRow.Cells["IsReference"].Value
                            select childRow;
                        // Candidates are all child rows not flagged as reference, so a band with
                        // no reference row treats every child as a candidate.
                        var changeCandidates = rowsCollection.Except(refRow);
                        if (refRow != null && refRow.Count() > 0)
                        {
                            refRow.FirstOrDefault().Cells["IsReference"].ToolTipText =
                                "This is the reference possible other candidates are compared with (and marked yellow when differing). You will also find the reference information in the 'ReferenceLocationInfo' below.";
                            foreach (var propertyInfo in properties)
                            {
                                propertyInfo.SetValue(currentDuplicateLocation,
                                    refRow.FirstOrDefault().Cells[propertyInfo.Name].Value);
                            }

                            // Confidence is shown only when the chosen action matches the
                            // recommended one, since it describes the recommendation.
                            if (currentDuplicateLocation.Action != currentDuplicateLocation.RecommendedAction)
                            {
                                refRow.FirstOrDefault().Cells["Confidence"].Hidden = true;
                            }
                            else
                            {
                                refRow.FirstOrDefault().Cells["Confidence"].Hidden = false;
                            }
                            // The reference row is formatted with childChanged still false; after
                            // it, candidates get true. If no reference row exists, candidates are
                            // formatted with false.
                            FormatRow(refRow.FirstOrDefault(), currentDuplicateLocation,
                                currentDuplicateLocationForChild, properties, childChanged, valueLists);
                            childChanged = true;
                            rowActions.Add((currentDuplicateLocation.Action, currentDuplicateLocation.Confidence));
                        }

                        foreach (var childRow in changeCandidates)
                        {
                            FormatRow(childRow, currentDuplicateLocation, currentDuplicateLocationForChild, properties,
                                childChanged, valueLists);
                            // Reads the child object as FormatRow leaves it for this candidate.
                            rowActions.Add((currentDuplicateLocationForChild.Action,
                                currentDuplicateLocationForChild.Confidence));
                        }
                    }
                }

                // The parent's own Confidence visibility follows the same
                // action-versus-recommendation rule as the reference row, before the child summary
                // may override it.
                var action = (int) parentRow.Cells["Action"].Value;
                var recommendedAction = (int) parentRow.Cells["RecommendedAction"].Value;
                if (action != recommendedAction)
                {
                    parentRow.Cells["Confidence"].Hidden = true;
                }
                else
                {
                    parentRow.Cells["Confidence"].Hidden = false;
                }

                if (rowActions.Count > 0)
                {
                    // Only children with an action above zero count. Example:
                    // [(2,80),(2,60),(0,90)] keeps two pairs, both action 2, so the parent gets
                    // Action 2 and Confidence 60, the lowest.
                    var topRows = rowActions.Where(a => a.action > 0).ToList();
                    if (topRows != null)
                    {
                        if (topRows.Count > 0)
                        {
                            // Differing actions among counted children, e.g. actions 1 and 2, give
                            // no single action; Confidence is set to 99 as a marker, which later
                            // hides Action.
                            if (topRows.Select(a => a.action).Min() != topRows.Select(a => a.action).Max())
                            {
                                parentRow.Cells["Confidence"].Value = 99;
                                parentRow.Cells["Confidence"].Hidden = false;
                            }
                            else
                            {
                                parentRow.Cells["Confidence"].Value = topRows.Select(a => a.confidence).Min();
                                parentRow.Cells["Action"].Value = topRows.FirstOrDefault().action;
                                parentRow.Cells["Action"].Hidden = false;
                            }
                        }
                        else
                        {
                            // When every child has action zero or less, the parent's action is set
                            // to zero.
                            parentRow.Cells["Action"].Value = 0;
                        }
                    }
                    else
                    {
                        parentRow.Cells["Action"].Value = 0;
                    }

                    // Once derived from children, the parent's Action is not editable by the user.
                    parentRow.Cells["Action"].Activation = Activation.NoEdit;
                }

                // Read before the cells are recoloured; it decides Action's visibility after
                // formatting.
                var confidence = parentRow.Cells["Confidence"].Value;
                foreach (UltraGridCell cell in parentRow.Cells)
                {
                    // Cells are coloured by their displayed text, so value lists mapping numbers
                    // to words decide which case matches.
                    FormatCell(cell, cell.Text);
                }

                // 99 marks mixed child actions, and then Action is hidden because no single value
                // applies.
                if ((int) confidence == 99)
                {
                    parentRow.Cells["Action"].Hidden = true;
                }
                else
                {
                    parentRow.Cells["Action"].Hidden = false;
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// format the cell
    /// : color the in red/green etc. to visualize
    /// </summary>
    /// <param name="cell"></param>
    /// <param name="cellText"></param>
    /// <param name="firstLevel"></param>
    private void FormatCell(UltraGridCell cell, string cellText, bool firstLevel = true)
    {
        // Matching is exact and case-sensitive on the displayed text; any other text leaves the
        // appearance unchanged.
        switch (cellText)
        {
            case "delete":
                cell.Appearance.ForeColor = Color.Black;
                cell.Appearance.BackColor = Color.Red;
                break;
            case "update":
                cell.Appearance.ForeColor = Color.Black;
                cell.Appearance.BackColor = Color.Chartreuse;
                // Besides colouring, "update" and "import" cells get their value list from
                // _currentCompleteUpdate, which must be set before formatting.
                cell.ValueList = _currentCompleteUpdate.ActionListUpdate;
                break;
            case "import":
                cell.Appearance.ForeColor = Color.Black;
                cell.Appearance.BackColor = Color.RoyalBlue;
                cell.ValueList = _currentCompleteUpdate.ActionListImport;
                break;
            case "repair":
                cell.Appearance.ForeColor = Color.Black;
                cell.Appearance.BackColor = Color.LightGreen;
                break;
            case "ignore":
                if (firstLevel)
                {
                    cell.Appearance.ForeColor = Color.Black;
                    cell.Appearance.BackColor = Color.LightGray;
                }
                else
                {
                    cell.Appearance.ForeColor = Color.Black;
                    cell.Appearance.BackColor = Color.LightGray;
                }

                break;
            case "Very low":
                cell.Appearance.ForeColor = Color.Black;
                cell.Appearance.BackColor = Color.DarkOrange;
                break;
            case "Low":
                cell.Appearance.ForeColor = Color.Black;
                cell.Appearance.BackColor = Color.SandyBrown;
                break;
            case "Medium":
            // "Medium" and "check list" share one colour.
            case "check list":
                cell.Appearance.ForeColor = Color.Black;
                cell.Appearance.BackColor = Color.MediumTurquoise;
                break;
            case "High":
                cell.Appearance.ForeColor = Color.Black;
                cell.Appearance.BackColor = Color.SeaGreen;
                break;
            case "Very High":
                cell.Appearance.ForeColor = Color.Black;
                cell.Appearance.BackColor = Color.ForestGreen;
                break;
        }
    }
}
