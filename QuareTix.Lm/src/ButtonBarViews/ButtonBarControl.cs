using System.Windows.Forms;

namespace ButtonBarViews
{
    /// <summary>
    /// The bar at the bottom of the licence dialog that holds the command buttons
    /// </summary>
    internal class ButtonBarControl : Panel
    {
    }
}
