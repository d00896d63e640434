/*
 * Shows weather stations on a GMap.NET map view and keeps the shared country and city models in
 * step with what the user clicks. Each marker's Tag holds a location ID, and MarkSelectedCity
 * parses that ID back into a Guid to find the station. The `marked` field remembers the green
 * "selected" marker between clicks. PostalCodeSearch stores its result in
 * `_postalCodeSearchResult` for SearchSuccess to read. CountryIsUpdated events, registered in the
 * constructor, and ShowView both reload cities through SetCitiesInViewForSelectedCountry.
 * Selection changes are published as LocationIsSelected events.
 */
using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;

using QuareTix.MeteoSyn.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace QuareTix.MeteoSyn
{
    public class GMapPresenter : LocationPresenterBase, IPresenter
    {
        private readonly GMapView _view;
        private ConfigObj _config;
        private readonly WebHelper _webHelper;
        private Location _postalCodeSearchResult;
        /// <summary>
        /// The marker currently drawn in green as the selected station, or null before the first
        /// click. On the next click it is redrawn as a small red marker before a new green one
        /// replaces it.
        /// </summary>
        private GMapMarker marked;

        /// <summary>
        /// constructor
        /// </summary>
        public GMapPresenter(GMapView view, ICountryModel countryModel, ICitiesModel citiesModel, IMeteoSynApi meteoSynApi
            , ConfigObj config, WebHelper webHelper )
            : base(countryModel, citiesModel, meteoSynApi)
        {
            _view = view;
            _config = config;
            _webHelper = webHelper;

            _view.AttachPresenter(this);
            _view.SetCountries(countryModel.CountriesWithWeatherFiles);
            // Each CountryIsUpdated event reloads the cities for the event's country code. An
            // empty code falls back to the selected location's country.
            DomainEvents.Register<CountryIsUpdated>(s =>
            {
                SetCitiesInViewForSelectedCountry(s.CountryCode);
            });

            _view.SetMapType(ConfigObj.MapProvider);
        }

        ~GMapPresenter()
        {
            _view.Dispose();
        }

        public void AllowInterpolation(bool withInterpolation)
        {
            _view.ShowInterpolationButton(withInterpolation);
        }

        /// <summary>
        /// Declared with `new`, so this hides the base method instead of overriding it. A call
        /// through a LocationPresenterBase reference runs the base version, which neither clears
        /// the map nor refreshes the view.
        /// </summary>
        public new void CountrySelected(string selectedCountry)
        {
            _view.ClearMap();
            base.CountrySelected(selectedCountry);
            SetSelectedCountryInView();
        }

        public List<Location> GetCitiesInBorder(Border border)
        {
            return new CitiesInBorder(CityModel.Cities, border);
        }

        public void MarkSelectedCity(GMapMarker item)
        {
            // Yellow markers, placed by the two-argument MarkCity, are ignored on click. If the
            // item is not a GMarkerGoogle, `as` yields null and the property access throws; the
            // empty catch swallows that, and processing goes on.
            try
            {
                if ((item as GMarkerGoogle).Type == GMarkerGoogleType.yellow) return;
            }
            catch (Exception)
            {
            }

            // The clicked marker is swapped for a green copy, and the previous green marker goes
            // back to small red. The visual swap happens even if no station is found for the tag
            // below.
            _view.RemoveMarker(item);

            if (marked != null)
            {
                _view.RemoveMarker(marked);
                var normal = new GMarkerGoogle(marked.Position, GMarkerGoogleType.red_small);
                // The restored marker takes the Tag of the previously marked one, not of the
                // clicked item.
                normal.Tag = marked.Tag;
                normal.ToolTipText = marked.ToolTipText;
                _view.SetMarker(normal);
            }

            marked = new GMarkerGoogle(item.Position, GMarkerGoogleType.green);
            marked.Tag = item.Tag;
            marked.ToolTipText = item.ToolTipText;

            _view.SetMarker(marked);
            
            // The Tag must be a value whose string form parses as a Guid, as the city.ID stored by
            // MarkCity does. A null Tag or a non-Guid string throws here.
            var id = new Guid(item.Tag.ToString());
            var city = CityModel.GetAllLocations().Where(l => l.ID == id).FirstOrDefault();

            if (city == null) 
		        return;

            // When the clicked station belongs to another country, the model switches country.
            // MarkNearestCities then clears the map and redraws the ten nearest stations around
            // it.
            var countryChanged = CityModel.SelectedLocationHolder.Country != city.Country;

            if (countryChanged)
            {
                CountryModel.SetSelectedCountryHolder(city.Country);
                SetSelectedCountryInView();
                _view.SetCities(CityModel.Cities);
                MarkNearestCities(city);
            }

            // The event is raised before SelectedLocationHolder is assigned, so handlers that read
            // the model during the event still see the previous location.
            DomainEvents.Raise<LocationIsSelected>(new LocationIsSelected { Location = city });
            CityModel.SelectedLocationHolder = city;
            _view.SetCityFromGuid(id);
        }

        public void HideView(object s, EventArgs e)
        {
            _view.Hide();
        }

        /// <summary>
        /// A main city gets a green marker, any other a small red one. The map is cleared first
        /// only when clearMap is true.
        /// </summary>
        public void MarkCity(Location city, bool main = false, bool clearMap = false)
        {
            if (clearMap) _view.ClearMap();

            var location = new PointLatLng(city.Lat, city.Lon);
            var marker = main ? new GMarkerGoogle(location, GMarkerGoogleType.green) : new GMarkerGoogle(location, GMarkerGoogleType.red_small);

            marker.ToolTipText = city.Name;

            // Debug
            if (FeatureToggle.IsOn("debug"))
                marker.ToolTipText = city.Name + Environment.NewLine + Math.Round(city.Gm / 1000).ToString() + " kW/m²";

            marker.Tag = city.ID;
            _view.SetMarker(marker);
        }
        public void MarkCity(Location city, GMarkerGoogleType marker)
        {
            var location = new PointLatLng(city.Lat, city.Lon);
            // Always draws a yellow marker, which MarkSelectedCity ignores when it is clicked.
            var mapMarker = new GMarkerGoogle(location, GMarkerGoogleType.yellow);

            mapMarker.ToolTipText = city.Name;
            mapMarker.Tag = city.ID;
            _view.SetMarker(mapMarker);
        }
        public List<Location> MarkNearestCities(Location loc)
        {
            var ncf = new NearestCities();
            // Asks for the ten stations nearest to loc across all countries, not only the selected
            // one.
            var nearest = ncf.GetNearest(loc, CityModel.GetAllLocations(), 10);

            // Filtering runs only when the results span more than one country, judged against the
            // first result's country. For example, if ten results include NaN proximities at
            // indices 3 and 7, eight stations remain.
            if (nearest.Any(n => n.Country != nearest.FirstOrDefault().Country))
            {
                // hack: remove wrong suggestions (message north korea, if loc is in south korea)
                var wrongSuggestions = new List<int>();

                var comp = new NearestCities.DistanceComparer(loc);
                for (int i = 0; i < nearest.Count; i++)
                {
                    // A distance that failed to converge flags the entry as a wrong suggestion;
                    // indices are collected and removed afterwards.
                    if (double.IsNaN(comp.Proximity(nearest[i], loc)))
                    {
                        wrongSuggestions.Add(i);
                    }
                }

                if (wrongSuggestions.Count > 0)
                {
                    // Keeps each entry whose position is not in the collected index list.
                    nearest = nearest.Where((l, idx) => !wrongSuggestions.Any(idxWrong => idx == idxWrong)).ToList();
                }
            }
            _view.ClearMap();

            foreach (var city in nearest)
            {
                MarkCity(city);
            }

            // The reference location is drawn last, after the red markers of its neighbours, and
            // the list returned is the filtered one.
            MarkCity(loc, GMarkerGoogleType.blue);
            _view.Center();
            return nearest;
        }

        public async Task PostalCodeSearch(Country country, string text)
        {
            DomainEvents.Raise<Notice>(new Notice { Message = string.Empty });
            // The search runs only for text of two or more characters. The busy image is hidden
            // afterwards whether or not anything was found.
            if (text.Length > 1)
            {
                var pcs = new PostalCodeSearcher();
                // The search runs on the thread pool to keep the UI responsive. When called from
                // the UI thread, the code after the await resumes on that thread.
                var result = await Task.Run(() => pcs.SearchLocationFor(country.wmo2, text));

                // A null result leaves the previous `_postalCodeSearchResult` and the map
                // unchanged.
                if (result != null)
                {
                    _postalCodeSearchResult = result;
                    SearchSuccess();
                }
            }
            _view.HideBusyImage();
        }

        public void SetBoundingForSelectedCountry()
        {
            if (CountryModel.SelectedCountryHolder == null) return;

            var bounding = CountryModel.GetBoundingForSelectedCountry();
            // RectLatLng takes the top-left latitude and longitude plus a width and height in
            // degrees. For West 5, East 15, North 55, South 47, the rect starts at (55, 5) and is
            // 10 wide and 8 high.
            double width = Math.Abs(bounding.West - bounding.East);
            double height = Math.Abs(bounding.North - bounding.South);
            var rect = new RectLatLng(bounding.North, bounding.West, width, height);
            _view.SetBounding(rect);
        }

        public void SetParent(TabPage parent)
        {
            _view.Parent = parent;
        }

        /// <summary>
        /// Die in [LocationPresenterBase,Informationen des Ortes] zu letzt angezeigten Ort auf der Karte anzeigen.
        /// </summary>
        public void SetSelectedCity(Location location)
        {
            CityModel.SelectedLocationHolder = location;
            DomainEvents.Raise<LocationIsSelected>(new LocationIsSelected { Location = location });

            // The map is cleared so only the selected station's green marker remains.
            _view.ClearMap();
            MarkCity(location, true);
            _view.Center();
        }

        public void SetSelectedCountryInView()
        {
            if (CountryModel.SelectedCountryHolder == null) return;

            // The cities load synchronously here, but the view updates are queued with
            // BeginInvoke. The check below therefore runs before the view has been refreshed.
            CityModel.GetCitiesFor(CountryModel.SelectedCountryHolder.wmo3);
            _view.BeginInvoke(new MethodInvoker(() =>
            {
                _view.SetSelectedCountry(CountryModel.SelectedCountryHolder);
                _view.SetCities(CityModel.Cities);
                _view.SetStates(CityModel.States);
                SetBoundingForSelectedCountry();
            }));

            // If the selected location's name is not among the new country's cities, the first
            // city of that country becomes the selection.
            if (CityModel.Cities.Any()
                && CityModel.Cities.Find(x => x.Name == CityModel.SelectedLocationHolder.Name) == null)
            { // selected location is not in members of selected country
                SetSelectedCity(CityModel.Cities[0]);
            }
        }

        public void SetSelectedLocationInView()
        {
            if (CityModel.SelectedLocationHolder == null) return;

            _view.BeginInvoke(new MethodInvoker(() =>
            {
                _view.SetSelectedLocation(CityModel.SelectedLocationHolder);
            }));
        }

        public void ShowSearchResults(Location loc)
        {
            if (loc == null)
            {
                DomainEvents.Raise<Notice>(new Notice { Message = Properties.Resources.RS_ZipNotFound });
                _view.HideBusyImage();
                return;
            }
            var nearestCities = new NearestCities();
            // Only the ten cities of the current country nearest to loc are listed; no markers are
            // drawn.
            var cities = nearestCities.GetNearest(loc, CityModel.Cities, 10);

            MessageBus<NotBusyMessage>.Instance.SendMessage(this, new NotBusyMessage());
            _view.SetCities(cities);
        }

        public void ShowView()
        {
            _view.SetOnline();
            _view.Show();
            SetCitiesInViewForSelectedCountry(CountryModel.SelectedCountryHolder.wmo3);
        }

        public void ViewIsEntered()
        {
            _view.SetCountries(CountryModel.CountriesWithWeatherFiles);
        }

        /// <summary>
        /// Der zur Postleitzahl nächste Ort wird auf einer Karte markiert.
        /// </summary>
        private void SearchSuccess()
        {
            MarkNearestCities(_postalCodeSearchResult);

            _view.SearchSuccess();
        }

        private void SetCitiesInViewForSelectedCountry(string iso3)
        {
            // An empty code falls back to the country of the currently selected location.
            if (iso3 == string.Empty)
            {
                iso3 = CityModel.SelectedLocationHolder.Country;
            }

            CityModel.GetCitiesFor(iso3);

            // The city list is replaced only when the country has cities; otherwise the previous
            // list stays visible.
            if (CityModel.Cities.Count > 0)
            {
                _view.SetCities(CityModel.Cities);
            }

            // An exception in any of the three updates skips the ones after it and is swallowed.
            try
            {
                SetSelectedCountryInView();
                SetSelectedLocationInView();
                SetBoundingForSelectedCountry();
            }
            catch
            {
            }
        }

        public void SaveMapProvider(int name)
        {
            // Writes the static config value that the constructor reads. The map type already
            // shown is not changed.
            ConfigObj.MapProvider = name;
        }
    }
}
