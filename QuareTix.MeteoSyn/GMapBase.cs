using System.Windows.Forms;
using GMap.NET.WindowsForms;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// Google map class
    /// </summary>
    public class GMapBase : GMapBaseBase
    {
        /// <summary>
        ///     Main the map_ on marker click.
        /// </summary>
        /// <param name="item">The item.</param>
        internal override void MainMap_OnMarkerClick(GMapMarker item, MouseEventArgs e)
        {
            // dummy override
        }

        /// <summary>
        /// Handles the mouse double click event
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        protected override void MapOnMouseDbClick(object sender, System.EventArgs e)
        {
            // dummy method
        }

        /// <summary>
        /// Handles the mouse click event
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseEventArgs" /> instance containing the event data.</param>
        protected override void MapOnMouseClick(object sender, MouseEventArgs e)
        {
            // dummy method
        }
    }
}
