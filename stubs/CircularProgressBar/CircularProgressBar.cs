// Stand-in for the CircularProgressBar package (CircularProgressBar.CircularProgressBar): a plain
// WinForms ProgressBar with the members the database check-up sets (Value, Text, ProgressColor).
using System.Drawing;
using System.Windows.Forms;

namespace CircularProgressBar
{
    public class CircularProgressBar : ProgressBar
    {
        public Color ProgressColor
        {
            get { return ForeColor; }
            set { ForeColor = value; }
        }
    }
}
