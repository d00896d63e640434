/*
 * Decodes the fixed-size header at the start of a weather file. GetHeader reads the first
 * HeaderSize bytes, hands them to a per-thread IBinReader and pulls each field in the order
 * WBVFileWriter.ConvertHeaderToByteArray writes it, then corrects the time zone and validates the
 * stored hash. The constructors and the two-argument GetHeader replace that per-thread reader
 * before parsing, and the constructors discard the parsed header.
 */
using System;
using System.IO;

namespace QuareTix.Common
{
    public class WbvHeaderReader
    {
        /// <summary>
        /// Because of ThreadStatic, this initializer runs only once, so other threads start with
        /// null, which GetHeader replaces on first use.
        /// </summary>
        [ThreadStatic] private static IBinReader _br = new BinReader();

        public WbvHeaderReader()
        {
        }

        public WbvHeaderReader(IBinReader binReader, string file)
        {
            _br = binReader;
            GetHeader(file);
        }

        public WbvHeaderReader(string file)
        {
            var bytes = new byte[WbvConstants.HeaderSize];
            _br = new BinReader(bytes);
            GetHeader(file);
        }

        /// <summary>
        /// The reader passed in becomes the per-thread reader and is used by GetHeader(string) to
        /// read.
        /// </summary>
        public static WbvHeader GetHeader(IBinReader br, string file)
        {
            _br = br;
            return GetHeader(file);
        }

        /// <summary>
        /// Reads the fixed-size header in stored field order; an UnauthorizedAccessException is
        /// kept in LastMessage and passed on to the caller.
        /// </summary>
        public static WbvHeader GetHeader(string file)
        {
            var bytes = new byte[WbvConstants.HeaderSize];
            if (_br == null)
            {
                _br = new BinReader(bytes);
            }

            var headerFile = new WbvHeader();

            // A missing file puts its name in LastMessage, but the exception itself carries no
            // file name.
            if (!File.Exists(file))
            {
                LastMessage = string.Format("file {0} not found", file);
                throw new FileNotFoundException();
            }

            try
            {
                // A file shorter than 2517 bytes yields a shorter array, and the first read past
                // its end throws; that exception does not set LastMessage.
                byte[] bytestream = ReadHeader(file);
                _br.SetByteStream(bytestream);
                _br.SetPosition(0);

                // Field order and widths must match the writer: three 256-byte strings, three
                // ints, a one-byte bool and four doubles, then fixed-width strings of 16, 6 and 31
                // bytes.
                headerFile.Name = _br.ReadString();
                headerFile.Kennung = _br.ReadString();
                headerFile.Inhalt = _br.ReadString();
                headerFile.NMin = _br.ReadInt();
                headerFile.NMax = _br.ReadInt();
                headerFile.Ztznint = _br.ReadInt();
                headerFile.Astronomisch = _br.ReadBool();
                headerFile.Lat = _br.ReadReal();
                headerFile.Lon = _br.ReadReal();
                headerFile.Omegakorrektur = _br.ReadReal();
                headerFile.Normaussentemp = _br.ReadReal();
                headerFile.PCode = _br.ReadString(WbvConstants.ZipCodeLength);
                headerFile.Country = _br.ReadString(WbvConstants.CountryCodeLength);
                headerFile.Bundesland = _br.ReadString(WbvConstants.BundesLandLength);
                headerFile.Alt = _br.ReadReal();
                headerFile.ZeitraumVon = _br.ReadDate();
                headerFile.ZeitraumBis = _br.ReadDate();
                headerFile.DSource = _br.ReadString(WbvConstants.DatasourceLength);
                headerFile.Gm = _br.ReadReal();
                headerFile.Tm = _br.ReadReal();
                headerFile.Mittelwindgeschwindigkeit = _br.ReadReal();
                headerFile.Strahlungsgenerator = _br.ReadInt();
                headerFile.TZone = _br.ReadReal();

                // Example: a TZone stored as 0 with Ztznint 1 becomes 1; a TZone of 14 with
                // Ztznint 20 stays 14.
                if (((Math.Abs(headerFile.TZone) > 12) || (headerFile.TZone == 0)) & (Math.Abs(headerFile.Ztznint) < 13))
                {
                    headerFile.TZone = headerFile.Ztznint;
                }

                headerFile.Version = _br.ReadByte();

                headerFile.Wmo = _br.ReadString(WbvConstants.WmoLength);

                try
                {
                    string hash = _br.ReadString(WbvConstants.HashLength);
                    // A value that does not split into eight parts leaves Hash null; a read
                    // failure sets it to empty.
                    if (hash.Split('-').Length == 8)
                    {
                        headerFile.Hash = hash;
                    }
                }
                catch (Exception)
                {
                    headerFile.Hash = "";
                }
            }
            catch (UnauthorizedAccessException e)
            {
                LastMessage = e.ToString();

                throw;
            }

            return headerFile;
        }

        /// <summary>
        /// Static but not per-thread, so it holds the latest message from any thread.
        /// </summary>
        public static string LastMessage { get; set; }

        private static byte[] ReadHeader(string file)
        {
            // The file opens read-only with FileShare.Read, so other readers may have it open at
            // the same time.
            using (FileStream fs = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] headerBytes;
                using (var br = new BinaryReader(fs))
                {
                    headerBytes = br.ReadBytes(WbvConstants.HeaderSize);
                }
                return headerBytes;
            }
        }

        public void Dispose()
        {
        }
    }
}
