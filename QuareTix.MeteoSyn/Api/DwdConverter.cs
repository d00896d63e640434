/*
 * Converts DWD climate data from XML into LocationWithMonthlyValues. The XML is read into a
 * DataSet, the second column of table "Data" is flattened into a list of cell texts, and cell
 * positions are found by searching for the "Januar", "Februar" and "Deutscher Wetterdienst" cells.
 * If no "Januar" cell exists, the list is handed to BezugsJahrFormat. The row indices are instance
 * fields overwritten on each call, so one instance should not convert two inputs at once.
 */
namespace QuareTix.MeteoSyn.Api
{
    using System;
    using System.Data;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using log4net;
    using System.Globalization;
    using QuareTix.MeteoSyn.Api.Models;


    public class DwdConverter : ClimaConverter, IClimaConverter
    {
        public static ILog log = LogManager.GetLogger(typeof(DwdConverter));
        public static ILog Log = LogManager.GetLogger(typeof(DwdConverter));
        #region Constants
        private const string DeutscherWetterdienst = "Deutscher Wetterdienst";
        private const string Februar = "Februar";
        private const string Januar = "Januar";
        #endregion

        #region Fields
        private int _datasetcount;
        private int _dwdRow;
        private int _februarRow;
        private int _januarRow;
        #endregion


        #region IConverter
        /// <summary>
        /// Returns true only if at least one location was produced. Malformed XML gives a format
        /// message, and any other conversion error is logged and yields an empty list.
        /// </summary>
        public override bool ConvertFile(string file)
        {
            
            if (!Guard(file))
            {
                return false;
            }

            var dataSet = new DataSet();
            try
            {
                dataSet.ReadXml(file);
            }
            catch (System.Xml.XmlException)
            {
                ConvertMessage = Messages.FormatFehler;
                return false;
            }

            try
            {
                ConvertedLocations = ConvertToListofLocations(dataSet);
            }
            catch (Exception ex)
            {
                Log.Error(ex);                
                ConvertedLocations = new List<LocationWithMonthlyValues>();
            }

            return ConvertedLocations.Count > 0;
        }
       
        /// <summary>
        /// Unlike ConvertFile, there is no Guard and no catch here, so XML and conversion errors
        /// reach the caller.
        /// </summary>
        public override List<LocationWithMonthlyValues> ConvertString(string content)
		{
			var stringReader = new System.IO.StringReader(content);
            var dataSet = new DataSet();
            dataSet.ReadXml(stringReader);
            return ConvertToListofLocations(dataSet);
        }

        private List<LocationWithMonthlyValues> ConvertToListofLocations(DataSet dataSet)
        {
            var dataTable = dataSet.Tables["Data"];
            var list = new List<string>();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                var row = dataTable.Rows[i];
                list.Add(row.ItemArray[1].ToString());
            }
            // Without a "Januar" cell the input is treated as the block layout read by
            // BezugsJahrFormat.
            _januarRow = list.IndexOf(Januar);
            if (_januarRow == -1)
            {
                var bezugsJahrformat = new BezugsJahrFormat();
                if (bezugsJahrformat.ConvertList(list))
                {
                    return bezugsJahrformat.DataSets;
                }
                ConvertMessage = Messages.FormatFehler;
                return new List<LocationWithMonthlyValues>();

            }
            _februarRow = list.IndexOf(Februar);
            _dwdRow = list.IndexOf(DeutscherWetterdienst);
            // One value cell per station sits between the "Januar" and "Februar" labels. With
            // Januar at 20 and Februar at 24, that gives 3 datasets.
            _datasetcount = _februarRow - _januarRow - 1;
            var locationsWithMonthlyValues = new List<LocationWithMonthlyValues>();
            for (int i = 0; i < _datasetcount; i++)
            {
                try
                {
                    var location = new Location();
                    location.DSource = "DWD";
                    location.Country = "DEU";
                    location.TZone = 1;
                    // Name, code and coordinates come from the cell four after the "Deutscher
                    // Wetterdienst" cell, as "Name: ... code (lat, lon)". The code is the third
                    // space-separated token after the colon.
                    var strings = list[_dwdRow + 4].Split(new[] { ':' });
                    location.Name = strings[0].Trim();
                    location.PCode = strings[1].Split(new[] { ' ' })[2];

                    // The code is left-padded with zeros to five characters, so "1234" becomes
                    // "01234".
                    while (location.PCode.Length < 5)
                    {
                        location.PCode = string.Format("0{0}",location.PCode);
                    }


                    var coordinates = strings[1].Split(new[] { '(' });
                    // Takes the first two decimal numbers inside the parentheses as latitude and
                    // longitude. A comma is turned into a dot for the invariant parse.
                    var rx = new Regex(@"(\d{1,3}[\.,]\d{0,6})");
                    var cd = rx.Matches(coordinates[1].Trim(new[] {')'}));
                    location.Lat = Convert.ToDouble(cd[0].ToString().Replace(',', '.'), CultureInfo.InvariantCulture);
                    location.Lon = Convert.ToDouble(cd[1].ToString().Replace(',', '.'), CultureInfo.InvariantCulture);
                    try
                    {
                        // A placeholder name "standort" or a code containing "breite" triggers a
                        // reverse lookup by coordinates. Errors from it are only logged, and the
                        // placeholders are kept.
                        if (location.Name.ToLower().Equals("standort") || location.PCode.ToLower().Contains("breite"))
                        {
                            //add correct adress
                            Models.NominatimModel address = new GeoWebServices().GetLocationFromLatLonWithNominatim(location.Lat, location.Lon);
                            if (address != null && address.address != null)
                            {
                                // The postcode is replaced only when the lookup has one. The name
                                // comes from the first non-null of city, town, village and display
                                // name.
                                location.PCode = address.address.postcode ?? location.PCode;
                                var name = address.address.city ?? address.address.town ?? address.address.village ?? address.display_name;
                                location.Name = name;
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        log.Error(ex.Message, ex);
                    }

                    var dataset = new LocationWithMonthlyValues();
                    // Station i's period cell is the (8 + i)th after "Deutscher Wetterdienst".
                    // Text longer than five characters is split at '-', so "1981-2010" gives 1981
                    // to 2010, and "2015" gives 2015 for both.
                    var s = list[_dwdRow + 8 + i].Trim();
                    if (s.Length > 5)
                    {
                        var startEnd = s.Split(new[] {'-'});
                        location.GStart = Convert.ToInt16(startEnd[0].Trim());
                        location.GEnd = Convert.ToInt16(startEnd[1].Trim());
                    }
                    else
                    {
                        location.GStart = Convert.ToInt16(s.Trim());
                        location.GEnd = Convert.ToInt16(s.Trim());
                    }

                    dataset.location = location;

                    for (int j = 0; j < 12; j++)
                    {
                        // Each month is a label followed by one cell per station, so it spans
                        // _datasetcount + 1 cells. With Januar at 20 and 3 stations, February of
                        // station 2 is at 20 + 1 + 4 + 2 = 27.
                        var position = _januarRow + 1 + j * (_datasetcount + 1) + i;
                        dataset.G[j] = Convert.ToDouble(
                            list[position].Replace("\"", string.Empty).Replace(',', '.').Trim(), 
                            CultureInfo.InvariantCulture
                        );
                    }
                    // The dataset is added only after all its monthly values are parsed, so a parse
                    // error leaves it out of the list.
                    locationsWithMonthlyValues.Add(dataset);


                }
                catch (Exception exception)
                {
                    // A station that fails to parse is logged and skipped; the others are still
                    // returned.
                    log.Error(exception.Message, exception);
                }
            }

            ConvertMessage = string.Empty;
            return locationsWithMonthlyValues;
        }
        #endregion
    }
}
