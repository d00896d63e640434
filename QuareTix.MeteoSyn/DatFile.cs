namespace QuareTix.MeteoSyn
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using QuareTix.MeteoSyn.Api;
    using BravoMex.Common;

    /// <summary>
    /// Meteonorm dat file.
    /// </summary>
    /// <restriction>8760 hourly values starting from the 1st January 0am, ending with the 31st December 23pm.</restriction>
    public class DatFile
    {
        /// <summary>
        /// Gets the content.
        /// </summary>
        /// <value>The content.</value>
        public IList<string> Content = new List<string>();

        /// <summary>
        /// Gets the file.
        /// </summary>
        /// <value>The file.</value>
        public string File 
        {
            get { return Path.Combine(FilePath, FileName); }
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the file path.
        /// </summary>
        /// <value>The file path.</value>
        public string FilePath { get; set; }

        /// <summary>
        /// Gets the dat file.
        /// </summary>
        /// <returns>The dat file.</returns>
        /// <param name="datFile">Dat file.</param>
        public DatFile GetContent(string datFile)
        {
            // FileInfo splits the full path into directory and name so that the parameterless
            // overload can rebuild the path.
            FileInfo fi = new FileInfo(datFile);

            this.FilePath = fi.DirectoryName;
            this.FileName = fi.Name;

            return this.GetContent();
        }

        /// <summary>
        /// Gets the dat file.
        /// </summary>
        /// <returns>The dat file.</returns>
        public DatFile GetContent()
        {
            // Clearing first means reading twice replaces the lines instead of appending to them.
            Content.Clear();

            // The file is read as ISO-8859-1, the same encoding SaveDat writes, so accented
            // location names round-trip.
            using (var sr = new StreamReader(Path.Combine(this.FilePath, this.FileName), Encoding.GetEncoding("iso-8859-1")))
            {
                while (!sr.EndOfStream)
                {
                    Content.Add(sr.ReadLine());
                }
            }

            return this;
        }

        /// <summary>
        /// Gets the dat file format.
        /// </summary>
        /// <returns>The dat file format.</returns>
        /// <param name="location">Location.</param>
        public DatFile GetDatFileFormatFrom(Location location)
        {
            CreateHeader(location);

            for (int i = 0; i < WbvConstants.HoursInYear; i++)
            {
                this.Content.Add("todo 123");
            }

            return this;
        }

        /// <summary>
        /// Moves the country from name to filename.
        /// </summary>
        /// <returns>The country from name to filename.</returns>
        public DatFile MoveCountryFromNameToFilename()
        {
            string start = this.Content[0];

            // Matches a quoted name that ends in a space and two capital letters, e.g. "\"Bern
            // CH\"" gives groups "\"Bern" and "CH".
            var r = new Regex(@"("".*) ([A-Z][A-Z])""");
            if (r.IsMatch(start))
            {
                // Split with capture groups returns the groups between the empty outer parts: [1]
                // is the quoted name without its closing quote, [2] the code.
                string[] paths = r.Split(start);
                this.Content[0] = string.Format("{0}\"", paths[1]);
                // The two-letter code becomes a subfolder, and the first line keeps only the name
                // with its quote closed again.
                this.FilePath = Path.Combine(this.FilePath, paths[2]);
                this.FileName = paths[1].Replace("\"", string.Empty) + ".dat";
            }

            return this;
        }

        /// <summary>
        /// Saves the dat.
        /// </summary>
        /// <returns>The dat.</returns>
        public DatFile SaveDat()
        {
            StreamWriter stream = null;

            try
            {
                var dir = new DirectoryInfo(this.FilePath);
                if (!dir.Exists)
                {
                    dir.Create();
                }

                // Diacritics are removed from the file name only; the content lines are written
                // unchanged.
                this.FileName = FileHelper.RemoveDiacritics(this.FileName);
                // append false overwrites an existing file.
                stream = new StreamWriter(
                    Path.Combine(this.FilePath, this.FileName), 
                    append: false, 
                    encoding: Encoding.GetEncoding("iso-8859-1"));

                foreach (var line in this.Content)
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

            return this;
        }

        /// <summary>
        /// Sets the name of the file.
        /// </summary>
        /// <returns>The file name.</returns>
        /// <param name="filename">Filename.</param>
        public DatFile SetFileName(string filename)
        {
            this.FileName = filename;
            return this;
        }

        /// <summary>
        /// Sets the path.
        /// </summary>
        /// <returns>The path.</returns>
        /// <param name="path">Path.</param>
        public DatFile SetPath(string path)
        {
            this.FilePath = path;
            return this;
        }

        /// <summary>
        /// Creates the header.
        /// </summary>
        /// <param name="location">Location.</param>
        private void CreateHeader(Location location)
        {
            Content.Clear();

            Content.Add("\"" + location.Name + "\"");
            // Longitude and time zone are written with their signs flipped; the trailing -30 is a
            // fixed field.
            Content.Add(
                GeoHelper.GetDecimalToGradString(location.Lat) +
                "," +
                GeoHelper.GetDecimalToGradString(-1 * location.Lon) +
                "," +
                string.Format(CultureInfo.InvariantCulture, "{0:0}", location.Alt) +
                "," +
                string.Format(CultureInfo.InvariantCulture, "{0:0}", -1 * location.TZone) +
                ",-30");
            // The blank line and the tab-separated column header follow the two header lines; 8760
            // data lines are expected after them.
            Content.Add(string.Empty);
            Content.Add("Ta\tGh\tFF\tRH");
        }
    }
}
