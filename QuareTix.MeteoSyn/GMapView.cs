/*
 * A WinForms view that shows locations on a GMap.NET map beside controls for country, state, a
 * name filter and a postal-code search. Two paths carry the user's input. The constructor binds
 * controls to a ReactiveUI MapViewModel and reacts to changes in its Countries, Locations and
 * Bounding. AttachPresenter routes the same control events to a GMapPresenter, which answers
 * through the public Set… methods. Where both paths handle one event, the constructor's handler
 * runs before the presenter's because it was subscribed first. MapViewModel filters locations by
 * name as FilterText changes and writes the chosen map provider to the configuration.
 */
using QuareTix.MeteoSyn.Api;

namespace QuareTix.MeteoSyn
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Windows.Forms;
    using GMap.NET;
    using GMap.NET.WindowsForms;
    using ReactiveUI;

    public class GMapView : GMapBase, IViewFor<MapViewModel>, IViewFor, IActivatableView
    {
        /// <summary>
        /// Used only by the btnNew click to open the interpolation view for this view.
        /// </summary>
        private readonly CreateView _createView;

        private IContainer components;

        private ComboBox cbCountries;

        private TextBox Filter;

        private Label label2;

        private GroupBox groupBox1;

        private BindingSource CountriesBinding;

        private BindingSource CitiesBinding;

        private ComboBox cbStates;

        private ListBox LocationList;

        private TextBox tbPlzSearch;

        private Button btnPlzSearch;

        private GroupBox groupBox3;

        private GroupBox groupBox5;

        private ContextMenuStrip LocationsContextMenu;

        private ToolStripMenuItem showInFolder;

        private PictureBox waitImg;

        private Timer timer1;

        private Button btnNew;

        /// <summary>
        /// SetOnline sets this back to true. It is public so that other code can read and change
        /// it.
        /// </summary>
        public bool ListenToMapLoadCompleted = true;

        private GMapControl Map;

        private ComboBox mapSelector;

        private Label lbCoordinates;

        /// <summary>
        /// The non-generic setter casts, so assigning anything other than a MapViewModel throws
        /// InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (MapViewModel) value;
        }

        public MapViewModel ViewModel { get; set; }

        /// <summary>
        /// InitializeComponent must run first, because it creates Map and the other controls that
        /// every later line uses. base.Map is assigned before InitializeMap so the base class works
        /// on this control.
        /// </summary>
        public GMapView(MapViewModel VM, CreateView createView, ConfigObj config)
        {
            ViewModel = VM;
            _createView = createView;
            InitializeComponent();
            base.Map = Map;
            GuiConfigurator.Instance.ConfigureControls(this);

            // Bind is two-way: editing the filter box updates FilterText, and a new FilterText
            // rewrites the box.
            this.Bind(ViewModel, x => x.FilterText, x => x.Filter.Text);
            this.Bind(ViewModel, x => x.StatesListVisible, x => x.cbStates.Visible);
            this.Bind(ViewModel, x => x.MapProvider, x => x.mapSelector.SelectedIndex);

            // InitializeMap hooks the marker and mouse clicks.
            Map.MouseDoubleClick += MapOnMouseDoubleClick;

            // Raises the limit of 2 that InitializeComponent sets. GMapProvider.UserAgent is
            // static, so the header applies to tile requests from every provider in the process.
            Map.MaxZoom = 22;
            GMap.NET.MapProviders.GMapProvider.UserAgent =
                "Mozilla/5.0 (Windows NT 10.0; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/52.0.2743.116 Safari/537.36";
            InitializeMap();
            btnNew.Click += (s, e) => _createView.ShowInterpolation(this);

            // AttachPresenter hooks the same button and key, so one search press runs both this
            // command and the presenter's postal-code search.
            btnPlzSearch.Click += (s, e) => { ViewModel.Search.Execute(Unit.Default); };
            tbPlzSearch.KeyUp += (s, e) =>
            {
                if (e.KeyCode == Keys.Return)
                {
                    ViewModel.Search.Execute(Unit.Default);
                }
            };

            // Only the user's click selects: the list also changes its selection when it is filled.
            LocationList.MouseClick += (s, e) =>
            {
                // If the selection is not a Location, 'as' yields null, and the view model's
                // selection is cleared.
                ViewModel.SelectedLocation = LocationList.SelectedItem as Api.Location;
            };

            this.cbStates.SelectionChangeCommitted += (o, e) =>
            {
                // cbStates is bound to a list of strings with no ValueMember, so SelectedValue is
                // the state name itself.
                ViewModel.StateSelected.Execute(cbStates.SelectedValue.ToString());
            };

            mapSelector.SelectionChangeCommitted += (s, e) => { SetSelectedMap(mapSelector.SelectedIndex); };

            // Completes a loop: finished tiles run GetBounding, the new Bounding reaches the
            // subscription below, and the map zooms to fit that rectangle.
            Map.OnTileLoadComplete += (_) => { this.ViewModel.GetBounding.Execute(Unit.Default); };

            // WhenAnyValue also emits the current value on subscribe, so the map fits the existing
            // Bounding at construction. ObserveOn moves the zoom call onto the UI thread.
            this.WhenAnyValue(x => x.ViewModel.Bounding)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(x => true)
                .Subscribe(_ => { Map.SetZoomToFitRect(ViewModel.Bounding); });
            this.WhenAnyValue(x => x.ViewModel.Countries)
                .Subscribe(_ =>
                {
                    // DataSource is set before ValueMember, DisplayMember and SelectedItem,
                    // because assigning a data source resets the selection to the first row.
                    this.cbCountries.DataSource = ViewModel.Countries;
                    this.cbCountries.ValueMember = "wmo3";
                    this.cbCountries.DisplayMember = ViewModel.DisplayMember;
                    this.cbCountries.SelectedItem = ViewModel.SelectedCountry;
                    this.cbStates.DataSource = ViewModel.States;
                });

            this.WhenAnyValue(x => x.ViewModel.Locations)
                .Where(x => x != null)
                .ObserveOn(RxApp.MainThreadScheduler)
                // A new data source highlights its first row: the selected station is highlighted again.
                .Subscribe(_ => { this.LocationList.DataSource = ViewModel.Locations; _presenter?.SetSelectedLocationInView(); });

            // This handler is subscribed before the presenter's, so SelectedCountry is already
            // updated when _presenter.CountrySelected runs.
            this.cbCountries.SelectionChangeCommitted += (o, e) => ViewModel.SelectedCountry = (Country) cbCountries.SelectedItem;
            cbCountries.DataSource = ViewModel.Countries;
            this.cbCountries.ValueMember = "wmo3";
            this.cbCountries.DisplayMember = ViewModel.DisplayMember;
            this.cbCountries.SelectedItem = ViewModel.SelectedCountry;

        }

        /// <summary>
        /// Null until AttachPresenter runs, which is why the handlers above and the marker code use
        /// ?. or return early.
        /// </summary>
        private GMapPresenter _presenter;

        /// <summary>
        /// The presenter gets the user's choices: country, state, text, station (list or marker),
        /// postcode search, map type and "show in folder".
        /// </summary>
        public void AttachPresenter(GMapPresenter presenter)
        {
            // Each call subscribes again, so calling it twice runs every action twice.
            _presenter = presenter;
            cbCountries.SelectionChangeCommitted += (s, e) => _presenter.CountrySelected(((Country)cbCountries.SelectedItem).wmo3);
            cbStates.SelectionChangeCommitted += (s, e) => UpdateCities();
            Filter.TextChanged += (s, e) => UpdateCities();
            LocationList.MouseClick += (s, e) => SelectFromList();
            // KeyUp fires after the ListBox has moved its selection, so SelectFromList reads the
            // row just reached.
            LocationList.KeyUp += (s, e) => { if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) SelectFromList(); };
            btnPlzSearch.Click += (s, e) => SearchPostalCode();
            tbPlzSearch.KeyUp += (s, e) => { if (e.KeyCode == Keys.Return) SearchPostalCode(); };
            mapSelector.SelectionChangeCommitted += (s, e) => _presenter.SaveMapProvider(mapSelector.SelectedIndex);
            showInFolder.Click += (s, e) => _presenter.ShowInFolder((Api.Location)LocationList.SelectedItem);
        }

        private void SelectFromList()
        {
            // Returns when nothing is selected or when the item is not a Location.
            if (!(LocationList.SelectedItem is Api.Location location)) return;
            _presenter.SetSelectedCity(location);
            _presenter.MarkNearestCities(location);
        }

        private async void SearchPostalCode()
        {
            // Controls stay disabled until HideBusyImage or SearchSuccess is called; this method
            // does not re-enable them after the await.
            ShowBusyImage();
            await _presenter.PostalCodeSearch((Country)cbCountries.SelectedItem, tbPlzSearch.Text);
        }

        private void UpdateCities()
        {
            // A state that is not a string, or no selection, passes null as the state. The result
            // also re-marks the map through SetCities.
            SetCities(_presenter.FilterCities(Filter.Text, cbStates.SelectedItem as string, null));
        }

        internal override void MainMap_OnMarkerClick(GMapMarker item, MouseEventArgs e)
        {
            _presenter?.MarkSelectedCity(item);
        }

        protected override void MapOnMouseClick(object sender, MouseEventArgs e)
        {
            var position = Map.FromLocalToLatLng(e.X, e.Y);
            // Uses the current culture. For example, 52.52 and 13.405 become "52.5200 / 13.4050",
            // or "52,5200 / 13,4050" where the comma is the decimal separator.
            lbCoordinates.Text = string.Format("{0:0.0000} / {1:0.0000}", position.Lat, position.Lng);
        }

        public void SetMapType(int provider)
        {
            // An index outside the three designer items leaves the combo as it is, but
            // SetSelectedMap still gets it. A programmatic SelectedIndex does not raise
            // SelectionChangeCommitted, so SaveMapProvider is not called.
            if (provider >= 0 && provider < mapSelector.Items.Count) mapSelector.SelectedIndex = provider;
            SetSelectedMap(provider);
        }

        public void ShowInterpolationButton(bool show)
        {
            btnNew.Visible = show;
        }

        public void SetCityFromGuid(Guid id)
        {
            // Looks only at rows already in the list. An unknown ID leaves the selection
            // unchanged.
            var location = LocationList.Items.Cast<Api.Location>().FirstOrDefault(l => l.ID == id);
            if (location != null) LocationList.SelectedItem = location;
        }

        public void SetStates(List<string> states)
        {
            cbStates.DataSource = states;
            // A single state is not worth a choice, so the combo appears only for two or more
            // entries.
            cbStates.Visible = states.Count > 1;
        }

        private void CheckMaxZoom()
        {
            if (Map.Zoom > 13)
            {
                Map.Zoom = 13;
            }
        }


        private void MapOnMouseDoubleClick(object sender, MouseEventArgs mouseEventArgs)
        {
        }

        /// <summary>
        /// Undoes ShowBusyImage, enabling the same four controls again.
        /// </summary>
        public void HideBusyImage()
        {
            this.waitImg.Visible = false;
            this.cbCountries.Enabled = true;
            this.cbStates.Enabled = true;
            this.btnPlzSearch.Enabled = true;
            this.tbPlzSearch.Enabled = true;
        }

        public void Notify(string message)
        {
            // The message leaves the view as a Notice domain event; its handlers decide how it is
            // shown.
            DomainEvents.Raise<Notice>(new Notice { Message = message });
        }

        public void SearchSuccess()
        {
            HideBusyImage();
        }

        public void SetCities(IList<Api.Location> cities)
        {
            // The binding source and the ListBox get the same list. ValueMember and DisplayMember
            // are set after DataSource, so they name properties of Location.
            CitiesBinding.DataSource = cities;
            LocationList.DataSource = cities;
            LocationList.ValueMember = "ID";
            LocationList.DisplayMember = "Name";
            // The listed stations are the map's markers.
            if (_presenter == null) return;
            // Markers are cleared first so that only the current list is shown. Without a
            // presenter, only the list is updated.
            ClearMap();
            foreach (var city in cities) _presenter.MarkCity(city);
        }

        public void SetCountries(List<Country> countries)
        {
            CountriesBinding.DataSource = countries;
            // Unlike the constructor, this binds the combo through CountriesBinding rather than to
            // the list directly.
            cbCountries.DataSource = CountriesBinding;
            cbCountries.ValueMember = "wmo3";
            cbCountries.DisplayMember = ViewModel.DisplayMember;
        }

        public void SetInterpolationMode()
        {
            // groupBox1 holds the filter box, the location list and btnNew, so interpolation mode
            // shows only the country, state and postal-code controls.
            this.groupBox1.Hide();
        }

        public void SetMapMode()
        {
            this.groupBox1.Show();
        }

        public void SetOnline()
        {
            Map.Visible = true;
            ListenToMapLoadCompleted = true;
        }

        public void SetSelectedCountry(Country c)
        {
            if (c != null)
            {
                // This matches on wmo3 because ValueMember is "wmo3". A null country leaves the
                // selection unchanged.
                this.cbCountries.SelectedValue = c.wmo3;
            }
        }

        public void SetSelectedLocation(Api.Location selected)
        {
            try
            {
                // Matches the displayed Name, so with duplicate names the first row wins. No match
                // returns -1, which clears the selection. Any exception, such as one from a null
                // argument, is swallowed.
                LocationList.SelectedIndex = LocationList.FindStringExact(selected.Name);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void LocationsContextMenu_Opening_1(object sender, CancelEventArgs e)
        {
            var x = (Api.Location) LocationList.SelectedItem;
            // Disables the menu instead of cancelling Opening. "Show in folder" can be used only
            // when the location has a file name and that file exists.
            LocationsContextMenu.Enabled = x != null && !string.IsNullOrEmpty(x.FileName) & System.IO.File.Exists(x.FileName);
        }

        private void ShowBusyImage()
        {
            // Disables every control that could start another search or change the country or
            // state while a search runs.
            this.tbPlzSearch.Enabled = false;
            this.cbCountries.Enabled = false;
            this.cbStates.Enabled = false;
            this.waitImg.Visible = true;
            this.btnPlzSearch.Enabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The map starts with MinZoom and MaxZoom of 2. mapSelector gets three resource strings,
        /// so indices 0 to 2 are valid in SetMapType. The only event hooked here is the context
        /// menu's Opening.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(GMapView));
            this.cbCountries = new System.Windows.Forms.ComboBox();
            this.Filter = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnNew = new System.Windows.Forms.Button();
            this.LocationList = new System.Windows.Forms.ListBox();
            this.LocationsContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showInFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.waitImg = new System.Windows.Forms.PictureBox();
            this.tbPlzSearch = new System.Windows.Forms.TextBox();
            this.btnPlzSearch = new System.Windows.Forms.Button();
            this.cbStates = new System.Windows.Forms.ComboBox();
            this.CountriesBinding = new System.Windows.Forms.BindingSource(this.components);
            this.CitiesBinding = new System.Windows.Forms.BindingSource(this.components);
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.Map = new GMap.NET.WindowsForms.GMapControl();
            this.mapSelector = new System.Windows.Forms.ComboBox();
            this.lbCoordinates = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.LocationsContextMenu.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.waitImg)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CountriesBinding)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CitiesBinding)).BeginInit();
            this.groupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbCountries
            // 
            resources.ApplyResources(this.cbCountries, "cbCountries");
            this.cbCountries.FormattingEnabled = true;
            this.cbCountries.Name = "cbCountries";
            // 
            // Filter
            // 
            resources.ApplyResources(this.Filter, "Filter");
            this.Filter.Name = "Filter";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnNew);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.LocationList);
            this.groupBox1.Controls.Add(this.Filter);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;

            // 
            // btnNew
            // 
            resources.ApplyResources(this.btnNew, "btnNew");
            this.btnNew.Name = "btnNew";
            this.btnNew.UseVisualStyleBackColor = true;
            // 
            // LocationList
            // 
            this.LocationList.ContextMenuStrip = this.LocationsContextMenu;
            this.LocationList.FormattingEnabled = true;
            resources.ApplyResources(this.LocationList, "LocationList");
            this.LocationList.Name = "LocationList";
            // 
            // LocationsContextMenu
            // 
            this.LocationsContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
                {
                    this.showInFolder
                });
            this.LocationsContextMenu.Name = "contextMenuStrip1";
            resources.ApplyResources(this.LocationsContextMenu, "LocationsContextMenu");
            this.LocationsContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.LocationsContextMenu_Opening_1);
            // 
            // showInFolder
            // 
            this.showInFolder.Name = "showInFolder";
            resources.ApplyResources(this.showInFolder, "showInFolder");
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.waitImg);
            this.groupBox3.Controls.Add(this.tbPlzSearch);
            this.groupBox3.Controls.Add(this.btnPlzSearch);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // waitImg
            // 
            resources.ApplyResources(this.waitImg, "waitImg");
            this.waitImg.Name = "waitImg";
            this.waitImg.TabStop = false;
            // 
            // tbPlzSearch
            // 
            resources.ApplyResources(this.tbPlzSearch, "tbPlzSearch");
            this.tbPlzSearch.Name = "tbPlzSearch";
            // 
            // btnPlzSearch
            // 
            this.btnPlzSearch.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            resources.ApplyResources(this.btnPlzSearch, "btnPlzSearch");
            this.btnPlzSearch.Name = "btnPlzSearch";
            this.btnPlzSearch.UseVisualStyleBackColor = true;
            // 
            // cbStates
            // 
            this.cbStates.FormattingEnabled = true;
            resources.ApplyResources(this.cbStates, "cbStates");
            this.cbStates.Name = "cbStates";
            // 
            // groupBox5
            // 
            this.groupBox5.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox5.Controls.Add(this.cbCountries);
            this.groupBox5.Controls.Add(this.cbStates);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // Map
            // 
            this.Map.Bearing = 0F;
            this.Map.CanDragMap = true;
            this.Map.EmptyTileColor = System.Drawing.Color.Navy;
            this.Map.GrayScaleMode = false;
            this.Map.HelperLineOption = GMap.NET.WindowsForms.HelperLineOptions.DontShowHelperLines;
            this.Map.LevelsKeepInMemmory = 5;
            resources.ApplyResources(this.Map, "Map");
            this.Map.MarkersEnabled = true;
            this.Map.MaxZoom = 2;
            this.Map.MinZoom = 2;
            this.Map.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionAndCenter;
            this.Map.Name = "Map";
            this.Map.NegativeMode = false;
            this.Map.PolygonsEnabled = true;
            this.Map.RetryLoadTile = 0;
            this.Map.RoutesEnabled = true;
            this.Map.ScaleMode = GMap.NET.WindowsForms.ScaleModes.Integer;
            this.Map.SelectedAreaFillColor = System.Drawing.Color.FromArgb(33, 65, 105, 225);
            this.Map.ShowTileGridLines = false;
            this.Map.Zoom = 0D;
            // 
            // mapSelector
            // 
            this.mapSelector.FormattingEnabled = true;
            this.mapSelector.Items.AddRange(new object[]
            {
                resources.GetString("mapSelector.Items"),
                resources.GetString("mapSelector.Items1"),
                resources.GetString("mapSelector.Items2")
            });
            resources.ApplyResources(this.mapSelector, "mapSelector");
            this.mapSelector.Name = "mapSelector";
            // 
            // lbCoordinates
            // 
            resources.ApplyResources(this.lbCoordinates, "lbCoordinates");
            this.lbCoordinates.Name = "lbCoordinates";
            // 
            // MapView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lbCoordinates);
            this.Controls.Add(this.mapSelector);
            this.Controls.Add(this.Map);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox1);
            this.Name = "GMapView";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.LocationsContextMenu.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.waitImg)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CountriesBinding)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CitiesBinding)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Adds postal-code search, map-provider persistence and name filtering to ViewModelBase.
    /// GMapView binds to it and reacts to its Locations.
    /// </summary>
    public class MapViewModel : ViewModelBase
    {
        private string _plz;

        public ReactiveCommand<int, Unit> ChangeMapProvider;

        public ReactiveCommand<Unit, Unit> Search;

        public MapViewModel(CountryModel countryModel, CitiesModel citiesModel, ConfigObj config, MeteoSynApi meteoSynApi) : base(countryModel, citiesModel, config, meteoSynApi)
        {
            Search = ReactiveCommand.Create(PlzSearch);

            var sched = RxApp.MainThreadScheduler;

            // WhenAnyValue also fires once on subscribe, so the provider value current at that
            // moment is written to ConfigObj straight away.
            this.WhenAnyValue(x => x.MapProvider).Subscribe(_ =>
            {
                ConfigObj.MapProvider = MapProvider;
            });

            // Null text is skipped. Throttle waits until typing pauses for 200 ms, so typing "Ber"
            // quickly filters once with "Ber". The main-thread scheduler delivers Locations on the
            // UI thread.
            this.WhenAnyValue(x => x.FilterText)
                .Where(s => s != null)
                .Throttle(TimeSpan.FromMilliseconds(200), sched)
                .Subscribe(_ =>
                {
                    var cities = FilterState();
                    try
                    {
                        // Case-insensitive substring match, so "ber" finds both "Berlin" and
                        // "Oberstdorf". Where is lazy: ToList inside the try is where a failing
                        // element throws. In that case the exception is printed, and Locations
                        // keeps its old list.
                        var b = cities.Where(f => f.Name.ToLower().Contains(FilterText.ToLower()));
                        Locations = b.ToList();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                });
            // Through the subscription above, this assignment also writes the value back to
            // ConfigObj.
            MapProvider = ConfigObj.MapProvider;
        }

        public string Plz
        {
            get => _plz;
            // Raises change notifications only when the new value differs from the stored one.
            set => this.RaiseAndSetIfChanged(ref _plz, value);
        }
    }
}
