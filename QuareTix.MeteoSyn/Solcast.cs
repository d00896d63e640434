using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Infrastructure;
using QuareTix.MeteoSyn.Models;
using log4net;
using Newtonsoft.Json;
using BravoMex.Common;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// Solcast: checks the user's account (ProcessUser), then downloads a typical year of hourly
    /// irradiance, temperature, humidity and wind at a location, in local time (GetData).
    /// </summary>
    public class Solcast
    {
        /// <summary>
        /// The service's host, a setting (appSettings key "SolcastHost").
        /// </summary>
        public static string Host { get; set; } = ConfigurationManager.AppSettings["SolcastHost"] ?? "https://api.solcast.com.au";

        private readonly SolcastUser user;
        private readonly ILog log = LogManager.GetLogger(typeof(Solcast));

        public Solcast(SolcastUser user)
        {
            this.user = user;
        }

        /// <summary>
        /// "ok" when the service knows the account; else the reason, to be shown to the user.
        /// </summary>
        public string ProcessUser(out bool status)
        {
            status = false;
            var url = string.Format(CultureInfo.InvariantCulture, Host + "/account?email={0}&user_id={1}", Uri.EscapeDataString(user.Email ?? ""), user.UserId);
            try
            {
                Download(url);
                status = true;
                return "ok";
            }
            catch (WebException ex)
            {
                log.Warn("Solcast account check failed: " + ex.Message);
                return ErrorText(ex);
            }
        }

        public Maybe<LocationWithHourlyValues> GetData(Location location)
        {
            var url = string.Format(CultureInfo.InvariantCulture,
                Host + "/data/tmy/radiation_and_weather?latitude={0}&longitude={1}&time_zone={2}&period=PT60M&output_parameters=ghi,air_temp,relative_humidity,wind_speed_10m&format=json",
                location.Lat, location.Lon, location.TZone);
            try
            {
                var model = JsonConvert.DeserializeObject<SolcastModel>(Download(url));
                var p = model?.output_parameters;
                if (p?.ghi == null || p.ghi.Count < WbvConstants.HoursInYear || p.air_temp?.Count < WbvConstants.HoursInYear || p.relative_humidity?.Count < WbvConstants.HoursInYear || p.wind_speed_10m?.Count < WbvConstants.HoursInYear)
                {
                    return Maybe<LocationWithHourlyValues>.None;
                }
                var values = new LocationWithHourlyValues();
                var years = p.period_end?.Select(t => DateTime.Parse(t, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal).Year).ToList();
                values.location = new Location
                {
                    Lat = model.latitude, Lon = model.longitude, Alt = model.elevation, TZone = location.TZone, Country = location.Country,
                    DSource = "Solcast", GStart = years?.Min() ?? 0, GEnd = years?.Max() ?? 0, ShareOfSatelliteData = 1, FileName = ""
                };
                for (int i = 0; i < WbvConstants.HoursInYear; i++)
                {
                    values.G[i] = p.ghi[i];
                    values.T[i] = p.air_temp[i];
                    values.H[i] = p.relative_humidity[i];
                    values.F[i] = p.wind_speed_10m[i];
                }
                return Maybe<LocationWithHourlyValues>.Some(values);
            }
            catch (Exception ex)
            {
                log.Error("Solcast download failed: " + url, ex);
                return Maybe<LocationWithHourlyValues>.None;
            }
        }

        private string Download(string url)
        {
            using (var client = new WebClient())
            {
                client.Headers.Add(HttpRequestHeader.Authorization, "Bearer " + user.ApiKey);
                return client.DownloadString(url);
            }
        }

        /// <summary>
        /// The service's own text of a refusal, else the error's message.
        /// </summary>
        private static string ErrorText(WebException ex)
        {
            if (ex.Response == null)
            {
                return ex.Message;
            }
            using (var reader = new StreamReader(ex.Response.GetResponseStream()))
            {
                var text = reader.ReadToEnd();
                return string.IsNullOrWhiteSpace(text) ? ex.Message : text;
            }
        }
    }
}
