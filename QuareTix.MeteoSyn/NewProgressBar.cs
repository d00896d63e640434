using System.Drawing;
using System.Windows.Forms;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// A progress bar drawn in one colour, BrushColor, which GuiConfigurator sets from the settings.
    /// </summary>
    public class NewProgressBar : ProgressBar
    {
        public NewProgressBar()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public Color BrushColor { get; set; } = SystemColors.Highlight;

        protected override void OnPaint(PaintEventArgs e)
        {
            var rect = ClientRectangle;
            e.Graphics.Clear(BackColor);
            ControlPaint.DrawBorder(e.Graphics, rect, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            var span = Maximum - Minimum;
            if (span <= 0) return;
            var width = (int)((rect.Width - 2) * (long)(Value - Minimum) / span);
            using (var brush = new SolidBrush(BrushColor))
                e.Graphics.FillRectangle(brush, 1, 1, width, rect.Height - 2);
        }
    }
}
