using System.Net;
using System.Net.Sockets;
using QuareTix.MeteoSyn;
using QuareTix.MeteoSyn.Api;

namespace MeteoSyn.Tests
{
    /// <summary>
    /// A free port on this machine, and the web-service hosts of the program pointed at one stand-in server.
    /// </summary>
    internal static class Loopback
    {
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static void PointHostsAt(string url)
        {
            GeoWebServices.Host = GeoWebServices.GeonamesHost = GeoWebServices.NominatimHost = GeoWebServices.BingHost = url;
            Pvgis2.Host = NRELMeteosat.BaseUrl = NRELMeteosat.MapsHost = GardazoTmy.Host = Solcast.Host = SolarAnywhere.Host = url;
        }
    }
}
