/*
 * Looks up one location either by its Guid ID, which is sent as a string parameter, or by name and
 * country code; both lookups return null when no row matches.
 */
using System;
using PetaPoco;
namespace QuareTix.MeteoSyn.Api
{
    public class LocationGetQuery
    {
        private  readonly PetaPoco.Database _db;


        public LocationGetQuery(PetaPoco.Database db)
        {
            _db = db;
        }
        

        public Guid ID { get; set; }

        public virtual Location Execute()
        {
            return _db.SingleOrDefault<Location>("select * from Locations where id =@0", new object[] { ID.ToString() });
        }

        public virtual Location ExecuteWithNameAndCountry(string name , string countryCode)
        {
            // TOP 1 caps the result at one row when several locations share a name and country.
            return _db.SingleOrDefault<Location>("select TOP 1 * from Locations where name = @0 and country = @1 ", new object[] { name, countryCode });
        }
    }
}
