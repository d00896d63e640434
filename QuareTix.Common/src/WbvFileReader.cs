/*
 * Loads a whole file into a per-thread byte buffer, takes the header from WbvHeaderReader, then
 * picks a record layout from the header's Inhalt text and decodes 8760 hourly records starting at
 * HeaderSize. ReadBinContent has to run before any ReadValues method, because they all read the
 * shared buffer. Readings that a layout lacks are set to -999.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace QuareTix.Common
{
    public class WbvFileReader
    {
        #region Konstanten

        private const string Tg = "T;G";
        private const string Tgw = "T;G;WGS";
        private const string TgwF = "T;G;WGS;F";
        private const string TgwRh = "T;G;FF;RH";

        #endregion

        #region Variablen

        /// <summary>
        /// ThreadStatic keeps each thread's buffer separate; it holds the last file read on that
        /// thread.
        /// </summary>
        [ThreadStatic] private static byte[] _bytestream;
        public WbvHeader WbvHeader;

        #endregion

        public static WbvFile GetFileContent(string file)
        {
            WbvFile wbvFile;
            WbvContent fileContent;

            try
            {
                wbvFile = new WbvFile();
                // The header is read through its own file open before the full file is loaded.
                wbvFile.Header = WbvHeaderReader.GetHeader(file);

                ReadBinContent(file);

                switch (wbvFile.Header.Inhalt)
                {
                    case Tg:
                        fileContent = ReadValuesTg();
                        break;
                    case Tgw:
                        fileContent = ReadValuesTgw();
                        break;
                    // Any other Inhalt text, including "T;G;WGS;F", uses the four-float layout.
                    default:
                        fileContent = ReadValuesTgwf();
                        break;
                }

                // Only the array reference moves, replacing the slots the new WbvFile pre-created.
                wbvFile.Content.TimeSteps = fileContent.TimeSteps;

                return wbvFile;
            }
            catch (Exception ex)
            {
                // Failures are traced along with their inner exception and rethrown unchanged.
                Trace.TraceError(ex.Message);
                if (ex.InnerException != null)
                {
                    Trace.TraceError(ex.InnerException.ToString());
                }
                throw;
            }
        }

        /// <summary>
        /// Sixteen bytes per hour: hour n starts at 2517 + 16n, so hour 1 starts at 2533; this is
        /// the layout WriteFull produces.
        /// </summary>
        private static WbvContent ReadValuesTgwf()
        {
            WbvContent content = new WbvContent();
            var br = new BinReader(_bytestream);
            br.SetPosition(WbvConstants.HeaderSize);

            for (var step = 0; step < WbvConstants.HoursInYear; step++)
            {
                TimeStep timeStep = new TimeStep {T = br.ReadSingle(), G = br.ReadSingle(), F = br.ReadSingle(), H = br.ReadSingle()};

                content.TimeSteps[step] = timeStep;
            }

            return content;
        }

        /// <summary>
        /// Eight bytes per hour, T then G.
        /// </summary>
        private static WbvContent ReadValuesTg()
        {
            WbvContent content = new WbvContent();
            var br = new BinReader(_bytestream);
            br.SetPosition(WbvConstants.HeaderSize);

            for (var step = 0; step < WbvConstants.HoursInYear; step++)
            {
                TimeStep timeStep = new TimeStep {T = br.ReadSingle(), G = br.ReadSingle(), F = -999, H = -999};

                content.TimeSteps[step] = timeStep;
            }

            return content;
        }

        /// <summary>
        /// Twelve bytes per hour, which is the layout WBVFileWriter.Write produces.
        /// </summary>
        private static WbvContent ReadValuesTgw()
        {
            WbvContent content = new WbvContent();
            var br = new BinReader(_bytestream);
            br.SetPosition(WbvConstants.HeaderSize);

            for (var step = 0; step < WbvConstants.HoursInYear; step++)
            {
                TimeStep timeStep = new TimeStep {T = br.ReadSingle(), G = br.ReadSingle(), F = br.ReadSingle(), H = -999};

                content.TimeSteps[step] = timeStep;
            }

            return content;
        }

        private static void ReadBinContent(string file)
        {
            using (var br = new BinaryReader(File.Open(file, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                _bytestream = br.ReadBytes((int) br.BaseStream.Length);
            }
        }
    }
}
