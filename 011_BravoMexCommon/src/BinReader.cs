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

        public string ReadString(int l)
        {
            string str = "";

            int maxPositionForReturn = _position + l + 1;

            int l1 = Convert.ToUInt16(_bytestream[_position]);
            int l2 = _position + l1;

            _position++;

            while (_position <= l2)
            {
                str = str + Convert.ToChar(_bytestream[_position])
                                   .ToString();

                _position++;
            }

            _position = maxPositionForReturn;

            str = str.Replace("\"", "")
                     .Trim();

            return str;
        }

        public string ReadString()
        {
            string str       = "";
            int    l2        = _position + 255;

            // reads a string with a buffer size of 255 byte
            var l1 = Convert.ToUInt16(_bytestream[_position]);

            _position++;

            while (_position <= l2)
            {
                str = str + Convert.ToChar(_bytestream[_position])
                                   .ToString();

                _position++;
            }

            str = str.Substring(0, l1)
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
