/*
 * Returns the distinct state values among the locations of one Country, sorted; a state shared by
 * many locations appears once.
 */
using System.Collections.Generic;
using PetaPoco;


namespace QuareTix.MeteoSyn.Api
{

    public class StatesForCountryQuery
    {
        private readonly PetaPoco.Database _db;

        public StatesForCountryQuery(PetaPoco.Database db)
        {
            _db = db;
        }


        public string Country { get; set; }

        public List<string> Execute()
        {
            return _db.Fetch<string>("select distinct state from locations WHERE Country =@0 ORDER BY state", new object[] { Country });
        }
    }
}
