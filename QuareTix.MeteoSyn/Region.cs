/*
 * Reads an optional region argument from the command line. It parses the argument again on every
 * call and keeps the last result in _region.
 */
using System.Linq;

namespace QuareTix.MeteoSyn
{
    public class Region
    {
        private static string _region;

        public static bool IsRegionRestricted()
        {
            return RegionArg();
        }

        private static bool RegionArg()
        {
            try
            {
                var rawCmdLine = System.Environment.CommandLine;
                if (rawCmdLine.Contains("region"))
                {
                    // The command line is split on spaces, so the argument must be its own token.
                    // For example, region="ABC" yields ABC once the quotes are trimmed.
                    var overrideRegion = System.Environment.CommandLine.Split(' ')
                        .Where(a => a.StartsWith("region=")).FirstOrDefault();
                    if (overrideRegion != null)
                    {
                        _region = overrideRegion.Split('=')[1].Trim('\"');
                        // Only a three-character value counts. Every other case, including a parse
                        // exception, ends with an empty _region and false.
                        if (_region.Length == 3) return true;

                    }
                }
            }
            catch (System.Exception)
            {
            }

            _region = "";
            return false;
        }

        public static string GetRegion()
        {
            RegionArg();
            return _region;
        }
    }
}
