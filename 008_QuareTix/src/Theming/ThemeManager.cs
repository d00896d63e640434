using QuareTix.Lm.Forms;
using Infragistics.Win.UltraWinEditors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#region MyRegion
namespace Theming
{
    class ThemeManager
    {
        private Icon icon = null;

        public Icon Icon
        {
            get { return this.icon; }
            set { this.icon = value; }
        }

        private Theming.IThemeColors palette;

        public Theming.IThemeColors Palette
        {
            get { return this.palette; }
            set { this.palette = value; }
        }
        private static ThemeManager instance;
        public ThemeManager()
        {
            this.BaseFont = new Font("Calibri", 8f);
        }
        public static ThemeManager Instance
        {
            get { return ThemeManager.instance ?? (ThemeManager.instance = new ThemeManager()); }
        }

        private Color textColor = System.Drawing.Color.FromArgb(55, 55, 55);
        public Color ProgressBackColor
        {
            get { return this.Palette.BackColor(); }
        }
        public Font TitleFont
        {
            get { return new Font("Calibri", 12f, System.Drawing.FontStyle.Bold); }
        }
        public Font HeaderFont
        {
            get { return new Font("Calibri", 9f, System.Drawing.FontStyle.Bold); }
        }
        public Font SubHeaderFont
        {
            get { return new Font("Calibri", 8f, System.Drawing.FontStyle.Bold); }
        }
        public Color SurfaceColor
        {
            get { return this.Palette.ButtonColor(); }
        }
        public Color HighlightColor
        {
            get { return this.Palette.HeaderColor(); }
        }
        public Color AccentColor
        {
            get { return this.Palette.BorderColor(); }
        }
        public Font SmallFont
        {
            get { return new Font("Ubuntu", 7f); }
        }
        private Font baseFont = null;
        public Font BaseFont
        {
            get { return this.baseFont; }
            private set { this.baseFont = value; }
        }
        public static IEnumerable<Control> GetDescendants(Control c)
        {
            if (c.Controls.Count == 0)
            {
                return new List<Control>();
            }

            IEnumerable<Control> f = c.Controls.Cast<Control>().Select(C => C);
            foreach (Control s in f)
            {
                f = f.Union(ThemeManager.GetDescendants(s));
            }
            return f;
        }
        public static IEnumerable<Control> GetControlsOfType(Control c, Type f)
        {
            return ThemeManager.GetDescendants(c).Where(x => x.GetType() == f).Select(C => C).ToList<Control>();
        }
        private System.Drawing.Drawing2D.GraphicsPath CreateRoundedPath(Rectangle c, int f, int o)
        {
            System.Drawing.Drawing2D.GraphicsPath s = new System.Drawing.Drawing2D.GraphicsPath();
            s.AddArc((float)(c.X + o), (float)(c.Y + o), (float)(f * 2), (float)(f * 2), 180f, 90f);
            s.AddArc((float)(c.X + c.Width - o - f * 2), (float)(c.Y + o), (float)(f * 2), (float)(f * 2), 270f, 90f);
            s.AddArc((float)(c.X + c.Width - o - f * 2), (float)(c.Y + c.Height - o - f * 2), (float)(f * 2), (float)(f * 2), 0f, 90f);
            s.AddArc((float)(c.X + o), (float)(c.Y + c.Height - o - f * 2), (float)(f * 2), (float)(f * 2), 90f, 90f);
            s.CloseFigure();
            return s;
        }
        private void OnButtonMouseEnter(object c, System.EventArgs f)
        {
            (c as Button).Tag = 0;
        }
        protected void OnButtonPaint(Object c, PaintEventArgs f)
        {
            Button o = c as Button;
            Graphics s = f.Graphics;
            using (SolidBrush d = new SolidBrush(o.BackColor))
            {
                s.FillRectangle(d, o.ClientRectangle);
            }

            s.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            Rectangle t = new Rectangle(o.ClientRectangle.X, o.ClientRectangle.Y, o.ClientRectangle.Width - 1, o.ClientRectangle.Height - 1);

            bool ap = false;
            if (o.Tag != null
                && o.Tag.ToString() != string.Empty
                && o.Tag.ToInt() == 0)
            {
                ap = true;
            }

            bool aq = o.Enabled == false;

            Color ar = o.Capture == true ? System.Drawing.Color.FromArgb(100, 137, 198) :
                        (ap == true ? System.Drawing.Color.FromArgb(115, 149, 203) :
                            (aq == true ? System.Drawing.Color.FromArgb(200, 200, 200) :
                                this.Palette.LinkColor()));

            Color @as = o.Capture == true ? System.Drawing.Color.FromArgb(152, 192, 216) :
                         (ap == true ? System.Drawing.Color.FromArgb(171, 204, 223) :
                             (aq == true ? System.Drawing.Color.FromArgb(230, 230, 230) :
                                 this.Palette.PressedColor()));

            using (System.Drawing.Drawing2D.GraphicsPath at = this.CreateRoundedPath(t, 3, 0))
            {
                using (System.Drawing.Drawing2D.LinearGradientBrush au = new System.Drawing.Drawing2D.LinearGradientBrush(t, System.Drawing.Color.White, @as, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                {
                    s.FillPath(au, at);
                }

                using (System.Drawing.Pen av = new System.Drawing.Pen(ar))
                {
                    s.DrawPath(av, at);
                }
            }

            Rectangle aw = new Rectangle(o.ClientRectangle.X, o.ClientRectangle.Y, o.ClientRectangle.Width - 1, (o.ClientRectangle.Height / 2) - 1);
            using (System.Drawing.Drawing2D.GraphicsPath ax = this.CreateRoundedPath(aw, 3, 1))
            {
                using (System.Drawing.Drawing2D.LinearGradientBrush ay = new System.Drawing.Drawing2D.LinearGradientBrush(aw, Color.FromArgb(255, Color.White), Color.FromArgb(0, Color.White), System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                {
                    s.FillPath(ay, ax);
                }
            }

            bool az = o.Image != null;
            bool ba = !o.Text.IsEmpty();
            Color bb = o.Enabled == true ? o.ForeColor : System.Drawing.SystemColors.ControlDarkDark;
            
            if (ba == true)
            {
                if (az == true)
                {
                    t.X = t.X + 20;
                    t.Width = t.Width - 20;
                }
                TextRenderer.DrawText(s, o.Text, o.Font, t, bb, System.Drawing.Color.Transparent, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
            }

            if (az == true)
            {
                int bc = ba == false ? (o.Width - 16) / 2 : 4;

                if (o.Enabled == false)
                {
                    ControlPaint.DrawImageDisabled(s, o.Image, bc, 4, this.Palette.BackColor());
                    return;
                }
                s.DrawImage(o.Image, bc, 4, 16, 16);
            }
        }
        private void OnButtonMouseLeave(object c, System.EventArgs f)
        {
            (c as Button).Tag = null;
        }
        public void ApplyTheme(Control c)
        {
            if (c is Button)
            {
                Button button = (Button)c;

                button.FlatStyle = FlatStyle.Flat;
                button.ForeColor = this.textColor;
                button.Paint += new PaintEventHandler(this.OnButtonPaint);
                button.MouseEnter += new System.EventHandler(OnButtonMouseEnter);
                button.MouseLeave += new System.EventHandler(OnButtonMouseLeave);
                button.Cursor = System.Windows.Forms.Cursors.Hand;
                button.Font = this.BaseFont;
                button.Height = 25;
            }
            if (c is CheckBox)
            {
                (c as CheckBox).Font = this.BaseFont;
                (c as CheckBox).ForeColor = this.textColor;
            }
            if (c is ComboBox)
            {
                ComboBox f = c as ComboBox;
                f.DropDownStyle = ComboBoxStyle.DropDownList;
                f.Font = this.BaseFont;
                f.ForeColor = this.textColor;

                if (f.Tag != null && f.Tag.Equals("gl_hders_services"))
                {
                    f.DropDownStyle = ComboBoxStyle.DropDown;
                    f.AutoCompleteMode = AutoCompleteMode.Suggest;
                    f.AutoCompleteSource = AutoCompleteSource.ListItems;
                    f.DropDown += new System.EventHandler(this.OnComboDropDown);
                }
            }
            if (c is Infragistics.Win.UltraWinProgressBar.UltraProgressBar)
            {
                Infragistics.Win.UltraWinProgressBar.UltraProgressBar c2 = c as Infragistics.Win.UltraWinProgressBar.UltraProgressBar;
                Color d = AccentColor;
                if (d.ToArgb() == Color.Black.ToArgb()) { d = Color.FromArgb(1, 99, 164); }
                Color d3 = Color.FromArgb(Math.Min(d.R + 90, 255), Math.Min(d.G + 90, 255), Math.Min(d.B + 90, 255));

                c2.FillAppearance.BackColor = d;
                c2.FillAppearance.ForeColor = System.Drawing.Color.White;
                c2.FillAppearance.BackColor2 = d3;
                c2.Appearance.BackColor =  ProgressBackColor;
                c2.Appearance.BorderColor = d3;
                c2.Appearance.ForeColor = d;
            }
            if (c is ContextMenuStrip)
            {
                (c as ContextMenuStrip).Font = this.BaseFont;
            }
            if (c is MenuStrip)
            {
                (c as MenuStrip).ForeColor = this.Palette.HoverColor();
            }
            if (c is DataGridView)
            {
                (c as DataGridView).BackgroundColor = this.Palette.BackColor();
                (c as DataGridView).BorderStyle = System.Windows.Forms.BorderStyle.None;
                DataGridView d2 = c as DataGridView;
                d2.AlternatingRowsDefaultCellStyle.SelectionBackColor = this.Palette.PressedColor();
                d2.AlternatingRowsDefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
                d2.ColumnHeadersDefaultCellStyle.SelectionBackColor = this.Palette.ButtonColor();
                d2.ColumnHeadersDefaultCellStyle.BackColor = this.Palette.ButtonColor();
                d2.ColumnHeadersDefaultCellStyle.ForeColor = this.Palette.BorderColor();
                d2.ColumnHeadersDefaultCellStyle.SelectionForeColor = this.Palette.BorderColor();
                d2.RowHeadersDefaultCellStyle.SelectionBackColor = this.Palette.ButtonColor();
                d2.RowHeadersDefaultCellStyle.BackColor = this.Palette.ButtonColor();
                d2.RowHeadersDefaultCellStyle.ForeColor = this.Palette.BorderColor();
                d2.RowHeadersDefaultCellStyle.SelectionForeColor = this.Palette.BorderColor();
                d2.EnableHeadersVisualStyles = false;
                d2.Font = this.BaseFont;
                d2.DefaultCellStyle.SelectionBackColor = this.Palette.PressedColor();
                d2.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
                d2.CellBorderStyle = DataGridViewCellBorderStyle.None;
                d2.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
                d2.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            }
            if (c is GroupBox)
            {
            }
            if (c is Label && !(c is LinkLabel))
            {
                Label d = (Label)c;
                d.ForeColor = this.textColor;
                

                if (d.Name == "TitlePrinciple")
                {
                    d.ForeColor = this.Palette.BorderColor();
                    d.Font = this.TitleFont;
                    return;
                }
                if (d.Name.StartsWith("LabelBold"))
                {
                    d.ForeColor = this.Palette.BorderColor();
                    d.Font = this.HeaderFont;
                    return;
                }
                if (d.Name.StartsWith("LabelRow"))
                {
                    d.Font = this.SubHeaderFont;
                    d.ForeColor = this.Palette.BorderColor();
                    return;
                }
                if (d.Name.StartsWith("LabelSmall"))
                {
                    d.Font = this.SmallFont;
                    return;
                }
                if (d.Name.Contains("Copyright"))
                {
                    d.ForeColor = this.Palette.DisabledColor();
                    d.Font = this.SmallFont;
                    return;
                }
                if (!d.Font.Equals(this.BaseFont))
                {
                    d.Font = this.BaseFont;
                }
            }
            if (c is UltraTextEditor)
            {
                (c as UltraTextEditor).Font = this.BaseFont;
                (c as UltraTextEditor).UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
                (c as UltraTextEditor).BorderStyle = Infragistics.Win.UIElementBorderStyle.Rounded4;
                UltraTextEditor b = c as UltraTextEditor;
                b.Appearance.BorderColor = this.Palette.LinkColor();
                b.NullTextAppearance.ForeColor = this.Palette.ForeColor();
                b.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
                b.ForeColor = this.textColor;


            }
            if (c is System.Windows.Forms.LinkLabel)
            {
                System.Windows.Forms.LinkLabel a = (System.Windows.Forms.LinkLabel)c;
                a.Font = this.SmallFont;
                a.LinkColor = this.Palette.BorderColor();
            }
            if (c is NumericUpDown)
            {
            }
            if (c is Panel)
            {
                Panel a = (Panel)c;
                if (a.Name == "Componen")
                {
                    a.BackColor = this.Palette.ButtonColor();
                    return;
                }
                if (a.Name.StartsWith("Panel"))
                {
                    a.BackColor = this.Palette.BackColor();
                }
            }
            if (c is RadioButton)
            {
                (c as RadioButton).Font = this.BaseFont;
            }
            if (c is TabPage)
            {
                (c as TabPage).UseVisualStyleBackColor = false;
                (c as TabPage).BackColor = this.Palette.BackColor();
                (c as TabPage).Font = this.BaseFont;
            }
            if (c is System.Windows.Forms.ListBox)
            {
                (c as System.Windows.Forms.ListBox).Font = this.BaseFont;
            }
            if (c is TextBox)
            {
                (c as TextBox).Font = this.BaseFont;
                (c as TextBox).ForeColor = this.textColor;
            }
            if (c is Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel)
            {
                (c as Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel).Font = this.BaseFont;
                (c as Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel).ForeColor = this.textColor;
            }
            if (c is TreeView)
            {
                (c as TreeView).Font = this.BaseFont;
                (c as TreeView).BackColor = this.Palette.BackColor();
                (c as TreeView).BorderStyle = System.Windows.Forms.BorderStyle.None;
            }
            if (c is ToolStrip)
            {
                (c as System.Windows.Forms.ToolStrip).Font = this.BaseFont;
                (c as System.Windows.Forms.ToolStrip).BackColor = this.Palette.ButtonColor();
            }
            if (c is System.Windows.Forms.MenuStrip)
            {
                (c as System.Windows.Forms.MenuStrip).BackColor = this.Palette.AccentColor();
                (c as System.Windows.Forms.MenuStrip).Font = this.BaseFont;
            }
            if (c is RichTextBox)
            {
                (c as RichTextBox).Font = this.BaseFont;
                (c as RichTextBox).ForeColor = this.textColor;
                (c as RichTextBox).BorderStyle = System.Windows.Forms.BorderStyle.None;
                (c as RichTextBox).BackColor = this.Palette.BackColor();
            }
            if (c is TableLayoutPanel)
            {
                TableLayoutPanel a = (TableLayoutPanel)c;
                if (a.Name.StartsWith("tableLayoutPanel"))
                {
                    a.BackColor = this.Palette.BackColor();
                }
            }
        }
        public void ShowGridBorders(DataGridView c)
        {
            c.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            c.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Single;
        }
        public void ApplyThemeToTree(Control c)
        {
            if (c == null)
            {
                return;
            }
            if (c is Form)
            {
                Form a = (Form)c;
                a.BackColor = this.Palette.ButtonColor();
                a.ShowIcon = true;
                a.ShowInTaskbar = true;
                a.StartPosition = FormStartPosition.CenterScreen;
                a.FormBorderStyle = FormBorderStyle.Sizable;
                a.MaximizeBox = true;
            }
            if (c is UserControl)
            {
                UserControl a = (UserControl)c;
                a.BackColor = this.Palette.ButtonColor();
            }
            foreach (Control d in ThemeManager.GetDescendants(c))
            {
                this.ApplyTheme(d);
            }
        }
        private void OnComboDropDown(object c, System.EventArgs f)
        {
            ((ComboBox)c).PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(OnComboPreviewKeyDown);
        }
        private void OnComboPreviewKeyDown(object c, System.Windows.Forms.PreviewKeyDownEventArgs f)
        {
            ComboBox o = (ComboBox)c;
            o.PreviewKeyDown -= new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnComboPreviewKeyDown);

            if (o.DroppedDown)
            {
                o.Focus();
            }
        }
        

    }
}
#endregion
