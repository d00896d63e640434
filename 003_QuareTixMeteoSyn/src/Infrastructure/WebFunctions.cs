using System;
using System.Diagnostics;

namespace QuareTix.MeteoSyn.Infrastructure;

public static class WebFunctions
{
    /// <summary>
    /// Errors are written to the console rather than thrown, so a failed launch never reaches the
    /// caller.
    /// </summary>
    public static void OpenUrl(string url)
    {
        try
        {
            Process.Start(url);
        }
        catch (System.ComponentModel.Win32Exception noBrowser)
        {
            // A Win32Exception is written only when its ErrorCode equals this value; other codes
            // pass silently.
            if (noBrowser.ErrorCode == -2147467259)
                Console.WriteLine(noBrowser.Message);
        }
        catch (Exception other)
        {
            Console.WriteLine(other.Message);
        }
    }
}
