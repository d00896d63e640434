/*
 * Reads an optional region=XXX argument from the process command line again on every call and
 * keeps the value in a static field. A region counts only when it has exactly three characters.
 */
using System;
using System.Linq;

namespace QuareTix.MeteoSyn.Api
{
    public class Region
    {
        private static string _region;

        /// <summary>
        /// Returns if region is restricted
        /// </summary>
        /// <returns>true: show only selected region, false: everything is visisble</returns>
        public static bool IsRegionRestricted()
        {
            return RegionArg();
        }

        private static bool RegionArg()
        {
            try
            {
                if (Environment.CommandLine.Contains("region"))
                {
                    // Example: region="ABC" becomes ABC and returns true; region=AB gets this far
                    // but fails the length check and leaves an empty region.
                    var command = Environment.CommandLine.Split(' ').Where(a => a.StartsWith("region=")).FirstOrDefault();
                    if (command != null)
                    {
                        _region = command.Split('=')[1].Trim('"');
                        if (_region.Length == 3)
                        {
                            return true;
                        }
                    }
                }               
            }
            catch (Exception)
            {
            }

            _region = "";
            return false;
        }

        public static string GetRegion()
        {
            // Parsing again keeps the result correct even if IsRegionRestricted was never called.
            _ = RegionArg();
            return _region;
        }
    }
}
