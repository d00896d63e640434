using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Infrastructure;
using log4net;
using BravoMex.Common;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// SolarAnywhere: downloads a typical year of hourly irradiance, temperature, humidity and wind
    /// at a location, in local time. The reply is CSV: a line of site values (source, latitude,
    /// longitude, elevation, time zone, first year, last year), a line of column names, then 8760
    /// hourly rows.
    /// </summary>
    public class SolarAnywhere
    {
        /// <summary>
        /// The service's host, a setting (appSettings key "SolarAnywhereHost").
        /// </summary>
        public static string Host { get; set; } = ConfigurationManager.AppSettings["SolarAnywhereHost"] ?? "https://service.solaranywhere.com";

        private readonly string apiKey;
        private readonly ILog log = LogManager.GetLogger(typeof(SolarAnywhere));

        public SolarAnywhere(string apiKey)
        {
            this.apiKey = apiKey;
        }

        public Maybe<LocationWithHourlyValues> GetData(Location location)
        {
            var url = string.Format(CultureInfo.InvariantCulture, Host + "/api/v2/tmy?latitude={0}&longitude={1}&time_zone={2}", location.Lat, location.Lon, location.TZone);
            try
            {
                string body;
                using (var client = new WebClient())
                {
                    client.Headers.Add("X-Api-Key", apiKey);
                    body = client.DownloadString(url);
                }
                var lines = body.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim().Split(',')).ToList();
                if (lines.Count < 8762)
                {
                    return Maybe<LocationWithHourlyValues>.None;
                }
                var site = lines[0];
                var columns = lines[1].ToList();
                int g = columns.IndexOf("GHI"), t = columns.IndexOf("AirTemp"), f = columns.IndexOf("WindSpeed"), h = columns.IndexOf("RelativeHumidity");
                var values = new LocationWithHourlyValues();
                values.location = new Location
                {
                    DSource = site[0], Lat = Number(site[1]), Lon = Number(site[2]), Alt = Number(site[3]), TZone = location.TZone, Country = location.Country,
                    GStart = (int)Number(site[5]), GEnd = (int)Number(site[6]), ShareOfSatelliteData = 1, FileName = ""
                };
                for (int i = 0; i < WbvConstants.HoursInYear; i++)
                {
                    var row = lines[i + 2];
                    values.G[i] = Number(row[g]);
                    values.T[i] = Number(row[t]);
                    values.F[i] = Number(row[f]);
                    values.H[i] = Number(row[h]);
                }
                return Maybe<LocationWithHourlyValues>.Some(values);
            }
            catch (Exception ex)
            {
                log.Error("SolarAnywhere download failed: " + url, ex);
                return Maybe<LocationWithHourlyValues>.None;
            }
        }

        private static double Number(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
