/*
 * Writes a year of hourly weather data and a location as a WBV file and returns its path.
 * CreateWbvFile builds the header from the location, stores the values from CalcMeanTandG in it,
 * copies the hourly G, T, F and H series into the held WbvContent, then has WBVFileWriter write
 * into a country folder under c:\temp\_userfiles. The WbvContent is kept between calls, so each
 * call overwrites its first HoursInYear steps.
 */
using System.IO;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// This class creates a (basic) WBV file
    /// that can be used to calculate monthly values.
    /// </summary>
    public class WbvFileCreator
    {
        private readonly WbvContent _wbvContent = new WbvContent();
        private string _path = "";

        /// <summary>
        /// Constructs a new object of class WbvFileCreator
        /// </summary>
        /// <param name="path">full path to WBV file</param>
        public WbvFileCreator(string path)
        {
            System.Diagnostics.Trace.Assert(!string.IsNullOrEmpty(path));
            _path = path;
        }

        private void MoveDataToWbvContent(MeteonormPersistentData data)
        {
            // The data arrays need at least HoursInYear entries, or indexing throws.
            for (int i = 0; i < WbvConstants.HoursInYear; i++)
            {
                _wbvContent.TimeSteps[i].G = data.G[i];
                _wbvContent.TimeSteps[i].T = data.T[i];
                _wbvContent.TimeSteps[i].F = data.F[i];
                _wbvContent.TimeSteps[i].H = data.H[i];
            }
        }


        public string CreateWbvFile(MeteonormPersistentData data, Location location)
        {
            double tav = 0.0;
            double gav = 0.0;
            // prepare
            CalcMeanTandG(data, ref tav, ref gav);
            var header = WbvLocationMapper.LocationToWbvHeader(location);
            header.Gm = gav;
            header.Tm = tav;
            MoveDataToWbvContent(data);


            // The target folder and its country subfolder are created when missing, and the file
            // name is the header name, legalized for the file system, plus .wbv.
            string path = System.IO.Path.Combine(@"c:\temp", "_userfiles");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            path = System.IO.Path.Combine(path, location.Country);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            string file = FileHelper.GetLegalizedFileName(header.Name) ;
            string pathAndFile = System.IO.Path.Combine(path, file + ".wbv");

            IWBVFileWriter writer = new WBVFileWriter();
            writer.Write(pathAndFile, header, _wbvContent);

            return pathAndFile;
        }

        private void CalcMeanTandG(MeteonormPersistentData data, ref double t, ref double g)
        {
            // The ref arguments are added to, so callers pass zero; for t, T = 10 every hour sums
            // to 10 × HoursInYear and divides back to 10.
            for (int i = 0; i < WbvConstants.HoursInYear; i++)
            {
                t += data.T[i];
                g += data.G[i];
            }
            t /= WbvConstants.HoursInYear;
        }
    }
}
