/*
 * Carries one climate record through the file operations: WBVFileContentCreator fills FileName
 * from Location, and FileWriter writes WbvHeader and WbvContent to that path.
 */
using BravoMex.Common;

namespace QuareTix.MeteoSyn.Api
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
        /// <summary>
        /// The constructor does not create this one, so it stays null until assigned.
        /// </summary>
        public MeteonormPersistentData MeteonormPersistentData { get; set; }
        public WbvContent WbvContent { get; set; }
        public WbvHeader WbvHeader { get; set; }
    }
}
