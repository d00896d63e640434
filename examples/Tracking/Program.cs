using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using QuareTix.Common.Delphi;
using QuareTix.Tracking;
using TrackingDatabase;

namespace TrackingExample
{
    /// <summary>
    /// Does a host program's part for both libraries: sends one usage row through StatisticsTracker to the
    /// tracking-database stand-in and prints what it stored, then reads that store's file through WebClientCOM
    /// from a local HTTP server.
    /// </summary>
    internal static class Program
    {
        private static int Main()
        {
            var folder = Path.Combine(Path.GetTempPath(), "TrackingExample");
            File.Delete(Path.Combine(folder, "rows.txt"));
            using (var database = new TrackingDatabaseServer(folder))
            {
                StatisticsTracker.ConnectionString = database.ConnectionString;
                var usage = new TrackingControl();
                usage.CreateTrackingData();
                usage.AddTrackingData(new TrackingData { Name = "Program", Type = SqlDbType.VarChar, Value = "TrackingExample" });
                StatisticsTracker.TrackData(usage, "Usage");
                Console.WriteLine("TrackData returned; waiting for the row at 127.0.0.1:" + database.Port);
                if (!database.WaitForRows(1, 30000))
                {
                    Console.WriteLine("no row arrived");
                    return 1;
                }
                Console.WriteLine("stored: " + database.Rows[0]);
            }

            var port = FreePort();
            using (var http = new HttpListener())
            {
                http.Prefixes.Add("http://127.0.0.1:" + port + "/");
                http.Start();
                var server = Task.Run(() => ServeFiles(http, folder, 2));
                var client = new WebClientCOM();
                Console.WriteLine("ReadFromURL(rows.txt): " + client.ReadFromURL("http://127.0.0.1:" + port + "/rows.txt").TrimEnd());
                try
                {
                    Console.WriteLine("ReadFromURLWithTimeout(missing.txt): " + client.ReadFromURLWithTimeout("http://127.0.0.1:" + port + "/missing.txt", 5000));
                }
                catch (COMException ex)
                {
                    Console.WriteLine("ReadFromURLWithTimeout(missing.txt): COMException: " + ex.Message);
                }
                server.Wait();
            }
            return 0;
        }

        // Serves the files of the folder by name, 404 for any other.
        private static void ServeFiles(HttpListener http, string folder, int requests)
        {
            for (var i = 0; i < requests; i++)
            {
                var context = http.GetContext();
                var file = Path.Combine(folder, Path.GetFileName(context.Request.Url.AbsolutePath));
                var body = File.Exists(file) ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes("not found");
                context.Response.StatusCode = File.Exists(file) ? 200 : 404;
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }
    }
}
