/*
 * Applies one visual style to a window and everything inside it. ConfigureControls sets the form's
 * own colour and border, then walks the control tree through GetAllControls. Each control goes to
 * ConfigureControl, which picks fonts and colours by type and, for labels and panels, also by
 * name. Colours come from the application settings, and each font property builds a new Font on
 * every read. One shared instance is reached through Instance.
 */
using System.Windows.Forms;

namespace QuareTix.MeteoSyn
{
    public class GuiConfigurator : QuareTix.Common.IGuiConfigurator
    {

        /// <summary>
        /// Shared instance, created on the first read of Instance.
        /// </summary>
        private static GuiConfigurator instance;
        public static GuiConfigurator Instance
        {
            get
            {
                if (instance == null) instance = new GuiConfigurator();
                return instance;
            }
        }

        public System.Drawing.Color BackColor {get {return  QuareTix.MeteoSyn.Properties.Settings.Default.BackColor;}} 
            
        /// <summary>
        /// Each font getter returns one shared Font object, so configuring controls makes no new ones.
        /// </summary>
        public System.Drawing.Font BigFont {get { return  bigFont;}} 

        public System.Drawing.Font BoldFont { get { return  boldFont; } } 

        private static readonly System.Drawing.Font bigFont = new System.Drawing.Font("Tahoma", 12, System.Drawing.FontStyle.Bold);
        private static readonly System.Drawing.Font boldFont = new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Bold);
        private static readonly System.Drawing.Font smallFont = new System.Drawing.Font("Tahoma", 7);
        private static readonly System.Drawing.Font alsavexFont = new System.Drawing.Font("Tahoma", 8);

        public System.Globalization.CultureInfo CurrentCulture {get;set;}

        public System.Drawing.Color DarkBlue { get { return  QuareTix.MeteoSyn.Properties.Settings.Default.DarkBlue; } } 

        /// <summary>
        /// Returns the shared field, which is null until Instance has been read once.
        /// </summary>
        public QuareTix.Common.IGuiConfigurator GuiConfigInterface {get {return instance;}} 

        public System.Drawing.Color LightGrey  { get { return  QuareTix.MeteoSyn.Properties.Settings.Default.LightGrey; } } 
        public System.Drawing.Font SmallFont { get {return  smallFont; } }

        public System.Drawing.Font ALSAVEXFont { get { return  alsavexFont; } }

        /// <summary>
        /// Every check is a separate if, so a control matching several types runs each matching
        /// block in the order written, and later blocks override earlier ones. ctrl records whether
        /// any block matched.
        /// </summary>
        private void ConfigureControl(Control c)
        {
            var ctrl = false;
    
            if (c is Button) 
            {
                ctrl = true;
                var obj = (Button)(c);
                var b = obj;
                b.FlatStyle = FlatStyle.Standard;
                b.BackColor = QuareTix.MeteoSyn.Properties.Settings.Default.BackColor;
                b.Cursor = Cursors.Hand;
                b.Font = ALSAVEXFont;
                b.Height= 25;
                // The image is placed before the text only when the button has both.
                if (b.Text != string.Empty && b.Image != null) b.TextImageRelation= TextImageRelation.ImageBeforeText;
            }

            if (c is CheckBox) 
            {
                ctrl = true;
                ((CheckBox)c).Font = ALSAVEXFont;
            }

            // Combo boxes become DropDownList, which allows choosing listed items only, with no
            // free text.
            if (c is ComboBox) 
            {
                ctrl = true;
                ((ComboBox)c).DropDownStyle = ComboBoxStyle.DropDownList;
                ((ComboBox)c).FlatStyle = FlatStyle.Standard;
                ((ComboBox)c).Font = ALSAVEXFont;
            }

            if (c is ContextMenuStrip) 
            {
                ctrl = true;
                ((ContextMenuStrip)c).Font = ALSAVEXFont; 
            }

            if (c is GroupBox) 
            {
                ctrl = true;
                ((GroupBox)c).Font = ALSAVEXFont;
                ((GroupBox)c).BackColor = QuareTix.MeteoSyn.Properties.Settings.Default.BackColor;
                ((GroupBox)c).FlatStyle = FlatStyle.Standard;
            }

            if (c is DataGridView) {
                ctrl = true;
                ((DataGridView)c).BackgroundColor = QuareTix.MeteoSyn.Properties.Settings.Default.BackColor;
                ((DataGridView)c).BorderStyle = BorderStyle.None;
                ((DataGridView)c).RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
                var dgv = ((DataGridView)c);
                dgv.RowHeadersDefaultCellStyle.SelectionBackColor = QuareTix.MeteoSyn.Properties.Settings.Default.LightGrey;
                dgv.RowHeadersDefaultCellStyle.BackColor = QuareTix.MeteoSyn.Properties.Settings.Default.LightGrey;
                dgv.RowHeadersDefaultCellStyle.ForeColor = QuareTix.MeteoSyn.Properties.Settings.Default.DarkBlue; 
                dgv.RowHeadersDefaultCellStyle.SelectionForeColor = QuareTix.MeteoSyn.Properties.Settings.Default.DarkBlue; 

                // Every second row uses the light grey alternating style, while selected rows keep
                // the selection blue.
                dgv.AlternatingRowsDefaultCellStyle.SelectionBackColor = QuareTix.MeteoSyn.Properties.Settings.Default.SelectionBlue;                
                dgv.AlternatingRowsDefaultCellStyle.BackColor = QuareTix.MeteoSyn.Properties.Settings.Default.LightGrey; 
                dgv.RowHeadersDefaultCellStyle.ForeColor = QuareTix.MeteoSyn.Properties.Settings.Default.DarkBlue; 
                dgv.AlternatingRowsDefaultCellStyle.SelectionForeColor = QuareTix.MeteoSyn.Properties.Settings.Default.DarkBlue;

                // Without this line the system theme draws the headers, and the header colours set
                // here are ignored.
                dgv.EnableHeadersVisualStyles = false;                
                dgv.Font = ALSAVEXFont;
                dgv.DefaultCellStyle.SelectionBackColor = QuareTix.MeteoSyn.Properties.Settings.Default.SelectionBlue;
                dgv.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;

                dgv.CellBorderStyle = DataGridViewCellBorderStyle.None;
                dgv.ColumnHeadersDefaultCellStyle.SelectionBackColor = QuareTix.MeteoSyn.Properties.Settings.Default.LightGrey;
                dgv.ColumnHeadersDefaultCellStyle.BackColor = QuareTix.MeteoSyn.Properties.Settings.Default.LightGrey;
                dgv.ColumnHeadersDefaultCellStyle.ForeColor = QuareTix.MeteoSyn.Properties.Settings.Default.DarkBlue; 
                dgv.ColumnHeadersDefaultCellStyle.SelectionForeColor = QuareTix.MeteoSyn.Properties.Settings.Default.DarkBlue;
                dgv.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Raised; ;
            }

            if (c is Label) {
                ctrl = true;
                var obj = (Label)(c);
                obj.Font = ALSAVEXFont ;
                // Name checks are exact and case-sensitive. Only a label named HeaderLabel gets
                // the big font, while names starting with ProgLabel or SmallLabel get bold or
                // small text.
                if (obj.Name == "HeaderLabel") { obj.ForeColor = QuareTix.MeteoSyn.Properties.Settings.Default.DarkBlue; obj.Font = BigFont; }
                if (obj.Name.StartsWith("ProgLabel")) { obj.Font = BoldFont; obj.ForeColor = QuareTix.MeteoSyn.Properties.Settings.Default.DarkBlue; }
                if (obj.Name.StartsWith("SmallLabel")) obj.Font = SmallFont;
            }

            // LinkLabel derives from Label, so a link label first passes through the label block
            // and then gets SmallFont here, overriding ALSAVEXFont.
            if (c is LinkLabel) {
                ctrl = true;
                var obj = (LinkLabel)(c);
                obj.Font = SmallFont;
                obj.LinkColor = QuareTix.MeteoSyn.Properties.Settings.Default.DarkBlue;
            }

            if (c is NewProgressBar) {
                ctrl = true;
                ((NewProgressBar)c).BrushColor = QuareTix.MeteoSyn.Properties.Settings.Default.ProgressbarColor;
            }

            // Panels keep their colour unless their name starts with SelPanel or is exactly
            // BottomPanel. TabPage derives from Panel, so tab pages pass here before their own
            // block.
            if (c is Panel)
            {
                ctrl = true;
                var pnl = (Panel)c;
                if (pnl.Name.StartsWith("SelPanel")) pnl.BackColor = QuareTix.MeteoSyn.Properties.Settings.Default.LightBlue;
                if (pnl.Name == "BottomPanel") pnl.BackColor = QuareTix.MeteoSyn.Properties.Settings.Default.LightGrey;
            }

            if (c is RadioButton)  {
                ctrl = true;
                ((RadioButton)c).Font = ALSAVEXFont;
            }

            if (c is TabPage) {
                ctrl = true;
                ((TabPage)c).UseVisualStyleBackColor = false;
                ((TabPage)c).BackColor = QuareTix.MeteoSyn.Properties.Settings.Default.BackColor;
                ((TabPage)c).Font = ALSAVEXFont;
            }

            if (c is TabControl) {
                    ctrl = true;
                    ((TabControl)c).BackColor = QuareTix.MeteoSyn.Properties.Settings.Default.BackColor;
                    ((TabControl)c).Font = ALSAVEXFont;
            }

            if (c is TextBox) {
                ctrl = true;
                ((TextBox)c).Font = ALSAVEXFont;
            }

            if (c is TreeView) {
                ctrl = true;
                ((TreeView)c).Font = ALSAVEXFont;
                ((TreeView)c).BackColor = QuareTix.MeteoSyn.Properties.Settings.Default.BackColor;
                ((TreeView)c).BorderStyle = BorderStyle.None;
            }

            // MenuStrip and ContextMenuStrip derive from ToolStrip, so they also get light grey
            // here. A MenuStrip then switches to the middle blue in the next block.
            if (c is ToolStrip) {
                ctrl = true;
                ((ToolStrip)c).Font = ALSAVEXFont;
                ((ToolStrip)c).BackColor = QuareTix.MeteoSyn.Properties.Settings.Default.LightGrey;
            }

            if (c is MenuStrip) {
                ctrl = true;
                ((MenuStrip)c).BackColor = QuareTix.MeteoSyn.Properties.Settings.Default.MiddleBlue;
                ((MenuStrip)c).Font = ALSAVEXFont;
            }
    
            if (c is WebBrowser)
            {
                ctrl = true;
                var wb = (WebBrowser) c;
                var webBrowserVersion = Info.GetVersionString();
                // Suppresses script error dialogs from loaded pages.
                wb.ScriptErrorsSuppressed = true;
            }

            // Only a control that matched no block above and is named WbvImportView gets the back
            // colour, e.g. a user control with that name.
            if (!ctrl && c.Name == "WbvImportView") c.BackColor = QuareTix.MeteoSyn.Properties.Settings.Default.BackColor;
        }

        public void ConfigureControls(Control control) 
        {
            // The form itself is styled here because ConfigureControl has no block for forms.
            if (control is Form) 
            {
                var form = (Form)(control);
                form.BackColor = QuareTix.MeteoSyn.Properties.Settings.Default.BackColor;
                form.FormBorderStyle = FormBorderStyle.Sizable;
            }

            // The root is part of the walk too, so a root that is not a form still passes through
            // ConfigureControl.
            foreach (var c in GetAllControls(control))
                ConfigureControl(c);
        }

        public System.Collections.Generic.IEnumerable<Control> GetAllControls(Control root) 
        {
            // Yields children before their parent and the root last. For example, a form holding a
            // panel with a button gives button, panel, form. Recursion depth follows the nesting
            // depth.
            foreach (Control c in root.Controls)
            {
                foreach (Control cc in GetAllControls(c))
                    yield return cc;
            }
            yield return root;
        }
    }
}
