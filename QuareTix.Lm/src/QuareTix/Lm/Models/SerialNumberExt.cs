using System;

namespace QuareTix.Lm.Models
{
    /// <summary>
    /// This class extends the Functionallity of a seriennumber
    /// </summary>
    public static class SerialNumberExt
    {
        /// <summary>
        /// this method checks if the seriennumber is restricted
        /// to a region
        /// </summary>
        /// <param name="this"></param>
        /// <returns></returns>
        public static bool IsRegionRestricted(
            SerialNumber @this)
        {
            try
            {
                if (@this.ToString().Split('-')[8].StartsWith("R"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// this method checks the seriennumber for a network version
        /// </summary>
        /// <param name="this"></param>
        /// <returns></returns>
        public static bool IsNetwork(
            SerialNumber @this)
        {
            try
            {
                if (@this.ToString().Split('-')[8].StartsWith("N"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// this function checks the seriennumber for a region
        /// </summary>
        /// <param name="this"></param>
        /// <returns></returns>
        public static string Region(
            SerialNumber @this)
        {
            try
            {
                var parts = @this.ToString().Split('-');
                if (parts[8].StartsWith("R"))
                {
                    return parts[2];
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
