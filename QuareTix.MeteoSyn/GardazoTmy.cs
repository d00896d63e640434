namespace QuareTix.MeteoSyn
{
    using QuareTix.MeteoSyn.Api;
    using log4net;
    using System;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Threading;

    /// <summary>
    /// Checks and downloads typical-year WBV files for a point; a point inside one of the boxes in
    /// GoodList counts as covered without any network call.
    /// </summary>
    public class GardazoTmy
    {
        private readonly ILog log;

        /// <summary>
        /// Token needed by the GardazoTmy API
        /// </summary>
        private const string Token = "YOUR_TMY_API_KEY";
        /// <summary>
        /// The API's host, a setting (appSettings key "TmyApiHost").
        /// </summary>
        public static string Host { get; set; } = ConfigurationManager.AppSettings["TmyApiHost"] ?? "https://tmy-api.example";
        private static string UrlExtent => Host + "/api/Tmy?Product=tmy3&lat={0}&Lon={1}&Format=WBV&CustomFilename={2}";

        public double Lat;
        public double Lon;


        /// <summary>
        /// Enclose the area of the TMY API, for the LatLon verification
        /// Each record is DeNord DeSued DeWest DeOst
        /// </summary>
        private System.Collections.Generic.List<GeoRect> GoodList = new System.Collections.Generic.List<GeoRect>()
        {
           new GeoRect(){NordWest = new GeoPoint(){Lat = 53.2799834107274, Lon = 7.611780310406975 }, SuedOst = new GeoPoint(){Lat = 51.09693828885025, Lon = 14.04816629280831}},
           new GeoRect(){NordWest = new GeoPoint(){Lat = 51.244749417870906, Lon = 6.864923888846342  }, SuedOst = new GeoPoint(){Lat = 49.353376034006985, Lon =11.786243797999886}},
           new GeoRect(){NordWest = new GeoPoint(){Lat =  49.56685394187941, Lon = 8.473714142688165 }, SuedOst = new GeoPoint(){Lat = 47.88777383514799, Lon =  12.46904021714013}},
        };

        public GardazoTmy()
        {
            this.log = log4net.LogManager.GetLogger(typeof(GardazoTmy));
        }

        /// <summary>
        /// Verify if there is a location position on the TMY API.
        /// </summary>
        /// <param name="point">Location</param>
        /// <returns>Tuple of bool and the result.</returns>
        public (bool, string) VsTmyDataAvailable(GeoPoint point)
        {
            // Check if we can quick out identify the location to be OK.
            foreach (var testsuit in GoodList)
            {
                // A point on a box edge counts as inside, because every bound uses >= or <=; this
                // holds only for boxes that do not cross the 180° meridian.
                if (point.Lon >= testsuit.NordWest.Lon && point.Lon <= testsuit.SuedOst.Lon && point.Lat >= testsuit.SuedOst.Lat && point.Lat <= testsuit.NordWest.Lat)
                {
                    // No request is made here, so this answer can differ from what the service
                    // itself would report for an edge point.
                    return (true, "Available (Pre LatLon verification)");
                }
            }

            // TickCount is in milliseconds, and the differences below give the elapsed time even
            // after the counter wraps.
            int startTick = Environment.TickCount;
            string result;
            try
            {
                // UrlExtent is filled with lat, lon and the name "AvailabilityCheck", and no token
                // is passed, so this check sends no X-Api-Key header.
                result = this.CheckIfAvailable(point, UrlExtent);

                if (result == "Available")
                {
                    this.log.Info($"GardazoTmy availability check for {point.ToDottedDecimalPair()}: success after {Environment.TickCount - startTick} ms");
                    return (true, result);
                }
                else if (result == "Too many requests")
                {
                    this.log.Info("GardazoTmy availability check: wait, too many requests.");
                    // One retry after 1.5 s on a rate limit; a second "Too many requests" is
                    // returned as the failure reason.
                    Thread.Sleep(1500);
                    result = this.CheckIfAvailable(point, UrlExtent);
                    if (result == "Available")
                    {
                        this.log.Info($"GardazoTmy availability check for {point.ToDottedDecimalPair()}: success after {Environment.TickCount - startTick} ms");
                        return (true, result);
                    }
                }
            }
            catch (Exception ex)
            {
                this.log.Warn($"GardazoTmy availability check for {point.ToDottedDecimalPair()}: exception after {Environment.TickCount - startTick} ms", ex);
                return (false, ex.Message);
            }

            this.log.Info($"GardazoTmy availability check for {point.ToDottedDecimalPair()}: not available after {Environment.TickCount - startTick} ms");
            // Result holds "Not available", "Too many requests" or whatever other text the service
            // or exception produced.
            return (false, result);
        }

        /// <summary>
        /// Will get the WBV file from the API.
        /// Put it into the Country subfolder of the WBV folder in the appdir of the local user.
        /// All non alphanumeric characters are removed from the filename.
        /// </summary>
        /// <param name="loc">Location</param>
        /// <returns>Tuple of bool, webresponse and the filename.</returns>
        public (bool, HttpWebResponse, string) GetTmyFromAPI(Location loc)
        {
            // Clean/Verify the filename.
            var oldName = loc.FileName;
            // Null or empty names are left as they are, and then the file path below is only the
            // country folder.
            if (!string.IsNullOrEmpty(loc.FileName))
            {
                // Replace the German Umlaute
                loc.FileName = this.ReplaceUmlaute(loc.FileName);
                // Umlauts are replaced first so that, for example, "Köln" becomes "Koeln" and not
                // "Kln"; the class also allows space, ';', '.', ',', '_' and '-'.
                loc.FileName = Regex.Replace(loc.FileName, "[^0-9a-zA-Z .;.,_-]", string.Empty);
            }

            // Logging if the name had been changed
            if (loc.FileName != oldName)
            {
                log.Info("GardazoTmy name changed from " + oldName + " to " + loc.FileName);
            }

            int startTick = Environment.TickCount;

            // ensure the local CSV/WBV folder for the country exists
            var dstpath = ConfigObj.WbvUserPath + @"\" + loc.Country + @"\";
            // CreateDirectory also builds any missing parent folders, so WbvUserPath does not need
            // to exist first.
            if (!Directory.Exists(dstpath))
            {
                Directory.CreateDirectory(dstpath);
            }

            var dstfile = dstpath + loc.FileName;
            // The URL takes loc.Name as the custom file name, while the local copy is saved under
            // the cleaned loc.FileName.
            var url = string.Format(CultureInfo.InvariantCulture, UrlExtent, loc.Lat, loc.Lon, Uri.EscapeDataString(loc.Name ?? string.Empty));
            // DataCurl returns null on any exception, including non-2xx statuses thrown by
            // GetResponse, so callers must handle a null response.
            var httpresponse = this.DataCurl(url, new[] { "X-Api-Key: " + Token }, dstfile);
            if (httpresponse?.StatusCode == HttpStatusCode.OK)
            {
                log.Info($"GardazoTmy download WBV for {loc.Name} {loc.ToDottedDecimalPair()}: success after {Environment.TickCount - startTick} ms");
                return (true, httpresponse, dstfile);
            }

            // Hand back the result, maybe caller will know what to do?
            log.Warn($"GetTmyFromAPI() failed for {loc.Name} {loc.ToDottedDecimalPair()} with response {httpresponse?.StatusCode.ToString() ?? "(null)"}");
            // The destination path is returned even on failure; the file there may be missing,
            // partly written, or left from an earlier run.
            return (false, httpresponse, dstfile);
        }

        /// <summary>
        /// Replace German Umlaut, to be conform with the TmyAPI.
        /// </summary>
        private string ReplaceUmlaute(string s)
        {
            // Only the German umlauts are mapped; ß and other accented letters are dropped later
            // by the regex filter.
            return s
                .Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue")
                .Replace("Ä", "AE").Replace("Ö", "OE").Replace("Ü", "UE");
        }

        /// <summary>
        /// Retrieves an URL and saves it to the given path.
        /// </summary>
        /// <param name="url">A well formed URL. Must start with http(s):// or file://</param>
        /// <param name="headers">HTTP Headers.</param>
        /// <param name="savepath">Path where to store the resulting data.</param>
        /// <returns></returns>
        private HttpWebResponse DataCurl(string url, string[] headers, string savepath)
        {
            HttpWebResponse httpResponse = null;
            try
            {
                // Create a request for the URL.
                var request = (HttpWebRequest)WebRequest.Create(url);
                foreach (var header in headers)
                {
                    request.Headers.Add(header);
                }

                // Timeout covers the wait for the response, not the stream copy below.
                request.Timeout = 60000; // 60 seconds for downloading and storing a maybe big file
                httpResponse = (HttpWebResponse)request.GetResponse();

                // File.Create overwrites any existing file at savepath, so an earlier download
                // under the same name is lost.
                using (var optr = File.Create(savepath))
                {
                    using (var iptr = httpResponse.GetResponseStream())
                    {
                        iptr.CopyTo(optr);
                    }
                }

                // The response is returned open after its stream is read, and the caller is
                // responsible for disposing it.
                return httpResponse;
            }
            catch (Exception ex)
            {
                log.Error("DataCurl from " + url + " raised an exception.", ex);
                httpResponse?.Close();
            }

            return null;
        }

        /// <summary>
        /// Will convert the WBV file to a new LocationWithMonthlyValues
        /// </summary>
        /// <param name="pathToFile">Filepath to WBV</param>
        /// <returns>LocationWithMonthlyValues</returns>
        public LocationWithMonthlyValues ConvertWBVToLocation(string pathToFile)
        {
            try
            {
                LocationWithMonthlyValues NewMonthlyLocation = new LocationWithMonthlyValues();
                BravoMex.Common.WbvHeader HeaderFromWBVFile = BravoMex.Common.WbvHeaderReader.GetHeader(pathToFile);

                NewMonthlyLocation.location = WbvLocationMapper.WbvToLocation(HeaderFromWBVFile);

                return NewMonthlyLocation;
            }
            catch (Exception)
            {
                // Any read or mapping failure becomes null, and the exception is not logged.
                return null;
            }
        }

        /// <summary>
        /// Maps the service reply to "Available" (202), "Too many requests" (429) or "Not
        /// available" (404) by looking for those digits anywhere in the body or exception message;
        /// other replies are returned as they are.
        /// </summary>
        private string CheckIfAvailable(GeoPoint loc, string urlTemplate, string token = "")
        {
            string url = string.Format(CultureInfo.InvariantCulture, urlTemplate, loc.Lat, loc.Lon, "AvailabilityCheck");
            using (var client = new WebClient())
            {
                if (!string.IsNullOrEmpty(token))
                {
                    client.Headers.Add("X-Api-Key", token);
                }

                string response = string.Empty;
                try
                {
                    response = client.DownloadString(url);

                    if (response.Contains("202"))
                    {
                        response = "Available";
                    }
                    else if (response.Contains("429"))
                    {
                        response = "Too many requests";
                    }
                    else if (response.Contains("404"))
                    {
                        response = "Not available";
                    }
                }
                catch (Exception ex)
                {
                    // WebClient throws on non-2xx statuses, so 429 and 404 usually arrive through
                    // the exception message.
                    if (ex.Message.Contains("202"))
                    {
                        response = "Available";
                    }
                    else if (ex.Message.Contains("429"))
                    {
                        response = "Too many requests";
                    }
                    else if (ex.Message.Contains("404"))
                    {
                        response = "Not available";
                    }
                    else
                    {
                        response = ex.Message;
                        log.Error("Exception when querying " + url + ".", ex);
                    }
                }

                return response;
            }
        }

        /// <summary>
        /// Rectangular area with the two points.
        /// </summary>
        private class GeoRect
        {
            /// <summary>
            /// South East
            /// </summary>
            public GeoPoint SuedOst { get; set; }
            /// <summary>
            /// North West
            /// </summary>
            public GeoPoint NordWest { get; set; }
        }
    }
}
