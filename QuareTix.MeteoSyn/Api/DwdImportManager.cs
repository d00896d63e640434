/*
 * Imports DWD files in a fixed sequence. The injected converter turns the file into locations, and
 * then, for each location in turn, the importer calls Meteonorm, creates a WBV file, checks the
 * database, imports the location and deletes the WBV file. Progress and errors are shown through
 * splash-message domain events rather than the Message property. The first failing step ends the
 * whole import, and locations already imported stay imported.
 */
namespace QuareTix.MeteoSyn.Api
{
    using System.IO;
    using System.Threading;
    using QuareTix.MeteoSyn.Api.Properties;
    
    public class DwdImportManager : IImportManager
    {
        #region IImportMeteoFiles
        private readonly IClimaConverter _fileConverter;
        private readonly IGeoWebServices _geoservice;
        private readonly ILocationImporter _importer;

        public DwdImportManager(IClimaConverter converter, ILocationImporter importer, IGeoWebServices geoservice)
        {
            _importer = importer;
            _geoservice = geoservice;
            _fileConverter = converter;
        }

        /// <summary>
        /// Returns a new DwdConverter on each read; Convert uses the injected converter instead.
        /// </summary>
        public IClimaConverter ClimaConverter
        {
            get
            {
                return new DwdConverter();
            }
        }

        public string DisplayText
        {
            get { return Resources.DWD_Dateien; }
        }

        public string ExtensionFilter
        {
            get { return "DWD (*.xlm)|*.xlm"; }
        }

        public string Message { get; set; }
        
        /// <summary>
        /// Fills in only the state, taken from the geo service's subdivision lookup for the
        /// location.
        /// </summary>
        public void CompleteLocation(ref Location loc)
        {
            var subdiv = _geoservice.GetCountrySubDivision(loc);
            loc.State = subdiv.State;
        }

        /// <summary>
        /// Returns true only if every converted location passed all steps.
        /// </summary>
        public bool Convert(string file)
        {
            if (!_fileConverter.ConvertFile(file))
            {
                return FalseAndReport(_fileConverter.ConvertMessage);
            }
            SendMessage(string.Format(Resources.File_eingelesen, Path.GetFileName(file)));
            foreach (var locationWithMonthlyValuese in _fileConverter.ConvertedLocations)
            {
                if (!_importer.CallMeteonorm(locationWithMonthlyValuese))
                {
                    return FalseAndReport(Resources.Meteonormaufruf_gescheitert);
                }
                // The WBV file is built from the importer's Hours, and the location is passed by
                // ref so the importer can replace it.
                if (!_importer.CreateWBV(ref locationWithMonthlyValuese.location, _importer.Hours))
                {
                    return FalseAndReport(Resources.Wbv_File_konnte_nicht_erzeugt_werden);
                }
                // A location that is already in the database stops the import instead of being
                // skipped.
                if (_importer.LocationIsInDatabase(locationWithMonthlyValuese.location))
                {
                    return FalseAndReport(string.Format(Resources.Standort_0_ist_schon_in_der_Datenbank, locationWithMonthlyValuese.location.Name));
                }
                if (!_importer.ImportLocation(_importer.Wbv, locationWithMonthlyValuese.location, false))
                { 
                    return FalseAndReport(Resources.Datenimport_ist_gescheitert); 
                }
                var message = GetImportMessage(locationWithMonthlyValuese.location);
                SendMessage(message);
                if (File.Exists(_importer.Wbv))
                {
                    File.Delete(_importer.Wbv);
                }
            }
            return true;
        }

        private bool FalseAndReport(string msg)
        {
            SendMessage(msg);
            return false;
        }
        
        /// <summary>
        /// A real range such as 1981 to 2010 names both years. Equal years after 1899, such as 2015
        /// to 2015, name one year; anything else gives the name only.
        /// </summary>
        private string GetImportMessage(Location location)
        {
            if (location.GStart < location.GEnd)
            {
                return string.Format(Resources._0_1_2_importiert, location.Name, location.GStart, location.GEnd);
            }
            if (location.GEnd > 1899)
            {
                return string.Format(Resources._0_1_importiert, location.Name, location.GEnd);
            }
            return string.Format(Resources._0_importiert, location.Name);
        }

        /// <summary>
        /// Each message also blocks the calling thread for 200 ms.
        /// </summary>
        private void SendMessage(string msg)
        {
            DomainEvents.Raise(new SplashMessage() { Message = msg });
            Thread.Sleep(200);
        }

        #endregion
    }
}
