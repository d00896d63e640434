/*
 * Country-selection model holding all countries, those with weather files, and the selected
 * country and location, with bounding lookups by ISO-2 code and ISO-2/ISO-3 conversion.
 */
using System.Collections.Generic;

namespace QuareTix.MeteoSyn.Api
{
    public interface ICountryModel
    {
        List<Country> AllCountries { get; set; }
        List<Country> CountriesWithWeatherFiles { get; set; }
        Country SelectedCountryHolder { get; set; }
        bool SelectedLocationChanged { get; }
        Location SelectedLocationHolder { get; set; }

        Bounding GetBounding(string iso2);

        Bounding GetBoundingForSelectedCountry();

        string Iso2ToIso3(string iso2);

        string Iso3ToIso2(string iso3);

        void SetSelectedCountryHolder(string selectedCountry);
    }
}
