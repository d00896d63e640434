// Stand-in for the Infragistics WinForms controls that the licence manager (QuareTix.Lm) uses:
// UltraMessageBox, UltraProgressBar, UltraFormattedLinkLabel, UltraTextEditor, on plain WinForms.
// Only the members that QuareTix.Lm calls.
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum GradientStyle { Default, None, Vertical, Horizontal }

    public enum TextRenderingMode { Default, GDI, GDIPlus }
}

namespace Infragistics.Win.UltraMessageBox
{
    public enum MessageBoxStyle { Default, Standard, Vista }

    public class UltraMessageBoxInfo : IDisposable
    {
        public MessageBoxStyle Style { get; set; }
        public string TextFormatted { get; set; }
        public string Caption { get; set; }
        public string Header { get; set; }
        public string FooterFormatted { get; set; }
        public MessageBoxButtons Buttons { get; set; }
        public MessageBoxDefaultButton DefaultButton { get; set; }
        public DefaultableBoolean ShowHelpButton { get; set; }
        public MessageBoxIcon Icon { get; set; }
        public DefaultableBoolean EnableSounds { get; set; }

        public void Dispose()
        {
        }
    }

    public class UltraMessageBoxManager
    {
        /// <summary>shows header, text and footer (formatting tags dropped) in a message box</summary>
        public DialogResult ShowMessageBox(UltraMessageBoxInfo info)
        {
            var text = string.Join(Environment.NewLine + Environment.NewLine,
                new[] { info.Header, info.TextFormatted, info.FooterFormatted }
                    .Select(t => Regex.Replace(t ?? string.Empty, "<[^>]*>", string.Empty).Trim())
                    .Where(t => t.Length > 0));
            return MessageBox.Show(text, info.Caption, info.Buttons, info.Icon, info.DefaultButton);
        }
    }
}

namespace Infragistics.Win.UltraWinProgressBar
{
    /// <summary>a bar filled to Value of Maximum in the fill colour</summary>
    public class UltraProgressBar : Control
    {
        private int _value;

        public UltraProgressBar()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public UIElementBorderStyle BorderStyle { get; set; }
        public Appearance FillAppearance { get; set; } = new Appearance();
        public Appearance Appearance { get; } = new Appearance();
        public int Maximum { get; set; } = 100;
        public int Step { get; set; }
        public bool TextVisible { get; set; }
        public bool UseAppStyling { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }

        public int Value
        {
            get { return _value; }
            set
            {
                if (value < 0 || value > Maximum) throw new ArgumentOutOfRangeException(nameof(value));
                _value = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var back = Appearance.BackColor.IsEmpty ? SystemColors.Control : Appearance.BackColor;
            var fill = FillAppearance.BackColor.IsEmpty ? SystemColors.Highlight : FillAppearance.BackColor;
            e.Graphics.Clear(back);
            var width = Maximum > 0 ? (Width - 1) * _value / Maximum : 0;
            using (var brush = new SolidBrush(fill))
            {
                e.Graphics.FillRectangle(brush, 0, 0, width, Height - 1);
            }
            using (var pen = new Pen(Appearance.BorderColor.IsEmpty ? SystemColors.ControlDark : Appearance.BorderColor))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}

namespace Infragistics.Win.FormattedLinkLabel
{
    /// <summary>a label whose Value is its text</summary>
    public class UltraFormattedLinkLabel : Label
    {
        public object Value
        {
            get { return Text; }
            set { Text = value?.ToString(); }
        }
    }
}

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraTextEditor : TextBox
    {
        public DefaultableBoolean UseOsThemes { get; set; }
        public new UIElementBorderStyle BorderStyle { get; set; }
        public Appearance Appearance { get; } = new Appearance();
        public Appearance NullTextAppearance { get; } = new Appearance();
        public TextRenderingMode TextRenderingMode { get; set; }
    }
}
