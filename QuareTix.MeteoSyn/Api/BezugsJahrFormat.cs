/*
 * Reads a flat list of cell texts laid out in fixed-size blocks, one block per station, and turns
 * each block into a LocationWithMonthlyValues. The first "Jan" cell anchors the layout: every
 * field is read at a fixed offset from it, and each further block starts 39 cells later. Both the
 * list constructor and ConvertList find the anchor, count the "Jan" cells to get the number of
 * blocks, and run ConvertContent. ConvertContent appends to the shared DataSets list. A block that
 * fails to parse is dropped and the others are kept.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace QuareTix.MeteoSyn.Api
{
    using System.Globalization;

    public class BezugsJahrFormat : IClimaConverter
    {

        #region Constants
        /// <summary>
        /// Offsets count cells from the anchor of the first block, and block i adds i * Next. With
        /// the anchor at cell 5, block 1's name cell is 5 + 16 + 39 = 60.
        /// </summary>
        private const int Bezugsjahr = -2;
        private const int Coordinates = 30;
        /// <summary>
        /// Matches one to three digits, a comma and up to five digits, such as "51,23" in "51,23
        /// N".
        /// </summary>
        private const string Doublepattern = "(\\d){1,3},(\\d){0,5}";
        private const int GStart = 17;
        private const string Marker = "Jan";
        private const int Name = 16;
        private const int Next = 39;
        #endregion

        public List<LocationWithMonthlyValues> DataSets;
        private List<string> _content;
        private int _count;
        private int _start;

        public BezugsJahrFormat()
        {
            
        }

        public BezugsJahrFormat(List<string> content)
        {
            _content = content;
            _start = _content.IndexOf(Marker);
            // An anchor at index 0 is treated like a missing one, and then DataSets stays null.
            if (_start > 0)
            {
                // There is one "Jan" cell per block, so this count is the number of blocks to
                // read.
                _count = content
                    .FindAll(FindBase)
                    .Count;
                DataSets = new List<LocationWithMonthlyValues>();
                ConvertContent();
            }
        }

        public string ConvertMessage { get; private set; }
        public List<LocationWithMonthlyValues> ConvertedLocations { get; private set; }

        public List<ClimateDataRow> Hours { get; private set; }

        public static bool FindBase(string cell)
        {
            return cell == Marker;
        }

        public bool ConvertFile(string file)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns false with a format message only when the anchor is missing or is the first
        /// cell. Otherwise it returns true even if every block was dropped, and, unlike the
        /// constructor, it also exposes the result as ConvertedLocations.
        /// </summary>
        public bool ConvertList(List<string> content)
        {
            _content = content;
            _start = _content.IndexOf(Marker);
            if (_start <= 0)
            {
                ConvertMessage = Messages.FormatFehler;
                return false;
            }
            _count = content
                .FindAll(FindBase)
                .Count;
            DataSets = new List<LocationWithMonthlyValues>();
            ConvertContent();
            ConvertedLocations = DataSets;
            return true;
        }

        public List<LocationWithMonthlyValues> ConvertString(string content)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Extracts the first decimal-comma number and parses it with German culture, so "51,23 N"
        /// gives 51.23. If there is no match, the empty text fails to parse and the caller drops
        /// the block.
        /// </summary>
        public double GetCoordinate(string input)
        {
            var rx = new Regex(Doublepattern);
            return Convert.ToDouble(rx.Match(input).Value, CultureInfo.GetCultureInfo("de-DE"));
        }

        /// <summary>
        /// Builds one dataset per block at offset i * Next. It is added only after every field
        /// parsed, because any exception skips to the next block.
        /// </summary>
        private void ConvertContent()
        {
            for (int i = 0; i < _count; i++)
            {
                var dataSet = new LocationWithMonthlyValues();

                try
                {
                    var strings = _content[_start + BezugsJahrFormat.Name + i * Next].Trim().Split(new[] { ':' });
                    dataSet.location.Name = strings[0].Trim();
                    // The text after the colon loses its first four characters, and the rest is
                    // the postal code.
                    dataSet.location.PCode = strings[1].Remove(0, 4).Trim();

                    // The reference-period cell sits two cells before each block's anchor.
                    var period = _content[_start + -2 + i * Next];

                    // The period text is split at 'm', or at spaces if it has no 'm'. A second
                    // part such as "1981-2010" gives both years. A single part uses its last four
                    // characters as start and end year.
                    var splitted = period.Trim().Split(new[] { 'm' });
                    if (splitted.Length < 2)
                    {
                        splitted = _content[_start + -2 + i * Next].Trim().Split(new[] { ' ' });
                    }

                    var range = new string[2];
                    if (splitted.Length > 1)
                    {
                        range = splitted[1].Trim().Split(new[] { '-' });
                    }
                    else
                    {
                        var startYear = splitted[0].Trim().Substring(splitted[0].Length - 4, 4);
                        range[0] = startYear;
                        range[1] = startYear;
                    }
                    dataSet.location.GStart = Convert.ToInt16(range[0]);
                    // A range without a '-' gives one item, so the end year repeats the start
                    // year.
                    dataSet.location.GEnd = range.Length == 2 ? Convert.ToInt16(range[1]) : dataSet.location.GStart;

                    for (int j = 0; j < 12; j++)
                    {
                        // The twelve monthly G values follow in cells 17 to 28 of the block,
                        // parsed with invariant culture.
                        dataSet.G[j] = Convert.ToDouble(_content[_start + BezugsJahrFormat.GStart + j + i * Next], CultureInfo.InvariantCulture);
                    }


                    // The coordinate cell holds latitude and longitude separated by '/', latitude
                    // first.
                    var coordinates = _content[_start + BezugsJahrFormat.Coordinates + i * Next].Trim().Split(new[] { '/' });
                    dataSet.location.Lat = GetCoordinate(coordinates[0]);
                    dataSet.location.Lon = GetCoordinate(coordinates[1]);
                    dataSet.location.DSource = "DWD";
                    dataSet.location.TZone = 1;
                    dataSet.location.Country = "DEU";
                    DataSets.Add(dataSet);
                }
                catch (Exception)
                {

                    //irgendwas nicht in Ordnung mit diesen spezifischen Daten, ignorieren
                }
            }
        }

    }

}
