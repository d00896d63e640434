//------------------------------------------------------------------------------
// Strongly-typed access to Resources.resx (embedded as QuareTix.MeteoSyn.Properties.Resources).
//------------------------------------------------------------------------------

namespace QuareTix.MeteoSyn.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("QuareTix.MeteoSyn.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string Bundesland {
            get {
                return ResourceManager.GetString("Bundesland", resourceCulture);
            }
        }

        internal static string CreateView_CreateView_MeteoSyn___Klimadaten_für_neuen_Standort_erzeugen {
            get {
                return ResourceManager.GetString("CreateView_CreateView_MeteoSyn___Klimadaten_für_neuen_Standort_erzeugen", resourceCulture);
            }
        }

        internal static string Datasource {
            get {
                return ResourceManager.GetString("Datasource", resourceCulture);
            }
        }

        internal static string Filename {
            get {
                return ResourceManager.GetString("Filename", resourceCulture);
            }
        }

        internal static string InterpolationPresenter_CreateWbvInBackground_Calling_Webservice {
            get {
                return ResourceManager.GetString("InterpolationPresenter_CreateWbvInBackground_Calling_Webservice", resourceCulture);
            }
        }

        internal static string InterpolationPresenter_CreateWbvInBackground_Creating_WBV {
            get {
                return ResourceManager.GetString("InterpolationPresenter_CreateWbvInBackground_Creating_WBV", resourceCulture);
            }
        }

        internal static string InterpolationPresenter_CreateWbvInBackground_Klimadaten_konnten_nicht_erzeugt_werden_ {
            get {
                return ResourceManager.GetString("InterpolationPresenter_CreateWbvInBackground_Klimadaten_konnten_nicht_erzeugt_werden_", resourceCulture);
            }
        }

        internal static string InterpolationPresenter_CreateWbvInBackground_Moving_WBV {
            get {
                return ResourceManager.GetString("InterpolationPresenter_CreateWbvInBackground_Moving_WBV", resourceCulture);
            }
        }

        internal static string InterpolationPresenter_ShowDataInput_Station {
            get {
                return ResourceManager.GetString("InterpolationPresenter_ShowDataInput_Station", resourceCulture);
            }
        }

        internal static string Latitude {
            get {
                return ResourceManager.GetString("Latitude", resourceCulture);
            }
        }

        internal static string Longitude {
            get {
                return ResourceManager.GetString("Longitude", resourceCulture);
            }
        }

        internal static string MeteoSynModul_initializeApplication_Es_sind_keine_Klimadaten_installiert_ {
            get {
                return ResourceManager.GetString("MeteoSynModul_initializeApplication_Es_sind_keine_Klimadaten_installiert_", resourceCulture);
            }
        }

        internal static string RS_Alle {
            get {
                return ResourceManager.GetString("RS_Alle", resourceCulture);
            }
        }

        internal static string RS_AlleQuellen {
            get {
                return ResourceManager.GetString("RS_AlleQuellen", resourceCulture);
            }
        }

        internal static string RS_AutoBackup {
            get {
                return ResourceManager.GetString("RS_AutoBackup", resourceCulture);
            }
        }

        internal static string RS_Backup {
            get {
                return ResourceManager.GetString("RS_Backup", resourceCulture);
            }
        }

        internal static string RS_BittePruefenSieIhreZugangsdaten {
            get {
                return ResourceManager.GetString("RS_BittePruefenSieIhreZugangsdaten", resourceCulture);
            }
        }

        internal static string RS_DB_CheckView_BackupInfo {
            get {
                return ResourceManager.GetString("RS_DB_CheckView_BackupInfo", resourceCulture);
            }
        }

        internal static string RS_DB_CheckView_CancelCaption {
            get {
                return ResourceManager.GetString("RS_DB_CheckView_CancelCaption", resourceCulture);
            }
        }

        internal static string RS_DB_CheckView_CompletedCheck {
            get {
                return ResourceManager.GetString("RS_DB_CheckView_CompletedCheck", resourceCulture);
            }
        }

        internal static string RS_DB_CheckView_DeleteHeadsup {
            get {
                return ResourceManager.GetString("RS_DB_CheckView_DeleteHeadsup", resourceCulture);
            }
        }

        internal static string RS_DB_CheckView_DeleteHeadsupCaption {
            get {
                return ResourceManager.GetString("RS_DB_CheckView_DeleteHeadsupCaption", resourceCulture);
            }
        }

        internal static string RS_DB_CheckView_Details {
            get {
                return ResourceManager.GetString("RS_DB_CheckView_Details", resourceCulture);
            }
        }

        internal static string RS_DB_CheckView_ExportLog {
            get {
                return ResourceManager.GetString("RS_DB_CheckView_ExportLog", resourceCulture);
            }
        }

        internal static string RS_DB_CheckView_ExportSuccessful {
            get {
                return ResourceManager.GetString("RS_DB_CheckView_ExportSuccessful", resourceCulture);
            }
        }

        internal static string RS_DB_CheckView_MiscError {
            get {
                return ResourceManager.GetString("RS_DB_CheckView_MiscError", resourceCulture);
            }
        }

        internal static string RS_DB_CheckView_Running {
            get {
                return ResourceManager.GetString("RS_DB_CheckView_Running", resourceCulture);
            }
        }

        internal static string RS_DB_CheckView_Setup {
            get {
                return ResourceManager.GetString("RS_DB_CheckView_Setup", resourceCulture);
            }
        }

        internal static string RS_DB_Finish {
            get {
                return ResourceManager.GetString("RS_DB_Finish", resourceCulture);
            }
        }

        internal static string RS_DB_ImportView_AnalyzeUnknown {
            get {
                return ResourceManager.GetString("RS_DB_ImportView_AnalyzeUnknown", resourceCulture);
            }
        }

        internal static string RS_DB_ImportView_NoBackupAvailable {
            get {
                return ResourceManager.GetString("RS_DB_ImportView_NoBackupAvailable", resourceCulture);
            }
        }

        internal static string RS_DB_Listview_Sources {
            get {
                return ResourceManager.GetString("RS_DB_Listview_Sources", resourceCulture);
            }
        }

        internal static string RS_DB_NotDeletedCauseSelected {
            get {
                return ResourceManager.GetString("RS_DB_NotDeletedCauseSelected", resourceCulture);
            }
        }

        internal static string RS_DB_Recommended {
            get {
                return ResourceManager.GetString("RS_DB_Recommended", resourceCulture);
            }
        }

        internal static string RS_DB_Report_Finished {
            get {
                return ResourceManager.GetString("RS_DB_Report_Finished", resourceCulture);
            }
        }

        internal static string RS_DB_Report_GeneralInfo {
            get {
                return ResourceManager.GetString("RS_DB_Report_GeneralInfo", resourceCulture);
            }
        }

        internal static string RS_DB_Report_Mode1Descr {
            get {
                return ResourceManager.GetString("RS_DB_Report_Mode1Descr", resourceCulture);
            }
        }

        internal static string RS_DB_Report_Mode1Name {
            get {
                return ResourceManager.GetString("RS_DB_Report_Mode1Name", resourceCulture);
            }
        }

        internal static string RS_DB_Report_Mode2Descr {
            get {
                return ResourceManager.GetString("RS_DB_Report_Mode2Descr", resourceCulture);
            }
        }

        internal static string RS_DB_Report_Mode2Name {
            get {
                return ResourceManager.GetString("RS_DB_Report_Mode2Name", resourceCulture);
            }
        }

        internal static string RS_DB_Report_Mode3Descr {
            get {
                return ResourceManager.GetString("RS_DB_Report_Mode3Descr", resourceCulture);
            }
        }

        internal static string RS_DB_Report_Mode3Name {
            get {
                return ResourceManager.GetString("RS_DB_Report_Mode3Name", resourceCulture);
            }
        }

        internal static string RS_DB_Report_Mode4Descr {
            get {
                return ResourceManager.GetString("RS_DB_Report_Mode4Descr", resourceCulture);
            }
        }

        internal static string RS_DB_Report_Mode4Name {
            get {
                return ResourceManager.GetString("RS_DB_Report_Mode4Name", resourceCulture);
            }
        }

        internal static string RS_DB_Report_Mode5Descr {
            get {
                return ResourceManager.GetString("RS_DB_Report_Mode5Descr", resourceCulture);
            }
        }

        internal static string RS_DB_Report_Mode5Name {
            get {
                return ResourceManager.GetString("RS_DB_Report_Mode5Name", resourceCulture);
            }
        }

        internal static string RS_DB_Report_Phase1 {
            get {
                return ResourceManager.GetString("RS_DB_Report_Phase1", resourceCulture);
            }
        }

        internal static string RS_DB_Report_Phase2 {
            get {
                return ResourceManager.GetString("RS_DB_Report_Phase2", resourceCulture);
            }
        }

        internal static string RS_DB_Report_Phase3 {
            get {
                return ResourceManager.GetString("RS_DB_Report_Phase3", resourceCulture);
            }
        }

        internal static string RS_DB_Report_Phase4 {
            get {
                return ResourceManager.GetString("RS_DB_Report_Phase4", resourceCulture);
            }
        }

        internal static string RS_DB_Report_SummaryCharttitle {
            get {
                return ResourceManager.GetString("RS_DB_Report_SummaryCharttitle", resourceCulture);
            }
        }

        internal static string RS_DB_Report_SummaryCharttitleNoActions {
            get {
                return ResourceManager.GetString("RS_DB_Report_SummaryCharttitleNoActions", resourceCulture);
            }
        }

        internal static string RS_DB_Report_SummaryDeletedDb {
            get {
                return ResourceManager.GetString("RS_DB_Report_SummaryDeletedDb", resourceCulture);
            }
        }

        internal static string RS_DB_Report_SummaryDeletedFile {
            get {
                return ResourceManager.GetString("RS_DB_Report_SummaryDeletedFile", resourceCulture);
            }
        }

        internal static string RS_DB_Report_SummaryErrors {
            get {
                return ResourceManager.GetString("RS_DB_Report_SummaryErrors", resourceCulture);
            }
        }

        internal static string RS_DB_Report_SummaryImported {
            get {
                return ResourceManager.GetString("RS_DB_Report_SummaryImported", resourceCulture);
            }
        }

        internal static string RS_DB_Report_SummaryUpdated {
            get {
                return ResourceManager.GetString("RS_DB_Report_SummaryUpdated", resourceCulture);
            }
        }

        internal static string RS_DB_Report_SummaryWarnings {
            get {
                return ResourceManager.GetString("RS_DB_Report_SummaryWarnings", resourceCulture);
            }
        }

        internal static string RS_DownloadingPVGISTMYData {
            get {
                return ResourceManager.GetString("RS_DownloadingPVGISTMYData", resourceCulture);
            }
        }

        internal static string RS_DownloadingSolarAnywhereTMYData {
            get {
                return ResourceManager.GetString("RS_DownloadingSolarAnywhereTMYData", resourceCulture);
            }
        }

        internal static string RS_DownloadingSolcastTMYData {
            get {
                return ResourceManager.GetString("RS_DownloadingSolcastTMYData", resourceCulture);
            }
        }

        internal static string RS_DownloadingTMYDataFromAPI {
            get {
                return ResourceManager.GetString("RS_DownloadingTMYDataFromAPI", resourceCulture);
            }
        }

        internal static string RS_Fehler {
            get {
                return ResourceManager.GetString("RS_Fehler", resourceCulture);
            }
        }

        internal static string RS_LowConfidence {
            get {
                return ResourceManager.GetString("RS_LowConfidence", resourceCulture);
            }
        }

        internal static string RS_NothingFound {
            get {
                return ResourceManager.GetString("RS_NothingFound", resourceCulture);
            }
        }

        internal static string RS_NutzerBackup {
            get {
                return ResourceManager.GetString("RS_NutzerBackup", resourceCulture);
            }
        }

        internal static string RS_PVGISFehlendeTemperatur {
            get {
                return ResourceManager.GetString("RS_PVGISFehlendeTemperatur", resourceCulture);
            }
        }

        internal static string RS_PVGISModellierung {
            get {
                return ResourceManager.GetString("RS_PVGISModellierung", resourceCulture);
            }
        }

        internal static string RS_ProcessingSolcastUserDetails {
            get {
                return ResourceManager.GetString("RS_ProcessingSolcastUserDetails", resourceCulture);
            }
        }

        internal static string RS_SelektierteDateiZumLoeschenVorgeschlagen {
            get {
                return ResourceManager.GetString("RS_SelektierteDateiZumLoeschenVorgeschlagen", resourceCulture);
            }
        }

        internal static string RS_SelektierteDateiZumLoeschenVorgeschlagenTitel {
            get {
                return ResourceManager.GetString("RS_SelektierteDateiZumLoeschenVorgeschlagenTitel", resourceCulture);
            }
        }

        internal static string RS_SolarAnywhereGebenSieEinenApiKeyEin {
            get {
                return ResourceManager.GetString("RS_SolarAnywhereGebenSieEinenApiKeyEin", resourceCulture);
            }
        }

        internal static string RS_SolcastGebenSieIhreAnmeldedatenEin {
            get {
                return ResourceManager.GetString("RS_SolcastGebenSieIhreAnmeldedatenEin", resourceCulture);
            }
        }

        internal static string RS_TmyDownloadFehlgeschlagen {
            get {
                return ResourceManager.GetString("RS_TmyDownloadFehlgeschlagen", resourceCulture);
            }
        }

        internal static string RS_TmyDownloadFehlgeschlagenAppendix {
            get {
                return ResourceManager.GetString("RS_TmyDownloadFehlgeschlagenAppendix", resourceCulture);
            }
        }

        internal static string RS_WebserviceNotAvailable {
            get {
                return ResourceManager.GetString("RS_WebserviceNotAvailable", resourceCulture);
            }
        }

        internal static string RS_ZipNotFound {
            get {
                return ResourceManager.GetString("RS_ZipNotFound", resourceCulture);
            }
        }

        internal static string Standort {
            get {
                return ResourceManager.GetString("Standort", resourceCulture);
            }
        }

        internal static string Zeitraum_Bis {
            get {
                return ResourceManager.GetString("Zeitraum_Bis", resourceCulture);
            }
        }

        internal static string Zeitraum_Von {
            get {
                return ResourceManager.GetString("Zeitraum_Von", resourceCulture);
            }
        }

        internal static string no_country_selected {
            get {
                return ResourceManager.GetString("no_country_selected", resourceCulture);
            }
        }

        internal static string tbInfo_Text {
            get {
                return ResourceManager.GetString("tbInfo_Text", resourceCulture);
            }
        }

        internal static string zipcode {
            get {
                return ResourceManager.GetString("zipcode", resourceCulture);
            }
        }

        /// <summary>Image; null while the resources hold none.</summary>
        internal static System.Drawing.Bitmap ArrowsDown {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("ArrowsDown", resourceCulture);
            }
        }

        /// <summary>Image; null while the resources hold none.</summary>
        internal static System.Drawing.Bitmap DatabaseDonePng {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("DatabaseDonePng", resourceCulture);
            }
        }


        // The checks of the monthly values typed for a new location (DataImportPresenter)
        internal static string RS_WertFehlt {
            get {
                return ResourceManager.GetString("RS_WertFehlt", resourceCulture);
            }
        }

        internal static string RS_KeineZahl {
            get {
                return ResourceManager.GetString("RS_KeineZahl", resourceCulture);
            }
        }

        internal static string RS_WertAusserhalbDesBereichs {
            get {
                return ResourceManager.GetString("RS_WertAusserhalbDesBereichs", resourceCulture);
            }
        }
    }
}
