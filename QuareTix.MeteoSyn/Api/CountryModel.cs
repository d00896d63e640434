/*
 * Caches country lists and bounding boxes from three injected queries, loading them at
 * construction and again whenever a LocationIsSelected message is handled. The lists are sorted by
 * a name column picked from the UI language and, under a region restriction, cut to the matching
 * country. Every lookup below reads these cached lists, so results change after each refresh.
 * Setting the selected location raises a flag that nothing in this class clears again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using log4net;

namespace QuareTix.MeteoSyn.Api
{
  public class CountryModel : Handles<LocationIsSelected>, ICountryModel
  {
    private readonly AllCountriesQuery _allCountriesQuery;
    private readonly BoundingsQuery _boundingsQuery;
    private readonly CountriesWithWeatherFilesQuery _countriesWithWeatherFilesQuery;
    private bool _selectedLocationChanged;
    private Location _selectedLocationHolder;
    private readonly ILog log = LogManager.GetLogger(typeof(CountryModel));
    public List<Bounding> Boundings = new List<Bounding>();

    public CountryModel(BoundingsQuery boundingsQuery
                        , AllCountriesQuery allCountriesQuery
                        , CountriesWithWeatherFilesQuery countriesWithWeatherFilesQuery)
    {
      _boundingsQuery = boundingsQuery;
      _allCountriesQuery = allCountriesQuery;
      _countriesWithWeatherFilesQuery = countriesWithWeatherFilesQuery;
      _selectedLocationChanged = false;
      RefreshMembers();
    }

    public List<Country> AllCountries { get; set; }
    public List<Country> CountriesWithWeatherFiles { get; set; }
    public Country SelectedCountryHolder { get; set; }

    public bool SelectedLocationChanged
    {
      get
      {
        return _selectedLocationChanged;
      }
    }

    public Location SelectedLocationHolder
    {
      get
      {
        return _selectedLocationHolder;
      }
      set
      {
        _selectedLocationHolder = value;
        _selectedLocationChanged = true;
      }
    }
    /// <summary>
    /// Both codes are lowercased, so "de" finds "DE"; a null or empty code searches for an empty
    /// Iso2, and a miss returns a new Bounding with zero edges and an empty ID rather than null.
    /// </summary>
    public virtual Bounding GetBounding(string iso2)
    {
      if (string.IsNullOrEmpty(iso2))
        iso2 = string.Empty;
      return Boundings.Find(b => b.Iso2.ToLower() == iso2.ToLower()) ?? new Bounding();
    }

    public Bounding GetBoundingForSelectedCountry()
    {
      if (SelectedCountryHolder == null)
      {
        return new Bounding();
      }
      return GetBounding(SelectedCountryHolder.wmo2);
    }

    public void Handle(LocationIsSelected args)
    {
      RefreshMembers();
    }

    public string Iso2ToIso3(string iso2)
    {
      // Only the argument is uppercased, so "de" matches a stored "DE" but not a stored lowercase
      // code; a miss is logged and yields an empty string, while Iso3ToIso2 compares exactly.
      Country country = AllCountries.Find(l => l.wmo2 == iso2.ToUpper());
      if (country == null)
      {
        log.Error("Could not find country with iso2 code " + iso2);
        return "";
      }
      return country.wmo3;
    }

    public string Iso3ToIso2(string iso3)
    {
      Country country = AllCountries.Find(l => l.wmo3 == iso3);
      if (country == null)
      {
        log.Error("Could not find country with iso3 code " + iso3);
        return "";
      }
      return country.wmo2;
    }

    public void SetSelectedCountryHolder(string selectedCountry)
    {
      // Stays null when no country has that wmo3, which GetBoundingForSelectedCountry turns into
      // an empty Bounding.
      SelectedCountryHolder = AllCountries.Find(l => l.wmo3 == selectedCountry);
    }

    private void RefreshMembers()
    {
      try
      {
        // The three-letter UI language names the column the queries sort by; "spa" is mapped to
        // "esp" before the property check.
        var currentCulture = Thread.CurrentThread.CurrentUICulture.ThreeLetterISOLanguageName;
        if (currentCulture.Equals("spa")) currentCulture = "esp";
        // A language without a name column (e.g. the invariant culture's "IVL") sorts by the
        // German names, as the queries do for an unusable name.
        if (typeof(Country).GetProperty(currentCulture) == null) currentCulture = "deu";
        // Members are assigned one after another, so an exception partway leaves earlier ones
        // refreshed and later ones with their previous values; the catch only logs it.
        Boundings = _boundingsQuery.Execute();
        _allCountriesQuery.SortLang = currentCulture;
        AllCountries = _allCountriesQuery.Execute();
        _countriesWithWeatherFilesQuery.SortLang = currentCulture;
        CountriesWithWeatherFiles = _countriesWithWeatherFilesQuery.Execute();

        if (Region.IsRegionRestricted())
        {
          var region = Region.GetRegion();
          // Both lists keep only countries whose wmo3 equals the region.
          CountriesWithWeatherFiles = CountriesWithWeatherFiles.Where(c => c.wmo3.Equals(region)).ToList();
          AllCountries = AllCountries.Where(c => c.wmo3.Equals(region)).ToList();
        }
      }
      catch (Exception ex)
      {
        log.Error(ex);
      }
    }
  }
}
