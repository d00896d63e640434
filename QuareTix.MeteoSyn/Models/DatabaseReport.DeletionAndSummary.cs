/*
 * Decides whether a wbv file on disk may be removed, removes it, groups matching wbv files into
 * duplicate findings, and writes the end-of-run report. A caller checks DoubleCheckDeletion before
 * calling DeleteFindingFile. That check may show a Yes/No dialog and sets the flags
 * ForceReselectionOfNewLocation, NotDeletedCauseSelectedOrInProject and PathToNotDeletedFile.
 * CheckFilesForDuplicates builds FindingEntry objects with ChangeCandidates and hands them to
 * AddToFindings. DeleteFindingFile raises the shared Information counters. CreateDbSummary reads
 * those counters, reloads AllLocationsInCurrentDb, builds the charts and summary lines, and then
 * calls LogReport to write them to a CSV file.
 */
namespace QuareTix.MeteoSyn.Models
{
	using QuareTix.MeteoSyn.Api;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Windows.Forms;

	public partial class DatabaseReport
	{
		#region Private Methods

		/// <summary>
		/// Does double checking if the selected wbv may be deleted
		/// </summary>
		/// <param name="path">The filename</param>
		/// <param name="finding">The finding.</param>
		/// <returns>Indicates whether the action on the wbv file may be done . True = yes</returns>
		private bool DoubleCheckDeletion(string path, FindingEntry finding)
		{
			// An empty path falls back to the finding's own location file name; if that is empty
			// too, deletion is refused straight away.
			if (string.IsNullOrEmpty(path))
			{
				path = finding.Location.FileName;
				if (string.IsNullOrEmpty(path))
				{
					AddLog($"Did not delete {finding.Location.ID} from disk because there was no file-path.", nameof(DoubleCheckDeletion), "Warning");
					return false;
				}
			}

			// Starts as allowed, and each later check can only clear it, so every check still runs
			// and logs its own reason.
			var maymodify = true;
			var selectedFile = string.Empty;
			// The selected and startup file names are lower-cased for a case-insensitive match;
			// they stay empty when missing or when reading them throws.
			if (CurrentlySelectedLocation != null)
			{
				try
				{
					if (CurrentlySelectedLocation.FileName != null)
						selectedFile = CurrentlySelectedLocation.FileName.ToLower();
				}
				catch (Exception) { }
			}
			var startupFile = string.Empty;
			if (StartupLocation != null)
			{
				try
				{
					if (StartupLocation.FileName != null)
						startupFile = StartupLocation.FileName.ToLower();
				}
				catch (Exception) { }
			}

			// A path matching the selected or startup file needs the user's explicit consent.
			if (selectedFile == path.ToLower() || startupFile == path.ToLower())
			{
				// On Yes the method returns true at once, so the multi-entry and user-folder
				// checks below are skipped for this path.
				if (MessageBox.Show(string.Format(InfoPopupContent, finding.ShortDescription), InfoPopupTitle, MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					ForceReselectionOfNewLocation = true;
					return maymodify;
				}
				else
				{
					// On No the refusal is recorded; when both files match, the startup file is
					// the one stored in PathToNotDeletedFile.
					maymodify = false;
					NotDeletedCauseSelectedOrInProject = true;

					if (startupFile == path.ToLower())
					{
						PathToNotDeletedFile = StartupLocation.FileName;
					}
					else
					{
						try
						{
							PathToNotDeletedFile = CurrentlySelectedLocation.FileName;
						}
						catch (Exception) { }
					}

					AddLog($"Did not delete {path} from disk because it is currently selected or used in the current project.", nameof(DoubleCheckDeletion), "Warning");
					return maymodify;
				}
			}
			else
			{
				// The shared-file check runs only when
				// DoNotDeleteFileWhenMultipleEntriesAreRelated is set and Phase is 0 or 3.
				if (DoNotDeleteFileWhenMultipleEntriesAreRelated)
				{
					if (Phase == 0 || Phase == 3)
					{

						// The finding's file name comes from its Location, or else from
						// WbvInfo.FullName. If more than one distinct database ID points at that
						// file, deletion is blocked. For example, entries 7 and 9 sharing the file
						// log "[7] [9]".
						if (finding.Action == 1 && finding.HasWbvFile)
						{
							var findingFileName = string.Empty;
							if (finding.Location != null)
							{
								findingFileName = finding.Location.FileName;
							}
							if (string.IsNullOrEmpty(findingFileName))
							{
								if (finding.WbvInfo != null)
								{
									findingFileName = finding.WbvInfo.FullName;
								}
							}
							findingFileName = findingFileName.ToLower();
							var dupFilesFromDb = AllLocationsInCurrentDb.Where(l => l.FileName.ToLower() == findingFileName).DistinctBy(f => f.ID);
							if (dupFilesFromDb.Count() > 1)
							{
								var allDbIds = string.Empty;
								foreach (var itdup in dupFilesFromDb.Select(e => e.ID))
								{
									allDbIds += $"[{itdup}] ";
								}

								maymodify = false;
								AddLog($"Did not delete {path} from disk because it is currently used in one or more other database entries. ID(s): {allDbIds} .", nameof(DoubleCheckDeletion), "Warning");
							}
						}


						// The same shared-file test runs for each change candidate with Action 1;
						// candidates with an empty file name are skipped.
						var changecandidates = finding.ChangeCandidates.Where(cc => cc.Action == 1);
						if (changecandidates.Count() > 0)
						{
							foreach (var cc in changecandidates)
							{
								var fnl = cc.FileName.value.ToString().ToLower();
								if (string.IsNullOrEmpty(fnl)) { continue; }
								var dupFilesFromDb = AllLocationsInCurrentDb.Where(l => l.FileName.ToLower() == fnl).DistinctBy(f => f.ID);
								if (dupFilesFromDb.Count() > 1)
								{
									var allDbIds = string.Empty;
									foreach (var itdup in dupFilesFromDb.Select(e => e.ID))
									{
										allDbIds += $"[{itdup}]";
									}

									maymodify = false;
									AddLog($"Did not delete {path} from disk because it is currently used in one or more other database entries. ID(s): {allDbIds} .", nameof(DoubleCheckDeletion), "Warning");
								}
							}
						}
					}
				}
				#region New. Added 10.01.2021 to be only delete wbvs if they are userwbvs
				// Unless the finding has UnlockPrivileges, OnlyDeleteFilesInUserFolders limits
				// deletion to paths containing "_user", compared after lower-casing. This applies
				// even when an earlier check already refused.
				if (!finding.UnlockPrivileges && OnlyDeleteFilesInUserFolders)
				{
					if (!path.ToLower().Contains("_user"))
					{
						maymodify = false;
						AddLog($"Did not delete {path} from disk. Reason : Was not in userfolder", nameof(DoubleCheckDeletion), "Warning");
					}
				}
				#endregion
				// Returns true only if no check above cleared the flag.
				return maymodify;
			}
		}

		/// <summary>
		/// Deletes the file.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <param name="finding">The finding.</param>
		private void DeleteFindingFile(string path, FindingEntry finding)
		{
			// When quarantining is on, the quarantine step runs before File.Delete, so an
			// exception there skips the delete and is counted as a phase error. The counters rise
			// only after File.Delete returns, and File.Delete does not throw for a file that does
			// not exist.
			try
			{
				if (QuarantineWbvsBeforeDelete)
				{
					QuarantineFile(path, finding);
				}
				File.Delete(path);
				AddLogAction("Deleted " + path + " from disk.", finding, nameof(DeleteFindingFile), "Action");
				Information.DeletedWbvs++;
				Information.PhaseChanges[Phase]++;
			}
			catch (Exception) { AddLog("Could not delete " + path + " from disk.", nameof(DeleteFindingFile), "Error"); Information.PhaseErrors[Phase]++; }
		}

		/// <summary>
		/// Updates the database version.
		/// </summary>
		/// <param name="actions">The actions.</param>
		private void UpdateDbVersion(int actions)
		{
			// If any of the four phase modes has Index 5, the version is not written at all.
			if (_modePhase1.Index == 5 || _modePhase2.Index == 5 || _modePhase3.Index == 5 || _modePhase4.Index == 5)
				return;

			// Writes CurrentDatabaseVersion together with the action count.
			this.LocationInsertQuery.UpdateDbVersion(CurrentDatabaseVersion, actions);

			// Once the version is written, the first pre-check entry containing "Not yet updated"
			// is removed.
			if (PreCheckLog.Contains($"Not yet updated"))
			{
				var preCheckProblem = PreCheckLog.Where(l => l.Contains("Not yet updated")).FirstOrDefault();
				if (preCheckProblem != null)
				{
					PreCheckLog.Remove(preCheckProblem);
				}
			}
		}

		/// <summary>
		/// Checks the files for duplicates.
		/// </summary>
		/// <param name="maxpercentage">The maxpercentage.</param>
		/// <param name="startpercentage">The startpercentage.</param>
		private void CheckFilesForDuplicates(int maxpercentage, int startpercentage)
		{
			// Progress is counted against AllWbvFiles while the loop walks AllWbvFilesAsLocation.
			// Cancelling returns at once and keeps the findings added so far.
			var c = 0;
			var count = AllWbvFiles.Count();
			foreach (var wbvLoc in AllWbvFilesAsLocation)
			{
				if (IsCancelled) { return; }
				try
				{
					RaiseProgress(c, maxpercentage, startpercentage, count, "");
					c++;
					// A group is made of entries whose names match case-insensitively after
					// ReplaceUmlaute, whose countries match case-insensitively, and whose GStart
					// and GEnd are equal. The group includes wbvLoc itself, so a Count above 1
					// means at least one other match.
					var simRec = AllWbvFilesAsLocation.Where(l => string.Compare(ReplaceUmlaute(l.Name), ReplaceUmlaute(wbvLoc.Name), true) == 0
															   && string.Compare(l.Country, wbvLoc.Country, true) == 0
															   && wbvLoc.GStart == l.GStart && wbvLoc.GEnd == l.GEnd).ToList();
					if (simRec != null)
					{
						if (simRec.Count > 1)
						{
							if (string.IsNullOrEmpty(wbvLoc.FileName))
							{
								AddLog("Found WBV, converted it to location, but still has no filename : " + wbvLoc.Name, nameof(CheckFilesForDuplicates), "Error");
								continue;
							}
							// A location already covered by a finding, either as its Location or
							// as a quick match with a change candidate, is skipped, so each group
							// is reported once.
							if (Findings.Any(f => f.Location == wbvLoc || f.ChangeCandidates.Any(dc => wbvLoc.QuickMatch(dc))))
							{
								continue;
							}


							var changecandidates = new List<DuplicateLocation>();
							var find = new FindingEntry();
							find.Location = wbvLoc;

							// Each group member is copied into a DuplicateLocation; members whose
							// copy fails are logged and left out.
							foreach (var loc in simRec)
							{
								var (dupLoc, succes) = loc.CopyToDup();
								if (!succes)
								{
									AddLog($"Could not create possible DuplicateLocation from Location {wbvLoc} - {loc}", nameof(CheckFilesForDuplicates), "Error");
									continue;
								}
								dupLoc.HasWbvFile = true;
								// The member with the same quick match and file name as wbvLoc
								// becomes the reference, with confidence 4.
								if (find.Location.QuickMatch(dupLoc) && find.Location.FileName == (string)dupLoc.FileName.value)
								{
									dupLoc.DetailLog.Add("Is the reference file.");
									dupLoc.IsReference = true;
									dupLoc.Confidence = 4;
								}
								else
								{
									// A non-reference member that is identical gets Action 1 and
									// confidence 8. One with no stacked difference and the same
									// coordinates gets Action 1 and confidence 4. Any other gets
									// Action 0 and confidence 1, plus 4 for different coordinates
									// and plus 3 when GmDiffPerc is above 5; both differences give
									// 1+4+3 = 8.
									var comp = CheckAndCompareLocations(wbvLoc, loc, true);
									dupLoc.Confidence = comp.differences.Select(m => m.confidence).Sum();
									if (comp.identical)
									{
										dupLoc.DetailLog.Add("Is identical to reference (" + wbvLoc.FileName + ").");
										dupLoc.DetailLog.AddRange(comp.differences.Select(m => m.text).ToList());
										dupLoc.SetAction(1, -99);
										dupLoc.Confidence = 8;
									}
									else if (comp.StackedDiffPerc == 0 && comp.differentCoords == false)
									{
										dupLoc.DetailLog.Add("Has only minor differences.");
										dupLoc.DetailLog.AddRange(comp.differences.Select(m => m.text));
										dupLoc.SetAction(1, -99);
										dupLoc.Confidence = 4;
									}
									else
									{
										dupLoc.SetAction(0, -99);
										dupLoc.DetailLog.AddRange(comp.differences.Select(m => m.text).ToList());
										dupLoc.Confidence = 1;
										if (comp.differentCoords) { dupLoc.Confidence += 4; }
										if (comp.GmDiffPerc > 5) { dupLoc.Confidence += 3; }
									}
								}
								// Candidates whose file is already in the database are flagged and
								// take over the database ID.
								var (dbdup, dupLocInDb) = IsThisFileInDatabase((string)dupLoc.FileName.value);
								if (dbdup)
								{
									dupLoc.IsInDatabase = true;
									dupLoc.ID.value = dupLocInDb.ID;
								}
								
								// With DuplicateIntenseCheck, only candidates with a non-zero
								// Action, plus the reference, are kept; otherwise every candidate
								// is kept.
								if (DuplicateIntenseCheck)
								{
									if (dupLoc.Action != 0 || dupLoc.IsReference)
									{
										changecandidates.Add(dupLoc);
									}
								}
								else
								{
									changecandidates.Add(dupLoc);
								}
							}

							// Action-0 candidates are compared in pairs. When a pair is identical,
							// the one whose name contains "_user" (case-sensitive, i checked
							// first) switches to Action 1 with confidence 8, so later pairs no
							// longer treat it as Action 0. Comparison errors are ignored.
							var canddoDelete = changecandidates.Where(d => d.Action == 0).ToList();
							if (canddoDelete != null && canddoDelete.Count > 1)
							{
								for (var i = 0; i < canddoDelete.Count; i++)
								{
									for (var j = 0; j < canddoDelete.Count; j++)
									{
										if (i == j) { continue; }
										if (canddoDelete[i].Action == 0 && canddoDelete[j].Action == 0)
										{
											try
											{
												var comp = CheckAndCompareLocations(canddoDelete[i].CopyToLocation().Item1, canddoDelete[j].CopyToLocation().Item1, true);
												if (comp.identical)
												{
													if (canddoDelete[i].FileName.value.ToString().Contains("_user"))
													{
														canddoDelete[i].DetailLog.Add($"Is identical to {canddoDelete[j].FileName}.");
														canddoDelete[i].DetailLog.AddRange(comp.differences.Select(m => m.text).ToList());
														canddoDelete[i].SetAction(1, -99);
														canddoDelete[i].Confidence = 8;
													}
													else if (canddoDelete[j].FileName.value.ToString().Contains("_user"))
													{
														canddoDelete[j].DetailLog.Add($"Is identical to {canddoDelete[i].FileName}.");
														canddoDelete[j].DetailLog.AddRange(comp.differences.Select(m => m.text).ToList());
														canddoDelete[j].SetAction(1, -99);
														canddoDelete[j].Confidence = 8;
													}
												}
											}
											catch (Exception) { }
										}
									}
								}
							}

							// When more than one candidate has Action 1, exactly one is switched
							// to Action 0: the first without "_user", or else the reference. For
							// example, keeps A_user and B give B Action 0.
							var keeps = changecandidates.Where(d => d.Action == 1);
							if (keeps != null && keeps.Count() > 1)
							{
								var keepnotuser = keeps.Where(d => !d.FileName.value.ToString().Contains("_user"));
								if (keepnotuser != null && keepnotuser.Count() > 0 && keepnotuser != null)
								{
									keepnotuser.FirstOrDefault().SetAction(0, 3);
								}
								else
								{
									changecandidates.Where(d => d.IsReference).FirstOrDefault().SetAction(0, 3);
								}
							}
							else if (keeps != null && keeps.Count() == 1)
							{
								// With a single Action-1 candidate, the first Action-0 candidate
								// takes over its confidence.
								changecandidates.Where(d => d.Action == 0).FirstOrDefault().Confidence = keeps.FirstOrDefault().Confidence;
							}

							find.HasWbvFile = true;
							// The count leaves out the reference, so three candidates give "2
							// Duplicate(s)".
							find.ShortDescription = $"{changecandidates.Count() - 1} Duplicate(s)";
							find.ChangeCandidates = changecandidates;
							AddToFindings(find);
						}
					}
				}
				catch (Exception) { AddLog("Error while checking for duplicates at loc " + wbvLoc.Name, nameof(CheckFilesForDuplicates), "Error"); }
			}
		}

		/// <summary>
		/// Creates the database summary.
		/// </summary>
		private void CreateDbSummary()
		{
			// perc is shared by all series and stays 0 while AllActions is 0. For example, 5
			// deleted WBVs out of 20 actions gives 25.
			double perc = 0;
			try
			{
				// The header uses the product version of the executing assembly and the current
				// local time.
				var ver = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
				Information.ReportSummary.Add($"-----------Overview of MeteoSyn db update from {DateTime.Now.ToLongDateString()} {DateTime.Now.ToLongTimeString()} v{ver} -----------" + Environment.NewLine);
				try
				{
					Information.ReportSummary.Add(string.Empty);
					if (FactoryResetDone)
					{
						Information.ReportSummary.Add($"Reset database to default before beginning");
					}
					if (BackupCreated)
					{
						Information.ReportSummary.Add($"Created backup : {BackUpTime.ToLongDateString()} {BackUpTime.ToLongTimeString()}");
					}
					Information.ReportSummary.Add($"Mode Phase I : {ReplaceUmlaute(_modePhase1.Name)} ({_modePhase1.Index})");
					Information.ReportSummary.Add($"Mode Phase II : {ReplaceUmlaute(_modePhase2.Name)} ({_modePhase2.Index})");
					Information.ReportSummary.Add($"Mode Phase III : {ReplaceUmlaute(_modePhase3.Name)} ({_modePhase3.Index})");
					Information.ReportSummary.Add($"Mode Phase IV : {ReplaceUmlaute(_modePhase4.Name)} ({_modePhase4.Index})");
					Information.ReportSummary.Add(string.Empty);
				}
				catch (Exception) { }
				Information.ReportSummary.Add($"{Information.UpdatedDbEntries} updated db entries");
				Information.ReportSummary.Add($"{Information.DeletedWbvs} deleted WBVs");
				Information.ReportSummary.Add($"{Information.DeletedDbEntries} deleted db entries");
				Information.ReportSummary.Add($"{Information.ImportedWbvs} imported WBVs");
				Information.ReportSummary.Add($"{ErrorCount("")} errors");
				Information.ReportSummary.Add($"{WarningCount("")} warnings");
			}
			catch (Exception ex) { AddLog($"Could not create summary overview : {ex.Message}", nameof(CreateDbSummary), "Warning"); }

			try
			{
				var chart0 = new ChartData();
				chart0.Title = "Summary actions";
				// The "No actions" chart appears only when there are no actions, no errors and no
				// warnings. Otherwise six series are added, each as a share of AllActions.
				if (Information.AllActions == 0 && ErrorCount("") == 0 && WarningCount("") == 0)
				{
					chart0.Title = "No actions";
					Information.Charts.Add(chart0);
				}
				else
				{
					if (Information.AllActions > 0)
						perc = (Information.DeletedWbvs * 100d) / Information.AllActions;
					chart0.series.Add(new SeriesData() { name = "Deleted WBVs", value = Information.DeletedWbvs, perc = perc });

					if (Information.AllActions > 0)
						perc = (Information.DeletedDbEntries * 100d) / Information.AllActions;
					chart0.series.Add(new SeriesData() { name = "Deleted Db Entries", value = Information.DeletedDbEntries, perc = perc });

					if (Information.AllActions > 0)
						perc = (Information.UpdatedDbEntries * 100d) / Information.AllActions;
					chart0.series.Add(new SeriesData() { name = "Updated Db Entries", value = Information.UpdatedDbEntries, perc = perc });

					if (Information.AllActions > 0)
						perc = (Information.ImportedWbvs * 100d) / Information.AllActions;
					chart0.series.Add(new SeriesData() { name = "Imported WBVs", value = Information.ImportedWbvs, perc = perc });

					if (Information.AllActions > 0)
						perc = (ErrorCount("") * 100d) / Information.AllActions;
					chart0.series.Add(new SeriesData() { name = "Errors", value = ErrorCount(""), perc = perc });

					if (Information.AllActions > 0)
						perc = (WarningCount("") * 100d) / Information.AllActions;
					chart0.series.Add(new SeriesData() { name = "Warnings", value = WarningCount(""), perc = perc });

					Information.Charts.Add(chart0);
				}
			}
			catch (Exception ex) { AddLog($"Could not create action Summary : {ex.Message}", nameof(CreateDbSummary), "Warning"); }


			try
			{
				var chart1 = new ChartData();
				chart1.Title = "Database before update";
				if (Information.DataPerSourceDbBeforeUpdate != null)
				{
					// Groups are sorted by key. Their percentages are divided by the location list
					// as it stands before the reload below, so 50 of 200 gives 25.
					foreach (var item in Information.DataPerSourceDbBeforeUpdate.ToList().OrderBy(e => e.Key))
					{
						perc = (item.Count() * 100d) / AllLocationsInCurrentDb.Count();
						chart1.series.Add(new SeriesData() { name = item.Key?.ToString(), value = item.Count(), perc = perc });
					}
					Information.Charts.Add(chart1);
				}

			}
			catch (Exception ex) { AddLog($"Could not create DB Summary before update : {ex.Message}", nameof(CreateDbSummary), "Warning"); }

			try
			{

				// The locations are reloaded so that the after-update percentages use post-update
				// totals; this also replaces the shared list for later use.
				AllLocationsInCurrentDb = AllLocationsQuery.Execute();
				var chart2 = new ChartData();
				chart2.Title = "Database after update";
				if (Information.DataPerSourceDbAfterUpdate != null)
				{
					try
					{
						foreach (var item in Information.DataPerSourceDbAfterUpdate.ToList().OrderBy(e => e.Key))
						{
							perc = (item.Count() * 100d) / AllLocationsInCurrentDb.Count();
							chart2.series.Add(new SeriesData() { name = item.Key?.ToString(), value = item.Count(), perc = perc });
						}
						Information.Charts.Add(chart2);
					}
					catch (Exception) { }
				}

				// Log lines without "[Info]" are appended under a semicolon-separated header,
				// matching the CSV written by LogReport.
				if (Log.Count > 0)
				{
					Information.ReportSummary.Add(Environment.NewLine + "-----------Logs-----------" + Environment.NewLine);
					Information.ReportSummary.Add($"Timestamp;Type;Phase;Action;Reason;Details");
					Information.ReportSummary.AddRange(Log.Where(l => !l.Contains("[Info]")));
				}
			}
			catch (Exception ex) { AddLog($"Could not create DB Summary after update : {ex.Message}", nameof(CreateDbSummary), "Warning"); }



			// Runs even when earlier sections failed, because each section catches its own errors.
			LogReport();
		}

		/// <summary>
		/// Logs the report.
		/// </summary>
		private void LogReport()
		{
			try
			{
				// The log folder under MeteoDirectory is created on first use.
				var logDir = MeteoDirectory + "\\" + AutoLogsFoldername;
				if (!Directory.Exists(logDir))
				{
					_ = Directory.CreateDirectory(logDir);
				}
				var files = Directory.GetFiles(logDir);
				// When the folder holds at least AutoLogsCount files of any kind, they are sorted
				// newest first and everything from index AutoLogsCount-1 on is deleted. The new
				// report then brings the total back to AutoLogsCount; with a limit of 10 and 12
				// files, three are removed.
				if (files.Length >= AutoLogsCount)
				{
					files = files.OrderByDescending(f => new FileInfo(f).CreationTime).ToArray();
					for (int i = AutoLogsCount - 1; i < files.Length; i++)
					{
						try
						{
							File.Delete(files[i]);
						}
						catch (Exception) { }
					}
				}
				// The timestamped yyyyMMddHHmmss name gives each run its own file. Any failure
				// here is swallowed, so no report is written and no log entry is made.
				dbUpdateLogFileName = Path.Combine(logDir, $"{DateTime.Now.ToString("yyyyMMddHHmmss")} MeteoSyn database report.csv");
				File.WriteAllLines(dbUpdateLogFileName, Information.ReportSummary);
			}
			catch (Exception) { }
		}

		#endregion
	}


}
