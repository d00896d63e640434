// Stand-in for the web services the program calls: starts the local HTTP server
// (StandInServer) on 127.0.0.1 and the port given as the first argument (default 8642), and
// answers until it is stopped.
using System;
using System.Threading;

namespace WebServices
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8642;
            using (var server = new StandInServer(port))
            {
                Console.WriteLine("Web services stand-in on " + server.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
