/*
 * A WebClient that gives every request a timeout, which defaults to 10 seconds, and starts with
 * the system proxy using the current user's credentials, which SetProxy can replace with a given
 * address.
 */
using System;
using System.Net;

// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    public class ProxyfiedWebClient : WebClient
    {
        #region Constructors and Destructors

        public ProxyfiedWebClient()
        {
            TimeOut = 10 * 1000;
            Init();
        }

        #endregion Constructors and Destructors

        #region Properties

        public int TimeOut { get; set; }
        public bool ProxyIsSet { get; set; }


        protected override WebRequest GetWebRequest(Uri address)
        {
            var wr = base.GetWebRequest(address);
            if (wr != null)
                wr.Timeout = TimeOut;
            return wr;
        }
        #endregion Properties
        #region Methods

        private void Init()
        {
            // This setting is process-wide, so it affects all requests in the process, not just
            // this client's.
            ServicePointManager.Expect100Continue = false;
            var systemWebProxy = WebRequest.GetSystemWebProxy();
            Proxy = systemWebProxy;
            Proxy.Credentials = CredentialCache.DefaultCredentials;
        }


        public void SetProxy(string text)
        {
            // The text is taken as the proxy address.
            Proxy = new WebProxy(text);
            Proxy.Credentials = CredentialCache.DefaultCredentials;
        }


        public void GetProxy()
        {
            var wp = new WebProxy();
            AppDomain.CurrentDomain.SetData("0DDFAB63EF1C4621B85F15FDF1F870D9", wp);
            var proxy = (WebProxy)AppDomain.CurrentDomain.GetData("0DDFAB63EF1C4621B85F15FDF1F870D9");
        }

        #endregion Methods
    }
}
