/*
 * Drives the tabular station list. It loads the selected country's cities, then refreshes the
 * states list, the filters and a city list narrowed by search text, state and selected sources.
 * Dropdown changes and CountryIsUpdated events both end in RefreshSelectedCountryInView, whose
 * view work is queued onto the UI thread. Selecting or deleting a row updates the shared model and
 * raises LocationIsSelected.
 */
using System;
using System.IO;
using System.Windows.Forms;

using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Models;

namespace QuareTix.MeteoSyn
{
    public class ListPresenter : LocationPresenterBase, IPresenter
    {
        private readonly ListView _view;
        private readonly WbvLocationModel _wbvLocationModel;
        /// <summary>
        /// Static, so one value is shared by every instance; it starts as an empty string.
        /// </summary>
        public static string ImportedFile = string.Empty;

        /// <summary>
        /// View, Model , Kontroller in Beziehung setzen. In View Ereignisse registrieren.
        /// </summary>
        public ListPresenter(ListView view, ICountryModel countryModel, ICitiesModel citiesModel, IMeteoSynApi meteoSynApi, WbvLocationModel wbvLocationModel)
            : base(countryModel, citiesModel, meteoSynApi)
        {
            _view = view;
            _wbvLocationModel = wbvLocationModel;

            _view.AttachPresenter(this);
            _view.SetCountries(CountryModel.CountriesWithWeatherFiles);
            DomainEvents.Register<CountryIsUpdated>(s =>
            {
                SetCitiesInViewForSelectedCountry(s.CountryCode);
            });

            // With no selected country the constructor stops here, so no cities load and no row is
            // preselected.
            if (countryModel.SelectedCountryHolder == null) return;

            base.CountrySelected(countryModel.SelectedCountryHolder.wmo3);
            SetSelectedLocation();
        }

        public void AllowInterpolation(bool withInterpolation)
        {
            _view.ShowInterpolationButton(withInterpolation);
        }

        // Update the presenters variables when changing contries in the countries dropdown menu
        public void CountrySelected(Country selectedCountry)
        {
            CountryModel.SelectedCountryHolder = selectedCountry;

            SetCitiesInViewForSelectedCountry(CountryModel.SelectedCountryHolder.wmo3);
        }

        public void Delete(Location loc)
        {
            _wbvLocationModel.DeleteLocation(loc);
            // Subscribers are told that nothing is selected, but the model's
            // SelectedLocationHolder is left unchanged here.
            DomainEvents.Raise<LocationIsSelected>(new LocationIsSelected { Location = null });
        }

        public void HideView(object s, EventArgs e)
        {
            _view.Hide();
        }

        public bool LocationFileExists(Location loc)
        {
            return File.Exists(loc.FileName);
        }

        public void PropagateSelectedCity(Location location)
        {
            CityModel.SelectedLocationHolder = location;
            // The selection is also stored in a static field, visible outside this presenter.
            DatabaseCompleteUpdate.CurrentlySelectedLocation = location;

            DomainEvents.Raise<LocationIsSelected>(new LocationIsSelected { Location = location });
        }

        public void RefreshSelectedCountryInView()
        {
            // The state is read on the calling thread before the view is refreshed. The filter
            // below therefore uses the state chosen at call time, even though the states list is
            // reset in the callback.
            var selectedState = (string)_view.StatesList.SelectedItem;

            if (CountryModel.SelectedCountryHolder == null) return;

            // The returned list is captured for the filter refresh, while the filtered city list
            // is built from CityModel.Cities.
            var allLocations = CityModel.GetCitiesFor(CountryModel.SelectedCountryHolder.wmo3);

            _view.BeginInvoke(new MethodInvoker(() =>
            {
                _view.SetSelectedCountry(CountryModel.SelectedCountryHolder);
                _view.SetStates(CityModel.States);
                // Reads the selected station's country, if a station is selected.
                _ = CityModel.SelectedLocationHolder?.Country;
                _view.RefreshFilters(allLocations);
                // A state equal to the "all" resource string means no state filtering; a failing
                // state lookup falls back to all cities.
                _view.SetCities(FilterCities(_view.filter.Text, selectedState, _view.GetSelectedSourcesArrayString()));
                _view.SetSelectedLocation(CityModel.SelectedLocationHolder);
            }));
        }

        public void SetParent(System.Windows.Forms.TabPage parent)
        {
            _view.Parent = parent;
        }

        /// <summary>
        /// zeigt die Tabelle mit den Länderdaten in der liste
        /// </summary>
        public void ShowView()
        {
            _view.Show();
            // The view is shown even with no selected country; only the refresh is skipped.
            if (CountryModel.SelectedCountryHolder == null) return;
            RefreshSelectedCountryInView();
        }

        public void ViewIsEntered()
        {
            _view.SetCountries(CountryModel.CountriesWithWeatherFiles);
            _view.SetSelectedCountry(CountryModel.SelectedCountryHolder);
        }

        /// <summary>
        /// der Parameter ist der Country-Code für die Kugelkoordinaten
        /// </summary>
        private void SetCitiesInViewForSelectedCountry(string iso3)
        {
            try
            {
                // An empty code is replaced by the selected station's country. Any exception while
                // reading it leads to the fixed default below.
                if (iso3 == string.Empty)
                {
                    iso3 = CityModel.SelectedLocationHolder.Country;
                }
            }
            catch (Exception)
            {
                // Default to Germany.
                iso3 = "DEU";
            }

            try
            {
                // Any exception from the refresh is swallowed, leaving the view as it was.
                RefreshSelectedCountryInView();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Datensatz markieren, den Index und den selectedText setzen
        /// </summary>
        private void SetSelectedLocation()
        {
            // Picks the first loaded city whose Country equals the selected country's code.
            var result = CityModel.Cities.Find(l => l.Country == CountryModel.SelectedCountryHolder.wmo3);

            if (result != null)
            {
                _view.SetSelectedLocation(result);
            }
        }
    }
}
