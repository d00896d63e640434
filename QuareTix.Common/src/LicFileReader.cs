/*
 * Returns null for a missing file; otherwise decodes the leading length-prefixed string from the
 * file's first 255 bytes, laid out as BinReader.ReadString expects.
 */
using System.IO;

namespace QuareTix.Common
{
    public class LicFileReader
    {
        public static string GetSNR(string file)
        {
            if (!File.Exists(file))
            {
                return null;
            }

            using (var br = new BinaryReader(File.Open(file, FileMode.Open)))
            {
                byte[] bytes = br.ReadBytes(255);
                var reader = new BinReader(bytes);
                return reader.ReadString();
            }
        }
    }
}
