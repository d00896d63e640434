/*
 * Imports one EPW file. The injected converter reads it, the country of the first converted
 * location is replaced by an ISO3 code from the geo service and country model, and the importer
 * writes a WBV file from the converter's Hours. The location is imported only if that file is not
 * yet in the target folder and the location is not yet in the database. Each outcome is reported
 * through Message.
 */
namespace QuareTix.MeteoSyn.Api
{
    using System;
    using QuareTix.MeteoSyn.Api.Properties;

    public class EpwImportManager : IImportManager
    {
        #region IImportMeteoFiles
        private readonly IClimaConverter _fileConverter;
        private readonly ILocationImporter _importer;
        private readonly IGeoWebServices _geoservice;
        private readonly ICountryModel _countryModel;

        public EpwImportManager(IClimaConverter converter, ILocationImporter importer, IGeoWebServices geoWebServices, ICountryModel countryModel)
        {
            _importer = importer;
            _geoservice = geoWebServices;
            _countryModel = countryModel;
            _fileConverter = converter;
        }
        #region ILog
        public static log4net.ILog Log = log4net.LogManager.GetLogger(typeof(EpwImportManager));
        #endregion

        /// <summary>
        /// Returns a new EpwConverter on each read; Convert and ConvertFile use the injected one.
        /// </summary>
        public IClimaConverter ClimaConverter
        {
            get
            {
                return new EpwConverter();
            }
        }


        public string DisplayText
        {
            get { return Resources.MeteonormImportManager_DisplayText_Meteonorm___Dateien; }
        }

        public string ExtensionFilter
        {
            get { return "Energy Plus (*.epw)|*.epw"; }
        }

        public string Message { get; set; }
        
        #endregion

        public bool Convert(string file)
        {
            try
            {
                if (!_fileConverter.ConvertFile(file))
                {
                    Message = Resources.Konvertieren_fehlgeschlagen_Formatfehler_;
                    return false;
                }
                // Only the first converted location is imported, and it is the one the converter
                // just produced.
                var converted = _fileConverter.ConvertedLocations[0];
                //replace country with CountryCode iso3 from isocode
                string isoCode = _geoservice.GetCountryCode(converted.location);
                // The geo service supplies a two-letter code, which the country model maps to
                // three letters.
                converted.location.Country = _countryModel.Iso2ToIso3(isoCode);
                
                // The location is passed by ref, so the importer may replace it before the checks
                // below.
                if (!_importer.CreateWBV(ref converted.location, _fileConverter.Hours))
                {
                    Message = Resources.Wbv_File_konnte_nicht_erzeugt_werden;
                    return false;
                }
                if (_importer.FileIsInMeteoFolder(_importer.Wbv))
                {
                    Message = string.Format(Resources.File__0__ist_schon_im_Zielordner, _importer.Wbv);
                    return false;
                }
                if (_importer.LocationIsInDatabase(converted.location))
                {
                    Message = string.Format(Resources._0__ist_schon_in_der_Datenbank, _importer.Wbv);
                    return false;
                }
                if (!_importer.ImportLocation(_importer.Wbv, converted.location, false))
                {
                    Message = string.Format(Resources.WbvLocationModel_ImportWbv_import_failed, _importer.Wbv);
                    return false;
                }
                Message = Messages.FileIstImportiert;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, e.g. a first line that is no EPW header, is logged at debug level
                // and answered as a format error.
                Log.Debug("error converting epw file " + file,ex);
                Message = Resources.Konvertieren_fehlgeschlagen_Formatfehler_;
                return false;
            }
        }

        /// <summary>
        /// A shorter path that imports the given file itself, with no country mapping and no WBV
        /// file. It sets no Message, and its exceptions are not caught.
        /// </summary>
        public bool ConvertFile(string file)
        {
            if (!_fileConverter.ConvertFile(file))
            {
                return false;
            }
            Location w = _fileConverter.ConvertedLocations[0].location;
            if (_importer.LocationIsInDatabase(w))
            {
                return false;
            }
            if (!_importer.ImportLocation(file, w, false))
            {
                return false;
            }
            return true;
        }
    }
}
