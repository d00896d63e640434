/*
 * Returns the Locations row whose wmoid column equals WmoId, or null when there is none.
 */
using PetaPoco;
namespace QuareTix.MeteoSyn.Api
{
    public class LocationWmoQuery
    {
        private  readonly PetaPoco.Database _db;


        public LocationWmoQuery(PetaPoco.Database db)
        {
            _db = db;
        }
        

        public string WmoId { get; set; }
        
        public virtual Location Execute()
        {
            return _db.SingleOrDefault<Location>("select * from Locations where wmoid =@0", new object[] { WmoId });
        }
        
    }
}
