/*
 * Checks and repairs a SQL Server Compact database file through a SqlCeEngine built from its path;
 * each method opens and disposes its own engine, so calls share no state.
 */
using System.Data.SqlServerCe;

namespace QuareTix.MeteoSyn.Api.Database
{
    public class DbChecker
    {
        public static bool DbFileIsOk(string path)
        {
            using (var sqlCeEngine = GetSqlEngine(path))
            {
                return sqlCeEngine.Verify();
            }
        }

        private static SqlCeEngine GetSqlEngine(string path)
        {
            return new SqlCeEngine("Data Source = " + path);
        }

        public static bool RepairAllOrFail(string path)
        {
            using (var sqlCeEngine = GetSqlEngine(path))
            {
                // Keeps every row that can be recovered, then returns Verify's verdict on the
                // repaired file.
                sqlCeEngine.Repair(null, RepairOption.RecoverAllPossibleRows);
                return sqlCeEngine.Verify();
            }
        }
    }
}
