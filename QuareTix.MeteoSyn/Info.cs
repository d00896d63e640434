/*
 * Returns the running assembly's four-part version number as a string.
 */
using System.Reflection;

namespace QuareTix.MeteoSyn
{
    public class Info
    {
        public static string GetVersionString() {return Assembly.GetExecutingAssembly().GetName().Version.ToString();}

    }
}
