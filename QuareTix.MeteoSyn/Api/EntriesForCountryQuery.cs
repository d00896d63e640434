/*
 * Fetches only the ID and Name columns of the Locations rows for the given Country, ordered by
 * name, into LocationName objects.
 */
using System.Collections.Generic;
using PetaPoco;


namespace QuareTix.MeteoSyn.Api
{
    internal class EntriesForCountryQuery
    {
        private readonly PetaPoco.Database _db;

        public EntriesForCountryQuery(PetaPoco.Database db)
        {
            _db = db;
        }


        public string Country { get; set; }

        public List<LocationName> Execute()
        {
            return _db.Fetch<LocationName>("select ID,Name from Locations WHERE Country =@0 ORDER BY name", new object[] { Country });
        }
    }
}
