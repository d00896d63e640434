/*
 * Holds the data directory and derives every file and folder path from it, so changing DataDir or
 * Sdf moves the user database, MN9 data and weather-file folder together. A null DataDir makes
 * each path getter throw from Path.Combine.
 */
using System.IO;

namespace QuareTix.MeteoSyn.Api
{
    public class MeteoSynConfig
    {
        public string Sdf = "meteosyn5.sdf";
        public string OldSdf = "meteosyn.sdf";

        /// <summary>
        /// Default Data directory
        /// </summary>
        public string DataDir { get; set; }

        public string Database
        {
            get
            {
                // E.g. DataDir "C:\Data" gives "C:\Data\meteosyn5.sdf".
                return Path.Combine(DataDir, Sdf);
            }
        }

        public string OldDatabase
        {
            get
            {
                return Path.Combine(DataDir, OldSdf);
            }
        }

        public string MndPath
        {
            get
            {
                return Path.Combine(DataDir, "meteonorm", "9.0");
            }
        }

        public string WbvPath
        {
            get
            {
                return Path.Combine(DataDir, @"wbv");
            }
        }

        public bool Interpolation { get; set; }

        public Location SelectedLocation { get; set; }
    }
}
