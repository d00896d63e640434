/*
 * Returns the countries rows whose ces column equals one fixed literal string; the result is empty
 * when no row holds exactly that text.
 */
using System.Collections.Generic;
using PetaPoco;


namespace QuareTix.MeteoSyn.Api
{
    public class CzechCountryCheckQuery
    {
        private readonly PetaPoco.Database _db;

        public CzechCountryCheckQuery(PetaPoco.Database db)
        {
            _db = db;
        }

        public virtual List<Country> Execute()
        {
            return _db.Fetch<Country>("SELECT * from countries where ces = 'Spojené Arabské Emiráty'",new object[0]);
        }
    }
}
