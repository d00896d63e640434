/*
 * Main MeteoSyn API contract: listing countries and location names, resolving a Location from a
 * name, a Guid or a file, importing a WBV and looking up its Guid, initializing the database
 * asynchronously into a HealthStatus, storing selected country, location and program opener, and
 * running a health scan.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuareTix.MeteoSyn.Api
{
    public interface IMeteoSynApi
    {
        List<Country> GetAllCountries(Sortlanguage sortLanguage);
        List<LocationName> GetLocationNamesForCountry(string iso3Code);
        List<LocationNameWithTimeRangeAndSource> GetLocationNamesWithTimeRangeAndSourceForCountry(string iso3Code);
        Location GetLocation(LocationName locationName);
        Guid ImportWbv(string wbv);
        Guid GetGuidForWbv(string wbv);
        Location GetLocation(Guid id);
        Location GetLocation(string file);
        /// <summary>
        /// Both flags default to false, so a plain call neither forces initialization nor imports
        /// all previous files.
        /// </summary>
        Task<HealthStatus> InitializeDatabase(bool force = false, bool importAllPreviousFiles = false);

        string GetSelectedCountry();
        string GetSelectedLocation();
        void WriteSelectedLocation(Location location);

        void SetLastSelectionOk();

        void SetLastSelectionFalse();
        void SetProgramOpener(string tab);
        string GetProgramOpener();


        Location GetLocationFromFile(string file);

        /// <summary>
        /// Makes a sanity check.
        /// </summary>
        HealthStatus.StatusEvaluation RunHealthScan();
    }
}
