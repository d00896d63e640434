/*
 * Writes a Country object back to the countries table, matching the row by its ID column; if the
 * Country property was never set, Execute throws instead.
 */
using System;
using PetaPoco;


namespace QuareTix.MeteoSyn.Api
{
    public class CountryUpateQuery
    {
        private  readonly PetaPoco.Database _db;


        public CountryUpateQuery(PetaPoco.Database db)
        {
            _db = db;
        }
        


        public Country Country { private get; set; }
   
        public void Execute()
        {
            if (Country == null)
            {
                throw new Exception("Country not set");
            }
            _db.Update("countries","ID",Country);

        }
    }
}
