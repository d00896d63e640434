namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// Imports a test reference year (TRY) file of the German weather service (toggle "try"),
    /// with the source "TRY".
    /// </summary>
    public class TryImportManager : HourlyFileImportManager
    {
        public TryImportManager(ILocationImporter importer) : base(importer, "TRY")
        {
        }

        public override IClimaConverter ClimaConverter
        {
            get { return new TryFileConverter(this); }
        }

        public override string ExtensionFilter
        {
            get { return "TRY (*.dat)|*.dat"; }
        }
    }
}
