/*
 * A WebClient that routes through the system proxy when one applies to GeoWebServices.Host, using
 * default credentials, and applies a per-request timeout that is 10 seconds by default.
 */
using System;
using System.Net;

namespace QuareTix.MeteoSyn.Api
{
		public class ProxyfiedWebclient : WebClient
		{
			public ProxyfiedWebclient()
			{
				UseSysProxy();
				TimeOut = 10000;
			}
	
			protected override WebRequest GetWebRequest(Uri address)
			{
				var w = base.GetWebRequest(address);
				if (w != null) w.Timeout = TimeOut;
				return w;
			}
	
	
			public int TimeOut { get; set; }
			
			private void UseSysProxy()
			{
				// This is a process-wide setting: it turns off Expect: 100-continue for all later
				// HTTP requests, not just this client's.
				ServicePointManager.Expect100Continue = false;
				var proxy = WebRequest.GetSystemWebProxy();
				var url = new Uri(GeoWebServices.Host);
				var proxyUrl = proxy.GetProxy(url);
				if (proxyUrl != url)
				{
					UseDefaultCredentials = true;
					Proxy = new WebProxy(proxyUrl);
					Proxy.Credentials = CredentialCache.DefaultCredentials;
				}
	
			}
	
		}
	}
