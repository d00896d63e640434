/*
 * Bundles a file name, a Location, Meteonorm persistent data and Wbv content and header into one
 * object. The constructor creates Location, WbvContent and WbvHeader up front so they start
 * non-null, while FileName and MeteonormPersistentData start null.
 */
using QuareTix.MeteoSyn.Api.Models.Meteonorm.SyDatabase;
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api.Infrastructure
{
    public class ClimateData
    {
        public ClimateData()
        {
            this.Location = new Location();
            WbvContent = new WbvContent();
            WbvHeader = new WbvHeader();
        }


        public string FileName { get; set; }

        public Location Location { get; set; }

        public MeteonormPersistentData MeteonormPersistentData { get; set; }

        public WbvContent WbvContent { get; set; }

        public WbvHeader WbvHeader { get; set; }
    }
}
