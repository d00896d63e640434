/*
 * A WebClient that applies a per-request timeout and starts out using the system proxy with the
 * default credentials. The constructor sets a 10000 ms (10 second) timeout. GetWebRequest copies
 * the current timeout onto each new request, so a later SetTimeout affects only later requests.
 */
using System;
using System.Net;
using StringResources;

namespace Networking {
    internal class TimeoutWebClient : WebClient {
        private int _timeout;
        private bool _proxyEnabled;

        public TimeoutWebClient() {
            SetTimeout(10000);
            SetProxyedWebRequest();
        }

        protected override WebRequest GetWebRequest(Uri address) {
            var request = base.GetWebRequest(address);
            if (request != null) {
                request.Timeout = GetTimeout();
            }

            return request;
        }

        #region accessors

        public void SetTimeout(int value) => _timeout = value;

        public int GetTimeout() => _timeout;

        public bool GetProxyEnabled() => _proxyEnabled;

        public void SetProxyEnabled(bool value) => _proxyEnabled = value;

        #endregion accessors

        private void SetProxyedWebRequest() {
            // This setting is on ServicePointManager, so it applies to every request in the
            // process, not only to this client.
            ServicePointManager.Expect100Continue = false;
            var proxy = WebRequest.GetSystemWebProxy();
            Proxy = proxy;
            Proxy.Credentials = CredentialCache.DefaultCredentials;
        }

        /// <summary>
        /// Replaces the system proxy chosen in the constructor, again with the default credentials.
        /// </summary>
        public void SetProxyAddress(string proxyAdress) {
            Proxy = new WebProxy(proxyAdress);
            Proxy.Credentials = CredentialCache.DefaultCredentials;
        }

        public void ApplyProxyToAppDomain() {
            // Stores a new, empty WebProxy in the current AppDomain's data, under a key taken from
            // the string table.
            AppDomain.CurrentDomain.SetData(StringTable.wkZluvAhJL(-607339500 ^ -1553596519 ^ 2024358947), new WebProxy());
            var proxy = (WebProxy)AppDomain.CurrentDomain.GetData(StringTable.wkZluvAhJL(258148731 ^ 258150101));
        }
    }
}
