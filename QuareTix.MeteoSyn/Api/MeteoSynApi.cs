/*
 * Central entry point that sets up logging, the SQL CE user database, the MN9 wrapper and ini-file
 * settings, then serves location and country lookups from that database. The constructor must run
 * in order: Config first, then logger, MasterDbAccess, database, MN9 and finally HealthScan, which
 * receives this instance. Lookups go through query objects built on the shared PetaPoco db. When a
 * stored location's weather file is missing, GetLocation regenerates it through WbvCreator, reads
 * its header back with WbvLocationMapper and updates the row. Selection state lives in the ini
 * file, while health results gather in the static HealthStatus.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using QuareTix.MeteoSyn.Api.Database.ExpressUpdate;
using QuareTix.MeteoSyn.Api.Infrastructure;
using QuareTix.MeteoSyn.Infrastructure;
using GeoTimeZone;
using log4net;
using MN9;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
{
    public class MeteoSynApi : QuareTix.MeteoSyn.Api.IMeteoSynApi
    {
        #region definitions

        /// <summary>
        /// Builds weather files for CreateWbv; the constructor gives it fresh content and writer
        /// objects.
        /// </summary>
        private WbvCreator WbvCreator;
        /// <summary>
        /// Ini section name used for every read and write below; all keys share it.
        /// </summary>
        private readonly string _meteosynIniSection = ConfigObj.IniKey;
        private readonly IniFileHelper _iniFile;
        private const string Country = "Country";
        private const string LastSelectionOk = "LastSelectionOk";
        private const string SelectedLocation = "SelectedLocation";
        private const string SelectedLocationGuid = "SelectedLocationGuid";
        private const string ProgramOpener = "ProgramOpener";
        private string repairEngineConstring;
        private readonly ILog log;
        /// <summary>
        /// User database path handed to WbvImporter alongside the open db connection.
        /// </summary>
        private readonly string _dbFile;
        private readonly string wbvPath;
        /// <summary>
        /// Shared PetaPoco connection used by every query object in this class; internal so other
        /// code in the assembly can reach it.
        /// </summary>
        internal readonly PetaPoco.Database db;

        private HealthScan _healthScan;

        /// <summary>
        /// Static, so every MeteoSynApi instance and every caller reads and writes the same
        /// database paths, suggestions and scan results.
        /// </summary>
        public static HealthStatus HealthStatus = new HealthStatus();

        public MeteoSynConfig Config { get; }

        /// <summary>
        /// Should not be used outside of development
        /// </summary>
        public MasterDbAccess MasterDbAccess { get; }
        #endregion


        public MeteoSynApi(MeteoSynConfig config)
        {
            Config = config;

            // Runs before LogManager.GetLogger below so logging is set up before the logger is
            // fetched.
            MeteoSynLogger.ConfigureLogger(config.DataDir);

            WbvCreator = new WbvCreator(new WbvContent(), new WBVFileWriter());

            log = LogManager.GetLogger(typeof(MeteoSynApi));

            _iniFile = new IniFileHelper(ConfigObj.AlsavexConfigFile);

            // Must exist before InitDatabase, which validates it and copies the master database
            // from it.
            MasterDbAccess = new MasterDbAccess("");

            // Throws when no master database is found or no user database can be created, so
            // construction fails instead of leaving db unset.
            db = InitDatabase();

            this._dbFile = config.Database;

            this.wbvPath = config.WbvPath;

            InitMeteonorm();

            // Created last because it receives this instance after the database and MN9 have been
            // set up.
            _healthScan = new HealthScan(this);

            log.Info("wbvPath = " + this.wbvPath);
            log.Info(_iniFile);
            log.Info(Config.Database);
        }

        /// <summary>
        /// Makes sure a user database exists, seeding it from the master database on first run,
        /// records both paths in HealthStatus and returns a PetaPoco database for the user file.
        /// </summary>
        private PetaPoco.Database InitDatabase()
        {
            if (MasterDbAccess.Validate())
            {
                HealthStatus.PathToMasterDatabase = MasterDbAccess.GetMasterDb();
            }
            else
            {
                throw new Exception("No meteosyn masterdb found");
            }

            // A missing user database is created by copying the master database to
            // Config.Database.
            if (!File.Exists(Config.Database))
            {
                FileHelper.TryCopyWithAutoFix(MasterDbAccess.GetMasterDb(), Config.Database, true);
            }

            // Checked again since the copy attempt may leave no file; construction stops here with
            // the path in the message.
            if (!File.Exists(Config.Database))
            {
                throw new Exception("No meteosyn userdatabase found at " + Config.Database);
            }

            HealthStatus.PathToUserDatabase = Config.Database;
            // Read-write SQL Server Compact 4.0 connection to the user database file.
            var connectionString = "Data Source=" + Config.Database + ";File Mode = 'Read Write';";
            var providerName = "System.Data.SqlServerCe.4.0";
            return new PetaPoco.Database(connectionString, providerName);
        }

        private void InitMeteonorm()
        {
            var mndPath = Config.MndPath;
            // Like the user database, Meteonorm's folder is set up in a new data folder.
            Directory.CreateDirectory(mndPath);
            // Init reports failure by returning false; that is turned into an exception so the
            // constructor aborts.
            if (!MN9.BravoMex.MN9Wrapper.SingletonInstance.Init(mndPath))
            {
                throw new Exception("Could not initialize MN9 Instance.");
            }
        }

        /// <summary>
        /// Recreates the scan object when it is null, then runs a full scan and returns only its
        /// overall evaluation.
        /// </summary>
        public HealthStatus.StatusEvaluation RunHealthScan()
        {
            if (_healthScan == null)
            {
                _healthScan = new HealthScan(this);
            }
            return _healthScan.FullHealthScan();
        }

        public TimeZoneResult GetTimezone(Location loc)
        {
            // Looks up the zone from latitude and longitude alone; other Location fields play no
            // part.
            return TimeZoneLookup.GetTimeZone(loc.Lat, loc.Lon);
        }

        public string GetSelectedCountry()
        {
            // A region restriction overrides whatever country the ini file stores.
            if (Region.IsRegionRestricted())
            {
                return Region.GetRegion();
            }
            // Passes "DEU" as the fallback for a missing Country key.
            return _iniFile.ReadValue(_meteosynIniSection, MeteoSynApi.Country, "DEU");
        }

        public string GetSelectedLocation()
        {
            return _iniFile.ReadValue(_meteosynIniSection, SelectedLocation);
        }

        /// <summary>
        /// Marks that the last selection was not ok. General use: Reset from shell application.
        /// </summary>
        public void SetLastSelectionFalse()
        {
            _iniFile.IniWriteValue(_meteosynIniSection, LastSelectionOk, "false");
        }

        public void SetProgramOpener(string tab)
        {
            _iniFile.IniWriteValue(_meteosynIniSection, ProgramOpener, tab);
        }

        public string GetProgramOpener()
        {
            return _iniFile.ReadValue(_meteosynIniSection, ProgramOpener);
        }

        /// <summary>
        /// Marks that the last selection was ok. General use: Confirmation for the shelll application.
        /// </summary>
        public void SetLastSelectionOk()
        {
            _iniFile.IniWriteValue(_meteosynIniSection, LastSelectionOk, "true");
        }

        public void SetSelectedCountry(Location location)
        {
            _iniFile.IniWriteValue(_meteosynIniSection, Country, location.Country);
        }

        /// <summary>
        /// Writes the file path and guid of the file to the ini.
        /// 
        /// The keys are "SelectedLocation" and "SelectedLocationGuid"
        /// </summary>
        /// <param name="location">A location that exists in the database</param>
        public void WriteSelectedLocation(Location location)
        {
            // A null location is ignored and leaves the ini untouched.
            if (location == null)
                return;

            _iniFile.IniWriteValue(_meteosynIniSection, SelectedLocation, location.FileName);
            _iniFile.IniWriteValue(_meteosynIniSection, SelectedLocationGuid, location.ID.ToString());
            // Country is stored too, so GetSelectedCountry then matches the selected location.
            _iniFile.IniWriteValue(_meteosynIniSection, Country, location.Country);
        }

        public List<Country> GetAllCountries(Sortlanguage sortLanguage)
        {
            // The sort language reaches the query as its enum name.
            CountriesWithWeatherFilesQuery q = new CountriesWithWeatherFilesQuery(db)
            {
                SortLang = sortLanguage.ToString()
            };
            return q.Execute();
        }

        public List<Location> GetAllLocations()
        {
            AllLocationsQuery q = new AllLocationsQuery(db);
            return q.Execute();
        }

        public List<LocationName> GetLocationNamesForCountry(string iso3Code)
        {
            EntriesForCountryQuery q = new EntriesForCountryQuery(db);
            // iso3Code is passed unchanged as the query's country filter.
            q.Country = iso3Code;
            return q.Execute();
        }

        public List<LocationNameWithTimeRangeAndSource> GetLocationNamesWithTimeRangeAndSourceForCountry(string iso3Code)
        {
            EntriesWithTimeRangeForCountryQuery q = new EntriesWithTimeRangeForCountryQuery(db);
            q.Country = iso3Code;
            return q.Execute();
        }

        /// <summary>
        /// Loads a location by the ID of a list entry; when its file path is empty or the file is
        /// gone, a new weather file is generated and the row updated to point to it. Returns null
        /// if loading or regeneration fails; a missing row also ends in null, since the null access
        /// on l is caught below.
        /// </summary>
        public Location GetLocation(LocationName locationName)
        {
            try
            {
                LocationGetQuery locationGetQuery = new LocationGetQuery(db);
                locationGetQuery.ID = locationName.ID;
                Location l = locationGetQuery.Execute();
                // Either case triggers regeneration; an existing file returns the row unchanged.
                if (string.IsNullOrEmpty(l.FileName) || !File.Exists(l.FileName))
                {
                    try
                    {
                        var dsource = l.DSource;
                        // ID and data source are saved before regeneration because the location
                        // read back from the new file may carry different ones.
                        var orgId = l.ID;
                        var mn9File = CreateWbv(l);
                        // The regenerated location takes the stored ID so the update below targets
                        // the existing row; an empty stored ID leaves the new one in place.
                        if (mn9File.ID != orgId && orgId != Guid.Empty)
                        {
                            mn9File.ID = orgId;
                        }
                        // Keeps the stored label when the new file reports the same source with "
                        // (i)" appended.
                        if (dsource == "Meteonorm 9.0" && mn9File.DSource == "Meteonorm 9.0 (i)")
                        {
                            mn9File.DSource = dsource;
                        }
                        // Writes the new file path and fields back so the next call finds the file
                        // and returns the row directly.
                        new LocationUpateQuery(db) { Location = mn9File }.Execute();
                        return mn9File;
                    }
                    catch (Exception ex) //Well, its worth a shot...
                    {
                        // Regeneration errors are only logged; the method falls through to return
                        // null.
                        log.Error(ex);
                    }
                }
                else
                    return l;
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            return null;
        }

        public Location CreateWbv(Location loc)
        {
            // Runs WbvCreator on a task but blocks on Wait, so the call is synchronous and a
            // failure surfaces as an AggregateException.
            var task = Task<string>.Factory.StartNew(() => { return WbvCreator.CreateWbv(loc); });
            task.Wait();
            var path = task.Result;
            // The result comes from the new file's header, not from the database.
            return GetLocationFromFile(path);
        }

        /// <summary>
        /// Imports a wbv file. Path must exist, Will throw.
        /// </summary>
        /// <param name="wbv">path to the location source file - must exist.</param>
        /// <returns>GUID of the record.</returns>
        public Guid ImportWbv(string wbv)
        {
            if (!File.Exists(wbv))
                throw new FileNotFoundException();

            // The importer gets both the database file path and the open connection.
            var importer = new WbvImporter(_dbFile, db);
            return importer.Import(wbv);
        }

        /// <summary>
        /// Finds the database ID of a weather file by trying in turn: the location mapped from its
        /// header, a lookup by path, an exact FileName match over all locations, and finally any
        /// FileName containing the bare file name. Returns Guid.Empty when nothing matches or any
        /// step throws.
        /// </summary>
        public Guid GetGuidForWbv(string wbv)
        {
            try
            {
                var header = WbvFileReader.GetFileContent(wbv);
                var location = WbvLocationMapper.WbvToLocation(header.Header);
                var liid = new LocationIsInDb(db) { Location = location };
                var retGuid = liid.Execute();
                if (Guid.Empty == retGuid)
                {
                    // Second attempt looks the record up by the path itself.
                    retGuid = liid.Execute(wbv);
                }
                if (Guid.Empty == retGuid)
                {
                    var alq = new AllLocationsQuery(db);
                    var contents = alq.Execute();
                    // The first exact path match wins; any later duplicates are ignored.
                    var loc = contents.Where(l => l.FileName == wbv).FirstOrDefault();
                    if (loc == null)
                    {
                        var fn = Path.GetFileName(wbv);
                        // Fallback for files stored under another folder: "C:\new\Berlin.wbv"
                        // matches a row with FileName "D:\old\Berlin.wbv" because that contains
                        // "Berlin.wbv".
                        loc = contents.Where(l => l.FileName != null && l.FileName.Contains(fn)).FirstOrDefault();
                        if (loc != null)
                            retGuid = loc.ID;
                    }
                    else
                        retGuid = loc.ID;
                }
                log.Debug($"{wbv} => {retGuid}");
                return retGuid;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                return Guid.Empty; ;
            }
        }

        public Location GetLocation(Guid id)
        {
            LocationGetQuery locationGetQuery = new LocationGetQuery(db);
            locationGetQuery.ID = id;
            return locationGetQuery.Execute();
        }

        public Location GetLocationByNameAndCountry(string name, string countryCode)
        {
            LocationGetQuery locationGetQuery = new LocationGetQuery(db);
            return locationGetQuery.ExecuteWithNameAndCountry(name, countryCode);
        }

        /// <summary>
        /// Nur für Testzwecke - exposed für WoP.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public Location GetLocation(string file)
        {
            LocationGetViaFileQuery q = new LocationGetViaFileQuery(db);
            q.FileName = file;
            return q.Execute();
        }

        /// <summary>
        /// Reads only the file header, with no database access; FileName is set to the given path
        /// when the mapped location has none.
        /// </summary>
        public Location GetLocationFromFile(string file)
        {
            var header = WbvHeaderReader.GetHeader(file);
            var loc = WbvLocationMapper.WbvToLocation(header);
            if (String.IsNullOrEmpty(loc.FileName))
            {
                loc.FileName = file;
            }
            return loc;
        }

        /// <summary>        
        /// Init the database if Healthscan returns not healthy.
        /// </summary>
        /// <param name="force">Forces init, even if healthscan returns true.</param>
        /// <returns></returns>
        public async Task<HealthStatus> InitializeDatabase(bool force = false, bool importAllPreviousLocations = false)
        {
            if (_healthScan.FullHealthScan() != HealthStatus.StatusEvaluation.Healthy || force)
            {
                var dbupdate = new DatabaseExpressUpdate(_healthScan);
                // The flag goes into the shared static suggestions before the update runs and is
                // not reset here, so it stays set for later runs in this process.
                if (importAllPreviousLocations) HealthStatus.Suggestions.ImportAllPreviousFilesOnQuickUpdate = true;
                var selectLocation = false;
                dbupdate.Run(this.db, this.Config.WbvPath, selectLocation);
            }
            return HealthStatus;
        }

        /// <summary>
        /// Formats P10 and P90 with at most three decimals in invariant culture, e.g. 1234.56789
        /// gives "1234.568" and 1200 gives "1200", then rewrites the file at location.FileName with
        /// this header.
        /// </summary>
        static void SetP10P90InHeader(WbvHeader header, Location location)
        {
            header.P10 = location.P10.ToString("0.###", CultureInfo.InvariantCulture);
            header.P90 = location.P90.ToString("0.###", CultureInfo.InvariantCulture);

            var fw = new WBVFileWriter();
            fw.Write(location.FileName, header);
        }
    }
}
