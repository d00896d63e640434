/*
 * Reads the Locations table, either whole or only the user-created-file rows, and reads the
 * Version, Description and DateApplied columns of the DbVersion table.
 */
using System;
using System.Collections.Generic;
using PetaPoco;



namespace QuareTix.MeteoSyn.Api
{
    public class AllLocationsQuery
    {


        private readonly PetaPoco.Database _db;
        public string Lang { get; set; }

        public AllLocationsQuery(PetaPoco.Database db)
        {
            _db = db;
        }

        public List<Location> Execute()
        {
            return _db.Fetch<Location>("SELECT * FROM Locations",new object[0]);
        }

        public List<Location> GetLocationsOfUserCreatedFiles()
        {
            // The symbol is wrapped in % wildcards and sent as parameter @0, so it may sit
            // anywhere in DSource; rows with a null DSource never match.
            return _db.Fetch<Location>("SELECT * FROM Locations WHERE DSource IS NOT NULL AND DSource LIKE @0",
                                       new object[] { "%" + ConfigObj.UserCreatedFilesSymbol + "%" });
        }

        /// <summary>
        /// Returns one entry per DbVersion row, so the list is empty when that table has no rows.
        /// </summary>
        public List<string> GetDbVersion()
        {
            return _db.Fetch<string>("SELECT Version FROM DbVersion", new object[0]);
        }

        public List<string> GetDbDescription()
        {
            return _db.Fetch<string>("SELECT Description FROM DbVersion", new object[0]);
        }

        public List<DateTime> GetDbTimestamp()
        {
            return _db.Fetch<DateTime>("SELECT DateApplied FROM DbVersion");
        }
    }
}
