using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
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
    public class WebServicesTests : DataFolderTests
    {
        private StandInServer _server;
        private readonly List<string> _notices = new List<string>();

        public WebServicesTests()
        {
            int port = Loopback.FreePort();
            _server = new StandInServer(port);
            Loopback.PointHostsAt(_server.BaseUrl);
            DomainEvents.ClearCallbacks();
            DomainEvents.Register<Notice>(n => _notices.Add(n.Message));
        }

        public override void Dispose()
        {
            _server?.Dispose();
            DomainEvents.ClearCallbacks();
            base.Dispose();
        }

        private void StopServer()
        {
            _server.Dispose();
            _server = null;
            Loopback.PointHostsAt("http://127.0.0.1:" + Loopback.FreePort());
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
            // Of several hits the first, with its own position.
            Assert.Equal(51.0504, geo.PostalCodeSearch(new Country { wmo2 = "DE" }, "0").ValueOrDefault(null).Lat, 4);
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
            var notAvailable = new System.Resources.ResourceManager("QuareTix.MeteoSyn.Api.Properties.Resources", typeof(GeoWebServices).Assembly).GetString("RS_WebserviceNotAvailable");

            Assert.False(geo.SearchLocationFor("DE", "Berlin").HasValue);
            Assert.Equal(notAvailable, _notices.LastOrDefault());
            _notices.Clear();
            Assert.False(geo.PostalCodeSearch(new Country { wmo2 = "DE" }, "10115").HasValue);
            Assert.Equal(notAvailable, _notices.LastOrDefault());
            _notices.Clear();
            Assert.Null(new PostalCodeSearcher().SearchLocationFor("DE", "10115"));
            Assert.Equal(notAvailable, _notices.LastOrDefault());
            Assert.Null(geo.ReverseSearch(52.51, 13.39));
            Assert.Equal("", geo.GetCountryCode(point));
            Assert.Equal(0, geo.GetTimeZone(point, false));
            Assert.False(geo.ResultIsOk);
            Assert.Null(geo.GetCountrySubDivision(point).Country);
            Assert.Equal("xxx", geo.FindNearBy(point).Country);
        }

        /// <summary>
        /// The typical year through the program's WBV writer, read back by the WBV reader.
        /// </summary>
        private static WbvFile WriteAndReadBack(LocationWithHourlyValues values)
        {
            values.location.Name = "Testort";
            values.location.Country = "DEU";
            var file = new WbvCreator(new WbvContent(), new WBVFileWriter()).CreateWbv(values);
            var wbv = WbvFileReader.GetFileContent(file);
            Assert.False(wbv.Error, wbv.ErrorMessage);
            Assert.Equal(8760, wbv.Content.TimeSteps.Length);
            Assert.InRange(wbv.Content.TimeSteps.Sum(t => t.G), 800000, 1600000);
            Assert.InRange(wbv.Content.TimeSteps.Average(t => t.T), 5, 15);
            return wbv;
        }

        private static readonly GeoPoint Munich = new GeoPoint { Lat = 48.14, Lon = 11.58 };

        [Fact]
        public void PvgisTypicalYearIsShiftedToLocalTimeAndWrittenAsWbv()
        {
            var values = new Pvgis2().GetData(Munich).ValueOrDefault(null);

            Assert.Equal("PVGIS-SARAH3/ERA5", values.location.DSource);
            Assert.Equal(2005, values.location.GStart);
            // UTC to UTC+1: the sun's noon hour moves one hour later.
            int noon = Enumerable.Range(167 * 24, 24).OrderByDescending(i => values.G[i]).First() % 24;
            Assert.InRange(noon, 12, 13);
            Assert.Equal("PVGIS-SARAH3/ERA5", WriteAndReadBack(values).Header.DSource);

            // without period years the name has no "_GStart": a second file of it gets a counter
            values.location.GStart = values.location.GEnd = 0;
            string second = null;
            Assert.True(Task.Run(() =>
            {
                for (int i = 0; i < 2; i++) second = new WbvCreator(new WbvContent(), new WBVFileWriter()).CreateWbv(values);
            }).Wait(TimeSpan.FromSeconds(30)));
            Assert.EndsWith("Testort(1).wbv", second);
        }

        [Fact]
        public void RepliesWithoutTheTypicalYearGiveNoData()
        {
            var port = Loopback.FreePort();
            var host = Pvgis2.Host;
            var nrelHost = NRELMeteosat.BaseUrl;
            using (var listener = new HttpListener())
            try
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                Task.Run(() =>
                {
                    while (listener.IsListening)
                    {
                        var context = listener.GetContext();
                        var body = Encoding.UTF8.GetBytes("{\"inputs\":{}}");
                        context.Response.ContentType = "application/json";
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                });
                Pvgis2.Host = "http://127.0.0.1:" + port;
                NRELMeteosat.BaseUrl = "http://127.0.0.1:" + port;

                Assert.False(new Pvgis2().GetData(Munich).HasValue);
                Assert.False(new NRELMeteosat().GetData(Munich, new NRELMeteosat.NRELUser { ApiKey = new string('k', 40), Email = "user@example.org" }).HasValue);
            }
            finally
            {
                Pvgis2.Host = host;
                NRELMeteosat.BaseUrl = nrelHost;
            }
        }

        [Fact]
        public void NrelTypicalYearWithTheUsersKey()
        {
            var user = new NRELMeteosat.NRELUser { ApiKey = new string('k', 40), Email = "user@example.org" };

            var values = new NRELMeteosat().GetData(Munich, user).ValueOrDefault(null);

            Assert.Equal("NSRDB TGY", values.location.DSource);
            Assert.Equal(1, values.location.TZone);
            Assert.True(values.H.Max() > 0);
            WriteAndReadBack(values);
            Assert.Equal("NSRDB PSM3-TMY", new NRELMeteosat().GetData(new GeoPoint { Lat = 39.74, Lon = -104.99 }, user).ValueOrDefault(null).location.DSource);
            // the caller's preference comes before the default order
            Assert.Equal("NSRDB TMY", new NRELMeteosat().GetData(Munich, user, new List<NRELMeteosat.DatasetType> { NRELMeteosat.DatasetType.tmy }).ValueOrDefault(null).location.DSource);
            Assert.False(new NRELMeteosat().GetData(Munich, new NRELMeteosat.NRELUser { ApiKey = "YOUR_NREL_API_KEY", Email = "user@example.org" }).HasValue);
        }

        [Fact]
        public void VendorTmyIsCheckedThenDownloadedAsWbv()
        {
            var vienna = new Location { Name = "Wien & Umgebung", FileName = "Wien_1995-2012.wbv", Country = "AUT", Lat = 48.21, Lon = 16.37 };
            var tmy = new GardazoTmy();

            Assert.True(tmy.VsTmyDataAvailable(vienna).Item1);
            Assert.False(tmy.VsTmyDataAvailable(new GeoPoint { Lat = 40.71, Lon = -74.0 }).Item1);
            var (ok, response, file) = tmy.GetTmyFromAPI(vienna);

            Assert.True(ok);
            var wbv = WbvFileReader.GetFileContent(file);
            Assert.False(wbv.Error, wbv.ErrorMessage);
            Assert.Equal("Wien & Umgebung", wbv.Header.Name);
            Assert.Equal(1995, wbv.Header.ZeitraumVon.Year);
            Assert.Contains(wbv.Content.TimeSteps, t => t.G > 0);
        }

        [Fact]
        public void SolcastUserIsCheckedThenTheTypicalYearDownloaded()
        {
            var solcast = new Solcast(new SolcastUser { Email = "user@example.org", ApiKey = "0123456789abcdef", UserId = Guid.NewGuid().ToString() });

            Assert.Equal("ok", solcast.ProcessUser(out bool status));
            var values = solcast.GetData(new Location { Lat = 48.14, Lon = 11.58, TZone = 1 }).ValueOrDefault(null);

            Assert.Equal("Solcast", values.location.DSource);
            Assert.InRange(values.location.GStart, 2007, 2022);
            WriteAndReadBack(values);
            Assert.NotEqual("ok", new Solcast(new SolcastUser { Email = "user@example.org", ApiKey = "" }).ProcessUser(out status));
            Assert.False(status);
        }

        [Fact]
        public void SolarAnywhereTypicalYearWithTheKey()
        {
            var values = new SolarAnywhere("0123456789abcdef").GetData(new Location { Lat = 48.14, Lon = 11.58, TZone = 1 }).ValueOrDefault(null);

            Assert.Equal(1998, values.location.GStart);
            WriteAndReadBack(values);
            Assert.False(new SolarAnywhere("").GetData(new Location { Lat = 48.14, Lon = 11.58, TZone = 1 }).HasValue);
        }

        [Fact]
        public void DownloadsEndInNoResultWhenTheServerIsStopped()
        {
            StopServer();
            var vienna = new Location { Name = "Wien", FileName = "Wien.wbv", Country = "AUT", Lat = 48.21, Lon = 16.37, TZone = 1 };
            var user = new NRELMeteosat.NRELUser { ApiKey = new string('k', 40), Email = "user@example.org" };

            Assert.False(new Pvgis2().GetData(vienna).HasValue);
            Assert.False(new NRELMeteosat().GetData(vienna, user).HasValue);
            Assert.False(new GardazoTmy().VsTmyDataAvailable(vienna).Item1);
            Assert.False(new GardazoTmy().GetTmyFromAPI(vienna).Item1);
            Assert.NotEqual("ok", new Solcast(new SolcastUser { Email = "user@example.org", ApiKey = "0123456789abcdef" }).ProcessUser(out _));
            Assert.False(new Solcast(new SolcastUser { ApiKey = "0123456789abcdef" }).GetData(vienna).HasValue);
            Assert.False(new SolarAnywhere("0123456789abcdef").GetData(vienna).HasValue);
        }

        [Fact]
        public void TorrizaFindsLocationsByNameAndByCoordinate()
        {
            var api = new TORRIZA3000Wrapper(_cfg);

            var byName = api.GetLocationDataFromGeoService("Wien", "AT").ValueOrDefault(null);
            var byCoordinate = api.GetLocationDataFromGeoService("40,71; -74,01", "US", true).ValueOrDefault(null);

            Assert.Equal(("Wien", "UTC+1 (Europe/Vienna)"), (Assert.Single(byName).State, byName[0].Timezone));
            var newYork = Assert.Single(byCoordinate).MeteoSynLocation;
            Assert.Equal(("New York", "US", "10001", 40.71), (newYork.Name, newYork.Country, newYork.PCode, newYork.Lat));
            Assert.Equal("UTC-5 (America/New_York)", byCoordinate[0].Timezone);
            Assert.False(api.GetLocationDataFromGeoService("Atlantis", "DE").HasValue);
            Assert.False(api.GetLocationDataFromGeoService("40,71;", "US", true).HasValue);
        }

        [Fact]
        public void TorrizaCreatesANewLocationWithItsWbvAndRow()
        {
            var api = new TORRIZA3000Wrapper(_cfg);
            var sites = Enumerable.Range(0, 3).Select(_ => new Location { ID = Guid.NewGuid(), Name = "Zürich", Lat = 47.38, Lon = 8.54 }).ToList();

            // A name that already has a station gets a new one each time, with its own file.
            var made = sites.Select(site => api.CreateNewLocationForSite(site, new[] { "VSTMY" }).Result).ToList();

            var (created, proximity, logs) = made[0];
            Assert.True(File.Exists(created.FileName), string.Join("\n", logs));
            Assert.Equal("CHE", sites[0].Country);
            Assert.Equal("Zürich", created.Name);
            Assert.InRange(proximity, 0, 1000);
            Assert.Equal(3, made.Select(m => m.Item1.FileName).Distinct().Count(f => File.Exists(f)));
            Assert.All(made, m => Assert.Equal(m.Item1.FileName, api.GetLocation(m.Item1.ID).FileName));

            var (fromPvgis, _, pvgisLogs) = api.CreateNewLocationForSite(new Location { Name = "Pvgis Test", Country = "DEU", Lat = 50.11, Lon = 8.68 }, new[] { "PVGIS" }).Result;
            Assert.True(File.Exists(fromPvgis.FileName), string.Join("\n", pvgisLogs));
            Assert.StartsWith("PVGIS-SARAH3", fromPvgis.DSource);
            Assert.Equal(fromPvgis.FileName, api.GetLocation(fromPvgis.ID).FileName);

            var (fromMeteonorm, _, meteonormLogs) = api.CreateNewLocationForSite(new Location { Name = "Meteonorm Test", Country = "DEU", Lat = 50.94, Lon = 6.96 }, new[] { "Meteonorm" }).Result;
            Assert.True(File.Exists(fromMeteonorm.FileName), string.Join("\n", meteonormLogs));
            Assert.Equal(fromMeteonorm.FileName, api.GetLocation(fromMeteonorm.ID).FileName);
        }

        [Fact]
        public void TorrizaNearestStationsWithDistances()
        {
            var api = new TORRIZA3000Wrapper(_cfg);

            var nearest = api.GetNearestMSLocationsFromCoordinate(48.14, 11.58).ValueOrDefault(null);

            Assert.Equal("München", nearest[0].Item1.Name);
            Assert.True(nearest.Select(n => n.Item2).SequenceEqual(nearest.Select(n => n.Item2).OrderBy(d => d)));
            Assert.InRange(nearest.Count, 2, 10);

            // a point nearly opposite the target, whose distance does not converge, sorts after a near one
            var comparer = new NearestCities.DistanceComparer(new Location { Lat = -41.29, Lon = 174.78 });
            var opposite = new Location { Lat = 41.29, Lon = -5.22 };
            var near = new Location { Lat = -41.0, Lon = 175.0 };
            Assert.True(comparer.Compare(opposite, near) > 0);
            Assert.True(comparer.Compare(near, opposite) < 0);
        }

        [Fact]
        public void TorrizaCreateEndsInTheDefaultLocationWhenTheServerIsStopped()
        {
            var api = new TORRIZA3000Wrapper(_cfg);
            StopServer();

            var (created, _, logs) = api.CreateNewLocationForSite(new Location { Name = "Wien Test", Lat = 48.21, Lon = 16.37 }, new[] { "VSTMY", "PVGIS" }).Result;

            Assert.Null(created.FileName);
            Assert.Contains(logs, l => l.StartsWith("[WRN] No VSTMY available"));
            Assert.Contains(logs, l => l.StartsWith("[WRN] Out of sourceloop"));
        }
    }
}
