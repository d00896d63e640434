/*
 * Decides whether data is available for a coordinate, downloads a location's data file to disk,
 * and reads that file's header back into a location. VsTmyDataAvailable first tests the point
 * against the fixed rectangles in areas and calls the remote service through GetGardazoX only when
 * none contains it. GetTmyFromAPI cleans the file name, keeps the target path inside the
 * configured data folder, and hands it to GetFileFromUrl, which streams the HTTP body into that
 * file; ConvertWBVToLocation can then parse the written file. The area list and logger are set in
 * the constructor and only read afterwards.
 */
using QuareTix.MeteoSyn.Api;

using log4net;

using System;
using System.Collections.Generic;
using System.Net;
using System.Globalization;
using BravoMex.Common;
using System.IO;
using System.Text.RegularExpressions;

namespace QuareTix.MeteoSyn
{
  public class GardazoTmy
  {
    public double Lat;
    public double Lon;

    private readonly ILog log;

    /// <summary>
    /// Rectangle in degrees; as VsTmyDataAvailable reads it, bottomRight holds the lower longitude
    /// and upper latitude bound, and topLeft the upper longitude and lower latitude bound.
    /// </summary>
    private class GardazoArea
    {
      public GeoPoint topLeft;
      public GeoPoint bottomRight;
    }

    private List<GardazoArea> areas;

    public GardazoTmy()
    {
      // Points inside these rectangles are answered without a network call; the first spans
      // latitudes 51.10 to 53.28 and longitudes 7.61 to 14.05.
      areas = new List<GardazoArea>
      {
        new GardazoArea
        {
          bottomRight = new GeoPoint
          {
            Lat= 53.2799834107274,
            Lon= 7.611780310406975
          },
          topLeft = new GeoPoint
          {
            Lat = 51.09693828885025,
            Lon = 14.04816629280831
          }
        },
        new GardazoArea
        {
          bottomRight = new GeoPoint
          {
            Lat= 51.244749417870906,
            Lon= 6.864923888846342
          },
          topLeft = new GeoPoint
          {
            Lat = 49.353376034006985,
            Lon = 11.786243797999886
          }
        },
        new GardazoArea
        {
          bottomRight = new GeoPoint
          {
            Lat= 49.56685394187941,
            Lon= 8.473714142688165
          },
          topLeft = new GeoPoint
          {
            Lat = 47.88777383514799,
            Lon = 12.46904021714013
          }
        }
      };
      log = LogManager.GetLogger(typeof(GardazoTmy));
    }

    /// <summary>
    /// Returns (true, "") for a point inside any area, (true, "true") when a service confirms it,
    /// and otherwise false with the mapped reply or an exception message. Example: Lat 52, Lon 10
    /// lies in the first area and returns at once.
    /// </summary>
    public (bool,string) VsTmyDataAvailable(GeoPoint point)
    {
      foreach (var a in areas)
      {
        if (point.Lon >= a.bottomRight.Lon && point.Lon <= a.topLeft.Lon && point.Lat >= a.topLeft.Lat && point.Lat <= a.bottomRight.Lat)
        {
          return (true, "");
        }
      }

      var start = Environment.TickCount;
      string result;

      try
      {
        result = GetGardazoX(point, ConfigObj.UrlGardazoService);
        if (result == "true")
        {
          log.Info($"VS: For {point.ToDottedDecimalPair()} data from VS available ({Environment.TickCount - start} ms ).");
          return (true, result);
        }
        else if (result == "empty")
        {
          // GetGardazoX yields "empty" only when the request failed with a server error, so after
          // a 1.5 s pause the second URL is tried once; any other answer falls through to the
          // not-available result.
          log.Info($"VS: Empty response from {ConfigObj.UrlGardazoService}");
          System.Threading.Thread.Sleep(1500);
          result = GetGardazoX(point, ConfigObj.UrlGardazoProd);
          if (result == "true")
          {
            log.Info($"VS: For {point.ToDottedDecimalPair()} data from VS available ({Environment.TickCount - start} ms )2");
            return (true, result);
          }
        }
      }
      catch (Exception ex)
      {
        log.Warn($"VS: For {point.ToDottedDecimalPair()} data from VS not available ({Environment.TickCount - start} ms )", ex);
        return (false, ex.Message);
      }

      log.Info($"VS: For {point.ToDottedDecimalPair()} data from VS not available ({Environment.TickCount - start} ms )");
      return (false, result);
    }

    /// <summary>
    /// Downloads into data\Country\FileName under the user path and returns whether the status was
    /// 200, the still-open response for the caller to dispose, and the path. loc.FileName is
    /// changed in place.
    /// </summary>
    public (bool, HttpWebResponse, string) GetTmyFromAPI(Location loc)
    {
      var setFileName = loc.FileName;
      // Umlauts and ß are spelled out and all whitespace removed, e.g. "Bad Tölz.wbv" becomes
      // "BadToelz.wbv".
      if (!string.IsNullOrEmpty(loc.FileName))
      {
        loc.FileName = CorrectFileName(loc.FileName);
        loc.FileName = Regex.Replace(loc.FileName, @"\s+", string.Empty);
      }

      if (loc.FileName != setFileName)
      {
        log.Info($"Filename is not valid {setFileName} new: {loc.FileName}");
      }

      var start = Environment.TickCount;

      var dataRoot = ConfigObj.WbvUserPath + "data\\";
      var root = dataRoot + loc.Country + "\\";
      var path = root + loc.FileName;

      // Runs before any folder is created or file written, so a Country such as ".." cannot move
      // root above the data folder.
      if (!IsInsideFolder(root, dataRoot) || !IsInsideFolder(path, root))
      {
        log.Warn($"Location {loc.Name} {loc.ToDottedDecimalPair()} has an invalid country or filename: {loc.Country} {loc.FileName}");
        return (false, null, path);
      }

      if (!Directory.Exists(root))
      {
        Directory.CreateDirectory(root);
      }

      // Invariant culture keeps a decimal point in the coordinates whatever the machine locale.
      var url = String.Format(CultureInfo.InvariantCulture, ConfigObj.UrlFileService, loc.Lat, loc.Lon, Uri.EscapeDataString(loc.Name ?? string.Empty));
      var r = GetFileFromUrl(url ?? "", new[] { "X-API-Key: " + ConfigObj.ApiKey }, path);

      if (r != null && r.StatusCode == HttpStatusCode.OK)
      {
        log.Info($"Response from {loc.Name} {loc.ToDottedDecimalPair()} in {Environment.TickCount - start} ms");
        return (true, r, path);
      }
      else
      {
        log.Warn($"Response from {loc.Name} {loc.ToDottedDecimalPair()} not ok: {(r == null ? "null" : r.StatusCode.ToString())}");
        return (false, r, path);
      }
    }

    /// <summary>
    /// Compares resolved paths case-insensitively; the trailing separator keeps folder data\DE from
    /// matching a sibling such as data\DEX. A path that GetFullPath rejects counts as outside.
    /// </summary>
    private static bool IsInsideFolder(string path, string folder)
    {
      try
      {
        var fullFolder = Path.GetFullPath(folder);
        if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
          fullFolder += Path.DirectorySeparatorChar;
        }
        return Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
      }
      catch (Exception)
      {
        return false;
      }
    }

    private string CorrectFileName(string a)
    {
      return a.Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue").Replace("Ä", "Ae").Replace("Ö", "Oe").Replace("Ü", "Ue").Replace("ß", "ss");
    }

    /// <summary>
    /// Creates or overwrites the file at path. Any failure, including a non-success status that
    /// GetResponse throws as an exception, is logged and gives null.
    /// </summary>
    private HttpWebResponse GetFileFromUrl(string url, string[] headers, string path)
    {
      try
      {
        var request = (HttpWebRequest)WebRequest.Create(url);

        foreach (var header in headers)
        {
          request.Headers.Add(header);
        }
        request.Timeout = 60000;
        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
        try
        {
          using (Stream stream = File.Create(path))
          using (var fileStream = response.GetResponseStream())
          {
            fileStream.CopyTo(stream);
          }
        }
        catch
        {
          // Releases the connection when the file write fails; the rethrow reaches the outer
          // handler, which returns null.
          response.Dispose();
          throw;
        }

        return response;
      }
      catch (Exception e)
      {
        log.Error("Could not get file from .." + url + "..", e);
      }
      return null;
    }

    /// <summary>
    /// Fills only the location part from the file header; any read or mapping error returns null.
    /// </summary>
    public LocationWithMonthlyValues ConvertWBVToLocation(string pathToFile)
    {
      try
      {
        var l = new LocationWithMonthlyValues();
        WbvHeader header = WbvHeaderReader.GetHeader(pathToFile);
        l.location = WbvLocationMapper.WbvToLocation(header);
        return l;
      }
      catch (Exception)
      {
        return null;
      }
    }


    /// <summary>
    /// Reply checks run in order, so a reply containing both "null" and "true" maps to "Fehlende
    /// Daten". A reply containing "empty" becomes "Keine Daten", so "empty" itself only comes from
    /// the error branch below.
    /// </summary>
    private string GetGardazoX(GeoPoint geoPoint, string url, string apiKey = "")
    {
      var start =
              String.Format(CultureInfo.InvariantCulture, url, geoPoint.Lat, geoPoint.Lon, ConfigObj.Culture);

      var result = string.Empty;
      try
      {
        using (WebClient wc = new WebClient())
        {
          if (!string.IsNullOrEmpty(apiKey))
            wc.Headers.Add("X-API-Key", apiKey);


          result = wc.DownloadString(start);

          if (result.Contains("null"))
          {
            result = "Fehlende Daten";
          }
          else if (result.Contains("empty"))
          {
            result = "Keine Daten";
          }
          else if (result.Contains("true"))
          {
            result = "true";
          }
        }
      }
      catch (Exception ex)
      {
        // The message text decides the result; "remote server returned an error" becomes "empty",
        // which makes the caller try its second URL, and unknown errors keep their message and are
        // logged.
        if (ex.Message.Contains("Daten verfügbar"))
        {
          result = "true";
        }
        else if (ex.Message.Contains("Fehlende Daten"))
        {
          result = "null";
        }
        else if (ex.Message.Contains("remote server returned an error"))
        {
          result = "empty";
        }
        else
        {
          result = ex.Message;
          log.Error("Could not request url." + start + "..", ex);
        }
      }

      return result;
    }
  }
}
