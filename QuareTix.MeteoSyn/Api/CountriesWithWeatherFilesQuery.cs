/*
 * Lists the countries that have at least one location by joining locations.Country to
 * countries.wmo3; DISTINCT makes each country appear once, however many locations it has.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PetaPoco;


namespace QuareTix.MeteoSyn.Api
{
    public class CountriesWithWeatherFilesQuery
    {


        private readonly PetaPoco.Database _db;
        
        public string SortLang { get; set; }
       

        public CountriesWithWeatherFilesQuery(PetaPoco.Database db)
        {
            _db = db;
        }

        public virtual List<Country> Execute()
        {

            // A missing SortLang, or one with characters other than letters, digits or underscore,
            // becomes "deu", since the value is pasted into the ORDER BY as a column name.
            if (string.IsNullOrEmpty(SortLang) || !Regex.IsMatch(SortLang, "^[A-Za-z0-9_]+$"))
            {
                SortLang = "deu";

            }

            var sql = $"SELECT  DISTINCT countries.* From countries,locations  where locations.Country=countries.wmo3  ORDER BY countries.{SortLang} ASC";

            return _db.Fetch<Country>(sql,new object[0]);
        }
    }
}
