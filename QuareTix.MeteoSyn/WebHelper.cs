/*
 * Checks whether the geo service answers and opens context help pages in the browser. Both methods
 * catch exceptions, but only MapServerIsReachable turns them into a result; ShowContextHelp logs
 * them and rethrows.
 */
using System;
using System.Linq;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Infrastructure;

namespace QuareTix.MeteoSyn
{
    public class WebHelper
    {
             public bool MapServerIsReachable()
             {
                 using (var myWebClient = new ProxyfiedWebclient())
                 {
                     try
                     {
                         var latest = myWebClient.DownloadString(GeoWebServices.ALSAVEX_GEO_VERSION_URL);

                         // The server counts as reachable only when the returned text has four
                         // dot-separated parts, e.g. 1.2.3.4. A download failure gives false.
                         return latest.Split('.').Length == 4;
                     }
                     catch (Exception)
                     {
                         return false;
                     }

                 }

             }


            /// <summary>
            /// Opens the context.
            /// </summary>
            /// <param name="helpId">The help id.</param>
            public void ShowContextHelp(string helpId)
            {
                try
                {
                    // The ShowHelpId event is raised before the lookup, so handlers see it even
                    // when no matching page is found.
                    DomainEvents.Raise(new ShowHelpId { Id = helpId });
                    // Collects the HelpUrl values exposed as ConfigObj properties, skips nulls,
                    // and takes the first whose ID equals helpId read as an integer. A non-numeric
                    // helpId throws here.
                    var url =
                    typeof(ConfigObj).GetProperties().Where(p => p.PropertyType == typeof(ConfigObj.HelpUrl))
                        .Select(p => p.GetValue(new ConfigObj.HelpUrl()))
                        .Cast<ConfigObj.HelpUrl>().Where(value => value != null)
                        .Where(p => p.ID == Convert.ToInt32(helpId)).FirstOrDefault();

                    // When no entry matches, nothing is opened.
                    if (url != null)
                    {
                        WebFunctions.OpenUrl(url.CreateHelpUri().AbsoluteUri);
                    }
                }
                catch (Exception realEx)
                {
                    Console.WriteLine(realEx);
                    throw;
                }
            }

            private void SendHelpid(string id)
            {
                QuareTix.MeteoSyn.Api.DomainEvents.Raise(new QuareTix.MeteoSyn.Api.SetHelpId { Id = id });
            }
    }
}
