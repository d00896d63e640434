// Console entry of the tracking-database stand-in (stands in for the SQL Server of StatisticsTracker, see
// TrackingDatabaseServer.cs): TrackingDatabase.exe [port] [folder]. Prints each stored row; Enter stops it.
using System;
using System.IO;

namespace TrackingDatabase
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 14330;
            var folder = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "TrackingDatabase");
            using (var server = new TrackingDatabaseServer(folder, port))
            {
                server.RowStored += row => Console.WriteLine(row);
                Console.WriteLine("TrackingDatabase on 127.0.0.1:" + server.Port + ", rows in " + server.RowsFile);
                Console.WriteLine("ConnectionString: " + server.ConnectionString);
                Console.ReadLine();
            }
        }
    }
}
