/*
 * Returns the Locations row whose FileName exactly equals the FileName property, or null when none
 * matches.
 */
using PetaPoco;
namespace QuareTix.MeteoSyn.Api
{
    public class LocationGetViaFileQuery
    {
        private  readonly PetaPoco.Database _db;


        public LocationGetViaFileQuery(PetaPoco.Database db)
        {
            _db = db;
        }
        

        public string FileName { get; set; }
        
        public virtual Location Execute()
        {
            return _db.SingleOrDefault<Location>("select * from Locations where FileName =@0", new object[] { FileName });
        }
        
    }
}
