/*
 * Reads every row of the Bounding table as Bounding objects, using the database passed to the
 * constructor.
 */
using PetaPoco;
using System.Collections.Generic;

namespace QuareTix.MeteoSyn.Api
{
    public class BoundingsQuery
    {
        private readonly PetaPoco.Database _db;


        public BoundingsQuery(PetaPoco.Database db)
        {
            _db = db;
        }

        public BoundingsQuery()
        {
        }

        public virtual List<Bounding> Execute()
        {
            return
                _db.Fetch<Bounding>("SELECT * FROM Bounding", new object[0]);
        }
    }
}
