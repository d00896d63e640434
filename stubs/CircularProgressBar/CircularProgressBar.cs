// Stand-in for the CircularProgressBar package (CircularProgressBar.CircularProgressBar): a WinForms
// ProgressBar with the members the database check-up sets (Value, Text, ProgressColor and the designer's
// ring, text and animation settings), drawn as a ring filled to Value with the text in its middle.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WinFormAnimation;

namespace CircularProgressBar
{
    public class CircularProgressBar : ProgressBar
    {
        public CircularProgressBar()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
        }

        public Color ProgressColor { get; set; } = Color.Green;
        public int ProgressWidth { get; set; } = 5;
        public AnimationFunction AnimationFunction { get; set; }
        public int AnimationSpeed { get; set; }
        public Color InnerColor { get; set; }
        public int InnerMargin { get; set; }
        public int InnerWidth { get; set; }
        public Color OuterColor { get; set; } = Color.Gray;
        public int OuterMargin { get; set; }
        public int OuterWidth { get; set; }
        public Font SecondaryFont { get; set; }
        public int StartAngle { get; set; } = 270;
        public Color SubscriptColor { get; set; }
        public Padding SubscriptMargin { get; set; }
        public string SubscriptText { get; set; }
        public Color SuperscriptColor { get; set; }
        public Padding SuperscriptMargin { get; set; }
        public string SuperscriptText { get; set; }
        public Padding TextMargin { get; set; }

        public new int Value
        {
            get { return base.Value; }
            set
            {
                base.Value = value;
                Invalidate();
            }
        }

        private string _text = string.Empty;

        public override string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? string.Empty;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(BackColor.A == 255 || Parent == null ? BackColor : Parent.BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            var size = System.Math.Min(Width, Height) - ProgressWidth - 2;
            if (size <= 0) return;
            var ring = new Rectangle((Width - size) / 2, (Height - size) / 2, size, size);
            if (!InnerColor.IsEmpty)
            {
                using (var brush = new SolidBrush(InnerColor))
                    g.FillEllipse(brush, ring);
            }
            using (var pen = new Pen(OuterColor, ProgressWidth))
                g.DrawEllipse(pen, ring);
            var sweep = Maximum > Minimum ? 360f * (Value - Minimum) / (Maximum - Minimum) : 0;
            using (var pen = new Pen(ProgressColor, ProgressWidth))
                g.DrawArc(pen, ring, StartAngle, sweep);
            TextRenderer.DrawText(g, Text, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
