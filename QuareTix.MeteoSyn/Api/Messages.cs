/*
 * Exposes localized message texts from the project resources as public static fields. The fields
 * are not readonly, so any code can replace a text for the whole process.
 */
using QuareTix.MeteoSyn.Api.Properties;

namespace QuareTix.MeteoSyn.Api
{
    public class Messages
    {
        /// <summary>
        /// Each value is read once, when the type is first used; a later change of resource culture
        /// does not refresh these fields.
        /// </summary>
        public static string FehlendeInformation = Resources.Fehlende_Informationen_konnten_nicht_ermittelt_werden;
        public static string FehlerBeimImport = Resources.Messages_FehlerBeimImport_Während_des_Imports_ist_ein_Fehler_aufgetreten;
        public static string FileExistiertSchon = Resources.Messages_FileExistiertSchon_Das_ausgewählte_File_ist_schon_im_MeteoSyn___Ordner;
        public static string FileIstGesperrt = Resources.Messages_FileIstGesperrt_Das_File__0__wird_von_einer_anderen_Anwendung_verwendet;
        public static string FileIstImportiert = Resources.Messages_FileIstImportiert_Das_File_ist_importiert;
        /// <summary>
        /// FileExistiertSchon and FileIstSchonImOrdner read the same resource entry, so both hold
        /// the same text.
        /// </summary>
        public static string FileIstSchonImOrdner = Resources.Messages_FileExistiertSchon_Das_ausgewählte_File_ist_schon_im_MeteoSyn___Ordner;
        public static string FileIstSchonInDerDatenbank = Resources.Messages_FileIstSchonInDerDatenbank_Das_ausgewählte_File_ist_schon_in_der_Datenbank;
        public static string FileKonnteNichtErzeugtWerden = Resources.Wbv_File_konnte_nicht_erzeugt_werden;
        public static string FileNichtGefunden = Resources.Messages_FileNichtGefunden_Das_File__0__existiert_nicht;
        public static string FormatFehler = Resources.Messages_FormatFehler_Das_ausgewählte_File_ist_nicht_im_korrekten_Format;
        public static string KeinFileAngegeben = Resources.Messages_KeinFileAngegeben_Es_wurde_kein_File_angegeben;
    }
}
