/*
 * Drives a map-based screen where the user finds or clicks a location, then turns that location
 * into an imported weather file (WBV). Searches by city name, postal code, JSON input or a map
 * click fill `_foundLocations` or a marker. The geo web service then resolves country, name, time
 * zone and altitude. Weather data come from several sources: monthly values typed into a
 * data-import dialog, or hourly data fetched from PVGIS, NREL, Solcast, SolarAnywhere or another
 * TMY web API. Every creation path ends by importing the file, mapping its header to a `Location`,
 * and calling `WbvCreated`, which selects the new station and closes the parent dialog. The flags
 * `_errorOccurred` and `wbvCreationInProgress`, and the field `_newLocation`, carry state between
 * the async creation steps and that final step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Helper;
using QuareTix.MeteoSyn.Api.Infrastructure;
using QuareTix.MeteoSyn.Api.Models.Bing;
using QuareTix.MeteoSyn.Models;
using QuareTix.MeteoSyn.Properties;
using QuareTix.MeteoSyn.Views;
using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using log4net;
using Newtonsoft.Json;
using BravoMex.Common;

using LocationWithHourlyValues = QuareTix.MeteoSyn.Api.LocationWithHourlyValues;
using LocationWithMonthlyValues = QuareTix.MeteoSyn.Api.LocationWithMonthlyValues;
using GeoPoint = QuareTix.MeteoSyn.Api.GeoPoint;

namespace QuareTix.MeteoSyn
{
    public class GMapInterpolationPresenter : LocationPresenterBase, IPresenter
    {
        /// <summary>
        /// The IGeoService Interface provides all methods of meteo.plus and vesgeo. In this Instance only
        /// Methods of vesgeo are used.
        /// </summary>
        private readonly IGeoWebServices _geoservice;

        /// <summary>
        /// View this presenter attaches itself to in the constructor; every search, marker and
        /// location result is pushed into it.
        /// </summary>
        private readonly GMapInterpolationView _view;
        private readonly IWbvCreator _wbvCreator;
        private readonly ConfigObj _config;
        private readonly WbvLocationModel _wbvLocationModel;
        private readonly WebHelper webHelper;

        /// <summary>
        /// One import view instance is kept for the presenter's lifetime; `ShowDataInput` builds a
        /// new import presenter on this same view each time.
        /// </summary>
        private readonly DataImportView _dataImportView = new DataImportView();
        /// <summary>
        /// Country currently shown. `SetSelectedCountry` compares its `wmo3` against a new code to
        /// decide whether the map bounds must be re-fitted.
        /// </summary>
        private Country _country;
        private IDataImportPresenter _dataImportPresenter;
        /// <summary>
        /// Results of the latest city or postal-code search. `ShowFoundLocations` draws them and
        /// `SelectedLocation` looks up IDs in them.
        /// </summary>
        private IList<Location> _foundLocations;
        /// <summary>
        /// Location produced by the latest WBV creation. `WbvCreated` reads it, and the NREL path
        /// reads it to detect a failed import.
        /// </summary>
        private Location _newLocation;
        private CreateView _parent;
        private Location _postalCodeSearchResult;
        /// <summary>
        /// The single green selection marker. It is created on first use and moved afterwards, and
        /// its tooltip is read back as the location name by `GetLocationNameFromMarker`.
        /// </summary>
        private GMapMarker marked;
        /// <summary>
        /// Set by the creation steps on failure; `NoErrorOcurred` reads it and clears it in one
        /// step.
        /// </summary>
        private bool _errorOccurred;
        /// <summary>
        /// Re-entry guard: while true, both `PrepareWBVCreation` overloads return at once, so a
        /// second OK click cannot start a parallel creation.
        /// </summary>
        private bool wbvCreationInProgress;
        public static ILog log = LogManager.GetLogger(typeof(GMapInterpolationPresenter));


        /// <summary>
        /// Filled in `ShowFoundLocations` for a single search hit, and replaced by the geo API's
        /// status object after a successful reverse search.
        /// </summary>
        public GeoWebServices.GeoWebServiceRequestStatus RequestStatus = new GeoWebServices.GeoWebServiceRequestStatus();

        public GMapInterpolationPresenter(
            GMapInterpolationView view,
            ICountryModel countryModel,
            WbvLocationModel wbvLocationModel,
            ICitiesModel citiesModel,
            IMeteoSynApi meteoSynApi,
            WebHelper _webHelper,
            IWbvCreator wbvCreator,
            ConfigObj config,
            IGeoWebServices geoservice)
            : base(countryModel, citiesModel, meteoSynApi)
        {
            // Any failure during setup is reported in a message box together with the stack trace,
            // instead of escaping to the code that builds the presenter.
            try
            {
                _wbvLocationModel = wbvLocationModel;
                var countries = countryModel.AllCountries;
                webHelper = _webHelper;
                _wbvCreator = wbvCreator;
                _config = config;
                _geoservice = geoservice;

                _view = view;
                // The view is given this presenter before the country list and selection are set,
                // so its handlers can call back while it fills its controls.
                _view.AttachPresenter(this);
                _view.SetCountries(countries);

                // Without a selected country in the model, the view starts on the fixed code
                // "DEU".
                var selectedCountryWMO3 = countryModel.SelectedCountryHolder == null ? "DEU" : countryModel.SelectedCountryHolder.wmo3;
                _view.SetSelectedCountry(selectedCountryWMO3);
                _view.SetMapType(ConfigObj.MapProvider);

            }
            catch (Exception e)
            {
                MessageBoxHelper.ShowErrorMessageBox(e + e.StackTrace);
            }
        }


        #region GUI-Manipulation

        public void CitySearch(Country country, string text)
        {
            // Texts of zero or one character do not query the service; they only hide the busy
            // image the view shows while searching.
            if (text.Length > 1)
            {
                // Runs synchronously on the calling thread. An empty list comes back when the
                // service returns no value, and `CitySearchCompleted` then shows "nothing found".
                var foundLocations = SearchCities(country, text);
                _foundLocations = foundLocations;

                CitySearchCompleted();
            }
            else
            {
                _view.HideBusyImage();
            }
        }

        public void SetBounding()
        {
            // With no selected country, the first country that has weather files becomes the
            // selection, so the bounds below always refer to some country.
            if (CountryModel.SelectedCountryHolder == null)
            {
                CountryModel.SelectedCountryHolder = CountryModel.CountriesWithWeatherFiles.First();
            }

            var bounding = CountryModel.GetBoundingForSelectedCountry();
            // `RectLatLng` takes the top-left corner plus a longitude span and a latitude span.
            // For example, West 5.9, East 15.0, North 55.1 and South 47.3 give width 9.1, height
            // 7.8 and a corner at (55.1, 5.9).
            var width = Math.Abs(bounding.West - bounding.East);
            var height = Math.Abs(bounding.North - bounding.South);
            var rect = new RectLatLng(bounding.North, bounding.West, width, height);
            _view.SetBounding(rect);
        }

        public void CloseParent()
        {
            // `_parent` is only set by the `CreateView` overload of `SetParent`; the `TabPage`
            // overload leaves it unset.
            _parent.Close();
        }

        public void CountrySelected()
        {
            // Re-sends the stored country to the view; without a stored country it does nothing.
            if (_country != null)
            {
                _view.SetSelectedCountry(_country.wmo3);
            }
        }

        public void CountrySelected(Country country)
        {
            if (country == null) return;
            // The old markers are removed before the map is re-fitted to the new country's bounds,
            // which are looked up by its two-letter `wmo2` code.
            _view.ClearMap();
            _country = country;
            var bounding = CountryModel.GetBounding(_country.wmo2);
            var width = Math.Abs(bounding.West - bounding.East);
            var height = Math.Abs(bounding.North - bounding.South);
            var rect = new RectLatLng(bounding.North, bounding.West, width, height);
            _view.SetBounding(rect);
        }

        public void CreateWbvFromDataImportValues(Location loc)
        {
            // Acts only when the import presenter created by `ShowDataInput` holds values. The
            // name, state and postal code chosen on the map overwrite those in the imported data
            // before creation starts.
            _dataImportPresenter.GetDataImportValues().IfSome(
                import =>
                {
                    import.location.State = loc.State;
                    import.location.Name = loc.Name;
                    import.location.PCode = loc.PCode;
                    PrepareWBVCreation(import);
                }
                );
        }

        public ICollection<Country> GetListOfCountries()
        {
            return CountryModel.AllCountries;
        }

        public void HideView(object s, EventArgs e)
        {
           
        }

        public void NewMapLocation(string newloc)
        {
            // The string is a JSON-serialized `Location`. A null result or invalid coordinates end
            // the method with the "nothing found" message.
            var location = JsonConvert.DeserializeObject<Location>(newloc);
            if (location == null || !location.IsValidGeoPoint())
            {
                _view.SetInfoMessage(Resources.RS_NothingFound);
                return;
            }

            try
            {
                // An empty code from the service keeps the country that came with the JSON. A
                // failing lookup is only logged, and the location is still shown.
                var countryCode_WMO2 = _geoservice.GetCountryCode(location);
                if (countryCode_WMO2 != string.Empty)
                {
                    location.Country = CountryModel.Iso2ToIso3(countryCode_WMO2);
                }
            }
            catch (System.Exception ex)
            {
                log.Info("getcountry code failed", ex);
            }

            // A fresh ID is assigned so the location can be told apart from earlier results.
            location.ID = Guid.NewGuid();
            _view.SetLocation(location);
            _view.SetSelectedCountry(location.Country);
        }

        public void PostalCodeSearch(Country _country, string text)
        {
            if (text.Length > 1)
            {
                // `SearchLocation` falls back to an empty `Location`, so a miss still reaches
                // `PostalCodeSearchCompleted`, where its empty `Name` triggers the "zip not found"
                // message.
                _postalCodeSearchResult = SearchLocation(_country, text);
                if (_postalCodeSearchResult != null)
                {
                    PostalCodeSearchCompleted();
                }
            }
            else
            {
                _view.HideBusyImage();
            }
        }

        /// <summary>
        /// Expects a previous search to have filled `_foundLocations`. The ID text is wrapped in
        /// braces so the `Guid` constructor reads it in braced form.
        /// </summary>
        public bool SelectedLocation(string id)
        {
            var found = false;
            // The loop does not stop at a hit, so with duplicate IDs the last match is the one
            // shown. The result is true if any location matched.
            foreach (var location in _foundLocations)
            {
                if (location.ID.Equals(new Guid("{" + id + "}")))
                {
                    // Location countries are two-letter codes here, converted to three-letter
                    // codes before `SetSelectedCountry` compares them with `_country`.
                    SetSelectedCountry(CountryModel.Iso2ToIso3(location.Country));
                    _view.SetLocation(location);
                    found = true;
                }
            }
            return found;
        }

        public void SetParent(TabPage parent)
        {
            // Only sets the view's parent. `CloseParent` and `SetParentWidth` need the
            // `CreateView` overload below.
            _view.Parent = parent;
        }

        public void SetParent(CreateView parent)
        {
            _parent = parent;
            _view.Parent = parent;
        }

        public void SetParentWidth(int width)
        {
            _parent.setWidth(width);
        }

        public void SetToContryHolder()
        {
            _country = CountryModel.SelectedCountryHolder;
        }

        public void ShowDataInput(Location location)
        {
            try
            {
                // The data source is set to the station resource text before the location is
                // wrapped for the import dialog.
                location.DSource = Resources.InterpolationPresenter_ShowDataInput_Station;
                var import = new LocationWithMonthlyValues { location = location };

                // Handlers are removed from the previous import presenter before it is replaced,
                // so its OK and Cancel no longer call back into this presenter.
                if (_dataImportPresenter != null)
                {
                    _dataImportPresenter.InputOkClick -= DataInputOkClick;
                    _dataImportPresenter.InputCancelClick -= DataImportCancelClick;
                }
                _dataImportPresenter = new DataImportPresenter(_dataImportView, import);
                _dataImportPresenter.InputOkClick += DataInputOkClick;
                _dataImportPresenter.InputCancelClick += DataImportCancelClick;

                _view.AttachDataImportView(_dataImportView);
            }
            catch (Exception e)
            {
                // Failures while building the import dialog are only logged at debug level; the
                // dialog is then not attached.
                log.Debug(e);
                log.Debug(e.Message);
            }
        }

        public void ShowView()
        {
            // Resets the screen each time it is shown: hides the import view, clears info text and
            // markers, applies the configured map provider and re-fits the map to the selected
            // country.
            if (_dataImportView != null)
            {
                _dataImportView.Visible = false;
            }

            _view.ClearInfoText();
            _view.SetSelectedMap(ConfigObj.MapProvider);
            _view.ConfigGui();
            _view.SetOnline();
            _view.Visible = true;
            _view.ClearMap();
            SetBounding();
        }

        private bool AreWeOnline()
        {
            return webHelper.MapServerIsReachable();
        }

        private void DataImportCancelClick()
        {
            _dataImportView.Hide();
        }

        private void DataInputOkClick(LocationWithMonthlyValues locationwithmonthlyvalues)
        {
            PrepareWBVCreation(locationwithmonthlyvalues);
        }

        private void SearchCity(Country country, string text)
        {
            // Same query as `SearchCities`, but the result is stored in `_foundLocations` instead
            // of being returned.
            var a = _geoservice.SearchLocationFor(country.wmo2, text);
            _foundLocations = a.ValueOrDefault(new List<Location>());
        }

        private IList<Location> SearchCityAsync(Country country, string text)
        {
            var a = _geoservice.SearchLocationFor(country.wmo2, text);
            return a.ValueOrDefault(new List<Location>());
        }

        private IList<Location> SearchCities(Country country, string text)
        {
            var a = _geoservice.SearchLocationFor(country.wmo2, text);
            return a.ValueOrDefault(new List<Location>());
        }

        private Location SearchLocation(Country country, string plz)
        {
            var a = _geoservice.PostalCodeSearch(country, plz);
            // Returns an empty `Location` rather than null when the service yields no value.
            return a.ValueOrDefault(new Location());
        }

        /// <summary>
        /// This method does four basic taks:
        /// 1. Determining position for the city on the map
        /// 2. Creating a Marker using Google Maps API
        /// 3. Setting a MarkerText
        /// 4. Tag the city with the given id as a hidden anchor, which allows to later identify value. It will be used to identify the marker back to the weatherstation.
        /// </summary>
        /// <param name="city"></param>
        /// <param name="main">Determines the icon of the marker.</param>
        public void MarkCity(Location city, bool main = false)
        {
            // A green marker is used for the main location and a red one for every other hit. The
            // tooltip shows the name, and `Tag` keeps the ID so a marker can be matched back to
            // its `Location`.
            var loc = new PointLatLng(city.Lat, city.Lon);
            var marker = main
                ? new GMarkerGoogle(loc, GMarkerGoogleType.green)
                : new GMarkerGoogle(loc, GMarkerGoogleType.red);
            marker.ToolTipText = city.Name;
            marker.Tag = city.ID;
            _view.SetMarker(marker);
        }

        private void CitySearchCompleted()
        {
            // A list whose first entry is null counts as no result, just like an empty list.
            if (_foundLocations != null && _foundLocations.Count > 0 && _foundLocations[0] != null)
            {
                _view.ChangeOkButtonEnabled(true);
                ShowFoundLocations();
            }
            else
            {
                _view.SetInfoMessage(Resources.RS_NothingFound);
            }
            _view.HideBusyImage();
        }

        private void PostalCodeSearchCompleted()
        {
            if (_postalCodeSearchResult != null && !string.IsNullOrEmpty(_postalCodeSearchResult.Name))
            {
                _view.ChangeOkButtonEnabled(true);
                // Postal-code hits get a new ID and become the only entry of `_foundLocations`, so
                // selection works the same way as for city searches.
                _postalCodeSearchResult.ID = Guid.NewGuid();
                _foundLocations = new List<Location>() { _postalCodeSearchResult };
                ShowFoundLocations();
            }
            else
            {
                _view.SetInfoMessage(Resources.RS_ZipNotFound);
            }
            _view.HideBusyImage();
        }

        private void ShowFoundLocations()
        {
            // Both guards mirror `CitySearchCompleted`: nothing is drawn for no results or for a
            // single null entry.
            if (_foundLocations == null || _foundLocations.Count == 0) return;
            if (_foundLocations.Count == 1 && _foundLocations[0] == null) return;
            _view.SetSearchResultLocationInfosInTextfields(_foundLocations);
            _view.ClearMap();
            foreach (var location in _foundLocations)
            {
                MarkCity(location);
            }

            // Only a single hit is put into the location fields directly. The request flags record
            // which of name, postcode and state came back non-empty.
            if (_foundLocations.Count == 1)
            {
                var la = _foundLocations[0];
                if (la != null)
                {
                    RequestStatus.RequestedAddress = true;
                    RequestStatus.RequestedPostcode = true;
                    RequestStatus.RequestedState = true;
                    RequestStatus.GotAddress = !String.IsNullOrEmpty(la.Name);
                    RequestStatus.GotPostcode = !String.IsNullOrEmpty(la.PCode);
                    RequestStatus.GotState = !String.IsNullOrEmpty(la.State);
                    _view.SetLocation(la);
                }
                else
                {
                    RequestStatus.GotAddress = false;
                }
            }
            // The map is centered after the markers are placed, including when several hits are
            // shown.
            _view.Center();
        }

        /// <summary>
        /// `member` is filled by the compiler with the caller's name unless it is passed
        /// explicitly; `UpdateSelectedCountry` passes its own name to skip the bounds update.
        /// </summary>
        private void SetSelectedCountry(string country, [System.Runtime.CompilerServices.CallerMemberName] string member = "")
        {
            var c = new Country();
            if (string.IsNullOrEmpty(country))
            {
                // An empty code is replaced by "XXX", which then takes the three-letter branch
                // below.
                country = "XXX";
            }
            // Two-letter input is read as `wmo2`; any other length is read as `wmo3` and converted
            // back to two letters.
            if (country.Length == 2)
            {
                c.wmo2 = country;
                c.wmo3 = CountryModel.Iso2ToIso3(country);
            }
            else
            {
                c.wmo3 = country;
                c.wmo2 = CountryModel.Iso3ToIso2(c.wmo3);
            }
            // Only a real change of country replaces `_country`. That change re-fits the map,
            // except when the code came from a clicked point, where the map keeps its current
            // view.
            if (_country.wmo3 != c.wmo3)
            {
                _country = c;
                if (member != "UpdateSelectedCountry")
                {
                    SetBounding();
                }
            }
        }

        /// <summary>
        /// This Method marks the city that the user has selected in the search results list.
        /// </summary>
        public void MarkSelectedCity(GMapMarker item)
        {
            // Only one selection marker exists: the first call creates and adds it, and later
            // calls move it to the chosen item's position.
            if (marked != null)
            {
                marked.Position = item.Position;
            }
            else
            {
                marked = new GMarkerGoogle(item.Position, GMarkerGoogleType.green);
                _view.SetMarker(marked);
            }

            // Tag and tooltip are copied from the chosen item. The tooltip later serves as the
            // location name in `GetLocationNameFromMarker`.
            marked.Tag = item.Tag;
            marked.ToolTipText = item.ToolTipText;
            _view.ChangeOkButtonEnabled(true);
        }

        /// <summary>
        /// Fetches the Name of the City/Village with the Lat/Lon of the Marker. Name, Country and the 
        /// Required Wbv are set immediately after the name has been resolved to the fetched name.
        /// </summary>
        /// <param name="lat">marker latitude</param>
        /// <param name="lon">marker longitude</param>
        /// <param name="ct">cancellation is handled from mainform when other coordinates are detected before async location fetching was finished</param>
        /// <returns></returns>
        public string GetLocationNameFromMarker(double lat, double lon, CancellationToken ct)
        {
            //Vesgeo
            var _geoapi = GeoWebServices.Instance;

            // Receives the country from a reverse search when one was found. The method returns
            // it, so callers get an empty string when no country was resolved.
            string lo_country_iso3 = string.Empty;

            // With these two flags as set, the reverse search of the geo API runs rather than the
            // Nominatim or Bing branch.
            bool usenominatim = false;

            bool usegeoapi = true;

            var newTempLocation = new Location();
            //if lat/lon already have a name from database, don't fetch an exact location but just overwrite coordinates
            newTempLocation.Name = marked != null ? marked.ToolTipText : string.Empty;
            newTempLocation.Lat = lat;
            newTempLocation.Lon = lon;
            // The country starts as the model's selected country and is only replaced further down
            // when a two-letter code was found.
            newTempLocation.Country = CountryModel.SelectedCountryHolder.wmo3;

            // Lookup runs only when there is no name or the name is "new" in any letter case. A
            // marker that already carries a name keeps it and only takes the new coordinates.
            if (newTempLocation.Name.Equals(string.Empty) || newTempLocation.Name.ToLower().Equals("new"))
            {
                try
                {
                    // Start time in milliseconds, used only for the timing in the log and console
                    // messages below.
                    int time = Environment.TickCount;

                    if (ct.IsCancellationRequested)
                    {
                        log.Debug("Cancel Location Task");
                        // The exception thrown here is caught by the outer catch of this block and
                        // logged, so execution reaches the second cancellation check below, which
                        // throws to the caller.
                        ct.ThrowIfCancellationRequested();
                    }
                    //nominatim kann gelegentlich die Anfrage ablehnen ("overloaded")
                    if (usenominatim)
                    {
                        var locationModel = _geoapi.GetLocationFromLatLonWithNominatim(newTempLocation.Lat, newTempLocation.Lon);

                        if (locationModel?.address != null)
                        {
                            // The first non-null of city, town, village, state district and state
                            // becomes the name; if all are null, the existing name stays.
                            string loc = locationModel.address.city ?? locationModel.address.town ?? locationModel.address.village ?? locationModel.address.state_district ?? locationModel.address.state ?? newTempLocation.Name;

                            newTempLocation.Name = loc;
                        }

                        Console.WriteLine($"Nominatim: {Environment.TickCount - time} ms");
                    }
                    else
                    {
                        if (usegeoapi)
                        {
                            try
                            {
                                Location reverseLocation = null;
                                var wbvLocation = _geoapi.ReverseSearch(newTempLocation.Lat, newTempLocation.Lon);
                                // A result counts only if it carries a `Location` with a non-empty
                                // name. Otherwise the service's name for an unknown place is used
                                // instead.
                                if (wbvLocation != null && wbvLocation.MeteoSynLocation != null)
                                {
                                    reverseLocation = wbvLocation.MeteoSynLocation;
                                }
                                if (reverseLocation != null && !String.IsNullOrEmpty(reverseLocation.Name))
                                {
                                    // The presenter takes over the geo API's status object, so
                                    // later readers of `RequestStatus` see which fields this
                                    // reverse search returned.
                                    this.RequestStatus = _geoapi.RequestStatus;
                                    var latlon = new GeoPoint { Lat = newTempLocation.Lat, Lon = newTempLocation.Lon };
                                    if (this.RequestStatus.RequestedCountry && this.RequestStatus.GotCountry)
                                    {
                                        lo_country_iso3 = reverseLocation.Country;
                                    }
                                    if (_geoapi.RequestStatus.GotAddress)
                                    {
                                        newTempLocation.Name = reverseLocation.Name;
                                    }
                                    if (_geoapi.RequestStatus.GotCountry)
                                    {
                                        // A state longer than 30 characters is shortened in two
                                        // steps. If it has spaces, each word gets a capital first
                                        // letter and the spaces are removed. For example, a
                                        // 35-character state of five words becomes 31 characters,
                                        // and the cut below then leaves 30.
                                        if (reverseLocation.State?.Length > 30)
                                        {
                                            if (reverseLocation.State.Contains(" "))
                                            {
                                                reverseLocation.State = System.Text.RegularExpressions.Regex.Replace(reverseLocation.State, @"(^\w)|(\s\w)", m => m.Value.ToUpper());
                                                reverseLocation.State = reverseLocation.State.Replace(" ", "");
                                            }
                                            //Um zu vermeiden, dass der Suchstring anschließend abgeschnitten wird:
                                            if (reverseLocation.State.Length > 30)
                                            {
                                                reverseLocation.State = reverseLocation.State.Substring(0, 30);
                                            }
                                        }
                                        newTempLocation.State = reverseLocation.State;
                                    }
                                    // Each field from the reverse result is copied only when the
                                    // status says it was returned, so missing parts do not
                                    // overwrite existing values.
                                    if (_geoapi.RequestStatus.GotPostcode)
                                    {
                                        newTempLocation.PCode = reverseLocation.PCode;
                                    }
                                    log.Info($"AlsavexGeoApi Reverse {latlon.ToDottedDecimalPair()}: success after {Environment.TickCount - time} ms");
                                }
                                else
                                {
                                    log.Info($"AlsavexGeoApi Reverse {newTempLocation.ToDottedDecimalPair()}: nothing found after {Environment.TickCount - time} ms");
                                    newTempLocation.Name = _geoapi.GetUnknownLocationName(lat, lon);
                                }

                                if (newTempLocation.Name != null && newTempLocation.Name.Contains("(unknown)"))
                                {
                                    // The "(unknown)" marker inside a name is replaced by the
                                    // localized text in parentheses.
                                    newTempLocation.Name = newTempLocation.Name.Replace("(unknown)", "(" + Resources.RS_DB_ImportView_AnalyzeUnknown + ")");
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // A failing reverse search is logged as a warning, and the
                                // location keeps the name it had before.
                                log.Warn($"Exception in GetLocationNameFromMarker(), AlsavexGeoApi branch: {newTempLocation.ToDottedDecimalPair()}: {ex.Message}\n{ex}");
                            }

                        }
                        else
                        {
                            //bing wenn nominatim nicht gewollt und vesgeoapi auch nicht gewollt oder nicht verfügbar
                            var locationModel = _geoapi.GetLocationFromLatLonWithBing(newTempLocation.Lat, newTempLocation.Lon);

                            if (locationModel?.resourceSets != null && locationModel.resourceSets.Count > 0)
                            {
                                // Takes the address of the first resource in the first resource
                                // set; the chain below falls back from locality to the districts,
                                // then the formatted address, then the existing name.
                                Address address = locationModel.resourceSets?[0].resources[0].address;

                                string loc = address.locality ?? address.adminDistrict2 ?? address.adminDistrict ??
                                    address.formattedAddress ?? newTempLocation.Name;

                                newTempLocation.Name = loc;
                            }

                            Console.WriteLine($"Bing: {Environment.TickCount - time} ms");
                        }
                    }
                    
                }
                catch (System.Exception ex)
                {
                    log.Error(ex.Message, ex);
                }
            }

            // Checked outside the try, so a cancellation requested during the lookup ends the
            // method with an exception before the view is updated.
            if (ct.IsCancellationRequested)
            {
                Console.WriteLine("Cancel Location Task");
                ct.ThrowIfCancellationRequested();
            }

            // Only a two-letter code is converted for the shown location. If the conversion gives
            // an empty string, the earlier country stays. The returned value keeps the code as it
            // came from the service.
            if (lo_country_iso3.Length == 2)
            {
                var iso3 = CountryModel.Iso2ToIso3(lo_country_iso3);
                newTempLocation.Country = iso3 != string.Empty ? iso3 : newTempLocation.Country;
            }
            _view.SetLocation(newTempLocation);
            return lo_country_iso3;
        }

        public void SetMapProvider()
        {
            _view.SetSelectedMap(ConfigObj.MapProvider);
            _view.SetMapType(ConfigObj.MapProvider);
            // After switching map type, the selected country's bounds are applied again so the new
            // map shows the same area.
            CountrySelected(CountryModel.SelectedCountryHolder);
        }

        /// <summary>
        /// fetch country
        /// </summary>
        /// <param name="countryCodeWMO2">If country is not empty searching will not be done and the
        /// Country is used instead</param>
        /// <param name="point">Point to find the Countrycode.</param>
        public void UpdateSelectedCountry(GeoPoint point, string countryCodeWMO2)
        {
            // Invalid coordinates change nothing. When no code is given, the country is looked up
            // from the point.
            if (!point.IsValidGeoPoint()) return;

            if (string.IsNullOrEmpty(countryCodeWMO2))
            {
                countryCodeWMO2 = _geoservice.GetCountryCode(point);
            }

            // Passing the name explicitly makes `SetSelectedCountry` skip the bounds update, so
            // the map is not re-fitted away from the clicked point.
            SetSelectedCountry(countryCodeWMO2, "UpdateSelectedCountry");
            _view.SetSelectedCountry(_country.wmo3);
        }

        public void SetToLocation(PointLatLng loc)
        {
            SetTemporaryMarker(loc);
            var pnt = new GeoPoint { Lat = loc.Lat, Lon = loc.Lng };
            // An empty code makes `UpdateSelectedCountry` ask the geo service for the country of
            // the point.
            UpdateSelectedCountry(pnt, string.Empty);
            _view.Center();
        }

        public void SetTemporaryMarker(PointLatLng point)
        {
            // The temporary marker has an empty tooltip and a fresh `Guid` tag, and it replaces
            // all earlier markers.
            var marker = new GMarkerGoogle(point, GMarkerGoogleType.green);
            marker.ToolTipText = "";
            marker.Tag = Guid.NewGuid();

            _view.ClearMap();
            _view.SetMarker(marker);
            //quasi vorausahnend, da wir in GetLocationNameFromMarker die Abfrage, ob Daten lokal vorhanden sind, nicht ermöglichen
            Location tempLocation = new Location();
            tempLocation.Lat = point.Lat;
            tempLocation.Lon = point.Lng;
            tempLocation.Name = "";
            tempLocation.State = "";
            tempLocation.PCode = "";
            tempLocation.Country = _country.wmo3;
            _view.SetLocation(tempLocation);
            _view.ChangeOkButtonEnabled(true);
        }

        #endregion GUI-Manipulation

        #region IMeteoSynView-Delegates

        public void SaveMapProvider(int mapSelectorSelectedIndex)
        {
            // Writes the index of the selected map into the shared configuration, where `ShowView`
            // and `SetMapProvider` read it.
            ConfigObj.MapProvider = mapSelectorSelectedIndex;
        }

        #endregion IMeteoSynView-Delegates

        /// <summary>
        /// Used for the worker thread's UI culture during creation; when it is still null at that
        /// point, it is set to "en".
        /// </summary>
        public CultureInfo CultureInfo { get; set; }

        public string Lang { get; set; }

        #region WbvCreation

        /// <summary>
        /// Wraps the location without monthly values and sends it into the monthly creation path.
        /// </summary>
        public void CreateWbv(Location loc)
        {
            var import = new LocationWithMonthlyValues { location = loc };

            PrepareWBVCreation(import);
        }

        /// <summary>
        /// called via IMeteoSynPresenter "GetWBVFromPVGIS"
        /// This function controls the progress of the PVGIS request.
        /// </summary>
        public async void CreateWbvFromPVGIS(Location loc)
        {
            // The splash shows the progress reported by `FetchDataFromPvgis` through this
            // `Progress` handler.
            SplashForm splash = new SplashForm();
            splash.Show(_view);
            var progressReporter = new Progress<ProgressBarMessage>();
            progressReporter.ProgressChanged += (sender, value) =>
            {
                splash.ProgressChanged(value.Count, value.Text);
            };
            var dataMayBe = await FetchDataFromPvgis(loc, progressReporter);
            // An empty result means the download failed; the splash closes and an error message is
            // shown.
            if (!dataMayBe.HasValue)
            {
                splash.Close();
                MessageBoxHelper.ShowErrorMessageBox(
                    Resources.RS_TmyDownloadFehlgeschlagen + " " +
                    Resources.RS_TmyDownloadFehlgeschlagenAppendix,
                    Resources.RS_Fehler);
                return;
            }
            // Both values are read from the downloaded data so the checks below can run outside
            // the lambda.
            var temperatureSum = 0.0;
            var source = "";
            dataMayBe.IfSome(values =>
            {
                temperatureSum = values.T.Sum();
                source = values.location.DSource;
            });
            // Data from this source trigger a yes/no question first. No aborts the import; Yes
            // continues with a new splash, because the old one was closed before the question.
            if (source == "PVGIS-ERA5/ERA-Interim")
            {
                splash.Close();
                var dr = MessageBoxHelper.ShowYesNoMessageBox(Resources.RS_PVGISModellierung, Resources.RS_LowConfidence);
                if (dr == DialogResult.No)
                {
                    splash.Close();
                    return;//if No - abort TMY import, return
                }
                //else: TMY import continues, w/ fresh splash
                splash = new SplashForm();
                splash.Show(_view);
            }
            // A yearly temperature sum from 0.0 to 1.0 inclusive, for example every hour being
            // zero, triggers the same kind of question and abort or continue.
            if (temperatureSum >= 0.0 && temperatureSum <= 1.0)//0.0 <= x <= 1.0
            {
                splash.Close();
                var dr = MessageBoxHelper.ShowYesNoMessageBox(Resources.RS_PVGISFehlendeTemperatur, Resources.RS_LowConfidence);
                if (dr == DialogResult.No)
                {
                    splash.Close();
                    return;//if No - abort TMY import, return
                }
                //else: TMY import continues, w/ fresh splash
                splash = new SplashForm();
                splash.Show(_view);
            }
            try
            {
                // The user's name, coordinates, state and country replace the values that came
                // with the downloaded data. The open splash is handed on, so progress continues in
                // the same window.
                dataMayBe.IfSome(values =>
                {
                    values.location.Name = loc.Name;
                    values.location.Lon = loc.Lon;
                    values.location.Lat = loc.Lat;
                    values.location.State = loc.State;
                    values.location.Country = loc.Country;
                    PrepareWBVCreation(values, splash);
                });
            }
            catch (Exception)
            {
                splash.Close();
                MessageBoxHelper.ShowErrorMessageBox(
                    Resources.RS_TmyDownloadFehlgeschlagen + " " +
                    Resources.RS_TmyDownloadFehlgeschlagenAppendix,
                    Resources.RS_Fehler);
            }
        }
        public async void GetWbvFromNrel(Location loc)
        {
            // The NREL e-mail and API key are read from the configuration file and pre-filled in
            // the dialog; Cancel ends the method before any request is made.
            var ini = new IniFileHelper(ConfigObj.AlsavexConfigFile);
            var email = ini.ReadValue(ConfigObj.IniKey, "NREL-Email");
            var apikey = ini.ReadValue(ConfigObj.IniKey, "NREL-ApiKey");
            var credentialsForm = new NRELCredentialsForm();
            credentialsForm.Text = Resources.RS_SolcastGebenSieIhreAnmeldedatenEin.Replace("Solcast", "NREL");
            credentialsForm.StartPosition = FormStartPosition.CenterParent;
            credentialsForm.SetCredentials(email, apikey);
            var _result = credentialsForm.ShowDialog();
            if (_result == DialogResult.Cancel) return;
            NRELMeteosat.NRELUser user = new NRELMeteosat.NRELUser();
            user.Email = credentialsForm.GetEmail();
            user.ApiKey = credentialsForm.GetApiKey();
            if (!user.ValidateInputs())
            {
                MessageBoxHelper.ShowErrorMessageBox("Invalid user data");
                return;
            }

            // Only values that changed and are not empty are written back to the configuration
            // file.
            if (email != user.Email && !String.IsNullOrEmpty(user.Email))
            {
                ini.IniWriteValue(ConfigObj.IniKey, "NREL-Email", user.Email);
            }
            if (apikey != user.ApiKey && !String.IsNullOrEmpty(user.ApiKey))
            {
                ini.IniWriteValue(ConfigObj.IniKey, "NREL-ApiKey", user.ApiKey);
            }
            // An empty notice is raised first, and the culture falls back to "en", as in the other
            // creation paths.
            DomainEvents.Raise(new Notice { Message = string.Empty });
            if (CultureInfo == null)
            {
                CultureInfo = new CultureInfo("en");
            }
            log.Debug(CultureInfo);
            SplashForm splash = new SplashForm();
            splash.Show(_view);
            var progressReporter = new Progress<ProgressBarMessage>();
            progressReporter.ProgressChanged += (sender, value) =>
            {
                splash.ProgressChanged(value.Count, value.Text);
            };

            ChangeProgress(progressReporter, Resources.RS_DownloadingTMYDataFromAPI, 10);
            try
            {
                var NRELModel = new NRELMeteosat();
                // File name of the currently selected station, compared after the download to
                // detect that no new file was imported.
                var oldfilename = CityModel.SelectedLocationHolder?.FileName;
                _newLocation = null;
                Maybe<LocationWithHourlyValues> taskmaybe = new Maybe<LocationWithHourlyValues>();

                // The download runs on a worker thread; the continuation runs on the UI context.
                // It runs whether or not `GetData` threw, and with no value it only closes the
                // splash.
                await Task.Run(() => { taskmaybe = NRELModel.GetData(loc, user); }).
                ContinueWith(task =>
                {
                    if (taskmaybe.HasValue)
                    {
                        taskmaybe.IfSome(values =>
                        {
                            MeteoSynConfig configi = new MeteoSynConfig();
                            configi.Interpolation = true;
                            configi.DataDir = ConfigObj.MeteoSynPath;
                            values.location.Name = loc.Name;
                            values.location.Lon = loc.Lon;
                            values.location.Lat = loc.Lat;
                            values.location.State = loc.State;
                            values.location.Country = loc.Country;
                            string filepath;
                            // A missing country is looked up from the coordinates. A two-letter
                            // code is converted to three letters through a `CountryModel` built
                            // over the configured SQL Server Compact database.
                            if (string.IsNullOrEmpty(values.location.Country))
                            {
                                GeoWebServices geo = new GeoWebServices();
                                values.location.Country = geo.GetCountryCode(values.location);
                            }
                            if (values.location.Country.Length == 2)
                            {
                                string constr =
                                            "Data Source=" + configi.Database + ";File Mode = 'Read Write';";
                                string connectionString = constr;
                                string provider = "System.Data.SqlServerCe.4.0";

                                PetaPoco.Database datatbase =
                                    new PetaPoco.Database(connectionString, provider);

                                CountryModel countrymodel = new CountryModel(new BoundingsQuery(datatbase),
                                            new AllCountriesQuery(datatbase),
                                            new CountriesWithWeatherFilesQuery(datatbase));
                                values.location.Country = countrymodel.Iso2ToIso3(values.location.Country);
                            }

                            // The WBV is written by a new creator instance rather than
                            // `_wbvCreator`, and the name from the user replaces the one in the
                            // file's header before import.
                            filepath = new WbvCreator(new WbvContent(), new WBVFileWriter()).CreateWbv(values);

                            var filepath2 = filepath;
                            WbvHeader header = WbvHeaderReader.GetHeader(filepath2);

                            header.Name = loc.Name;

                            _wbvLocationModel.ImportWbv(filepath2, header, null);
                            _newLocation = WbvLocationMapper.WbvToLocation(header);
                            _newLocation.FileName = filepath2;
                            // Runs inside the continuation, so `_newLocation` is already set when
                            // the check after the await reads it.
                            WbvCreated();

                        });

                    }
                    splash.Close();
                }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
                // No new location, or a file name unchanged from the previously selected location,
                // means no new file was imported, so it is reported as a failed download.
                if (_newLocation == null || _newLocation.FileName == oldfilename)
                {
                    MessageBoxHelper.ShowErrorMessageBox(Resources.RS_TmyDownloadFehlgeschlagen, Resources.RS_Fehler);
                }
            }
            catch (System.Exception ex)
            {
                // Errors are logged together with the inner exception's message and then shown in
                // a message box.
                splash.Close();
                log.Error(ex.Message, ex);
                if (ex.InnerException != null)
                    log.Error(ex.InnerException?.Message, ex.InnerException);
                MessageBoxHelper.ShowErrorMessageBox(ex.Message, Resources.RS_Fehler);
            }
        }
        public async void GetWbvFromVSAPI(Location loc)
        {
            DomainEvents.Raise(new Notice { Message = string.Empty });
            if (CultureInfo == null)
            {
                CultureInfo = new CultureInfo("en");
            }
            log.Debug(CultureInfo);
            SplashForm splash = new SplashForm();
            splash.Show(_view);
            var progressReporter = new Progress<ProgressBarMessage>();
            progressReporter.ProgressChanged += (sender, value) =>
            {
                splash.ProgressChanged(value.Count, value.Text);
            };

            ChangeProgress(progressReporter, Resources.RS_DownloadingTMYDataFromAPI, 10);
            try
            {
                // The tuple holds a success flag, the HTTP response and the path of the downloaded
                // WBV file.
                var VSModel = new GardazoTmy();
                (bool, System.Net.HttpWebResponse, string) VSTmy = (false, null, string.Empty);

                // The continuation runs on the UI context. Its exceptions fault the awaited task,
                // so they reach the catch below, which closes the splash and shows the message.
                await Task.Run(() => { VSTmy = VSModel.GetTmyFromAPI(loc); }).
                ContinueWith(task =>
                {
                    // No response and a failed or non-OK response are both turned into exceptions;
                    // the second one adds the status code to the text.
                    if (VSTmy.Item2 == null)
                    {
                        throw (new Exception(
                    Resources.RS_TmyDownloadFehlgeschlagen + " " +
                    Resources.RS_TmyDownloadFehlgeschlagenAppendix));
                    }
                    if (!VSTmy.Item1 || VSTmy.Item2.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw (new Exception(
                    Resources.RS_TmyDownloadFehlgeschlagen + " " +
                    Resources.RS_TmyDownloadFehlgeschlagenAppendix + Environment.NewLine
                    + VSTmy.Item2.StatusCode.ToString()));
                    }
                    WbvHeader header = WbvHeaderReader.GetHeader(VSTmy.Item3);
                    header.Name = loc.Name;

                    var latlon = new GeoPoint { Lat = loc.Lat, Lon = loc.Lon };
                    // The file is imported with the requested coordinates. The header name is
                    // replaced by the location name, and the mapped header becomes `_newLocation`
                    // for `WbvCreated`.
                    _wbvLocationModel.ImportWbv(VSTmy.Item3, header, latlon);
                    _newLocation = WbvLocationMapper.WbvToLocation(header);
                    VSModel.ConvertWBVToLocation(VSTmy.Item3);
                    _newLocation.FileName = VSTmy.Item3;
                    WbvCreated();

                    splash.Close();
                }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception e)
            {
                splash.Close();
                MessageBoxHelper.ShowErrorMessageBox(e.Message, Resources.RS_Fehler);
            }
        }

        //This function controls the 3 steps required to obtain data from Solcast.
        public async void CreateWbvFromSolcast(Location loc)
        {
            // Solcast needs an e-mail, an API key and a user ID. The first two come from the
            // configuration file and the dialog; the ID is kept across runs.
            var ini = new IniFileHelper(ConfigObj.AlsavexConfigFile);
            var email = ini.ReadValue(ConfigObj.IniKey, "Solcast-Email");
            var apikey = ini.ReadValue(ConfigObj.IniKey, "Solcast-ApiKey");
            var uuid = ini.ReadValue(ConfigObj.IniKey, "Solcast-UserId");

            //Generate new UID when it has not been set yet
            if (string.IsNullOrEmpty(uuid))
            {
                uuid = Guid.NewGuid().ToString();
                ini.IniWriteValue(ConfigObj.IniKey, "Solcast-UserId", uuid);
            }

            var credentialsForm = new SolcastCredentialsForm();
            credentialsForm.Text = Resources.RS_SolcastGebenSieIhreAnmeldedatenEin;
            credentialsForm.StartPosition = FormStartPosition.CenterParent;
            credentialsForm.SetCredentials(email, apikey);
            var _result = credentialsForm.ShowDialog();
            if (_result == DialogResult.Cancel) return;

            SplashForm splash = new SplashForm();
            splash.Show(_view);
            var progressReporter = new Progress<ProgressBarMessage>();

            progressReporter.ProgressChanged += (sender, value) =>
                               {
                                   splash.ProgressChanged(value.Count, value.Text);
                               };
            var user = new SolcastUser
            {
                Email = credentialsForm.GetEmail(),
                ApiKey = credentialsForm.GetApiKey(),
                UserId = uuid
            };
            var solcast = new Solcast(user);
            // `ProcessSolcastUser` returns "ok" on success; any other string is shown as the
            // error, and nothing else happens.
            var result = await ProcessSolcastUser(solcast, progressReporter);
            if (!result.Equals("ok"))
            {
                splash.Close();
                MessageBoxHelper.ShowErrorMessageBox(result);
                return;
            }
            // The service knows the account: the form offers its e-mail and key next time.
            ini.IniWriteValue(ConfigObj.IniKey, "Solcast-Email", user.Email);
            ini.IniWriteValue(ConfigObj.IniKey, "Solcast-ApiKey", user.ApiKey);
            try
            {
                // The awaited fetch resumes on the UI context, so the splash and the dialogs are
                // used from the UI thread.
                var loc2 = await FetchDataFromSolcast(loc, solcast, progressReporter).ConfigureAwait(continueOnCapturedContext: true);
                // An empty result becomes an exception, so it shares the catch below, which adds a
                // hint to check the access data.
                if (!loc2.HasValue)
                {
                    throw new Exception(Resources.RS_TmyDownloadFehlgeschlagen);
                }

                loc2.IfSome(
                    values =>
                    {
                        // Only the name and the coordinates come from the user's location; state
                        // and country stay as delivered with the data.
                        values.location.Name = loc.Name;
                        values.location.Lon = loc.Lon;
                        values.location.Lat = loc.Lat;
                        PrepareWBVCreation(values, splash);
                    }
                );
            }
            catch (Exception ex)
            {
                splash.Close();
                MessageBoxHelper.ShowErrorMessageBox(ex.Message + Environment.NewLine
                    + Resources.RS_BittePruefenSieIhreZugangsdaten,
                    Resources.RS_Fehler);
            }
        }

        public async void CreateWbvFromSolarAnywhere(Location loc)
        {
            var ini = new IniFileHelper(ConfigObj.AlsavexConfigFile);
            var apikey = ini.ReadValue(ConfigObj.IniKey, "SolarAnywhere-ApiKey");
            var credentialsForm = new SolarAnywhereCredentialsForm();
            credentialsForm.Text = Resources.RS_SolarAnywhereGebenSieEinenApiKeyEin;
            credentialsForm.StartPosition = FormStartPosition.CenterParent;
            credentialsForm.SetApiKey(apikey);
            var result = credentialsForm.ShowDialog();
            if (result == DialogResult.Cancel) return;

            // The key is written to the configuration file as soon as the dialog is confirmed,
            // before the service has accepted it.
            ini.IniWriteValue(ConfigObj.IniKey, "SolarAnywhere-ApiKey", credentialsForm.GetApiKey());
            var splash = new SplashForm();
            splash.Show(_view);
            var progressReporter = new Progress<ProgressBarMessage>();

            progressReporter.ProgressChanged += 
                (sender, value) =>
                {
                    splash.ProgressChanged(value.Count, value.Text);
                };

            var solarAnywhere = new SolarAnywhere(credentialsForm.GetApiKey());

            try
            {
                // Same flow as the Solcast path: fetch on a worker thread, resume on the UI
                // context, turn an empty result into an error, then hand the splash to creation.
                var loc2 = await FetchDataFromSolarAnywhere(loc, solarAnywhere, progressReporter)
                    .ConfigureAwait(continueOnCapturedContext: true);
                if (!loc2.HasValue)
                {
                    throw new Exception(Resources.RS_TmyDownloadFehlgeschlagen);
                }

                loc2.IfSome(
                    values =>
                    {
                        values.location.Name = loc.Name;
                        values.location.Lon = loc.Lon;
                        values.location.Lat = loc.Lat;
                        PrepareWBVCreation(values, splash);
                    }
                );
            }
            catch (Exception ex)
            {
                splash.Close();
                MessageBoxHelper.ShowErrorMessageBox(ex.Message + Environment.NewLine
                    + Resources.RS_BittePruefenSieIhreZugangsdaten,
                    Resources.RS_Fehler);
            }
        }

        private async Task<string> ProcessSolcastUser(Solcast solcast, IProgress<ProgressBarMessage> progress)
        {
            // Progress is reported before the worker starts, so the splash shows the step while
            // the user is being checked.
            progress.Report(new ProgressBarMessage { Count = 10, Text = FormatMessage(Resources.RS_ProcessingSolcastUserDetails + " ...", 85, 4) });
            return await Task.Run(() =>
            {
                // The status flag from the out parameter is discarded; only the returned string
                // decides success.
                return solcast.ProcessUser(out bool status);
            });
        }

        private async Task<Maybe<LocationWithHourlyValues>> FetchDataFromSolcast(Location location, Solcast solcast, IProgress<ProgressBarMessage> progress)
        {
            progress.Report(new ProgressBarMessage { Count = 20, Text = FormatMessage(Resources.RS_DownloadingSolcastTMYData + " ...", 85, 4) });
            // The time zone is resolved before the download and stored on the location passed in,
            // so the data service receives it with the request.
            location.TZone = _geoservice.GetTimeZone(location, true);
            return await Task.Run(() =>
            {
                return solcast.GetData(location);
            });
        }

        private async Task<Maybe<LocationWithHourlyValues>> FetchDataFromSolarAnywhere(Location location, SolarAnywhere solarAnywhere, IProgress<ProgressBarMessage> progress)
        {
            progress.Report(new ProgressBarMessage { Count = 20, Text = FormatMessage(Resources.RS_DownloadingSolarAnywhereTMYData + " ...", 85, 4) });
            location.TZone = _geoservice.GetTimeZone(location, true);
            return await Task.Run(() =>
            {
                return solarAnywhere.GetData(location);
            });
        }

        private async Task<Maybe<LocationWithHourlyValues>> FetchDataFromPvgis(Location location, IProgress<ProgressBarMessage> progress)
        {
            progress.Report(new ProgressBarMessage { Count = 10, Text = FormatMessage(Resources.RS_DownloadingPVGISTMYData + " ... ", 85, 4) });
            return await Task.Run(() =>
            {
                var pvgis = new Pvgis2();
                // The service object is created on the worker thread. An empty result means the
                // download failed.
                return pvgis.GetData(location); //Value: location or empty value (fail)
            });
        }

        /// <summary>
        /// Breaks long progress texts into lines of about `maxlength` characters, using at most
        /// `maxSplit` breaks.
        /// </summary>
        private string FormatMessage(string input, int maxlength = 85, int maxSplit = 4)
        {
            // Number of breaks: floor((length − 1) / maxlength), capped at `maxSplit`. For
            // example, 85 characters give 0 and stay unchanged, 86 give 1, and 200 give
            // floor(199/85) = 2.
            decimal splitamt = Math.Floor((input.Length - 1) / (decimal)maxlength);

            if (splitamt > maxSplit)
                splitamt = maxSplit;

            if (splitamt >= 1)
            {
                int j = 0;

                for (int i = 1; i <= splitamt; i++)
                {
                    // From position i·maxlength, the scan moves right to the next whitespace. That
                    // character is replaced by a newline, so the text length never changes.
                    while (!Char.IsWhiteSpace(input[i * maxlength + j]) && i * maxlength + j < input.Length - 1)
                    {
                        ++j;
                    }

                    input = input.Remove(i * maxlength + j, 1);
                    input = input.Insert(i * maxlength + j, "\n");
                    j = 0;
                }
            }
            return input;
        }

        /// <summary>
        /// Monthly-values path. It runs the guarded creation in its own splash, then calls
        /// `WbvCreated` and clears the guard.
        /// </summary>
        private async void PrepareWBVCreation(LocationWithMonthlyValues locationWithMonthlyValues)
        {
            if (wbvCreationInProgress)
            {
                return;
            }
            wbvCreationInProgress = true;
            DomainEvents.Raise(new Notice
            {
                Message = string.Empty,
            });
            if (CultureInfo == null)
            {
                CultureInfo = new CultureInfo("en");
            }
            // ReSharper disable once LocalizableElement
            log.Debug(CultureInfo);

            SplashForm splash = new SplashForm();
            splash.Show(_view);
            var progressReporter = new Progress<ProgressBarMessage>();

            progressReporter.ProgressChanged += (sender, value) =>
            {
                splash.ProgressChanged(value.Count, value.Text);
            };

            // `WbvCreated` runs after the await, on the UI context, and reads the outcome from
            // `_newLocation` and `_errorOccurred`.
            await TriggerWbvCreationProcess(locationWithMonthlyValues, CultureInfo, progressReporter);
            WbvCreated();
            splash.Close();
            wbvCreationInProgress = false;
        }

        /// <summary>
        /// Hourly variant, with the same re-entry guard as the monthly overload. A splash passed
        /// in by the caller is reused, so the progress window stays open across the fetch and the
        /// creation.
        /// </summary>
        private async void PrepareWBVCreation(LocationWithHourlyValues locationWithHourly, SplashForm splash = null)
        {
            if (wbvCreationInProgress)
            {
                return;
            }
            wbvCreationInProgress = true;
            DomainEvents.Raise(new Notice
            {
                Message = string.Empty,
            });
            if (CultureInfo == null)
            {
                CultureInfo = new CultureInfo("en");
            }
            // ReSharper disable once LocalizableElement
            log.Debug(CultureInfo);
            if (splash == null)
            {
                splash = new SplashForm();
                splash.Show(_view);
            }

            var progressReporter = new Progress<ProgressBarMessage>();

            progressReporter.ProgressChanged += (sender, value) =>
            {
                splash.ProgressChanged(value.Count, value.Text);
            };

            // Creation errors are not thrown from here; they come back through `_errorOccurred`,
            // which `WbvCreated` checks before selecting anything.
            await TriggerWbvCreationProcess(locationWithHourly, CultureInfo, progressReporter);
            WbvCreated();
            splash.Close();
            wbvCreationInProgress = false;
        }

        private async Task TriggerWbvCreationProcess(LocationWithHourlyValues loc, CultureInfo culture,
            IProgress<ProgressBarMessage> progress)
        {
            log.Debug("create wbv in background");
            try
            {
                // Sets the UI culture of the current thread. A failure is only logged, and
                // creation continues in the current culture.
                Thread.CurrentThread.CurrentUICulture = culture;
            }
            catch (Exception ex)
            {
                log.Info(ex);
            }


            // ReSharper disable once LocalizableElement
            log.Debug($"culture = {Thread.CurrentThread.CurrentUICulture}");


            progress.Report(new ProgressBarMessage
            {
                Count = 40,
                Text = FormatMessage(Resources.InterpolationPresenter_CreateWbvInBackground_Calling_Webservice, 85, 4)
            });

            // The hourly path only fetches the time zone; it keeps the altitude already on the
            // location and then checks it.
            loc.location.TZone = _geoservice.GetTimeZone(loc.location, true);
            // ReSharper disable once LocalizableElement
            log.Debug("altitude = " + loc.location.Alt.ToString());
            // ReSharper disable once LocalizableElement
            log.Debug("timezone = " + loc.location.TZone.ToString());
            // An altitude below −450 is logged and replaced with 100 on this path. The monthly
            // path uses 0 instead.
            if (loc.location.Alt < -450)
            {
                log.Error(loc.location.Alt + " for Lat :" + loc.location.Lat + " Lon :" + loc.location.Lon);
                loc.location.Alt = 100;
            }
            if (string.IsNullOrEmpty(loc.location.Country))
            {
                loc.location.Country = _geoservice.GetCountryCode(loc.location);
            }
            // A two-letter country code is converted to three letters, as the country model
            // expects.
            if (loc.location.Country.Length == 2)
            {
                loc.location.Country = CountryModel.Iso2ToIso3(loc.location.Country);
            }
            // ReSharper disable once LocalizableElement
            log.Debug(loc.location.Country);

            progress.Report(new ProgressBarMessage { Count = 60, Text = FormatMessage(Resources.InterpolationPresenter_CreateWbvInBackground_Creating_WBV, 85, 4) });
            try
            {
                // ReSharper disable once LocalizableElement
                log.Debug($"resolve wbvreator");

                var path = string.Empty;
                // The creator runs on a worker task. An empty path is turned into an exception, so
                // it is handled by the catch below.
                path = await Task.Factory.StartNew(() => _wbvCreator.CreateWbv(loc));
                if (string.IsNullOrEmpty(path))
                {
                    throw new Exception();
                }
                progress.Report(new ProgressBarMessage
                {
                    Count = 80,
                    Text = FormatMessage(Resources.InterpolationPresenter_CreateWbvInBackground_Moving_WBV, 85, 4)
                });
                _wbvLocationModel.ImportWbv(path);
                WbvHeader header = WbvHeaderReader.GetHeader(path);
                _newLocation = WbvLocationMapper.WbvToLocation(header);
                _newLocation.FileName = path;
                // The new country and location are put into the shared models before `WbvCreated`
                // looks the station up again.
                CountryModel.SetSelectedCountryHolder(loc.location.Country);
                CityModel.SelectedLocationHolder = loc.location;
            }
            catch (Exception e)
            {
                _errorOccurred = true;
                log.Error("CreateWbvInBackground failed", e);
                // On this path the failure is reported through a notice event, not a message box.
                DomainEvents.Raise(new Notice
                {
                    Message = FormatMessage(Resources.InterpolationPresenter_CreateWbvInBackground_Klimadaten_konnten_nicht_erzeugt_werden_, 85, 4)
                });
            }
        }

        private void ChangeProgress(IProgress<ProgressBarMessage> progress, string text, int percentage)
        {
            progress.Report(new ProgressBarMessage
            {
                Count = percentage,
                Text = FormatMessage(text, 85, 4)
            });
        }
        /// <summary>
        /// Monthly-values creation; it mirrors the hourly overload but also fetches the altitude
        /// from the geo service.
        /// </summary>
        private async Task TriggerWbvCreationProcess(LocationWithMonthlyValues loc, CultureInfo culture,
            IProgress<ProgressBarMessage> progress)
        {
            log.Debug("create wbv in background");
            try
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
            catch (Exception ex)
            {
                log.Info($"Cannot set Thread.CurrentThread.CurrentUICulture to {culture}.", ex);
            }

            log.Debug($"culture = {Thread.CurrentThread.CurrentUICulture}");

            ChangeProgress(progress, Resources.InterpolationPresenter_CreateWbvInBackground_Calling_Webservice, 20);
            // Altitude and time zone are requested in parallel, and `Task.WaitAll` blocks the
            // calling thread until both have returned.
            var altitude = Task.Run(() => _geoservice.GetAltitude(loc.location));
            var timeZone = Task.Run(() => _geoservice.GetTimeZone(loc.location, true));
            Task.WaitAll(altitude, timeZone);
            loc.location.TZone = timeZone.Result;
            loc.location.Alt = altitude.Result;
            log.Debug("altitude = " + loc.location.Alt.ToString());
            log.Debug("timezone = " + loc.location.TZone.ToString());
            // An altitude below −450 is logged with the coordinates and replaced with 0.
            if (loc.location.Alt < -450)
            {
                log.Error($"altitude is {loc.location.Alt} (less than -450) at {loc.location.ToDottedDecimalPair()}");
                loc.location.Alt = 0;
            }
            if (string.IsNullOrEmpty(loc.location.Country))
            {
                loc.location.Country = _geoservice.GetCountryCode(loc.location);
            }
            if (loc.location.Country.Length == 2)
            {
                loc.location.Country = CountryModel.Iso2ToIso3(loc.location.Country);
            }
            log.Debug("country = " + loc.location.Country);

            ChangeProgress(progress, Resources.InterpolationPresenter_CreateWbvInBackground_Creating_WBV, 60);
            try
            {
                log.Debug($"resolve wbvreator");
                var path = string.Empty;
                // ReSharper disable once LocalizableElement
                path = await
               (loc.location.DSource.Contains("Meteonorm")
               ? Task.Factory.StartNew(() => _wbvCreator.CreateWbv(loc.location))
               : Task.Factory.StartNew(() => _wbvCreator.CreateWbv(loc)));

                // An empty path or a missing file counts as failure, so WbvCreated keeps the dialog
                // open.
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    _errorOccurred = true;
                    // The error box is owned by the open splash form when one is found, so it
                    // appears in front of that form.
                    var splashAsOwner = GetSplashAsOwner();
                    MessageBoxHelper.ShowErrorMessageBox(Resources.InterpolationPresenter_CreateWbvInBackground_Klimadaten_konnten_nicht_erzeugt_werden_, Resources.RS_Fehler, splashAsOwner);
                    return;
                }

                ChangeProgress(progress, Resources.InterpolationPresenter_CreateWbvInBackground_Moving_WBV, 80);
                _wbvLocationModel.ImportWbv(path);
                var header = WbvHeaderReader.GetHeader(path);
                _newLocation = WbvLocationMapper.WbvToLocation(header);
                _newLocation.FileName = path;
                CountryModel.SetSelectedCountryHolder(loc.location.Country);
                CityModel.SelectedLocationHolder = loc.location;
            }
            catch (Exception e)
            {
                // Besides flagging the error, the exception message is added to the API's health
                // log.
                QuareTix.MeteoSyn.Api.MeteoSynApi.HealthStatus.AddLog(e.Message);
                _errorOccurred = true;
                var splashAsOwner = GetSplashAsOwner();
                MessageBoxHelper.ShowErrorMessageBox(Resources.InterpolationPresenter_CreateWbvInBackground_Klimadaten_konnten_nicht_erzeugt_werden_, Resources.RS_Fehler, splashAsOwner);
            }
        }

        private Form GetSplashAsOwner()
        {
            // Searches the open forms for the first one whose runtime type name matches the splash
            // form; returns null when none is open.
            return Application
                .OpenForms
                .Cast<Form>()
                .Where(o => o.GetType().ToString() == @"QuareTix.MeteoSyn.SplashForm")
                .FirstOrDefault();
        }

        private bool NoErrorOcurred()
        {
            // Read-and-reset: an error makes exactly one `WbvCreated` call take the error branch,
            // and the next creation starts with a cleared flag.
            var tmp = !_errorOccurred;
            _errorOccurred = false;
            return tmp;
        }

        private void WbvCreated()
        {
            if (NoErrorOcurred())
            {
                // An error, or a missing `_newLocation`, leaves the screen open; only the error
                // branch re-enables OK so the user can retry.
                if (_newLocation != null)
                {
                    // The station is selected as the import saved it, with its ID in the database.
                    _newLocation = CityModel.GetAllLocations().FirstOrDefault(l => l.FileName == _newLocation.FileName) ?? _newLocation;
                    // The country holder, the imported-file name and this presenter's `_country`
                    // are updated before the events are raised, so their handlers see the new
                    // selection.
                    CountryModel.SetSelectedCountryHolder(_newLocation.Country);
                    CityModel.SelectedLocationHolder = _newLocation;
                    if (!string.IsNullOrEmpty(_newLocation.FileName))
                    {
                        ListPresenter.ImportedFile = _newLocation.FileName;
                    }
                    var country_cd = _newLocation.Country;
                    SetSelectedCountry(country_cd);
                    DomainEvents.Raise(new CountryIsUpdated
                    {
                        CountryCode = CityModel.SelectedLocationHolder.Country
                    });
                    CityModel.SelectedLocationHolder = _newLocation;
                    DomainEvents.Raise(new LocationIsSelected
                    {
                        Location = _newLocation
                    });
                    _view.Visible = false;
                    // Closes the parent dialog; this needs `SetParent(CreateView)` to have run.
                    CloseParent();
                }
            }
            else
            {
                _view.ChangeOkButtonEnabled(true);
            }
        }

        #endregion WbvCreation
    }
}
