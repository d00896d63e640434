namespace QuareTix.MeteoSyn
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using QuareTix.MeteoSyn.Api;

    /// <summary>
    /// Dat file format helper.
    /// </summary>
    public class DatFileFormat
    {
        /// <summary>
        /// The hours.
        /// </summary>
        private MeteonormHours hours;

        /// <summary>
        /// Changes the first line of datfile.
        /// </summary>
        /// <returns>The first line of datfile.</returns>
        /// <param name="datfile">Datfile.</param>
        public static DatFile ChangeFirstLineAndGetFilename(DatFile datfile)
        {
            var start = datfile.Content[0];

            // The country suffix is optional, so a name without one still matches; group 2 is then
            // empty and Path.Combine leaves the path unchanged.
            var r = new Regex(@"("".*?)(?: ([A-Z][A-Z]))?""");
            if (r.IsMatch(start))
            {
                string[] paths = r.Split(start);
                datfile.Content[0] = string.Format("{0}\"", paths[1]);
                // Group 2 is the two-letter code without its space, such as "CH".
                datfile.SetPath(Path.Combine(datfile.FilePath, paths[2]));
                datfile.SetFileName(paths[1].Replace("\"", string.Empty) + ".dat");
            }
            else
            {
                // This branch is reached only when the line has no closing quote at all.
                datfile.SetFileName(start.Replace("\"", string.Empty) + ".dat");
            }

            return datfile;
        }

        /// <summary>
        /// Gers the dat file format.
        /// </summary>
        /// <returns>The content.</returns>
        /// <param name="dat">Dat.</param>
        public static DatFile GetContent(DatFile dat)
        {
            dat.Content.Clear();

            // The file is read as ISO-8859-1, matching SaveDat and DatFile.GetContent.
            using (var sr = new StreamReader(Path.Combine(dat.FilePath, dat.FileName), Encoding.GetEncoding("iso-8859-1")))
            {
                while (!sr.EndOfStream)
                {
                    dat.Content.Add(sr.ReadLine());
                }
            }

            return dat;
        }

        /// <summary>
        /// Gers the dat file format.
        /// </summary>
        /// <returns>The dat file format.</returns>
        /// <param name="file">File.</param>
        public static List<string> GetContent(string file)
        {
            var datFile = new List<string>();

            using (var sr = new StreamReader(file, Encoding.GetEncoding("iso-8859-1")))
            {
                while (!sr.EndOfStream)
                {
                    datFile.Add(sr.ReadLine());
                }
            }

            return datFile;
        }

        /// <summary>
        /// Gets the dat file format.
        /// </summary>
        /// <returns>The dat file format.</returns>
        /// <param name="location">Location.</param>
        /// <param name="hours">Hours.</param>
        public static List<string> GetDatFileFormat(Location location, SelraTorHours hours)
        {
            var cf = CultureInfo.InvariantCulture;

            List<string> datFile = CreateHeader(location);

            // Exactly 8760 hours (365 × 24) are written; the hour arrays must hold at least that
            // many values or indexing throws.
            for (int i = 0; i < 8760; ++i)
            {
                // InvariantCulture forces a decimal point, so 12.34 becomes "12.3" whatever the
                // user's locale; irradiance is rounded to whole numbers.
                datFile.Add(
                    string.Format(cf, "{0:0.0}\t", hours.Ta[i]) +
                    string.Format(cf, "{0:0}\t", hours.Gh[i]) +
                    string.Format(cf, "{0:0.0}\t", hours.FF[i]) +
                    string.Format(cf, "{0:0.0}\t", hours.RH[i]));
            }

            return datFile;
        }

        /// <summary>
        /// Prepares the dat file.
        /// </summary>
        /// <returns>The dat file.</returns>
        /// <param name="file">File.</param>
        public static string PrepareDatFile(string file)
        {
            return "nix";
        }

        /// <summary>
        /// Saves the dat.
        /// </summary>
        /// <returns>The dat.</returns>
        /// <param name="dat">Dat.</param>
        public static DatFile SaveDat(DatFile dat)
        {
            StreamWriter stream = null;

            try
            {
                var dir = new DirectoryInfo(dat.FilePath);
                if (!dir.Exists)
                {
                    dir.Create();
                }

                // ISO-8859-1 cannot represent characters outside Latin-1, so those are written as
                // '?'.
                stream = new StreamWriter(Path.Combine(dat.FilePath, dat.FileName), false, Encoding.GetEncoding("iso-8859-1"));
                foreach (var line in dat.Content)
                {
                    stream.WriteLine(line);
                }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return dat;
        }

        /// <summary>
        /// Saves the dat.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <param name="datFile">Dat file.</param>
        public static void SaveDat(string filePath, List<string> datFile)
        {
            StreamWriter stream = null;

            try
            {
                // No directory is created here; the target folder must already exist.
                stream = new StreamWriter(filePath, false, Encoding.GetEncoding("iso-8859-1"));
                foreach (var line in datFile)
                {
                    stream.WriteLine(line);
                }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Gets the dat file format.
        /// </summary>
        /// <returns>The dat file format.</returns>
        /// <param name="location">Location.</param>
        /// <param name="_hours">Meteo.</param>
        public List<string> GetDatFileFormat(Location location, MeteonormHours _hours)
        {
            // GetLine reads the values through this field, so it must be set before the loop.
            this.hours = _hours;
            List<string> datFile = new List<string>();

            datFile.Add("\"" + location.Name + "\"");
            datFile.Add(
                GeoHelper.GetDecimalToGradString(location.Lat) +
                "," +
                GeoHelper.GetDecimalToGradString(-1 * location.Lon) +
                "," +
                string.Format(CultureInfo.InvariantCulture, "{0:0}", location.Alt) +
                "," +
                string.Format(CultureInfo.InvariantCulture, "{0:0}", -1 * location.TZone) +
                ",-30");
            datFile.Add(string.Empty);
            datFile.Add("Ta\tGh\tFF\tRH");

            for (int i = 0; i < 8760; ++i)
            {
                string line = this.GetLine(i);
                datFile.Add(line);
            }

            return datFile;
        }

        /// <summary>
        /// Creates the header.
        /// </summary>
        /// <returns>The header.</returns>
        /// <param name="location">Location.</param>
        private static List<string> CreateHeader(Location location)
        {
            var datFile = new List<string>();
            datFile.Add("\"" + location.Name + "\"");
            datFile.Add(
                GeoHelper.GetDecimalToGradString(location.Lat) +
                "," +
                GeoHelper.GetDecimalToGradString(-1 * location.Lon) +
                "," +
                string.Format(CultureInfo.InvariantCulture, "{0:0}", location.Alt) +
                "," +
                string.Format(CultureInfo.InvariantCulture, "{0:0}", -1 * location.TZone) +
                ",-30");
            datFile.Add(string.Empty);
            datFile.Add("Ta\tGh\tFF\tRH");
            return datFile;
        }

        /// <summary>
        /// Gets the line.
        /// </summary>
        /// <returns>The line.</returns>
        /// <param name="i">The index.</param>
        private string GetLine(int i)
        {
            // Every value, the last one included, is followed by a tab, so each line ends with a
            // trailing tab.
            string line =
                string.Format(CultureInfo.InvariantCulture, "{0:0.0}\t", hours.T(i)) +
                string.Format(CultureInfo.InvariantCulture, "{0:0}\t", hours.G(i)) +
                string.Format(CultureInfo.InvariantCulture, "{0:0.0}\t", hours.F(i)) +
                string.Format(CultureInfo.InvariantCulture, "{0:0.0}\t", hours.H(i));
            return line;
        }
    }
}
