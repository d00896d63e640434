/*
 * Finds the ID of a stored location, either by name, country and time range or by file path, and
 * returns Guid.Empty when nothing matches.
 */
using System;
using System.Data.SqlClient;
using PetaPoco;

namespace QuareTix.MeteoSyn.Api
{
    public class LocationIsInDb
    {
        private readonly PetaPoco.Database _db;

       
        public LocationIsInDb(PetaPoco.Database db)
        {
            _db = db;
        }

        public Location Location { get; set; }

      
        public virtual Guid Execute()
        {
            // Reads Name, Country, GStart and GEnd from the Location property, so Location must be
            // set before this overload runs.
            var location = _db.FirstOrDefault<Location>("select * from Locations where Name =@0 and  Country=@1 and  GStart=@2 and GEnd=@3", new object[]{Location.Name, Location.Country, Location.GStart,Location.GEnd});
            // Only when the exact match fails and both GStart and GEnd are 1899 does it retry on
            // name and country alone, ignoring the stored range.
            if (location==null&&Location.GStart==1899&&Location.GEnd==1899)
            {
                 location = _db.FirstOrDefault<Location>("select * from Locations where Name =@0 and  Country=@1 ", new object[] { Location.Name, Location.Country, 0, 0 });
            }
            if(location!=null)
                return location.ID;
            return Guid.Empty;
        }

        public  virtual Guid Execute(string filename)
        {
            // The path is made absolute first, so the exact match compares full paths.
            var ffilename=System.IO.Path.GetFullPath(filename);
            var location = _db.FirstOrDefault<Location>("select * from Locations where FileName =@0", new object[] {ffilename});
            if (location == null)
            {
                // Fallback pattern: for "D:\wx\Oslo.wbv" the file name "Oslo.wbv" becomes
                // "%Oslo%%", which matches any stored FileName containing "Oslo".
                string likelocation= "%"+System.IO.Path.GetFileName(ffilename).Replace(".wbv","%") +"%";
                location = _db.FirstOrDefault<Location>("select * from Locations where FileName LIKE @0", new object[] { likelocation });

            }

            if (location != null)
                return location.ID;
            return Guid.Empty;
        }
    }  
}
