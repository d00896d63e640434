namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// Imports a SolarGIS hourly file (toggle "solargis"), with the source "Solargis".
    /// </summary>
    public class SolarGisHourlyImportManager : HourlyFileImportManager
    {
        public SolarGisHourlyImportManager(ILocationImporter importer) : base(importer, "Solargis")
        {
        }

        public override IClimaConverter ClimaConverter
        {
            get { return new SolarGisHourlyFileConverter(this); }
        }

        public override string ExtensionFilter
        {
            get { return "SolarGIS (*.csv)|*.csv"; }
        }
    }
}
