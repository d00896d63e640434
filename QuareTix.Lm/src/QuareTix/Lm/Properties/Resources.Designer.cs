namespace QuareTix.Lm.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuareTix.Lm.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AllreadyRegistered {
            get {
                return ResourceManager.GetString("AllreadyRegistered", resourceCulture);
            }
        }
        
        internal static string Bitte_bestätigen_oder_abbrechen_ {
            get {
                return ResourceManager.GetString("Bitte bestätigen oder abbrechen.", resourceCulture);
            }
        }
        
        internal static string BuyCommand_BuyCommand_Kaufen {
            get {
                return ResourceManager.GetString("BuyCommand_BuyCommand_Kaufen", resourceCulture);
            }
        }
        
        internal static string CancelCommand_CancelCommand_Abbrechen {
            get {
                return ResourceManager.GetString("CancelCommand_CancelCommand_Abbrechen", resourceCulture);
            }
        }
        
        internal static string CpManager_CpManager_Bitte_importieren_Sie_die_erhaltene_Datei_im_Registrierungsdialog {
            get {
                return ResourceManager.GetString("CpManager_CpManager_Bitte_importieren_Sie_die_erhaltene_Datei_im_Registr" +
                        "ierungsdialog", resourceCulture);
            }
        }
        
        internal static string CpManager_ValidateSilent_Validate_for_ {
            get {
                return ResourceManager.GetString("CpManager_ValidateSilent_Validate for ", resourceCulture);
            }
        }
        
        internal static string Das_Programm_ist_registriert {
            get {
                return ResourceManager.GetString("Das Programm ist registriert", resourceCulture);
            }
        }
        
        internal static string das_Programm_started_im_Demomode {
            get {
                return ResourceManager.GetString("das Programm started im Demomode", resourceCulture);
            }
        }
        
        internal static string Der_Testzeitraum_ist_abgelaufen {
            get {
                return ResourceManager.GetString("Der Testzeitraum ist abgelaufen", resourceCulture);
            }
        }
        
        internal static string Der_Testzeitraum_läuft_heute_ab {
            get {
                return ResourceManager.GetString("Der Testzeitraum läuft heute ab.", resourceCulture);
            }
        }
        
        internal static string Die_Seriennummer_ist_freigegeben {
            get {
                return ResourceManager.GetString("Die Seriennummer ist freigegeben", resourceCulture);
            }
        }
        
        internal static string Die_Seriennummer_ist_freigegeben_detail {
            get {
                return ResourceManager.GetString("Die Seriennummer ist freigegeben detail", resourceCulture);
            }
        }
        
        internal static string Die_Zeitversion_ist_abgelaufen {
            get {
                return ResourceManager.GetString("Die Zeitversion ist abgelaufen", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap error {
            get {
                object obj = ResourceManager.GetObject("error", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap error_32x32 {
            get {
                object obj = ResourceManager.GetObject("error_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Es_ist_ein_Fehler_aufgetreten {
            get {
                return ResourceManager.GetString("Es ist ein Fehler aufgetreten", resourceCulture);
            }
        }
        
        internal static string Import {
            get {
                return ResourceManager.GetString("Import", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap meldungen_info {
            get {
                object obj = ResourceManager.GetObject("meldungen-info", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pv_WizModernImage_IS {
            get {
                object obj = ResourceManager.GetObject("pv.WizModernImage.IS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string RegisterCommand_RegisterCommand_Registrieren {
            get {
                return ResourceManager.GetString("RegisterCommand_RegisterCommand_Registrieren", resourceCulture);
            }
        }
        
        internal static string RegistrationSuccess {
            get {
                return ResourceManager.GetString("RegistrationSuccess", resourceCulture);
            }
        }
        
        internal static string Registriere_____ {
            get {
                return ResourceManager.GetString("Registriere ...", resourceCulture);
            }
        }
        
        internal static string Registrierung_ist_fehlgeschlagen {
            get {
                return ResourceManager.GetString("Registrierung ist fehlgeschlagen.", resourceCulture);
            }
        }
        
        internal static string RS_Bestätigung {
            get {
                return ResourceManager.GetString("RS_Bestätigung", resourceCulture);
            }
        }
        
        internal static string RS_BitteWendenSieSichAnDenSupport {
            get {
                return ResourceManager.GetString("RS_BitteWendenSieSichAnDenSupport", resourceCulture);
            }
        }
        
        internal static string RS_DasProgrammKannNichtGestartetWerden {
            get {
                return ResourceManager.GetString("RS_DasProgrammKannNichtGestartetWerden", resourceCulture);
            }
        }
        
        internal static string RS_DeregistrierungIstFehlgeschlagen {
            get {
                return ResourceManager.GetString("RS_DeregistrierungIstFehlgeschlagen", resourceCulture);
            }
        }
        
        internal static string RS_DieSN_istGesperrt {
            get {
                return ResourceManager.GetString("RS_DieSN_istGesperrt", resourceCulture);
            }
        }
        
        internal static string RS_DieSN_istUngueltig {
            get {
                return ResourceManager.GetString("RS_DieSN_istUngueltig", resourceCulture);
            }
        }
        
        internal static string RS_FuerEineErneuteFreigabeWendenSieSichBitteAnUnserSalesTeamUnter_sales_bravomex_com {
            get {
                return ResourceManager.GetString("RS_FuerEineErneuteFreigabeWendenSieSichBitteAnUnserSalesTeamUnter_sales@va" +
                        "lentinsoftware.com", resourceCulture);
            }
        }
        
        internal static string RS_Information {
            get {
                return ResourceManager.GetString("RS_Information", resourceCulture);
            }
        }
        
        internal static string RS_SeriennummerFreigeben {
            get {
                return ResourceManager.GetString("RS_SeriennummerFreigeben", resourceCulture);
            }
        }
        
        internal static string RS_SeriennummerKopieren {
            get {
                return ResourceManager.GetString("RS_SeriennummerKopieren", resourceCulture);
            }
        }
        
        internal static string RS_SieHabenDieSeriennummerVorKurzenSchonEinmalFreigegeben {
            get {
                return ResourceManager.GetString("RS_SieHabenDieSeriennummerVorKurzenSchonEinmalFreigegeben", resourceCulture);
            }
        }
        
        internal static string RS_Wartung_Ist_Abgelaufen {
            get {
                return ResourceManager.GetString("RS_Wartung_Ist_Abgelaufen", resourceCulture);
            }
        }
        
        internal static string RS_Weiter {
            get {
                return ResourceManager.GetString("RS_Weiter", resourceCulture);
            }
        }
        
        internal static string RS_WollenSieDieSeriennummerWirklichFreigeben_DasPorgrammKannDannNichtMehrAufDiesemRechnerBenutztWerden {
            get {
                return ResourceManager.GetString("RS_WollenSieDieSeriennummerWirklichFreigeben_DasPorgrammKannDannNichtMehrA" +
                        "ufDiesemRechnerBenutztWerden", resourceCulture);
            }
        }
        
        internal static string SerialBlocked {
            get {
                return ResourceManager.GetString("SerialBlocked", resourceCulture);
            }
        }
        
        internal static string SerialUnknown {
            get {
                return ResourceManager.GetString("SerialUnknown", resourceCulture);
            }
        }
        
        internal static string ServerCallFailed {
            get {
                return ResourceManager.GetString("ServerCallFailed", resourceCulture);
            }
        }
        
        internal static string Sie_haben_noch__0__Tage_zum_Testen_der_Software {
            get {
                return ResourceManager.GetString("Sie haben noch   0   Tage zum Testen der Software.", resourceCulture);
            }
        }
        
        internal static string StartCommand_StartCommand_Starten {
            get {
                return ResourceManager.GetString("StartCommand_StartCommand_Starten", resourceCulture);
            }
        }
        
        internal static string StartProgrammCommand_StartProgrammCommand_Registrieren {
            get {
                return ResourceManager.GetString("StartProgrammCommand_StartProgrammCommand_Registrieren", resourceCulture);
            }
        }
        
        internal static string TimeVersionEnded {
            get {
                return ResourceManager.GetString("TimeVersionEnded", resourceCulture);
            }
        }
        
        internal static string TimeVersionEnds {
            get {
                return ResourceManager.GetString("TimeVersionEnds", resourceCulture);
            }
        }
        
        internal static string TrialTimeFaq {
            get {
                return ResourceManager.GetString("TrialTimeFaq", resourceCulture);
            }
        }
        
        internal static string webshop {
            get {
                return ResourceManager.GetString("webshop", resourceCulture);
            }
        }
        
        internal static string FilePoerator_Licence_files {
            get {
                return ResourceManager.GetString("FilePoerator_Licence_files", resourceCulture);
            }
        }
        
        internal static string RS_BitteGebenSieDieseIDAn {
            get {
                return ResourceManager.GetString("RS_BitteGebenSieDieseIDAn", resourceCulture);
            }
        }
        
        internal static string RS_UmHilfeZuBekommen {
            get {
                return ResourceManager.GetString("RS_UmHilfeZuBekommen", resourceCulture);
            }
        }
    }
}
