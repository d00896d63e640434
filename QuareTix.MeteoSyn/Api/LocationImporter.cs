/*
 * Completes, writes and registers imported climate locations. CompleteLocation fills country,
 * state, postal code and time zone through IGeoWebServices. The CreateWbvFile overloads turn an
 * hourly row list into WBV content with yearly values in the header. ImportLocation copies a file
 * into the user WBV folder and saves the location through WbvLocationModel. CallMeteonorm stores
 * repository data in _meteonormData for Hours to read, and CreateWBV keeps the last written path
 * in Wbv for the caller's later checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using log4net;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
{
    public class LocationImporter : ILocationImporter
    {
        public static ILog Log = LogManager.GetLogger(typeof(LocationImporter));
        private readonly IGeoWebServices _geoservice;
        private readonly IMeteonormRepository _meteonormRepository;


        private readonly WbvLocationModel _wbvLocationModel;
        private MeteonormPersistentData _meteonormData;

        public LocationImporter(WbvLocationModel wbvLocationModel,
            IMeteonormRepository meteonormRepository, IGeoWebServices geoservice)
        {
            _wbvLocationModel = wbvLocationModel;
            _meteonormRepository = meteonormRepository;
            _geoservice = geoservice;
        }

        /// <summary>
        /// Builds rows from the data stored by CallMeteonorm, so it must be read after that call;
        /// before it, _meteonormData is null and the getter throws.
        /// </summary>
        public List<ClimateDataRow> Hours
        {
            get
            {
                var hours = new List<ClimateDataRow>();
                for (var i = 0; i < WbvConstants.HoursInYear; i++)
                {
                    var x = new ClimateDataRow();
                    x.G = _meteonormData.G[i];
                    x.T = _meteonormData.T[i];
                    x.F = _meteonormData.F[i];
                    x.H = _meteonormData.H[i];

                    hours.Add(x);
                }
                return hours;
            }
        }

        public string Wbv { get; private set; }

        /// <summary>
        /// GStart 2005 and GEnd 2015 give "Bern_2005_2015"; equal years, or GStart 0 with GEnd
        /// 2010, give "Bern_2010"; GEnd 0 leaves the name unchanged.
        /// </summary>
        public static string AppendYearToFilename(Location loc, string filename)
        {
            if (loc.GEnd > loc.GStart && loc.GStart > 0)
            {
                filename = $@"{filename}_{loc.GStart}_{loc.GEnd}";
            }
            else
            {
                if (loc.GEnd > 0)
                    filename = $@"{filename}_{loc.GEnd}";
            }

            return filename;
        }

        /// <summary>
        /// Adds each hour onto the incoming t and g, so callers pass zero; only t is then divided
        /// by HoursInYear.
        /// </summary>
        public static void CalcMeanTandG(WbvContent data, ref double t, ref double g)
        {
            for (var i = 0; i < WbvConstants.HoursInYear; i++)
            {
                t = t + data.TimeSteps[i].T;
                g = g + data.TimeSteps[i].G;
            }
            t = t / WbvConstants.HoursInYear;
        }

        /// <summary>
        /// The postal code goes in front and the years behind the normalized name, e.g.
        /// "3000_Bern_2005_2015".
        /// </summary>
        public static string NormalizeWbvFilename(Location loc)
        {
            var filename = FileHelper.GetNameNormalForm(loc.Name);
            filename = PrependPCodeToFilename(loc, filename);
            filename = AppendYearToFilename(loc, filename);
            return filename;
        }

        public static string PrependPCodeToFilename(Location loc, string filename)
        {
            if (!string.IsNullOrEmpty(loc.PCode))
            {
                return $@"{loc.PCode}_{filename}";
            }
            return filename;
        }

        /// <summary>
        /// The period and the source stay those of the imported file (Meteonorm writes its own into
        /// the location), as WbvCreator keeps the selected source; two periods of one file stay two
        /// locations.
        /// </summary>
        public bool CallMeteonorm(LocationWithMonthlyValues loc)
        {
            var (gStart, gEnd, dSource) = (loc.location.GStart, loc.location.GEnd, loc.location.DSource);
            // loc is passed by ref, so the restore below applies to whichever object the
            // repository leaves in loc.
            _meteonormData = _meteonormRepository.GetHourlyClimateDataForMeasuredData(ref loc, true);
            (loc.location.GStart, loc.location.GEnd, loc.location.DSource) = (gStart, gEnd, dSource);
            return _meteonormData.HasValidResults;
        }

        /// <summary>
        /// Returns false on any exception after logging it and the geo service's last error; loc
        /// may then be partly updated.
        /// </summary>
        public bool CompleteLocation(ref Location loc)
        {
            try
            {
                GeoSubDivision countrySubDivision = null;
                // A name such as "Bern;CHE" supplies a three-letter country directly and skips the
                // geo lookups. Any other name containing a semicolon is left unchanged and gets no
                // country.
                if (loc.Name.Contains(";"))
                {
                    var arr = loc.Name.Split(';');
                    if (arr.Length == 2)
                    {
                        if (arr[1].Length == 3)
                        {
                            loc.Country = arr[1];
                            loc.Name = arr[0];
                        }
                    }
                }
                else
                {
                    countrySubDivision = _geoservice.GetCountrySubDivision(loc);
                    var country = countrySubDivision.Country;
                    // When the subdivision lookup gives no country, a nearby place is tried; if
                    // that has none either, country stays null.
                    if (country == null)
                    {
                        var near = _geoservice.FindNearBy(loc);
                        if (!string.IsNullOrEmpty(near.Country))
                        {
                            country = near.Country;
                        }
                    }
                        
                    loc.Country = GeoHelper.Iso2ToIso3(country);

                    if (countrySubDivision.State != null)
                    {
                        loc.State = countrySubDivision.State;
                    }
                    if (countrySubDivision.PostalCode != null)
                    {
                        loc.PCode = countrySubDivision.PostalCode;
                    }
                }


                // The time zone is always replaced by the web service's value, overriding the one
                // read from the file.
                loc.TZone = _geoservice.GetTimeZone(loc, true);
                return true;
            }
            catch (Exception e)
            {
                Log.Debug("CompleteLocation failed", e);
                Log.Debug(_geoservice.LastErrorMessage);
                return false;
            }
        }

        /// <summary>
        /// File.Copy does not overwrite, so an existing destination throws an IOException.
        /// </summary>
        public string CopyFile(string file)
        {
            var destPath = GetDestinationFilename(file);
            File.Copy(file, destPath);
            return destPath;
        }


        /// <summary>
        /// Changes loc: an empty ID gets a new GUID, and the values from CalcMeanTandG go into loc
        /// as well as the header. hours needs at least HoursInYear entries, or the indexing throws.
        /// </summary>
        public static byte[] CreateWbvFile(Location loc, List<ClimateDataRow> hours)
        {
            IWBVFileWriter wbvWriter = new WBVFileWriter();
            if (loc.ID.Equals(Guid.Empty))
            {
                loc.ID = Guid.NewGuid();
            }
            var wbv = new WbvContent();
            for (var i = 0; i < WbvConstants.HoursInYear; i++)
            {
                wbv.TimeSteps[i].G = hours[i].G;
                wbv.TimeSteps[i].T = hours[i].T;
                wbv.TimeSteps[i].F = hours[i].F;
                wbv.TimeSteps[i].H = hours[i].H;
            }

            var header = WbvLocationMapper.LocationToWbvHeader(loc);
            double t = 0, g = 0;
            CalcMeanTandG(wbv, ref t, ref g);
            header.Gm = g;
            header.Tm = t;
            loc.Gm = g;
            loc.Tm = t;

            return wbvWriter.Write(header, wbv);
        }


        /// <summary>
        /// Builds the same content as the byte overload but writes it to fileDirectory under the
        /// normalized name plus ".wbv". It returns whether that file exists afterwards, along with
        /// its path.
        /// </summary>
        public static (bool exists, string destination) CreateWbvFile(Location loc, List<ClimateDataRow> hours, string fileDirectory)
        {
            IWBVFileWriter wbvWriter = new WBVFileWriter();
            if (loc.ID.Equals(Guid.Empty))
            {
                loc.ID = Guid.NewGuid();
            }
            var wbv = new WbvContent();
            for (var i = 0; i < WbvConstants.HoursInYear; i++)
            {
                wbv.TimeSteps[i].G = hours[i].G;
                wbv.TimeSteps[i].T = hours[i].T;
                wbv.TimeSteps[i].F = hours[i].F;
                wbv.TimeSteps[i].H = hours[i].H;
            }

            var header = WbvLocationMapper.LocationToWbvHeader(loc);
            double t = 0, g = 0;
            CalcMeanTandG(wbv, ref t, ref g);
            header.Gm = g;
            header.Tm = t;
            loc.Gm = g;
            loc.Tm = t;

            var fileName = NormalizeWbvFilename(loc) + ".wbv";
            var filePath = Path.Combine(fileDirectory, fileName);
            wbvWriter.Write(filePath, header, wbv);

            return (File.Exists(filePath), filePath);
        }

        /// <summary>
        /// Writes to the temp folder and stores the path in Wbv even when the file was not created.
        /// </summary>
        public bool CreateWBV(ref Location loc, List<ClimateDataRow> hours)
        {
            var (success, destination) = CreateWbvFile(loc, hours, Path.GetTempPath());
            Wbv = destination;
            return success;
        }

        /// <summary>
        /// Maps the file to its name in the configured user WBV folder and tests whether that file
        /// exists.
        /// </summary>
        public bool FileIsInMeteoFolder(string file)
        {
            var destPath = GetDestinationFilename(file);
            return File.Exists(destPath);
        }


        public string GetDestinationFilename(string file)
        {
            var userPath = ConfigObj.WbvUserPath;
            return _wbvLocationModel.GetDestinationFileName(file, userPath);
        }

        /// <summary>
        /// With onlyAddToDb false, the file is copied first and the copy's path becomes
        /// location.FileName. Any exception from the copy or the save is swallowed and yields
        /// false.
        /// </summary>
        public bool ImportLocation(string file, Location location, bool onlyAddToDb = false)
        {
            try
            {
                if (!onlyAddToDb)
                {
                    var destPath = CopyFile(file);
                    location.FileName = destPath;
                }
                SaveLocationToDatabase(location);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool LocationIsInDatabase(Location loc)
        {
            return _wbvLocationModel.IsLocationInDatabase(loc);
        }

        public void SaveLocationToDatabase(Location location)
        {
            IList<Location> locs = new List<Location>();
            locs.Add(location);
            _wbvLocationModel.SaveLocationsToDatabase(locs);
        }
    }
}
