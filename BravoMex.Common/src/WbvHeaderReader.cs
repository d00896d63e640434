/*
 * Decodes the fixed-size header at the start of a WBV file into a WbvHeader by loading the first
 * WbvConstants.HeaderSize bytes and walking them with an IBinReader in the field order
 * WBVFileWriter writes. Each entry point stores its reader in a thread-static field and then calls
 * ReadWithCurrentReader, so every thread has its own current reader, while LastMessage is one
 * static shared by all threads. A missing file or denied access sets LastMessage before the
 * exception leaves; other read errors propagate without setting it.
 */
using System;
using System.IO;

namespace BravoMex.Common
{
    public class WbvHeaderReader
    {
        [ThreadStatic]
        private static IBinReader _br = new BinReader();

        /// <summary>
        /// Not cleared on success, so it can describe an earlier call.
        /// </summary>
        public static string LastMessage { get; set; }

        public WbvHeaderReader() { }

        public WbvHeaderReader(IBinReader binReader, string file)
        {
            _br = binReader;

            ReadWithCurrentReader(file);
        }

        public WbvHeaderReader(string file)
        {
            _br = new BinReader(new byte[WbvConstants.HeaderSize]);

            GetHeader(file);
        }

        public static WbvHeader GetHeader(IBinReader br, string file)
        {
            _br = br;

            return ReadWithCurrentReader(file);
        }

        public static WbvHeader GetHeader(string file)
        {
            _br = new BinReader(new byte[WbvConstants.HeaderSize]);

            return ReadWithCurrentReader(file);
        }

        private static WbvHeader ReadWithCurrentReader(string file)
        {
            var header = new WbvHeader();

            // The existence check runs before opening; the thrown exception carries no file name,
            // which is only in LastMessage.
            if (!File.Exists(file))
            {
                LastMessage = $"file {file} not found";

                throw new FileNotFoundException();
            }

            try
            {
                // A file shorter than HeaderSize yields fewer bytes, and the first read that runs
                // past them throws.
                byte[] bytes = ReadHeader(file);

                _br.SetByteStream(bytes);
                _br.SetPosition(0);

                header.Name                = _br.ReadString();
                header.Kennung             = _br.ReadString();
                header.Inhalt              = _br.ReadString();
                header.NMin                = _br.ReadInt();
                header.NMax                = _br.ReadInt();
                header.Ztznint             = _br.ReadInt();
                header.Astronomisch        = _br.ReadBool();
                header.Lat                 = _br.ReadReal();
                header.Lon                 = _br.ReadReal();
                header.Omegakorrektur      = _br.ReadReal();
                header.Normaussentemp      = _br.ReadReal();
                header.PCode               = _br.ReadString(WbvConstants.ZipCodeLength);
                header.Country             = _br.ReadString(WbvConstants.CountryCodeLength);
                header.Bundesland          = _br.ReadString(WbvConstants.BundesLandLength);
                header.Alt                 = _br.ReadReal();
                header.ZeitraumVon         = _br.ReadDate();
                header.ZeitraumBis         = _br.ReadDate();
                header.DSource             = _br.ReadString(WbvConstants.DatasourceLength);
                header.Gm                  = _br.ReadReal();
                header.Tm                  = _br.ReadReal();
                header.Mittelwindgeschwindigkeit = _br.ReadReal();
                header.Strahlungsgenerator = _br.ReadInt();
                header.TZone               = _br.ReadReal();

                // TZone falls back to the integer Ztznint when the stored zone is zero or beyond
                // 12 hours, provided Ztznint is within 12. Example: TZone 0 with Ztznint 1 becomes
                // 1, while TZone 15 with Ztznint 20 stays 15.
                if ((Math.Abs(header.TZone) > 12 | header.TZone == 0) & Math.Abs(header.Ztznint) < 13)
                {
                    header.TZone = header.Ztznint;
                }

                header.Version             = _br.ReadByte();
                header.Wmo                 = _br.ReadString(WbvConstants.WmoLength);
                try
                {
                    // The hash is kept only when it splits into exactly eight parts, the form
                    // WBVFileWriter.Hash produces; otherwise Hash stays null, and a read failure
                    // here sets it to empty and parsing continues.
                    string hash  = _br.ReadString(WbvConstants.HashLength);
                    string[] split = hash.Split('-');

                    if (split.Length == 8)
                    {
                        header.Hash = hash;
                    }
                }
                catch (Exception)
                {
                    header.Hash = "";
                }

                // Skip Buffer Data
                for (int i = 0; i < WbvConstants.WbvHeaderDataBufferInBytes; i++)
                {
                    // Reading byte by byte keeps the cursor in step with the zero block the writer
                    // emits after the hash.
                    _br.ReadByte();
                }

                header.GNearestStationStart       = _br.ReadInt();
                header.GNearestStationEnd         = _br.ReadInt();
                header.UncertaintyOfInterpolation = _br.ReadReal();
                header.ShareOfSatelliteData       = _br.ReadReal();
                header.YearToYearVariability      = _br.ReadReal();
                // The two filler strings the writer appends after P90 are not read.
                header.P10                        = _br.ReadString(WbvConstants.ShortString);
                header.P90                        = _br.ReadString(WbvConstants.ShortString);
            }
            catch (UnauthorizedAccessException ex)
            {
                // Only access denial is caught; it is recorded and rethrown.
                LastMessage = ex.ToString();

                throw;
            }

            return header;
        }

        private static byte[] ReadHeader(string file)
        {
            byte[] bytes;

            // FileShare.Read lets other readers open the file at the same time but not writers.
            using (var fileStream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var reader     = new BinaryReader(fileStream))
            {
                bytes = reader.ReadBytes(WbvConstants.HeaderSize);
            }

            return bytes;
        }

        public void Dispose() { }
    }
}
