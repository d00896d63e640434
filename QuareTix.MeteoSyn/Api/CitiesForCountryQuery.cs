/*
 * Returns the Locations rows whose Country column equals the Country property, ordered by name;
 * Country is sent as a parameter and must be set before Execute.
 */
using System.Collections.Generic;
using System.Linq;
using PetaPoco;


namespace QuareTix.MeteoSyn.Api
{
    public class CitiesForCountryQuery
    {
        private readonly PetaPoco.Database _db;

        public CitiesForCountryQuery(PetaPoco.Database db)
        {
            _db = db;
        }


        public string Country { get; set; }

        public List<Location> Execute()
        {
            return _db.Fetch<Location>("select * from Locations WHERE Country =@0 ORDER BY name",new object[]{Country});
        }
    }
}
