/*
 * Reads lookup data from a SQL Server Compact database with Dapper queries on one connection:
 * bounding records, countries sorted by a chosen language column, and locations for one country
 * code or for all countries. Sort or country codes that fail the checks return an empty list
 * without querying.
 */
using Dapper;
using System.Data;
using System.Data.SqlServerCe; // Add reference to System.Data.SqlServerCE.dll
using System.Linq;
using System.Collections.Generic;
using QuareTix.MeteoSyn.Api.Database.QuareTix.MeteoSynApi.DB;
using System.Data.Common;
using System.Data.SqlClient;

namespace QuareTix.MeteoSyn.Api.DB
{
    internal class Repository : IRepository
    {
        protected readonly IDbConnection _db;

        public Repository(string conn)
        {
            // The connection is not opened here. Dapper opens a closed connection for each query
            // and closes it again afterwards.
            _db = new SqlCeConnection(conn);
        }

        public virtual List<Bounding> GetBoundings()
        {
            return _db.Query<Bounding>("SELECT * FROM Bounding").ToList();
        }

        public virtual List<Country> GetCountries(string sortLang = "deu")
        {
            // Only a three-letter, all-letter value passes, because it is placed into ORDER BY as
            // a column name. For example, "eng" sorts by column eng, while "en" or "de1" returns
            // an empty list.
            if (sortLang.Length != 3 || !sortLang.All(char.IsLetter))
            {
                return new List<Country>();
            }

            var sql = $"SELECT * FROM countries ORDER BY {sortLang} ASC";

            return _db.Query<Country>(sql, new { SortLang = sortLang }).ToList();
        }

        public List<Location> GetLocations(string country)
        {
            if (country.Length != 3)
            {
                return new List<Location>();
            }
            else
            {
                return _db.Query<Location>("select * from Locations WHERE Country =@Country ORDER BY name", new { Country = country }).ToList();
            }
        }

        public List<Location> GetAllLocations()
        {
            return _db.Query<Location>("select * from Locations ORDER BY Country").ToList();
        }
    }
}
