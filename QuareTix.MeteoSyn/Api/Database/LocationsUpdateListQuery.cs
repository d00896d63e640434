using System;
using System.Collections.Generic;
using PetaPoco;

namespace QuareTix.MeteoSyn.Api.Database
{
    /// <summary>
    /// Updates the collection of locations or the given location in the database. Runs inside a transaction.
    /// </summary>
    public class LocationsUpdateListQuery
    {
        /// <summary>
        /// Provides a collection of locations that will be updated in db.
        /// </summary>
        public IEnumerable<Location> Locations { get; set; }

        private readonly PetaPoco.Database _db;

        public LocationsUpdateListQuery(PetaPoco.Database db)
        {
            _db = db;
        }

        public void Execute()
        {
            try
            {
                using (var transaction = _db.GetTransaction())
                {
                    foreach (Location l in Locations)
                    {
                        // A failing update is only logged, and the remaining rows are still
                        // committed by Complete.
                        try
                        {
                            _db.Update("locations", "ID", l);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message);
                        }
                    }
                    transaction.Complete();
                    Locations = null;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
