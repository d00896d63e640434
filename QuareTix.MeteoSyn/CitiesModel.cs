using System.Collections.Generic;
using System.Linq;
using QuareTix.MeteoSyn.Api;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// The stations of the selected country and their states, read through the queries the
    /// container registers, and the station the user has selected.
    /// </summary>
    public class CitiesModel : ICitiesModel
    {
        private readonly CitiesForCountryQuery _citiesForCountryQuery;
        private readonly StatesForCountryQuery _statesForCountryQuery;
        private readonly AllLocationsQuery _allLocationsQuery;
        private string _country;

        public CitiesModel(CitiesForCountryQuery citiesForCountryQuery, StatesForCountryQuery statesForCountryQuery, AllLocationsQuery allLocationsQuery)
        {
            _citiesForCountryQuery = citiesForCountryQuery;
            _statesForCountryQuery = statesForCountryQuery;
            _allLocationsQuery = allLocationsQuery;
            Cities = new List<Location>();
            States = new List<string>();
        }

        public List<Location> Cities { get; set; }

        public List<string> States { get; set; }

        public Location SelectedLocationHolder { get; set; }

        public bool SelectedLocationsIsChanged { get; set; }

        public List<Location> GetCitiesFor(string country)
        {
            return GetCitiesFor(country, true);
        }

        /// <summary>
        /// Without force the lists of the country already loaded are kept.
        /// </summary>
        public List<Location> GetCitiesFor(string country, bool force)
        {
            if (!force && country == _country) return Cities;

            _country = country;
            _citiesForCountryQuery.Country = country;
            Cities = _citiesForCountryQuery.Execute();
            _statesForCountryQuery.Country = country;
            // The list view and the filters read the first entry as "all states".
            States = new List<string> { Properties.Resources.RS_Alle };
            States.AddRange(_statesForCountryQuery.Execute().Where(s => !string.IsNullOrEmpty(s)));
            return Cities;
        }

        /// <summary>
        /// The host program stores the selection as the station's file (ini key SelectedLocation).
        /// </summary>
        public void SetSelectedLocationHolder(string selectedLocation)
        {
            SelectedLocationHolder = GetAllLocations().FirstOrDefault(l => !string.IsNullOrEmpty(l.FileName) && l.FileName == selectedLocation);
            SelectedLocationsIsChanged = true;
        }

        public void Refresh()
        {
            if (_country != null) GetCitiesFor(_country);
        }

        public List<Location> GetAllLocations()
        {
            return _allLocationsQuery.Execute();
        }

        public Location GetCity(string country, string city)
        {
            return GetCitiesFor(country, false).FirstOrDefault(l => l.Name == city);
        }
    }
}
