/*
 * Lets the user pick a place, by city or postal-code search or by clicking the map, then choose a
 * weather data source and ask the presenter to create data for it. The constructor binds controls
 * to InterpolationViewModel and subscribes to its marker observables, which add to, remove from or
 * replace the markers in objects. User actions go to _presenter, which AttachPresenter must set
 * before any search, click or OK, since the handlers use it without a null check. A map click
 * starts a cancellable reverse look-up on a worker thread whose result comes back through
 * SetLocation. The OK button checks the inputs, builds a Location from the fields and calls one
 * presenter method chosen by the checked source button.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Properties;

using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;

using log4net;

using ReactiveUI;

namespace QuareTix.MeteoSyn
{
  /// <summary>
  ///   Map view for selecting a location and the data source of a new station.
  /// </summary>
  public partial class GMapInterpolationView : GMapBase, IViewFor<InterpolationViewModel>, IActivatableView
  {
    #region Static Fields

    /// <summary>
    ///   the logger
    /// </summary>
    public static ILog log = LogManager.GetLogger(typeof(GMapInterpolationView));

    #endregion

    #region Fields

    /// <summary>
    /// Null until AttachDataImportView runs; shown in place of the map while the data-input source
    /// is checked.
    /// </summary>
    private DataImportView _dataImportView;

    /// <summary>
    /// Set by AttachPresenter; every search, click and OK handler dereferences it.
    /// </summary>
    private GMapInterpolationPresenter _presenter;

    /// <summary>
    /// Token source of the newest reverse look-up; each map click cancels the previous one and
    /// replaces it.
    /// </summary>
    private CancellationTokenSource _reverseLookup;

    /// <summary>
    /// Set when the mouse moves with the left button held; the next map click only clears it, so
    /// ending a drag does not pick a location.
    /// </summary>
    private bool MapMove;

    /// <summary>
    /// Set by a marker click so that MapOnMouseClick ignores the same click once and clears it.
    /// </summary>
    private bool _markerClicked;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    ///   Initializes a new instance of the <see cref="GMapInterpolationView" /> class.
    /// </summary>
    /// <param name="vm">the view model</param>
    /// <param name="config">the map configuration</param>
    public GMapInterpolationView(InterpolationViewModel vm, ConfigObj config)
    {
      // Must run first: every line below uses controls it creates.
      InitializeComponent();
      // Gives GMapBase this view's GMapControl, so base-class code and this view work on one map.
      base.Map = Map;
      ViewModel = vm;

      // Each marker sent by SetMarker replaces all markers in objects.
      ViewModel.SetMarker.Subscribe(marker =>
      {
        objects.Markers.Clear();
        objects.Markers.Add(marker);
      });

      GuiConfigurator.Instance.ConfigureControls(this);
      // Notices raised anywhere, including the empty one Search raises, land in the message box.
      DomainEvents.Register<Notice>(s => MessageNotifier(s.Message));
      // Tracks drags for MapMove and updates the coordinate label.
      Map.MouseMove += Map_MouseMove;
      InitializeMap();

      // PvGisEnabled drives both Enabled and Checked, so enabling PVGIS also selects it.
      this.OneWayBind(ViewModel, x => x.PvGisEnabled, x => x.rbPVGIS.Enabled);
      this.OneWayBind(ViewModel, x => x.PvGisEnabled, x => x.rbPVGIS.Checked);
      this.OneWayBind(ViewModel, x => x.MapProvider, x => x.Map.MapProvider);
      this.Bind(ViewModel, x => x.SearchText, x => x.tbSearch.Text);
      // rbPlz shares groupBox3 with rbCitySearch, so LocationSearch false means a postal-code
      // search.
      this.Bind(ViewModel, x => x.LocationSearch, x => x.rbCitySearch.Checked);
      this.Bind(ViewModel, x => x.ZipCode, x => x.tbPCode.Text);
      this.Bind(ViewModel, x => x.State, x => x.tbState.Text);
      this.Bind(ViewModel, x => x.Location, x => x.tbSelectedLocation.Text);
      this.OneWayBind(ViewModel, x => x.IsWaiting, x => x.waitImg.Visible);

      // Closes the hosting form; the designer-wired btnCancel_Click does nothing.
      btnCancel.Click += (s, e) => this.ParentForm.Close();
      btnPlzSearch.Click += (s, e) => Search();
      // The designer wires rbMeteonorm to this handler; here the other six source buttons get it
      // too, so every source change goes through rbMeteonorm_CheckedChanged.
      foreach (var source in new[] { rbDatenEingabe, rbPVGIS, rbNrel, rbTmyApi, rbSolcast, rbSolarAnywhere })
      {
        source.CheckedChanged += rbMeteonorm_CheckedChanged;
      }

      // Adds the selected marker next to those already shown, without clearing.
      this.WhenAnyValue(x => x.ViewModel.SelectedMarker)
        .Where(x => x != null)
        .Subscribe(marker => objects.Markers.Add(marker));

      // SelectionChangeCommitted fires only on a user choice, not when SetSelectedCountry sets
      // SelectedValue, so the presenter hears only user changes.
      cbCountries.SelectionChangeCommitted += (s, e) =>
      {
        ViewModel.SelectedCountry = (Country)cbCountries.SelectedItem;
        _presenter.CountrySelected((Country)cbCountries.SelectedItem);
      };

      this.WhenAnyValue(x => x.ViewModel.MarkerToRemove)
        .Where(m => m != null)
        .Subscribe(m => objects.Markers.Remove(m));

      // A new Marker list replaces all markers with one small red marker per non-null location,
      // then zooms to fit the objects overlay.
      this.WhenAnyValue(x => x.ViewModel.Marker)
        .Where(m => m != null)
        .Subscribe(_ =>
        {
          objects.Markers.Clear();
          foreach (Location c in ViewModel.Marker)
          {
            if (c != null)
            {
              MarkCity(c, false);
            }
          }

          Map.ZoomAndCenterMarkers("objects");
        });

      // WhenAnyValue also emits the current value, so the map is fitted to Bounding once at
      // construction.
      this.WhenAnyValue(x => x.ViewModel.Bounding)
        .Subscribe(_ => Map.SetZoomToFitRect(ViewModel.Bounding));

      rbPVGIS.Visible = FeatureToggle.IsOn("pvgis");
      // Raises the designer's limit of 2; CheckMaxZoom keeps the zoom at 22 or less after a map
      // type change.
      Map.MaxZoom = 22;
      Map.OnMapTypeChanged += type => CheckMaxZoom();

      // Fills the country list when loading finishes; wmo3 is the value SetSelectedCountry matches
      // and GetLocationFromInputValues copies into Location.Country.
      ViewModel.LoadCountries.Execute(Unit.Default).Subscribe(_ =>
      {
        cbCountries.DataSource = ViewModel.Countries;
        cbCountries.ValueMember = "wmo3";
        cbCountries.DisplayMember = ViewModel.DisplayMember;
        cbCountries.SelectedItem = ViewModel.SelectedCountry;
      });
    }

    #endregion

    #region Public Properties

    /// <summary>
    ///   Gets or sets the view model
    /// </summary>
    public InterpolationViewModel ViewModel { get; set; }

    /// <summary>
    /// Untyped access for ReactiveUI; the setter casts, so a value of another type throws
    /// InvalidCastException.
    /// </summary>
    object IViewFor.ViewModel
    {
      get { return ViewModel; }
      set { ViewModel = (InterpolationViewModel)value; }
    }

    #endregion

    #region Public Methods

    /// <summary>
    ///   The presenter that the view's searches, clicks and buttons go to
    /// </summary>
    public void AttachPresenter(GMapInterpolationPresenter presenter)
    {
      _presenter = presenter;
    }

    public void SetMapType(int provider)
    {
      SetSelectedMap(provider);
    }

    public void SetInfoMessage(string message)
    {
      MessageNotifier(message);
    }

    public void ClearInfoText()
    {
      ClearMessageContainer();
    }

    public void ChangeOkButtonEnabled(bool enabled)
    {
      ControlHelpers.InvokeOnUiThread(btnOk, b => b.Enabled = enabled);
    }

    /// <summary>
    ///   One place found fills the fields; of several the user picks one on the map
    /// </summary>
    public void SetSearchResultLocationInfosInTextfields(IList<Location> foundLocations)
    {
      // With zero or several results nothing is filled; the user then picks a marker on the map.
      if (foundLocations.Count == 1)
      {
        SetPostalCodeSearchResult(foundLocations);
      }
    }

    /// <summary>
    ///   Shows the data import view instead of the map
    /// </summary>
    /// <param name="dataImportView">the data import view</param>
    public void AttachDataImportView(DataImportView dataImportView)
    {
      // The DataChanged handler is added only while no view is attached, so attaching the same
      // view again does not add a second handler.
      if (_dataImportView == null)
      {
        dataImportView.DataChanged += () => btnOk.Enabled = !dataImportView.HasErrors;
      }
      _dataImportView = dataImportView;
      _dataImportView.Parent = this;
      btnOk.Enabled = !_dataImportView.HasErrors;
      // Point is a struct, so moving this copy 20 pixels up does not move the map; the import view
      // takes the map's place, slightly higher.
      var location = Map.Location;
      location.Y = location.Y - 20;
      _dataImportView.Location = location;
      _dataImportView.BringToFront();
      Map.Visible = false;
    }

    /// <summary>
    ///   Clears the message box
    /// </summary>
    public void ClearMessageContainer()
    {
      MessageContainer.Text = string.Empty;
    }

    /// <summary>
    ///   Resets the gui
    /// </summary>
    public void ConfigGui()
    {
      // Puts the view back to its start state: empty fields, location fields and source buttons
      // disabled, OK disabled, Meteonorm checked.
      tbSearch.Text = string.Empty;
      btnOk.Enabled = false;
      DisableLocationFields();
      tbSelectedLocation.Text = string.Empty;
      tbPCode.Text = string.Empty;
      tbState.Text = string.Empty;
      EnableDataSourceButtons(false);
      rbMeteonorm.Checked = true;
      // A width mismatch means the narrow data-input layout is active; the wide layout is
      // restored.
      if (this.Parent.ClientSize.Width != this.Width)
      {
        ResizeGui(false);
      }
    }

    /// <summary>
    ///   Enables the ok button
    /// </summary>
    public void EnableButtons()
    {
      btnOk.Enabled = true;
    }

    /// <summary>
    ///   Hides the busy image
    /// </summary>
    public void HideBusyImage()
    {
      // Undoes ShowBusyImage, re-enabling the search inputs.
      waitImg.Visible = false;
      cbCountries.Enabled = true;
      btnPlzSearch.Enabled = true;
      tbSearch.Enabled = true;
    }

    /// <summary>
    ///   Hides the data import view and shows the map
    /// </summary>
    public void HideDataImportView()
    {
      _dataImportView.Visible = false;
      Map.Visible = true;
    }

    /// <summary>
    ///   Called when the map has been loaded
    /// </summary>
    public void MapLoadCompleted()
    {
    }

    /// <summary>
    ///   Called when a new location has been clicked on the map
    /// </summary>
    /// <param name="newloc">the new location</param>
    public void NewMapLocationClicked(string newloc)
    {
      EnableLocationFields();
      btnOk.Enabled = true;
      EnableDataSourceButtons(true);
      tbSelectedLocation.Focus();
      EnableDataSourceButtons(true);
    }

    /// <summary>
    ///   Called when the search was successful
    /// </summary>
    public void SearchSuccess()
    {
      waitImg.Visible = false;
    }

    /// <summary>
    ///   Selects a location
    /// </summary>
    /// <param name="id">the location id</param>
    public void SelectedLocation(string id)
    {
    }

    /// <summary>
    ///   Sets the countries
    /// </summary>
    /// <param name="countries">the countries</param>
    public void SetCountries(ICollection<Country> countries)
    {
      // The sort is cleared before the new list is bound; the country list is then fed through
      // CountriesBinding instead of directly.
      CountriesBinding.Sort = null;
      CountriesBinding.DataSource = countries;
      cbCountries.DataSource = CountriesBinding;
      cbCountries.ValueMember = "wmo3";
      cbCountries.DisplayMember = ViewModel.DisplayMember;
    }

    /// <summary>
    ///   Sets the location
    /// </summary>
    /// <param name="location">the location</param>
    public void SetLocation(Location location)
    {
      // The reverse look-up of a map click ends on a worker thread.
      if (InvokeRequired)
      {
        // Posts the same call to the UI thread and returns at once; the re-entered call then
        // passes this check.
        BeginInvoke((Action)(() => SetLocation(location)));
        return;
      }
      EnableLocationFields();
      EnableDataSourceButtons(true);
      tbSelectedLocation.Text = location.Name;
      // The Location object rides in Tag; InputsAreMissing requires it and
      // GetLocationFromInputValues edits it.
      tbSelectedLocation.Tag = location;
      tbState.Text = location.State;
      tbPCode.Text = location.PCode;
      // A search answers ISO2 codes; the list holds ISO3 ones.
      if (location.Country?.Length == 3)
      {
        SetSelectedCountry(location.Country);
      }
    }

    /// <summary>
    ///   Shows the map
    /// </summary>
    public void SetOnline()
    {
      Map.Visible = true;
    }

    /// <summary>
    ///   Sets the result of the postal code search
    /// </summary>
    /// <param name="foundLocations">the found locations</param>
    public void SetPostalCodeSearchResult(IList<Location> foundLocations)
    {
      // Takes the first entry; an empty list throws ArgumentOutOfRangeException, so callers must
      // pass at least one, as SetSearchResultLocationInfosInTextfields does.
      var location = foundLocations[0];
      EnableLocationFields();
      tbSelectedLocation.Text = location.Name;
      tbSelectedLocation.Tag = location;
      tbPCode.Text = location.PCode;
      btnOk.Enabled = true;
    }

    /// <summary>
    ///   Sets the selected country
    /// </summary>
    /// <param name="selectedCountry">the country</param>
    public void SetSelectedCountry(string selectedCountry)
    {
      // Null or empty leaves the current country selected.
      if (!string.IsNullOrEmpty(selectedCountry))
      {
        cbCountries.SelectedValue = selectedCountry;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    ///   Handles a marker click
    /// </summary>
    /// <param name="item">the marker</param>
    /// <param name="e">the mouse event</param>
    internal override void MainMap_OnMarkerClick(GMapMarker item, MouseEventArgs e)
    {
      // Markers without a Tag are ignored and leave _markerClicked unset, so MapOnMouseClick
      // treats the click as a plain map click.
      if (item.Tag == null)
      {
        return;
      }

      _markerClicked = true;
      btnOk.Enabled = true;
      EnableDataSourceButtons(true);
      _presenter.MarkSelectedCity(item);
      // MarkCity sets ToolTipText to the city name and Tag to its ID; the ID is passed on only
      // when a name exists.
      if (!string.IsNullOrEmpty(item.ToolTipText))
      {
        _presenter.SelectedLocation(item.Tag.ToString());
      }
    }

    /// <summary>
    ///   Handles a click on the map
    /// </summary>
    /// <param name="sender">the sender</param>
    /// <param name="e">the mouse event</param>
    protected override void MapOnMouseClick(object sender, MouseEventArgs e)
    {
      // Both flags are one-shot: the marker flag is checked first, and each swallows exactly one
      // click.
      if (_markerClicked)
      {
        _markerClicked = false;
        return;
      }

      if (MapMove)
      {
        MapMove = false;
        return;
      }

      // Turns the clicked pixel into latitude and longitude on the current map view.
      var point = Map.FromLocalToLatLng(e.X, e.Y);
      ViewModel.Point = point;
      EnableDataSourceButtons(true);
      _presenter.SetToLocation(point);

      // The name, state and post code come from the reverse look-up; a newer click cancels it.
      _reverseLookup?.Cancel();
      // The lambda keeps its own source in lookup, so a later click that replaces the field
      // cancels this token, not a new one; a look-up cancelled before it starts never runs.
      var lookup = _reverseLookup = new CancellationTokenSource();
      Task.Run(() => _presenter.GetLocationNameFromMarker(point.Lat, point.Lng, lookup.Token), lookup.Token);
    }

    private void MarkCity(Location city, bool main = false)
    {
      var point = new PointLatLng(city.Lat, city.Lon);
      // main true gives a green marker, false a small red one; the only call here passes false.
      GMapMarker marker = main
                            ? new GMarkerGoogle(point, GMarkerGoogleType.green)
                            : new GMarkerGoogle(point, GMarkerGoogleType.red_small);
      marker.ToolTipText = city.Name;
      marker.Tag = city.ID;
      objects.Markers.Add(marker);
    }

    private void CheckMaxZoom()
    {
      // Example: zoom 23 becomes 22; one step is taken per map type change.
      if (Map.Zoom > 22d)
      {
        Map.Zoom = Map.Zoom - 1d;
      }
    }

    private void Map_MouseMove(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        // Any move with the left button down counts as a drag, even a one-pixel one.
        MapMove = true;
      }

      double lat = Map.FromLocalToLatLng(e.X, e.Y).Lat;
      double lon = Map.FromLocalToLatLng(e.X, e.Y).Lng;
      // N4 rounds to four decimals, for example 47.37689 shows as 47.3769; separators follow the
      // current culture.
      lbCoordinates.Text = string.Format("lat:{0:N4}  lon:{1:N4}", lat, lon);
      lbCoordinates.BackColor = Color.Transparent;
    }

    private void EnableDataSourceButtons(bool enabled)
    {
      rbDatenEingabe.Enabled = enabled;
      rbMeteonorm.Enabled = enabled;
      rbPVGIS.Enabled = enabled;
      rbNrel.Enabled = enabled;
      rbTmyApi.Enabled = enabled;
      rbSolcast.Enabled = enabled;
      rbSolarAnywhere.Enabled = enabled;
    }

    private void DisableLocationFields()
    {
      tbSelectedLocation.Enabled = false;
      tbState.Enabled = false;
      tbPCode.Enabled = false;
    }

    private void EnableLocationFields()
    {
      tbSelectedLocation.Enabled = true;
      tbState.Enabled = true;
      tbPCode.Enabled = true;
    }

    /// <summary>
    /// Requires a Tag and a selected country, which InputsAreMissing checks first; the tagged
    /// Location is changed in place, with GStart and GEnd reset to 0.
    /// </summary>
    private Location GetLocationFromInputValues()
    {
      var country = (Country)cbCountries.SelectedItem;
      var location = (Location)tbSelectedLocation.Tag;
      location.Country = country.wmo3;
      location.GStart = 0;
      location.GEnd = 0;
      location.State = tbState.Text;
      location.PCode = tbPCode.Text;
      location.Name = tbSelectedLocation.Text;
      log.Debug("call create wbv for loc" + location);
      return location;
    }

    private bool InputsAreMissing()
    {
      // Checks run in order: empty name focuses and tints the field, a missing Tag fails silently,
      // no country shows a message box.
      if (string.IsNullOrEmpty(tbSelectedLocation.Text))
      {
        log.Debug("SelectedLocation text is empty");
        tbSelectedLocation.Focus();
        tbSelectedLocation.BackColor = Color.LightBlue;
        return true;
      }

      if (tbSelectedLocation.Tag == null)
      {
        return true;
      }

      if (cbCountries.SelectedItem == null)
      {
        log.Debug("country is null");
        MessageBox.Show(Resources.no_country_selected);
        return true;
      }

      return false;
    }

    private void MessageNotifier(string message)
    {
      try
      {
        // Replaces the text with a newline plus the message; any exception is swallowed, so
        // raising a notice never fails the caller.
        ControlHelpers.InvokeOnUiThread(MessageContainer, m => m.Text = Environment.NewLine + message);
      }
      catch
      {
      }
    }

    private void PostalCodeSearch()
    {
      ShowBusyImage();
      _presenter.PostalCodeSearch((Country)cbCountries.SelectedItem, tbSearch.Text);
    }

    /// <summary>
    /// small is true for the data-input source; the button positions are fixed pixels for each
    /// layout.
    /// </summary>
    private void ResizeGui(bool small)
    {
      if (small)
      {
        btnOk.Location = new Point(517, 490);
        btnHelp.Location = new Point(479, 490);
        btnCancel.Location = new Point(599, 490);
        MessageContainer.Width = 421;
        // The narrow dialog ends 10 pixels right of the Cancel button.
        FitParentWidth(btnCancel.Right + 10);
        return;
      }

      btnOk.Location = new Point(795, 490);
      btnHelp.Location = new Point(584, 490);
      btnCancel.Location = new Point(877, 490);
      MessageContainer.Width = 526;
      FitParentWidth(Width);
    }

    /// <summary>
    ///   The dialog shows the layout up to this width, the map's the whole view
    /// </summary>
    private void FitParentWidth(int width)
    {
      // Parent.Width minus its client width is the frame; for example a frame of 16 and width 700
      // ask for 716.
      _presenter.SetParentWidth(Parent.Width - Parent.ClientSize.Width + width);
    }

    private void Search()
    {
      // Clears the map's first overlay and, through an empty Notice, the message box before each
      // search; empty search text then stops.
      Map.Overlays[0].Clear();
      DomainEvents.Raise(new Notice { Message = string.Empty });
      if (string.IsNullOrEmpty(tbSearch.Text))
      {
        return;
      }

      if (rbPlz.Checked)
      {
        PostalCodeSearch();
      }
      else
      {
        ShowBusyImage();
        _presenter.CitySearch((Country)cbCountries.SelectedItem, tbSearch.Text);
      }
    }

    /// <summary>
    /// Shows the wait image and locks the search inputs until HideBusyImage.
    /// </summary>
    private void ShowBusyImage()
    {
      waitImg.Visible = true;
      cbCountries.Enabled = false;
      btnPlzSearch.Enabled = false;
      tbSearch.Enabled = false;
    }

    private void TbSearchPhrase(object sender, KeyEventArgs e)
    {
      // Enter in the search box starts the same search as the search button.
      if (e.KeyCode == Keys.Return)
      {
        Search();
      }
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
    }

    private void btnHelp_Click(object sender, EventArgs e)
    {
      DomainEvents.Raise(new ShowHelpId { Id = "4030" });
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
      // Disabled while the request is dispatched, so a second click does nothing; it is enabled
      // again when inputs are missing or after the call returns.
      btnOk.Enabled = false;
      if (InputsAreMissing())
      {
        btnOk.Enabled = true;
        return;
      }

      log.Debug("start creating data");
      var location = GetLocationFromInputValues();
      // Exactly one branch runs for the checked source; with none checked nothing is created.
      if (rbMeteonorm.Checked)
      {
        // Only the Meteonorm path sets DSource here.
        location.DSource = "Meteonorm 7.2 (i)";
        _presenter.CreateWbv(location);
      }
      else if (rbDatenEingabe.Checked)
      {
        _presenter.CreateWbvFromDataImportValues(location);
      }
      else if (rbPVGIS.Checked)
      {
        _presenter.CreateWbvFromPVGIS(location);
      }
      else if (rbNrel.Checked)
      {
        _presenter.GetWbvFromNrel(location);
      }
      else if (rbTmyApi.Checked)
      {
        // The download is saved under the location's file name, named as TORRIZA3000Wrapper names it.
        location.FileName = location.Name + "_1995-2012.wbv";
        _presenter.GetWbvFromVSAPI(location);
      }
      else if (rbSolcast.Checked)
      {
        _presenter.CreateWbvFromSolcast(location);
      }
      else if (rbSolarAnywhere.Checked)
      {
        _presenter.CreateWbvFromSolarAnywhere(location);
      }

      btnOk.Enabled = true;
    }

    private void rbMeteonorm_CheckedChanged(object sender, EventArgs e)
    {
      // Each source's button comes here; the one that is now checked decides.
      if (!((RadioButton)sender).Checked || InputsAreMissing())
      {
        return;
      }

      // The narrow layout is used only for the data-input source.
      ResizeGui(rbDatenEingabe.Checked);
      if (rbDatenEingabe.Checked)
      {
        // _dataImportView is used without a null check, so it must be attached by the time this
        // runs.
        _presenter.ShowDataInput(GetLocationFromInputValues());
        _dataImportView.Visible = true;
        return;
      }

      // For the other sources the import view, if any, is hidden and the map shown again.
      if (_dataImportView != null)
      {
        _dataImportView.Visible = false;
      }

      Map.Visible = true;
      btnOk.Enabled = true;
    }

    #endregion
  }
}
