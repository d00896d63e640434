using PetaPoco;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuareTix.MeteoSyn.Api.Database
{
    /// <summary>
    /// Inserts the collection of locations into the database. Runs inside a transaction.
    /// </summary>
    public class LocationsInsertListQuery
    {
        private readonly PetaPoco.Database _db;

        /// <summary>
        /// Provides a collection of locations that will be inserted into db.
        /// </summary>
        public IEnumerable<Location> Locations { get; set; }

        public LocationsInsertListQuery(PetaPoco.Database db)
        {
            _db = db;
        }

        /// <summary>
        /// If ID == empty then generate new ID.
        /// If WMO ID or State is null or empty then use an empty string; if Country is null or empty then use "xxx".
        /// </summary>
        public List<object> Execute()
        {
            // Holds either the insert result or an "Import error" message for each location, in
            // input order.
            var result = new List<object>(Locations.Count());
            try
            {
                using (var transaction = _db.GetTransaction())
                {
                    foreach (Location l in Locations)
                    {
                        // Inserting with autoIncrement false means the ID must be set here; an
                        // empty Guid is replaced with a new one.
                        if (l.ID == Guid.Empty)
                        {
                            l.ID = Guid.NewGuid();
                        }
                        // Ensure WMO ID is not null.
                        if (string.IsNullOrEmpty(l.WmoId)) { l.WmoId = string.Empty; }

                        // Ensure State not null.
                        if (string.IsNullOrEmpty(l.State)) { l.State = string.Empty; }

                        // Ensure contry is not empty.
                        if (string.IsNullOrEmpty(l.Country)) { l.Country = "xxx"; }

                        // A failing row is recorded and skipped, and the transaction still
                        // completes, so the other rows are committed.
                        try
                        {
                            var iResult = _db.Insert("locations", "ID", false, l);
                            result.Add(iResult);
                        }
                        catch (Exception e)
                        {
                            result.Add("Import error : " + e.Message);
                            Console.WriteLine(e.Message);
                        }
                    }
                    transaction.Complete();
                    // Locations is cleared only when the transaction block completes; if an
                    // exception escapes, the list is kept and every gathered result is
                    // returned as an import error, since nothing was committed.
                    Locations = null;
                }
            }
            catch (Exception e)
            {
                for (int i = 0; i < result.Count; i++)
                {
                    result[i] = "Import error : " + e.Message;
                }
                Console.WriteLine(e.Message);
            }
            return result;
        }
    }
}
