using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using QuareTix.Tracking;
using Xunit;

namespace MeteoSyn.Tests
{
    public class TrackingTests
    {
        static TrackingControl UsageRow()
        {
            var data = new TrackingControl();
            data.CreateTrackingData();
            data.AddTrackingData(new TrackingData { Name = "Program", Type = SqlDbType.VarChar, Value = "MeteoSyn" });
            return data;
        }

        [Fact]
        public void TrackDataSendsToTheConfiguredLocalServerOnly()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var saved = StatisticsTracker.ConnectionString;
            try
            {
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                StatisticsTracker.ConnectionString = "Server=tcp:127.0.0.1," + port + ";Initial Catalog=TORRIZATracking;User ID=u;Password=p;Connection Timeout=3;";

                StatisticsTracker.TrackData(UsageRow(), "Usage");

                var accept = listener.AcceptTcpClientAsync();
                Assert.True(accept.Wait(TimeSpan.FromSeconds(20)), "no connection to the configured server");
                using (var client = accept.Result)
                {
                    var stream = client.GetStream();
                    stream.ReadTimeout = 10000;
                    Assert.Equal(0x12, stream.ReadByte()); // TDS pre-login: the SQL client is talking
                }
            }
            finally
            {
                StatisticsTracker.ConnectionString = saved;
                listener.Stop();
            }
        }

        [Fact]
        public void TrackingRowIsAParameterisedInsertWithoutUserNameInPlainText()
        {
            var data = UsageRow();
            string sql = data.GetSqlCommandInsertInto("Usage");
            Assert.Equal("INSERT INTO [Usage] ([ReportDateTime], [UserID], [Program]) VALUES (@ReportDateTime, @UserID, @Program)", sql);

            var cmd = new SqlCommand(sql);
            data.GetTrackingData(cmd);
            Assert.Equal(new[] { "@ReportDateTime", "@UserID", "@Program" }, cmd.Parameters.Cast<SqlParameter>().Select(p => p.ParameterName));
            Assert.Equal(SqlDbType.DateTime, cmd.Parameters["@ReportDateTime"].SqlDbType);
            var when = DateTime.Parse((string)cmd.Parameters["@ReportDateTime"].Value);
            Assert.InRange(DateTime.UtcNow - when, TimeSpan.FromSeconds(-2), TimeSpan.FromMinutes(1));

            var user = (string)cmd.Parameters["@UserID"].Value;
            Assert.Matches("^[0-9a-f]{64}$", user);
            Assert.DoesNotContain(Environment.UserName, user);
            Assert.Equal(user, new TrackingControl().CalculateHash(Environment.UserName + Environment.MachineName));
        }
    }
}
