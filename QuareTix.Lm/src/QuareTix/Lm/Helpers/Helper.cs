using System;
using System.Text;

namespace QuareTix.Lm.Helpers
{
    /// <summary>
    /// This class is used as utility class
    /// </summary>
    public class Helper
    {
        internal static string ComputeHashCode(string input)
        {
            byte[] data = System.Text.Encoding.UTF8.GetBytes(input);
            return System.Convert.ToBase64String(System.Security.Cryptography.MD5.Create().ComputeHash(data));
        }
        /// <summary>
        /// A hash code for a string
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        internal static string SimpleChecSum(string text)
        {
            int code = 0;
            foreach (var item in text)
            {
                code = code + item;

            }
            return $"{text}-{code}";
        }
    }
}
