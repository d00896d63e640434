/*
 * Compares a chosen location record with each duplicate candidate in a finding and marks the
 * differing values as recommended in the finding's per-property value lists. It then decides
 * whether each candidate is updated, left alone or detached from a file name that another entry
 * takes. ApplyUpdatesToChangeList collects one decision per updated candidate and passes them to
 * DoubleCheckUpdateDecision, which keeps one entry per file name and cancels every update when the
 * database uses that file name elsewhere. Both read finding.ValueLists, which InitiateValueLists
 * creates and AddToValueList fills with items tagged "[-]"; marking turns that tag into
 * "[recommended]". SuggestActionsForChecks reduces a set of checks to one overall action, and
 * DoubleCheckImport scores an imported record by its metadata and source version.
 */
namespace QuareTix.MeteoSyn.Models
{
  using QuareTix.MeteoSyn.Api;
  using QuareTix.MeteoSyn.Api.Models;
  using Infragistics.Win;
  using log4net;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;

  public partial class DatabaseReport
  {
    /// <summary>
    /// Only candidates at action 2 that are in the database and not at index 0 are compared with
    /// objToUpdate, property by property through reflection. For each differing property, the item
    /// in the matching "&lt;Name&gt;_VL" list that equals objToUpdate's value is marked recommended
    /// and becomes the candidate's value. With ignoreChangeTest set, a candidate keeps action 2
    /// even when nothing could be marked.
    /// </summary>
    private void ApplyUpdatesToChangeList(DuplicateLocation objToUpdate, FindingEntry finding, bool ignoreChangeTest = false)
    {
      if (objToUpdate == null)
      {
        return;
      }
      // Without value lists nothing can be marked, so no decisions are collected and
      // DoubleCheckUpdateDecision is not reached.
      if (finding.ValueLists == null)
      {
        return;
      }

      // One tuple per candidate still at action 2 after comparison: its file name, its ID, how
      // many major and minor properties were marked, and whether the file name itself was among
      // them.
      List<(string filename, string Id, int major, int minor, bool sameFilename)> updateDecissions = new List<(string filename, string Id, int major, int minor, bool sameFilename)>();
      // A marked difference in one of these counts as major and any other as minor;
      // DoubleCheckUpdateDecision prefers fewer majors first, then fewer minors.
      var MajorProperties = new string[] { "Gm", "Tm", "P10", "P90", "Lat", "Lon", "FileName" };
      foreach (DuplicateLocation updateCandidate in finding.ChangeCandidates)
      {
        // The entry at index 0 is never updated, so a pending update on it is cleared before the
        // main test.
        if (updateCandidate.Index == 0 && updateCandidate.Action == 2)
        {
          updateCandidate.SetAction(0);
        }
        if (updateCandidate.Action == 2 && updateCandidate.IsInDatabase && updateCandidate.Index != 0)
        {
          int countMajors = 0;
          int countMinors = 0;
          bool sameFilename = false;
          System.Reflection.PropertyInfo[] properties = typeof(DuplicateLocation).GetProperties();
          System.Reflection.PropertyInfo[] vlProps = typeof(DuplicateLocationValueLists).GetProperties();
          object valVal;
          object datVal;
          TypeCode propType;
          bool hadNoChanges = true;
          foreach (System.Reflection.PropertyInfo p in properties)
          {
            // Bookkeeping and identity properties are left out of the comparison.
            if (
              p.Name != "Action" &&
              p.Name != "Confidence" &&
              p.Name != "DSource" &&
              p.Name != "Index" &&
              p.Name != "Type" &&
              p.Name != "ID" &&
              p.Name != "IsInDatabase" &&
              p.Name != "IsReference" &&
              p.Name != "HasWbvFile"
              )
            {
              // An exception while reading or comparing one property skips only that property; the
              // loop goes on with the next.
              try
              {
                if (p.PropertyType.FullName.Contains("VLEntry"))
                {
                  valVal = ((DatabaseRepair.VLEntry)p.GetValue(updateCandidate)).value;
                  DatabaseRepair.VLEntry dat = (DatabaseRepair.VLEntry)p.GetValue(objToUpdate);
                  datVal = dat.value;
                  // For wrapped entries the type code comes from objToUpdate's entry, not from the
                  // property type, so the wrapped value is compared by its own type.
                  propType = dat.valueTypeCode;
                }
                else
                {
                  valVal = p.GetValue(updateCandidate);
                  datVal = p.GetValue(objToUpdate);
                  propType = Type.GetTypeCode(p.PropertyType);
                }

                bool areSame = false;


                // Two nulls count as equal and the property is skipped.
                if (valVal == null && datVal == null)
                {
                  continue;
                }

                // If only one side is null, or the type code is not one of the cases below,
                // areSame stays false and the property is handled as a difference.
                if (valVal != null && datVal != null)
                {
                  switch (propType)
                  {
                    case TypeCode.Double:
                      areSame = (double)valVal == (double)datVal;
                      break;
                    case TypeCode.String:
                      areSame = valVal.ToString() == datVal.ToString();
                      break;
                    case TypeCode.Int32:
                      areSame = (int)valVal == (int)datVal;
                      break;
                    case TypeCode.Boolean:
                      areSame = (bool)valVal == (bool)datVal;
                      break;
                    case TypeCode.Decimal:
                      areSame = (decimal)valVal == (decimal)datVal;
                      break;
                    // Other objects are compared by their string form, so two values with equal
                    // ToString output count as the same.
                    case TypeCode.Object:
                      areSame = valVal.ToString() == datVal.ToString();
                      break;
                  }
                }

                if (!areSame)
                {
                  foreach (PropertyInfo vlProp in vlProps)
                  {
                    // Only properties with a companion list named, for example, "Gm_VL" can be
                    // marked; a difference in any other property has no effect.
                    if (p.Name + "_VL" == vlProp.Name)
                    {
                      // A timezone difference adds objToUpdate's log lines that contain "UTC0" to
                      // the finding log, or a generic message when there are none.
                      if (p.Name == "TZone")
                      {
                        IEnumerable<string> utcLogs = objToUpdate.DetailLog.Where(log => log.Contains("UTC0"));
                        if (utcLogs != null && utcLogs.Count() > 0)
                        {
                          finding.DetailLog.AddRange(utcLogs);
                        }
                        else
                        {
                          finding.DetailLog.Add("Difference in timezone");
                        }
                      }
                      ValueList vl = (Infragistics.Win.ValueList)vlProp.GetValue(finding.ValueLists);
                      // When objToUpdate's value is not in the list (-1), the property is neither
                      // counted nor assigned to the candidate.
                      int vlIndex = GetIndexOfValueListItem(datVal, propType, vl);
                      if (vlIndex >= 0)
                      {

                        if (MajorProperties.Contains(p.Name))
                        {
                          countMajors++;
                        }
                        else
                        {
                          countMinors++;
                        }
                        if (p.Name == "FileName")
                        {
                          sameFilename = true;
                        }
                        hadNoChanges = false;
                        // The matching entry is flagged recommended and stored back into its list
                        // item, and the item's "[-]" tag becomes "[recommended]". The candidate
                        // then takes that entry as its new value, is set to action 2 and takes
                        // objToUpdate's confidence.
                        DatabaseRepair.VLEntry newVl = (DatabaseRepair.VLEntry)vl.ValueListItems[vlIndex].DataValue;
                        newVl.recommended = true;
                        vl.ValueListItems[vlIndex].DataValue = newVl;
                        vl.ValueListItems[vlIndex].DisplayText = vl.ValueListItems[vlIndex].DisplayText.Replace("[-]", "[recommended]");
                        p.SetValue(updateCandidate, newVl);
                        updateCandidate.SetAction(2);
                        updateCandidate.Confidence = objToUpdate.Confidence;
                      }
                    }
                  }
                }
              }
              catch (Exception) { }
            }
          }
          // No property could be marked, so the candidate's update is dropped unless the caller
          // asked to skip this test.
          if (hadNoChanges && !ignoreChangeTest)
          {
            updateCandidate.SetAction(0);
          }
          if (updateCandidate.Action == 2)
          {
            updateDecissions.Add((
              filename: updateCandidate.FileName.value.ToString(),
              Id: updateCandidate.ID.value.ToString(),
              major: countMajors,
              minor: countMinors,
              sameFilename: sameFilename)
              );
          }
        }
      }

      // Runs even when the list is empty; the called method then returns at once.
      DoubleCheckUpdateDecision(updateDecissions, finding);
    }

    /// <summary>
    /// No two entries may end up with the same file name. If decisions share a file name, one ID is
    /// kept and the other entries get their own file name back. If the file name is used only once,
    /// other entries holding it are detached. Last, if any update changed a file name that database
    /// locations outside this finding still use, all updates in the finding are cancelled.
    /// </summary>
    private void DoubleCheckUpdateDecision(List<(string filename, string Id, int major, int minor, bool sameFilename)> updateDecisions, FindingEntry finding)
    {
      if (updateDecisions.Count() == 0)
      {
        return;
      }
      // IDs of entries handled in this finding; they are excluded from the final database search
      // so they don't count as other users of the file name.
      List<string> involvedIds = new List<string>();
      foreach (var deci in updateDecisions)
      {
        involvedIds.Add(deci.Id);
      }
      // One decision per file name; a lower count than the full list means at least two candidates
      // would get the same file name.
      IEnumerable<(string filename, string Id, int major, int minor, bool sameFilename)> uniqueFilenames = updateDecisions.DistinctBy<(string filename, string Id, int major, int minor, bool sameFilename), string>(u => u.filename);
      if (uniqueFilenames.Count() != updateDecisions.Count)//filename appears in more than one entry in updatedecisions
      {
        // When more than one file name is shared, the choice made for the last such group in order
        // is the one applied below.
        string IDToBeUpdated = string.Empty;
        foreach ((string filename, string Id, int major, int minor, bool sameFilename) up in uniqueFilenames)
        {
          IEnumerable<(string filename, string Id, int major, int minor, bool sameFilename)> matches = updateDecisions.Where(u => u.filename == up.filename);
          if (matches.Count() > 1)
          {
            // Example: A (1 major, 3 minor) and B (2 major, 0 minor) share a file name; majors
            // differ, so A wins despite more minors. With A (1, 3) and B (1, 0), B wins on minors;
            // if all counts are equal, the first decision of the group wins. These searches run
            // over this group only.
            int minimumMajor = matches.Select(u => u.major).Min();
            bool majorDiffered = false;
            int minimumMinor = matches.Select(u => u.minor).Min();
            bool minorDiffered = false;
            foreach ((string filename, string Id, int major, int minor, bool sameFilename) item in matches)
            {
              if (item.major != minimumMajor)
              {
                majorDiffered = true;
              }
              if (item.minor != minimumMinor)
              {
                minorDiffered = true;
              }
            }
            if (majorDiffered)
            {
              IDToBeUpdated = matches.Where(u => u.major == minimumMajor).Select(u => u.Id).FirstOrDefault();
            }
            else if (minorDiffered)
            {
              IDToBeUpdated = matches.Where(u => u.minor == minimumMinor).Select(u => u.Id).FirstOrDefault();
            }
            else
            {
              IDToBeUpdated = matches.FirstOrDefault().Id;
            }
          }
        }
        // Other non-File entries that would get the chosen ID's file name get back the list entry
        // carrying their own index, are reset to action 0 with confidence 2, and move to action 1
        // if that original value is the same file name.
        string filenameToUpdateEnd = updateDecisions.Where(u => u.Id == IDToBeUpdated).FirstOrDefault().filename;
        foreach (var entry in finding.ChangeCandidates)
        {
          if (entry.FileName.value.ToString() == filenameToUpdateEnd && entry.ID.value.ToString() != IDToBeUpdated && entry.Type != "File")
          {
            foreach (ValueListItem fileItem in finding.ValueLists.FileName_VL.ValueListItems)
            {
              DatabaseRepair.VLEntry file = (DatabaseRepair.VLEntry)fileItem.DataValue;
              if (file.index == entry.Index)
              {
                entry.FileName = file;
                break;
              }
            }
            entry.SetAction(0);
            entry.Confidence = 2;
            if (entry.FileName.value.ToString() == filenameToUpdateEnd)
            {
              entry.SetAction(1);
              entry.Confidence = 2;
              entry.DetailLog.Add("Was supposed to be updated to new filename but entry with " + IDToBeUpdated + " was prefered.(cannot have two entries with the same filename).");
            }
          }
          else if (entry.Action == 2 && entry.ID.value.ToString() != IDToBeUpdated)
          {
            entry.SetAction(0);
            entry.Confidence = 2;
            entry.DetailLog.Add("Was supposed to be updated to new filename but entry with " + IDToBeUpdated + " was prefered (cannot have two entries with the same filename).");
          }
          // The kept entry's confidence is capped at 2.
          if (entry.Action == 2 && entry.ID.value.ToString() == IDToBeUpdated && entry.Confidence > 3)
          {
            entry.Confidence = 2;
          }
        }
      }
      else//filename appears only once in updatedecisions
      {
        // Each file name is used once; something needs detaching only if a file name itself
        // changed.
        if (!updateDecisions.Any(u => u.sameFilename))
        {
          return;
        }
        // The file name of the first decision that changed it is taken; each non-File entry whose own original value
        // (the list item carrying its index) equals it, ignoring case, is detached from it. The
        // entry gets the first "-" or empty item, or else a new recommended "-" entry at its own
        // index, and keeps action 2 so the detachment is written.
        var updateEntryData = updateDecisions.FirstOrDefault(u => u.sameFilename);
        foreach (var entry in finding.ChangeCandidates)
        {
          if (entry.Type != "File")
          {
            foreach (ValueListItem fileItem in finding.ValueLists.FileName_VL.ValueListItems)
            {
              DatabaseRepair.VLEntry file = (DatabaseRepair.VLEntry)fileItem.DataValue;
              if (file.index == entry.Index)
              {
                if (file.value.ToString().ToLower() == updateEntryData.filename.ToLower())
                {
                  entry.SetAction(2);
                  bool foundEmptyField = false;
                  foreach (ValueListItem emptyListItem in finding.ValueLists.FileName_VL.ValueListItems)
                  {
                    DatabaseRepair.VLEntry emptyItem = (DatabaseRepair.VLEntry)emptyListItem.DataValue;
                    if (emptyItem.value.ToString() == "-" || string.IsNullOrEmpty(emptyItem.value.ToString()))
                    {
                      foundEmptyField = true;
                      entry.FileName = emptyItem;
                      break;
                    }
                  }
                  if (!foundEmptyField)
                  {
                    DatabaseRepair.VLEntry emptyTemp = new DatabaseRepair.VLEntry();
                    emptyTemp.index = entry.Index;
                    emptyTemp.value = "-";
                    emptyTemp.recommended = true;
                    entry.FileName = emptyTemp;
                  }

                  entry.Confidence = 2;
                  entry.DetailLog.Add("Decouple : This entry has a file associated which is supposed to be assigned to another dbentry.(cannot have two entries with the same filename).");
                  involvedIds.Add(entry.ID.value.ToString());
                }
                // Only the first list item carrying the entry's index is checked.
                break;
              }
            }
          }
        }
      }

      // Only the candidate name is lowercased, so it matches stored file names that are already
      // lower case. Any match outside involvedIds cancels every pending update in the finding with
      // confidence 0, and the blocking database IDs are logged as, for example, "[12] [40] ".
      if (updateDecisions.Any(u => u.sameFilename))
      {
        string filenameToUpdateEnd = updateDecisions.FirstOrDefault(u => u.sameFilename).filename;
        if (filenameToUpdateEnd != null)
        {
          filenameToUpdateEnd = filenameToUpdateEnd.ToLower();
          List<Location> locationsWithFilename = (from l in AllLocationsInCurrentDb where l.FileName?.ToLower() == filenameToUpdateEnd where !involvedIds.Any(id => id == l.ID.ToString()) select l).ToList();
          if (locationsWithFilename.Count() > 0)
          {
            string dbIdsString = string.Empty;
            foreach (Location l in locationsWithFilename)
            {
              dbIdsString += "[" + l.ID.ToString() + "] ";
            }
            foreach (var entry in finding.ChangeCandidates)
            {
              if (entry.Action == 2)
              {
                entry.SetAction(0);
                entry.Confidence = 0;
                entry.DetailLog.Add("This entry was supposed to be updated, but the filename it should be assigned to was used on one or more other locations. Db-IDs : " + dbIdsString);
              }
            }
          }
        }

      }
    }

    /// <summary>
    /// Each check that isn't identical gets a suggested action and confidence. The result is 0 when
    /// no check is actionable, the shared action when all actionable checks agree, and -1 when they
    /// differ.
    /// </summary>
    private int SuggestActionsForChecks(List<LocationCheck> checks)
    {
      foreach (LocationCheck check in checks)
      {
        if (!check.identical)
        {
          // A difference in the file name alone gets action 2 at the highest confidence used here,
          // 9.
          if (check.onlyFilenameIsDifferent)
          {
            check.suggestedAction = 2;
            check.suggestedActionConfidence = 9;
          }
          else if (check.differentCoords)
          {
            check.suggestedAction = 3;
            check.suggestedActionConfidence = 5;
          }
          else
          {
            if (check.differentSource)
            {
              if (check.preferBSrc == 0 && check.preferBclimateData != 0)
              {
                check.suggestedAction = 3;
                check.suggestedActionConfidence = 2;
              }
            }
            // Climate data differ by more than the configured threshold. Example: with the first
            // branch not taken, GmDiffPerc 0.6 plus TmDiffPerc 0.5 gives 1.1, which is above 1, so
            // the check gets action 3 at confidence 2.
            if (check.AverageDiffPerc > SetUp.SchwellenwertAbweichungKlimadatenStacked)
            {
              if (check.ObjAGuidIsActuallyInDb && !check.differentSourceMajor && !check.differentID)
              {

                check.suggestedAction = 2;
                check.suggestedActionConfidence = 4;

              }
              else if (check.GmDiffPerc + check.TmDiffPerc > 1)
              {
                check.suggestedAction = 3;
                check.suggestedActionConfidence = 2;

              }
              else if (!check.FileBExists && !check.FileBHasDbReference)
              {
                check.suggestedAction = 2;
                check.suggestedActionConfidence = 0;

              }
              else
              {
                check.suggestedAction = 3;
                check.suggestedActionConfidence = 0;

              }
            }
            else
            {
              // Below the threshold, any preference for B's side suggests action 2; with no
              // preference the check keeps whatever it held before.
              if (check.preferBSrc != 0 || check.preferBquantity != 0 || check.preferBclimateData != 0 || check.preferBmeteonorm != 0)
              {
                check.suggestedAction = 2;
                check.suggestedActionConfidence = 4;
              }
            }
          }
        }
      }
      // Action 3 stands only if every check agrees on it; otherwise those checks drop to 0 at
      // confidence 4. Example: [3, 2] becomes [0, 2] and the method returns 2.
      if (checks.Any(c => c.suggestedAction == 3))
      {

        if (!checks.All(c => c.suggestedAction == 3))
        {
          foreach (LocationCheck check in checks.Where(c => c.suggestedAction == 3))
          {
            check.suggestedAction = 0;
            check.suggestedActionConfidence = 4;
          }
        }
      }

      IEnumerable<LocationCheck> actionable = checks.Where(c => c.suggestedAction != 0);
      if (actionable == null)
      {
        return 0;
      }
      if (actionable.Count() == 0)
      {
        return 0;
      }
      // Example: actions [2, 2, 0] give actionable [2, 2], so 2 is returned; [2, 1] returns -1.
      if (actionable.Select(c => c.suggestedAction).Max() == actionable.Select(c => c.suggestedAction).Min())
      {
        return actionable.Select(c => c.suggestedAction).Min();
      }
      else
      {
        return -1;
      }
    }

    /// <summary>
    /// Returns the position of the first list item whose wrapped value equals item under propType,
    /// or -1 for a null item or no match. For Object, the wrapped value is taken out when item is
    /// an entry; otherwise item is compared as it is. A value whose runtime type differs from
    /// propType makes the cast throw.
    /// </summary>
    private int GetIndexOfValueListItem(object item, TypeCode propType, ValueList valuelist)
    {
      if (item == null)
      {
        return -1;
      }
      int index = 0;
      if (propType == TypeCode.Object)
      {
        try
        {
          item = ((DatabaseRepair.VLEntry)item).value;
        }
        catch (Exception) { }
      }
      foreach (ValueListItem listItem in valuelist.ValueListItems)
      {
        DatabaseRepair.VLEntry vlEntry = (DatabaseRepair.VLEntry)listItem.DataValue;
        if (propType == TypeCode.Double && (double)item == (double)vlEntry.value)
        {
          return index;
        }
        else if (propType == TypeCode.String && item.ToString() == vlEntry.value.ToString())
        {
          return index;
        }
        else if (propType == TypeCode.Int32 && (int)item == (int)vlEntry.value)
        {
          return index;
        }
        else if (propType == TypeCode.Boolean && (bool)item == (bool)vlEntry.value)
        {
          return index;
        }
        else if (propType == TypeCode.Decimal && (decimal)item == (decimal)vlEntry.value)
        {
          return index;
        }
        else if (propType == TypeCode.Object && item.ToString() == vlEntry.value.ToString())
        {
          return index;
        }
        index++;
      }
      return -1;
    }

    /// <summary>
    /// Items get the display text "value [n][-]", where n is the entry's index or, when that is -1,
    /// the item's own position. Example: value 12.5 with index -1 added to a list of 3 items shows
    /// "12.5 [3][-]". With noIndex the text is the bare value, which has no "[-]" tag to turn into
    /// "[recommended]".
    /// </summary>
    private void AddToValueList(DatabaseRepair.VLEntry entry, Infragistics.Win.ValueList valueList, bool noIndex = false)
    {
      if (entry == null)
      {
        return;
      }
      if (entry.value == null)
      {
        return;
      }
      if (valueList == null)
      {
        return;
      }
      if (noIndex)
      {
        valueList.ValueListItems.Add(entry, entry.value.ToString());
        return;
      }
      if (entry.index == -1)
      {
        valueList.ValueListItems.Add(entry, string.Format("{0} [{1}][-]", entry.value, valueList.ValueListItems.Count));
      }
      else
      {
        valueList.ValueListItems.Add(entry, string.Format("{0} [{1}][-]", entry.value, entry.index));
      }
    }

    /// <summary>
    /// Creates the container if missing and always replaces every list with a new empty one, so
    /// items from earlier calls are dropped. The list names must be the property name plus "_VL"
    /// for ApplyUpdatesToChangeList to find them.
    /// </summary>
    private void InitiateValueLists(FindingEntry finding)
    {
      if (finding.ValueLists == null)
      {
        finding.ValueLists = new DuplicateLocationValueLists();
      }
      finding.ValueLists.Alt_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.Country_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.Fm_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.Gm_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.Name_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.P10_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.P90_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.State_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.Tm_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.DSource_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.FileName_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.GEnd_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.GStart_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.ID_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.PCode_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.TEnd_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.TStart_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.TZone_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.WmoId_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.UncertaintyOfInterpolation_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.GNearestStationEnd_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.GNearestStationStart_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.ShareOfSatelliteData_VL = new Infragistics.Win.ValueList();
      finding.ValueLists.YearToYearVariability_VL = new Infragistics.Win.ValueList();
    }

    /// <summary>
    /// The third item of CheckForValidMetadata maps to confidence: below 0 gives 0, 0 to 2 gives 2,
    /// 3 or more gives 6; its messages are always copied into the log. A record scored 6 whose
    /// source contains "meteonorm" in any case drops to 1 when the second item of
    /// GetMeteoNormVersion is false.
    /// </summary>
    private (int confidence, List<string> log) DoubleCheckImport(Location loc)
    {
      List<string> log = new List<string>();
      int confidence = 0;
      var metadata = CheckForValidMetadata(loc);
      if (metadata.Item3 < 0)
      {
        log.AddRange(metadata.Item2);
        confidence = 0;
      }
      else if (metadata.Item3 < 3)
      {
        log.AddRange(metadata.Item2);
        confidence = 2;
      }
      else
      {
        log.AddRange(metadata.Item2);
        confidence = 6;
      }
      if (confidence > 2 && loc.DSource.ToLower().Contains("meteonorm") && !GetMeteoNormVersion(loc).Item2)
      {
        confidence = 1;
        log.Add("Outdated meteonorm version");
      }

      return (confidence: confidence, log: log);
    }
  }
}
