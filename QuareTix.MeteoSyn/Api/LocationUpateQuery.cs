/*
 * Saves the Location property to the locations table, matching the row by ID, and returns how many
 * rows were updated; if Location was never set, Execute throws.
 */
using System;
using PetaPoco;


namespace QuareTix.MeteoSyn.Api
{

    public class LocationUpateQuery
    {
        private  readonly PetaPoco.Database _db;

        public LocationUpateQuery(PetaPoco.Database db)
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
            return _db.Update("locations","ID",Location);
            
        }
    }
}
