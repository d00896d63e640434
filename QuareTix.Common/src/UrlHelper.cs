/*
 * Opens vendor web pages with the system's default handler and checks whether a host resolves.
 * Each of the four page methods builds an http URL from a caller-supplied name and the two-letter
 * ISO language of the current thread's UI culture, then passes it to OpenWebLink. OpenWebLink
 * starts the URL through Process.Start and catches every exception, so no error reaches the
 * caller. IsHostAvailable does only a DNS lookup.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using QuareTix.Common.Properties;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;

namespace QuareTix.Common
{
    public static class UrlHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenWebLink(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Win32Exception ex)
            {
                // Only a Win32Exception with this exact ErrorCode is shown. Any other
                // Win32Exception is caught and dropped without a message.
                if (ex.ErrorCode == -2147467259)
                {
                    SimpleMessageBox.Show(ex.Message, Resources.RS_Fehler, MessageBoxButtons.OK,
                                          MessageBoxIcon.Hand);
                }
            }
            catch (Exception ex)
            {
                // Every exception that is not a Win32Exception is reported with the same error
                // caption and icon.
                SimpleMessageBox.Show(ex.Message, Resources.RS_Fehler, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenShopPage(string programGroupName)
        {
            var cultureInfo = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            OpenWebLink(string.Format("http://www.vendor-site.example/kaufen/{0}_{1}.html", programGroupName,
                                      cultureInfo));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenOrderFormPage(string programGroupName)
        {
            var cultureInfo = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            OpenWebLink(string.Format("http://vendor-site.example/kaufen/{0}_{1}_bestellung.html", programGroupName,
                                      cultureInfo));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenHomePage()
        {
            var cultureInfo = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            // The host comes from the RS_URLGardazo resource and the path is only the language
            // code, for example fr under a French UI culture.
            OpenWebLink(string.Format("http://{0}/{1}", Resources.RS_URLGardazo, cultureInfo));
        }

        /// <summary>
        ///   Zeigt die Produkt- oder Programmgruppen Webseite im Standardbrowser an.
        /// </summary>
        /// <param name = "programGroupName">
        ///   Die Programmgruppe, deren Webseite angezeigt werden soll.
        ///   Programmgruppen auf unseren Webseiten sind: "endenergiebedarf", "co2",
        ///   "gasrechner", "wasserrechner", "gebaeudetyp", "hausschluessel", "luftwechsel",
        ///   auf denen jeweils der entsprechende Berechnungsdialog bzw. ein Formular zur
        ///   Erzeugung einer TBL angeboten wird.
        /// </param>
        /// <example>
        ///   OpenProductLinePage("c02");
        /// </example>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenProductLinePage(string programGroupName)
        {
            var cultureInfo = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            OpenWebLink(string.Format("http://vendor-site.example/produktlinie/{0}_{1}.html", programGroupName,
                                      cultureInfo));
        }

        /// <summary>
        ///   Überprüft die Verfügbarkeit einer Webseite.
        /// </summary>
        /// <param name = "url">Die Webseite, deren Verfügbarkeit überprüft werden soll</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsHostAvailable(string url)
        {
            try
            {
                // GetHostEntry expects a host name or IP address. Its result is discarded, because
                // only whether resolution throws matters.
                Dns.GetHostEntry(url);
                return true;
            }
            catch
            {
                // Any failure, including a null argument or no network, maps to false. Callers
                // therefore cannot tell an unknown host from lost connectivity.
                return false;
            }
        }
    }
}
