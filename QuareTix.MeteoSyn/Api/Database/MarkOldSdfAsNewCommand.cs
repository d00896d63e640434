/*
 * Copies the selected location into an older SQL Server Compact database file, if that file
 * exists, and makes sure the file holds a Location row whose ID is Guid.Empty. Execute opens the
 * file through PetaPoco and first runs ChangeDatabase to alter the unit name columns when needed.
 * It then updates or inserts the location by its ID. SelectedLocation must be set before Execute.
 * Exceptions are logged rather than thrown, and the connection is disposed in every case.
 */
using System;
using System.IO;
using System.Linq;
using log4net;
using PetaPoco;

namespace QuareTix.MeteoSyn.Api.Database
{
    public class MarkOldSdfAsNewCommand
    {
        private readonly MeteoSynConfig _config;
        private Location _selectedLocation;

        public Location SelectedLocation
        {
            get { return _selectedLocation; }
            set { _selectedLocation = value; }
        }

        public MarkOldSdfAsNewCommand(MeteoSynConfig config)
        {
            _config = config;
        }

        public void Execute()
        {
            PetaPoco.Database oldDatabaseConnection = null;
            try
            {
                // A missing file is not an error: Execute writes nothing and logs nothing.
                if (!File.Exists(_config.OldDatabase))
                {
                    return;
                }

                const string providerName = "System.Data.SqlServerCe.4.0";
                oldDatabaseConnection =
                    new PetaPoco.Database(@"Data Source=" + _config.OldDatabase + @";Persist Security Info=False;",
                        providerName);

                ChangeDatabase(oldDatabaseConnection);

                var locationGetQuery = new LocationGetQuery(oldDatabaseConnection);
                // The lookup uses the ID only; if a row exists, every value of SelectedLocation is
                // written over it, otherwise a new row is inserted.
                locationGetQuery.ID = SelectedLocation.ID;
                var location = locationGetQuery.Execute();
                if (location != null)
                {
                    var locationUpateQuery = new LocationUpateQuery(oldDatabaseConnection);
                    locationUpateQuery.Location = SelectedLocation;
                    locationUpateQuery.Execute();
                }
                else
                {
                    var locationInsertQuery = new LocationInsertQuery(oldDatabaseConnection);
                    locationInsertQuery.Location = SelectedLocation;
                    locationInsertQuery.Execute();
                }

                var l = new Location();
                l.ID = Guid.Empty;
                // The Guid.Empty row is added only once; on later runs this lookup finds it and
                // Execute returns early.
                if (oldDatabaseConnection.SingleOrDefault<Location>("WHERE ID = @0", l.ID) != null)
                {
                    return;
                }

                oldDatabaseConnection.Insert("Location", "ID", false, l);
            }
            catch (Exception e)
            {
                // Failures in opening, altering or querying the file are only logged, so callers
                // get no signal that the copy failed.
                LogManager.GetLogger(typeof(MarkOldSdfAsNewCommand)).Error(e);
            }
            finally
            {
                if (oldDatabaseConnection != null)
                {
                    oldDatabaseConnection.Dispose();
                }
            }
        }

        private void ChangeDatabase(PetaPoco.Database database)
        {
            const string q = "SELECT COUNT(*) FROM IrradiationUnit";
            var s = database.Query<int>(q).FirstOrDefault();
            // Exactly one row in IrradiationUnit skips both ALTER statements; any other count,
            // including zero, runs them again on every Execute.
            if (s == 1)
            {
                return;
            }

            const string irradiation_query = "ALTER TABLE [IrradiationUnit] ALTER COLUMN [Name] NVARCHAR (4)";
            const string temperature_query =
                "ALTER TABLE TemperatureUnit ALTER COLUMN Name NVARCHAR (4) COLLATE Latin1_General_BIN NOT NULL";

            database.Execute(irradiation_query);
            database.Execute(temperature_query);
        }
    }
}
