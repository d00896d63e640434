/*
 * Reads an EnergyPlus weather file: station metadata from the comma-separated first line, then one
 * year of hourly rows starting at the first line whose first three fields form a date. The single
 * resulting location and its Hours are exposed through the inherited properties. ConvertFile must
 * run first, because ReadHeader and ReadContent work on the lines it stores.
 */
using System;
using System.Collections.Generic;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
{
    using System.Globalization;
    using System.IO;

    public class EpwConverter : ClimaConverter
    {
        private string[] content;
        public Location header;

        public override bool ConvertFile(string file)
        {
            if (!Guard(file))
            {
                return false;
            }

            // Errors while reading the header are not caught here and reach the caller.
            content = File.ReadAllLines(file);
            header = ReadHeader();
            return ReadContent();
        }

        private bool ReadContent()
        {
            // The start year begins above and the end year below any real year, so the first row
            // replaces both.
            int GStart = 2222, GEnd = 1900;
            try
            {
                var start = DetectStartRow();
                // A start of 0 means no data row was found.
                if (start == 0)
                {
                    return false;
                }
                header.Gm = 0;
                header.Tm = 0;
                Hours = new List<ClimateDataRow>();

                for (int i = 0; i < WbvConstants.HoursInYear; i++)
                {
                    // Fields used: 0 year, 6 temperature into T, 8 into H, 13 into G and 21 into
                    // F. Too few lines or fields throw, and the catch turns that into false.
                    var splitted = content[i + start].Split(new[] { ',' });
                    var hour = int.Parse(splitted[1]);
                    var dataRow = new ClimateDataRow()
                    {
                        G = GetParsedValue(splitted, 13),
                        T = GetParsedValue(splitted, 6),
                        H = GetParsedValue(splitted, 8),
                        F = GetParsedValue(splitted, 21)
                    };
                    Hours.Add(dataRow);
                    var gnow = int.Parse(splitted[0]);
                    if (GStart > gnow) GStart = gnow;
                    if (GEnd < gnow) GEnd = gnow;
                    // Gm stays the sum over the year, while Tm is divided below into the hourly
                    // mean.
                    header.Gm += dataRow.G;
                    header.Tm += dataRow.T;
                }
                header.Tm = header.Tm / WbvConstants.HoursInYear;
                header.GStart = GStart;
                header.GEnd = GEnd;
                // The single location carries only header data; its monthly G values are not
                // filled from the hourly rows.
                ConvertedLocations = new List<LocationWithMonthlyValues>();
                var lwv = new LocationWithMonthlyValues();
                lwv.location = header;
                ConvertedLocations.Add(lwv);
                return Hours.Count == WbvConstants.HoursInYear;
            }
            catch (Exception)
            {
                return false; 
            }
        }

        private static double GetParsedValue(string[] splitted, int g)
        {
            return double.Parse(splitted[g], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Finds the first line with more than ten fields whose first three fields, joined by
        /// commas, parse as a DateTime. It returns 0 when there is none.
        /// </summary>
        private int DetectStartRow()
        {
            var retval = 0;
            for (int i = 0; i < content.Length; i++)
			{
			    var splitted = content[i]
                    .Split(new[] { ','});
			    if (splitted.Length <= 10)
			    {
			        continue;
			    }
			    
			    DateTime dt;
			    if (
			        DateTime.TryParse(
			            string.Format("{0},{1},{2}",
			                splitted[0],
			                splitted[1],
			                splitted[2]),
			            out dt))
			    {
			        retval = i;
			        break;
			    }
			}
            return retval;
        }

        /// <summary>
        /// From the first line, field 1 is the name, 3 the country, 4 the source, and 6 to 9 are
        /// latitude, longitude, time zone and altitude, all parsed with invariant culture.
        /// </summary>
        private Location ReadHeader()
        {
            var result = new Location();
            var line1 = content[0].Split(new[] { ',' });
            result.Name = line1[1];
            result.Country = line1[3];
            result.DSource = line1[4];
            result.Lat = Convert.ToDouble(line1[6], CultureInfo.InvariantCulture);
            result.Lon = Convert.ToDouble(line1[7], CultureInfo.InvariantCulture);
            result.TZone = Convert.ToDouble(line1[8], CultureInfo.InvariantCulture);
            result.Alt = Convert.ToDouble(line1[9], CultureInfo.InvariantCulture);
            return result;

        }

        public override List<LocationWithMonthlyValues> ConvertString(string content)
        {
            throw new NotSupportedException();
        }
    }
}
