using System;
using log4net;
using QuareTix.MeteoSyn.Api.Properties;

namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// The import of an hourly file of the SolarGIS or TRY format, as the .dat import does:
    /// convert, complete the location, write the climate file, check for duplicates, then copy the
    /// file and save the location with the format's source.
    /// </summary>
    public abstract class HourlyFileImportManager : IImportManager
    {
        private readonly ILog Log;
        private readonly IClimaConverter _fileConverter;
        private readonly ILocationImporter _importer;
        private readonly string _source;

        protected HourlyFileImportManager(ILocationImporter importer, string source)
        {
            Log = LogManager.GetLogger(GetType());
            _importer = importer;
            _source = source;
            _fileConverter = ClimaConverter;
        }

        /// <summary>
        /// A new converter of the format that leaves the reason of a failure in Message.
        /// </summary>
        public abstract IClimaConverter ClimaConverter { get; }

        public string DisplayText
        {
            get { return Resources.MeteonormImportManager_DisplayText_Meteonorm___Dateien; }
        }

        public abstract string ExtensionFilter { get; }

        public string Message { get; set; }

        public bool Convert(string file)
        {
            try
            {
                if (!_fileConverter.ConvertFile(file))
                {
                    return FalseAndReport(Message);
                }
                var loc = _fileConverter.ConvertedLocations[0];
                if (!_importer.CompleteLocation(ref loc.location))
                {
                    return FalseAndReport(Resources.Fehlende_Informationen_konnten_nicht_ermittelt_werden);
                }
                loc.location.DSource = _source;
                if (!_importer.CreateWBV(ref loc.location, _fileConverter.Hours))
                {
                    return FalseAndReport(Resources.Wbv_File_konnte_nicht_erzeugt_werden);
                }
                if (_importer.FileIsInMeteoFolder(_importer.Wbv))
                {
                    return FalseAndReport(string.Format(Resources.File__0__ist_schon_im_Zielordner, _importer.Wbv));
                }
                if (_importer.LocationIsInDatabase(loc.location))
                {
                    return FalseAndReport(string.Format(Resources._0__ist_schon_in_der_Datenbank, loc.location.Name));
                }
                if (!_importer.ImportLocation(_importer.Wbv, loc.location, false))
                {
                    return FalseAndReport(Resources.WbvLocationModel_ImportWbv_import_failed);
                }
                Message = string.Format(Resources._0_importiert, loc.location.Name);
                SendMessage(Message);
                return true;
            }
            catch (Exception e)
            {
                Log.Debug("error in convert", e);
                return false;
            }
        }

        private bool FalseAndReport(string msg)
        {
            Message = msg;
            Log.Debug(msg);
            SendMessage(msg);
            return false;
        }

        private static void SendMessage(string msg)
        {
            DomainEvents.Raise(new SplashMessage { Message = msg });
            System.Threading.Thread.Sleep(200);
        }
    }
}
