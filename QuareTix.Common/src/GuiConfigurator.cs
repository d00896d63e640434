/*
 * Applies one shared look to Windows Forms and Infragistics controls and exposes the fonts that
 * look is built from. ConfigureParentWithChildren colors the top control, hides a form's icon and
 * taskbar entry, then hands each direct child to ConfigureControl. ConfigureControl styles a
 * control by type and then recurses into its children, so the tree is walked depth first, each
 * parent before its children. Colors come from Settings.Default, and fonts come from four static
 * readonly instances created once when the class is first used. SetVisibleErrorState and
 * SetComboboxWidth are separate helpers a caller can use after configuration to flag invalid input
 * or to widen a combo box's drop-down list.
 */
namespace QuareTix.Common
{
    using System.Windows.Forms;
    using System.Drawing;

    using Infragistics.Win;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinEditors;
    using Infragistics.Win.UltraWinTabControl;
    using Infragistics.Win.UltraWinGrid;
    using Infragistics.Win.UltraWinChart;
    using Infragistics.Win.UltraWinTree;
    using QuareTix.Common.Properties;

    /// <summary>
    /// Helper class for configuring GUI components.
    /// </summary>
    public static class GuiConfigurator
    {
        /// <summary>
        /// Gets the application's default font.
        /// </summary>
        public static Font ALSAVEXFont
        {
            // Returns the same shared instance on every call, so every control styled here holds
            // one Font object, and disposing it through any control would affect all the others.
            get { return alsavexFont; }
        }

        /// <summary>
        /// GraphicsUnit.Pixel makes the size 12 pixels rather than points; the instance is created
        /// once, before the class is first used.
        /// </summary>
        private static readonly Font alsavexFont = new Font("Segoe UI", 12, GraphicsUnit.Pixel);

        /// <summary>
        /// Setzt den Fehlerstatus eines Controls.
        /// </summary>
        /// <param name="control">Das Control.</param>
        /// <param name="isValid">Der Fehlerstatus.</param>
        public static void SetVisibleErrorState(Control control, bool isValid)
        {
            // The three type checks are independent ifs, so a control that is none of these types
            // is left unchanged and no exception is raised for it.
            if (control is UltraTextEditor)
            {
                UltraTextEditor textBox = control as UltraTextEditor;
                // A valid state gives the thin Rounded4 border that ConfigureControl also uses. An
                // invalid state gives Rounded4Thick with an OrangeRed border, so toggling isValid
                // switches between the two.
                textBox.BorderStyle = (isValid == true) ? UIElementBorderStyle.Rounded4 : UIElementBorderStyle.Rounded4Thick;
                textBox.Appearance.BorderColor = (isValid == true) ? System.Drawing.Color.Empty : System.Drawing.Color.OrangeRed;
            }

            if (control is UltraNumericEditor)
            {
                UltraNumericEditor numEdit = control as UltraNumericEditor;
                // Numeric editors get the same pair of border styles and colors as text editors,
                // so both kinds of input show an error the same way.
                numEdit.BorderStyle = (isValid == true) ? UIElementBorderStyle.Rounded4 : UIElementBorderStyle.Rounded4Thick;
                numEdit.Appearance.BorderColor = (isValid == true) ? System.Drawing.Color.Empty : System.Drawing.Color.OrangeRed;
            }

            if (control is Label)
            {
                Label label = control as Label;
                // Color.Empty makes the label fall back to its ambient ForeColor from the parent,
                // not to the ColorContent that ConfigureControl gave labels.
                label.ForeColor = (isValid == true) ? System.Drawing.Color.Empty : System.Drawing.Color.OrangeRed;
            }
        }

        /// <summary>
        /// Gets the application's bold font.
        /// </summary>
        public static Font BoldFont
        {
            get 
            {
                return boldFont;
            }
        }

        /// <summary>
        /// The same 12-pixel Segoe UI as the base font, in bold; used for group box captions and
        /// lblHeader labels.
        /// </summary>
        private static readonly Font boldFont = new Font("Segoe UI", 12, FontStyle.Bold, GraphicsUnit.Pixel);

        /// <summary>
        /// Gets the application's big font.
        /// </summary>
        public static Font BigFont
        {
            get { return bigFont; }
        }

        /// <summary>
        /// 20 pixels, used only for labels named lblFormName.
        /// </summary>
        private static readonly Font bigFont = new Font("Segoe UI", 20, GraphicsUnit.Pixel);

        /// <summary>
        /// Gets the application's small font.
        /// </summary>
        public static Font SmallFont
        {
            get 
            { 
                return smallFont;
            }
        }

        /// <summary>
        /// No unit is given, so the Font constructor's default unit of points applies, making this
        /// 7 points while the other three fonts are in pixels. Used for footer labels and link
        /// labels.
        /// </summary>
        private static readonly Font smallFont = new Font("Segoe UI", 7);

        /// <summary>
        /// Configures a new form according to the application's design guidelines.
        /// </summary>
        /// <param name="control">The new form control.</param>
        public static void ConfigureParentWithChildren(Control control)
        {
            // Only the background color is set on the top control itself; it does not go through
            // ConfigureControl. Child buttons and table panels later copy this color through
            // Parent.BackColor.
            control.BackColor = Settings.Default.ColorBack;

            if (control is Form)
            {
                Form form = control as Form;
                // Hiding the icon and taskbar entry applies only when the control is a Form; any
                // other container just gets the color.
                form.ShowIcon = false;
                form.ShowInTaskbar = false;
            }

            // Only direct children are visited here; ConfigureControl recurses, so deeper controls
            // are reached through it.
            foreach (Control c in control.Controls)
                ConfigureControl(c);
        }

        /// <summary>
        /// Configures the given control's appearance.
        /// </summary>
        /// <param name="c">The control.</param>
        private static void ConfigureControl(Control c)
        {
            //
            // Buttons:
            //
            if (c is Button)
            {
                // Normal and pressed back colors copy Parent.BackColor. The parent was styled
                // before recursion reached this child, so the copy picks up the configured color
                // rather than the designer's.
                Button button = (Button)c;
                button.FlatStyle = FlatStyle.Flat;
                button.FlatAppearance.BorderSize = 1;
                button.FlatAppearance.BorderColor = Settings.Default.ColorHeaderText;
                button.FlatAppearance.MouseOverBackColor = Settings.Default.ColorSplitt; 
                button.FlatAppearance.MouseDownBackColor = button.Parent.BackColor; 
                button.BackColor = button.Parent.BackColor;
                button.ForeColor = System.Drawing.Color.Black;
                button.Cursor = Cursors.Hand;
                button.Font = ALSAVEXFont;
                button.Height = 25;
                // The image goes before the text only when both are present; a text-only or
                // image-only button keeps its own TextImageRelation.
                if (button.Text != string.Empty && button.Image != null)
                    button.TextImageRelation = TextImageRelation.ImageBeforeText;
            }
            if (c is UltraButton)
            {
                // Uses the same scheme as plain buttons. BackColor and BackColor2 both equal the
                // parent color, so the fill has no gradient; hover uses ColorSplitt and pressed
                // goes back to the parent color.
                UltraButton ultraButton = (UltraButton)c as UltraButton;
                ultraButton.Cursor = Cursors.Hand; 
                ultraButton.Font = ALSAVEXFont;
                ultraButton.ForeColor = System.Drawing.Color.Black;
                ultraButton.ButtonStyle = UIElementButtonStyle.Office2010Button;
                ultraButton.Appearance.BackColor = ultraButton.Parent.BackColor; 
                ultraButton.Appearance.BackColor2 = ultraButton.Parent.BackColor;
                ultraButton.Appearance.BorderColor = Settings.Default.ColorHeaderText;
                ultraButton.HotTrackAppearance.BackColor = Settings.Default.ColorSplitt; 
                ultraButton.PressedAppearance.BackColor = ultraButton.Parent.BackColor; 
                ultraButton.PressedAppearance.BorderColor = Settings.Default.ColorHeaderText;
                ultraButton.Height = 25;
            }
            //
            // Combobox:
            //
            if (c is ComboBox)
            {
                ComboBox comboBox = c as ComboBox;
                // DropDownList stops the user from typing free text, so the selected value is
                // always one of the items.
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                comboBox.Font = ALSAVEXFont;
            }
            //
            // Check box
            //
            if (c is CheckBox)
            {
                CheckBox checkBox = c as CheckBox;

                checkBox.Font = ALSAVEXFont;
                checkBox.ForeColor = System.Drawing.Color.Black;
            }
            //
            // Context menu:
            //
            if (c is ContextMenuStrip)
            {
                // A ContextMenuStrip is also a ToolStrip, so the Tool Strip branch further down
                // runs too and gives it the light grey background after this font.
                ContextMenuStrip contextMenuStrip = c as ContextMenuStrip;

                contextMenuStrip.Font = ALSAVEXFont;
            }
            //
            // Data grid view:
            //
            if (c is DataGridView)
            {   
                // Borders are removed from the grid and both header areas, and column headers get
                // a fixed height of 40 pixels.
                DataGridView grid = c as DataGridView;
                grid.BorderStyle = BorderStyle.None;
                grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
                grid.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
                grid.ColumnHeadersHeight = 40;

                // adjust background color
                grid.BackgroundColor = Settings.Default.ColorBack;

                // set cell grid color and border style
                grid.CellBorderStyle = DataGridViewCellBorderStyle.Single;
                // The cell line gray (RGB 220) and the alternating row gray (RGB 240) are fixed
                // values, not taken from Settings.
                grid.GridColor = System.Drawing.Color.FromArgb(220, 220, 220); 

                // adjust color of even rows
                grid.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);

                // set selection color
                grid.DefaultCellStyle.SelectionBackColor = Settings.Default.ColorSelectionBlue;
                grid.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;

                // The alternating row style gets the same selection colors, so a selected row
                // looks the same whichever style it uses.
                grid.AlternatingRowsDefaultCellStyle.SelectionBackColor = Settings.Default.ColorSelectionBlue;
                grid.AlternatingRowsDefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;

                // set header appearance
                grid.ColumnHeadersDefaultCellStyle.BackColor = Settings.Default.ColorBack;
                // These header colors show only because EnableHeadersVisualStyles is set to false
                // below. With visual styles on, the theme draws the headers and ignores these
                // BackColor values.
                grid.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.Black;

                // set row head appearance
                grid.RowHeadersDefaultCellStyle.BackColor = Settings.Default.ColorBack;
                grid.RowHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.Black;

                // set font for headers and values
                grid.EnableHeadersVisualStyles = false;
                grid.Font = ALSAVEXFont;
            }

            //
            // Group box:
            //
            if (c is GroupBox)
            {
                // Bold caption in ColorGrpCaption; child controls inside the box are styled on
                // their own by the recursion.
                GroupBox grpBox = (GroupBox)c;
                grpBox.Font = BoldFont;
                grpBox.ForeColor= Settings.Default.ColorGrpCaption;
            }

            //
            // Labels:
            //
            if (c is Label)
            {
                // Every Label first gets the base font and ColorContent, and the name checks below
                // override them. The names are disjoint (one exact match and two different
                // prefixes), so at most one check applies. LinkLabel derives from Label, so link
                // labels pass through here as well.
                Label lbl = (Label)c;
                lbl.Font = ALSAVEXFont;
                lbl.ForeColor = Settings.Default.ColorContent;
               
                // Parent form header:
                if (lbl.Name == "lblFormName")
                {
                    lbl.ForeColor = Settings.Default.ColorHeaderText;
                    lbl.Font = BigFont;
                }
                // normal header:
                if (lbl.Name.StartsWith("lblHeader"))
                {
                    lbl.Font = BoldFont;
                    lbl.ForeColor = Settings.Default.ColorHeaderText;
                }
                // Parent form footer:
                if (lbl.Name.StartsWith("lblFooter"))
                {
                    lbl.Font = SmallFont;
                }                  

            }

            //
            // Link labels:
            //
            if (c is LinkLabel)
            {
                // The Label branch has already run for this control, so SmallFont replaces
                // whatever font it set, including BigFont or BoldFont for header names.
                LinkLabel lbl = (LinkLabel)c;
                lbl.Font = SmallFont;
                lbl.LinkColor = Settings.Default.ColorHeaderText;
            }

            //
            // Numeric UpDowns:
            //
            if (c is NumericUpDown)
            {
                NumericUpDown numud = c as NumericUpDown;
                numud.Font = ALSAVEXFont;
                // Numbers are right-aligned, as in UltraNumericEditor and the text boxes below.
                numud.TextAlign = HorizontalAlignment.Right;
            }

            //
            // Panels:
            //
            //--------------------------------------------------------------
            // The background color for the panels is set by the parent form
            // Control c is an ultraPanelClientArea and has no bg-color
            if (c is Panel)
            {
                // TableLayoutPanel and TabPage derive from Panel, so they get ColorBack here first
                // and their own branches below overwrite it. UltraPanelClientArea instances keep
                // their back color.
                Panel panel = (Panel)c;
                if (!(c is UltraPanelClientArea))
                    panel.BackColor = Settings.Default.ColorBack;

                // Gray box:

                if (panel.Name == "pnlCurrent")
                {
                    // Only the panel named exactly pnlCurrent gets the light grey box color, after
                    // ColorBack has been set above.
                    panel.BackColor = Settings.Default.ColorLightGrey;
                }
            }

            //
            // Radios buttons:
            //
            if (c is RadioButton)
            {
                RadioButton rdbtn = c as RadioButton;

                rdbtn.Font = ALSAVEXFont;
                rdbtn.ForeColor = Settings.Default.ColorContent;
            }

            //
            // Tab page:
            //
            if (c is TabPage)
            {
                TabPage tabPage = c as TabPage;

                // UseVisualStyleBackColor has to be false; otherwise the theme background is drawn
                // instead of BackColor.
                tabPage.UseVisualStyleBackColor = false;
                tabPage.BackColor = Settings.Default.ColorBack;
                tabPage.Font = ALSAVEXFont;
            }
            //
            // Table panel:
            //
            if (c is TableLayoutPanel) 
            {
                TableLayoutPanel tlpPanel = c as TableLayoutPanel;
                // Takes the parent's already-styled color, which overrides the ColorBack the Panel
                // branch just set, so the table blends into its container.
                tlpPanel.BackColor = tlpPanel.Parent.BackColor;
            }
            //
            // Text boxes:
            //
            if (c is TextBox)
            {
                TextBox textBox = c as TextBox;
                textBox.Font = ALSAVEXFont;
                // Plain text boxes are right-aligned, like the Ultra text and numeric editors.
                textBox.TextAlign = HorizontalAlignment.Right;
            }
            //
            // Tree Views:
            //
            if (c is TreeView)
            {
                TreeView tree = c as TreeView;
                tree.Font = ALSAVEXFont;
                // White background with no border, fixed rather than taken from Settings.
                tree.BackColor = System.Drawing.Color.White;
                tree.BorderStyle = BorderStyle.None;
            }

            
            //
            // Tool Strip:
            //
            if (c is ToolStrip)
            {
                ToolStrip toolStrip = c as ToolStrip;

                // MenuStrip derives from ToolStrip, so a menu strip gets light grey here and then
                // ColorMenuStrip in the next branch, which is the color it keeps.
                toolStrip.Font = ALSAVEXFont;
                toolStrip.BackColor = Settings.Default.ColorLightGrey;
            }
            //
            // Menu Strip:
            //
            if (c is MenuStrip)
            {
                MenuStrip menuStrip = c as MenuStrip;

                menuStrip.BackColor = Settings.Default.ColorMenuStrip;
                menuStrip.Font = ALSAVEXFont;
            }
            // ------------------ultraControls-------------------------

            //
            // UltraComboEditor (Dropdownliste):
            //
            if (c is UltraComboEditor)
            {
                UltraComboEditor combo = c as UltraComboEditor;

                // OS themes are turned off and the border set to Rounded4 in ColorMiddleBlue, the
                // same border color the picture box gets below.
                combo.Font = ALSAVEXFont;
                combo.UseOsThemes = DefaultableBoolean.False;
                combo.BorderStyle = UIElementBorderStyle.Rounded4;
                combo.Appearance.BorderColor = Settings.Default.ColorMiddleBlue;
                combo.ButtonStyle = UIElementButtonStyle.FlatBorderless;
            }

            //
            // Ultra Check Editor
            //
            if (c is UltraCheckEditor)
            {
                UltraCheckEditor checkBox = c as UltraCheckEditor;

                checkBox.Font = ALSAVEXFont;
                // The disabled fore color is also black, so the text color does not change when
                // the editor is disabled.
                checkBox.Appearance.ForeColor = System.Drawing.Color.Black;
                checkBox.Appearance.ForeColorDisabled = System.Drawing.Color.Black;
            }

            //
            // UltraGrid:
            //
            if (c is UltraGrid)
            {
                UltraGrid grid = c as UltraGrid;

                // The grid's outer border is removed, and the active row uses ColorSelectionBlue
                // with black text, like the DataGridView selection and the UltraTree selected
                // node.
                grid.Font = ALSAVEXFont;
                grid.DisplayLayout.BorderStyle = UIElementBorderStyle.None;

                // set active row color blue
                grid.DisplayLayout.Override.ActiveRowAppearance.BackColor = Settings.Default.ColorSelectionBlue;
                grid.DisplayLayout.Override.ActiveRowAppearance.ForeColor = System.Drawing.Color.Black;

            }

            //
            // Ultra Label
            //
            if (c is UltraLabel)
            {
                UltraLabel lbl = c as UltraLabel;
                // Unlike the Label branch, this is an else-if chain. Header names get ColorSplitt
                // rather than ColorHeaderText, footers only get the small font, and any other
                // UltraLabel gets black text and a ColorHeaderText border color.
                lbl.Font = ALSAVEXFont;

                // Parent form header:
                if (lbl.Name == "lblFormName")
                {
                    lbl.ForeColor = Settings.Default.ColorSplitt;
                    lbl.Font = BigFont;
                }

                // normal header:
                else if (lbl.Name.StartsWith("lblHeader"))
                {
                    lbl.Font = BoldFont;
                    lbl.ForeColor = Settings.Default.ColorSplitt;
                }

                // Parent form footer:
                else if (lbl.Name.StartsWith("lblFooter"))
                {
                    lbl.Font = SmallFont;
                }

                else
                {
                    lbl.ForeColor = System.Drawing.Color.Black;
                    lbl.Appearance.BorderColor = Settings.Default.ColorHeaderText;
                }

                
                
            }

            //
            // Ultra Tab Control:
            //
            if (c is UltraTabControl)
            {
                UltraTabControl tabControl = c as UltraTabControl;
                // In every appearance set here, BackColor equals BackColor2, so fills are flat
                // with no gradient. Hover changes only the border to dark grey, and the selected
                // tab differs by its bold ColorHeaderText text and dark grey borders.
                tabControl.Font = ALSAVEXFont;
                tabControl.ViewStyle = ViewStyle.Office2007;
                tabControl.TabButtonStyle = UIElementButtonStyle.Office2010Button;
                tabControl.Appearance.BorderColor2 = Settings.Default.ColorHeaderText;
                tabControl.Appearance.BorderColor = Settings.Default.ColorHeaderText;
                tabControl.Appearance.ForeColor = System.Drawing.Color.Black;
                tabControl.TabHeaderAreaAppearance.BackColor = Settings.Default.ColorBack;
                tabControl.TabHeaderAreaAppearance.BackColor2 = Settings.Default.ColorBack;
                tabControl.TabHeaderAreaAppearance.BorderColor = Settings.Default.ColorBack;
                tabControl.TabHeaderAreaAppearance.BorderColor2 = Settings.Default.ColorBack;
                tabControl.HotTrackAppearance.BorderColor = Settings.Default.ColorDarkGrey;
                tabControl.HotTrackAppearance.BorderColor2 = Settings.Default.ColorDarkGrey;
                tabControl.HotTrackAppearance.BackColor = Settings.Default.ColorBack;
                tabControl.HotTrackAppearance.BackColor2 = Settings.Default.ColorBack;
                tabControl.SelectedTabAppearance.ForeColor = Settings.Default.ColorHeaderText;
                tabControl.SelectedTabAppearance.FontData.Bold = DefaultableBoolean.True;
                tabControl.SelectedTabAppearance.BorderColor = Settings.Default.ColorDarkGrey;
                tabControl.SelectedTabAppearance.BorderColor2 = Settings.Default.ColorDarkGrey;
                tabControl.SelectedTabAppearance.BackColor = Settings.Default.ColorBack;
                tabControl.SelectedTabAppearance.BackColor2 = Settings.Default.ColorBack;

                // The page area is framed in ColorHeaderText with the same ColorBack fill as the
                // header strip.
                tabControl.ClientAreaAppearance.BorderColor = Settings.Default.ColorHeaderText;
                tabControl.ClientAreaAppearance.BorderColor2 = Settings.Default.ColorHeaderText;
                tabControl.ClientAreaAppearance.BackColor = Settings.Default.ColorBack;
                tabControl.ClientAreaAppearance.BackColor2 = Settings.Default.ColorBack;
            }


            //
            // Text editor:
            //
            if (c is UltraTextEditor)
            {
                UltraTextEditor textBox = c as UltraTextEditor;
                // These settings match what SetVisibleErrorState toggles: Rounded4 is its valid
                // style, and the ColorTxtBorder set here is what an invalid call replaces with
                // OrangeRed.
                textBox.Font = ALSAVEXFont;
                textBox.UseOsThemes = DefaultableBoolean.False;
                textBox.BorderStyle = UIElementBorderStyle.Rounded4;
                textBox.Appearance.BorderColor = Settings.Default.ColorTxtBorder;
                textBox.Appearance.TextHAlign = HAlign.Right;
            }
            
            //
            // TabPage
            //
            if (c is UltraTabPageControl)
            {
                UltraTabPageControl ci = c as UltraTabPageControl;
                // Only the font is set; a tab page's child controls are styled by the recursion at
                // the end.
                ci.Font = ALSAVEXFont;
            }

            //
            // UltraChart
            //
            if (c is UltraChart)
            {
                UltraChart chart = c as UltraChart;

                // The chart background matches the form, and the border is removed.
                chart.BackColor = Settings.Default.ColorBack;
                chart.BorderStyle = BorderStyle.None;
               
                chart.TitleTop.Font = ALSAVEXFont;
                chart.TitleTop.FontColor = Settings.Default.ColorSplitt;
                chart.TitleLeft.Font = ALSAVEXFont;
                chart.TitleLeft.FontColor = System.Drawing.Color.DimGray;
                chart.TitleBottom.Font = ALSAVEXFont;
                chart.TitleBottom.FontColor = System.Drawing.Color.DimGray;

                // ColorBegin and ColorEnd are both ColorSplitt, so the color model's range runs
                // from that color to itself.
                chart.ColorModel.ColorBegin = Settings.Default.ColorSplitt;
                chart.ColorModel.ColorEnd = Settings.Default.ColorSplitt;

                chart.Axis.X.Labels.Font = ALSAVEXFont;
                chart.Axis.Y.Labels.Font = ALSAVEXFont;

                chart.Axis.X.Labels.FontColor = System.Drawing.Color.DimGray;
                chart.Axis.Y.Labels.FontColor = System.Drawing.Color.DimGray;

                chart.Axis.X.LineColor = System.Drawing.Color.DimGray;
                chart.Axis.Y.LineColor = System.Drawing.Color.DimGray;
            }

            //
            // UltraNumericEditor
            //
            if (c is UltraNumericEditor)
            {
                UltraNumericEditor Combo = c as UltraNumericEditor;
                // The height is fixed at 21 pixels. Raw mask display shows the value without mask
                // literals or prompt characters.
                Combo.Height = 21;
                Combo.Font = ALSAVEXFont;
                Combo.Appearance.TextHAlign = HAlign.Right;
                Combo.UseOsThemes = DefaultableBoolean.False;
                Combo.BorderStyle = UIElementBorderStyle.Rounded4;
                Combo.Appearance.BorderColor = Settings.Default.ColorTxtBorder;
                Combo.MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw;
            }

            

            //
            // UltraTree
            //
            if (c is UltraTree)
            {
                UltraTree tree = c as UltraTree;
                // The border is removed, the Windows7 display style is used, and the selected node
                // is highlighted in ColorSelectionBlue with black text.
                tree.BorderStyle = UIElementBorderStyle.None;
                tree.Font = ALSAVEXFont;
                tree.Override.SelectedNodeAppearance.BackColor = Settings.Default.ColorSelectionBlue;
                tree.Override.SelectedNodeAppearance.ForeColor = System.Drawing.Color.Black;
                tree.DisplayStyle = UltraTreeDisplayStyle.Windows7;
            }

            //
            // UltraPictureBox
            //
            if (c is UltraPictureBox)
            {
                UltraPictureBox pb = c as UltraPictureBox;
                // Rounded4 border in ColorMiddleBlue, the same as UltraComboEditor.
                pb.BorderStyle = UIElementBorderStyle.Rounded4;
                pb.Appearance.BorderColor = Settings.Default.ColorMiddleBlue;
            }
            //
            // UltraGroupBox
            //
            if (c is UltraGroupBox)
            {
                UltraGroupBox groupBox = c as UltraGroupBox;
                // Font is assigned twice, and BoldFont, the later assignment, is the one that
                // stays.
                groupBox.Font = ALSAVEXFont;
                groupBox.Appearance.BorderColor = Settings.Default.ColorGrpBorder;
                groupBox.Font = BoldFont;
            }

            // recursion - look for child controls 
            foreach (Control childControl in c.Controls)
            {
               // Children are visited after this control's own styling, which is what lets child
               // branches read an already-configured Parent.BackColor. The recursion depth equals
               // the nesting depth of the control tree.
               ConfigureControl(childControl);
            }
        }

        /// <summary>
        /// Set the dropdown width of a combobox.
        /// </summary>
        /// <param name="combo">Combobox to correct.</param>
        public static void SetComboboxWidth(ComboBox combo)
        {
            // An empty item list returns at once and leaves DropDownWidth as it was.
            if (combo.Items.Count == 0) return;

            int maxWidth = 0;

            // The Graphics is created for the combo itself so that measurement uses its device,
            // and the using block disposes it once the loop ends.
            using (Graphics g = combo.CreateGraphics())
            {
                foreach (object obj in combo.Items)
                {
                    // Items that are not strings are skipped and add nothing to the width. If no
                    // item is a string, maxWidth stays 0 until the padding is added.
                    if (!(obj is string)) continue;

                    // MeasureString returns a SizeF, and ToSize truncates the fraction, so a
                    // measured width of 131.7 counts as 131.
                    int temp = g.MeasureString((string)obj, combo.Font).ToSize().Width;
                    maxWidth = (temp > maxWidth) ? temp : maxWidth;
                }
            }

            // Example: if the widest string measures 130 pixels, maxWidth becomes 150.
            maxWidth += 20; // 20px extra for scroll bar

            // Continuing the example: on a 120-pixel combo the drop-down becomes 150 wide, while
            // on a 200-pixel combo it stays 200, so the list is never narrower than the box.
            combo.DropDownWidth = (maxWidth > combo.Width) ? maxWidth : combo.Width;
        }
    
    }
}
