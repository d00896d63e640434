// Stand-in for PetaPoco's Database (not served): the members the project's code calls. As PetaPoco
// does, it takes the ADO.NET provider by its name, turns the positional arguments @0, @1, ... into
// command parameters, maps result columns to properties by name ignoring case, writes every public
// read/write property on Insert and Update, and keys on the named primary-key column.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace PetaPoco
{
    public class Database : IDisposable
    {
        // Providers that install no DbProviderFactories entry are found by their factory type, as
        // PetaPoco finds them.
        private static readonly Dictionary<string, string> FactoryTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "System.Data.SqlServerCe.4.0", "System.Data.SqlServerCe.SqlCeProviderFactory, System.Data.SqlServerCe" }
        };

        private static readonly Regex Params = new Regex(@"(?<!@)@(\d+)", RegexOptions.Compiled);

        private readonly string _connectionString;
        private readonly DbProviderFactory _factory;
        private IDbConnection _sharedConnection;
        private int _sharedConnectionDepth;
        private IDbTransaction _transaction;
        private int _transactionDepth;
        private bool _transactionCancelled;

        public Database(string connectionString, string providerName)
        {
            _connectionString = connectionString;
            _factory = GetFactory(providerName);
        }

        private static DbProviderFactory GetFactory(string providerName)
        {
            try
            {
                return DbProviderFactories.GetFactory(providerName);
            }
            catch (ArgumentException) when (FactoryTypes.ContainsKey(providerName))
            {
                var type = Type.GetType(FactoryTypes[providerName], true);
                return (DbProviderFactory)type.GetField("Instance").GetValue(null);
            }
        }

        public IDbConnection Connection => _sharedConnection;

        public string LastSQL { get; private set; }

        public void OpenSharedConnection()
        {
            if (_sharedConnectionDepth == 0) _sharedConnection = OpenConnection();
            _sharedConnectionDepth++;
        }

        private IDbConnection OpenConnection()
        {
            var connection = _factory.CreateConnection();
            connection.ConnectionString = _connectionString;
            connection.Open();
            return connection;
        }

        public void CloseSharedConnection()
        {
            if (_sharedConnectionDepth == 0) return;
            _sharedConnectionDepth--;
            if (_sharedConnectionDepth == 0)
            {
                _sharedConnection.Dispose();
                _sharedConnection = null;
            }
        }

        public void Dispose()
        {
            while (_sharedConnectionDepth > 0) CloseSharedConnection();
        }

        public Transaction GetTransaction() => new Transaction(this);

        public void BeginTransaction()
        {
            _transactionDepth++;
            if (_transactionDepth == 1)
            {
                OpenSharedConnection();
                _transaction = _sharedConnection.BeginTransaction();
                _transactionCancelled = false;
            }
        }

        public void AbortTransaction()
        {
            _transactionCancelled = true;
            if (--_transactionDepth == 0) CleanupTransaction();
        }

        public void CompleteTransaction()
        {
            if (--_transactionDepth == 0) CleanupTransaction();
        }

        private void CleanupTransaction()
        {
            if (_transactionCancelled) _transaction.Rollback();
            else _transaction.Commit();
            _transaction.Dispose();
            _transaction = null;
            CloseSharedConnection();
        }

        public int Execute(string sql, params object[] args)
        {
            return Run(sql, args, cmd => cmd.ExecuteNonQuery());
        }

        public List<T> Fetch<T>(string sql, params object[] args) => Query<T>(sql, args).ToList();

        public IEnumerable<T> Query<T>(string sql, params object[] args)
        {
            sql = AddSelectClause<T>(sql);
            return Run(sql, args, cmd =>
            {
                var list = new List<T>();
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                        list.Add(Map<T>(r));
                return list;
            });
        }

        public T SingleOrDefault<T>(string sql, params object[] args) => Query<T>(sql, args).SingleOrDefault();

        public T FirstOrDefault<T>(string sql, params object[] args) => Query<T>(sql, args).FirstOrDefault();

        /// <summary>With autoIncrement false, as all callers pass, PetaPoco returns true.</summary>
        public object Insert(string tableName, string primaryKeyName, bool autoIncrement, object poco)
        {
            var props = Columns(poco.GetType()).ToList();
            var sql = new StringBuilder("INSERT INTO [" + tableName + "] (");
            sql.Append(string.Join(",", props.Select(p => "[" + p.Name + "]")));
            sql.Append(") VALUES (");
            sql.Append(string.Join(",", props.Select((p, i) => "@" + i)));
            sql.Append(")");
            Execute(sql.ToString(), props.Select(p => p.GetValue(poco, null)).ToArray());
            return true;
        }

        public int Update(string tableName, string primaryKeyName, object poco)
        {
            var props = Columns(poco.GetType()).ToList();
            var key = props.First(p => string.Equals(p.Name, primaryKeyName, StringComparison.OrdinalIgnoreCase));
            var set = props.Where(p => p != key).ToList();
            var sql = "UPDATE [" + tableName + "] SET " + string.Join(", ", set.Select((p, i) => "[" + p.Name + "] = @" + i))
                      + " WHERE [" + primaryKeyName + "] = @" + set.Count;
            var args = set.Select(p => p.GetValue(poco, null)).Concat(new[] { key.GetValue(poco, null) }).ToArray();
            return Execute(sql, args);
        }

        public int Delete(string tableName, string primaryKeyName, object poco)
        {
            var key = Columns(poco.GetType()).First(p => string.Equals(p.Name, primaryKeyName, StringComparison.OrdinalIgnoreCase));
            return Execute("DELETE FROM [" + tableName + "] WHERE [" + primaryKeyName + "] = @0", key.GetValue(poco, null));
        }

        private static IEnumerable<PropertyInfo> Columns(Type t) =>
            t.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0);

        /// <summary>SQL that starts with WHERE (or is empty) selects from the table named as the class.</summary>
        private static string AddSelectClause<T>(string sql)
        {
            if (IsScalar(typeof(T))) return sql;
            var trimmed = (sql ?? "").TrimStart();
            if (trimmed.Length == 0 || trimmed.StartsWith("WHERE", StringComparison.OrdinalIgnoreCase))
                return "SELECT * FROM [" + typeof(T).Name + "] " + trimmed;
            return sql;
        }

        private TResult Run<TResult>(string sql, object[] args, Func<IDbCommand, TResult> action)
        {
            // Without a shared connection each call opens its own, so calls from other threads
            // (the callers use Task.Run) do not share one.
            var own = _sharedConnection == null ? OpenConnection() : null;
            try
            {
                using (var cmd = (own ?? _sharedConnection).CreateCommand())
                {
                    cmd.Transaction = _transaction;
                    var values = new List<object>();
                    // Each @N in the text becomes the next parameter; arguments not named stay out.
                    cmd.CommandText = Params.Replace(sql, m =>
                    {
                        values.Add(args[int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)]);
                        return "@" + (values.Count - 1).ToString(CultureInfo.InvariantCulture);
                    });
                    for (int i = 0; i < values.Count; i++)
                    {
                        var p = cmd.CreateParameter();
                        p.ParameterName = "@" + i.ToString(CultureInfo.InvariantCulture);
                        p.Value = values[i] ?? DBNull.Value;
                        cmd.Parameters.Add(p);
                    }
                    LastSQL = cmd.CommandText;
                    return action(cmd);
                }
            }
            finally
            {
                own?.Dispose();
            }
        }

        private static bool IsScalar(Type t) => t.IsValueType || t == typeof(string) || t == typeof(byte[]);

        private static T Map<T>(IDataReader r)
        {
            if (IsScalar(typeof(T))) return (T)ChangeType(r.GetValue(0), typeof(T));
            var poco = Activator.CreateInstance<T>();
            var props = Columns(typeof(T)).ToList();
            for (int i = 0; i < r.FieldCount; i++)
            {
                var p = props.FirstOrDefault(x => string.Equals(x.Name, r.GetName(i), StringComparison.OrdinalIgnoreCase));
                if (p != null) p.SetValue(poco, ChangeType(r.GetValue(i), p.PropertyType), null);
            }
            return poco;
        }

        /// <summary>Turns the value the provider gives into the property's type.</summary>
        private static object ChangeType(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value is DBNull)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (target.IsInstanceOfType(value)) return value;
            if (target == typeof(Guid))
                return value is byte[] b ? new Guid(b) : Guid.Parse(Convert.ToString(value, CultureInfo.InvariantCulture));
            if (target == typeof(DateTime) && value is string s)
                return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.None);
            if (target.IsEnum) return Enum.ToObject(target, value);
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }

    public class Transaction : IDisposable
    {
        private Database _db;

        public Transaction(Database db)
        {
            _db = db;
            _db.BeginTransaction();
        }

        public void Complete()
        {
            _db.CompleteTransaction();
            _db = null;
        }

        public void Dispose()
        {
            _db?.AbortTransaction();
        }
    }
}
