/*
 * Opens a URL through Process.Start and writes failure messages to the console instead of
 * throwing.
 */
using System;

namespace QuareTix.Lm
{
    public class WebFunctions
    {
        public static void OpenUrl(string url)
        {
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // Only this one Win32Exception error code is printed. Every other Win32Exception
                // is swallowed silently, while any non-Win32 exception is printed by the next
                // handler.
                if (ex.ErrorCode == -2147467259)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            catch (Exception ex2)
            {
                Console.WriteLine(ex2.Message);
            }
        }
    }
}
