using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn;
using QuareTix.MeteoSyn.Models;
using WebServices;
using Xunit;

namespace MeteoSyn.Tests
{
    /// <summary>The host-program example (examples/HostProgram), with the web services stand-in on a free port.</summary>
    public class HostProgramTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "HostProgramTests", Guid.NewGuid().ToString("N"));
        private readonly StandInServer _server;

        public HostProgramTests()
        {
            _server = new StandInServer(Loopback.FreePort());
            Loopback.PointHostsAt(_server.BaseUrl);
        }

        public void Dispose()
        {
            _server.Dispose();
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        [Fact]
        public void ExamplePrintsCountriesStationsAMinuteSeriesAndTheNewStation()
        {
            var output = new StringWriter();
            var saved = Console.Out;
            Console.SetOut(output);
            int result;
            try
            {
                var example = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HostProgram.exe"));
                result = (int)example.EntryPoint.Invoke(null, new object[] { new[] { _root } });
            }
            finally
            {
                Console.SetOut(saved);
            }

            var text = output.ToString();
            Assert.True(result == 0, text);
            Assert.Matches(@"\d+ countries: .*Germany \(DEU\)", text);
            Assert.Matches(@"\d+ stations in DEU: Berlin", text);
            Assert.Matches(@"Minute series of Berlin .*: 525600 values", text);
            Assert.Contains("Search for Stuttgart: Stuttgart, 70173 Baden-Württemberg", text);
            Assert.Matches(@"New station Stuttgart \(host\) \(DEU\), .*\.wbv", text);
        }
    }
}
