using System.Threading;
using log4net;


namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// Manager (Controller) klasse, die einen 
    /// ILocationImporter und einen IClimaConverter
    /// erhält und den Import über sie durch führt.
    /// </summary>
    public class WbvImportManager : IImportManager
    {
        private readonly IClimaConverter _converter;
        private readonly ILocationImporter _importer;

        public WbvImportManager(IClimaConverter converter, ILocationImporter importer)
        {
            _importer = importer;
            _converter = converter;
        }

        #region IImportManager Members
        public IClimaConverter ClimaConverter
        {
            get { return _converter; }
        }

        public static ILog Log = LogManager.GetLogger(typeof(WbvImportManager));

        public string DisplayText
        {
            get { return QuareTix.MeteoSyn.Api.Properties.Resources.WbvImportManager_DisplayText_WBV___Dateien; }
        }

        public string ExtensionFilter
        {
            get { return "WBV (*.wbv)|*.wbv"; }
        }

        public string Message { get; set; }

        public bool Convert(string file)
        {
            if (!_converter.ConvertFile(file))
            {
                Log.Debug(_converter.ConvertMessage);
                Message =  _converter.ConvertMessage;
                return false;
            }
            // The converter yields a single location, so index 0 is always the converted one.
            Location loc = _converter.ConvertedLocations[0].location;

            // The source path is kept as the file name only when the header gave none.
            if (string.IsNullOrEmpty(loc.FileName))
                loc.FileName = file;

            // By default assume that the file is not in the Meteo-Folder
            bool fileIsInMeteoFolder = false;

            // Check if the file we want to import
            // is in the meteo folder already.
            if (_importer.FileIsInMeteoFolder(file))
            {
                fileIsInMeteoFolder = true;
                // The file is not to be imported, only updated:
                // the location stands for the copy in the user folder, which the database check compares
                file = _importer.GetDestinationFilename(file);
                loc.FileName = file;
            }

            // Duplicates are rejected before any import, and Message tells the caller why.
            if (_importer.LocationIsInDatabase(loc))
            {
                Log.Debug(Messages.FileIstSchonInDerDatenbank);
                Message = Messages.FileIstSchonInDerDatenbank;
                return false;
            }

            if (false==_importer.ImportLocation(file, loc, fileIsInMeteoFolder))
            {
                Log.Debug(Messages.FehlerBeimImport);
                Message = Messages.FehlerBeimImport;
                return false;
            }
            
            // Message is set on every exit except a conversion failure, where it carries the
            // converter's text.
            Message = Messages.FileIstImportiert;
            return true;
        }

        /// <summary>
        /// Unlike Convert, a file already in the meteo folder is refused here rather than updated.
        /// The database check runs first, so that message wins.
        /// </summary>
        public bool ConvertFile(string file)
        {
            if (!_converter.ConvertFile(file))
            {
                return false;
            }
            Location loc = _converter.ConvertedLocations[0].location;

            if (_importer.LocationIsInDatabase(loc))
            {
                return FalseAndReport(string.Format(Messages.FileIstSchonInDerDatenbank));
            }

            if (_importer.FileIsInMeteoFolder(file))
            {
                return FalseAndReport(string.Format(Messages.FileIstSchonImOrdner, file));
            }

            // Always imports as a new file outside the meteo folder.
            return _importer.ImportLocation(file, loc, false);
        }

        private bool FalseAndReport(string msg)
        {
            Log.Debug(msg);
            SendMessage(msg);
            return false;
        }

        /// <summary>
        /// Raises a splash event, then blocks the calling thread for 200 ms per message.
        /// </summary>
        private void SendMessage(string msg)
        {
            DomainEvents.Raise(new SplashMessage { Message = msg });
            Thread.Sleep(200);
        }

        #endregion
    }
}
