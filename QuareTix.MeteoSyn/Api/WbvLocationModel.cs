/*
 * Imports weather station files into the location database and removes them again. Each import
 * reads a file header, maps it to a Location, stamps it with the file path and inserts it through
 * injected query objects. Query objects that take input have a property set just before their
 * Execute call. Results reach the rest of the program through domain events and the LastMessage
 * and LastImportedCountry properties. The copying import places the file in a folder named after
 * the upper-cased country, imports the copy by path, and deletes the copy if that import returns
 * false.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BravoMex.Common;
using QuareTix.MeteoSyn.Api.Database;
using QuareTix.MeteoSyn.Api.Properties;
using QuareTix.MeteoSyn.Models;
using Dapper;

namespace QuareTix.MeteoSyn.Api

{
    public class WbvLocationModel
    {
        /// <summary>
        /// Fixed ID of the marker row that MarkAsOldInstallation inserts and IsOldInstallation
        /// looks up; the marker row carries no other data.
        /// </summary>
        public static readonly Guid OldInstallationMarker = new Guid("5F16C9A4-3102-4DEA-B679-06EBE0E07B64");

        /// <summary>
        /// Filled by IsInDb with stored locations that matched an incoming one, after their
        /// FileName was replaced.
        /// </summary>
        private List<Location> updateLocations = new List<Location>();
        /// <summary>
        /// IsInDb cache keyed by country code, so the full list is filtered once per country for
        /// the model's lifetime. Values are deferred Where queries, re-evaluated against the first
        /// collection seen for that country on each enumeration.
        /// </summary>
        private Dictionary<string, IEnumerable<Location>> countries = new Dictionary<string, IEnumerable<Location>>();
        private readonly AllLocationsQuery _allLocationsQuery;
        private readonly LocationInsertQuery _locationInsertQuery;
        private readonly LocationUpateQuery _locationUpateQuery;
        private readonly LocationsDeleteQuery _locationsDeleteQuery;
        private readonly LocationsInsertListQuery _locationsInsertListQuery;
        private readonly LocationsUpdateListQuery _locationsUpdateListQuery;
        private readonly LocationGetQuery _locationGetQuery;
        private ILog log;
        List<Location> _allLocations;
        private static readonly ILog _log = LogManager.GetLogger(typeof(WbvLocationModel));

        /// <summary>
        /// The query objects are held and reused for the model's lifetime; each method sets a
        /// query's input just before running it.
        /// </summary>
        public WbvLocationModel(AllLocationsQuery allLocationsQuery,
            LocationsDeleteQuery locationsDeleteQuery,
            LocationUpateQuery locationUpateQuery, 
            LocationInsertQuery locationInsertQuery,
            LocationsUpdateListQuery locationsUpdateListQuery, 
            LocationGetQuery locationGetQuery,
            LocationsInsertListQuery locationsInsertListQuery)
        {
            this._allLocationsQuery = allLocationsQuery;
            this._locationsDeleteQuery = locationsDeleteQuery;
            this._locationUpateQuery = locationUpateQuery;
            this._locationInsertQuery = locationInsertQuery;
            this._locationsUpdateListQuery = locationsUpdateListQuery;
            this._locationGetQuery = locationGetQuery;
            this._locationsInsertListQuery = locationsInsertListQuery;
            this.log = LogManager.GetLogger(typeof(WbvLocationModel));
        }

        public string LastImportedCountry { get; private set; }
        public string LastMessage { get; private set; }
        /// <summary>
        /// Matches only on FileName, with case-sensitive string equality, and loads every stored
        /// location on each call. Example: "a.wbv" is found only if some row holds exactly "a.wbv".
        /// A null or empty FileName is always reported as absent.
        /// </summary>
        public bool IsLocationInDatabase(Location loc)
        {
            var locations = _allLocationsQuery.Execute();

            if (!string.IsNullOrEmpty(loc.FileName)
                && locations.Any(l =>l.FileName == loc.FileName))
            {
                return true;
            }
            return false;
        }

        public void DeleteLocation(Location loc)
        {
            try
            {
                // If File.Delete throws, the catch logs and the database row stays.
                if (File.Exists(loc.FileName))
                    File.Delete(loc.FileName);
                // The station goes from the database with its file, so the lists no longer show it.
                _locationsDeleteQuery.Locations = new List<Location> { loc };
                _locationsDeleteQuery.Execute();
            }
            catch (Exception ex)
            {
                _log.Error("Delete failed", ex);
            }
        }
        /// <summary>
        /// Reads the header only to learn the country. A null country returns null before any
        /// folder is made. Example: source "C:\in\x.wbv", destination "D:\st", country "deu" gives
        /// "D:\st\DEU\x.wbv" and creates the DEU folder. LastImportedCountry keeps the original
        /// case and is set only on success.
        /// </summary>
        public string GetDestinationFileName(string sourceFileName, string destinationPath)
        {
            Location importLoc = WbvLocationMapper.WbvToLocation(WbvHeaderReader.GetHeader(sourceFileName));
            if (importLoc.Country == null)
                return null;
            string foldername = Path.Combine(destinationPath, importLoc.Country.ToUpper());
            if (!Directory.Exists(foldername))
                Directory.CreateDirectory(foldername);

            string filename = Path.GetFileName(sourceFileName);

            LastImportedCountry = importLoc.Country;
            return Path.Combine(foldername, filename);
        }

        /// <summary>
        /// Reads the header from the file itself. The two early returns raise ErrorOccured but
        /// leave LastMessage unchanged. Failures inside the try are raised as a Notice carrying the
        /// exception message, which is also stored in LastMessage.
        /// </summary>
        public bool ImportWbv(string wbvfile)
        {
            if (string.IsNullOrEmpty(wbvfile))
            {
                _log.Error("wbvfile is empty");
                DomainEvents.Raise(new ErrorOccured() { Message = Resources.WbvImportModel_ImportWbv_Kein_gültiger_Pfad });
                return false;
            }

            if (!File.Exists(wbvfile))
            {
                _log.Error("wbvfile does not exist");
                DomainEvents.Raise(new ErrorOccured() { Message = Resources.WbvImportModel_ImportWbv_File_existiert_nicht });
                return false;
            }

            try
            {
                var returnLocation = WbvLocationMapper.WbvToLocation(WbvHeaderReader.GetHeader(wbvfile));
                // The stored path is what IsLocationInDatabase and DeleteLocation later compare
                // and delete by.
                returnLocation.FileName = wbvfile;
                SaveLocationsToDatabase(new List<Location>(new Location[] { returnLocation }));
                LastMessage = Resources.WbvLocationModel_ImportWbv_import_successful;
                DomainEvents.Raise(new Notice() { Message = LastMessage });
                return true;
            }
            catch (Exception ex)
            {
                _log.Error("importWbv failed", ex);
                LastMessage = ex.Message;
                DomainEvents.Raise(new Notice() { Message = LastMessage });
                return false;
            }
        }

        /// <summary>
        /// Same flow as the one-argument overload, but the caller supplies the header and the file
        /// must still exist. A non-null CustomLatLons overrides the mapped coordinates before
        /// saving.
        /// </summary>
        public bool ImportWbv(string wbvfile, WbvHeader header, GeoPoint CustomLatLons = null)
        {
            if (string.IsNullOrEmpty(wbvfile))
            {
                _log.Error("wbvfile is empty");
                DomainEvents.Raise(new ErrorOccured() { Message = Resources.WbvImportModel_ImportWbv_Kein_gültiger_Pfad });
                return false;
            }

            if (!File.Exists(wbvfile))
            {
                _log.Error("wbvfile does not exist");
                DomainEvents.Raise(new ErrorOccured() { Message = Resources.WbvImportModel_ImportWbv_File_existiert_nicht });
                return false;
            }

            try
            {
                var returnLocation = WbvLocationMapper.WbvToLocation(header);
                returnLocation.FileName = wbvfile;
                if (CustomLatLons != null)
                {
                    returnLocation.Lat = CustomLatLons.Lat;
                    returnLocation.Lon = CustomLatLons.Lon;
                }
                SaveLocationsToDatabase(new List<Location>(new Location[] { returnLocation }));
                LastMessage = Resources.WbvLocationModel_ImportWbv_import_successful;
                DomainEvents.Raise(new Notice() { Message = LastMessage });
                return true;
            }
            catch (Exception ex)
            {
                _log.Error("importWbv failed", ex);
                LastMessage = ex.Message;
                DomainEvents.Raise(new Notice() { Message = LastMessage });
                return false;
            }
        }



        public bool ImportWbv(string wbv, string destinationPath)
        {
            // Exceptions thrown while resolving the destination are not caught here and reach the
            // caller, after the country folder may already exist.
            string destinationFileName = GetDestinationFileName(wbv, destinationPath);
            if (string.IsNullOrEmpty(destinationFileName))
            {
                DomainEvents.Raise(new ErrorOccured() { Message = "Import failed" });
                _log.Error("ImportWbv failed");
                LastMessage = Resources.WbvLocationModel_ImportWbv_import_failed;
                return false;
            }

            // Refuses when a file of that name is already in the country folder, whether or not it
            // has a database row.
            if (File.Exists(destinationFileName))
            {
                DomainEvents.Raise(new ErrorOccured() { Message = Resources.WbvLocationModel_ImportWbv_Import_failed___File_allready_exists });
                _log.Error("Import failed - File allready exists");
                LastMessage = Resources.WbvLocationModel_ImportWbv_Import_failed___File_allready_exists;
                return false;
            }
            else
            {
                try
                {
                    File.Copy(wbv, destinationFileName, true);
                    // Provisional message; the inner import overwrites it with its own success
                    // text or exception message.
                    LastMessage = Resources.WbvLocationModel_ImportWbv_import_successful;
                    if (ImportWbv(destinationFileName))
                        return true;
                    // The inner import failed after the copy, so the copy is removed and
                    // LastMessage keeps the inner exception message. If this delete throws, the
                    // catch replaces that message with the generic failure.
                    File.Delete(destinationFileName);
                    return false;
                }
                catch (Exception ex)
                {
                    _log.Error("ImportWbv failed", ex);
                    LastMessage = Resources.WbvLocationModel_ImportWbv_import_failed;
                    return false;
                }
            }
        }

        /// <summary>
        /// Adds loc to wmos and returns true when its WmoId is in wmoNumbers and its DSource is not
        /// "DWD". Example: list ["10382"], WmoId "10382", DSource "X" gives true. Equals is called
        /// on each list entry, so a null entry throws.
        /// </summary>
        private static bool HandleWmo(List<string> wmoNumbers, Location loc, List<Location> wmos)
        {
            if (wmoNumbers.Where(w => w.Equals(loc.WmoId)).FirstOrDefault() != null
                   && loc.DSource != "DWD")
            {
                wmos.Add(loc);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the first stored location of loc's country with equal Name and DSource, then
        /// queues it in updateLocations. The single &amp; evaluates both comparisons, so a stored
        /// null Name or DSource throws. Any exception, including a null loc.Country in TryGetValue,
        /// is swallowed and yields false.
        /// </summary>
        private bool IsInDb(Location loc, DatabaseCompleteUpdate completeUpdate)
        {
            try
            {
                IEnumerable<Location> locations;
                // On a miss TryGetValue leaves locations null, which triggers the filter below and
                // caches it.
                countries.TryGetValue(loc.Country, out locations);
                if (locations == null)
                {
                    locations = completeUpdate.AllLocationsInCurrentDb.Where(c => loc.Country.Equals(c.Country));
                    countries.Add(loc.Country, locations);
                }



                foreach (var l in locations)
                {
                    if (l.Name.Equals(loc.Name)
                        & l.DSource.Equals(loc.DSource))
                    {
                        // Changes the stored object in memory only; nothing is written to the
                        // database here.
                        l.FileName = loc.FileName;
                        updateLocations.Add(l);
                        return true;
                    }
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Deletes every given location with a non-empty FileName in one query run; entries without
        /// a file name stay. The parameter hides the _allLocations field.
        /// </summary>
        private void DeleteAllLocations(List<Location> _allLocations)
        {
            var locToDelete = from loc in _allLocations
                              where !string.IsNullOrEmpty(loc.FileName)
                              select loc;
            _locationsDeleteQuery.Locations = locToDelete.ToList();
            _locationsDeleteQuery.Execute();
        }

        /// <summary>
        /// Deletes from the database each stored location with Country "DEU" and Tm above 20, then
        /// renames its file by appending an underscore. Each location has its own swallowed try. If
        /// the move fails, that row is already deleted and its file keeps its name.
        /// </summary>
        private void FixWmoBug()
        {
            var locs = from loc in _allLocationsQuery.Execute()
                       where loc.Country == "DEU"
                       && loc.Tm > 20
                       select loc;
            foreach (var l in locs)
            {
                try
                {

                    _locationsDeleteQuery.Locations = new List<Location>(new Location[] { l });
                    _locationsDeleteQuery.Execute();
                    File.Move(l.FileName, l.FileName + "_");
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Inserts one location per Execute, in list order, then raises LocationIsSelected with the
        /// last one. An empty list raises it with a null Location. An insert failure throws before
        /// the event and leaves earlier inserts in place.
        /// </summary>
        public void SaveLocationsToDatabase(IList<Location> locations)
        {
            Location savedLocation = null;
            foreach (Location loc in locations)
            {
                _locationInsertQuery.Location = loc;
                savedLocation = loc;
                _locationInsertQuery.Execute();
            }
            DomainEvents.Raise(new LocationIsSelected() { Location = savedLocation });
        }

        public void UpdateLocation(Location location)
        {
            _locationUpateQuery.Location = location;
            _locationUpateQuery.Execute();
        }

        /// <summary>
        /// Returns true when the marker row is found. A missing marker also sets the static
        /// CheckupNotFinishedCorrectly flag, and a found marker leaves that flag as it was.
        /// </summary>
        public bool IsOldInstallation()
        {
            _locationGetQuery.ID = OldInstallationMarker;

            Location test = _locationGetQuery.Execute();

            if (test == null)
                DatabaseCompleteUpdate.CheckupNotFinishedCorrectly = true;

            return test != null;
        }

        public void MarkAsOldInstallation()
        {
            // Every insert exception is ignored, not only a duplicate key, so callers cannot tell
            // whether the marker was written. IsOldInstallation is the way to check.
            var markerLoc = new Location() { ID = OldInstallationMarker };
            _locationInsertQuery.Location = markerLoc;
            try
            {
                _locationInsertQuery.Execute();
            }
            catch (Exception)
            {
                //if already exists then do nothing
            }

        }
    }
}
