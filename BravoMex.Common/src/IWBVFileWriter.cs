/*
 * Declares writing a header, with or without content, to a named file or to a returned byte array.
 */
namespace BravoMex.Common
{
    public interface IWBVFileWriter
    {
        void Write(string file, IWbvHeader header, WbvContent content);
        void Write(string file, IWbvHeader header);
        byte[] Write(IWbvHeader header, WbvContent content);
    }
}
