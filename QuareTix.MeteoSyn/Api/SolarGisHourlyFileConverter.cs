namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// The SolarGIS hourly converter of the SolarGIS import: reads the file as SolarGisConverter
    /// does and leaves the reason of a failure in the import manager's Message.
    /// </summary>
    public class SolarGisHourlyFileConverter : SolarGisConverter
    {
        private readonly IImportManager _manager;

        public SolarGisHourlyFileConverter(IImportManager manager)
        {
            _manager = manager;
        }

        public override bool ConvertFile(string file)
        {
            if (base.ConvertFile(file))
            {
                return true;
            }
            _manager.Message = ConvertMessage;
            return false;
        }
    }
}
