// Stand-in for the web services the program calls, one HTTP server on 127.0.0.1 for all of them,
// told apart by path: the geolocation API (/api/v1/...), GeoNames (/timezoneJSON ...), Nominatim
// (/reverse), Bing (/REST/v1/Locations), PVGIS (/api/v5_3/...), NREL (/bigdata/..., /api/solar/...,
// /api/nsrdb/...), the vendor TMY API (/api/Tmy), Solcast (/account, /data/tmy/...) and
// SolarAnywhere (/api/v2/tmy). Every reply is computed from the request, the places of places.csv
// and the weather of Weather.Year, in the format each client reads.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using BravoMex.Common;
using Newtonsoft.Json;

namespace WebServices
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public string BaseUrl { get; }

        public StandInServer(int port)
        {
            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private class Reply
        {
            public int Status = 200;
            public string ContentType = "application/json";
            public byte[] Body;

            public Reply(string text, int status = 200, string contentType = "application/json")
            {
                Body = Encoding.UTF8.GetBytes(text);
                Status = status;
                ContentType = contentType;
            }

            public static Reply Json(object value, int status = 200) => new Reply(JsonConvert.SerializeObject(value), status);
            public static Reply Text(string text, int status = 200) => new Reply(text, status, "text/plain");
        }

        private void Answer(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                reply = Route(context.Request.Url.AbsolutePath, context.Request.QueryString, context.Request.Headers);
            }
            catch (Exception ex)
            {
                reply = Reply.Text("400 " + ex.Message, 400);
            }
            try
            {
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = reply.ContentType + (reply.ContentType.StartsWith("text") || reply.ContentType.EndsWith("json") ? "; charset=utf-8" : "");
                context.Response.ContentLength64 = reply.Body.Length;
                context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private static double Arg(NameValueCollection q, string name) => Places.Number(q[name]);

        private Reply Route(string path, NameValueCollection q, NameValueCollection headers)
        {
            switch (path)
            {
                // The geolocation API
                case "/api/v1/version": return Reply.Text(typeof(StandInServer).Assembly.GetName().Version.ToString());
                case "/api/v1/search": return Geolocations(Places.Search(q["q"] ?? "", q["country"]).Cast<object>().ToArray());
                case "/api/v1/postcode": return PostcodeSearch(q["postcode"] ?? "", q["country"] ?? "");
                case "/api/v1/reverse":
                    var near = Places.Nearest(Arg(q, "lat"), Arg(q, "lon"), 30);
                    return near == null ? NotFound() : Geolocations(near);
                // GeoNames
                case "/timezoneJSON": return Reply.Json(new { gmtOffset = Places.TimeZone(Arg(q, "lat"), Arg(q, "lng")), countryCode = Places.Nearest(Arg(q, "lat"), Arg(q, "lng"), 500)?.Country });
                case "/countrySubdivisionJSON":
                    var sub = Places.Nearest(Arg(q, "lat"), Arg(q, "lng"), 100);
                    return Reply.Json(sub == null ? (object)new { status = new { message = "no country code found", value = 15 } } : new { countryCode = sub.Country, adminName1 = sub.State, postalCode = sub.Postcode });
                case "/findNearbyJSON":
                    var nearby = Places.Nearest(Arg(q, "lat"), Arg(q, "lng"), 300);
                    return Reply.Json(nearby == null ? (object)new { } : new { geonames = new[] { new { countryCode = nearby.Country, name = nearby.Name, lat = nearby.Lat, lng = nearby.Lon } } });
                case "/countryCode":
                    var inCountry = Places.Nearest(Arg(q, "lat"), Arg(q, "lng"), 300);
                    return inCountry == null ? Reply.Text("ERR:15:no country code found", 404) : Reply.Text(inCountry.Country + "\r\n");
                case "/gtopo30JSON": return Reply.Json(new { gtopo30 = Places.Altitude(Arg(q, "lat"), Arg(q, "lng")), lat = Arg(q, "lat"), lng = Arg(q, "lng") });
                case "/countryInfoJSON": return CountryInfo(q["country"] ?? "");
                // Nominatim
                case "/reverse":
                    var osm = Places.Nearest(Arg(q, "lat"), Arg(q, "lon"), 30);
                    return Reply.Json(osm == null ? (object)new { error = "Unable to geocode" } : new
                    {
                        display_name = osm.Name + ", " + osm.State + ", " + osm.Postcode + ", " + osm.CountryName,
                        address = new { city = osm.Name, state = osm.State, postcode = osm.Postcode, country_code = osm.Country.ToLowerInvariant() },
                    });
                // PVGIS
                case "/api/v5_3/tmy": return PvgisTmy(Arg(q, "lat"), Arg(q, "lon"), q["raddatabase"]);
                case "/api/v5_3/seriescalc": return PvgisSeries(Arg(q, "lat"), Arg(q, "lon"), int.Parse(q["startyear"] ?? "2005"));
                case "/api/v5_3/extent": return Reply.Text(string.Join("\n", (q["database"] ?? "").Split(',').Select(db => PvgisDatabases(Arg(q, "lat"), Arg(q, "lon")).Contains(db) ? "1" : "0")) + "\n");
                case "/api/v5_3/getelevation":
                    return Reply.Text(PvgisCovers(Arg(q, "lat")) ? Places.Altitude(Arg(q, "lat"), Arg(q, "lon")).ToString("0.0", CultureInfo.InvariantCulture) : "-9999.0");
                // NREL
                case "/bigdata/v2/site-count": return NrelSiteCount(q["wkt"]);
                case "/api/solar/nsrdb_data_query.json": return NrelDataQuery(Arg(q, "lat"), Arg(q, "lon"));
                // The vendor TMY API
                case "/api/Tmy": return VendorTmy(Arg(q, "lat"), Arg(q, "Lon"), q["CustomFilename"] ?? "", headers["X-Api-Key"]);
                // Solcast
                case "/account": return SolcastAccount(q["email"], headers["Authorization"]);
                case "/data/tmy/radiation_and_weather": return SolcastTmy(Arg(q, "latitude"), Arg(q, "longitude"), Arg(q, "time_zone"), headers["Authorization"]);
                // SolarAnywhere
                case "/api/v2/tmy": return SolarAnywhereTmy(Arg(q, "latitude"), Arg(q, "longitude"), Arg(q, "time_zone"), headers["X-Api-Key"]);
            }
            if (path.StartsWith("/REST/v1/Locations/"))
            {
                var ll = path.Substring("/REST/v1/Locations/".Length).Split(',').Select(Places.Number).ToArray();
                return Bing(ll[0], ll[1]);
            }
            if (path.StartsWith("/api/nsrdb/v2/solar/") && path.EndsWith("-download.csv"))
            {
                return NrelDownload(path.Substring("/api/nsrdb/v2/solar/".Length).Replace("-download.csv", ""), q);
            }
            return NotFound();
        }

        private static Reply NotFound() => Reply.Json(new { status = 404, errors = new[] { "Not found" } }, 404);

        // ---- geolocation API ----

        private static object Geolocation(Place p, string entityType = "PopulatedPlace") => new
        {
            point = new { latitude = p.Lat, longitude = p.Lon, estimatedGranularityKm = 5 },
            entityType,
            displayName = entityType == "CountryRegion" ? p.CountryName : p.Postcode + " " + p.Name + ", " + p.State + ", " + p.CountryName,
            address = entityType == "CountryRegion"
                ? (object)new { country = p.CountryName, countryIso2 = p.Country }
                : new { country = p.CountryName, countryIso2 = p.Country, region = p.State, locality = p.Name, postalCode = p.Postcode },
            confidence = "High",
            boundingBox = new[] { p.Lat - 0.1, p.Lon - 0.1, p.Lat + 0.1, p.Lon + 0.1 },
            matchCodes = new[] { "Good" },
        };

        private static Reply Geolocations(params object[] places)
        {
            if (places.Length == 0)
            {
                return NotFound();
            }
            return Reply.Json(new { meta = new { count = places.Length }, data = places.Select(p => p as Place == null ? p : Geolocation((Place)p)) });
        }

        /// <summary>The places of the country whose postcode starts with the text; none: the country itself, as the service does.</summary>
        private static Reply PostcodeSearch(string postcode, string country)
        {
            var inCountry = Places.All.Where(p => p.Country.Equals(country, StringComparison.OrdinalIgnoreCase)).ToList();
            if (inCountry.Count == 0)
            {
                return NotFound();
            }
            var found = inCountry.Where(p => p.Postcode.Replace(" ", "").StartsWith(postcode.Replace(" ", ""), StringComparison.OrdinalIgnoreCase)).ToArray();
            return found.Length > 0 ? Geolocations(found) : Geolocations(Geolocation(inCountry[0], "CountryRegion"));
        }

        private static Reply CountryInfo(string iso2)
        {
            var inCountry = Places.All.Where(p => p.Country.Equals(iso2, StringComparison.OrdinalIgnoreCase)).ToList();
            if (inCountry.Count == 0)
            {
                return Reply.Json(new { geonames = new object[0] });
            }
            return Reply.Json(new
            {
                geonames = new[] { new {
                    countryName = inCountry[0].CountryName, countryCode = inCountry[0].Country, capital = inCountry[0].Name,
                    West = inCountry.Min(p => p.Lon) - 1, East = inCountry.Max(p => p.Lon) + 1, South = inCountry.Min(p => p.Lat) - 1, North = inCountry.Max(p => p.Lat) + 1,
                } },
            });
        }

        private static Reply Bing(double lat, double lon)
        {
            var p = Places.Nearest(lat, lon, 30);
            var resources = p == null ? new object[0] : new object[] { new
            {
                name = p.Name + ", " + p.CountryName,
                point = new { type = "Point", coordinates = new[] { p.Lat, p.Lon } },
                address = new { adminDistrict = p.State, countryRegion = p.CountryName, formattedAddress = p.Postcode + " " + p.Name + ", " + p.CountryName, locality = p.Name, postalCode = p.Postcode },
                confidence = "Medium", entityType = "Address",
            } };
            return Reply.Json(new { statusCode = 200, statusDescription = "OK", resourceSets = new[] { new { estimatedTotal = resources.Length, resources } } });
        }

        // ---- PVGIS ----

        private static bool PvgisCovers(double lat) => lat > -60 && lat < 66;

        private static string[] PvgisDatabases(double lat, double lon)
        {
            if (!PvgisCovers(lat)) return new string[0];
            bool sarah = lon > -60 && lon < 70 && lat > -40;
            return sarah ? new[] { "PVGIS-SARAH3", "PVGIS-ERA5" } : new[] { "PVGIS-ERA5" };
        }

        private static string PvgisTime(int year, int hourOfYear, int minute) =>
            new DateTime(year, 1, 1).AddHours(hourOfYear).ToString("yyyyMMdd:HH", CultureInfo.InvariantCulture) + minute.ToString("00");

        private static Reply PvgisTmy(double lat, double lon, string radDatabase)
        {
            var databases = PvgisDatabases(lat, lon);
            if (databases.Length == 0 || (!string.IsNullOrEmpty(radDatabase) && !databases.Contains(radDatabase)))
            {
                return Reply.Json(new { message = "Location over the sea or outside the database. Please, check your input.", status = 400 }, 400);
            }
            double alt = Places.Altitude(lat, lon);
            var year = Weather.Year(lat, lon, alt, 0);
            return Reply.Json(new
            {
                inputs = new
                {
                    location = new { latitude = lat, longitude = lon, elevation = alt },
                    meteo_data = new { radiation_db = string.IsNullOrEmpty(radDatabase) ? databases[0] : radDatabase, meteo_db = "ERA5", year_min = 2005, year_max = 2023, use_horizon = true },
                },
                outputs = new
                {
                    tmy_hourly = year.Select((h, i) => new Pvgis
                    {
                        Time = PvgisTime(2005 + (i / 730) % 19, i, 0), T2m = h.Temperature, RH = h.Humidity, Gh = h.Ghi, WS10m = h.Wind,
                    }),
                },
            });
        }

        private class Pvgis
        {
            [JsonProperty("time(UTC)")] public string Time;
            public double T2m, RH;
            [JsonProperty("G(h)")] public double Gh;
            public double WS10m;
        }

        private static Reply PvgisSeries(double lat, double lon, int year)
        {
            if (PvgisDatabases(lat, lon).Length == 0)
            {
                return Reply.Json(new { message = "Location over the sea or outside the database.", status = 400 }, 400);
            }
            var hours = Weather.Year(lat, lon, Places.Altitude(lat, lon), 0);
            return Reply.Json(new
            {
                inputs = new { location = new { latitude = lat, longitude = lon } },
                outputs = new { hourly = hours.Select((h, i) => new { time = PvgisTime(year, i, 10), G_i = h.Ghi, T2m = h.Temperature, WS10m = h.Wind }) },
            });
        }

        // ---- NREL ----

        private static (bool msg, bool psm3, bool himawari) NrelCoverage(double lat, double lon) =>
            (lon > -60 && lon < 70 && Math.Abs(lat) < 70, lon > -170 && lon < -20 && lat > -60 && lat < 60, lon > 70 && Math.Abs(lat) < 60);

        private static Reply NrelSiteCount(string wkt)
        {
            var ll = wkt.Replace("POINT(", "").TrimEnd(')').Split(' ').Select(Places.Number).ToArray();
            var c = NrelCoverage(ll[1], ll[0]);
            int n(bool b) => b ? 1 : 0;
            return Reply.Json(new
            {
                outputs = new NrelCounts { Himawari = n(c.himawari), Psm3 = n(c.psm3), Tgy = n(c.msg), Tmy = n(c.msg), Tdy = n(c.msg) },
            });
        }

        private class NrelCounts
        {
            [JsonProperty("himawari-tmy")] public int Himawari;
            [JsonProperty("psm3-tmy")] public int Psm3;
            [JsonProperty("nsrdb-msg-v1-0-0-tgy")] public int Tgy;
            [JsonProperty("nsrdb-msg-v1-0-0-tmy")] public int Tmy;
            [JsonProperty("nsrdb-msg-v1-0-0-tdy")] public int Tdy;
        }

        private static Reply NrelDataQuery(double lat, double lon)
        {
            var c = NrelCoverage(lat, lon);
            string[] years(bool b) => b ? new[] { "tmy-2022" } : new string[0];
            return Reply.Json(new
            {
                outputs = new[]
                {
                    new { displayName = "Physical Solar Model v3 TMY", availableYears = years(c.psm3) },
                    new { displayName = "NSRDB Himawari TMY", availableYears = years(c.himawari) },
                    new { displayName = "NSRDB Meteosat TGY", availableYears = years(c.msg) },
                    new { displayName = "NSRDB Meteosat TMY", availableYears = years(c.msg) },
                    new { displayName = "NSRDB Meteosat TDY", availableYears = years(c.msg) },
                },
            });
        }

        private static readonly (string attribute, string column)[] NrelColumns =
        {
            ("ghi", "GHI"), ("air_temperature", "Temperature"), ("wind_speed", "Wind Speed"), ("relative_humidity", "Relative Humidity"),
        };

        private static Reply NrelDownload(string apiPath, NameValueCollection q)
        {
            if (string.IsNullOrEmpty(q["api_key"]))
            {
                return Reply.Json(new { errors = new[] { "No api_key was supplied." } }, 403);
            }
            if (string.IsNullOrEmpty(q["email"]))
            {
                return Reply.Json(new { status = 400, errors = new[] { "email is required" } }, 400);
            }
            var ll = q["wkt"].Replace("POINT(", "").TrimEnd(')').Split(' ').Select(Places.Number).ToArray();
            double lat = ll[1], lon = ll[0];
            var c = NrelCoverage(lat, lon);
            bool covered = apiPath.StartsWith("nsrdb-msg") ? c.msg : apiPath.StartsWith("psm3") ? c.psm3 : apiPath.StartsWith("himawari") ? c.himawari : false;
            if (!covered)
            {
                return Reply.Json(new { status = 400, errors = new[] { "No data available at the provided location" } }, 400);
            }
            var attributes = (q["attributes"] ?? "").Split(',');
            var columns = NrelColumns.Where(a => attributes.Contains(a.attribute)).ToList();
            double alt = Places.Altitude(lat, lon), tz = Places.TimeZone(lat, lon);
            var place = Places.Nearest(lat, lon, 300);
            var csv = new StringBuilder();
            csv.Append("Source,Location ID,City,State,Country,Latitude,Longitude,Time Zone,Elevation,Local Time Zone\n");
            csv.Append(string.Format(CultureInfo.InvariantCulture, "NSRDB,{0},-,-,{1},{2},{3},{4},{5},{4}\n",
                Math.Abs((int)(lat * 1000) ^ (int)(lon * 1000)), place?.CountryName ?? "-", lat, lon, tz, alt));
            csv.Append("Year,Month,Day,Hour,Minute," + string.Join(",", columns.Select(a => a.column)) + "\n");
            var hours = Weather.Year(lat, lon, alt, tz);
            for (int i = 0; i < WbvConstants.HoursInYear; i++)
            {
                var t = new DateTime(2019, 1, 1).AddHours(i);
                var h = hours[i];
                var values = columns.Select(a => a.attribute == "ghi" ? h.Ghi : a.attribute == "air_temperature" ? h.Temperature : a.attribute == "wind_speed" ? h.Wind : h.Humidity);
                csv.Append(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},30,", t.Year - (i / 24) % 3, t.Month, t.Day, t.Hour));
                csv.Append(string.Join(",", values.Select(v => v.ToString(CultureInfo.InvariantCulture))) + "\n");
            }
            return new Reply(csv.ToString(), 200, "text/csv");
        }

        // ---- the vendor TMY API ----

        private static bool VendorCovers(double lat, double lon) => lat > 34 && lat < 72 && lon > -25 && lon < 45;

        /// <summary>Without a key: 202 when the point is covered (the availability check); with one: the typical year as a WBV file.</summary>
        private static Reply VendorTmy(double lat, double lon, string name, string key)
        {
            if (!VendorCovers(lat, lon))
            {
                return Reply.Text("404 Not available", 404);
            }
            if (string.IsNullOrEmpty(key))
            {
                return Reply.Text("202 Available", 202);
            }
            var place = Places.Nearest(lat, lon, 300);
            double alt = Places.Altitude(lat, lon), tz = Places.TimeZone(lat, lon);
            var hours = Weather.Year(lat, lon, alt, tz);
            var content = new WbvContent();
            for (int i = 0; i < WbvConstants.HoursInYear; i++)
            {
                content.TimeSteps[i].G = hours[i].Ghi;
                content.TimeSteps[i].T = hours[i].Temperature;
                content.TimeSteps[i].F = hours[i].Wind;
                content.TimeSteps[i].H = hours[i].Humidity;
            }
            var header = new WbvHeader
            {
                Version = 3, Name = name, Lat = lat, Lon = -lon, Alt = alt, TZone = -tz, Ztznint = (int)Math.Round(-tz),
                Country = place?.Iso3 ?? "", Bundesland = place?.State ?? "", PCode = "", DSource = "TMY3", Inhalt = "T;G;WGS", Kennung = "TMY API", NMin = 1, NMax = WbvConstants.HoursInYear,
                ZeitraumVon = new DateTime(1995, 1, 1), ZeitraumBis = new DateTime(2012, 12, 31), Wmo = "", P10 = "0", P90 = "0",
                Gm = hours.Sum(h => h.Ghi), Tm = hours.Average(h => h.Temperature), Mittelwindgeschwindigkeit = hours.Average(h => h.Wind), ShareOfSatelliteData = 1,
            };
            return new Reply("", 200, "application/octet-stream") { Body = new WBVFileWriter().Write(header, content) };
        }

        // ---- Solcast ----

        private static bool Bearer(string authorization) => authorization != null && authorization.StartsWith("Bearer ") && authorization.Length > "Bearer ".Length + 8;

        private static Reply SolcastAccount(string email, string authorization)
        {
            if (!Bearer(authorization))
            {
                return Reply.Text("Invalid API key.", 401);
            }
            if (email == null || !email.Contains("@"))
            {
                return Reply.Text("Unknown e-mail address.", 403);
            }
            return Reply.Json(new { email, status = "active" });
        }

        private static Reply SolcastTmy(double lat, double lon, double timeZone, string authorization)
        {
            if (!Bearer(authorization))
            {
                return Reply.Text("Invalid API key.", 401);
            }
            double alt = Places.Altitude(lat, lon);
            var hours = Weather.Year(lat, lon, alt, timeZone);
            var zone = TimeSpan.FromHours(timeZone);
            return Reply.Json(new
            {
                latitude = lat, longitude = lon, p_value = "P50", elevation = (int)alt, timezone = (timeZone >= 0 ? "+" : "-") + zone.ToString(@"hh\:mm"), period = "PT60M",
                output_parameters = new
                {
                    // Each month from another year, as typical years are put together.
                    period_end = hours.Select((h, i) => { var t = new DateTime(2007, 1, 1).AddHours(i + 1); return new DateTimeOffset(t.AddYears((t.Month * 5) % 16), zone).ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture); }),
                    ghi = hours.Select(h => (int)Math.Round(h.Ghi)),
                    air_temp = hours.Select(h => h.Temperature),
                    relative_humidity = hours.Select(h => h.Humidity),
                    wind_speed_10m = hours.Select(h => h.Wind),
                },
            });
        }

        // ---- SolarAnywhere ----

        private static Reply SolarAnywhereTmy(double lat, double lon, double timeZone, string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return Reply.Text("An API key is required.", 401);
            }
            double alt = Places.Altitude(lat, lon);
            var hours = Weather.Year(lat, lon, alt, timeZone);
            var csv = new StringBuilder();
            csv.Append(string.Format(CultureInfo.InvariantCulture, "SolarAnywhere TMY,{0},{1},{2},{3},1998,2022\n", lat, lon, alt, timeZone));
            csv.Append("ObservationTime,GHI,AirTemp,WindSpeed,RelativeHumidity\n");
            for (int i = 0; i < WbvConstants.HoursInYear; i++)
            {
                var h = hours[i];
                csv.Append(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm},{1},{2},{3},{4}\n", new DateTime(2023, 1, 1).AddHours(i + 1), h.Ghi, h.Temperature, h.Wind, h.Humidity));
            }
            return new Reply(csv.ToString(), 200, "text/csv");
        }
    }
}
