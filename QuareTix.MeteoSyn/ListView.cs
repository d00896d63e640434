/*
 * Shows locations in an Infragistics grid, filtered by country, state, text and, once a presenter
 * is attached, by data source. The constructor binds the controls to a ListViewModel through
 * ReactiveUI and loads the countries. AttachPresenter then adds the sources drop-down and sends
 * every filter change through UpdateCities, which asks the presenter for the filtered list and
 * puts back the active row. Giving the grid a new data source leads to
 * LocationsGrid_InitializeLayout, which sets hidden columns, order, widths, formats and the
 * unbound values. Left clicks reach both the view model and the presenter.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Windows.Forms;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Properties;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using ReactiveUI;
using Country = QuareTix.MeteoSyn.Api.Country;
using Location = QuareTix.MeteoSyn.Api.Location;

namespace QuareTix.MeteoSyn {
    public partial class ListView: UserControl, IViewFor<ListViewModel>, IActivatableView {
        private readonly ConfigObj _conf;
        private readonly CreateView _createView;
        private Location _last;
        /// <summary>
        /// The location under the last right click, kept so the context menu's show-in-folder item
        /// acts on that row.
        /// </summary>
        private Location previewLocation;

        public ListView(ListViewModel vm, CreateView createView, ConfigObj conf) {
            _createView = createView;
            _conf = conf;
            InitializeComponent();
            LocationsGrid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
            // Unbound columns that SetUnboundValues fills from each row's location; they have to
            // exist before the layout code looks them up by key.
            LocationsGrid.DisplayLayout.Bands[0].Columns.Add("G");
            LocationsGrid.DisplayLayout.Bands[0].Columns.Add("T");
            LocationsGrid.DisplayLayout.Bands[0].Columns.Add("From");
            LocationsGrid.DisplayLayout.Bands[0].Columns.Add("To");
            LocationsGrid.DisplayLayout.Bands[0].Columns.Add("File");
            GuiConfigurator.Instance.ConfigureControls(this);
            ultraCalcManager1.CalcFrequency = Infragistics.Win.UltraWinCalcManager.CalcFrequency.Manual;

            ViewModel = vm;

            // Bindings
            this.Bind(ViewModel,
                x => x.FilterText,
                x => x.Filter.Text);

            this.Bind(ViewModel,
                x => x.Countries,
                x => x.cbCountries.DataSource);

            this.Bind(ViewModel,
                x => x.Locations,
                x => x.CitiesBinding.DataSource);

            this.OneWayBind(ViewModel,
                x => x.StatesListVisible,
                x => x.StatesList.Visible);

            this.OneWayBind(ViewModel,
                x => x.FilterText,
                x => x.Filter.Text);


            // After AttachPresenter this event also calls UpdateCities, so a committed state goes
            // to both the view model and the presenter.
            StatesList.SelectionChangeCommitted += (s, e) => ViewModel.StateSelected.Execute(StatesList.Text).Subscribe();
            btnNew.Click += (s, e) => ViewModel.CreateNewWbv.Execute().Subscribe();

            LocationsGrid.MouseClick += (sender, args) => {
                try {
                    var point = new Point(args.X, args.Y);
                    // Hit-tests the click point to find the row element under it. If the lookup or
                    // the cast fails, for instance off any row, the empty catch drops the click.
                    var elementFromPoint = LocationsGrid.DisplayLayout.UIElement.ElementFromPoint(point);            
                    var row = (UltraGridRow)elementFromPoint.GetContext(typeof(UltraGridRow));
                    var location = (Location) row.ListObject;

                    if(args.Button == MouseButtons.Right) {
                        previewLocation = location;
                        LocationContextMenu.Show(LocationsGrid, point);
                        // The menu opens first and is then enabled only when the location names a
                        // file that exists on disk.
                        LocationContextMenu.Enabled = !String.IsNullOrEmpty(location.FileName) & System.IO.File.Exists(location.FileName);
                    }

                    if(args.Button == MouseButtons.Left) {
                        ViewModel.SelectedLocation = location;
                        // _presenter is null until AttachPresenter, so before that only the view
                        // model hears the selection.
                        _presenter?.PropagateSelectedCity(location);

                    }
                } catch (Exception) {
                }
            };


            // wmo3 is the value member, which is what lets SetSelectedCountry pick a country by
            // its wmo3 code.
            ViewModel.LoadCountries.Execute().Subscribe(_ => {
                cbCountries.DataSource = ViewModel.Countries;
                cbCountries.ValueMember = "wmo3";
                cbCountries.DisplayMember = ViewModel.DisplayMember;
                StatesList.DataSource = ViewModel.States;
                cbCountries.SelectedItem = ViewModel.SelectedCountry;
            });
            
            // fill LocationsGrid
            this.WhenAnyValue(x => x.ViewModel.Locations)
                .Subscribe(_ => {
                    LocationsGrid.BeginUpdate();
                    LocationsGrid.DataSource = ViewModel.Locations;
                    LocationsGrid.EndUpdate();
                });

            // Select item in LocationsGrid
            this.WhenAnyValue(x => x.ViewModel.SelectedLocation)
                .Where(s => s != null)
                .Subscribe(s => {
                    // Rows are matched by name first, and the ID decides only among duplicates.
                    // For example, two rows named alike with IDs 5 and 7 and a selected ID of 7
                    // activate the second. If no name matches, the active row stays as it is.
                    var rows = LocationsGrid.Rows.Where(r => r.Cells["name"].Value.ToString() == ViewModel.SelectedLocation.Name);
                    var row = rows.FirstOrDefault();
                    if(rows.Count() > 1) {
                        row = rows.Where(r => r.Cells["id"].Value.ToString() == ViewModel.SelectedLocation.ID.ToString()).FirstOrDefault();
                    }
                    if (row!=null) {
                        row.Activate();
                    }
            });

            this.WhenAnyValue(x => x.ViewModel.States)
                .Subscribe(_ => {
                    StatesList.DataSource = ViewModel.States;
                });

            cbCountries.SelectionChangeCommitted += (s, e) => ViewModel.SelectedCountry = (Country)cbCountries.SelectedItem;
      }
        object IViewFor.ViewModel {
            get { return ViewModel; }
            // Any value that is not a ListViewModel throws InvalidCastException here.
            set { ViewModel = (ListViewModel)value; }
        }

        public ListViewModel ViewModel { get; set; }

        /// <summary>
        /// Set only by AttachPresenter; cbSources and Sources are created there too, so members
        /// using them need it called first.
        /// </summary>
        private ListPresenter _presenter;
        private ComboBox cbSources;
        private SourcesCheckedListBox Sources;

        internal TextBox filter => Filter;

        /// <summary>
        /// The presenter gets the user's choices: country, state, text, data sources, station,
        /// "show in folder" and the Delete key on a station created by the user.
        /// </summary>
        public void AttachPresenter(ListPresenter presenter) {
            _presenter = presenter;
            // Placed 10 pixels right of StatesList inside groupBox5.
            cbSources = new ComboBox { Name = "cbSources", Location = new Point(StatesList.Right + 10, StatesList.Top), Width = 200 };
            // Sources belongs to the user control, not the group box, so its position adds
            // groupBox5's offset to sit just under cbSources. BringToFront puts it above the other
            // controls.
            Sources = new SourcesCheckedListBox(cbSources) { Name = "Sources", Visible = false, Width = 200, Location = new Point(groupBox5.Left + cbSources.Left, groupBox5.Top + cbSources.Bottom) };
            groupBox5.Controls.Add(cbSources);
            Controls.Add(Sources);
            Sources.BringToFront();
            cbSources.DropDown += (s, e) => Sources.DropDownOnClick();
            // BeginInvoke runs the refresh after the ItemCheck handling has returned, not inside
            // it.
            Sources.ItemCheck += (s, e) => BeginInvoke(new MethodInvoker(() => { Sources.SetDropDownAccordingToSelection(); UpdateCities(); }));
            Filter.TextChanged += (s, e) => UpdateCities();
            StatesList.SelectionChangeCommitted += (s, e) => UpdateCities();
            cbCountries.SelectionChangeCommitted += (s, e) => _presenter.CountrySelected((Country)cbCountries.SelectedItem);
            showInFolder.Click += (s, e) => _presenter.ShowInFolder(previewLocation);
            // Delete removes a row only when it is the active row, its file exists, and its
            // DSource contains the user-created marker. The user must also confirm. After that the
            // cities model and the country view are refreshed.
            LocationsGrid.KeyDown += (s, e) => {
                var location = LocationsGrid.ActiveRow?.ListObject as Location;
                if (e.KeyCode != Keys.Delete || location == null || !_presenter.LocationFileExists(location)
                    || location.DSource == null || !location.DSource.Contains(ConfigObj.UserCreatedFilesSymbol)) return;
                if (Api.Helper.MessageBoxHelper.ShowYesNoMessageBox(location.FileName, Resources.RS_SelektierteDateiZumLoeschenVorgeschlagenTitel) != DialogResult.Yes) return;
                _presenter.Delete(location);
                _presenter.RefreshCitiesModel();
                _presenter.RefreshSelectedCountryInView();
            };
        }

        private void UpdateCities() {
            // Before AttachPresenter nothing filters, and Sources does not exist yet.
            if (_presenter == null) return;
            // Remembered before rebinding and activated again by ID afterwards, because SetCities
            // replaces the rows.
            var selected = LocationsGrid.ActiveRow?.ListObject as Location;
            SetCities(_presenter.FilterCities(Filter.Text, (string)StatesList.SelectedItem, GetSelectedSourcesArrayString()));
            SetSelectedLocation(selected);
        }

        public void SetCountries(System.Collections.Generic.List<Country> countries) {
            cbCountries.DataSource = countries;
            cbCountries.ValueMember = "wmo3";
            // Uses _presenter, so it throws NullReferenceException if called before
            // AttachPresenter.
            cbCountries.DisplayMember = _presenter.GetDisplayMember();
        }

        public void ShowInterpolationButton(bool show) {
            btnNew.Visible = show;
        }

        public void SetSelectedCountry(Country country) {
            // A null country leaves the current selection unchanged.
            if (country != null) cbCountries.SelectedValue = country.wmo3;
        }

        /// <summary>
        /// Keeps the chosen state while it is in the new list.
        /// </summary>
        public void SetStates(System.Collections.Generic.List<string> states) {
            // For example, with "Bayern" selected and a new list holding "Bayern", it stays
            // selected. If the new list lacks it, the selection the new data source gives stays.
            var selected = StatesList.SelectedItem;
            StatesList.DataSource = states;
            if (selected != null && states.Contains((string)selected)) StatesList.SelectedItem = selected;
            // One state or none is not worth choosing, so the list is shown only when it has more
            // than one entry.
            StatesList.Visible = states.Count > 1;
        }

        public void RefreshFilters(System.Collections.Generic.List<Location> locations) {
            Sources.RefreshSources(locations);
        }

        public void SetCities(System.Collections.Generic.List<Location> cities) {
            LocationsGrid.BeginUpdate();
            // A new data source makes the grid lay out again, and that refills the unbound G, T,
            // From, To and File cells.
            LocationsGrid.DataSource = cities;
            LocationsGrid.EndUpdate();
        }

        public string[] GetSelectedSourcesArrayString() {
            return Sources.GetSelectedSourcesArrayString();
        }

        public void SetSelectedLocation(Location location) {
            if (location == null) return;
            // Rows match by ID, so the location passed in need not be the row's own object. A null
            // location or no match leaves the grid as it is.
            var row = LocationsGrid.Rows.FirstOrDefault(r => ((Location)r.ListObject).ID == location.ID);
            row?.Activate();
        }

        private void SetColumnsFormat(InitializeLayoutEventArgs e, string column, string format) {
            e.Layout.Bands[0].Columns[column].Format = format;
        }

        private void SetHAlignRight(InitializeLayoutEventArgs e, string column) {
            e.Layout.Bands[0].Columns[column].CellAppearance.TextHAlign = HAlign.Right;
        }

        private void SetSortComparerToDouble(InitializeLayoutEventArgs e, string column) {
            // Lat and Lon get a DoubleComparer so that sorting by them compares numbers.
            e.Layout.Bands[0].Columns[column].SortComparer = new DoubleComparer();
        }

        private void LocationsGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e) {
            LocationsGrid.BeginUpdate();
            SetVisibility();
            SetDisplayOrder();
            SetColWidths();
            // Replaces the RowSelect click action set in InitializeComponent.
            LocationsGrid.DisplayLayout.Override.CellClickAction = CellClickAction.EditAndSelectText;
            SetFormat(e);
            // Runs after the layout steps and fills every row of the new data source.
            SetUnboundValues();
            LocationsGrid.EndUpdate();
        }

        /// <summary>
        /// The unbound columns from each row's location: the irradiation in kWh/m²a (Gm is in
        /// Wh/m²a), the mean temperature, the first and last year of the period and the file.
        /// </summary>
        private void SetUnboundValues() {
            foreach (var row in LocationsGrid.Rows) {
                var location = (Location)row.ListObject;
                // For example, a Gm of 1150000 gives 1150, which the "####" format shows as 1150.
                row.Cells["G"].Value = location.Gm / 1000;
                row.Cells["T"].Value = location.Tm;
                row.Cells["From"].Value = location.GStart;
                row.Cells["To"].Value = location.GEnd;
                // Only the file name part is shown, without its folder.
                row.Cells["File"].Value = System.IO.Path.GetFileName(location.FileName);
            }
        }

      protected override void Dispose(bool disposing) {
          if (disposing) {
              // components owns the binding sources, calc manager, context menu and timer created
              // with it in InitializeComponent.
              components?.Dispose();
          }
          base.Dispose(disposing);
      }
    }
}
