/*
 * Scans database locations and climate data files for defects, turns each defect into a rated
 * finding, filters findings by the current strictness mode and writes chosen repairs back to the
 * database and file headers. CheckAllForBadData walks database entries first and files second, and
 * every finding it builds passes through AddToFindings. AddToFindings derives in-database and file
 * flags, confidence and action from the change candidates, and drops repeated action-1 findings
 * for the same file. FormatAndReturnFindings later clamps confidence and applies the mode
 * thresholds, and UpdateFinding carries out one finding. Progress flows from RaiseProgress through
 * the static Progress and LastProgress fields to the per-phase circular bars, the overall bar and
 * the taskbar, with UI updates marshalled through Invoke.
 */
using CircularProgressBar;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Models.DatabaseRepair;
using GeoTimeZone;
using Microsoft.WindowsAPICodePack.Taskbar;
using BrideDex.MinuteSplitter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Models
{
	public partial class DatabaseReport
	{
		#region Methods for adding finding

        /// <summary>
        /// Every finding passes through here. It returns without adding anything when Findings has
        /// not been created, so the list must exist before any scan runs.
        /// </summary>
        private void AddToFindings(FindingEntry finding)
		{
			if (Findings == null)
			{
				AddLog("Cannot add finding. Findings are not initialized.", "AddToFindings", "Warning");
				return;
			}
			this.CheckDbStatus(finding);
			// A finding whose location points to an existing file with a .wbv extension gets
			// HasWbvFile set. It also gets a FileInfo for that file, unless WbvInfo was already
			// filled.
			bool flag = !string.IsNullOrEmpty(finding.Location?.FileName);
			if (flag)
			{
				bool flag2 = File.Exists(finding.Location?.FileName);
				if (flag2)
				{
					bool flag3 = Path.GetExtension(finding.Location?.FileName).ToLower().Contains(".wbv");
					if (flag3)
					{
						finding.HasWbvFile = true;
						bool flag4 = finding.WbvInfo == null;
						if (flag4)
						{
							finding.WbvInfo = new FileInfo(finding.Location?.FileName);
						}
					}
				}
			}
			bool flag5 = finding.ChangeCandidates?.Count<DuplicateLocation>() > 0;
			if (flag5)
			{
				foreach (DuplicateLocation cc in finding.ChangeCandidates)
				{
					string text = string.Empty;
					Guid value = Guid.Empty;
					// With value lists present, a candidate's file name and ID may have been
					// reassigned through the dropdown lists. When cc.Index differs from the index
					// stored with its own value, the list item whose index equals cc.Index
					// supplies the value instead. If several items match, the last one wins.
					bool flag6 = finding.ValueLists != null;
					if (flag6)
					{
						text = (string)cc.FileName.value;
						value = (Guid)cc.ID.value;
						bool flag7 = cc.Index != cc.FileName.index;
						if (flag7)
						{
							foreach (Infragistics.Win.ValueListItem valueListItem in finding.ValueLists.FileName_VL.ValueListItems)
							{
								VLEntry vlentry = (VLEntry)valueListItem.DataValue;
								bool flag8 = vlentry.index == cc.Index;
								if (flag8)
								{
									text = vlentry.value.ToString();
								}
							}
						}
						bool flag9 = cc.ID.index != cc.Index;
						if (flag9)
						{
							foreach (Infragistics.Win.ValueListItem valueListItem2 in finding.ValueLists.ID_VL.ValueListItems)
							{
								VLEntry vlentry2 = (VLEntry)valueListItem2.DataValue;
								bool flag10 = vlentry2.index == cc.Index;
								if (flag10)
								{
									value = (Guid)vlentry2.value;
								}
							}
						}
					}
					else
					{
						text = (string)cc.FileName.value;
						value = (Guid)cc.ID.value;
					}
					// A candidate counts as having a file when its path exists. It counts as in
					// the database when IsThisFileInDatabase reports the path in its first tuple
					// item.
					bool flag11 = !string.IsNullOrEmpty(text);
					if (flag11)
					{
						bool flag12 = File.Exists(text);
						if (flag12)
						{
							cc.HasWbvFile = true;
						}
						cc.IsInDatabase = this.IsThisFileInDatabase(text).Item1;
					}
					// A non-empty ID also marks the candidate as in the database, even if its path
					// was not found there.
					bool flag13 = !cc.IsInDatabase && value != Guid.Empty;
					if (flag13)
					{
						cc.IsInDatabase = true;
					}
				}
				// Confidence is only taken from the candidates when every non-zero candidate
				// action is the same. For example, actions 0, 2, 2 give the confidence of the
				// first candidate with action above zero, while mixed actions 1 and 2 set the
				// marker 99 instead.
				bool flag14 = finding.ValueLists != null;
				if (flag14)
				{
					IEnumerable<DuplicateLocation> source = from cc in finding.ChangeCandidates
					where cc.Action != 0
					select cc;
					bool flag15 = source != null && source.Count<DuplicateLocation>() > 0;
					if (flag15)
					{
						bool flag16 = source.Select((DuplicateLocation cc) => cc.Action).Max() == source.Select((DuplicateLocation cc) => cc.Action).Min();
						if (flag16)
						{
							FindingEntry findingEntry = finding;
							findingEntry.Confidence = (from cc in finding.ChangeCandidates
							where cc.Action > 0
							select cc.Confidence).FirstOrDefault<int>();
						}
						else
						{
							finding.Confidence = 99;
						}
					}
				}
				// Phases 1 and 2 repeat the same rule whether or not value lists exist, and also
				// copy the shared candidate action onto the finding itself.
				bool flag17 = this.Phase == 1 || this.Phase == 2;
				if (flag17)
				{
					IEnumerable<DuplicateLocation> source2 = from cc in finding.ChangeCandidates
					where cc.Action != 0
					select cc;
					bool flag18 = source2 != null && source2.Count<DuplicateLocation>() > 0;
					if (flag18)
					{
						bool flag19 = source2.Select((DuplicateLocation cc) => cc.Action).Max() == source2.Select((DuplicateLocation cc) => cc.Action).Min();
						if (flag19)
						{
							FindingEntry findingEntry2 = finding;
							findingEntry2.Confidence = (from cc in finding.ChangeCandidates
							where cc.Action > 0
							select cc.Confidence).FirstOrDefault<int>();
							finding.SetAction((from cc in finding.ChangeCandidates
							where cc.Action > 0
							select cc.Action).FirstOrDefault<int>());
						}
						else
						{
							finding.Confidence = 99;
						}
					}
				}
				// The finding is in the database, or has a file, as soon as any one candidate is
				// or has.
				finding.IsInDatabase = (from d in finding.ChangeCandidates
				where d.IsInDatabase
				select d).Any<DuplicateLocation>();
				finding.HasWbvFile = (from d in finding.ChangeCandidates
				where d.HasWbvFile
				select d).Any<DuplicateLocation>();
				// A finding without a current database ID borrows the ID of the first candidate
				// that has a non-empty ID and action 2.
				bool flag20 = finding.CurrentDbID == "-" || string.IsNullOrEmpty(finding.CurrentDbID);
				if (flag20)
				{
					IEnumerable<DuplicateLocation> source3 = from cc in finding.ChangeCandidates
					where (Guid)cc.ID.value != Guid.Empty && cc.Action == 2
					select cc;
					bool flag21 = source3 != null && source3.Count<DuplicateLocation>() > 0;
					if (flag21)
					{
						finding.CurrentDbID = source3.FirstOrDefault<DuplicateLocation>().ID.value.ToString();
					}
				}
				// When no candidate asks for any action, the finding itself is set to action 0,
				// overriding whatever the rules above chose.
				bool flag22 = finding.ChangeCandidates.All((DuplicateLocation c) => c.Action == 0);
				if (flag22)
				{
					finding.SetAction(0);
				}
			}
			// Findings with action 1 are deduplicated by file path, compared case-insensitively.
			// One is skipped when another action-1 finding, or an action-1 candidate of any
			// finding, already names the same file.
			bool flag23 = finding.Action == 1;
			if (flag23)
			{
				bool flag24 = finding.Location != null;
				if (flag24)
				{
					bool flag25 = string.IsNullOrEmpty(finding.Location.FileName) || !this.Findings.Any((FindingEntry f) => f.Action == 1 && f.Location?.FileName?.ToLower() == finding.Location.FileName.ToLower());
					if (flag25)
					{
						bool flag26 = string.IsNullOrEmpty(finding.Location.FileName) || !this.Findings.Any((FindingEntry f) => f.ChangeCandidates.Any((DuplicateLocation c) => c.Action == 1 && c.FileName.value.ToString().ToLower() == finding.Location.FileName.ToLower()));
						if (flag26)
						{
							this.Findings.Add(finding);
						}
					}
					return;
				}
				// An action-1 finding without a location is kept only when it carries WbvInfo;
				// otherwise it is dropped. Findings with any other action are added
				// unconditionally.
				bool flag27 = finding.WbvInfo != null;
				if (flag27)
				{
					this.Findings.Add(finding);
					return;
				}
			}
			else
			{
				this.Findings.Add(finding);
			}
		}
		#endregion
		#region Helpers UI
		/// <summary>
		/// Updates the current phase bar and recomputes the overall bar. It must run on the UI
		/// thread, which SetProgress ensures through Invoke.
		/// </summary>
		private void RaiseProgressOnUi(int value)
		{
			// Values outside 1 to 100 leave the phase bar untouched but still refresh the overall
			// figure.
			bool flag = value > 0 && value <= 100;
			if (flag)
			{
				this.ProgressBar[this.Phase].Value = value;
				this.ProgressBar[this.Phase].Text = string.Format("{0}%", value);
			}
			// num counts the phases whose mode index is not 5; those phases are left out of the
			// divisor. Example: bars at 100, 100, 50 and 0 with one phase at index 5 give 250 / 3
			// = 83.
			int num = 4;
			bool flag2 = DatabaseReport.ModePhase1.Index == 5;
			if (flag2)
			{
				num--;
			}
			bool flag3 = DatabaseReport.ModePhase2.Index == 5;
			if (flag3)
			{
				num--;
			}
			bool flag4 = DatabaseReport.ModePhase3.Index == 5;
			if (flag4)
			{
				num--;
			}
			bool flag5 = DatabaseReport.ModePhase4.Index == 5;
			if (flag5)
			{
				num--;
			}
			int num2 = 0;
			// If all four modes have index 5, num is 0 and the division throws. The estimate then
			// falls back to 25 percent per earlier phase plus a quarter of the current progress,
			// for example Phase 2 at Progress 40 gives 50 + 10 = 60.
			try
			{
				num2 = (this.ProgressBar[0].Value + this.ProgressBar[1].Value + this.ProgressBar[2].Value + this.ProgressBar[3].Value) / num;
			}
			catch (Exception)
			{
				num2 = this.Phase * 25 + (int)((double)DatabaseReport.Progress * 0.25);
			}
			// MainProgress only ever rises, so a lower recomputed value never moves the overall
			// bar backwards.
			bool flag6 = num2 > this.MainProgress;
			if (flag6)
			{
				this.MainProgress = num2;
			}
			// The last bar in the array is the overall bar. It follows MainProgress while that
			// value is ahead of it and below 100, and it is also written when MainProgress is 0 so
			// a fresh run resets it.
			bool flag7 = (this.MainProgress > this.ProgressBar[this.ProgressBar.Length - 1].Value && this.MainProgress < 100) || this.MainProgress == 0;
			if (flag7)
			{
				this.ProgressBar[this.ProgressBar.Length - 1].Value = this.MainProgress;
				this.ProgressBar[this.ProgressBar.Length - 1].Text = string.Format("{0}%", this.MainProgress);
			}
			this.SetTaskbarProgress(this.MainProgress, 100);
		}

		/// <summary>
		/// Colours the current phase bar: 0 selects SearchColor, 1 ProcessColor and 2
		/// FinishedColor, and any other mode changes nothing.
		/// </summary>
		private void SwitchColor(int mode)
		{
			switch (mode)
			{
				case 0:
					this.ProgressBar[this.Phase].ProgressColor = DatabaseReport.SearchColor;
					return;
				case 1:
					this.ProgressBar[this.Phase].ProgressColor = DatabaseReport.ProcessColor;
					return;
				case 2:
					this.ProgressBar[this.Phase].ProgressColor = DatabaseReport.FinishedColor;
					return;
				default:
					return;
			}
		}

		/// <summary>
		/// Mirrors progress on the Windows taskbar button and does nothing where the taskbar API is
		/// not supported. The TaskbarManager instance is fetched once and cached in taskbarProcess.
		/// </summary>
		public void SetTaskbarProgress(int value, int max)
		{
			bool isPlatformSupported = TaskbarManager.IsPlatformSupported;
			if (isPlatformSupported)
			{
				bool flag = this.taskbarProcess == null;
				if (flag)
				{
					this.taskbarProcess = TaskbarManager.Instance;
				}
				bool flag2 = value == 0;
				if (flag2)
				{
					// When a window handle is known, progress goes to that window's taskbar
					// button; otherwise the call without a handle targets the application's main
					// window.
					bool flag3 = this.taskbarWindowHandle != IntPtr.Zero;
					if (flag3)
					{
						this.taskbarProcess.SetProgressValue(0, max, this.taskbarWindowHandle);
					}
					else
					{
						this.taskbarProcess.SetProgressValue(0, max);
					}
				}
				else
				{
					bool flag4 = this.taskbarWindowHandle != IntPtr.Zero;
					if (flag4)
					{
						this.taskbarProcess.SetProgressValue(value, max, this.taskbarWindowHandle);
					}
					else
					{
						// Only the handle-less path for non-zero values sets the Normal state
						// before setting the value.
						this.taskbarProcess.SetProgressState(TaskbarProgressBarState.Normal);
						this.taskbarProcess.SetProgressValue(value, max);
					}
				}
			}
		}
        #endregion
        #region Progress helpers

        // Helpers
        private void SetProgress(CircularProgressBar.CircularProgressBar progress, int value, string msg)
        {
            // Marshals the update onto the thread that owns the bar through Invoke with
            // RaiseProgressDelegate. A null bar is ignored, and any exception from the call is
            // swallowed so progress reporting cannot abort a scan.
            bool flag = progress == null;
            if (!flag)
            {
                try
                {
                    progress.Invoke(this.RaiseProgressDelegate, new object[]
                    {
                    value
                    });
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Maps item idx of entities onto a percentage window that starts at startingpercentage and
        /// spans maxpercentage. It uses integer arithmetic with the multiplication first: start 0,
        /// span 50, 200 entities and idx 100 give 0 + 5000 / 200 = 25. entities must be above zero,
        /// and Progress and LastProgress are static, so all instances share them.
        /// </summary>
        private void RaiseProgress(int idx, int maxpercentage, int startingpercentage, int entities, string msg = "")
        {
            DatabaseReport.Progress = startingpercentage + idx * maxpercentage / entities;
            // The UI is only touched when the computed percentage changes, which avoids one Invoke
            // per item when many items map to the same value.
            bool flag = DatabaseReport.Progress != DatabaseReport.LastProgress;
            if (flag)
            {
                this.SetProgress(this.ProgressBar[this.Phase], DatabaseReport.Progress, msg);
                DatabaseReport.LastProgress = DatabaseReport.Progress;
            }
        }

        /// <summary>
        /// Closes the current phase. It optionally switches the bar to the finished colour through
        /// SwitchColorOfCircularProgress, then forces the bar to 100 and records 100 as both
        /// current and last progress.
        /// </summary>
        private void ProgressFinished(bool changeColorToFinished = true)
        {
            bool flag = changeColorToFinished;
            if (flag)
            {
                try
                {
                    this.ProgressBar[this.Phase].Invoke(this.SwitchColorOfCircularProgress , new object[]
                    {
                    2
                    });
                }
                catch (Exception)
                {
                }
            }
            this.SetProgress(this.ProgressBar[this.Phase], 100, "");
            DatabaseReport.LastProgress = 100;
            DatabaseReport.Progress = 100;
        }

        private void CheckAllForBadData(int maxpercentage, int startpercentage)
		{
			// Both passes share one counter i, so the progress window spans database entries and
			// files together.
			int i = 0;
            int maxcounter = AllWbvFilesAsLocation.Count();
            maxcounter += AllLocationsInCurrentDb.Count();

            // The possible-corruption lists are recreated empty on each call.
            PossibleCorruptDbEntries = new List<(Location, string)>();
			PossibleCorruptFiles = new List<(Location, string)>();
			foreach (Location loc in AllLocationsInCurrentDb)
			{
                bool flag = DatabaseReport.IsCancelled;
                if (flag)
                {
                    return;
                }
                RaiseProgress(i, maxpercentage, startpercentage, maxcounter);
				i++;
                // CheckForValidMetadata returns a validity flag, detail messages and a score. A
                // negative score marks the entry for action 1; the possibly negative confidence is
                // made positive later in FormatAndReturnFindings.
                var metadata= this.CheckForValidMetadata(loc);
				bool Item = metadata.Item1;
                List<string> Item2 = metadata.Item2;
				int Item3 = metadata.Item3;
                if (!Item)
				{
					FindingEntry findingEntry = new FindingEntry();
					findingEntry.Location = loc;
					findingEntry.DetailLog.AddRange(Item2);
					findingEntry.ShortDescription = "Reduced data quality";
					findingEntry.Confidence = Item3;
					findingEntry.IsInDatabase = true;
					bool flag2 = findingEntry.Confidence < 0;
					if (flag2)
					{
						findingEntry.SetAction(1);
					}
					this.AddToFindings(findingEntry);
				}
			}
            foreach (Location loc2 in AllWbvFilesAsLocation)
			{
                bool flag = DatabaseReport.IsCancelled;
                if (flag)
                {
                    return;
                }
                RaiseProgress(i, maxpercentage, startpercentage, maxcounter);
                i++;
                try
				{
					// Builds the site description from the file's coordinates, time zone and
					// altitude, so MinuteSplitter can test whether the file's hourly GHI series is
					// in sync with that site.
					var varcondition=new LocationInfo
					{
						Latitude = loc2.Lat,
						Longitude = loc2.Lon,
						Timezone = loc2.TZone,
						Height = loc2.Alt
					};
                    MinuteSplitter minuteSplitter = new MinuteSplitter();
					minuteSplitter.SetLocationInfo(varcondition);
					List<double> list = (from ts in WbvFileReader.GetFileContent(loc2.FileName).Content.TimeSteps
					select ts.G).ToList<double>();
					minuteSplitter.SetInputData(list);
                    bool flag2 = !minuteSplitter.CheckForSync();
					if (flag2)
					{
						FindingEntry findingEntry2 = new FindingEntry();
						findingEntry2.Location = loc2;
						findingEntry2.DetailLog.Add("Hourly GHI timeseries data broken. This location cannot be used for minutewise simulation.");
						findingEntry2.ShortDescription = "Low quality climate data";
						// Sources containing "meteonorm" get confidence 9 and others get 2. The
						// loop then continues, so a file failing this check is never
						// metadata-checked.
						bool flag3 = loc2.DSource.ToLower().Contains("meteonorm");
						if (flag3)
						{
							findingEntry2.Confidence = 9;
						}
						else
						{
							findingEntry2.Confidence = 2;
							findingEntry2.DetailLog.Add("Reduced confidence because source is not meteonorm");
						}
                        findingEntry2.UnlockPrivileges = true;
						findingEntry2.SetAction(1);
						this.AddToFindings(findingEntry2);
						continue;
					}
				}
				catch (Exception ex)
				{
					// Any exception while reading or checking the series also becomes a finding.
					// Non-meteonorm sources start at 2 and add the absolute metadata score when
					// metadata is invalid with a negative score, for example score -3 gives
					// confidence 5. Meteonorm sources get 4.
					FindingEntry findingEntry3 = new FindingEntry();
					findingEntry3.Location = loc2;
					findingEntry3.DetailLog.Add("Hourly GHI timeseries seems to be broken. This location might not be used for minutewise simulation. " + ex.Message);
					findingEntry3.ShortDescription = "Possibly low quality climate data";
					bool flag4 = !loc2.DSource.ToLower().Contains("meteonorm");
					if (flag4)
					{
						findingEntry3.Confidence = 2;
						var metad=this.CheckForValidMetadata(loc2);
						bool flag5 = !metad.Item1 && metad.Item3 < 0;
						if (flag5)
						{
							findingEntry3.ShortDescription = "Reduced data quality";
							findingEntry3.DetailLog.AddRange(metad.Item2);
							findingEntry3.Confidence += Math.Abs(metad.Item3);
						}
					}
					else
					{
						findingEntry3.Confidence = 4;
					}
					findingEntry3.SetAction(1);
					this.AddToFindings(findingEntry3);
					continue;
				}
                var metadata2 = this.CheckForValidMetadata(loc2);
				bool Item4 = metadata2.Item1;
                List<string> Item5 = metadata2.Item2;
				int Item6 = metadata2.Item3;
                if (!Item4)
				{
					FindingEntry findingEntry4 = new FindingEntry();
					findingEntry4.Location = loc2;
					findingEntry4.DetailLog.AddRange(Item5);
					findingEntry4.ShortDescription = "Reduced data quality";
					// Unlike database entries, file findings store the absolute score right away.
					findingEntry4.Confidence = Math.Abs(Item6);
					bool flag6 = Item6 < 0;
					if (flag6)
					{
						findingEntry4.SetAction(1);
					}
					this.AddToFindings(findingEntry4);
				}
				else
				{
					bool flag7 = string.IsNullOrEmpty(loc2.FileName);
                    if (!flag7)
					{
						string extension = Path.GetExtension(loc2.FileName);
						// Path.GetExtension includes the dot, so ".wbv" has length 4. Only non-wbv
						// extensions longer than that are flagged, so ".wbvx" is reported while
						// ".txt" is not.
						bool flag8 = extension.ToLower() != ".wbv" && extension.Length > 4;
						if (flag8)
						{
							FindingEntry findingEntry5 = new FindingEntry();
							findingEntry5.Location = loc2;
							findingEntry5.DetailLog.Add("Extension is broken. Should be 'wbv'");
							findingEntry5.DetailLog.Add("Path : " + loc2.FileName);
							findingEntry5.ShortDescription = "Bad Extension";
							findingEntry5.Confidence = 4;
							findingEntry5.SetAction(1);
							this.AddToFindings(findingEntry5);
						}
						else
						{
							// Paths longer than 255 characters are reported instead, but only when
							// the extension passed.
							bool flag9 = loc2.FileName.Length > 255;
							if (flag9)
							{
								FindingEntry findingEntry6 = new FindingEntry();
								findingEntry6.Location = loc2;
								findingEntry6.DetailLog.Add(string.Format("The filename and path should not exceed 255 characters. Currently has {0} characters.", loc2.FileName.Length));
								findingEntry6.DetailLog.Add("Path : " + loc2.FileName);
								findingEntry6.ShortDescription = "Bad Filename";
								findingEntry6.Confidence = 4;
								findingEntry6.SetAction(1);
								this.AddToFindings(findingEntry6);
							}
						}
					}
				}
			}
			// Collects database entries whose file path is set but no longer exists on disk.
			this.DbDataWithMissingFile = (from c in this.AllLocationsInCurrentDb
			where !string.IsNullOrEmpty(c.FileName) && !File.Exists(c.FileName)
			select c).ToList<Location>();
		}

		/// <summary>
		/// Builds a fresh action value list in which each action's data value is its position in
		/// the array, so the strings must be in action-number order. Returns false after logging if
		/// building fails.
		/// </summary>
		private bool SetPossibleListActions(string[] actions)
		{
			bool result;
			try
			{
				this.ActionListPhase = new Infragistics.Win.ValueList();
				int num = 0;
				foreach (string value in actions)
				{
					this.ActionListPhase.ValueListItems.Add(num, value);
					num++;
				}
				result = true;
			}
			catch (Exception ex)
			{
				this.AddLog("Problems while settings actionlist : " + ex.Message, "SetPossibleListActions", "Error");
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Mode index 0 resets to action 0 every finding and every candidate with confidence below
		/// 5, and mode index 1 uses the threshold 3. Other modes leave actions as they are. The
		/// marker 99 exempts the finding, but candidates get no such exemption. Example: confidence
		/// 4 is reset in mode 0 and kept in mode 1.
		/// </summary>
		private void FormatFindingWithPhaseSetting(FindingEntry entry)
		{
			int index = this.CurrentMode.Index;
			if (index == 0)
			{
				bool flag = entry.Confidence < 5 && entry.Confidence != 99;
				if (flag)
				{
					entry.Action = 0;
				}
				foreach (DuplicateLocation duplicateLocation in entry.ChangeCandidates)
				{
					bool flag2 = duplicateLocation.Confidence < 5;
					if (flag2)
					{
						duplicateLocation.Action = 0;
					}
				}
				return;
			}
			if (index != 1)
			{
				return;
			}
			bool flag3 = entry.Confidence < 3 && entry.Confidence != 99;
			if (flag3)
			{
				entry.Action = 0;
			}
			foreach (DuplicateLocation duplicateLocation2 in entry.ChangeCandidates)
			{
				bool flag4 = duplicateLocation2.Confidence < 3;
				if (flag4)
				{
					duplicateLocation2.Action = 0;
				}
			}
		}

		/// <summary>
		/// Normalises every finding in place and returns the same Findings list. A failure on one
		/// finding is logged, and the rest are still processed.
		/// </summary>
		private List<FindingEntry> FormatAndReturnFindings()
		{
			foreach (FindingEntry findingEntry in this.Findings)
			{
				try 
				{
					// Confidence is folded into 0 to 10, so -3 becomes 3 and 14 becomes 10, while
					// 99 is kept as the mixed-actions marker.
					bool flag = findingEntry.Confidence < 0;
					if (flag)
					{
						findingEntry.Confidence = Math.Abs(findingEntry.Confidence);
					}
					bool flag2 = findingEntry.Confidence > 10 && findingEntry.Confidence != 99;
					if (flag2)
					{
						findingEntry.Confidence = 10;
					}
					// A location with an empty ID, or without a file name, shows "-" as its
					// database ID.
					Guid? id = findingEntry.Location?.ID;
					Guid empty = Guid.Empty;
					bool flag3 = id != null && id.GetValueOrDefault() == empty;
					if (flag3)
					{
						findingEntry.CurrentDbID = "-";
					}
					bool flag4 = string.IsNullOrEmpty(findingEntry.Location?.FileName);
					if (flag4)
					{
						findingEntry.CurrentDbID = "-";
					}
					// Thresholds run last, so they see the clamped confidence.
					this.FormatFindingWithPhaseSetting(findingEntry);
				}
				catch (Exception ex) 
				{
					AddLog($"Could not format finding {findingEntry.Location?.Name} {findingEntry.Location?.ID} : {ex.Message}", "FormatAndReturnFindings", "Warning");
                }
            }
			return this.Findings;
		}

		/// <summary>
		/// Returns false only when a candidate-based update finds no candidate with action 2.
		/// Database failures and exceptions are logged, counted in PhaseErrors for the current
		/// phase, and still return true.
		/// </summary>
		private bool UpdateFinding(FindingEntry finding, bool AlsoUpdateWbv = false)
		{
			try
			{
				// Action 2 writes the finding's own location. An empty ID is replaced by parsing
				// CurrentDbID as a Guid, which throws for "-" and lands in the catch.
				bool flag = finding.Action == 2;
				if (flag)
				{
					bool flag2 = finding.Location.ID == Guid.Empty;
					if (flag2)
					{
						finding.Location.ID = new Guid(finding.CurrentDbID);
					}

					LocationUpdateQuery.Location=finding.Location;
					int result = LocationUpdateQuery.Execute();

					// When an action-2 candidate exists, its detail log replaces the finding's own
					// log.
					DuplicateLocation duplicateLocation = (from cc in finding.ChangeCandidates
					where cc.Action == 2
					select cc).FirstOrDefault<DuplicateLocation>();
					bool flag3 = duplicateLocation != null;
					if (flag3)
					{
						finding.DetailLog = duplicateLocation.DetailLog;
					}
					// A positive row count from Execute counts as success and increments both
					// UpdatedDbEntries and this phase's change counter.
					bool flag4 = result > 0;
					if (flag4)
					{
                        this.AddLogAction($"Updated {finding.Location.Name} {finding.Location.ID}", finding, "UpdateFinding", "Action");
                        Information.UpdatedDbEntries++;
						this.Information.PhaseChanges[this.Phase] += 1;
					}
					else
					{
						this.AddLog($"Tried to update {finding.Location.Name} {finding.Location.ID}. Something went wrong", "UpdateFinding", "Error");
						this.Information.PhaseErrors[this.Phase] += 1;
					}
					// The file header is only rewritten when requested, for an existing file whose
					// source contains "dwd" or "meteonorm", and only when its time zone differs
					// from the location's.
					bool flag5 = AlsoUpdateWbv && !string.IsNullOrEmpty(finding.Location.FileName) && File.Exists(finding.Location.FileName) && (finding.Location.DSource.ToLower().Contains("dwd") || finding.Location.DSource.ToLower().Contains("meteonorm"));
					if (flag5)
					{
						WbvFile wbvFile = WbvFileReader.GetFileContent(finding.Location.FileName);
						bool flag6 = wbvFile.Header.TZone != -finding.Location.TZone;
						if (flag6)
						{
							wbvFile.Header.TZone = -finding.Location.TZone;
							new WBVFileWriter().Write(finding.Location.FileName, wbvFile.Header);
							this.AddLogAction("Updated timezone in WBV " + finding.Location.Name + " " + finding.Location.FileName, finding, "UpdateFinding", "Action");
                        }
					}
				}
				else
				{
					// For other actions, the first action-2 candidate is converted to a location.
					// The database is only written when CopyToLocation reports success, and a
					// missing ID is again taken from CurrentDbID.
					bool flag7 = finding.ChangeCandidates?.Count > 0;
					if (flag7)
					{
						DuplicateLocation duplicateLocation2 = (from f in finding.ChangeCandidates
						where f.Action == 2
						select f).FirstOrDefault<DuplicateLocation>();
						bool flag8 = duplicateLocation2 == null;
						if (flag8)
						{
							this.AddLog("Tried to update " + finding.Location.Name + " but could not fetch update-data.", "UpdateFinding", "Error");
							return false;
						}
						finding.DetailLog.AddRange(duplicateLocation2.DetailLog);
						(Location item, bool flag9) = duplicateLocation2.CopyToLocation();
						bool flag10 = flag9;
						if (flag10)
						{
							bool flag11 = item.ID == Guid.Empty;
							if (flag11)
							{
								item.ID = new Guid(finding.CurrentDbID);
							}

							LocationUpdateQuery.Location = item;
							int result2 = LocationUpdateQuery.Execute();
							if (result2 > 0)
							{
                                this.AddLogAction($"Updated {item.Name} {item.ID}", finding, "UpdateFinding", "Action");
                                Information.UpdatedDbEntries++;
								this.Information.PhaseChanges[this.Phase] += 1;
							}
							else
							{
								this.AddLog($"Tried to update {item.Name} {item.ID}. Something went wrong", "UpdateFinding", "Error");
								this.Information.PhaseErrors[this.Phase] += 1;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The error label prefers the file name over the location name and falls back to
				// "unknown".
				string text = "unknown";
				bool flag12 = !string.IsNullOrEmpty(finding.Location?.Name);
				if (flag12)
				{
					text = finding.Location.Name;
				}
				bool flag13 = !string.IsNullOrEmpty(finding.Location?.FileName);
				if (flag13)
				{
					text = finding.Location.FileName;
				}
				this.AddLog("Could not update " + text + " : " + ex.Message, "UpdateFinding", "Error");
				this.Information.PhaseErrors[this.Phase] += 1;
			}
			return true;
		}
		#endregion
	}
}
