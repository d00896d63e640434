/*
 * Backs a map screen for picking a location within a country. LoadCountries picks a country, which
 * moves the map Bounding to that country's extent. Search fills Marker with locations found by
 * city name or by postal code. MarkSelectedCity turns a chosen marker green and publishes the
 * replaced one so the view can swap markers. Setting Point recomputes PvGisEnabled from longitude,
 * and the map provider is chosen in the constructor from configuration. Properties set through
 * RaiseAndSetIfChanged notify bound views; Countries, LocationSearch, PvGisEnabled and MapProvider
 * are plain properties and do not.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using QuareTix.MeteoSyn.Api;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using ReactiveUI;

namespace QuareTix.MeteoSyn
{
    public class InterpolationViewModel : ReactiveObject
    {
        private readonly CountryModel _countryModel;
        private RectLatLng _bounding;
        private string _location;
        private GMapMarker _marked;
        private IList<Location> _marker;
        private GMapMarker _markerToRemove;
        private PointLatLng _point;
        private string _searchText;
        private Country _selectedCountry;
        private GMapMarker _selectedMarker;
        private string _state;
        private string _zipCode;
        private bool _IsWaiting;

        public bool IsWaiting
        {
            get { return _IsWaiting; }
            set { this.RaiseAndSetIfChanged(ref _IsWaiting, value); }
        }

        public InterpolationViewModel(CountryModel countryModel, ConfigObj config, MeteoSynApi meteoSynApi)
        {
            _countryModel = countryModel;
            // The provider index is read from the static ConfigObj.MapProvider, so the map is set
            // before any command exists.
            SetSelectedMap(ConfigObj.MapProvider);
            // Starts Search in city-name mode; false switches SearchIt to the postal-code
            // searcher.
            LocationSearch = true;

            MarkSelectedCity = ReactiveUI.ReactiveCommand.Create<GMapMarker>((GMapMarker item) =>
            {
                // On the first call nothing is marked yet, so only the green marker for item is
                // created.
                if (Marked != null)
                {
                    // The old marker is published for removal, and a red_small copy keeping its
                    // Tag and ToolTipText is pushed through SelectedMarker, so the view can put a
                    // plain marker back in its place.
                    MarkerToRemove = Marked;
                    var markerRemove = new GMarkerGoogle(Marked.Position, GMarkerGoogleType.red_small)
                    {
                        Tag = Marked.Tag,
                        ToolTipText = Marked.ToolTipText
                    };
                    Marked = markerRemove;
                    SelectedMarker = Marked;
                }
                // A new green marker is built rather than recolouring item; Tag and ToolTipText
                // are copied so the selection still identifies the same location.
                Marked = new GMarkerGoogle(item.Position, GMarkerGoogleType.green);
                Marked.Tag = item.Tag;
                Marked.ToolTipText = item.ToolTipText;

                SelectedMarker = Marked;
                // The tooltip text doubles as the displayed location name.
                Location = Marked.ToolTipText;
            });

            SetSpecificMarker = ReactiveUI.ReactiveCommand.Create((GMapMarker marker) =>
            {
                // Returns its input unchanged, so subscribers receive exactly the marker passed to
                // Execute.
                return marker;
            });

            SetMarker = ReactiveUI.ReactiveCommand.Create(() =>
            {
                // Places a green marker at the current Point, with an empty tooltip and a fresh
                // Guid tag so it cannot share a Tag with a searched marker.
                GMapMarker marker = new GMarkerGoogle(Point, GMarkerGoogleType.green);
                marker.ToolTipText = "";
                marker.Tag = Guid.NewGuid();
                Location l = new Location(); 
                l.Lat = Point.Lat; 
                l.Lon = Point.Lng; 
                l.Name = "new";
                l.Country = _countryModel.SelectedCountryHolder.wmo3;
                return marker;
            });

            LoadCountries = ReactiveUI.ReactiveCommand.Create(() =>
            {
                // Countries is filled before SelectedCountry is set, because the selection is
                // looked up in this list.
                Countries = _countryModel.CountriesWithWeatherFiles;
                var iso3 = meteoSynApi.GetSelectedCountry();

                // FirstOrDefault gives null when no country has a matching wmo3; the subscription
                // below filters out null, so Bounding keeps its previous value.
                SelectedCountry = Countries
                    .Where(c => c.wmo3 == iso3)
                    .FirstOrDefault();
            });

            this.WhenAnyValue(x => x.SelectedCountry)
                .Where(c => c != null)
                .Subscribe(_ =>
                {
                    // The extents are absolute differences, so the result does not depend on edge
                    // order; e.g. West 5, East 15, North 55, South 47 gives a rectangle anchored
                    // at (55, 5) that is 10 wide and 8 high.
                    Bounding countryB = _countryModel.GetBounding(this.SelectedCountry.wmo2);

                    double lonSize = Math.Abs(countryB.West - countryB.East);
                    double latSize = Math.Abs(countryB.North - countryB.South);
                    Bounding = new RectLatLng(countryB.North, countryB.West, lonSize, latSize);
                });

            this.Search = ReactiveUI.ReactiveCommand.Create(() => this.SearchIt());
        }

        public GMapMarker SelectedMarker
        {
            get { return _selectedMarker; }
            set {this.RaiseAndSetIfChanged( ref _selectedMarker, value);}
        }

        public string DisplayMember
        {
            get
            {
                // The UI culture's three-letter code is returned as is, except "spa", which
                // becomes "esp".
                if (System.Threading.Thread.CurrentThread.CurrentUICulture.ThreeLetterISOLanguageName == "spa")
                    return "esp";
                else
                    return System.Threading.Thread.CurrentThread.CurrentUICulture.ThreeLetterISOLanguageName;
            }
        }

        public GMapMarker Marked
        {
            get { return _marked; }
            set { this.RaiseAndSetIfChanged(ref _marked, value); }
        }

        public GMapMarker MarkerToRemove
        {
            get { return _markerToRemove; }
            set
            {
                this.RaiseAndSetIfChanged(ref _markerToRemove, value);
            }
        }

        public string Location
        {
            get { return _location; }
            set { this.RaiseAndSetIfChanged(ref _location, value); }
        }

        public string ZipCode
        {
            get { return _zipCode; }
            set { this.RaiseAndSetIfChanged(ref _zipCode, value); }
        }

        public string State
        {
            get { return _state; }
            set { this.RaiseAndSetIfChanged(ref _state, value); }
        }

        public String SearchText
        {
            get { return _searchText; }
            set
            {
                this.RaiseAndSetIfChanged(ref _searchText, value);
            }
        }

        public IList<Location> Marker
        {
            get { return _marker; }
            set { this.RaiseAndSetIfChanged(ref _marker, value); }
        }

        public bool LocationSearch { get; set; }

        public RectLatLng Bounding
        {
            get { return _bounding; }
            set { this.RaiseAndSetIfChanged(ref _bounding, value); }
        }

        #region Commands
        public ReactiveCommand<System.Reactive.Unit, GMapMarker> SetMarker { get; protected set; }

        public ReactiveCommand<GMapMarker, GMapMarker> SetSpecificMarker { get; protected set; }

        public ReactiveUI.ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> Search { get; protected set; }

        /// <summary>
        /// Load the countries that have weather files
        /// </summary>
        public ReactiveUI.ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> LoadCountries
        {
            get;
            protected set;
        }
        #endregion

        public ReactiveUI.ReactiveCommand<GMap.NET.WindowsForms.GMapMarker, System.Reactive.Unit> MarkSelectedCity { get; protected set; }

        public List<Country> Countries { get; set; }

        public Country SelectedCountry
        {
            get { return _selectedCountry; }
            set { this.RaiseAndSetIfChanged(ref _selectedCountry, value); }
        }

        public PointLatLng Point
        {
            get { return _point; }
            set
            {
                this.RaiseAndSetIfChanged(ref _point, value);
                // Runs after the notification for Point, on every change; PvGisEnabled raises no
                // notification of its own.
                PvGisEnabled = !LngOutsidePvgis();
            }
        }

        public bool PvGisEnabled { get; set; }

        public GMapProvider MapProvider { get; set; }

        /// <summary>
        /// Requires SelectedCountry to be set, since its wmo2 is read inside both background tasks.
        /// </summary>
        private async void SearchIt()
        {
            // IsWaiting stays true until the awaited search finishes, letting the view show a busy
            // state.
            IsWaiting = true;

            if (LocationSearch)
            {
                var citySearch = new CitySearcher();
                // The search runs on the thread pool; if the searcher returns null, the ?.
                // operator leaves Marker null rather than an empty list.
                Marker = await System.Threading.Tasks.Task.Run(() => citySearch.SearchLocationFor(this.SelectedCountry.wmo2, this.SearchText)?.Select(p => p.MeteoSynLocation).ToList());
            }
            else
            {
                var pcs = new PostalCodeSearcher();
                var loc = await System.Threading.Tasks.Task.Run(() => pcs.SearchLocationFor(this.SelectedCountry.wmo2, this.SearchText));
                // The postal-code search yields a single location, wrapped in a list so Marker has
                // the same shape in both modes.
                Marker = new List<Location>() { loc };
            }
            IsWaiting = false;
        }

        internal void SetSelectedMap(int provider)
        {
            // 0 is OpenStreetMap, 1 is Bing road, 2 is Bing satellite; any other value falls back
            // to OpenStreetMap.
            switch (provider)
            {
                case 0:
                    MapProvider = OpenStreetMapProvider.Instance;
                    break;
                case 1:
                    MapProvider = BingMapProvider.Instance;
                    break;
                case 2:
                    MapProvider = BingSatelliteMapProvider.Instance;
                    break;
                default:
                    MapProvider = OpenStreetMapProvider.Instance;
                    break;
            }
        }

        private bool LngOutsidePvgis()
        {
            // Longitudes from -22 to 119 inclusive count as inside: -22 is not below -22, so it is
            // inside, while 120 is outside and disables PvGis.
            return _point.Lng > 119D | _point.Lng < -22D;
        }
    }
}
