using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using QuareTix.Common.Delphi;
using Xunit;

namespace MeteoSyn.Tests
{
    public class WebClientComTests
    {
        [Fact]
        public void ReadFromUrlDownloadsAFileServedOnLoopbackAndReportsAMissingOneAsComException()
        {
            var port = Loopback.FreePort();
            var content = "Station;Lat;Lon\nMünchen;48.14;11.58\n";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                var server = Task.Run(() =>
                {
                    for (var i = 0; i < 2; i++)
                    {
                        var context = listener.GetContext();
                        var found = context.Request.Url.AbsolutePath == "/stations.csv";
                        var body = Encoding.UTF8.GetBytes(found ? content : "not found");
                        context.Response.StatusCode = found ? 200 : 404;
                        context.Response.ContentType = "text/plain; charset=utf-8";
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                });

                var client = new WebClientCOM();
                var downloaded = client.ReadFromURL("http://127.0.0.1:" + port + "/stations.csv");
                Assert.Throws<COMException>(() => client.ReadFromURLWithTimeout("http://127.0.0.1:" + port + "/missing.csv", 5000));

                Assert.Equal(content, downloaded);
                Assert.True(server.Wait(TimeSpan.FromSeconds(30)));
            }
        }
    }
}
