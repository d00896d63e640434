/*
 * Writes a ClimateData's header and content to its FileName through WBVFileWriter and returns the
 * same object whether or not the write succeeded.
 */
using log4net;
using MN9.BravoMex;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
{
    public class FileWriter : IOperation<ClimateData>
    {

        private readonly WBVFileWriter writer;
        private ILog log;
        public FileWriter()
        {
            log = LogManager.GetLogger(typeof(MeteoSynApi));
            this.writer = new WBVFileWriter();
        }
        public ClimateData Execute(ClimateData climateData)
        {
            try
            {
                writer.Write(climateData.FileName, climateData.WbvHeader, climateData.WbvContent);
                Error = false;
            }
            catch (System.Exception exc)
            {
                log.Error(exc);
                Error = true;
            }
            return climateData;
        }

        /// <summary>
        /// Reflects only the latest Execute: true when that write threw, the exception having been
        /// logged.
        /// </summary>
        public bool Error { get; private set; }
    }
}
