/*
 * Deletes each location in Locations by its id inside one PetaPoco transaction and returns the
 * count from each Delete call, in input order. Locations must be set before every Execute, since
 * it is cleared afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PetaPoco;

namespace QuareTix.MeteoSyn.Api.Database
{
    /// <summary>
    /// Deletes the collection of locations from the database. Runs inside a transaction.
    /// </summary>
    public class LocationsDeleteQuery
    {
        private readonly PetaPoco.Database _db;

        public LocationsDeleteQuery(PetaPoco.Database db)
        {
            _db = db;
        }

        public IEnumerable<Location> Locations { get; set; }

        public List<int> Execute()
        {
            List<int> deleteResultList = new List<int>(Locations.Count());
            using (var transaction = _db.GetTransaction())
            {
                foreach (Location l in Locations)
                {
                    var result = _db.Delete("locations", "id", l);
                    deleteResultList.Add(result);
                }
                // If Complete is not called, disposing the transaction rolls back every delete
                // made in the loop.
                transaction.Complete();
            }
            Locations = null;
            return deleteResultList;
        }
    }
}
