using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using QuareTix.Tracking;
using TrackingDatabase;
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
        public void TrackDataStoresTheUsageRowInTheTrackingDatabase()
        {
            var folder = Path.Combine(Path.GetTempPath(), "TrackingTests-" + Guid.NewGuid().ToString("N"));
            var saved = StatisticsTracker.ConnectionString;
            try
            {
                using (var database = new TrackingDatabaseServer(folder))
                {
                    StatisticsTracker.ConnectionString = database.ConnectionString;

                    StatisticsTracker.TrackData(UsageRow(), "Usage");

                    Assert.True(database.WaitForRows(1, 30000), "no row arrived at the tracking database");
                    var row = database.Rows.Single();
                    Assert.Equal("TORRIZATracking", row.Database);
                    Assert.Equal("Usage", row.Table);
                    Assert.Equal(new[] { "ReportDateTime", "UserID", "Program" }, row.Columns);
                    Assert.InRange(DateTime.UtcNow - (DateTime)row["ReportDateTime"], TimeSpan.FromSeconds(-2), TimeSpan.FromMinutes(1));
                    using (var sha = SHA256.Create())
                    {
                        var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.UserName + Environment.MachineName));
                        Assert.Equal(BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant(), row["UserID"]);
                    }
                    Assert.Equal("MeteoSyn", row["Program"]);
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
            // Not set back: the send runs later on its own task and reads it then. The client retries a refused
            // connection until the timeout, so a send on the caller's thread would take about 5 s.
            StatisticsTracker.ConnectionString = "Server=tcp:127.0.0.1," + port + ";Initial Catalog=TORRIZATracking;User ID=u;Password=p;Encrypt=False;Connection Timeout=5;";

            var watch = Stopwatch.StartNew();
            StatisticsTracker.TrackData(UsageRow(), "Usage");

            Assert.InRange(watch.ElapsedMilliseconds, 0, 1000);
        }

        [Fact]
        public void TrackingExamplePrintsTheStoredRowAndTheDownloadedText()
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TrackingExample.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (var example = Process.Start(start))
            {
                var output = example.StandardOutput.ReadToEnd();
                Assert.True(example.WaitForExit(60000));
                Assert.Equal(0, example.ExitCode);

                var stored = Regex.Match(output, "^stored: (.*)$", RegexOptions.Multiline).Groups[1].Value.TrimEnd('\r');
                Assert.Matches("^TORRIZATracking\\.Usage\tReportDateTime=[-0-9: .]+\tUserID=[0-9a-f]{64}\tProgram=TrackingExample$", stored);
                Assert.Contains("ReadFromURL(rows.txt): " + stored, output);
                Assert.Contains("ReadFromURLWithTimeout(missing.txt): COMException: The remote server returned an error: (404) Not Found.", output);
            }
        }
    }
}
