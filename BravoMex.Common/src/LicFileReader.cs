/*
 * GetSNR returns null when the file does not exist. Otherwise it loads at most the first 255 bytes
 * into a BinReader and returns that reader's ReadString result. The finally block closes the
 * BinaryReader and its stream even when reading throws.
 */
using System.IO;

namespace BravoMex.Common
{
    public class LicFileReader
    {
        public static string GetSNR(string file)
        {
            if (!File.Exists(file))
            {
                return null;
            }

            BinaryReader npdReader = null;

            try
            {
                FileStream fileStream = File.Open(file, FileMode.Open);

                npdReader = new BinaryReader(fileStream);

                var br = new BinReader(npdReader.ReadBytes(255));

                return br.ReadString();
            }
            finally
            {
                if (npdReader         != null)
                {
                    npdReader.Close();
                }
            }
        }
    }
}
