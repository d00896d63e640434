using System;
using System.Collections.Generic;
using System.Threading;

using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Properties;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// Datenstruktur und Methoden für die MonatswertListView und GMapView und die Wetterstationen kartographisch
    /// </summary>
    public class LocationPresenterBase
    {
        public readonly ICountryModel CountryModel;
        public readonly IMeteoSynApi MeteoSynApi;
        public ICitiesModel CityModel;

        /// <summary>
        /// konstruktor
        /// </summary>
        public LocationPresenterBase(ICountryModel countryModel, ICitiesModel citiesModel, IMeteoSynApi meteoSynApi)
        {
            CountryModel = countryModel;
            MeteoSynApi = meteoSynApi;
            CityModel = citiesModel;
        }

        /// <summary>
        /// For testing only
        /// </summary>
        public LocationPresenterBase()
        {
        }

        /// <summary>
        /// Publisher: Das Ereignis auslösen: Setze ein neues Land.
        /// </summary>
        public void CountrySelected(string selectedCountry)
        {
            CountryModel.SetSelectedCountryHolder(selectedCountry);

            if (CountryModel.SelectedCountryHolder != null)
            {
                CityModel.GetCitiesFor(CountryModel.SelectedCountryHolder.wmo3);
            }
        }

        /// <summary>
        /// Die ListView filtern: Suchstring, ausgewähltes Bundesland ä,ö,ü in den Wetterstationen 
        /// </summary>
        public System.Collections.Generic.List<Location> FilterCities(string search, string bundesland, string[] sources)
        {
            System.Collections.Generic.List<Location> Wetterstationen = new List<Location>();

            try
            {
                // The localized "all" entry means no state filter.
                if (bundesland == Resources.RS_Alle) Wetterstationen = GetCitiesForState(string.Empty);
                else Wetterstationen = GetCitiesForState(bundesland);
            }
            catch (Exception)
            {
                Wetterstationen = CityModel.Cities;
            }

            FilteredCities Gfiltert = new FilteredCities(Wetterstationen, search, sources);

            // An empty filter result returns a new list instead of the FilteredCities instance.
            if (Gfiltert.Count == 0) return new List<Location>();

            return Gfiltert;
        }

        /// <summary>
        /// die in ListView.Counticomtrbox angezeigte Liste und GMapView.SetCounrties
        /// </summary>
        public System.Collections.Generic.ICollection<Country> GetListOfCountries()
        {
            return CountryModel.AllCountries;
        }

        /// <summary>
        /// Wetterstation anhand des gewählten Landes auf Übereinstimmung durchsuhen
        /// Wird bei verschiedenen Datenbanken benötigt.
        /// </summary>
        public System.Collections.Generic.List<Location> GetCitiesForState(string state)
        {
            // A null or empty state returns the model's own list, not a copy.
            if (string.IsNullOrEmpty(state)) return CityModel.Cities;

            return new CitiesForState(CityModel.Cities, state);
        }

        public string GetDisplayMember()
        {
            // Spanish UI maps to the display member "esp"; every other culture uses its
            // three-letter ISO language name.
            if (Thread.CurrentThread.CurrentUICulture.ThreeLetterISOLanguageName == "spa") return "esp";

            return Thread.CurrentThread.CurrentUICulture.ThreeLetterISOLanguageName;
        }

        /// <summary>
        /// Verzeichnisdaten in der Informations.view aktualisieren
        /// </summary>
        public void RefreshCitiesModel()
        {
            CityModel.Refresh();
        }

        /// <summary>
        /// setzt das neue Land, aufgrund ddes neuen Landes werden auch die neue Liste zur Auswahl erstellt.
        /// </summary>
        public void SetSelectedCountry(Country selectedCountry)
        {
            CountryModel.SelectedCountryHolder = selectedCountry;
        }

        public void ShowInFolder(Location location)
        {
            FormatHelper.OpenInExplorerAndSelect(location.FileName);
        }
    }
}
