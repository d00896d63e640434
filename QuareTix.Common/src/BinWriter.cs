using System;
using System.Text;

namespace QuareTix.Common
{
    /// <summary>
    /// Writes fields into a caller-supplied, fixed-size buffer at a moving cursor; every Write
    /// returns this so header fields can be chained in file order.
    /// </summary>
    public class BinWriter
    {
        private int _position;
        private readonly byte[] _bytestream;

        public BinWriter(byte[] bytes)
        {
            _bytestream = bytes;
        }

        public BinWriter Write(DateTime dateTime)
        {
            var numberOfDays = GetDelphiDate(dateTime);
            Write(numberOfDays);
            return this;
        }

        /// <summary>
        /// Fractional days keep the time of day, as ReadDate restores it.
        /// </summary>
        public static double GetDelphiDate(DateTime dateTime)
        {
            DateTime start = WbvConstants.DelphiStartTime;
            return dateTime.Subtract(start).TotalDays;
        }

        /// <summary>
        /// Throws if the bytes would run past the end of the buffer; the buffer never grows.
        /// </summary>
        public BinWriter WriteToByteStream(byte[] bytes)
        {
            Array.Copy(bytes, 0, _bytestream, _position, bytes.Length);
            _position += bytes.Length;
            return this;
        }

        /// <summary>
        /// uses bitconverter to get byte stream from real
        /// and stores it to readbuffer/bytestream
        /// </summary>
        /// <param name="real"></param>
        /// <returns>BinWriter for chaining</returns>
        public BinWriter Write(double real)
        {
            byte[] bytes = BitConverter.GetBytes(real);
            WriteToByteStream(bytes);
            return this;
        }

        /// <summary>
        /// uses bitconverter to get byte stream from boolean
        /// and stores it to readbuffer/bytestream
        /// </summary>
        /// <param name="b"></param>
        /// <returns>BinWriter for chaining</returns>
        public BinWriter Write(bool b)
        {
            // BitConverter writes a bool as one byte, matching ReadBool.
            byte[] bytes = BitConverter.GetBytes(b);
            WriteToByteStream(bytes);
            return this;
        }

        /// <summary>
        /// encodes the string into a length-prefixed byte block of 255 characters
        /// and stores it to readbuffer/bytestream
        /// </summary>
        /// <param name="str"></param>
        /// <returns>BinWriter for chaining</returns>
        public BinWriter Write(string str)
        {
            Write(str, 255);
            return this;
        }

        /// <summary>
        /// encodes the string into a length-prefixed byte block
        /// and stores it to readbuffer/bytestream
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <returns>BinWriter for chaining</returns>
        public BinWriter Write(string str, int length)
        {
            if (string.IsNullOrEmpty(str))
            {
                str = string.Empty;
            }

            var bytes = new byte[length + 1];
            // Encoding.Default depends on the machine's code page, so the same string can give
            // different bytes on different systems.
            byte[] strBytes = Encoding.Default.GetBytes(str);
            Array.Copy(strBytes, 0, bytes, 1, strBytes.Length);
            bytes[0] = Convert.ToByte(strBytes.Length);
            WriteToByteStream(bytes);
            return this;
        }

        /// <summary>
        /// Same 256-byte layout as Write(string), but always uses code page 1252.
        /// </summary>
        public BinWriter WriteGermanUmlauts(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                str = string.Empty;
            }

            var bytes = new byte[256];
            byte[] strBytes = Encoding.GetEncoding(1252).GetBytes(str);
            Array.Copy(strBytes, 0, bytes, 1, strBytes.Length);
            bytes[0] = Convert.ToByte(strBytes.Length);
            WriteToByteStream(bytes);
            return this;
        }

        /// <summary>
        /// uses bitconverter to get byte stream from int
        /// and stores it to readbuffer/bytestream
        /// </summary>
        /// <param name="i"></param>
        /// <returns>BinWriter for chaining</returns>
        public BinWriter Write(int i)
        {
            // Writes four bytes, which ReadInt reads back.
            byte[] bytes = BitConverter.GetBytes(i);
            WriteToByteStream(bytes);
            return this;
        }

        public BinWriter Write(byte b)
        {
            var bytes = new byte[1];
            bytes[0] = b;
            WriteToByteStream(bytes);
            return this;
        }

        /// <summary>
        /// Four-byte float, matching ReadSingle.
        /// </summary>
        public BinWriter Write(Single s)
        {
            byte[] bytes = BitConverter.GetBytes(s);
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
            _position += offset;
            return this;
        }

        public byte[] GetByteStream()
        {
            return _bytestream;
        }
    }
}
