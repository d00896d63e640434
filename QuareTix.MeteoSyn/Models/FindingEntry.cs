/*
 * Holds one finding about a weather location together with the action chosen for it. Setting
 * Location derives the database ID, the source and a Meteonorm version from it, and appends a text
 * line per location property to ReferenceLocationInfo. FetchLocationinfosToUpdate rebuilds that
 * list as a comparison with another location. Setting WbvInfo records the file's creation date
 * when the file exists.
 */
using QuareTix.MeteoSyn.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace QuareTix.MeteoSyn.Models
{
    public class FindingEntry
    {
        private Location location;
        private decimal meteonormversion;
        private System.IO.FileInfo wbvInfo;

        public bool UnlockPrivileges;
        public bool IsVisible;

        public Location Location
        {
            get
            {
                return location;
            }
            // Setting null stores null but leaves the ID, source and property lines from an
            // earlier location in place.
            set
            {
                location = value;
                if (location != null)
                {
                    CurrentDbID = location.ID.ToString();
                    if (!string.IsNullOrEmpty(location.DSource))
                    {
                        Source = location.DSource;
                        if (location.DSource.ToLower().Contains("meteonorm"))
                        {
                            try
                            {
                                // Keeps only digits and dots, so "Meteonorm 7.3" gives 7.3. If
                                // parsing fails, TryParse sets the version to 0.
                                Decimal.TryParse(new string(location.DSource.Where(x => Char.IsNumber(x) || x == '.').ToArray()), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out meteonormversion);
                            }
                            catch (Exception)
                            {
                                //nicht weiter beachten
                            }
                        }
                    }
                    // Lines are appended without clearing, so setting Location twice lists both
                    // locations.
                    FetchLocationinfos();
                }
            }
        }
        public bool IsInDatabase { get; set; }
        public bool HasWbvFile { get; set; }
        public decimal MeteoNormVersion { get { return meteonormversion; } set { meteonormversion = value; } }
        public string Source { get; set; }
        public System.IO.FileInfo WbvInfo {
            get { return wbvInfo; }
            set
            {
                wbvInfo = value;
                if (!string.IsNullOrEmpty(wbvInfo.FullName) && System.IO.File.Exists(wbvInfo.FullName))
                {
                    // The date is kept as text such as "2010-05-31"; if the file does not exist,
                    // the previous CreationTime stays.
                    CreationTime = wbvInfo.CreationTime.ToString("yyyy-MM-dd");
                }
            }
        }
        public string CurrentDbID { get; set; }
        public int Confidence { get; set; }

        public string CreationTime { get; set; }

        public DateTime FindingTime { get; set; }
        public string ShortDescription { get; set; }
        public List<DuplicateLocation> ChangeCandidates { get; set; }
        public List<string> DetailLog { get; set; }
        public List<string> ReferenceLocationInfo { get; set; }
        public bool Success { get; set; }
        public int Action { get; set; }
        public int RecommendedAction { get; set; }
        public DuplicateLocationValueLists ValueLists { get; set; }

        /// <summary>
        /// Action and RecommendedAction both start at NONE, and the entry starts visible with empty
        /// lists.
        /// </summary>
        public FindingEntry()
        {
            DetailLog = new List<string>();
            FindingTime = DateTime.Now;
            Success = false;
            Action = (int)WeatherStation.Action.NONE;
            ReferenceLocationInfo = new List<string>();
            CreationTime = string.Empty;
            ChangeCandidates = new List<DuplicateLocation>();
            RecommendedAction = (int)WeatherStation.Action.NONE;
            IsVisible = true;
        }

        /// <summary>
        /// Sets the chosen and the recommended action to the same value.
        /// </summary>
        public void SetAction(int action)
        {
            Action = action;
            RecommendedAction = action;
        }

        public void FetchLocationinfos()
        {
            if (Location == null) return;

            PropertyInfo[] properties = Location.GetType().GetProperties();

            foreach (PropertyInfo property in properties)
            {
                object propValue = property.GetValue(Location);
                ReferenceLocationInfo.Add(string.Format("{0} : {1}", property.Name, propValue));
            }
        }
        /// <summary>
        /// Clears the list, then writes one line per property of Location. A property whose values
        /// differ in text form, with neither side null, is marked as an update; Lat 52.5 against
        /// 52.4 gives "Lat [52.5] update to &gt;&gt;&gt; [52.4]". The properties are read from
        /// Location's runtime type, so locToUpdate must be an instance of that type.
        /// </summary>
        public void FetchLocationinfosToUpdate(Location locToUpdate)
        {
            if (Location == null) return;

            ReferenceLocationInfo.Clear();

            PropertyInfo[] properties = Location.GetType().GetProperties();

            foreach (PropertyInfo property in properties)
            {
                object propValue = property.GetValue(Location);
                object propValueUpdate = property.GetValue(locToUpdate);
                if (propValue != null && propValueUpdate != null && propValue.ToString() != propValueUpdate.ToString())
                {
                    ReferenceLocationInfo.Add(string.Format("{0} [{1}] update to >>> [{2}]", property.Name, propValue, propValueUpdate));
                }
                else
                {
                    ReferenceLocationInfo.Add(string.Format("{0} [{1}]", property.Name, propValue));
                }
            }
        }
    }
}
