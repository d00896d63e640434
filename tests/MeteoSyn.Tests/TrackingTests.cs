using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using QuareTix.Tracking;
using TrackingDatabase;
using Xunit;

namespace MeteoSyn.Tests
{
    public class TrackingTests
    {
        static TrackingControl UsageRow(string program)
        {
            var data = new TrackingControl();
            data.CreateTrackingData();
            data.AddTrackingData(new TrackingData { Name = "Program", Type = SqlDbType.VarChar, Value = program });
            return data;
        }

        [Fact]
        public void TrackDataStoresTheUsageRowInTheTrackingDatabase()
        {
            var folder = Path.Combine(Path.GetTempPath(), "TrackingTests-" + Guid.NewGuid().ToString("N"));
            var saved = StatisticsTracker.ConnectionString;
            try
            {
                using (var database = new TrackingDatabaseServer(folder))
                {
                    StatisticsTracker.ConnectionString = database.ConnectionString;

                    // its own program name: a row that an earlier send still on its way brings is not this test's
                    var program = "MeteoSyn " + Guid.NewGuid().ToString("N");
                    StatisticsTracker.TrackData(UsageRow(program), "Usage");

                    StoredRow row = null;
                    Assert.True(SpinWait.SpinUntil(() => (row = database.Rows.FirstOrDefault(r => program.Equals(r["Program"]))) != null, 30000),
                        "no row arrived at the tracking database");
                    Assert.Equal("TORRIZATracking", row.Database);
                    Assert.Equal("Usage", row.Table);
                    Assert.Equal(new[] { "ReportDateTime", "UserID", "Program" }, row.Columns);
                    Assert.InRange(DateTime.UtcNow - (DateTime)row["ReportDateTime"], TimeSpan.FromSeconds(-2), TimeSpan.FromMinutes(1));
                    using (var sha = SHA256.Create())
                    {
                        var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.UserName + Environment.MachineName));
                        Assert.Equal(BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant(), row["UserID"]);
                    }
                }
            }
            finally
            {
                StatisticsTracker.ConnectionString = saved;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TrackDataWithNoServerListeningReturnsAtOnceWithoutError()
        {
            var port = Loopback.FreePort();
            var saved = StatisticsTracker.ConnectionString;
            // The client retries a refused connection until the timeout, so a send on the caller's thread would take about 5 s.
            StatisticsTracker.ConnectionString = "Server=tcp:127.0.0.1," + port + ";Initial Catalog=TORRIZATracking;User ID=u;Password=p;Encrypt=False;Connection Timeout=5;";
            try
            {
                var watch = Stopwatch.StartNew();
                StatisticsTracker.TrackData(UsageRow("MeteoSyn"), "Usage");

                Assert.InRange(watch.ElapsedMilliseconds, 0, 1000);
            }
            finally
            {
                StatisticsTracker.ConnectionString = saved;
            }
        }
    }
}
