using System.Windows.Forms;
using QuareTix.MeteoSyn.Api;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// The program's main window (MessageBoxHelper finds it by this full type name). It gets its
    /// views in a later step; closing it ends the program.
    /// </summary>
    public class MeteoSynShell : Form
    {
        private readonly MeteoSynConfig _config;

        public MeteoSynShell(MeteoSynConfig config)
        {
            _config = config;
            Text = "MeteoSyn";
            Name = "MeteoSynShell";
            ClientSize = new System.Drawing.Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
