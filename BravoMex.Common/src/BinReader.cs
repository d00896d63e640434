/*
 * Reads fixed-layout binary records from an in-memory byte array through a single cursor that each
 * Read method advances by the size it consumed. Numbers are decoded with BitConverter in the
 * platform byte order, and dates are a day count added to WbvConstants.DelphiStartTime. Strings
 * are a length byte followed by a fixed-width slot, the layout BinWriter produces. A byte array
 * must be supplied through the constructor or SetByteStream before any read, and callers place the
 * cursor with SetPosition or MovePosition, which do no range checks.
 */
using System;

namespace BravoMex.Common
{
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

        public DateTime ReadDate()
        {
            DateTime startTime       = WbvConstants.DelphiStartTime;
            // The stored value can be fractional: 1.5 means one day and twelve hours after the
            // start time.
            double   delphiFormatDate = ReadReal();

            return startTime.AddDays(delphiFormatDate);
        }

        public double ReadReal()
        {
            double value = BitConverter.ToDouble(_bytestream, _position);

            _position = _position + 8;

            return value;
        }

        public bool ReadBool()
        {
            // Any nonzero byte reads as true.
            bool value = Convert.ToBoolean(_bytestream[_position]);

            _position++;

            return value;
        }

        public byte ReadByte()
        {
            byte value = Convert.ToByte(_bytestream[_position]);

            _position++;

            return value;
        }

        public string ReadString(int length)
        {
            string str = "";

            // The slot is one length byte plus length data bytes, so the cursor ends length + 1
            // bytes further on, however many characters were stored. Example: length 5 at position
            // 100 with a stored count of 3 reads bytes 101 to 103 and leaves the cursor at 106.
            int maxPositionForReturn = _position + length + 1;

            int storedLength = Convert.ToUInt16(_bytestream[_position]);
            int lastPosition = _position + storedLength;

            _position++;

            while (_position <= lastPosition)
            {
                // Each byte becomes the char with the same numeric code.
                str = str + Convert.ToChar(_bytestream[_position])
                                   .ToString();

                _position++;
            }

            _position = maxPositionForReturn;

            // Double quotes are stripped and surrounding whitespace trimmed, so the result can be
            // shorter than the stored count.
            str = str.Replace("\"", "")
                     .Trim();

            return str;
        }

        public string ReadString()
        {
            string str       = "";
            int    lastPosition = _position + WbvConstants.ShortString;

            // reads a string with a buffer size of 255 byte
            var storedLength = Convert.ToUInt16(_bytestream[_position]);

            _position++;

            // Every data byte of the ShortString slot is read, so the cursor ends ShortString + 1
            // bytes past the start, matching BinWriter.Write(string).
            while (_position <= lastPosition)
            {
                str = str + Convert.ToChar(_bytestream[_position])
                                   .ToString();

                _position++;
            }

            // Only the first storedLength characters are kept; a count larger than ShortString
            // makes Substring throw ArgumentOutOfRangeException.
            str = str.Substring(0, storedLength)
                     .Replace("\"", "")
                     .Trim();

            return str;
        }

        public int ReadInt()
        {
            int value = BitConverter.ToInt32(_bytestream, _position);

            _position =_position+4;

            return value;
        }

        public double ReadSingle()
        {
            double value;

            try
            {
                // The four-byte float is widened to double; if the conversion throws, the error is
                // traced, the cursor is not advanced and the exception is rethrown.
                value     = BitConverter.ToSingle(_bytestream, _position);
                _position = _position + 4;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.Message);

                throw;
            }


            return value;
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
            _position = _position + offset;
        }
    }
}
