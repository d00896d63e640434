/*
 * Base for file converters. It starts with empty ConvertedLocations, Hours and ConvertMessage, so
 * callers can read them before or after a failed conversion. Guard performs the checks that
 * subclasses run before reading a file.
 */
namespace QuareTix.MeteoSyn.Api
{
    using System.Collections.Generic;
    using System.IO;

    public abstract class ClimaConverter : IClimaConverter
    {
        
        public ClimaConverter()
        {
            ConvertedLocations = new List<LocationWithMonthlyValues>();
            ConvertMessage = string.Empty;
            Hours = new List<ClimateDataRow>();
        }

        public string ConvertMessage { get; set; }

        public List<LocationWithMonthlyValues> ConvertedLocations { get; set; }

        public List<ClimateDataRow> Hours { get; set; }

        public abstract bool ConvertFile(string file);

        public abstract List<LocationWithMonthlyValues> ConvertString(string content);

        /// <summary>
        /// Checks in order for a null path, a missing file, and a file that cannot be opened for
        /// reading, for example because another process holds it. On the first failure it sets the
        /// matching message and returns false.
        /// </summary>
        public bool Guard(string file)
        {
            if (file == null)
            {
                ConvertMessage = Messages.KeinFileAngegeben;
                return false;
            }

            if (!File.Exists(file))
            {
                ConvertMessage = string.Format(Messages.FileNichtGefunden, file);
                return false;
            }
            
            //File could be blocked by another process
            try
            {
                // The stream is only opened and closed; an exception here is the sign that the
                // file is locked.
                using (var fileStream = File.Open(file, FileMode.Open, FileAccess.Read))
                {
                    fileStream.Close();
                }
            }
            catch (System.Exception)
            {
                var fileName = Path.GetFileName(file);
                ConvertMessage = string.Format(Messages.FileIstGesperrt, fileName);
                return false;
            }
            return true;
        }
        
    }
}
