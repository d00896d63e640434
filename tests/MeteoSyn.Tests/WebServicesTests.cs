using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BravoMex.Common;
using QuareTix.MeteoSyn;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Models;
using WebServices;
using Xunit;

namespace MeteoSyn.Tests
{
    /// <summary>
    /// The web services through the program's clients, each test with the stand-in server on a free
    /// loopback port (or, for the error paths, nothing listening there) and a temporary data folder.
    /// </summary>
    public class WebServicesTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "WebServicesTests", Guid.NewGuid().ToString("N"));
        private readonly MeteoSynConfig _cfg;
        private StandInServer _server;
        private readonly List<string> _notices = new List<string>();

        public WebServicesTests()
        {
            ConfigObj.GardazoPath = _root;
            _cfg = new MeteoSynConfig { Interpolation = true, DataDir = ConfigObj.MeteoSynPath };
            Directory.CreateDirectory(_cfg.DataDir);
            int port = FreePort();
            _server = new StandInServer(port);
            PointHostsAt(_server.BaseUrl);
            DomainEvents.ClearCallbacks();
            DomainEvents.Register<Notice>(n => _notices.Add(n.Message));
        }

        public void Dispose()
        {
            _server?.Dispose();
            DomainEvents.ClearCallbacks();
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static void PointHostsAt(string url)
        {
            GeoWebServices.Host = GeoWebServices.GeonamesHost = GeoWebServices.NominatimHost = GeoWebServices.BingHost = url;
            Pvgis2.Host = NRELMeteosat.BaseUrl = NRELMeteosat.MapsHost = GardazoTmy.Host = Solcast.Host = SolarAnywhere.Host = url;
        }

        private void StopServer()
        {
            _server.Dispose();
            _server = null;
            PointHostsAt("http://127.0.0.1:" + FreePort());
        }

        [Fact]
        public void PlaceSearchByNameFindsThePlacesOfTheCountry()
        {
            var found = new GeoWebServices().SearchLocationFor("DE", "münchen").ValueOrDefault(null);

            var munich = Assert.Single(found);
            Assert.Equal("München", munich.Name);
            Assert.Equal("DE", munich.Country);
            Assert.Equal("Bayern", munich.State);
            Assert.Equal(48.1371, munich.Lat, 4);
            Assert.False(new GeoWebServices().SearchLocationFor("AT", "münchen").HasValue);
        }

        [Fact]
        public void PostcodeSearchGivesThePlaceOrNothingForACountryOnlyAnswer()
        {
            var geo = new GeoWebServices();

            var found = geo.PostalCodeSearch(new Country { wmo2 = "DE" }, "80331").ValueOrDefault(null);

            Assert.Equal("München", found.Name);
            Assert.Equal("80331", found.PCode);
            Assert.Equal("80331 München, Bayern", _notices.Last());
            Assert.False(geo.PostalCodeSearch(new Country { wmo2 = "DE" }, "99999").HasValue);
            Assert.Equal(new System.Resources.ResourceManager("QuareTix.MeteoSyn.Api.Properties.Resources", typeof(GeoWebServices).Assembly).GetString("RS_NothingFound"), _notices.Last());
        }

        [Fact]
        public void ReverseSearchNamesTheNearPlaceWithStateAndCountry()
        {
            var geo = new GeoWebServices();

            var place = geo.ReverseSearch(52.51, 13.39);

            Assert.Equal("Berlin", place.MeteoSynLocation.Name);
            Assert.Equal("Berlin", place.State);
            Assert.Equal("DE", place.MeteoSynLocation.Country);
            Assert.True(geo.RequestStatus.GotCountry && geo.RequestStatus.GotPostcode);
            Assert.Equal("DE", geo.GetCountryCode(new GeoPoint { Lat = 52.51, Lon = 13.39 }));
            Assert.Equal(1, geo.GetTimeZone(new GeoPoint { Lat = 52.51, Lon = 13.39 }, false));
            Assert.Null(geo.ReverseSearch(45.0, -30.0));
            Assert.Contains("(unknown)", geo.GetUnknownLocationName(45.0, -30.0));
        }

        [Fact]
        public void GeoCallsEndInEmptyResultsWhenTheServerIsStopped()
        {
            StopServer();
            var geo = new GeoWebServices();
            var point = new GeoPoint { Lat = 52.51, Lon = 13.39 };

            Assert.False(geo.SearchLocationFor("DE", "Berlin").HasValue);
            Assert.False(geo.PostalCodeSearch(new Country { wmo2 = "DE" }, "10115").HasValue);
            Assert.Null(geo.ReverseSearch(52.51, 13.39));
            Assert.Equal("", geo.GetCountryCode(point));
            Assert.Equal(0, geo.GetTimeZone(point, false));
            Assert.False(geo.ResultIsOk);
            Assert.Null(geo.GetCountrySubDivision(point).Country);
            Assert.Equal("xxx", geo.FindNearBy(point).Country);
        }
    }
}
