namespace QuareTix.Common.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.9.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("255, 255, 255")]
        public global::System.Drawing.Color ColorBack {
            get {
                return ((global::System.Drawing.Color)(this["ColorBack"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("55, 55, 55")]
        public global::System.Drawing.Color ColorContent {
            get {
                return ((global::System.Drawing.Color)(this["ColorContent"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("120, 120, 120")]
        public global::System.Drawing.Color ColorDarkGrey {
            get {
                return ((global::System.Drawing.Color)(this["ColorDarkGrey"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("165, 165, 165")]
        public global::System.Drawing.Color ColorGrpBorder {
            get {
                return ((global::System.Drawing.Color)(this["ColorGrpBorder"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10, 71, 129")]
        public global::System.Drawing.Color ColorGrpCaption {
            get {
                return ((global::System.Drawing.Color)(this["ColorGrpCaption"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10, 71, 129")]
        public global::System.Drawing.Color ColorHeaderText {
            get {
                return ((global::System.Drawing.Color)(this["ColorHeaderText"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("236, 241, 242")]
        public global::System.Drawing.Color ColorLightGrey {
            get {
                return ((global::System.Drawing.Color)(this["ColorLightGrey"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("236, 241, 242")]
        public global::System.Drawing.Color ColorMenuStrip {
            get {
                return ((global::System.Drawing.Color)(this["ColorMenuStrip"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("91, 155, 213")]
        public global::System.Drawing.Color ColorMiddleBlue {
            get {
                return ((global::System.Drawing.Color)(this["ColorMiddleBlue"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("192, 222, 250")]
        public global::System.Drawing.Color ColorSelectionBlue {
            get {
                return ((global::System.Drawing.Color)(this["ColorSelectionBlue"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1, 99, 164")]
        public global::System.Drawing.Color ColorSplitt {
            get {
                return ((global::System.Drawing.Color)(this["ColorSplitt"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("165, 165, 165")]
        public global::System.Drawing.Color ColorTxtBorder {
            get {
                return ((global::System.Drawing.Color)(this["ColorTxtBorder"]));
            }
        }
    }
}
