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
    public partial class ListView2: UserControl, IViewFor<ListViewModel>, IActivatable {
        private readonly ConfigObj _conf;
        private readonly CreateView _createView;
        private Location _last;
        private Location previewLocation;

        public ListView2(ListViewModel vm, CreateView createView, ConfigObj conf) {
            _createView = createView;
            _conf = conf;
            InitializeComponent();
            LocationsGrid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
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


            StatesList.SelectionChangeCommitted += (s, e) => ViewModel.StateSelected.Execute(StatesList.Text).Subscribe();
            btnNew.Click += (s, e) => ViewModel.CreateNewWbv.Execute().Subscribe();

            LocationsGrid.MouseClick += (sender, args) => {
                try {
                    var point = new Point(args.X, args.Y);
                    var elementFromPoint = LocationsGrid.DisplayLayout.UIElement.ElementFromPoint(point);            
                    var row = (UltraGridRow)elementFromPoint.GetContext(typeof(UltraGridRow));
                    var location = (Location) row.ListObject;

                    if(args.Button == MouseButtons.Right) {
                        previewLocation = location;
                        LocationContextMenu.Show(LocationsGrid, point);
                        LocationContextMenu.Enabled = !String.IsNullOrEmpty(location.FileName) & System.IO.File.Exists(location.FileName);
                    }

                    if(args.Button == MouseButtons.Left) {
                        ViewModel.SelectedLocation = location;

                    }
                } catch (Exception) {
                }
            };


            ViewModel.LoadCountries.Execute().Subscribe(_ => {
                cbCountries.DataSource = ViewModel.Countries;
                cbCountries.ValueMember = "wmo3";
                cbCountries.DisplayMember = ViewModel.DisplayMember;
                StatesList.DataSource = ViewModel.States;
                cbCountries.SelectedValue = ViewModel.SelectedCountry;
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
            set { ViewModel = (ListViewModel)value; }
        }

        public ListViewModel ViewModel { get; set; }

        private void SetColumnsFormat(InitializeLayoutEventArgs e, string column, string format) {
            e.Layout.Bands[0].Columns[column].Format = format;
        }

        private void SetHAlignRight(InitializeLayoutEventArgs e, string column) {
            e.Layout.Bands[0].Columns[column].CellAppearance.TextHAlign = HAlign.Right;
        }

        private void SetSortComparerToDouble(InitializeLayoutEventArgs e, string column) {
            e.Layout.Bands[0].Columns[column].SortComparer = new DoubleComparer();
        }

        private void LocationsGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e) {
            LocationsGrid.BeginUpdate();
            SetVisibility();
            SetDisplayOrder();
            SetColWidths();
            LocationsGrid.DisplayLayout.Override.CellClickAction = CellClickAction.EditAndSelectText;
            SetFormat(e);
            LocationsGrid.EndUpdate();
        }

      protected override void Dispose(bool disposing) {
          if (disposing) {
              components?.Dispose();
          }
          base.Dispose(disposing);
      }
    }
}
