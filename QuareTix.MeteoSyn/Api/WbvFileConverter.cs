/*
 * Reads a WBV file's header and turns it into one location entry for the converter's result list,
 * without monthly values. ConvertFile checks the file with Guard, reads the header with
 * WbvHeaderReader and maps it with WbvLocationMapper, reporting failure through ConvertMessage.
 * Private helpers can re-decode a header's strings as UTF-8, and converting a string is not
 * supported.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// Convert a WBV file into location info, monthly values,
    /// Location
    /// </summary>
    public class WbvFileConverter : ClimaConverter, IClimaConverter
    {
        private WbvHeader EncodeWbvHeaderUTF8(WbvHeader header)
        {
            foreach (PropertyInfo p in typeof(WbvHeader).GetProperties())
            {
                // Only string properties other than Inhalt and Kennung are re-decoded, and the
                // same header instance is changed in place and returned.
                if (p.PropertyType == typeof(string) && p.Name != "Inhalt" && p.Name != "Kennung")
                {
                    var str = header.GetType().GetProperty(p.Name).GetValue(header, null);
                    str = EncodeStringUTF8((string)str);
                    header.GetType().GetProperty(p.Name).SetValue(header, str);
                }
            }
            return header;
        }

        private string EncodeStringUTF8(string input)
        {
            // Each char is narrowed to its low byte and the bytes are decoded as UTF-8, so "Ã¼"
            // gives bytes C3 BC, which decode to "ü"; chars above 255 lose their high byte.
            byte[] bytes = new byte[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                bytes[i] = (byte)input[i];
            }
            return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }

        #region IClimaConverter Members

        public override List<LocationWithMonthlyValues> ConvertString(string content)
        {
            throw new NotSupportedException();
        }

        public override bool ConvertFile(string file)
        {
            if (!Guard(file)) return false;
            try
            {
                LocationWithMonthlyValues loc = new LocationWithMonthlyValues();
                WbvHeader header = WbvHeaderReader.GetHeader(file);
                loc.location = WbvLocationMapper.WbvToLocation(header);
                ConvertedLocations = new List<LocationWithMonthlyValues> { loc };
                return true;
            }
            catch (Exception)
            {
                // Any exception while reading or mapping ends here, and ConvertedLocations keeps
                // what the last successful call stored.
                ConvertMessage = Messages.FormatFehler;
                return false;
            }
        }

        #endregion
    }
}
