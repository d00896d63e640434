/*
 * A checked list of the distinct sources found in a country's locations, which pops up under a
 * combo box whose single item sums up the checked sources. Before each rebuild, RefreshSources
 * snapshots every item's check state by name, so a source that is still present keeps its check
 * and a new one starts checked. Reset records the country, rebuilds the list, checks everything
 * and takes a fresh snapshot. DropDownOnClick shows or hides and sizes the list, and callers read
 * the choice back as a joined string or as an array.
 */
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Properties;

using System;
// ReSharper disable AssignNullToNotNullAttribute

using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuareTix.MeteoSyn;

public class SourcesCheckedListBox : CheckedListBox
{
    private ComboBox sourcesDropdownOverview;

    private List<SourceItem> CurrentSelection;
    private string[] DistinctSources;
    public string CurrentCountryWmo3;
    
    /// <summary>
    /// Used by SetAllToDefault and for any source missing from the snapshot, so both start checked.
    /// </summary>
    private bool defaultSourceState = true;

    private class SourceItem
    {
        public string Name { get; set; }
        public bool SourceState { get; set; }

        public SourceItem(string name, bool sourceState)
        {
            Name = name;
            SourceState = sourceState;
        }
    }

    public SourcesCheckedListBox(ComboBox sourcesDropdownOverview)
    {
        CheckOnClick = true;
        this.sourcesDropdownOverview = sourcesDropdownOverview;
          
        CurrentSelection = new List<SourceItem>();
    }


    public void Reset(List<Location> allLocationsOfCoutnry, string countryWmo3)
    {
        CurrentCountryWmo3 = countryWmo3;
        RefreshSources(allLocationsOfCoutnry);
        SetAllToDefault();
        SaveCurrentSelection();
    }

    public void RefreshSources(List<Location> allLocationsOfCountry)
    {
        SaveCurrentSelection();

        Items.Clear();

        var sources = allLocationsOfCountry.Select(l => l.DSource);
        if (sources != null && sources.Count() > 0)
        {
            // Duplicates collapse and the names sort, so the item order and CheckedItems order are
            // alphabetical; a country with no locations leaves the list empty.
            DistinctSources = sources.Distinct().OrderBy(s => s).ToArray();
            Items.AddRange(DistinctSources);
        }

        // Restores checks from the snapshot taken at the top of this method, before the summary is
        // redrawn.
        SetAllToLastKnownSelection();
        SetDropDownAccordingToSelection();
    }



    public void SetAllToDefault()
    {
        for (int i = 0; i < Items.Count; i++)
            SetItemChecked(i, defaultSourceState);
    }

    private void SaveCurrentSelection()
    {
       CurrentSelection.Clear();

        for (int i = 0; i < Items.Count; i++)
        {
            string name = GetItemText(Items[i]);
            // An indeterminate state is stored as unchecked.
            bool selected = GetItemCheckState(i) == CheckState.Checked;
            var source = new SourceItem(name, selected);
            CurrentSelection.Add(source);                
        }            
    }

    public void SetAllToLastKnownSelection()
    {
       
        for (int i = 0; i < Items.Count; i++)
        {
            var name = GetItemText(Items[i]);
            // Matches on item text; names are distinct, so at most one snapshot entry fits.
            var selection = CurrentSelection.Where(s => s.Name == name).FirstOrDefault();
            if (selection != null)
                SetItemChecked(i,  selection.SourceState);
            else
                SetItemChecked(i, defaultSourceState);
        }
    }

    public string GetSelectedSourcesAsString()
    {
        string selectedString = String.Empty;

        // With A and B checked this builds "A,B," and the trailing comma is then dropped, giving
        // "A,B"; with nothing checked the result stays empty.
        foreach (var s in CheckedItems)
            selectedString += $"{s},";
  

        if (!String.IsNullOrEmpty(selectedString))
            selectedString = selectedString.Remove(selectedString.Length - 1, 1);

        return selectedString;
    }
    public void DropDownOnClick()
    {
        if (Visible)
        {
            Visible = false;
            // Closes the combo's own list, since this control stands in for it.
            sourcesDropdownOverview.DroppedDown = false;
        }
        else
        {
            sourcesDropdownOverview.DroppedDown = false;
            // Allows 16 pixels per row: for 5 items the target is 80, and the result is kept
            // within 20 to 200.
            int expectedHeight = Items.Count * 16;
            ExpandHeightUntilItMatches(expectedHeight);
     
            if (Height < 20)
                Height = 20;
            if (Height > 200)
                Height = 200;

            // Raises the control above its siblings so it draws over the form.
            BringToFront();
            Visible = true;
        }
    }

    /// <summary>
    /// The control may snap an assigned height to whole rows, so the height grows one pixel per
    /// try, up to 50 tries, until it reaches the target.
    /// </summary>
    private void ExpandHeightUntilItMatches(int targetHeight)
    {
        Height = 0;
        int retries = 0;
        int maxRetries = 50;
        int discreteHeight = targetHeight;
        while (Height < targetHeight && retries < maxRetries)
        {
            Height = discreteHeight;
            discreteHeight += 1;
            retries++;
        }
    }
        
    public string[] GetSelectedSourcesArrayString()
    {
        if (CheckedItems.Count == 0)
            return Array.Empty<string>();

        string[] ret = new string[CheckedItems.Count];
        
        for (int i = 0; i < CheckedItems.Count; i++)
            ret[i] = CheckedItems[i].ToString();

        return ret;
    }


    public void SetDropDownAccordingToSelection()
    {
        sourcesDropdownOverview.Items.Clear();
        string sourcesSelectedString = GetSelectedSourcesAsString();

        // When none are checked, the all-sources text is shown. When several are checked, the
        // count is shown with the joined names cut to 17 characters, so
        // "Station1,Station2,Station3" becomes "Station1,Station2". When all are checked, the
        // all-sources text is shown unless the list holds only one item.
        if (CheckedItems.Count != Items.Count)
        {
            if (CheckedItems.Count == 0)               
                sourcesDropdownOverview.Items.Add(Resources.RS_AlleQuellen);            
            else if (CheckedItems.Count > 1)
            {               
                if (sourcesSelectedString.Length > 17)                
                    sourcesSelectedString = sourcesSelectedString.Remove(17, sourcesSelectedString.Length - 17);                
      
                sourcesDropdownOverview.Items.Add($"{CheckedItems.Count} {Resources.RS_DB_Listview_Sources} : {sourcesSelectedString} ...");
            }
            else
                sourcesDropdownOverview.Items.Add(sourcesSelectedString);

            // Selects the one item so the combo displays the summary.
            sourcesDropdownOverview.SelectedIndex = 0;
        }
        else
        {           
            if (CheckedItems.Count == 1)
                sourcesDropdownOverview.Items.Add(sourcesSelectedString);
            else
                sourcesDropdownOverview.Items.Add(Resources.RS_AlleQuellen);


            sourcesDropdownOverview.SelectedIndex = 0;
        }
    }
}
