/*
 * Serializes values into a caller-supplied byte array at a cursor that each Write advances,
 * returning the writer so that calls can be chained in the layout BinReader expects. Every write
 * goes through WriteToByteStream, which copies raw bytes and moves the cursor; the array is never
 * grown, so a write past its end throws. Strings are stored as one count byte, then their
 * Windows-1252 bytes, then zero padding up to a fixed slot size.
 */
using System;
using System.Text;

namespace BravoMex.Common {
public class BinWriter
    {
        private readonly byte[] _bytestream;
        private int _position;

        public BinWriter(byte[] bytes)
        {
            _bytestream = bytes;
        }

        public BinWriter Write(DateTime dateTime)
        {
            double delphiDate = GetDelphiDate(dateTime);

            Write(delphiDate);

            return this;
        }

        public static double GetDelphiDate(DateTime dateTime)
        {
            var start = WbvConstants.DelphiStartTime;

            // Fractional days since WbvConstants.DelphiStartTime: a time 36 hours after the start
            // gives 1.5, and earlier times give negative values.
            return dateTime.Subtract(start).TotalDays;
        }

        public BinWriter WriteToByteStream(byte[] bytes)
        {
            Array.Copy(bytes, 0, _bytestream, _position, bytes.Length);

            _position = _position + bytes.Length;

            return this;
        }

        public BinWriter Write(double real)
        {
            byte[] bytes = BitConverter.GetBytes(real);

            WriteToByteStream(bytes);

            return this;
        }

        public BinWriter Write(bool b)
        {
            // BitConverter encodes a bool as a single byte, 1 or 0.
            byte[] bytes = BitConverter.GetBytes(b);

            WriteToByteStream(bytes);

            return this;
        }

        public BinWriter Write(string str)
        {
            Write(str, WbvConstants.ShortString);

            return this;
        }

        public BinWriter Write(string str, int length)
        {
            if (String.IsNullOrEmpty(str))
            {
                str = String.Empty;
            }

            // The slot is length + 1 freshly zeroed bytes, so unused bytes go out as zeros.
            // Example: a three-byte string with length 5 gives its count 3, the three bytes, then
            // two zeros. Text longer than length bytes makes Array.Copy throw, and a count above
            // 255 would also overflow the count byte.
            byte[] bytes1 = new byte[length + 1];

            byte[] bytes2 = Encoding.GetEncoding(1252).GetBytes(str);

            // westeuropäische Codierung für ä,ö,ü
            // Encoding.Default (1252) ist INVARIANT_COMPARISON bei de-DE, nicht aber bei Chinesisch (936)

            Array.Copy(bytes2, 0, bytes1, 1, bytes2.Length);

            bytes1[0] = Convert.ToByte(bytes2.Length);

            WriteToByteStream(bytes1);

            return this;
        }

        public BinWriter WriteGermanUmlauts(string str)
        {
            if (String.IsNullOrEmpty(str))
            {
                str = String.Empty;
            }

            // Same layout as Write(string, int) but with a fixed slot of 256 bytes: one count byte
            // plus 255 data bytes.
            byte[] bytes1 = new byte[256];

            byte[] bytes2 = Encoding.GetEncoding(1252).GetBytes(str);

            // westeuropäische Codierung für ä,ö,ü
            // Encoding.Default (1252) ist INVARIANT_COMPARISON bei de-DE, nicht aber bei Chinesisch (936)

            Array.Copy(bytes2, 0, bytes1, 1, bytes2.Length);

            bytes1[0] = Convert.ToByte(bytes2.Length);

            WriteToByteStream(bytes1);

            return this;
        }

        public BinWriter Write(int i)
        {
            byte[] bytes = BitConverter.GetBytes(i);

            WriteToByteStream(bytes);

            return this;
        }

        public BinWriter Write(byte b)
        {
            var bytes = new[]{b };

            WriteToByteStream(bytes);

            return this;
        }

        public BinWriter Write(float s)
        {
            var bytes = BitConverter.GetBytes(s);

            WriteToByteStream(bytes);

            return this;
        }

        public BinWriter SetPosition(int position)
        {
            _position = position;

            return this;
        }

        public int GetPosition()
        {
            return _position;
        }

        public BinWriter MovePosition(int offset)
        {
            _position = _position + offset;

            return this;
        }

        /// <summary>
        /// Returns the array passed to the constructor, not a copy, so it reflects every write made
        /// so far.
        /// </summary>
        public byte[] GetByteStream()
        {
            return _bytestream;
        }
    }
}
