/*
 * Loads every row of the countries table as Country objects, sorted by the column that SortLang
 * names.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PetaPoco;


namespace QuareTix.MeteoSyn.Api
{
    public class AllCountriesQuery
    {
        private readonly PetaPoco.Database _db;
        public virtual string SortLang { get; set; }


        public AllCountriesQuery(PetaPoco.Database db)
        {
            _db = db;
        }
        
        public  virtual List<Country> Execute()
        {
            // A SortLang that is null, empty or holds any character other than a letter, digit or
            // underscore is replaced by "deu" and stays on the property, because the name is
            // pasted into the SQL text.
            if (string.IsNullOrEmpty(SortLang) || !Regex.IsMatch(SortLang, "^[A-Za-z0-9_]+$"))
            {
                SortLang = "deu";

            }

          var sql = "SELECT * FROM countries ORDER BY "+SortLang+" ASC";

            return _db.Fetch<Country>(sql,new object[0]);
        }
    }
}
