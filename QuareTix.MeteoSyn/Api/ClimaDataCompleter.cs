/*
 * Pipeline step that copies the data source from the MN9Wrapper singleton into the climate data's
 * location, clears Error and returns the same object.
 */
using MN9.BravoMex;

namespace QuareTix.MeteoSyn.Api
{
    public class ClimaDataCompleter : IOperation<ClimateData>
    {
        private readonly MeteoSynConfig _config;

        public ClimaDataCompleter(MeteoSynConfig config)
        {
            _config = config;
        }

        public ClimateData Execute(ClimateData climateData)
        {
            climateData.Location.DSource = MN9Wrapper.SingletonInstance.DSource;
            Error = false;
            return climateData;
        }

        public bool Error { get; private set; }
    }
}
