// Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe), which cannot be had here: the
// members the project's code calls, handing on to SQLite (Microsoft.Data.Sqlite). The database
// file (.sdf) is an SQLite file. Where SQL Server Compact and SQLite differ for the code's SQL,
// the stand-in does as SQL Server Compact does: "SELECT TOP n" becomes "LIMIT n", a Guid is
// stored in its text form, text columns declared COLLATE NOCASE compare ignoring case and
// trailing blanks, a command on a damaged file fails wherever the damage is (but the engine's, which verify
// and repair it), and SQLite's errors on Open and when a command runs come as SqlCeException.
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeProviderFactory : DbProviderFactory
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        public override DbConnection CreateConnection() => new SqlCeConnection();
        public override DbCommand CreateCommand() => new SqlCeCommand();
        public override DbParameter CreateParameter() => new SqlCeParameter();
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() => new SqlCeConnectionStringBuilder();
    }

    public sealed class SqlCeConnectionStringBuilder : DbConnectionStringBuilder
    {
        public SqlCeConnectionStringBuilder() { }
        public SqlCeConnectionStringBuilder(string connectionString) { ConnectionString = connectionString; }

        public string DataSource { get => Get("Data Source"); set => this["Data Source"] = value; }
        public string FileMode { get => Get("File Mode"); set => this["File Mode"] = value; }
        public string TempFilePath { get => Get("Temp File Directory"); set => this["Temp File Directory"] = value; }

        private string Get(string key) => TryGetValue(key, out var v) ? v as string : null;
    }

    public class SqlCeConnection : SqliteConnection
    {
        public SqlCeConnection() { }
        public SqlCeConnection(string connectionString) { ConnectionString = connectionString; }

        /// <summary>Takes the SQL Server Compact form and keeps the SQLite form of it.</summary>
        public override string ConnectionString
        {
            get => base.ConnectionString;
            set => base.ConnectionString = ToSqlite(value);
        }

        private static string ToSqlite(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString)) return connectionString;
            var ce = new DbConnectionStringBuilder { ConnectionString = connectionString };
            // SQLite's own form, given back by this class, passes through.
            if (ce.ContainsKey("Mode") || ce.ContainsKey("Pooling")) return connectionString;
            string dataSource = ce.TryGetValue("Data Source", out var d) ? d as string
                : ce.TryGetValue("DataSource", out d) ? d as string : null;
            string fileMode = ce.TryGetValue("File Mode", out var m) ? m as string : null;
            // SQL Server Compact does not create a missing file on Open, so neither does this.
            // Pooling is off: callers copy, open and delete .sdf files and expect no handle left.
            var sqlite = new SqliteConnectionStringBuilder
            {
                DataSource = dataSource ?? "",
                Mode = string.Equals(fileMode?.Trim(), "Read Only", StringComparison.OrdinalIgnoreCase)
                    ? SqliteOpenMode.ReadOnly : SqliteOpenMode.ReadWrite,
                Pooling = false
            };
            return sqlite.ToString();
        }

        /// <summary>Set by the engine, which reads a damaged file to verify and repair it.</summary>
        internal bool OpenDamaged;
        private bool _undamaged;

        public override void Open()
        {
            _undamaged = false;
            try
            {
                base.Open();
            }
            catch (SqliteException e)
            {
                throw new SqlCeException(e);
            }
            // SQL Server Compact compares nvarchar ignoring case and trailing blanks.
            CreateCollation("NOCASE", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '),
                Globalization.CultureInfo.InvariantCulture, Globalization.CompareOptions.IgnoreCase));
        }

        /// <summary>
        /// SQL Server Compact fails a command on a damaged file wherever the damage is; SQLite only where a
        /// command reads it. So the first command of a connection has the file checked.
        /// </summary>
        internal void RefuseDamaged()
        {
            if (OpenDamaged || _undamaged) return;
            using (var check = base.CreateCommand())
            {
                check.CommandText = "PRAGMA quick_check(1)";
                try { _undamaged = "ok".Equals(check.ExecuteScalar() as string, StringComparison.OrdinalIgnoreCase); }
                catch (SqliteException) { }
            }
            if (!_undamaged)
                throw new SqliteException("The database file may be corrupted. Run the repair utility to check the database file.", 11);
        }

        public override SqliteCommand CreateCommand()
        {
            var made = base.CreateCommand();
            return new SqlCeCommand { Connection = this, Transaction = made.Transaction, CommandTimeout = made.CommandTimeout };
        }
    }

    public class SqlCeCommand : SqliteCommand
    {
        private static readonly Regex Top = new Regex(@"^(\s*select\s+(?:distinct\s+)?)top\s*\(?\s*(\d+)\s*\)?\s+(.*?)[\s;]*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public override string CommandText
        {
            get => base.CommandText;
            set => base.CommandText = value == null ? null : Top.Replace(value, "$1$3 LIMIT $2");
        }

        public override SqliteParameter CreateParameter() => new SqlCeParameter();

        // A command on a damaged or locked file fails with SqlCeException, as SQL Server Compact's does.
        public override SqliteDataReader ExecuteReader(CommandBehavior behavior)
        {
            try { (Connection as SqlCeConnection)?.RefuseDamaged(); return base.ExecuteReader(behavior); }
            catch (SqliteException e) { throw new SqlCeException(e); }
        }

        public override int ExecuteNonQuery()
        {
            try { (Connection as SqlCeConnection)?.RefuseDamaged(); return base.ExecuteNonQuery(); }
            catch (SqliteException e) { throw new SqlCeException(e); }
        }

        public override object ExecuteScalar()
        {
            try { (Connection as SqlCeConnection)?.RefuseDamaged(); return base.ExecuteScalar(); }
            catch (SqliteException e) { throw new SqlCeException(e); }
        }
    }

    public class SqlCeParameter : SqliteParameter
    {
        /// <summary>A uniqueidentifier is kept as its text form, as the code's SQL compares it with Guid.ToString().</summary>
        public override object Value
        {
            get => base.Value;
            set => base.Value = value is Guid g ? g.ToString() : value;
        }
    }

    public enum RepairOption
    {
        DeleteCorruptedRows,
        RecoverAllPossibleRows
    }

    public class SqlCeEngine : IDisposable
    {
        public SqlCeEngine(string connectionString) { LocalConnectionString = connectionString; }

        public string LocalConnectionString { get; set; }

        public bool Verify()
        {
            using (var c = Open())
            using (var cmd = c.CreateCommand())
            {
                cmd.CommandText = "PRAGMA integrity_check";
                return "ok".Equals(cmd.ExecuteScalar() as string, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Rebuilds the file from the rows that can still be read: each table is copied row by row into
        /// a new file until its first unreadable page (the rows from there on are dropped), the indexes
        /// are made again where the rows allow, and the new file replaces the old one.
        /// </summary>
        public void Repair(string connectionString, RepairOption options)
        {
            string file;
            string salvage;
            using (var from = Open(connectionString))
            {
                file = new SqliteConnectionStringBuilder(from.ConnectionString).DataSource;
                salvage = file + ".repair";
                IO.File.Delete(salvage);
                using (var to = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = salvage, Pooling = false }.ToString()))
                {
                    to.Open();
                    try
                    {
                        var schema = Rows(from, "SELECT type, name, sql FROM sqlite_master WHERE sql IS NOT NULL AND name NOT LIKE 'sqlite_%'");
                        foreach (var table in schema.Where(r => (string)r[0] == "table"))
                        {
                            Execute(to, (string)table[2]);
                            CopyReadableRows(from, to, (string)table[1]);
                        }
                        foreach (var index in schema.Where(r => (string)r[0] != "table"))
                        {
                            try { Execute(to, (string)index[2]); }
                            catch (SqliteException) { }
                        }
                    }
                    catch (SqliteException e)
                    {
                        throw new SqlCeException(e);
                    }
                }
            }
            IO.File.Copy(salvage, file, true);
            IO.File.Delete(salvage);
        }

        private static System.Collections.Generic.List<object[]> Rows(SqliteConnection c, string sql)
        {
            var rows = new System.Collections.Generic.List<object[]>();
            using (var cmd = c.CreateCommand())
            {
                cmd.CommandText = sql;
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
            }
            return rows;
        }

        private static void Execute(SqliteConnection c, string sql)
        {
            using (var cmd = c.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        private static void CopyReadableRows(SqliteConnection from, SqliteConnection to, string table)
        {
            using (var read = from.CreateCommand())
            using (var transaction = to.BeginTransaction())
            {
                read.CommandText = "SELECT * FROM \"" + table.Replace("\"", "\"\"") + "\"";
                SqliteDataReader reader;
                try
                {
                    reader = read.ExecuteReader();
                }
                catch (SqlCeException)
                {
                    // Not even the first row can be read: the table stays empty.
                    transaction.Commit();
                    return;
                }
                using (reader)
                {
                    var insert = to.CreateCommand();
                    insert.Transaction = transaction;
                    insert.CommandText = "INSERT INTO \"" + table.Replace("\"", "\"\"") + "\" VALUES (" +
                        string.Join(",", Enumerable.Range(0, reader.FieldCount).Select(i => "@p" + i)) + ")";
                    while (true)
                    {
                        try
                        {
                            if (!reader.Read()) break;
                        }
                        catch (SqliteException)
                        {
                            break;
                        }
                        insert.Parameters.Clear();
                        for (int i = 0; i < reader.FieldCount; i++)
                            insert.Parameters.AddWithValue("@p" + i, reader.GetValue(i));
                        insert.ExecuteNonQuery();
                    }
                }
                transaction.Commit();
            }
        }

        private SqlCeConnection Open(string connectionString = null)
        {
            var cs = connectionString ?? LocalConnectionString;
            if (string.IsNullOrEmpty(cs))
                throw new InvalidOperationException("The LocalConnectionString property of SqlCeEngine has not been set.");
            var c = new SqlCeConnection(cs) { OpenDamaged = true };
            c.Open();
            return c;
        }

        public void Dispose() { }
    }

    public class SqlCeException : DbException
    {
        public SqlCeException(SqliteException inner) : base(MessageOf(inner), inner) { }

        private static string MessageOf(SqliteException e)
        {
            switch (e.SqliteErrorCode)
            {
                case 5: // SQLITE_BUSY
                case 6: // SQLITE_LOCKED
                    return "There is a file sharing violation. A different process might be using the file. " + e.Message;
                case 14: // SQLITE_CANTOPEN
                    return "The database file cannot be found. Check the path to the database. " + e.Message;
                default:
                    return e.Message;
            }
        }
    }
}
