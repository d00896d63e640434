using System;
using System.Linq;
using BravoMex.Common;
using QuareTix.MeteoSyn.Api;

namespace HostProgram
{
    /// <summary>
    /// A host program's part: the calls it makes on the API. Argument: the data folder (default: the program's).
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length > 0) ConfigObj.GardazoPath = args[0];
            var config = new MeteoSynConfig { Interpolation = true, DataDir = ConfigObj.MeteoSynPath };
            System.IO.Directory.CreateDirectory(config.DataDir);
            var api = new TORRIZA3000Wrapper(config);

            var countries = api.GetAllCountries(Sortlanguage.Eng);
            Console.WriteLine($"{countries.Count} countries: " + string.Join(", ", countries.Take(8).Select(c => $"{c.eng} ({c.wmo3})")));

            var stations = api.GetLocationNamesForCountry("DEU");
            Console.WriteLine($"{stations.Count} stations in DEU: " + string.Join(", ", stations.Take(8).Select(s => s.Name)));

            var station = api.GetLocation(stations.First());
            var minutes = new MeteoSynMinutes(config).GetMinutes(station.FileName);
            if (minutes == null)
            {
                Console.WriteLine("No minute series: " + station.FileName);
                return 1;
            }
            var hours = WbvFileReader.GetFileContent(station.FileName).Content.TimeSteps.Take(WbvConstants.HoursInYear).Sum(t => t.G);
            Console.WriteLine($"Minute series of {station.Name} ({station.FileName}): {minutes.Count} values, " +
                $"max {minutes.Max():0} W/m², year {minutes.Sum() / 60 / 1000:0.0} kWh/m² (hours of the file: {hours / 1000:0.0} kWh/m²)");

            var found = api.GetLocationDataFromGeoService("Stuttgart", "DE").ValueOrDefault(null);
            if (found == null || found.Count == 0)
            {
                Console.WriteLine("Search for Stuttgart: nothing found (is the web services stand-in running?)");
                return 1;
            }
            var place = found[0];
            Console.WriteLine($"Search for Stuttgart: {place.Name}, {place.Postcode} {place.State}, {place.Latitude:0.####} N {place.Longitude:0.####} E, {place.Timezone}");

            var site = new Location { ID = Guid.NewGuid(), Name = place.Name + " (host)", Country = place.Country, Lat = place.MeteoSynLocation.Lat, Lon = place.MeteoSynLocation.Lon };
            var (created, proximity, logs) = api.CreateNewLocationForSite(site).Result;
            if (string.IsNullOrEmpty(created.FileName))
            {
                Console.WriteLine("No new station: " + string.Join(Environment.NewLine, logs));
                return 1;
            }
            Console.WriteLine($"New station {created.Name} ({created.Country}), {created.DSource}, {created.Alt:0} m, UTC{created.TZone:+0;-0}, " +
                $"{proximity:0} m from the site: {created.FileName}");
            return 0;
        }
    }
}
