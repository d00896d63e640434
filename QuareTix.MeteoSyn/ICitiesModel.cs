/*
 * Contract for a model of locations by country. It holds city and state lists and a selected
 * location with a changed flag, and it offers per-country lookups, a refresh and a single-city
 * query by country and name.
 */
namespace QuareTix.MeteoSyn
{
    using System.Collections.Generic;

    using QuareTix.MeteoSyn.Api;

    public interface ICitiesModel
    {
        List<Location> Cities { get; set; }

        List<string> States { get; set; }

        Location SelectedLocationHolder { get; set; }

        bool SelectedLocationsIsChanged { get; set; }

        List<Location> GetCitiesFor(string country);

        List<Location> GetCitiesFor(string country, bool force);

        void SetSelectedLocationHolder(string selectedLocation);

        void Refresh();

        List<Location> GetAllLocations();

        Location GetCity(string country, string city);
    }
}
