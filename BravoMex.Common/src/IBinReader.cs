/*
 * Declares reads of typed values and strings from a byte array given by SetByteStream, with a read
 * position that can be set, queried or moved by an offset.
 */
using System;

namespace BravoMex.Common
{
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
        int GetPosition();
        void MovePosition(int offset);
        void SetByteStream(byte[] bytestream);
    }
}
