/*
 * Imports one .dat climate file through a chain of checks, each of which stops the import with a
 * splash message and a false result on failure. Convert converts the file, completes the location
 * through ILocationImporter, tags its data source and writes a WBV file to the temp folder. It
 * then refuses files or locations already present, and finally copies and registers the WBV.
 * ConvertFile is a shorter path that registers the source file itself, without completing the
 * location or writing a WBV.
 */
using System;
using log4net;
using QuareTix.MeteoSyn.Api.Properties;

namespace QuareTix.MeteoSyn.Api
{
    public class DatImportManager : IImportManager
    {
        public static ILog Log = LogManager.GetLogger(typeof(DatImportManager));
        private readonly IClimaConverter _fileConverter;
        private readonly ILocationImporter _importer;

        public DatImportManager(IClimaConverter converter, ILocationImporter importer)
        {
            _importer = importer;
            _fileConverter = converter;
        }

        /// <summary>
        /// Returns a new DatFileConverter on every read, separate from the converter given to the
        /// constructor.
        /// </summary>
        public IClimaConverter ClimaConverter
        {
            get { return new DatFileConverter(); }
        }

        public string DisplayText
        {
            get { return Resources.MeteonormImportManager_DisplayText_Meteonorm___Dateien; }
        }

        public string ExtensionFilter
        {
            get { return @"Custom format (*.dat)|*.dat"; }
        }

        public string Message { get; set; }


        /// <summary>
        /// Message carries the outcome text for the caller; an exception from any step is only
        /// logged and leaves Message as it was.
        /// </summary>
        public bool Convert(string file)
        {
            try
            {
                if (!_fileConverter.ConvertFile(file))
                {
                    Message = Resources.Konvertieren_fehlgeschlagen_Formatfehler_;
                    return FalseAndReport(Resources.Konvertieren_fehlgeschlagen_Formatfehler_);
                }
                // The list has an entry only after a successful conversion; an empty list throws
                // and lands in the catch.
                var loc = _fileConverter.ConvertedLocations[0];
                // Passed by ref so the importer can change or replace the location object held by
                // loc.
                if (!_importer.CompleteLocation(ref loc.location))
                {
                    Message = Resources.Fehlende_Informationen_konnten_nicht_ermittelt_werden;
                    return FalseAndReport(Resources.Fehlende_Informationen_konnten_nicht_ermittelt_werden);
                }

                // The prefix is matched without regard to case and removed, e.g. "SolarGIS: Bern"
                // becomes "Bern" with source Solargis.
                if (loc.location.Name.StartsWith("solargis: ", StringComparison.OrdinalIgnoreCase))
                {
                    loc.location.Name = loc.location.Name.Substring("solargis: ".Length);
                    loc.location.DSource = "Solargis";
                }
                else
                {
                    loc.location.DSource = "Import";
                }

                if (!_importer.CreateWBV(ref loc.location, _fileConverter.Hours))
                {
                    return FalseAndReport(Resources.Wbv_File_konnte_nicht_erzeugt_werden);
                }
                // Checks whether the temp WBV's name already exists in the user WBV folder, where
                // ImportLocation would copy it.
                if (_importer.FileIsInMeteoFolder(_importer.Wbv))
                {
                    Message = String.Format(Resources.File__0__ist_schon_im_Zielordner, _importer.Wbv);
                    return FalseAndReport(
                        String.Format(Resources.File__0__ist_schon_im_Zielordner,
                            _importer.Wbv));
                }
                if (_importer.LocationIsInDatabase(loc.location))
                {
                    Message = String.Format(Resources._0__ist_schon_in_der_Datenbank, loc.location.Name);
                    return FalseAndReport(
                            String.Format(Resources._0__ist_schon_in_der_Datenbank, loc.location.Name));
                }
                // With false as the last argument, the temp WBV is copied to the user folder
                // before the location is saved.
                if (!_importer.ImportLocation(_importer.Wbv, loc.location, false))
                {
                    Message = Resources.WbvLocationModel_ImportWbv_import_failed;
                    return FalseAndReport(Resources.WbvLocationModel_ImportWbv_import_failed);
                }
                else
                {
                    Message = String.Format(Resources._0_importiert, loc.location.Name);
                    SendMessage(String.Format(Resources._0_importiert, loc.location.Name));
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Debug("error in convert", e);
                return false;
            }
        }

        /// <summary>
        /// Exceptions are not caught here and reach the caller.
        /// </summary>
        public bool ConvertFile(string file)
        {
            if (!_fileConverter.ConvertFile(file))
            {
                return false;
            }
            var loc = _fileConverter.ConvertedLocations[0].location;
            if (_importer.LocationIsInDatabase(loc))
            {
                return false;
            }
            if (!_importer.ImportLocation(file, loc, false))
            {
                return false;
            }
            return true;
        }

        private bool FalseAndReport(string msg)
        {
            Log.Debug(msg);
            SendMessage(msg);
            return false;
        }

        /// <summary>
        /// Publishes the text as a SplashMessage event, then blocks the calling thread for 200 ms
        /// after every message.
        /// </summary>
        private void SendMessage(string msg)
        {
            DomainEvents.Raise(new SplashMessage { Message = msg });
            System.Threading.Thread.Sleep(200);
        }


    }
    
}
