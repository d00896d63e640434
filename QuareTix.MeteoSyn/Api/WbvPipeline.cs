/*
 * Runs four registered steps on a ClimateData: the Meteonorm call, data move, WBV content creation
 * and file write. executer wraps a Location, runs the steps and returns the result's location.
 */
namespace QuareTix.MeteoSyn.Api {
    internal class WbvPipeline : Pipeline<ClimateData> {
        public WbvPipeline(MeteoSynConfig config) {
            Register(new MeteonormCaller(config));
            Register(new ClimateDataMover());
            Register(new WBVFileContentCreator());
            Register(new FileWriter());
        }

        public Location executer(Location location) {
            var wrapper = new ClimateData {Location = location};
            var result = Execute(wrapper);
            return result.Location;
        }
    }
}
