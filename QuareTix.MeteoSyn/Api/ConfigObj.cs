/*
 * Builds the program's folder and file paths from one settable root folder, stores the map
 * provider in an ini file, and builds culture-specific help links. Every derived path is
 * recomputed on each access, so assigning GardazoPath moves all of them at once. MapProvider opens
 * the ini file on every get and set. HelpUrl instances combine a relative page path with the
 * shared help host when a link is requested.
 */
using System;
using System.IO;
using System.Threading;

namespace QuareTix.MeteoSyn.Api
{
    public class ConfigObj
    {
        public static string UserCreatedFilesSymbol = "(i)";

        /// <summary>
        /// Follows GardazoPath, the one data folder.
        /// </summary>
        public static string AlsavexConfigFile => Path.Combine(GardazoPath, "alsavex_config.ini");

        public static string BingKey => "YOUR_BING_MAPS_KEY";

        /// <summary>
        /// The ini section name that MapProvider reads from and writes to.
        /// </summary>
        public static string IniKey { get { return "MeteoSyn"; } }

        /// <summary>
        /// The program's data folder (MeteoSynConfig.DataDir), inside GardazoPath.
        /// </summary>
        public static string MeteoSynPath => Path.Combine(GardazoPath, "MeteoSyn") + Path.DirectorySeparatorChar;

        public static string WbvPath { get { return Path.Combine(MeteoSynPath, "wbv"); } }

        public static string DefaultUserDataBasePath { get { return Path.Combine(MeteoSynPath, "meteosyn5.sdf"); } }

        /// <summary>
        /// The path is nested through MeteoSynPath and WbvPath, giving
        /// &lt;GardazoPath&gt;/MeteoSyn/wbv/_userfiles. Path.Combine keeps MeteoSynPath's trailing
        /// separator from doubling.
        /// </summary>
        public static string WbvUserPath { get { return Path.Combine(WbvPath, "_userfiles"); } }

        public static int MapProvider
        {
            get
            {
                // A new helper is created on each read and nothing is cached, so an edit to the
                // file by anything else shows up on the next read.
                var config = new IniFileHelper(AlsavexConfigFile);
                // A missing or unreadable value gives map provider 0.
                return Helper.Int.Parse(config.ReadValue(IniKey, "Map")).ValueOrDefault(0);
            }
            set
            {
                var config = new IniFileHelper(AlsavexConfigFile);
                // The value is stored as a decimal string under the same section and key that the
                // getter parses.
                config.IniWriteValue(IniKey, "Map", value.ToString());
            }
        }


        /// <summary>
        /// The default root is under the common application data folder. Assign a new root before
        /// reading any path: because derived paths are computed on access, values read earlier keep
        /// the old root.
        /// </summary>
        public static string GardazoPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Gardazo DalreRel");

        /// <summary>
        /// CreateHelpUri reads this on every call, so changing it at runtime moves all help links.
        /// Any new value must still end in '/'.
        /// </summary>
        public static string MeteosynHelpHostUrl { get; set; } = "https://help.meteosyn.example/torriza/2025/";
        public static HelpUrl MeteoSynLandingPage { get; set; } = new HelpUrl { ID = 550, DE_URL = "de/navigationsseiten/anlagenart-klima-und-netz/meteosyn",                  ES_URL = "es/paginas/tipo-de-instalacion-clima-y-red/meteosyn",                  EN_URL = "en/pages/system-type-climate-and-grid/meteosyn/" };
        public static HelpUrl MeteoSynListViewInfo { get; set; } = new HelpUrl  { ID = 560, DE_URL = "de/navigationsseiten/anlagenart-klima-und-netz/meteosyn#liste",         ES_URL = "es/paginas/tipo-de-instalacion-clima-y-red/meteosyn/#lista",         EN_URL = "en/pages/system-type-climate-and-grid/meteosyn#list" };
        public static HelpUrl MeteoSynOptionViewInfo { get; set; } = new HelpUrl  { ID = 570, DE_URL = "de/navigationsseiten/anlagenart-klima-und-netz/meteosyn#optionen",      ES_URL = "es/paginas/tipo-de-instalacion-clima-y-red/meteosyn/#opciones",      EN_URL = "en/pages/system-type-climate-and-grid/meteosyn#options" };
        public static HelpUrl MeteoSynCreateLocationInfo { get; set; } = new HelpUrl { ID = 4030, DE_URL = "de/navigationsseiten/anlagenart-klima-und-netz/meteosyn#neuen-standort-erzeugen", ES_URL = "es/paginas/tipo-de-instalacion-clima-y-red/meteosyn/#crear-nueva-ubicacion",  EN_URL = "en/pages/system-type-climate-and-grid/meteosyn#create-new-location" };
        public static HelpUrl MeteoSynLocationDetailViewInfo { get; set; } = new HelpUrl { ID = 4040, DE_URL = "de/navigationsseiten/anlagenart-klima-und-netz/meteosyn-details", ES_URL = "es/paginas/tipo-de-instalacion-clima-y-red/meteosyn-detalles",  EN_URL = "en/pages/system-type-climate-and-grid/meteosyn-detail-view" };
        /// <summary>
        /// ES_URL and EN_URL hold the same path here, so Spanish and English cultures open the same
        /// page.
        /// </summary>
        public static HelpUrl MeteoSynLocationDatabaseCheckViewInfo { get; set; } = new HelpUrl { ID = 600, DE_URL = "de/navigationsseiten/anlagenart-klima-und-netz/meteosyn-db-checkup",                                                   ES_URL = "en/pages/system-type-climate-and-grid/meteosyn-db-checkup", EN_URL = "en/pages/system-type-climate-and-grid/meteosyn-db-checkup" };
        public static HelpUrl MeteoSynLocationDatabaseCheckExpertViewInfo { get; set; } = new HelpUrl { ID = 610, DE_URL = "de/navigationsseiten/anlagenart-klima-und-netz/meteosyn-db-checkup#expertenansicht",                           ES_URL = "en/pages/system-type-climate-and-grid/meteosyn-db-checkup#expert-view", EN_URL = "en/pages/system-type-climate-and-grid/meteosyn-db-checkup#expert-view" };



        /// <summary>
        /// Holds one relative page path per language. ID is stored but not used in building the
        /// link.
        /// </summary>
        public class HelpUrl
        {
            public int ID { get; set; }

            public string DE_URL { get; set; }

            public string ES_URL { get; set; }

            public string EN_URL { get; set; }

            /// <summary>
            /// The language is taken from the current thread's UI culture at call time. For
            /// example, "de-CH" gives "de" and so DE_URL, while "pt-BR" gives "pt" and falls back
            /// to EN_URL.
            /// </summary>
            public Uri CreateHelpUri()
            {
                string domain = ConfigObj.MeteosynHelpHostUrl;

                // German and Spanish UI cultures get their own pages; every other language falls
                // back to English.
                bool germany = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "de";
                bool spain = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "es";

                if(germany)
                {
                    // The host URL ends in '/', so paths are joined by plain concatenation without
                    // a leading slash.
                    return new Uri(domain + DE_URL);
                }
                else if(spain)
                {
                    return new Uri(domain + ES_URL);
                }
                else
                {
                    // A null path concatenates as empty, so the link becomes just the host URL.
                    return new Uri(domain + EN_URL);
                }
            }
        }
    }
}
