/*
 * Turns user-entered place names or coordinate strings into project site candidates, and builds
 * weather-data locations for a site. A text query goes to a city search. A coordinate query is
 * parsed, reverse-geocoded and rebuilt into a Location. Both kinds of result get a "UTC±offset
 * (zone id)" label. CreateNewLocationForSite first normalises the site's country, then tries data
 * sources in order until one leaves an existing weather file, which UpdateLocation then stores.
 * The nearest-locations search reuses one searcher per instance, loaded on first use.
 */
using QuareTix.MeteoSyn.Api.Database;
using QuareTix.MeteoSyn.Api.Infrastructure;
using QuareTix.MeteoSyn.Api.Models.Timezone;
using QuareTix.MeteoSyn.Api.Properties;
using GeoTimeZone;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
{
    public class TORRIZA3000Wrapper : MeteoSynApi
    {
        /// <summary>
        /// Created by GetNearestMSLocationsFromCoordinate on its first call and holds every
        /// location loaded at that moment.
        /// </summary>
        private NearestCities nearestCitiesSearcher;

        public TORRIZA3000Wrapper(MeteoSynConfig config) : base(config)
        {
        }

        /// <summary>
        /// Returns None when the search finds nothing or a coordinate string can't be read;
        /// coordinate format errors also raise a Notice domain event before returning None. In text
        /// mode all hits are returned, including those whose time zone offset could not be
        /// resolved.
        /// </summary>
        public Maybe<IList<ProjektStandort>> GetLocationDataFromGeoService(string inputQuery, string inputCountry, bool isCoordinate = false)
        {
            if (!isCoordinate)
            {
                CitySearcher citySearcher = new CitySearcher();
                List<ProjektStandort> cityResults = citySearcher.SearchLocationFor(inputCountry, inputQuery);
                if (cityResults == null || cityResults.Count == 0)
                {
                    return Maybe<IList<ProjektStandort>>.None;
                }
                if (cityResults?.Count > 0)
                {
                    TimezoneWrapper wrapper = new TimezoneWrapper();
                    foreach (ProjektStandort result in cityResults)
                    {
                        // Hits whose standard offset can't be resolved keep their Timezone
                        // unchanged. The sign is written separately and zero counts as positive,
                        // so an offset of -3 gives "UTC-3 (zone id)" and 5.5 gives "UTC+5.5 (zone
                        // id)", with the zone id taken from the GeoTimeZone lookup.
                        if (wrapper.TryGetStandardOffset(result.MeteoSynLocation.Lat, result.MeteoSynLocation.Lon, out double TimeShift))
                        {
                            string optional = (TimeShift >= 0.0) ? "+" : "-";
                            TimeZoneResult tz = TimeZoneLookup.GetTimeZone(result.MeteoSynLocation.Lat, result.MeteoSynLocation.Lon);
                            result.Timezone = $"UTC{optional}{Math.Abs(TimeShift)} ({tz.Result})";
                        }
                    }
                }
                return Maybe<IList<ProjektStandort>>.Some(cityResults);
            }
            else
            {
                // The separator is chosen in priority order: ';', then ',', then a space,
                // otherwise the first non-digit character that occurs exactly once. For
                // "48.1;11.5" this is ';'; for "48,1 11,5" it is ',' even though the space is the
                // real separator, which the block below corrects.
                char solidus = (inputQuery.Contains(";") ? ';' : (inputQuery.Contains(",") ? ',' : (inputQuery.Contains(" ") ? ' ' : inputQuery.Where(t => !Char.IsDigit(t) && inputQuery.Where(c => c == t).Count() == 1).FirstOrDefault())));
                // More than one separator character means the decimal mark may be the same
                // character as the separator, so the string is rewritten into "lat;lon" form with
                // ';' as separator. With exactly one separator this block is skipped and the
                // string is split as it stands.
                if (inputQuery.Where(c => c == solidus).Count() > 1)
                {
                    // Three separators are read as lat-integer, lat-fraction, lon-integer,
                    // lon-fraction: "48,1,11,5" splits into four parts and becomes "48.1;11.5".
                    if (inputQuery.Where(c => c == solidus).Count() == 3)
                    {
                        string[] split = inputQuery.Split(solidus);
                        if (split.Length == 4)
                        {
                            inputQuery = split[0] + "." + split[1] + ";" + split[2] + "." + split[3];
                            solidus = ';';
                        }
                        else
                        {
                            DomainEvents.Raise(new Notice { Message = "Lat;Lon : " + Resources.Konvertieren_fehlgeschlagen_Formatfehler_ });
                            return Maybe<IList<ProjektStandort>>.None;
                        }
                    }
                    else
                    if (inputQuery.Where(c => c == ',').Count() == 2 || inputQuery.Where(c => c == '.').Count() == 2)
                    {
                        // Reached when the separator occurs twice and there are exactly two commas
                        // or two dots: a single space with no ';' is then taken as the real
                        // separator, so "48,1 11,5" becomes "48,1;11,5". Every other shape raises
                        // the format notice and returns None.
                        if (inputQuery.Where(c => c == ' ').Count() == 1)
                        {
                            if (inputQuery.Where(c => c == ';').Count() == 0)
                            {
                                inputQuery = inputQuery.Replace(" ", ";");
                                solidus = ';';
                            }
                            else
                            {
                                DomainEvents.Raise(new Notice { Message = "Lat;Lon : " + Resources.Konvertieren_fehlgeschlagen_Formatfehler_ });
                                return Maybe<IList<ProjektStandort>>.None;
                            }
                        }
                        else
                        {
                            DomainEvents.Raise(new Notice { Message = "Lat;Lon : " + Resources.Konvertieren_fehlgeschlagen_Formatfehler_ });
                            return Maybe<IList<ProjektStandort>>.None;
                        }
                    }
                    else
                    {
                        DomainEvents.Raise(new Notice { Message = "Lat;Lon : " + Resources.Konvertieren_fehlgeschlagen_Formatfehler_ });
                        return Maybe<IList<ProjektStandort>>.None;
                    }
                }
                // When the split yields a single part, reading coordinates[1] throws, the empty
                // catch absorbs it, and the Length check below returns None.
                string[] coordinates = inputQuery.Split(solidus);
                try
                {
                    // Everything except digits, '.', ',' and '-' is stripped, so a hemisphere
                    // letter or degree sign is dropped ("48.1N" becomes "48.1"). Commas then
                    // become points so the invariant-culture parse below accepts them.
                    coordinates[0] = new string(coordinates[0].Where(c => Char.IsDigit(c) || c == '.' || c == ',' || c == '-').ToArray());
                    coordinates[1] = new string(coordinates[1].Where(c => Char.IsDigit(c) || c == '.' || c == ',' || c == '-').ToArray());
                    coordinates[0] = coordinates[0].Replace(",", ".");
                    coordinates[1] = coordinates[1].Replace(",", ".");
                }
                catch (Exception) { }
                if (coordinates.Length > 1)
                {
                    // If either value fails to parse, the method returns None.
                    Maybe<double> lat = double.TryParse(coordinates[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var latValue) ? latValue : Maybe<double>.None;
                    Maybe<double> lon = double.TryParse(coordinates[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var lonValue) ? lonValue : Maybe<double>.None;
                    if (lat.HasValue && lon.HasValue)
                    {
                        GeoWebServices geoByCoords = new GeoWebServices();
                        // A null reverse-search result returns None here. A result with an empty
                        // Name falls through to the final None at the end of the method.
                        ProjektStandort cityResult = geoByCoords.ReverseSearch(lat.Value, lon.Value);
                        if (cityResult == null)
                        {
                            return Maybe<IList<ProjektStandort>>.None;
                        }
                        var status = geoByCoords.RequestStatus;
                        if (cityResult != null && !string.IsNullOrEmpty(cityResult.Name))
                        {
                            // A fresh Location is built from the parsed coordinates and takes only
                            // the fields the service reports it delivered. It then replaces the
                            // service's own location object on the result.
                            Location projLoc = new Location();
                            projLoc.Lat = lat.Value;
                            projLoc.Lon = lon.Value;
                            // Country is copied only when it was both requested and delivered.
                            if (status.RequestedCountry && status.GotCountry)
                            {
                                projLoc.Country = cityResult.MeteoSynLocation.Country;
                            }
                            if (geoByCoords.RequestStatus.GotAddress)
                            {
                                projLoc.Name = cityResult.MeteoSynLocation.Name;
                            }
                            if (geoByCoords.RequestStatus.GotCountry)
                            {
                                // A State longer than 30 characters is shortened. A multi-word
                                // name is first capitalised word by word with the spaces removed,
                                // so "upper long region name" becomes "UpperLongRegionName"; the
                                // result is then cut to 30 characters if it is still too long.
                                if (cityResult.State.Length > 30)
                                {
                                    if (cityResult.State.Contains(" "))
                                    {
                                        cityResult.State = Regex.Replace(cityResult.State, @"(^\w)|(\s\w)", m => m.Value.ToUpper());
                                        cityResult.State = cityResult.State.Replace(" ", "");
                                    }
                                    if (cityResult.State.Length > 30)
                                    {
                                        cityResult.State = cityResult.State.Substring(0, 30);
                                    }
                                }
                                projLoc.State = cityResult.State;
                            }
                            if (geoByCoords.RequestStatus.GotPostcode)
                            {
                                projLoc.PCode = cityResult.MeteoSynLocation.PCode;
                            }
                            cityResult.MeteoSynLocation = projLoc;
                            TimezoneWrapper wrapper = new TimezoneWrapper();
                            if (wrapper.TryGetStandardOffset(cityResult.MeteoSynLocation.Lat, cityResult.MeteoSynLocation.Lon, out double TimeShift))
                            {
                                string optional = (TimeShift >= 0.0) ? "+" : "-";
                                TimeZoneResult tz = TimeZoneLookup.GetTimeZone(cityResult.MeteoSynLocation.Lat, cityResult.MeteoSynLocation.Lon);
                                cityResult.Timezone = $"UTC{optional}{Math.Abs(TimeShift)} ({tz.Result})";
                            }
                            return Maybe<IList<ProjektStandort>>.Some(new List<ProjektStandort> { cityResult });
                        }
                    }
                    else { return Maybe<IList<ProjektStandort>>.None; }
                }
                else { return Maybe<IList<ProjektStandort>>.None; }
            }
            // Reached when the reverse search returned a result with an empty Name.
            return Maybe<IList<ProjektStandort>>.None;
        }

        /// <summary>
        /// Returns the created location, its Proximity to the requested Loc, and a step log in
        /// which warnings and errors are prefixed [WRN] and [ERR]. Loc itself is modified along the
        /// way: its Country, DSource and FileName may be overwritten.
        /// </summary>
        public async Task<(Location, double, List<string>)> CreateNewLocationForSite(Location Loc, string[] PreferredSources = null)
        {
            double proximity = 0.0;
            NearestCities.DistanceComparer comparer = new NearestCities.DistanceComparer(Loc);
            List<string> logs = new List<string>();
            // A null or empty source list falls back to three default keys, which are tried in
            // this order.
            if (PreferredSources == null || PreferredSources?.Length < 1)
            {
                PreferredSources = new string[] { "VSTMY", "Meteonorm", "PVGIS" };
            }
            logs.Add("Request initiated with preferred sources : " + String.Join("", PreferredSources));
            Location resultLocation = new Location();
            // The sources below need a 3-letter country code. A 2-letter code is converted; any
            // other value is replaced by the country from a reverse search of the coordinates.
            // Every failure path, including a missing result, an undelivered country and a
            // conversion exception, sets "DEU".
            if (string.IsNullOrEmpty(Loc.Country) || Loc.Country?.Length != 3)
            {
                try
                {
                    if (Loc.Country?.Length == 2)
                    {
                        try
                        {
                            CountryModel model = new CountryModel(new BoundingsQuery(this.db), new AllCountriesQuery(this.db), new CountriesWithWeatherFilesQuery(this.db));
                            Loc.Country = model.Iso2ToIso3(Loc.Country);
                        }
                        catch (Exception) { Loc.Country = "DEU"; }
                    }
                    else
                    {
                        GeoWebServices geoWebService = new GeoWebServices();
                        logs.Add($"Searching country for {Loc.Lat} {Loc.Lon}...");
                        ProjektStandort cityResult = geoWebService.ReverseSearch(Loc.Lat, Loc.Lon);
                        var status = geoWebService.RequestStatus;
                        if (cityResult != null && !String.IsNullOrEmpty(cityResult.Name))
                        {
                            if (status.RequestedCountry && status.GotCountry)
                            {
                                Loc.Country = cityResult.MeteoSynLocation.Country;
                                // The reverse search may deliver a 2-letter code, which is
                                // converted the same way as above.
                                if (Loc.Country.Length == 2)
                                {
                                    try
                                    {
                                        CountryModel model = new CountryModel(new BoundingsQuery(this.db), new AllCountriesQuery(this.db), new CountriesWithWeatherFilesQuery(this.db));
                                        Loc.Country = model.Iso2ToIso3(Loc.Country);
                                    }
                                    catch (Exception) { Loc.Country = "DEU"; }
                                }
                            }
                            else { Loc.Country = "DEU"; }
                        }
                        else { Loc.Country = "DEU"; }
                    }
                }
                catch (Exception exc) { Loc.Country = "DEU"; logs.Add("[ERR] " + exc.Message); }
            }
            logs.Add($"Requesting {Loc.Lat} {Loc.Lon} {Loc.Country} ({DateTime.Now})");
            // Sources are tried in order, and the first one that leaves an existing file at
            // resultLocation.FileName is stored and returned. An exception inside one source is
            // logged and the loop moves on to the next source.
            foreach (string preferredSource in PreferredSources)
            {
                try
                {
                    if (preferredSource == "NRELMeteosat")
                    {
                        logs.Add("Downloading NRELMeteosat location...");
                        await Task.Run(() =>
                        {
                            NRELMeteosat.NRELUser nUser = new NRELMeteosat.NRELUser();
                            nUser.ApiKey = "YOUR_NREL_API_KEY";
                            nUser.Email = "data.requests@solar-tools.example";
                            NRELMeteosat nrelMeteosat = new NRELMeteosat();
                            return nrelMeteosat.GetData(Loc, nUser);
                        });
                    }
                    if (preferredSource == "Meteonorm")
                    {
                        logs.Add("Creating Meteonorm location...");
                        // This source sets Loc.DSource to the interpolated source of the shared
                        // MN9 wrapper instance and lets CreateWbv build the file directly.
                        Loc.DSource = MN9.BravoMex.MN9Wrapper.SingletonInstance.DSourceInterpolated;
                        resultLocation = CreateWbv(Loc);
                        if (!string.IsNullOrEmpty(resultLocation.FileName) && File.Exists(resultLocation.FileName))
                        {
                            UpdateLocation(resultLocation);
                            logs.Add("Successfully created location");
                            proximity = comparer.Proximity(Loc, resultLocation);
                            return (resultLocation, proximity, logs);
                        }
                    }
                    if (preferredSource == "VSTMY")
                    {
                        logs.Add("Downloading VSTMY location...");
                        var VSTmy = (isSuccess: false, httpResponse: default(HttpWebResponse), new_server_filename: string.Empty);
                        GardazoTmy VSModel = new GardazoTmy();
                        GeoPoint customLatLons = new GeoPoint();
                        customLatLons.Lat = Loc.Lat;
                        customLatLons.Lon = Loc.Lon;
                        // The file name gets a fixed period suffix and is made unique on disk
                        // before the download; CheckIfFilenameAlreadyExists rewrites Loc.FileName
                        // through the ref parameter.
                        Loc.FileName = Loc.Name + "_1995-2012.wbv";
                        CheckIfFilenameAlreadyExists(ref Loc);
                        // Only Item1 of the availability check is used. Without data the loop
                        // continues with the next source.
                        if (!VSModel.VsTmyDataAvailable(customLatLons).Item1)
                        {
                            logs.Add("[WRN] No VSTMY available");
                            continue;
                        }
                        // The awaited task is the continuation, so the import and the assignment
                        // of resultLocation finish before the file check below. A failed database
                        // import is only logged, and the location is still returned if the file
                        // exists.
                        await Task.Run(() =>
                        {
                            VSTmy = VSModel.GetTmyFromAPI(Loc);
                        }).ContinueWith(task =>
                        {
                            if (!File.Exists(VSTmy.new_server_filename))
                            {
                                logs.Add("[ERR] Sth went wrong : File doesnt exist.");
                                return;
                            }
                            // The header is read back from the downloaded file and renamed to the
                            // requested site name before it is imported and mapped to a Location.
                            BravoMex.Common.WbvHeader newHeader = BravoMex.Common.WbvHeaderReader.GetHeader(VSTmy.new_server_filename);
                            newHeader.Name = Loc.Name;
                            WbvLocationModel wbvModel = new WbvLocationModel(new AllLocationsQuery(this.db),
                                   new LocationsDeleteQuery(this.db),
                                   new LocationUpateQuery(this.db),
                                   new LocationInsertQuery(this.db),
                                   new LocationsUpdateListQuery(this.db),
                                   new LocationGetQuery(this.db),
                                   new LocationsInsertListQuery(this.db));
                            if (!wbvModel.ImportWbv(VSTmy.new_server_filename, newHeader, customLatLons))
                            {
                                logs.Add("[WRN] Import downloaded VSTMY location to meteosyn database has failed");
                            }
                            resultLocation = WbvLocationMapper.WbvToLocation(newHeader);
                            resultLocation.FileName = VSTmy.new_server_filename;
                            return;
                        });
                        if (!string.IsNullOrEmpty(resultLocation.FileName) && File.Exists(resultLocation.FileName))
                        {
                            UpdateLocation(resultLocation);
                            logs.Add("Successfully created location");
                            proximity = comparer.Proximity(Loc, resultLocation);
                            return (resultLocation, proximity, logs);
                        }
                    }
                    if (preferredSource == "PVGIS")
                    {
                        logs.Add("Downloading PVGIS location...");
                        Maybe<LocationWithHourlyValues> pvgisValues = await Task.Run(() =>
                        {
                            Pvgis2 pvgis = new Pvgis2();
                            return pvgis.GetData(Loc);

                        });
                        // If the service returned no value, this source yields nothing and the
                        // loop moves on.
                        if (pvgisValues.HasValue)
                        {
                            double temperatureSum = 0.0;
                            string source = "";
                            pvgisValues.IfSome(values => { temperatureSum = values.T.Sum(); source = values.location.DSource; });
                            // A summed temperature series between 0 and 1 is treated as missing
                            // temperature data. This only logs a warning; the file is still
                            // created.
                            if (temperatureSum >= 0.0 && temperatureSum <= 1.0)
                            {
                                logs.Add($"[WRN] Detected missing temperature data.");
                            }
                            try
                            {
                                // The downloaded location's name, coordinates, state, country and
                                // time zone are overwritten with the requested site's before
                                // CreateWbv writes the file. An empty country is looked up and a
                                // 2-letter one converted. The written file's header is then read
                                // back, renamed and mapped into resultLocation.
                                pvgisValues.IfSome(values =>
                                {
                                    values.location.Name = Loc.Name;
                                    values.location.Lon = Loc.Lon;
                                    values.location.Lat = Loc.Lat;
                                    values.location.State = Loc.State;
                                    values.location.Country = Loc.Country;
                                    values.location.TZone = Loc.TZone;
                                    if (string.IsNullOrEmpty(values.location.Country))
                                    {
                                        GeoWebServices geoWebService = new GeoWebServices();
                                        values.location.Country = geoWebService.GetCountryCode(values.location);
                                    }
                                    if (values.location.Country.Length == 2)
                                    {
                                        CountryModel model = new CountryModel(new BoundingsQuery(this.db), new AllCountriesQuery(this.db), new CountriesWithWeatherFilesQuery(this.db));
                                        values.location.Country = model.Iso2ToIso3(values.location.Country);
                                    }
                                    WbvCreator creator = new WbvCreator(new WbvContent(), new WBVFileWriter());
                                    string resultFilename = creator.CreateWbv(values);
                                    BravoMex.Common.WbvHeader resultWbvHeader = BravoMex.Common.WbvHeaderReader.GetHeader(resultFilename);
                                    resultWbvHeader.Name = Loc.Name;
                                    resultLocation = WbvLocationMapper.WbvToLocation(resultWbvHeader);
                                    resultLocation.FileName = resultFilename;
                                });
                            }
                            catch (Exception exc) { logs.Add("[ERR] " + exc.Message); }
                            if (!string.IsNullOrEmpty(resultLocation.FileName) && File.Exists(resultLocation.FileName))
                            {
                                UpdateLocation(resultLocation);
                                logs.Add("Successfully created location");
                                proximity = comparer.Proximity(Loc, resultLocation);
                                return (resultLocation, proximity, logs);
                            }
                        }
                    }
                }
                catch (Exception exc) { logs.Add("[ERR] " + exc.Message); }
            }
            // If no source succeeded, resultLocation is whatever the last attempt left, or an
            // empty Location if no branch assigned one, and the proximity to it is still computed.
            logs.Add("[WRN] Out of sourceloop : no success? Returning default location...");
            proximity = comparer.Proximity(Loc, resultLocation);
            return (resultLocation, proximity, logs);
        }

        /// <summary>
        /// A location that already has an ID is written back through an update list query that
        /// holds only this location.
        /// </summary>
        private void UpdateLocation(Location loc)
        {
            // A location read from a new file has no ID: the row that its download stored, else a new row.
            if (loc.ID == Guid.Empty) { loc.ID = GetLocation(loc.FileName)?.ID ?? new LocationInsertQuery(this.db) { Location = loc }.Execute(); return; }
            LocationsUpdateListQuery list = new LocationsUpdateListQuery(this.db) { Locations = new List<Location> { loc } };
            list.Execute();
        }

        /// <summary>
        /// Makes loc.FileName unique under WbvUserPath\Country by adding a counter after the first
        /// '_'-separated part. If "Site_1995-2012.wbv" exists, the name becomes "Site
        /// 1_1995-2012.wbv", then "Site 2_1995-2012.wbv", and so on until the path is free. In the
        /// checked path, slashes become '-', umlauts are spelled out, and characters other than
        /// letters, digits, space and . ; , _ - are removed.
        /// </summary>
        private void CheckIfFilenameAlreadyExists(ref Location loc)
        {
            string new_path = $"{ConfigObj.WbvUserPath}\\{loc.Country}\\{Regex.Replace(ReplaceUmlaute(loc.FileName.Replace(@"\", "-").Replace(@"/", "-")), @"[^0-9a-zA-Z .;.,_-]", string.Empty)}";
            int count = 0;
            bool b = false;
            string[] split = new string[] { loc.FileName.Replace(@"\", "-").Replace(@"/", "-") ?? "" };
            while (!b)
            {
                if (File.Exists(new_path))
                {
                    ++count;
                    // Each attempt starts again from the original file name, so the counter
                    // replaces the previous one instead of adding to it.
                    split = loc.FileName.Replace(@"\", "-").Replace(@"/", "-").Split('_');
                    split[0] = $"{split[0]} {count}_";
                    split[0] = ReplaceUmlaute(split[0]);
                    split[0] = Regex.Replace(split[0], @"[^0-9a-zA-Z .;.,_-]", string.Empty);
                    new_path = $"{ConfigObj.WbvUserPath}\\{loc.Country}\\" + string.Concat(split);
                }
                else
                {
                    // When there is no collision on the first check, the stored name only has its
                    // slashes replaced by '-'.
                    loc.FileName = string.Concat(split);
                    b = true;
                }
            }
        }

        /// <summary>
        /// Spells out German umlauts so that the ASCII-only character filter in
        /// CheckIfFilenameAlreadyExists keeps them as letters instead of removing them.
        /// </summary>
        private string ReplaceUmlaute(string s)
        {
            return s
              .Replace("ä", "ae")
              .Replace("ö", "oe")
              .Replace("ü", "ue")
              .Replace("Ä", "AE")
              .Replace("Ö", "OE")
              .Replace("Ü", "UE");
        }

        /// <summary>
        /// Pairs each location the searcher finds near the coordinate with its Proximity value, and
        /// returns None when nothing is found.
        /// </summary>
        public Maybe<IList<(Location, double)>> GetNearestMSLocationsFromCoordinate(double Lat, double Lon)
        {
            List<(Location, double)> result = new List<(Location, double)>();
            // All locations are loaded on the first call only, and the searcher is kept for every
            // later call on this instance.
            if (nearestCitiesSearcher == null)
            {
                nearestCitiesSearcher = new NearestCities();
                nearestCitiesSearcher.AllLocations = GetAllLocations();
            }
            Location queryLocation = new Location() { Lat = Lat, Lon = Lon };
            List<Location> foundLocations = nearestCitiesSearcher.GetNearest(queryLocation, null, 10);
            NearestCities.DistanceComparer comparer = new NearestCities.DistanceComparer(queryLocation);
            foreach (Location l in foundLocations)
            {
                double distance = comparer.Proximity(queryLocation, l);
                result.Add((l, distance));
            }
            if (result == null || result.Count == 0)
            {
                return Maybe<IList<(Location, double)>>.None;
            }
            return Maybe<IList<(Location, double)>>.Some(result);
        }

        /// <summary>
        /// A geo lookup result. MeteoSynLocation carries the Location used by the callers above,
        /// and Timezone holds the "UTC±offset (zone id)" label. Notices starts as an empty list in
        /// the constructor.
        /// </summary>
        public class ProjektStandort
        {
            public Location MeteoSynLocation { get; set; }
            public string Name { get; set; }
            public string Country { get; set; }
            public double? Latitude { get; set; }
            public double? Longitude { get; set; }
            public string State { get; set; }
            public string Locality { get; set; }
            public string Postcode { get; set; }
            public string Address { get; set; }
            public string AddressAdditionalInfo { get; set; }
            public string Timezone { get; set; }
            public string Confidence { get; set; }
            public List<string> Notices;
            public ProjektStandort() { Notices = new List<string>(); }
        }
    }
}
