/*
 * Deletes the locations row whose ID matches the Location property and returns how many rows were
 * removed, 0 when no row had that ID.
 */
using System;
using PetaPoco;


namespace QuareTix.MeteoSyn.Api
{
    public class LocationDeleteQuery
    {
        private readonly PetaPoco.Database _db;

        public LocationDeleteQuery(PetaPoco.Database db)
        {
            _db = db;
        }

        public Location Location { private get; set; }


        public int Execute()
        {
           if (Location == null)
            {
                throw new Exception("Location not set");
            }

           return _db.Delete("locations", "ID", Location);
        }
    }
}
