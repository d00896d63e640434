/*
 * Holds the version parts for the Meteonorm data source and builds display strings from them. All
 * parts are private and the class itself is internal, so the Get methods, which build on each
 * other, are the only way to read them.
 */
using System;
using System.Linq;

namespace QuareTix.MeteoSyn.Api.Models.Meteonorm9
{
    class MN9Version
    {
        private String Name { get; set; } = "Meteonorm";
        private String MajorVersion { get; set; }
        private String MinorVersion { get; set; }
        private String Commit { get; set; }
        private String BuildDate { get; set; }

        public MN9Version(String MajorVersion, String MinorVersion, String commit, String builtTime)
        {
            this.MajorVersion = MajorVersion;
            this.MinorVersion = MinorVersion;
            Commit = commit;
            BuildDate = builtTime;
        }

        /// <summary>
        /// Builds on GetVersionString. With major "9", minor "1", commit "abc" and build "X" it
        /// gives "Meteonorm 9.1, commit abc from X"; any null part is concatenated as empty text.
        /// </summary>
        public String GetFullVersionString()
        {
            var versionString = GetVersionString();
            return versionString + ", commit " + Commit + " from " + BuildDate;
        }


        public String GetMajorVersionString()
        {
            return Name + " " + MajorVersion;
        }

        public String GetVersionString()
        {
            return Name + " " + GetVersionNumberString();
        }

        public String GetVersionNumberString()
        {
            return MajorVersion + "." + MinorVersion;
        }

        public String GetInterpolatedVersionString()
        {
            return Name + " " + GetVersionNumberString() + " (i)";
        }
    }
}
