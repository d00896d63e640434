//------------------------------------------------------------------------------
// Strongly-typed access to Resources.resx (embedded as QuareTix.MeteoSyn.Api.Properties.Resources).
//------------------------------------------------------------------------------

namespace QuareTix.MeteoSyn.Api.Properties {
    using System;


    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("QuareTix.MeteoSyn.Api.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string DWD_Dateien {
            get {
                return ResourceManager.GetString("DWD_Dateien", resourceCulture);
            }
        }

        internal static string Datenimport_ist_gescheitert {
            get {
                return ResourceManager.GetString("Datenimport_ist_gescheitert", resourceCulture);
            }
        }

        internal static string Fehlende_Informationen_konnten_nicht_ermittelt_werden {
            get {
                return ResourceManager.GetString("Fehlende_Informationen_konnten_nicht_ermittelt_werden", resourceCulture);
            }
        }

        internal static string FehlerKlimadatenImport {
            get {
                return ResourceManager.GetString("FehlerKlimadatenImport", resourceCulture);
            }
        }

        internal static string FehlerKlimdatenImportSpezifisch {
            get {
                return ResourceManager.GetString("FehlerKlimdatenImportSpezifisch", resourceCulture);
            }
        }

        internal static string FileHelper_GetFilesRecursive_Path_not_Found {
            get {
                return ResourceManager.GetString("FileHelper_GetFilesRecursive_Path_not_Found", resourceCulture);
            }
        }

        internal static string File__0__ist_schon_im_Zielordner {
            get {
                return ResourceManager.GetString("File__0__ist_schon_im_Zielordner", resourceCulture);
            }
        }

        internal static string File_eingelesen {
            get {
                return ResourceManager.GetString("File_eingelesen", resourceCulture);
            }
        }

        internal static string IrradiationUnit_MJ_m2 {
            get {
                return ResourceManager.GetString("IrradiationUnit_MJ_m2", resourceCulture);
            }
        }

        internal static string IrradiationUnit_W_m2 {
            get {
                return ResourceManager.GetString("IrradiationUnit_W_m2", resourceCulture);
            }
        }

        internal static string IrradiationUnit_Wh_m2 {
            get {
                return ResourceManager.GetString("IrradiationUnit_Wh_m2", resourceCulture);
            }
        }

        internal static string IrradiationUnit_Whd_m2 {
            get {
                return ResourceManager.GetString("IrradiationUnit_Whd_m2", resourceCulture);
            }
        }

        internal static string IrradiationUnit_kJd_m2 {
            get {
                return ResourceManager.GetString("IrradiationUnit_kJd_m2", resourceCulture);
            }
        }

        internal static string IrradiationUnit_kWh_m2 {
            get {
                return ResourceManager.GetString("IrradiationUnit_kWh_m2", resourceCulture);
            }
        }

        internal static string Konvertieren_fehlgeschlagen_Formatfehler_ {
            get {
                return ResourceManager.GetString("Konvertieren_fehlgeschlagen_Formatfehler_", resourceCulture);
            }
        }

        internal static string KoordinatenWurdenAutomatischUmgewandelt {
            get {
                return ResourceManager.GetString("KoordinatenWurdenAutomatischUmgewandelt", resourceCulture);
            }
        }

        internal static string Messages_FehlerBeimImport_Während_des_Imports_ist_ein_Fehler_aufgetreten {
            get {
                return ResourceManager.GetString("Messages_FehlerBeimImport_Während_des_Imports_ist_ein_Fehler_aufgetreten", resourceCulture);
            }
        }

        internal static string Messages_FileExistiertSchon_Das_ausgewählte_File_ist_schon_im_MeteoSyn___Ordner {
            get {
                return ResourceManager.GetString("Messages_FileExistiertSchon_Das_ausgewählte_File_ist_schon_im_MeteoSyn___Ordner", resourceCulture);
            }
        }

        internal static string Messages_FileIstGesperrt_Das_File__0__wird_von_einer_anderen_Anwendung_verwendet {
            get {
                return ResourceManager.GetString("Messages_FileIstGesperrt_Das_File__0__wird_von_einer_anderen_Anwendung_verwendet", resourceCulture);
            }
        }

        internal static string Messages_FileIstImportiert_Das_File_ist_importiert {
            get {
                return ResourceManager.GetString("Messages_FileIstImportiert_Das_File_ist_importiert", resourceCulture);
            }
        }

        internal static string Messages_FileIstSchonInDerDatenbank_Das_ausgewählte_File_ist_schon_in_der_Datenbank {
            get {
                return ResourceManager.GetString("Messages_FileIstSchonInDerDatenbank_Das_ausgewählte_File_ist_schon_in_der_Datenbank", resourceCulture);
            }
        }

        internal static string Messages_FileNichtGefunden_Das_File__0__existiert_nicht {
            get {
                return ResourceManager.GetString("Messages_FileNichtGefunden_Das_File__0__existiert_nicht", resourceCulture);
            }
        }

        internal static string Messages_FormatFehler_Das_ausgewählte_File_ist_nicht_im_korrekten_Format {
            get {
                return ResourceManager.GetString("Messages_FormatFehler_Das_ausgewählte_File_ist_nicht_im_korrekten_Format", resourceCulture);
            }
        }

        internal static string Messages_KeinFileAngegeben_Es_wurde_kein_File_angegeben {
            get {
                return ResourceManager.GetString("Messages_KeinFileAngegeben_Es_wurde_kein_File_angegeben", resourceCulture);
            }
        }

        internal static string MeteonormImportManager_DisplayText_Meteonorm___Dateien {
            get {
                return ResourceManager.GetString("MeteonormImportManager_DisplayText_Meteonorm___Dateien", resourceCulture);
            }
        }

        internal static string Meteonormaufruf_gescheitert {
            get {
                return ResourceManager.GetString("Meteonormaufruf_gescheitert", resourceCulture);
            }
        }

        internal static string RS_EsWirdEmpfohlenIhreDatenbankMindestensEinmalZuPruefen {
            get {
                return ResourceManager.GetString("RS_EsWirdEmpfohlenIhreDatenbankMindestensEinmalZuPruefen", resourceCulture);
            }
        }

        internal static string RS_IhreMeteoSynDatenbankIstAufReadOnlyGesetzt {
            get {
                return ResourceManager.GetString("RS_IhreMeteoSynDatenbankIstAufReadOnlyGesetzt", resourceCulture);
            }
        }

        internal static string RS_IhreMeteoSynDatenbankKannNichtGefundenWerden {
            get {
                return ResourceManager.GetString("RS_IhreMeteoSynDatenbankKannNichtGefundenWerden", resourceCulture);
            }
        }

        internal static string RS_IhreMeteoSynDatenbankWurdeNachEinemFehlerWiederhergestellt {
            get {
                return ResourceManager.GetString("RS_IhreMeteoSynDatenbankWurdeNachEinemFehlerWiederhergestellt", resourceCulture);
            }
        }

        internal static string RS_NothingFound {
            get {
                return ResourceManager.GetString("RS_NothingFound", resourceCulture);
            }
        }

        internal static string RS_TooManyRequests {
            get {
                return ResourceManager.GetString("RS_TooManyRequests", resourceCulture);
            }
        }

        internal static string RS_WebserviceNotAvailable {
            get {
                return ResourceManager.GetString("RS_WebserviceNotAvailable", resourceCulture);
            }
        }

        internal static string Standort_0_ist_schon_in_der_Datenbank {
            get {
                return ResourceManager.GetString("Standort_0_ist_schon_in_der_Datenbank", resourceCulture);
            }
        }

        internal static string WarnungUngueltigeZeitzone {
            get {
                return ResourceManager.GetString("WarnungUngueltigeZeitzone", resourceCulture);
            }
        }

        internal static string WbvImportManager_DisplayText_WBV___Dateien {
            get {
                return ResourceManager.GetString("WbvImportManager_DisplayText_WBV___Dateien", resourceCulture);
            }
        }

        internal static string WbvImportModel_ImportWbv_File_existiert_nicht {
            get {
                return ResourceManager.GetString("WbvImportModel_ImportWbv_File_existiert_nicht", resourceCulture);
            }
        }

        internal static string WbvImportModel_ImportWbv_Kein_gültiger_Pfad {
            get {
                return ResourceManager.GetString("WbvImportModel_ImportWbv_Kein_gültiger_Pfad", resourceCulture);
            }
        }

        internal static string WbvLocationModel_ImportWbv_Import_failed___File_allready_exists {
            get {
                return ResourceManager.GetString("WbvLocationModel_ImportWbv_Import_failed___File_allready_exists", resourceCulture);
            }
        }

        internal static string WbvLocationModel_ImportWbv_import_failed {
            get {
                return ResourceManager.GetString("WbvLocationModel_ImportWbv_import_failed", resourceCulture);
            }
        }

        internal static string WbvLocationModel_ImportWbv_import_successful {
            get {
                return ResourceManager.GetString("WbvLocationModel_ImportWbv_import_successful", resourceCulture);
            }
        }

        internal static string Wbv_File_konnte_nicht_erzeugt_werden {
            get {
                return ResourceManager.GetString("Wbv_File_konnte_nicht_erzeugt_werden", resourceCulture);
            }
        }

        internal static string _0_1_2_importiert {
            get {
                return ResourceManager.GetString("_0_1_2_importiert", resourceCulture);
            }
        }

        internal static string _0_1_importiert {
            get {
                return ResourceManager.GetString("_0_1_importiert", resourceCulture);
            }
        }

        internal static string _0__ist_schon_in_der_Datenbank {
            get {
                return ResourceManager.GetString("_0__ist_schon_in_der_Datenbank", resourceCulture);
            }
        }

        internal static string _0_importiert {
            get {
                return ResourceManager.GetString("_0_importiert", resourceCulture);
            }
        }

        internal static string kwhd_m2 {
            get {
                return ResourceManager.GetString("kwhd_m2", resourceCulture);
            }
        }

        internal static string kwhm_m2 {
            get {
                return ResourceManager.GetString("kwhm_m2", resourceCulture);
            }
        }

        internal static string mj_m2 {
            get {
                return ResourceManager.GetString("mj_m2", resourceCulture);
            }
        }

        internal static string w_m2 {
            get {
                return ResourceManager.GetString("w_m2", resourceCulture);
            }
        }

        internal static string whd_m2 {
            get {
                return ResourceManager.GetString("whd_m2", resourceCulture);
            }
        }
    }
}
