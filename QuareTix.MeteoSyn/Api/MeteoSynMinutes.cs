/*
 * Turns a WBV file's hourly G series into minute values with a MinuteSplitter, and caches each
 * result as JSON in a SQLite Minutes table. The constructor picks the database path, falling back
 * to the temp folder, then sets up the splitter once and forwards its progress events. GetMinutes
 * clears the splitter's Error and looks for a row keyed by file hash plus splitter assembly
 * version. On a miss it splits the file and stores the result only if Error stayed empty. Because
 * the version is part of the key, a different splitter build misses earlier rows and computes
 * again.
 */
using Newtonsoft.Json;
using BrideDex.MinuteSplitter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
{
    public class MeteoSynMinutes: IMeteoSynMinutes
    {
        private const string minutesFile = "minutes.db";

        private readonly SQLite.SQLiteConnection conn;

        private readonly MinuteSplitter minuteSplitter;

        public event ProgressEventType OnUpdateProgress;

        public MeteoSynMinutes(MeteoSynConfig config)
        {
            string minuteDatabase = Path.Combine(config.DataDir, minutesFile);

            try
            {
                var fInfo = new FileInfo(minuteDatabase);
                // If the file cannot be written to, or its folder is missing, the cache goes to
                // the temp folder instead.
                // (Mono reports a file that does not exist yet as read-only.)
                if (fInfo.Exists && fInfo.IsReadOnly)
                {
                    minuteDatabase = Path.Combine(Path.GetTempPath(), minutesFile);
                }
            }
            catch { }

            if(!Directory.Exists(Path.GetDirectoryName(minuteDatabase)))
            {
                minuteDatabase = Path.Combine(Path.GetTempPath(), minutesFile);
            }

            // No table is created here: on a new database the first lookup fails, and the catch in
            // TryGetFromDatabase creates the Minutes table.
            conn = new SQLite.SQLiteConnection(minuteDatabase, false);
            
            minuteSplitter = new MinuteSplitter();
            
            //set splitter configuration for meteosyn
            minuteSplitter.SetConfigInfo(new ConfigInfo
            {
                ExportForTORRIZA = false,                
                UseNrelSpa = false,
                WithClearSky = false,
                WithInputData = false,
                UsePredefinedRandomNumbers = true
            });

            // Splitter progress is raised again with this object as the sender.
            minuteSplitter.OnUpdateProgress += MinuteSplitterOnOnUpdateProgress;
        }

        /// <summary>
        /// Passes through the splitter's text; an empty string means the last split reported no
        /// error.
        /// </summary>
        public string Error => minuteSplitter.Error;

        private void MinuteSplitterOnOnUpdateProgress(object sender, ProgressEventArgs args)
        {
            OnUpdateProgress?.Invoke(this, args);
        }

        /// <summary>
        /// Retrieve minutes, check for a record in the database
        /// </summary>
        /// <param name="file">The wbv file</param>
        /// <returns></returns>
        public List<double> GetMinutes(string file, bool useDatabase = true)
        {
            if (!File.Exists(file)) throw new FileNotFoundException(file);
            // The splitter adds to Error and is used again for the next file.
            minuteSplitter.Error = string.Empty;

            // Without the database the split result is returned even if Error is set, and nothing
            // is cached.
            if (!useDatabase) return SplitWbvToMinutes(file);

            //get hash
            string hash = GetLocationHash(file);
            
            // A cache hit skips the splitter, so Error stays empty for that call.
            if (TryGetFromDatabase(hash, out List<double> minutes))
            {
                return minutes;
            }

            //result contains all split minutes of a year
            minutes = SplitWbvToMinutes(file);
            // Only error-free results are stored, so a failed file is split again on the next
            // call.
            if(!minuteSplitter.Error.Equals(string.Empty))
            {
                //also return if error occured
                return null;
            }

            //store in database
            SaveToDatabase(hash, minutes);
                       
            return minutes;
        }

        private string GetLocationHash(string file)
        {
            var minuteHash = WbvLocationMapper.Hash(file);
            // Key shape: file hash H with splitter version V gives "H-V", so rows from other
            // versions stay in the table but no longer match.
            return minuteHash + "-" + GetVersionOfMinuteSplitterAsString();
        }

        private string GetVersionOfMinuteSplitterAsString()
        {
            return typeof(MinuteSplitter).Assembly.GetName().Version.ToString();
        }

        private bool TryGetFromDatabase(string hash, out List<double> minutes)
        {
            try
            {
                // Only the first matching row is read; rows are inserted only after a miss for the
                // same hash.
                Minutes location = conn.Table<Minutes>().FirstOrDefault(v => v.Hash.Equals(hash));
                if (location != null)
                {
                    minutes = JsonConvert.DeserializeObject<List<double>>(location.Values);
                    return true;
                }
            }
            catch (Exception)
            {
                //recreate minutes database when error occurs
                conn.DropTable<Minutes>();
                // Any query or JSON failure, including a missing table, ends with an empty Minutes
                // table and loses every cached row.
                conn.CreateTable<Minutes>();
            }
            
            // A miss yields an empty list, never null.
            minutes = new List<double>();

            return false;
        }

        private void SaveToDatabase(string hash, List<double> result)
        {
            // The whole list is stored as one JSON array string in Values.
            var convertedResult = JsonConvert.SerializeObject(result);
            var location = new Minutes
            {
                Hash = hash,
                Values = convertedResult

            };
            conn.Insert(location);
        }

        /// <summary>
        /// Do the splitting.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private List<double> SplitWbvToMinutes(string file)
        {
            WbvFile wbvContent = WbvFileReader.GetFileContent(file);
            Location location = WbvLocationMapper.WbvToLocation(wbvContent.Header);
            LocationInfo locationInfo = GetLocationInfo(location);

            //if timezone not valid -> try one more
            if(locationInfo.Timezone < -12 | locationInfo.Timezone > 14)
            {
                var geoWebServices = new GeoWebServices();
                var gPoint = new GeoPoint
                {
                    Lat = locationInfo.Latitude,
                    Lon = locationInfo.Longitude
                };

                locationInfo.Timezone = geoWebServices.GetTimeZone(gPoint, true);
            }

            //set minute data 
            var inputData = new List<double>();
            // Only hourly G feeds the splitter; T, F and H are not used, and the file must have
            // HoursInYear time steps.
            for(int y = 0; y < WbvConstants.HoursInYear; y++)
            {
                inputData.Add(wbvContent.Content.TimeSteps[y].G);
            }

            minuteSplitter.SetInputData(inputData);
            minuteSplitter.SetLocationInfo(locationInfo);           

            var result = new List<double>();
            // The sequence from Run is copied into a list, and the splitter, not this code,
            // decides its length.
            foreach (var minute in minuteSplitter.Run())
            { 
                result.Add(minute);
            }

            return result;
        }

        private LocationInfo GetLocationInfo(Location loc)
        {
            return new LocationInfo
            {
                Height = loc.Alt,
                Latitude = loc.Lat,
                Longitude = loc.Lon,
                Timezone = loc.TZone
            };
        }
    }
}
