using System.Text;
using static MN9.SelraTor.OriginalMethodsAndClasses;

namespace MN9.BravoMex
{
    /// <summary>
    /// The text of the fixed byte buffers in the structs the native library returns, up to the
    /// first NUL.
    /// </summary>
    internal static class MnTextExtensions
    {
        public static unsafe string GetMessage(this MnError error)
        {
            return ToText(error.message, 2000);
        }

        public static unsafe string GetCommit(this MnVersion version)
        {
            return ToText(version.commit, 100);
        }

        public static unsafe string GetBuildDate(this MnVersion version)
        {
            return ToText(version.build_date, 100);
        }

        private static unsafe string ToText(byte* buffer, int size)
        {
            var length = 0;
            while (length < size && buffer[length] != 0)
                length++;
            return Encoding.UTF8.GetString(buffer, length);
        }
    }
}
