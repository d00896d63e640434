namespace QuareTix.Common.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuareTix.Common.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Das Bild muss im Pixelformat Format32bppArgb vorliegen..
        /// </summary>
        internal static string RS_BitmapFormat {
            get {
                return ResourceManager.GetString("RS_BitmapFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fehler.
        /// </summary>
        internal static string RS_Fehler {
            get {
                return ResourceManager.GetString("RS_Fehler", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Kein Einheitensystem mit der ID {0} bekannt..
        /// </summary>
        internal static string RS_GuidNoMatch {
            get {
                return ResourceManager.GetString("RS_GuidNoMatch", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ja.
        /// </summary>
        internal static string RS_Ja {
            get {
                return ResourceManager.GetString("RS_Ja", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Kein Einheitensystem mit dem Namen {0} bekannt..
        /// </summary>
        internal static string RS_KeinEinheitensystemName {
            get {
                return ResourceManager.GetString("RS_KeinEinheitensystemName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Nein.
        /// </summary>
        internal static string RS_Nein {
            get {
                return ResourceManager.GetString("RS_Nein", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to www.vendor-site.example.
        /// </summary>
        internal static string RS_URLGardazo {
            get {
                return ResourceManager.GetString("RS_URLGardazo", resourceCulture);
            }
        }
    }
}
