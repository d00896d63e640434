/*
 * Fetches ID, Name, GStart, GEnd and DSource for each Locations row whose Country equals the
 * Country property, ordered by name; other columns stay out of the result objects.
 */
using System.Collections.Generic;
using PetaPoco;


namespace QuareTix.MeteoSyn.Api
{
    internal class EntriesWithTimeRangeForCountryQuery
    {
        private readonly PetaPoco.Database _db;

        public EntriesWithTimeRangeForCountryQuery(PetaPoco.Database db)
        {
            _db = db;
        }


        public string Country { get; set; }

        public List<LocationNameWithTimeRangeAndSource> Execute()
        {
            return _db.Fetch<LocationNameWithTimeRangeAndSource>("select ID,Name,GStart,GEnd,DSource from Locations WHERE Country =@0 ORDER BY name", new object[] { Country });
        }
    }
}
