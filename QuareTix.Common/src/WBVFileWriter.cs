/*
 * Serializes a header and a year of hourly records into fixed-size byte buffers, writes them to
 * disk and then tries to grant everyone Modify rights on the file. Write stamps the header with a
 * hash, encodes the header at the front of a reused buffer, appends three floats per hour from
 * HeaderSize on and writes the whole buffer to a new file. WriteFull uses four floats per hour and
 * a larger buffer, and takes Tm and Gm from the content. The two-argument Write rewrites only the
 * header of an existing file.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Security.AccessControl;
using System.Security.Principal;

namespace QuareTix.Common
{
    public interface IWBVFileWriter
    {
        void Write(string file, IWbvHeader header, WbvContent content);
        void Write(string file, IWbvHeader header);
    }
    public class WBVFileWriter : IWBVFileWriter
    {
        public static int GetHashCode(IWbvHeader header)
        {
            return header.GetHashCode();
        }

        /// <summary>
        /// Drops the sign and truncates to int before formatting as uppercase hex; a latitude of
        /// 52.5 times 100 gives 5250, written as 1482.
        /// </summary>
        private string Hex(double header)
        {
            var i = (int) Math.Abs(header);
            var s = i.ToString("X");
            return s;
        }

        public string Hash(WbvFile wbvFile)
        {
            return Hash(wbvFile.Header, wbvFile.Content);
        }

        public string Hash(IWbvHeader header, WbvContent content)
        {
            // Samples every twelfth hour from index 12 through 8748, 729 hours in all; hour 0 is
            // skipped.
            double sumG = 0;
            double sumT = 0;
            for (int i = 12; i < WbvConstants.HoursInYear; i += 12)
            {
                sumG += content.TimeSteps[i].G;
                sumT += content.TimeSteps[i].T;
            }

            string format = "{0}-{1}-{2}-{3}-{4}-{5}-{6}-{7}";
            // Eight dash-separated parts, which is the count WbvHeaderReader.GetHeader requires
            // before it keeps a stored hash.
            var first = string.Format(format, Hex(header.Lat*100), Hex(header.Lon*100), Hex(header.Alt), Hex(header.TZone), Hex(header.ZeitraumVon.Year),
                                      Hex(header.ZeitraumBis.Year), Hex(sumG), Hex(sumT));
            return first;
        }

        public void Write(string file, IWbvHeader header, WbvContent content)
        {
            // This must come before encoding, since the hash is the last header field written.
            header.Hash = Hash(header, content);
            file = file.Replace("/", "_");

            byte[] headerBytes = ConvertHeaderToByteArray(header);
            headerBytes.CopyTo(_bytestream, 0);

            // Fills from byte 2517 on: 8760 hours of 12 bytes end exactly at 107637, the buffer
            // size.
            WriteContentToStream(content);

            // Create truncates an existing file, so no trailing bytes from a longer file remain.
            using (var fs = new BinaryWriter(new FileStream(file, FileMode.Create)))
            {
                fs.Write(_bytestream);
            }
            SetModifyRights(file);
        }

        public void Write(string file, IWbvHeader header)
        {
            byte[] headerBytes = ConvertHeaderToByteArray(header);

            // FileMode.Open needs an existing file; only the header region is overwritten, so the
            // hourly data after it stays.
            using (var fs = new BinaryWriter(new FileStream(file, FileMode.Open)))
            {
                fs.Write(headerBytes, 0, WbvConstants.HeaderSize);
            }
            SetModifyRights(file);
        }

        public void WriteFull(string file, IWbvHeader header, WbvContent content)
        {
            file = file.Replace("/", "_");

            // Gm gets the yearly total of G and Tm the hourly average of T; Hash is written
            // unchanged.
            header.Tm = content.TMean;
            header.Gm = content.GMean;

            byte[] headerBytes = ConvertHeaderToByteArray(header);
            // This copies all of _bytestream, including hourly data left by an earlier Write; the
            // content pass below overwrites everything from HeaderSize on.
            headerBytes.CopyTo(_longbytestream, 0);

            // Four floats per hour: 2517 + 8760 × 16 = 142677, the long buffer's size.
            WriteFullContentToStream(content);

            using (var fs = new BinaryWriter(new FileStream(file, FileMode.Create)))
            {
                fs.Write(_longbytestream);
            }
            SetModifyRights(file);
        }

        /// <summary>
        /// Adds an Allow Modify rule for the Everyone SID; any failure is swallowed, so the write
        /// still completes.
        /// </summary>
        private static void SetModifyRights(string file)
        {
            try
            {
                var sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                var fileSecurity = File.GetAccessControl(file);
                fileSecurity.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.Modify, AccessControlType.Allow));
                File.SetAccessControl(file, fileSecurity);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Every call reuses these instance buffers, so one writer must not run two writes at once.
        /// </summary>
        private readonly byte[] _bytestream = new byte[107637];
        private readonly byte[] _longbytestream = new byte[142677];

        private byte[] ConvertHeaderToByteArray(IWbvHeader header)
        {
            // The fields take the first 1034 bytes; the rest of the header region keeps what the
            // buffer already held.
            var writer = new BinWriter(_bytestream);
            writer
                .Write(header.Name).WriteGermanUmlauts(header.Kennung).Write(header.Inhalt).Write(header.NMin).Write(header.NMax).Write(header.Ztznint).
                Write(header.Astronomisch).Write(header.Lat).Write(header.Lon).Write(header.Omegakorrektur).Write(header.Normaussentemp).Write(header.PCode,
                                                                                                                                              WbvConstants.
                                                                                                                                                  ZipCodeLength).
                Write(header.Country, WbvConstants.CountryCodeLength).Write(header.Bundesland, WbvConstants.BundesLandLength).Write(header.Alt).Write(
                    header.ZeitraumVon).Write(header.ZeitraumBis).Write(header.DSource, WbvConstants.DatasourceLength).Write(header.Gm).Write(
                        header.Tm).Write(header.Mittelwindgeschwindigkeit).Write(header.Strahlungsgenerator).Write(header.TZone).Write(header.Version).
                Write(header.Wmo, WbvConstants.WmoLength).Write(header.Hash, WbvConstants.HashLength);
            return writer.GetByteStream();
        }

        private byte[] WriteContentToStream(WbvContent content)
        {
            var writer = new BinWriter(_bytestream);
            writer.SetPosition(WbvConstants.HeaderSize);
            for (var i = 0; i < WbvConstants.HoursInYear; i++)
            {
                TimeStep step = content.TimeSteps[i];
                writer.Write((float) step.T).Write((float) step.G).Write((float) step.F);
            }
            return writer.GetByteStream();
        }

        private byte[] WriteFullContentToStream(WbvContent content)
        {
            var writer = new BinWriter(_longbytestream);
            writer.SetPosition(WbvConstants.HeaderSize);
            for (var i = 0; i < WbvConstants.HoursInYear; i++)
            {
                TimeStep step = content.TimeSteps[i];
                writer.Write((float) step.T).Write((float) step.G).Write((float) step.F).Write((float) step.H);
            }
            return writer.GetByteStream();
        }
    }
}
