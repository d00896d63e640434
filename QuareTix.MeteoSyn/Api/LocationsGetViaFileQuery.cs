/*
 * Returns the locations whose file name is listed in FileNames, by reading every Locations row and
 * filtering them in memory.
 */
using System.Collections.Generic;
using PetaPoco;

namespace QuareTix.MeteoSyn.Api
{
    public class LocationsGetViaFileQuery
    {
        private readonly PetaPoco.Database _db;
       
        public LocationsGetViaFileQuery(PetaPoco.Database db)
        {
            _db = db;
        }


        public List<string> FileNames { get; set; }

        public virtual List<Location> Execute()
        {
            List<Location> locations=new List<Location>();

            foreach (Location location in _db.Query<Location>("SELECT * FROM Locations"))
            {
                // Each stored FileName is lowercased before the lookup, but FileNames is used as
                // given, so its entries must already be lowercase to match.
                if (FileNames.Contains(location.FileName.ToLower())) {
                    locations.Add(location);
                }
            }

            return locations;
        }
    }
}
