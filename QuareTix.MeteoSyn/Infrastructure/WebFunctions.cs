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
            // Mono's shell execute gives up on a URL even where it finds xdg-open, so off Windows the
            // desktop's opener is called by name (quoted: an unquoted # would cut the address).
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("xdg-open", "\"" + url + "\"");
            else
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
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
