/*
 * Builds a complete WBV file in a preallocated buffer, with a header at offset 0 followed from
 * WbvConstants.HeaderSize by one float record per hour index up to WbvConstants.HoursInYear, and
 * either returns it or writes it to disk. The two Write overloads that take content first store a
 * fingerprint from Hash in the header, then ConvertHeaderToByteArray lays out the header fields
 * through BinWriter and a content writer fills the hourly records. WriteFull uses a second, larger
 * buffer with four values per hour instead of three. Both buffers belong to the instance and are
 * reused without clearing by every call, so one instance must not serve two calls at once.
 */
using log4net;
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace BravoMex.Common
{
    public class WBVFileWriter : IWBVFileWriter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WBVFileWriter));
        /// <summary>
        /// Buffer for the three-value layout; it must hold HeaderSize plus twelve bytes per hour or
        /// BinWriter throws.
        /// </summary>
        private readonly byte[] _bytestream = new byte[107637];
        /// <summary>
        /// Buffer for the four-value layout written by WriteFull, sixteen bytes per hour after the
        /// header.
        /// </summary>
        private readonly byte[] _longbytestream = new byte[142677];

        public static int GetHashCode(IWbvHeader header)
        {
            return header.GetHashCode();
        }

        /// <summary>
        /// Truncates the absolute value to an int and formats it as uppercase hex, so -12.3 and
        /// 12.9 both give C.
        /// </summary>
        private string Hex(double header) { return ((int)Math.Abs(header)).ToString("X"); }
        
        public string Hash(WbvFile wbvFile)
        {
            return Hash(wbvFile.Header, wbvFile.Content);
        }

        public string Hash(IWbvHeader header, WbvContent content)
        {
            double sumT = 0;
            double sumG = 0;

            // Samples every twelfth hour starting at index 12, so hour 0 is left out, and sums G
            // and T over those hours.
            for (int i = 12; i < WbvConstants.HoursInYear; i += 12)
            {
                sumG += content.TimeSteps[i].G;
                sumT += content.TimeSteps[i].T;
            }

            // Eight dash-separated hex groups; WbvHeaderReader keeps a stored hash only when it
            // has exactly eight parts. Example: Lat 47.5 times 100 gives 4750 and the group 128E,
            // and a negative value gives the same group as its positive counterpart.
            return $"{Hex(header.Lat* 100)}-{Hex(header.Lon * 100)}-{Hex(header.Alt)}-{Hex(header.TZone)}-{Hex(header.ZeitraumVon.Year)}-{Hex(header.ZeitraumBis.Year)}-{ Hex(sumG)}-{Hex(sumT)}";
        }

        public byte[] Write(IWbvHeader header, WbvContent content)
        {
            try
            {
                // The hash is stored on the caller's header object, so the caller sees it
                // afterwards as well.
                header.Hash = Hash(header, content);

                ConvertHeaderToByteArray(header)
                    .CopyTo(_bytestream, 0);

                WriteContentToStream(content);

                using (MemoryStream ms = new MemoryStream()) {
                    using (BinaryWriter writer = new BinaryWriter(ms)) {
                        writer.Write(_bytestream);
                    }

                    // ToArray returns a new array, so the result stays intact when later calls
                    // reuse _bytestream.
                    return ms.ToArray();
                }           
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        public void Write(string file, IWbvHeader header, WbvContent content)
        {
            try
            {
                header.Hash = Hash(header, content);
                // Where the separator is not a slash, every slash in the whole path, not only in
                // the file name, becomes an underscore: x/y.wbv is written as x_y.wbv.
                if (Path.DirectorySeparatorChar != '/') file = file.Replace("/", "_");

                ConvertHeaderToByteArray(header).CopyTo(_bytestream, 0);

                WriteContentToStream(content);

                // FileMode.Create replaces any existing file, and the whole buffer is written, so
                // the file length equals the buffer length.
                using (BinaryWriter writer2 =
                new BinaryWriter(new FileStream(file, FileMode.Create)))
                {
                    writer2.Write(_bytestream);
                }

                SetModifyRights(file);
            }
            catch (Exception e)
            {
                Log.Error(e);

                throw;
            }
        }

        public void Write(string file, IWbvHeader header)
        {
            byte[] buffer = ConvertHeaderToByteArray(header);

            // FileMode.Open requires the file to exist; only its first HeaderSize bytes are
            // overwritten, leaving the hourly data after the header unchanged.
            using (
                BinaryWriter writer =
                new BinaryWriter(new FileStream(file, FileMode.Open))) {
                writer.Write(buffer, 0, WbvConstants.HeaderSize);
            }

            SetModifyRights(file);
        }

        public void WriteFull(string file, IWbvHeader header, WbvContent content)
        {
            if (Path.DirectorySeparatorChar != '/') file = file.Replace("/", "_");

            // The means are taken from the content here, while the other Write methods keep
            // whatever Gm and Tm the header holds; Hash is not recomputed here.
            header.Tm = content.TMean;
            header.Gm = content.GMean;

            // The header is built in _bytestream and that whole buffer is copied to the start of
            // _longbytestream; the content writer then overwrites from HeaderSize onward.
            ConvertHeaderToByteArray(header).CopyTo(_longbytestream, 0);

            WriteFullContentToStream(content);

            using (BinaryWriter writer2 =
                           new BinaryWriter(new FileStream(file, FileMode.Create)))
                           {
                writer2.Write(_longbytestream);
            }
            
            SetModifyRights(file);
        }

        /// <summary>
        /// Grants Modify to the well-known Everyone group; any failure, for example where file ACLs
        /// are unsupported, is ignored so the write itself still succeeds.
        /// </summary>
        private static void SetModifyRights(string file)
        {
            try
            {
                var sidUser = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                var fSecurity = File.GetAccessControl(file);

                fSecurity.AddAccessRule(new FileSystemAccessRule(sidUser, FileSystemRights.Modify,AccessControlType.Allow));
                File.SetAccessControl(file, fSecurity);
            }
            catch
            { }
        }

        /// <summary>
        /// Field order and slot sizes here must match WbvHeaderReader exactly, and everything
        /// written must end before HeaderSize because the content starts there.
        /// </summary>
        private byte[] ConvertHeaderToByteArray(IWbvHeader header)
        {
            var wbvHeaderData = new BinWriter(_bytestream);

            // Kennung goes into a fixed 256-byte slot via WriteGermanUmlauts; the other strings
            // use ShortString or the given WbvConstants length.
            wbvHeaderData
                .Write(header.Name)
                .WriteGermanUmlauts(header.Kennung)
                .Write(header.Inhalt)
                .Write(header.NMin)
                .Write(header.NMax)
                .Write(header.Ztznint)
                .Write(header.Astronomisch)
                .Write(header.Lat)
                .Write(header.Lon)
                .Write(header.Omegakorrektur)
                .Write(header.Normaussentemp)
                .Write(header.PCode, WbvConstants.ZipCodeLength)
                .Write(header.Country, WbvConstants.CountryCodeLength)
                .Write(header.Bundesland, WbvConstants.BundesLandLength)
                .Write(header.Alt)
                .Write(header.ZeitraumVon)
                .Write(header.ZeitraumBis)
                .Write(header.DSource, WbvConstants.DatasourceLength)
                .Write(header.Gm)
                .Write(header.Tm)
                .Write(header.Mittelwindgeschwindigkeit)
                .Write(header.Strahlungsgenerator)
                .Write(header.TZone)
                .Write(header.Version)
                .Write(header.Wmo, WbvConstants.WmoLength)
                .Write(header.Hash, WbvConstants.HashLength);

            // Reserved zero bytes that the reader skips; their count fixes the offset of every
            // field written after them.
            for (int i = 0; i < WbvConstants.WbvHeaderDataBufferInBytes; i++)
            {
                wbvHeaderData.Write((byte) 0);
            }

            wbvHeaderData
                .Write(header.GNearestStationStart)
                .Write(header.GNearestStationEnd)
                .Write(header.UncertaintyOfInterpolation)
                .Write(header.ShareOfSatelliteData)
                .Write(header.YearToYearVariability);

            wbvHeaderData.Write(header.P10, WbvConstants.ShortString);
            wbvHeaderData.Write(header.P90, WbvConstants.ShortString);

            // Two placeholder strings, each a full ShortString slot, which the reader does not
            // read.
            for (int i = 0; i < 2; i++)
            {
                wbvHeaderData.Write("xxx", WbvConstants.ShortString);
            }

            return wbvHeaderData.GetByteStream();
        }

        private byte[] WriteContentToStream(WbvContent content)
        {
            var wbvFileContentWriter = new BinWriter(_bytestream);

            wbvFileContentWriter.SetPosition(WbvConstants.HeaderSize);

            // Each hour takes twelve bytes at HeaderSize + 12 * i, with the doubles narrowed to
            // float.
            for (int i = 0; i < WbvConstants.HoursInYear; i++)
            {
                TimeStep timeStep = content.TimeSteps[i];

                wbvFileContentWriter
                    .Write((float) timeStep.T)
                    .Write((float) timeStep.G)
                    .Write((float) timeStep.F);
            }

            return wbvFileContentWriter.GetByteStream();
        }

        private byte[] WriteFullContentToStream(WbvContent content)
        {
            var wbvFileContentWriter = new BinWriter(_longbytestream);

            wbvFileContentWriter.SetPosition(WbvConstants.HeaderSize);

            for (int i = 0; i < WbvConstants.HoursInYear; i++)
            {
                TimeStep timeStep = content.TimeSteps[i];

                // Sixteen bytes per hour: T, G, F and H as floats.
                wbvFileContentWriter
                    .Write((float) timeStep.T)
                    .Write((float) timeStep.G)
                    .Write((float) timeStep.F)
                    .Write((float) timeStep.H);
            }

            return wbvFileContentWriter.GetByteStream();
        }
    }
}
