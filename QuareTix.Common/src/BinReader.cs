using System;
using System.Diagnostics;

namespace QuareTix.Common
{
    /// <summary>
    /// Cursor-based reader over a byte array; every Read call consumes its field and advances the
    /// position, so calls must follow the file's field order.
    /// </summary>
    public interface IBinReader
    {
        DateTime ReadDate();
        double ReadReal();
        bool ReadBool();
        byte ReadByte();
        string ReadString(int length);
        string ReadString();
        int ReadInt();
        double ReadSingle();

        void SetPosition(int position);
        int  GetPosition();
        void MovePosition(int offset);

        void SetByteStream(byte[] bytestream);
    }
    /// <summary>
    /// A BinReader class;
    /// helps reading binary Files, like the .wbv format
    /// </summary>
    public class BinReader : IBinReader
    {
        private int _position;
        private byte[] _bytestream;

        public BinReader(byte[] bytes)
        {
            _bytestream = bytes;
        }

        public BinReader()
        {
        }

        public void SetByteStream(byte[] bytestream)
        {
            _bytestream = bytestream;
        }

        /// <summary>
        /// Dates are stored as a double count of days since WbvConstants.DelphiStartTime;
        /// fractional days become time of day.
        /// </summary>
        public DateTime ReadDate()
        {
            DateTime startTime = WbvConstants.DelphiStartTime;
            double days = ReadReal();
            return startTime.AddDays(days);
        }

        /// <summary>
        /// Reads 8 bytes in the platform's byte order as BitConverter uses it.
        /// </summary>
        public double ReadReal()
        {
            double d = BitConverter.ToDouble(_bytestream, _position);
            _position += 8;
            return d;
        }

        public bool ReadBool()
        {
            var d = Convert.ToBoolean(_bytestream[_position]);
            _position += 1;
            return d;
        }

        public byte ReadByte()
        {
            var d = Convert.ToByte(_bytestream[_position]);
            _position += 1;
            return d;
        }

        /// <summary>
        /// Fixed-width string: one length byte, then <paramref name="length"/> bytes of space. The cursor always ends length + 1
        /// bytes after the start, whatever the length byte says.
        /// </summary>
        public string ReadString(int length)
        {
            string str = "";

            // Example: starting at 100 with length = 15, the next field starts at 116.
            int off = _position + length + 1;
            int size = Convert.ToUInt16(_bytestream[_position]);
            int max = _position + size;

            _position += 1;

            // Reads the length byte's count of characters, one char per byte, so each byte maps to
            // its code point.
            while (_position <= max)
            {
                str = str + Convert.ToChar(_bytestream[_position]);
                _position += 1;
            }

            _position = off;
            str = str.Replace("\"", "").Trim();
            return str;
        }

        /// <summary>
        /// Default string field: one length byte plus 255 bytes are read, 256 bytes in all,
        /// matching BinWriter.Write(string).
        /// </summary>
        public string ReadString()
        {
            string str = "";

            int off = _position + 255;
            int size = Convert.ToUInt16(_bytestream[_position]);

            _position += 1;

            while (_position <= off)
            {
                str = str + Convert.ToChar(_bytestream[_position]);
                _position += 1;
            }

            _position = off + 1;
            // Characters past the length byte are padding and are cut off here; quotes are
            // stripped and whitespace trimmed.
            str = str.Substring(0, size).Replace("\"", "").Trim();
            return str;
        }

        /// <summary>
        /// Reads the four-byte Int32 that BinWriter.Write(int) writes.
        /// </summary>
        public int ReadInt()
        {
            int d = BitConverter.ToInt32(_bytestream, _position);
            _position += 4;
            return d;
        }

        /// <summary>
        /// Returns a 4-byte float widened to double; errors are traced and then rethrown.
        /// </summary>
        public double ReadSingle()
        {
            double d;
            try
            {
                d = BitConverter.ToSingle(_bytestream, _position);
                _position += 4;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
                throw;
            }

            return d;
        }

        public void SetPosition(int position)
        {
            _position = position;
        }

        public int GetPosition()
        {
            return _position;
        }

        public void MovePosition(int offset)
        {
            _position += offset;
        }
    }
}
