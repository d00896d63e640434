/*
 * Holds one shared set of fonts and palette-driven colors and applies them to WinForms and
 * Infragistics controls. ApplyThemeToTree styles a form or user control, then walks every
 * descendant found by GetDescendants and hands each one to ApplyTheme. ApplyTheme sets fonts,
 * colors and borders by control type, and for some controls also by name or Tag. Buttons are
 * switched to flat style and given a Paint handler that draws a rounded gradient face, while the
 * mouse enter and leave handlers store hover state in the button's Tag. Palette must be assigned
 * before any of this runs, because the color members read it directly.
 */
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
    /// <summary>
    /// Reached mainly through Instance, which creates one lazily on first read. The constructor is
    /// public, so other instances can also be made, each with its own Palette.
    /// </summary>
    class ThemeManager
    {
        private Icon icon = null;

        public Icon Icon
        {
            get { return this.icon; }
            set { this.icon = value; }
        }

        /// <summary>
        /// Source for every palette color used here. It is null until assigned, and any member that
        /// reads it throws while it is null.
        /// </summary>
        private Theming.IThemeColors palette;

        public Theming.IThemeColors Palette
        {
            get { return this.palette; }
            set { this.palette = value; }
        }
        private static ThemeManager instance;
        public ThemeManager()
        {
            // BaseFont is the only font stored; the other font properties build a new Font on
            // every read.
            this.BaseFont = new Font("Calibri", 8f);
        }
        public static ThemeManager Instance
        {
            get { return ThemeManager.instance ?? (ThemeManager.instance = new ThemeManager()); }
        }

        /// <summary>
        /// Dark gray text color applied to buttons, check boxes, combo boxes, labels, text editors,
        /// text boxes and rich text boxes.
        /// </summary>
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
        /// <summary>
        /// Returns every control beneath the given one, at any depth. The foreach enumerates the
        /// direct children captured before the loop, while each pass chains a Union with that
        /// child's descendants. The result is therefore built lazily and has duplicates dropped; a
        /// control with no children returns an empty list.
        /// </summary>
        public static IEnumerable<Control> GetDescendants(Control control)
        {
            if (control.Controls.Count == 0)
            {
                return new List<Control>();
            }

            IEnumerable<Control> descendants = control.Controls.Cast<Control>();
            foreach (Control child in descendants)
            {
                descendants = descendants.Union(ThemeManager.GetDescendants(child));
            }
            return descendants;
        }
        /// <summary>
        /// Matches the exact runtime type only, so subclasses are left out; ToList runs the lazy
        /// tree walk at once.
        /// </summary>
        public static IEnumerable<Control> GetControlsOfType(Control control, Type type)
        {
            return ThemeManager.GetDescendants(control).Where(x => x.GetType() == type).ToList<Control>();
        }
        /// <summary>
        /// Builds a closed rounded rectangle from four quarter arcs, going clockwise from the
        /// top-left corner. Each arc sits in a square of side 2 × radius, pulled in from the edges
        /// by inset. For bounds (0,0,99,24), radius 3 and inset 0, the arc squares start at (0,0),
        /// (93,0), (93,18) and (0,18).
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath CreateRoundedPath(Rectangle bounds, int radius, int inset)
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddArc((float)(bounds.X + inset), (float)(bounds.Y + inset), (float)(radius * 2), (float)(radius * 2), 180f, 90f);
            path.AddArc((float)(bounds.X + bounds.Width - inset - radius * 2), (float)(bounds.Y + inset), (float)(radius * 2), (float)(radius * 2), 270f, 90f);
            path.AddArc((float)(bounds.X + bounds.Width - inset - radius * 2), (float)(bounds.Y + bounds.Height - inset - radius * 2), (float)(radius * 2), (float)(radius * 2), 0f, 90f);
            path.AddArc((float)(bounds.X + inset), (float)(bounds.Y + bounds.Height - inset - radius * 2), (float)(radius * 2), (float)(radius * 2), 90f, 90f);
            path.CloseFigure();
            return path;
        }
        /// <summary>
        /// Tag 0 marks the button as hovered for OnButtonPaint; OnButtonMouseLeave sets it back to
        /// null.
        /// </summary>
        private void OnButtonMouseEnter(object sender, System.EventArgs e)
        {
            (sender as Button).Tag = 0;
        }
        /// <summary>
        /// Paints the whole button face itself. It draws the background fill, a rounded gradient
        /// body with a border and a gloss over the upper half, then the text and a 16×16 image.
        /// </summary>
        protected void OnButtonPaint(Object sender, PaintEventArgs e)
        {
            Button button = sender as Button;
            Graphics graphics = e.Graphics;
            using (SolidBrush backBrush = new SolidBrush(button.BackColor))
            {
                graphics.FillRectangle(backBrush, button.ClientRectangle);
            }

            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // Width and height are cut by one so that the one-pixel border path lies inside the
            // client area.
            Rectangle bounds = new Rectangle(button.ClientRectangle.X, button.ClientRectangle.Y, button.ClientRectangle.Width - 1, button.ClientRectangle.Height - 1);

            // A null or empty Tag means the button is not hovered.
            bool hovered = false;
            if (button.Tag != null
                && button.Tag.ToString() != string.Empty
                && button.Tag.ToInt() == 0)
            {
                hovered = true;
            }

            bool disabled = button.Enabled == false;

            // State priority is pressed (mouse captured), then hovered, then disabled, with
            // palette colors used only otherwise. The gradient color below follows the same order.
            Color borderColor = button.Capture == true ? System.Drawing.Color.FromArgb(100, 137, 198) :
                        (hovered == true ? System.Drawing.Color.FromArgb(115, 149, 203) :
                            (disabled == true ? System.Drawing.Color.FromArgb(200, 200, 200) :
                                this.Palette.LinkColor()));

            Color gradientColor = button.Capture == true ? System.Drawing.Color.FromArgb(152, 192, 216) :
                         (hovered == true ? System.Drawing.Color.FromArgb(171, 204, 223) :
                             (disabled == true ? System.Drawing.Color.FromArgb(230, 230, 230) :
                                 this.Palette.PressedColor()));

            using (System.Drawing.Drawing2D.GraphicsPath outline = this.CreateRoundedPath(bounds, 3, 0))
            {
                // Vertical gradient runs from white at the top to the state color at the bottom.
                using (System.Drawing.Drawing2D.LinearGradientBrush gradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, System.Drawing.Color.White, gradientColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                {
                    graphics.FillPath(gradientBrush, outline);
                }

                using (System.Drawing.Pen borderPen = new System.Drawing.Pen(borderColor))
                {
                    graphics.DrawPath(borderPen, outline);
                }
            }

            // Gloss covers the top half, inset by one pixel, fading from opaque to fully
            // transparent white. For a 25-pixel-high button it is 25 / 2 − 1 = 11 pixels tall.
            Rectangle upperHalf = new Rectangle(button.ClientRectangle.X, button.ClientRectangle.Y, button.ClientRectangle.Width - 1, (button.ClientRectangle.Height / 2) - 1);
            using (System.Drawing.Drawing2D.GraphicsPath glossPath = this.CreateRoundedPath(upperHalf, 3, 1))
            {
                using (System.Drawing.Drawing2D.LinearGradientBrush glossBrush = new System.Drawing.Drawing2D.LinearGradientBrush(upperHalf, Color.FromArgb(255, Color.White), Color.FromArgb(0, Color.White), System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                {
                    graphics.FillPath(glossBrush, glossPath);
                }
            }

            bool hasImage = button.Image != null;
            bool hasText = !button.Text.IsEmpty();
            Color textForeColor = button.Enabled == true ? button.ForeColor : System.Drawing.SystemColors.ControlDarkDark;
            
            if (hasText == true)
            {
                // With an image present, the text area starts 20 pixels in, leaving room for the
                // icon drawn at x = 4.
                if (hasImage == true)
                {
                    bounds.X = bounds.X + 20;
                    bounds.Width = bounds.Width - 20;
                }
                TextRenderer.DrawText(graphics, button.Text, button.Font, bounds, textForeColor, System.Drawing.Color.Transparent, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
            }

            if (hasImage == true)
            {
                // Without text, the 16-pixel image is centered, for example (100 − 16) / 2 = 42 on
                // a 100-pixel button. With text it sits at x = 4, and in both cases it is 4 pixels
                // from the top.
                int imageX = hasText == false ? (button.Width - 16) / 2 : 4;

                if (button.Enabled == false)
                {
                    // Disabled buttons get a grayed image over the palette back color, and
                    // painting ends here.
                    ControlPaint.DrawImageDisabled(graphics, button.Image, imageX, 4, this.Palette.BackColor());
                    return;
                }
                graphics.DrawImage(button.Image, imageX, 4, 16, 16);
            }
        }
        private void OnButtonMouseLeave(object sender, System.EventArgs e)
        {
            (sender as Button).Tag = null;
        }
        /// <summary>
        /// Styles one control by its type. The type checks are separate ifs rather than else-ifs,
        /// so a control matching several types gets every matching branch in order. The exception
        /// is the Label and Panel branches, which can return early and skip all later branches.
        /// </summary>
        public void ApplyTheme(Control control)
        {
            if (control is Button)
            {
                Button button = (Button)control;

                button.FlatStyle = FlatStyle.Flat;
                button.ForeColor = this.textColor;
                // These handlers are added each time ApplyTheme runs on a button, so theming the
                // same button twice subscribes them twice.
                button.Paint += new PaintEventHandler(this.OnButtonPaint);
                button.MouseEnter += new System.EventHandler(OnButtonMouseEnter);
                button.MouseLeave += new System.EventHandler(OnButtonMouseLeave);
                button.Cursor = System.Windows.Forms.Cursors.Hand;
                button.Font = this.BaseFont;
                button.Height = 25;
            }
            if (control is CheckBox)
            {
                (control as CheckBox).Font = this.BaseFont;
                (control as CheckBox).ForeColor = this.textColor;
            }
            if (control is ComboBox)
            {
                ComboBox comboBox = control as ComboBox;
                // Every combo box is made non-editable, except the one with the Tag checked below.
                // That one is made editable again, with suggest-style autocompletion drawn from
                // its own items.
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                comboBox.Font = this.BaseFont;
                comboBox.ForeColor = this.textColor;

                if (comboBox.Tag != null && comboBox.Tag.Equals("gl_hders_services"))
                {
                    comboBox.DropDownStyle = ComboBoxStyle.DropDown;
                    comboBox.AutoCompleteMode = AutoCompleteMode.Suggest;
                    comboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
                    // One PreviewKeyDown subscription is added per drop-down, and
                    // OnComboPreviewKeyDown removes one each time a key arrives.
                    comboBox.DropDown += new System.EventHandler(this.OnComboDropDown);
                }
            }
            if (control is Infragistics.Win.UltraWinProgressBar.UltraProgressBar)
            {
                Infragistics.Win.UltraWinProgressBar.UltraProgressBar progressBar = control as Infragistics.Win.UltraWinProgressBar.UltraProgressBar;
                // Fill uses AccentColor (the palette's BorderColor), with opaque black replaced by
                // (1, 99, 164).
                Color fillColor = AccentColor;
                if (fillColor.ToArgb() == Color.Black.ToArgb()) { fillColor = Color.FromArgb(1, 99, 164); }
                // The lighter shade adds 90 to each channel, capped at 255, so (1, 99, 164)
                // becomes (91, 189, 254). It is used for the fill's second color and for the
                // border.
                Color lightFillColor = Color.FromArgb(Math.Min(fillColor.R + 90, 255), Math.Min(fillColor.G + 90, 255), Math.Min(fillColor.B + 90, 255));

                progressBar.FillAppearance.BackColor = fillColor;
                progressBar.FillAppearance.ForeColor = System.Drawing.Color.White;
                progressBar.FillAppearance.BackColor2 = lightFillColor;
                progressBar.Appearance.BackColor =  ProgressBackColor;
                progressBar.Appearance.BorderColor = lightFillColor;
                progressBar.Appearance.ForeColor = fillColor;
            }
            if (control is ContextMenuStrip)
            {
                (control as ContextMenuStrip).Font = this.BaseFont;
            }
            if (control is MenuStrip)
            {
                (control as MenuStrip).ForeColor = this.Palette.HoverColor();
            }
            if (control is DataGridView)
            {
                (control as DataGridView).BackgroundColor = this.Palette.BackColor();
                (control as DataGridView).BorderStyle = System.Windows.Forms.BorderStyle.None;
                // Header cells use ButtonColor with BorderColor text in both normal and selected
                // states, so selecting a header does not change its look.
                DataGridView grid = control as DataGridView;
                grid.AlternatingRowsDefaultCellStyle.SelectionBackColor = this.Palette.PressedColor();
                grid.AlternatingRowsDefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
                grid.ColumnHeadersDefaultCellStyle.SelectionBackColor = this.Palette.ButtonColor();
                grid.ColumnHeadersDefaultCellStyle.BackColor = this.Palette.ButtonColor();
                grid.ColumnHeadersDefaultCellStyle.ForeColor = this.Palette.BorderColor();
                grid.ColumnHeadersDefaultCellStyle.SelectionForeColor = this.Palette.BorderColor();
                grid.RowHeadersDefaultCellStyle.SelectionBackColor = this.Palette.ButtonColor();
                grid.RowHeadersDefaultCellStyle.BackColor = this.Palette.ButtonColor();
                grid.RowHeadersDefaultCellStyle.ForeColor = this.Palette.BorderColor();
                grid.RowHeadersDefaultCellStyle.SelectionForeColor = this.Palette.BorderColor();
                // Header visual styles must be off for the custom header colors above to show.
                grid.EnableHeadersVisualStyles = false;
                grid.Font = this.BaseFont;
                grid.DefaultCellStyle.SelectionBackColor = this.Palette.PressedColor();
                grid.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
                // Grid and header borders are removed here. ShowGridBorders sets column header and
                // cell borders back to single, so it has to run after this.
                grid.CellBorderStyle = DataGridViewCellBorderStyle.None;
                grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
                grid.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            }
            if (control is GroupBox)
            {
            }
            // LinkLabel derives from Label and is excluded here, so it gets only the LinkLabel
            // branch below.
            if (control is Label && !(control is LinkLabel))
            {
                Label label = (Label)control;
                label.ForeColor = this.textColor;
                

                // Name-based styles are checked in order and each one returns, so a name matching
                // several patterns gets the first match. A returning label also skips every later
                // type check, and labels matching none of the names get BaseFont.
                if (label.Name == "TitlePrinciple")
                {
                    label.ForeColor = this.Palette.BorderColor();
                    label.Font = this.TitleFont;
                    return;
                }
                if (label.Name.StartsWith("LabelBold"))
                {
                    label.ForeColor = this.Palette.BorderColor();
                    label.Font = this.HeaderFont;
                    return;
                }
                if (label.Name.StartsWith("LabelRow"))
                {
                    label.Font = this.SubHeaderFont;
                    label.ForeColor = this.Palette.BorderColor();
                    return;
                }
                if (label.Name.StartsWith("LabelSmall"))
                {
                    label.Font = this.SmallFont;
                    return;
                }
                if (label.Name.Contains("Copyright"))
                {
                    label.ForeColor = this.Palette.DisabledColor();
                    label.Font = this.SmallFont;
                    return;
                }
                // Font.Equals compares font attributes, so the font is replaced only when it
                // differs from BaseFont.
                if (!label.Font.Equals(this.BaseFont))
                {
                    label.Font = this.BaseFont;
                }
            }
            if (control is UltraTextEditor)
            {
                (control as UltraTextEditor).Font = this.BaseFont;
                (control as UltraTextEditor).UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
                (control as UltraTextEditor).BorderStyle = Infragistics.Win.UIElementBorderStyle.Rounded4;
                UltraTextEditor textEditor = control as UltraTextEditor;
                textEditor.Appearance.BorderColor = this.Palette.LinkColor();
                textEditor.NullTextAppearance.ForeColor = this.Palette.ForeColor();
                textEditor.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
                textEditor.ForeColor = this.textColor;


            }
            if (control is System.Windows.Forms.LinkLabel)
            {
                System.Windows.Forms.LinkLabel linkLabel = (System.Windows.Forms.LinkLabel)control;
                linkLabel.Font = this.SmallFont;
                linkLabel.LinkColor = this.Palette.BorderColor();
            }
            if (control is NumericUpDown)
            {
            }
            // TableLayoutPanel and TabPage both derive from Panel, so they pass through this
            // branch first. One named Componen returns here and never reaches its own branch
            // below.
            if (control is Panel)
            {
                Panel panel = (Panel)control;
                if (panel.Name == "Componen")
                {
                    panel.BackColor = this.Palette.ButtonColor();
                    return;
                }
                // StartsWith is case-sensitive, so names beginning with tableLayoutPanel do not
                // match here.
                if (panel.Name.StartsWith("Panel"))
                {
                    panel.BackColor = this.Palette.BackColor();
                }
            }
            if (control is RadioButton)
            {
                (control as RadioButton).Font = this.BaseFont;
            }
            if (control is TabPage)
            {
                (control as TabPage).UseVisualStyleBackColor = false;
                (control as TabPage).BackColor = this.Palette.BackColor();
                (control as TabPage).Font = this.BaseFont;
            }
            if (control is System.Windows.Forms.ListBox)
            {
                (control as System.Windows.Forms.ListBox).Font = this.BaseFont;
            }
            if (control is TextBox)
            {
                (control as TextBox).Font = this.BaseFont;
                (control as TextBox).ForeColor = this.textColor;
            }
            if (control is Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel)
            {
                (control as Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel).Font = this.BaseFont;
                (control as Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel).ForeColor = this.textColor;
            }
            if (control is TreeView)
            {
                (control as TreeView).Font = this.BaseFont;
                (control as TreeView).BackColor = this.Palette.BackColor();
                (control as TreeView).BorderStyle = System.Windows.Forms.BorderStyle.None;
            }
            // MenuStrip derives from ToolStrip, so a menu strip gets ButtonColor here and then
            // AccentColor from the next branch, which wins. Its ForeColor was already set by the
            // earlier MenuStrip branch.
            if (control is ToolStrip)
            {
                (control as System.Windows.Forms.ToolStrip).Font = this.BaseFont;
                (control as System.Windows.Forms.ToolStrip).BackColor = this.Palette.ButtonColor();
            }
            if (control is System.Windows.Forms.MenuStrip)
            {
                (control as System.Windows.Forms.MenuStrip).BackColor = this.Palette.AccentColor();
                (control as System.Windows.Forms.MenuStrip).Font = this.BaseFont;
            }
            if (control is RichTextBox)
            {
                (control as RichTextBox).Font = this.BaseFont;
                (control as RichTextBox).ForeColor = this.textColor;
                (control as RichTextBox).BorderStyle = System.Windows.Forms.BorderStyle.None;
                (control as RichTextBox).BackColor = this.Palette.BackColor();
            }
            if (control is TableLayoutPanel)
            {
                TableLayoutPanel tableLayout = (TableLayoutPanel)control;
                if (tableLayout.Name.StartsWith("tableLayoutPanel"))
                {
                    tableLayout.BackColor = this.Palette.BackColor();
                }
            }
        }
        /// <summary>
        /// Restores single-line column header and cell borders on a grid that ApplyTheme had set to
        /// none; row header borders stay none.
        /// </summary>
        public void ShowGridBorders(DataGridView grid)
        {
            grid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            grid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Single;
        }
        /// <summary>
        /// A null control returns at once. The root gets only the Form or UserControl settings
        /// below, while ApplyTheme runs on each of its descendants, each reached once because
        /// GetDescendants drops duplicates.
        /// </summary>
        public void ApplyThemeToTree(Control control)
        {
            if (control == null)
            {
                return;
            }
            if (control is Form)
            {
                Form form = (Form)control;
                form.BackColor = this.Palette.ButtonColor();
                form.ShowIcon = true;
                form.ShowInTaskbar = true;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.FormBorderStyle = FormBorderStyle.Sizable;
                form.MaximizeBox = true;
            }
            if (control is UserControl)
            {
                UserControl userControl = (UserControl)control;
                userControl.BackColor = this.Palette.ButtonColor();
            }
            foreach (Control child in ThemeManager.GetDescendants(control))
            {
                this.ApplyTheme(child);
            }
        }
        /// <summary>
        /// Runs on every drop-down of the tagged combo box and does not check for an existing
        /// subscription.
        /// </summary>
        private void OnComboDropDown(object sender, System.EventArgs e)
        {
            ((ComboBox)sender).PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(OnComboPreviewKeyDown);
        }
        /// <summary>
        /// Unsubscribes itself on the first key press, then gives focus back to the combo box if
        /// its list is still open.
        /// </summary>
        private void OnComboPreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            // A new delegate with the same target and method compares equal, so this removes one
            // earlier subscription.
            comboBox.PreviewKeyDown -= new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnComboPreviewKeyDown);

            if (comboBox.DroppedDown)
            {
                comboBox.Focus();
            }
        }
        

    }
}
#endregion
