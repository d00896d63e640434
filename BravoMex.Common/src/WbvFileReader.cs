/*
 * Loads a whole file into a per-thread byte array and reads its header through WbvHeaderReader. It
 * then picks a layout from the header's Inhalt text and decodes 8760 hourly entries starting at
 * byte HeaderSize. The layouts differ only in how many values each entry holds: two for "T;G",
 * three for "T;G;WGS", and four otherwise, with missing fields set to -999. GetFileContent must
 * call ReadBinContent before any ReadValues method, because they all read the shared _bytestream.
 */
using System.Diagnostics;
using System.IO;

namespace BravoMex.Common
{
    public class WbvFileReader
    {
        public WbvHeader WbvHeader;

        private const string Tg  = "T;G";
        private const string Tgw = "T;G;WGS";
        private const string TgwF  = "T;G;WGS;F";
        private const string TgwRh  = "T;G;FF;RH";

        /// <summary>
        /// ThreadStatic gives each thread its own buffer, so GetFileContent calls on different
        /// threads do not overwrite each other's bytes.
        /// </summary>
        [System.ThreadStatic]
        static byte[] _bytestream;

        public static WbvFile GetFileContent(string file)
        {
            try
            {
                // The header comes from WbvHeaderReader; the hourly data below comes from a
                // second, full read of the same file.
                var wbvFile = new WbvFile {Header = WbvHeaderReader.GetHeader(file)};

                ReadBinContent(file);

                WbvContent wbvGeneratorData;

                // Matching is exact and case-sensitive. Any other Inhalt value, including
                // "T;G;WGS;F", "T;G;FF;RH", empty or null, takes the four-value default path.
                switch (wbvFile.Header.Inhalt)
                {
                    case Tgw:
                        wbvGeneratorData = ReadValuesTgw();
                        break;
                    case Tg:
                        wbvGeneratorData = ReadValuesTg();
                        break;
                    default:
                        wbvGeneratorData = ReadValuesTgwf();
                        break;
                }

                // Only the TimeSteps array is carried over; the WbvContent object built by the
                // reader is discarded.
                wbvFile.Content.TimeSteps = wbvGeneratorData.TimeSteps;

                return wbvFile;
            }
            catch (System.Exception e)
            {
                // Logs the message and any inner exception, then throw; rethrows with the original
                // stack trace, so callers still see the failure.
                Trace.TraceError(e.Message);

                if (e.InnerException != null)
                {
                    Trace.TraceError(e.InnerException.ToString());
                }

                throw;
            }
        }

        /// <summary>
        /// Four reads per entry, in the order T, G, F, H, so 8760 entries consume 35040 values
        /// after the header.
        /// </summary>
        private static WbvContent ReadValuesTgwf()
        {
            var wbvFileContent = new WbvContent();

            var br = new BinReader(_bytestream);

            // Content starts right after the fixed 2517-byte header, whatever the header itself
            // contains.
            br.SetPosition(WbvConstants.HeaderSize);

            for (int i = 0; i < WbvConstants.HoursInYear; i++)
            {
                var timeStep = new TimeStep
                {
                    T = br.ReadSingle(),
                    G = br.ReadSingle(),
                    F = br.ReadSingle(),
                    H = br.ReadSingle()
                };

                // Replaces the empty TimeStep that the WbvContent constructor placed in this slot.
                wbvFileContent.TimeSteps[i] = timeStep;
            }

            return wbvFileContent;
        }

        /// <summary>
        /// Two reads per entry, T then G; F and H are set to -999 because this layout has no such
        /// values.
        /// </summary>
        private static WbvContent ReadValuesTg()
        {
            var wbvFileContent = new WbvContent();

            var br = new BinReader(_bytestream);

            br.SetPosition(WbvConstants.HeaderSize);

            for (int i = 0; i < WbvConstants.HoursInYear; i++)
            {
                var timeStep = new TimeStep
                {
                    T = br.ReadSingle(),
                    G = br.ReadSingle(),
                    F = -999,
                    H = -999
                };

                wbvFileContent.TimeSteps[i] = timeStep;
            }

            return wbvFileContent;
        }

        /// <summary>
        /// Three reads per entry, T, G, then F; H is set to -999.
        /// </summary>
        private static WbvContent ReadValuesTgw()
        {
            var wbvFileContent = new WbvContent();

            var br = new BinReader(_bytestream);

            br.SetPosition(WbvConstants.HeaderSize);

            for (int i = 0; i < WbvConstants.HoursInYear; i++)
            {
                var timeStep = new TimeStep
                {
                    T = br.ReadSingle(),
                    G = br.ReadSingle(),
                    F = br.ReadSingle(),
                    H = -999
                };

                wbvFileContent.TimeSteps[i] = timeStep;
            }

            return wbvFileContent;
        }

        private static void ReadBinContent(string file)
        {
            // FileShare.Read lets other readers keep the file open meanwhile, and the using block
            // closes it once the whole length has been copied into this thread's buffer.
            using (BinaryReader reader = new BinaryReader(File.Open(file, FileMode.Open, FileAccess.Read, FileShare.Read))) {
                _bytestream = reader.ReadBytes((int)reader.BaseStream.Length);
            }
        }
    }
}
