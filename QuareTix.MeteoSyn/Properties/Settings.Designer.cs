//------------------------------------------------------------------------------
// The program's settings: the colours that GuiConfigurator reads (Properties.Settings.Default).
// The first commit holds no values; these are plain blues and greys.
//------------------------------------------------------------------------------

namespace QuareTix.MeteoSyn.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("White")]
        public global::System.Drawing.Color BackColor {
            get {
                return ((global::System.Drawing.Color)(this["BackColor"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 51, 102")]
        public global::System.Drawing.Color DarkBlue {
            get {
                return ((global::System.Drawing.Color)(this["DarkBlue"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("235, 235, 235")]
        public global::System.Drawing.Color LightGrey {
            get {
                return ((global::System.Drawing.Color)(this["LightGrey"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("202, 213, 226")]
        public global::System.Drawing.Color SelectionBlue {
            get {
                return ((global::System.Drawing.Color)(this["SelectionBlue"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 102, 170")]
        public global::System.Drawing.Color ProgressbarColor {
            get {
                return ((global::System.Drawing.Color)(this["ProgressbarColor"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("225, 236, 247")]
        public global::System.Drawing.Color LightBlue {
            get {
                return ((global::System.Drawing.Color)(this["LightBlue"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("153, 180, 209")]
        public global::System.Drawing.Color MiddleBlue {
            get {
                return ((global::System.Drawing.Color)(this["MiddleBlue"]));
            }
        }
    }
}
