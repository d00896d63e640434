/*
 * Drives the phase-by-phase database repair in the check form and lays out the findings grid it
 * shows. ContinueDbRepair locks the controls and awaits the current report. It then either shows
 * the finished state or re-enables the grid, and runs itself again until a step needs user input.
 * CancelDbRepair stops a run by cancelling the token source and setting the static
 * DatabaseCompleteUpdate flags. It also clears _currentCompleteUpdate, which the post-await check
 * in ContinueDbRepair reads. The grid helpers order, size and color columns from the update's
 * hidden-column lists, value lists and a reference DuplicateLocation.
 */
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Helper;
using QuareTix.MeteoSyn.Api.Models.DatabaseRepair;
using QuareTix.MeteoSyn.Models;
using QuareTix.MeteoSyn.Properties;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WinFormAnimation;

namespace QuareTix.MeteoSyn.Views
{
	public partial class DatabaseCheck : Form
	{
		#region DatabaseMaintenance

		/// <summary>
		/// Method executes actions defined for specified database rows (per application configuration or manually) and continues to next view, until all views are checked.
		/// </summary>
		private async void ContinueDbRepair()
		{
			// Every input is disabled before the await so findings and buttons cannot change while
			// the report runs; only the two branches after it turn them back on.
			buttonContinueExpert.Enabled = false;
			buttonContinue.Enabled = false;
			buttonAbort.Enabled = false;
			panelDatabaseList.Enabled = false;
			FindingsGrid.Enabled = false;
			FindingsGrid.Visible = false;

			// This return comes before any await, so the controls stay in the disabled state set
			// above.
			if (_currentCompleteUpdate.IsInitialzed == false)
				return;


			await ContinueCurrentReport(_currentCompleteUpdate);

			// CancelDbRepair can run during the await and sets _currentCompleteUpdate to null and
			// IsCancelled to true, so both are checked again before the field is used.
			if (_currentCompleteUpdate == null || DatabaseCompleteUpdate.IsCancelled)
				return;


			// The display number is one past Phase and also indexes PhaseDescriptions, so Phase 0
			// shows "Phase 1/{MaxPhases-1}" with PhaseDescriptions[1]; the array needs an entry at
			// Phase + 1.
			int phaseDescriptionIndex = _currentCompleteUpdate.Phase + 1;

			labelPhase.Text = string.Format("Phase {0}/{1} : {2}", phaseDescriptionIndex, DatabaseCompleteUpdate.MaxPhases - 1, DatabaseCompleteUpdate.PhaseDescriptions[phaseDescriptionIndex]);
			UpdateDbView();

			if (_currentCompleteUpdate.IsFinished)
			{
				IsRunning(false);

				mainProgressBar.Value = 100;
				mainProgressBar.Text = "100%";
				_currentCompleteUpdate.SetTaskbarProgress(0, 100);

				buttonAbortMain.Enabled = false;
				buttonAbortMain.Visible = false;

				// Tells the user which items were left in place and names the file that lists
				// them.
				if (_currentCompleteUpdate.NotDeletedCauseSelectedOrInProject)
					MessageBoxHelper.ShowInfoMessageBox(string.Format(Resources.RS_DB_NotDeletedCauseSelected, _currentCompleteUpdate.PathToNotDeletedFile), Resources.tbInfo_Text, DatabaseCompleteUpdate.GetDatabaseCheckAsOwner());

				mainProgressBar.ProgressColor = DatabaseCompleteUpdate.FinishedColor;

				buttonContinue.Text = Resources.RS_DB_Finish ?? "";
				buttonContinue.Image = Resources.DatabaseDonePng;
				buttonContinue.ForeColor = DatabaseCompleteUpdate.FinishedColor;

				// Unlike the running label, the description here is indexed by Phase itself rather
				// than Phase + 1.
				labelPhase.Text = string.Format("Phase {0}/{1} : {2}", DatabaseCompleteUpdate.MaxPhases, DatabaseCompleteUpdate.MaxPhases - 1, DatabaseCompleteUpdate.PhaseDescriptions[_currentCompleteUpdate.Phase]);

				labelOverview.Visible = true;

				labelOverview.Text = "✓ " + string.Format(Resources.RS_DB_CheckView_CompletedCheck, _currentCompleteUpdate.Information.AllActions);

				exportLog.Visible = true;

				buttonViewReport.Visible = true;

				// The grid and bulk-action controls are hidden in the finished state and the
				// charts take their place.
				ChangeDatabaseListVisibility(visible: false);
				FillCharts();

				buttonContinue.Visible = true;
				buttonContinue.Enabled = true;
			}
			else
			{
				FindingsGrid.Enabled = true;
				FindingsGrid.Visible = true;
				buttonContinue.Enabled = true;
				buttonAbort.Enabled = true;
				panelDatabaseList.Enabled = true;

				// Only the mode whose Index is 4 stops here and waits in the expanded expert view
				// for the user to press a button. Every other mode collapses that view and moves
				// straight on.
				if (_currentCompleteUpdate.CurrentMode.Index == 4)
				{
					UpdateDbView();
					ExpandExpertView();
					if (DatabaseCompleteUpdate.ShowPopup)
						ShowPopup();
				}
				else
				{
					if (ExpertExpanded)
						CollapseExpertView();
					// The recursive call is not awaited; as an async void method it runs
					// synchronously up to its first incomplete await. The chain repeats until
					// IsFinished is true or a mode with Index 4 is reached.
					ContinueDbRepair();
				}
			}
		}


		/// <summary>
		/// Method ends database reset, the complete update progress is abandoned completely.
		/// </summary>
		public void CancelDbRepair()
		{
            // if db reset is running and reset status is running, do not cancel
            if (MeteoSynApi.HealthStatus.ResetStatus == HealthStatus.DbResetStatus.IsResetting)
            {
                // The timeout is 90000 ms, that is 90 seconds.
                int miliseconds = 90000;
                System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
                // The empty loop below re-reads ResetStatus continuously, without sleeping, on the
                // calling thread. It ends when the status leaves IsResetting or the stopwatch
                // passes the timeout.
                stopwatch.Start();

                // wait here until timeout or reset status is null
                do
                {

                } while (MeteoSynApi.HealthStatus.ResetStatus == HealthStatus.DbResetStatus.IsResetting && stopwatch.ElapsedMilliseconds < miliseconds);

                stopwatch.Stop();

                // if still reset status is running, do not cancel, show mesage box
                if (MeteoSynApi.HealthStatus.ResetStatus == HealthStatus.DbResetStatus.IsResetting && stopwatch.ElapsedMilliseconds >= miliseconds)
                {
                    // Only a reset still running after the full timeout ends up here; the method
                    // returns with no flag, token or field changed.
                    MessageBoxHelper.ShowInfoMessageBox("Cannot cancel during database reset.", "", DatabaseCompleteUpdate.GetDatabaseCheckAsOwner());
                    return;
                }
            }

            // Cancelling the token lets awaited work that observes it stop; the null check covers
            // the case where no token source has been created.
            if (cancellationTokenSource != null)
				cancellationTokenSource.Cancel();

			// These flags are static, so they hold for DatabaseCompleteUpdate as a whole;
			// ContinueDbRepair tests IsCancelled after its await.
			DatabaseCompleteUpdate.IsCancelled = true;
			DatabaseCompleteUpdate.IsActive = false;

			if (_currentCompleteUpdate != null)
			{
				// The backup lookup in MeteoDirectory runs only when Phase is nonnegative and
				// BackUpTime is still DateTime.MinValue. A found file's path is stored in
				// FullPathBackup; otherwise the cancel caption is shown as an info message.
				if (_currentCompleteUpdate.Phase >= 0)
				{
					if (_currentCompleteUpdate.BackUpTime == DateTime.MinValue)
					{
						(bool isFile, string timeData, int times, string fullFilePath) = DatabaseCompleteUpdate.CheckBackup(_currentCompleteUpdate.MeteoDirectory, false);

						if (isFile)
						{
							_currentCompleteUpdate.FullPathBackup = fullFilePath;

						}
						else
						{
							MessageBoxHelper.ShowInfoMessageBox(Resources.RS_DB_CheckView_CancelCaption, "", DatabaseCompleteUpdate.GetDatabaseCheckAsOwner());
						}
					}

					_currentCompleteUpdate.MarkAsOldInstallation();
				}

				_currentCompleteUpdate.MarkAsOldInstallation();
			}

			// Clearing the field makes a pending ContinueDbRepair return at its post-await check.
			_currentCompleteUpdate = null;

			ChangeDatabaseListVisibility(false);
		}



		private void FindingsGrid_AfterCellChanged(object sender, CellEventArgs e)
		{
			// Any cell edit, such as a changed Action, immediately re-runs the view refresh.
			RefreshViews();
		}



		//note: only called to hide the dbview or deactivate the buttons
		private void ChangeDatabaseListVisibility(bool visible)
		{
			FindingsGrid.Visible = visible;
			panelDatabaseList.Visible = visible;
			buttonContinue.Visible = visible;
			buttonAbort.Visible = visible;
			comboBoxSetview.Visible = visible;
			comboBoxBulkaction.Visible = visible;
			buttonApplybulk.Visible = visible;
			panelOverview.Visible = visible;
		}


		private void FillComboBoxes(ValueList actions)
		{
			//Combo Boxes
			labelApplyviewdescription.Visible = true;
			// Both combo boxes are cleared and refilled from the enum values on each call, so
			// calling this again does not duplicate items.
			comboBoxSetview.Items.Clear();
			foreach (DatabaseCompleteUpdate.ViewModes mode in Enum.GetValues(typeof(DatabaseCompleteUpdate.ViewModes)))
			{
				comboBoxSetview.Items.Add(mode);
			}

			labelApplyactionsdescription.Visible = true;
			comboBoxBulkaction.Items.Clear();
			foreach (DatabaseCompleteUpdate.BulkActionModes action in Enum.GetValues(typeof(DatabaseCompleteUpdate.BulkActionModes)))
			{
				comboBoxBulkaction.Items.Add(action);
			}

			// The view combo preselects the update's current ViewMode, and the bulk combo
			// preselects the first enum value; Items[0] requires BulkActionModes to have at least
			// one member.
			comboBoxSetview.SelectedItem = _currentCompleteUpdate.ViewMode;
			comboBoxBulkaction.SelectedItem = comboBoxBulkaction.Items[0];
		}


		/// <summary>
		/// Method sets the database bulk view columns to specified layout.
		/// </summary>
		private void SetDisplayOrder()
		{
			// Column keys are lowercased before they are compared, so the names in these arrays
			// must be lowercase; columns named in neither array keep their existing position.
			string[] firstLevelColumnOrder = { "success", "location", "shortdescription", "isindatabase", "haswbvfile", "source", "creationtime", "wbvinfo", "currentdbid", "findingtime", "meteonormversion", "recommendedaction", "confidence", "action", "valuelists" };
			string[] secondLevelColumnOrder = { "action", "confidence", "index", "type", "isreference", "haswbvfile", "filename", "isindatabase", "id", "name", "dsource", "lat", "lon", "gm", "tm", "p10", "p90", "recommendedaction" };
			bool resizeHeaders = false;

			ColumnsCollection columns = FindingsGrid.DisplayLayout.Bands[0].Columns;
			string dicChanged = FindingsGrid.DisplayLayout.Bands[0].Key;

			FindingsGrid.DisplayLayout.Bands[0].Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			if (resizeHeaders)
				FindingsGrid.DisplayLayout.Bands[0].Layout.PerformAutoResizeColumns(false, PerformAutoSizeType.VisibleRows);

			// Visible columns get consecutive positions in array order, and hidden ones take no
			// number. For example, with "location" hidden, "success" gets 0 and "shortdescription"
			// gets 1.
			int counter = 0;
			foreach (string columnName in firstLevelColumnOrder)
			{
				foreach (UltraGridColumn col in columns)
				{
					if (col.Key.ToLower() == columnName)
					{
						if (_currentCompleteUpdate.HiddenColumnListFirstLevel.Any(he => he.ToLower() == columnName))
						{
							col.Hidden = true;
						}
						else
						{
							col.Header.VisiblePosition = counter++;
							col.Hidden = false;
						}
					}
				}
			}

			// The counter is reset once before the loop over bands. Band 0, matched by its key,
			// and every band not keyed "ChangeCandidates" are skipped, so only that child band is
			// reordered here.
			counter = 0;
			foreach (UltraGridBand band in FindingsGrid.DisplayLayout.Bands)
			{
				columns = band.Columns;

				if (band.Key == dicChanged)
					continue;

				if (band.Key != "ChangeCandidates")
					continue;

				// The child band allows free column sizing with no auto fit, whereas band 0 is set
				// to resize all of its columns to fit.
				band.Layout.Override.AllowColSizing = AllowColSizing.Free;
				band.Layout.AutoFitStyle = AutoFitStyle.None;
				if (resizeHeaders)
					band.Layout.PerformAutoResizeColumns(false, PerformAutoSizeType.None);

				foreach (string columnName in secondLevelColumnOrder)
				{
					foreach (UltraGridColumn col in columns)
					{
						if (col.Key.ToLower() == columnName)
						{
							if (_currentCompleteUpdate.HiddenColumnListDeeperLevel.Any(he => he.ToLower() == columnName))
							{
								col.Hidden = true;
							}
							else
							{
								col.Header.VisiblePosition = counter++;
								col.Hidden = false;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Method updates the default columns to more suitable widths.
		/// </summary>
		/// <param name="defaultWidth"></param>
		private void SetAllColumnWidths(int defaultWidth = 90)
		{
			foreach (UltraGridBand band in FindingsGrid.DisplayLayout.Bands)
			{
				// Every band, including band 0, gets the same bold 11-point dim gray header style
				// with left-aligned text.
				band.Override.HeaderAppearance.ThemedElementAlpha = Alpha.UseAlphaLevel;
				band.Override.HeaderAppearance.BackColor = Color.DimGray;
				band.Override.HeaderAppearance.ForeColor = Color.LightGray;
				FontData f = band.Override.HeaderAppearance.FontData;
				f.Bold = DefaultableBoolean.True;
				f.SizeInPoints = 11;
				band.Override.HeaderAppearance.TextHAlign = HAlign.Left;
				// The first group of keys is compared after lowercasing, the later ones by exact
				// case, so "location" would not match "Location". Any key not listed gets
				// defaultWidth, 90 by default.
				foreach (UltraGridColumn col in band.Columns)
				{
					if (col.Key.ToLower() == "filename")
					{
						col.Width = 140;
					}
					else if (col.Key.ToLower() == "name")
					{
						col.Width = 100;
					}
					else if (col.Key.ToLower() == "lat")
					{
						col.Width = 55;
					}
					else if (col.Key.ToLower() == "lon")
					{
						col.Width = 55;
					}
					else if (col.Key.ToLower() == "gm")
					{
						col.Width = 60;
					}
					else if (col.Key.ToLower() == "tm")
					{
						col.Width = 60;
					}
					else if (col.Key.ToLower() == "type")
					{
						col.Width = 55;
					}
					else if (col.Key == "Location")
					{
						col.Width = 100;
					}
					else if (col.Key == "IsInDatabase" || col.Key == "HasWbvFile" || col.Key == "IsReference" || col.Key == "Index")
					{
						col.Width = 35;
					}
					else if (col.Key == "Value")
					{
						col.Width = 700;
					}
					else if (col.Key == "Action" || col.Key == "Confidence")
					{
						col.Width = 60;
					}
					else
					{
						col.Width = defaultWidth;
					}
				}
			}
		}

		/// <summary>
		/// Method compares two object values and returns a highlight color when different.
		/// </summary>
		/// <param name="prop"></param>
		/// <param name="refObj"></param>
		/// <param name="subObj"></param>
		/// <returns></returns>
		private Color CompareAndFormatChildRow(PropertyInfo prop, object refObj, object subObj)
		{
			// Confidence and Action are never highlighted, whatever their values.
			if (prop.Name == "Confidence" || prop.Name == "Action")
				return Color.Transparent;

			object objVal1 = prop.GetValue(refObj);
			object objVal2 = prop.GetValue(subObj);
			TypeCode objValType = Type.GetTypeCode(prop.PropertyType);

			// For VLEntry properties, the wrapped values are compared under the entry's
			// valueTypeCode. When that code is Empty, TypeCode.Object is used, which sends the
			// pair to the ToString comparison below.
			if (prop.PropertyType.FullName.Contains(nameof(VLEntry)))
			{
				VLEntry vle = (VLEntry)objVal1;
				objVal1 = vle.value;

				vle = (VLEntry)objVal2;
				objVal2 = vle.value;

				if (vle.valueTypeCode != TypeCode.Empty)
				{
					objValType = vle.valueTypeCode;
				}
				else
				{
					objValType = TypeCode.Object;
				}

			}

			// Two nulls count as equal; exactly one null counts as a difference and is highlighted
			// yellow.
			if (objVal1 == null && objVal2 == null)
			{
				return Color.Transparent;
			}

			if (objVal1 == null || objVal2 == null)
			{
				return Color.Yellow;
			}

			// Each test applies only to its own type code. Doubles are compared exactly, so 1.0
			// and 1.0000001 are highlighted, and strings ordinally, so "a" and "A" are
			// highlighted.
			if (objValType == TypeCode.Boolean && (bool)objVal1 != (bool)objVal2)
			{
				return Color.Yellow;
			}

			if (objValType == TypeCode.Int32 && (int)objVal1 != (int)objVal2)
			{
				return Color.Yellow;
			}

			if (objValType == TypeCode.Double && (double)objVal1 != (double)objVal2)
			{
				return Color.Yellow;
			}

			// A property named ID is compared as a Guid whatever its type code.
			if (prop.Name == "ID" && (Guid)objVal1 != (Guid)objVal2)
			{
				return Color.Yellow;
			}

			if (objValType == TypeCode.String && (string)objVal1 != (string)objVal2)
			{
				return Color.Yellow;
			}

			//fallback
			if (objValType == TypeCode.Object && objVal1.ToString() != objVal2.ToString())
			{
				return Color.Yellow;
			}

			return Color.Transparent;
		}

		/// <summary>
		/// Method sets error precolored value lists.
		/// </summary>
		/// <param name="childRow"></param>
		/// <param name="refObj"></param>
		/// <param name="subObj"></param>
		/// <param name="props"></param>
		/// <param name="refInit"></param>
		/// <param name="vlists"></param>
		private void FormatRow(UltraGridRow childRow, DuplicateLocation refObj, DuplicateLocation subObj, PropertyInfo[] props, bool refInit, DuplicateLocationValueLists vlists)
		{
			// Value-list properties are found by reflection and later matched to columns by name
			// plus "_VL".
			PropertyInfo[] VLproperties = typeof(DuplicateLocationValueLists).GetProperties();

			// The row's Index is used to look for an "[n]" marker in the cell text below.
			object index = childRow.Cells["Index"].Value;

			foreach (PropertyInfo prop in props)
			{
				// Each property of subObj is set from its cell before that property is compared,
				// so subObj mirrors the row; without refInit the values are copied but no colors
				// change.
				prop.SetValue(subObj, childRow.Cells[prop.Name].Value);

				if (refInit)
				{
					if (prop.Name == "Confidence" || prop.Name == "Index" || prop.Name == "Action" || prop.Name == "Type" || prop.Name == "IsInDatabase" || prop.Name == "IsReference" || prop.Name == "HasWbvFile" || prop.Name == "Index")
						FormatCell(childRow.Cells[prop.Name], childRow.Cells[prop.Name].Text);
					else if (childRow.Cells[prop.Name].ValueList != null)
					{
						// When the text carries this row's marker, for example "[2]" for Index 2,
						// the cell is compared with the reference. Otherwise a list with more than
						// one item is marked Chartreuse.
						if (childRow.Cells[prop.Name].Text.ToString().Contains($"[{index}]"))
						{
							childRow.Cells[prop.Name].Appearance.BackColor = CompareAndFormatChildRow(prop, refObj, subObj);
						}
						else if (childRow.Cells[prop.Name].ValueList.ItemCount > 1)
						{
							childRow.Cells[prop.Name].Appearance.BackColor = Color.Chartreuse;
						}
					}
					else
					{
						childRow.Cells[prop.Name].Appearance.BackColor = CompareAndFormatChildRow(prop, refObj, subObj);
					}
				}
			}

			// The Confidence cell is shown only while the chosen Action equals RecommendedAction.
			if (subObj.Action != subObj.RecommendedAction)
			{

				childRow.Cells["Confidence"].Hidden = true;
			}
			else
			{
				childRow.Cells["Confidence"].Hidden = false;
			}

			var cells = childRow.Cells;
			bool isFile = false;
			bool isRow = false;
			foreach (UltraGridCell cell in cells)
			{
				// Keys are compared with their capitalised grid names, such as "Action", so this
				// test excludes them.
				if (vlists != null && cell.Column.Key != "Action" && cell.Column.Key != "Confidence") // action property is editable
				{

					// For example, column key "ID" matches property "ID_VL". Style and activation
					// are set on the column, so they affect every row, while the ValueList is set
					// only on this cell.
					foreach (PropertyInfo prop in VLproperties)
					{
						//if column key = variablenname_vl, e.g. ID_VL search property with same name and set column to drop down list and set the property as value list to have this functionality
						if (cell.Column.Key + "_VL" == prop.Name)
						{
							cell.Column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownValidate;
							cell.Column.CellActivation = Activation.AllowEdit;
							cell.ValueList = (ValueList)prop.GetValue(vlists);
							break;
						}
					}
				}
				else if (DuplicateLocation.GetVLNames().Any(vlname=> vlname == cell.Column.Key)) //if column is one of the VLEntry columns ("variables name Value lists"), use the ValueList Entries for corret formating, 
				{
					// This branch is reached when vlists is null, or for Action and Confidence
					// columns. Columns named in GetVLNames get a one-item list showing the entry's
					// value and are made read-only.
					VLEntry vlein = (VLEntry)cell.Value;
					if (vlein == null || vlein.value == null)
						continue;
					// An empty FileName is replaced by "-" inside the VLEntry held by the cell
					// itself.
					if (cell.Column.Key == "FileName" && (string)vlein.value == string.Empty)
					{
						vlein.value = "-";
					}
					var vl = new ValueList();
					vl.ValueListItems.Add(vlein, vlein.value.ToString());
					cell.ValueList = vl;
					cell.Column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownValidate;
					cell.Column.CellActivation = Activation.Disabled;
					FormatCell(cell, vlein.value.ToString());
				}
				else
				{
					FormatCell(cell, cell.Text);
				}
				// The row's Type and IsInDatabase are recorded here; Convert.ToBoolean treats a
				// null value as false.
				if (cell.Column.Key == "Type" && cell.Text == "File")
				{
					isFile = true;
				}
				if (cell.Column.Key == "IsInDatabase")
				{
					isRow = Convert.ToBoolean(cell.Value);
				}
			}
			// For file rows, the Action cell gets ActionListMinimum when IsInDatabase is true and
			// ActionListImport when it is false.
			if (isFile)
			{
				foreach (UltraGridCell cell in cells)
				{
					if (cell.Column.Key == "Action")
					{
						if (isRow)
						{
							cell.ValueList = _currentCompleteUpdate.ActionListMinimum;
						}
						else
						{
							cell.ValueList = _currentCompleteUpdate.ActionListImport;
						}
					}
				}
			}
		}




		#endregion DatabaseMaintenance
	}
}
