/*
 * Exposes text download from a URL to COM callers by wrapping ProxyfiedWebClient.DownloadString
 * and rethrowing any failure as a COMException.
 */
using System;
using System.Runtime.InteropServices;
using QuareTix.Lm;

namespace QuareTix.Common.Delphi
{
    [ComVisible( true )]
    public class WebClientCOM
    {
        public string ReadFromURL( string url )
        {
            // Each call creates and disposes its own client, so no state carries over between
            // calls.
            using( ProxyfiedWebClient client = new ProxyfiedWebClient() )
            {
                try
                {
                    return client.DownloadString( url );
                }
                catch( Exception ex )
                {
                    // Only the message survives; COM callers lose the original exception type and
                    // stack trace.
                    throw new COMException( ex.Message );
                }
            }
        }

        public string ReadFromURLWithTimeout( string url, int connectionTimeout )
        {
            using( ProxyfiedWebClient client = new ProxyfiedWebClient() )
            {
                // Set before DownloadString so it applies to this request.
                client.TimeOut = connectionTimeout;
                try
                {
                    return client.DownloadString( url );
                }
                catch( Exception ex )
                {
                    throw new COMException( ex.Message );
                }
            }
        }
    }
}
