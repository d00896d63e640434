/*
 * Writes tracking records to a SQL Server database on a background task and swallows failures so
 * the caller is not interrupted. TrackData starts a task that runs DataToSQL. DataToSQL opens a
 * connection from ConnectionString, has the TrackingControl build the insert for the given table
 * and fill the command, executes it and closes the connection.
 */
using System;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace QuareTix.Tracking
{

    public static class StatisticsTracker
    {
        private const string AzureConnectionString = "Server=tcp:tracking-db.example,1433;Initial Catalog=TORRIZATracking;Persist Security Info=False;User ID=<db-user>;Password=<db-password>;MultipleActiveResultSets=False;Encrypt=True;TrustServerCertificate=False;Connection Timeout=30;";

        /// <summary>
        /// The tracking database's connection string; the cloud database unless a host points it elsewhere.
        /// </summary>
        public static string ConnectionString { get; set; } = AzureConnectionString;

        public static void TrackData(TrackingControl data, string trackingTableName)
        {
            try
            {
                // The catch only covers creating or starting the task, and the caller does not
                // wait for the insert.
                Task t = new Task(() =>
                {
                    DataToSQL(data, trackingTableName);
                });
                t.Start();
            }
            catch (Exception)
            {
                // ignored
            }
        }


        private static void DataToSQL(TrackingControl data, string trackingTableName)
        {
            var cnn = new SqlConnection(ConnectionString);

            // If opening fails, execution still reaches ExecuteNonQuery, whose error is swallowed
            // too.
            try
            {
                cnn.Open();
            }
            catch (Exception)
            {
                // ignored
            }

            var sqlCommand = data.GetSqlCommandInsertInto(trackingTableName);
            var cmd = new SqlCommand(sqlCommand, cnn);

            data.GetTrackingData(cmd);

            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                // ignored
            }

            cnn.Close();
        }
    }
}
