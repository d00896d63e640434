using QuareTix.MeteoSyn.Properties;

namespace QuareTix.MeteoSyn {
    partial class ListView {
    /// <summary> 
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Vom Komponenten-Designer generierter Code

    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ListView));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.Filter = new System.Windows.Forms.TextBox();
            this.cbCountries = new System.Windows.Forms.ComboBox();
            this.StatesList = new System.Windows.Forms.ComboBox();
            this.showInContainingFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CountriesBinding = new System.Windows.Forms.BindingSource(this.components);
            this.CitiesBinding = new System.Windows.Forms.BindingSource(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnNew = new System.Windows.Forms.Button();
            this.LocationsGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ultraCalcManager1 = new Infragistics.Win.UltraWinCalcManager.UltraCalcManager(this.components);
            this.LocationContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showInFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.reselectTimer = new System.Windows.Forms.Timer(this.components);
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CountriesBinding)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CitiesBinding)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LocationsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraCalcManager1)).BeginInit();
            this.LocationContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox5
            // 
            this.groupBox5.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox5.Controls.Add(this.label1);
            this.groupBox5.Controls.Add(this.Filter);
            this.groupBox5.Controls.Add(this.cbCountries);
            this.groupBox5.Controls.Add(this.StatesList);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // Filter
            // 
            resources.ApplyResources(this.Filter, "Filter");
            this.Filter.Name = "Filter";
            // 
            // cbCountries
            // 
            this.cbCountries.FormattingEnabled = true;
            resources.ApplyResources(this.cbCountries, "cbCountries");
            this.cbCountries.Name = "cbCountries";
            // 
            // StatesList
            // 
            this.StatesList.FormattingEnabled = true;
            resources.ApplyResources(this.StatesList, "StatesList");
            this.StatesList.Name = "StatesList";
            // 
            // showInContainingFolderToolStripMenuItem
            // 
            this.showInContainingFolderToolStripMenuItem.Name = "showInContainingFolderToolStripMenuItem";
            resources.ApplyResources(this.showInContainingFolderToolStripMenuItem, "showInContainingFolderToolStripMenuItem");
            // 
            // CitiesBinding
            // 
            // No Sort on CitiesBinding: Mono's BindingSource throws for a list that cannot sort (List<Location>);
            // the query already orders the cities by name.
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnNew);
            this.groupBox1.Controls.Add(this.LocationsGrid);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnNew
            // 
            resources.ApplyResources(this.btnNew, "btnNew");
            this.btnNew.Name = "btnNew";
            this.btnNew.UseVisualStyleBackColor = true;
            // 
            // LocationsGrid
            // 
            this.LocationsGrid.CalcManager = this.ultraCalcManager1;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            resources.ApplyResources(appearance1, "appearance1");
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            appearance1.ForceApplyResources = "FontData|";
            this.LocationsGrid.DisplayLayout.Appearance = appearance1;
            this.LocationsGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
            resources.ApplyResources(appearance2, "appearance2");
            appearance2.ForceApplyResources = "FontData|";
            this.LocationsGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            resources.ApplyResources(appearance3.FontData, "appearance3.FontData");
            resources.ApplyResources(appearance3, "appearance3");
            appearance3.ForceApplyResources = "FontData|";
            this.LocationsGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            resources.ApplyResources(appearance4.FontData, "appearance4.FontData");
            resources.ApplyResources(appearance4, "appearance4");
            appearance4.ForceApplyResources = "FontData|";
            this.LocationsGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.LocationsGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.LocationsGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(appearance5.FontData, "appearance5.FontData");
            resources.ApplyResources(appearance5, "appearance5");
            appearance5.ForceApplyResources = "FontData|";
            this.LocationsGrid.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            resources.ApplyResources(appearance6.FontData, "appearance6.FontData");
            resources.ApplyResources(appearance6, "appearance6");
            appearance6.ForceApplyResources = "FontData|";
            this.LocationsGrid.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.LocationsGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.LocationsGrid.DisplayLayout.Override.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.True;
            appearance7.BorderColor = System.Drawing.Color.LightGray;
            appearance7.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            resources.ApplyResources(appearance7.FontData, "appearance7.FontData");
            resources.ApplyResources(appearance7, "appearance7");
            appearance7.ForceApplyResources = "FontData|";
            this.LocationsGrid.DisplayLayout.Override.CellAppearance = appearance7;
            this.LocationsGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.LocationsGrid.DisplayLayout.Override.CellPadding = 0;
            this.LocationsGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            appearance8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(244)))), ((int)(((byte)(248)))));
            resources.ApplyResources(appearance8.FontData, "appearance8.FontData");
            resources.ApplyResources(appearance8, "appearance8");
            appearance8.ForceApplyResources = "FontData|";
            this.LocationsGrid.DisplayLayout.Override.RowAlternateAppearance = appearance8;
            appearance9.BackColor = System.Drawing.SystemColors.Window;
            appearance9.BorderColor = System.Drawing.Color.Silver;
            resources.ApplyResources(appearance9, "appearance9");
            resources.ApplyResources(appearance9.FontData, "appearance9.FontData");
            appearance9.ForceApplyResources = "FontData|";
            this.LocationsGrid.DisplayLayout.Override.RowAppearance = appearance9;
            this.LocationsGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.LocationsGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            appearance10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(213)))), ((int)(((byte)(226)))));
            resources.ApplyResources(appearance10.FontData, "appearance10.FontData");
            resources.ApplyResources(appearance10, "appearance10");
            appearance10.ForceApplyResources = "FontData|";
            this.LocationsGrid.DisplayLayout.Override.SelectedRowAppearance = appearance10;
            this.LocationsGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.LocationsGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.LocationsGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.LocationsGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            resources.ApplyResources(this.LocationsGrid, "LocationsGrid");
            this.LocationsGrid.Name = "LocationsGrid";
            this.LocationsGrid.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
            this.LocationsGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.LocationsGrid_InitializeLayout);
            // 
            // ultraCalcManager1
            // 
            this.ultraCalcManager1.ContainingControl = this;
            // 
            // LocationContextMenu
            // 
            this.LocationContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showInFolder});
            this.LocationContextMenu.Name = "LocationContextMenu";
            resources.ApplyResources(this.LocationContextMenu, "LocationContextMenu");
            // 
            // showInFolder
            // 
            this.showInFolder.Name = "showInFolder";
            resources.ApplyResources(this.showInFolder, "showInFolder");
            // 
            // ListView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox1);
            this.Name = "ListView";
            resources.ApplyResources(this, "$this");
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CountriesBinding)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CitiesBinding)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LocationsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraCalcManager1)).EndInit();
            this.LocationContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.ResumeLayout(false);
    }

    #endregion

        #region Spalten einrichten und formatieren

        private void SetDisplayOrder() {
            var pos = 0;
            LocationsGrid.DisplayLayout.Bands[0].Columns["Name"].Header.VisiblePosition = pos++;
            LocationsGrid.DisplayLayout.Bands[0].Columns["Name"].Header.Caption = Resources.Standort;
            LocationsGrid.DisplayLayout.Bands[0].Columns["PCode"].Header.VisiblePosition = pos++;
            LocationsGrid.DisplayLayout.Bands[0].Columns["PCode"].Header.Caption = Resources.zipcode;
            LocationsGrid.DisplayLayout.Bands[0].Columns["State"].Header.VisiblePosition = pos++;
            LocationsGrid.DisplayLayout.Bands[0].Columns["State"].Header.Caption = Resources.Bundesland;
            LocationsGrid.DisplayLayout.Bands[0].Columns["G"].Header.VisiblePosition = pos++;
            LocationsGrid.DisplayLayout.Bands[0].Columns["G"].Header.Caption = "[kWh/m²a]";
            LocationsGrid.DisplayLayout.Bands[0].Columns["T"].Header.VisiblePosition= pos++;
            LocationsGrid.DisplayLayout.Bands[0].Columns["T"].Header.Caption = "[°C]";
            LocationsGrid.DisplayLayout.Bands[0].Columns["From"].Header.Caption = Resources.Zeitraum_Von;
            LocationsGrid.DisplayLayout.Bands[0].Columns["From"].Header.VisiblePosition= pos++;
            LocationsGrid.DisplayLayout.Bands[0].Columns["To"].Header.Caption = Resources.Zeitraum_Bis;
            LocationsGrid.DisplayLayout.Bands[0].Columns["To"].Header.VisiblePosition = pos++;
            LocationsGrid.DisplayLayout.Bands[0].Columns["Lat"].Header.VisiblePosition = pos++;
            LocationsGrid.DisplayLayout.Bands[0].Columns["Lat"].Header.Caption = Resources.Latitude;
            LocationsGrid.DisplayLayout.Bands[0].Columns["Lon"].Header.VisiblePosition = pos++;
            LocationsGrid.DisplayLayout.Bands[0].Columns["Lon"].Header.Caption = Resources.Longitude;
            LocationsGrid.DisplayLayout.Bands[0].Columns["DSource"].Header.VisiblePosition = pos++;
            LocationsGrid.DisplayLayout.Bands[0].Columns["DSource"].Header.Caption = Resources.Datasource;
            LocationsGrid.DisplayLayout.Bands[0].Columns["FileName"].Header.VisiblePosition = pos++;
            LocationsGrid.DisplayLayout.Bands[0].Columns["FileName"].Header.Caption = Resources.Filename;
        }

        private void SetFormat(Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e) {
            SetColumnsFormat(e, "G", "####");
            SetSortComparerToDouble(e, "Gm");
            SetHAlignRight(e, "G");

            SetColumnsFormat(e, "T", "#,#0.0");
            SetSortComparerToDouble(e, "Tm");
            SetHAlignRight(e, "T");

            SetColumnsFormat(e, "Lat", "#,##0.00");
            SetSortComparerToDouble(e, "Lat");
            SetHAlignRight(e, "Lat");

            SetColumnsFormat(e, "Lon", "#,##0.00");
            SetSortComparerToDouble(e, "Lon");
            SetHAlignRight(e, "Lon");

            SetHAlignRight(e, "From");
            SetHAlignRight(e, "To");
            SetHAlignRight(e, "DSource");
            SetHAlignRight(e, "PCode");
        }

        private void SetColWidths() {
            LocationsGrid.DisplayLayout.Bands[0].Columns["To"].Width = 35;
            LocationsGrid.DisplayLayout.Bands[0].Columns["From"].Width = 35;
            LocationsGrid.DisplayLayout.Bands[0].Columns["Lat"].Width = 55;
            LocationsGrid.DisplayLayout.Bands[0].Columns["Lon"].Width = 55;
            LocationsGrid.DisplayLayout.Bands[0].Columns["T"].Width = 30;
            LocationsGrid.DisplayLayout.Bands[0].Columns["G"].Width = 40;
            LocationsGrid.DisplayLayout.Bands[0].Columns["DSource"].Width = 60;
        }

        private void SetVisibility() {
            LocationsGrid.DisplayLayout.Bands[0].Columns["P90"].Hidden = true;
            LocationsGrid.DisplayLayout.Bands[0].Columns["P10"].Hidden = true;
            LocationsGrid.DisplayLayout.Bands[0].Columns["Gm"].Hidden = true;
            LocationsGrid.DisplayLayout.Bands[0].Columns["Tm"].Hidden = true;
            LocationsGrid.DisplayLayout.Bands[0].Columns["ID"].Hidden = true;
            LocationsGrid.DisplayLayout.Bands[0].Columns["Country"].Hidden = true;
            LocationsGrid.DisplayLayout.Bands[0].Columns["State"].Hidden = true;
            LocationsGrid.DisplayLayout.Bands[0].Columns["TZone"].Hidden = true;
            LocationsGrid.DisplayLayout.Bands[0].Columns["TStart"].Hidden = true;
            LocationsGrid.DisplayLayout.Bands[0].Columns["TEnd"].Hidden = true;
            LocationsGrid.DisplayLayout.Bands[0].Columns["GEnd"].Hidden = true;
            LocationsGrid.DisplayLayout.Bands[0].Columns["GStart"].Hidden = true;
            LocationsGrid.DisplayLayout.Bands[0].Columns["Fm"].Hidden = true;
            LocationsGrid.DisplayLayout.Bands[0].Columns["WmoId"].Hidden = true;
            LocationsGrid.DisplayLayout.Bands[0].Columns["PCode"].Hidden = true;
            LocationsGrid.DisplayLayout.Bands[0].Columns["DSource"].Hidden = false;
            LocationsGrid.DisplayLayout.Bands[0].Columns["Alt"].Hidden = true;
            LocationsGrid.DisplayLayout.Bands[0].Columns["FileName"].Hidden = true;
        }
        #endregion
        private Infragistics.Win.UltraWinGrid.UltraGrid LocationsGrid;
        private System.Windows.Forms.BindingSource bindingSource1;
        private Infragistics.Win.UltraWinCalcManager.UltraCalcManager ultraCalcManager1;
        private System.Windows.Forms.Button btnNew;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox Filter;
        private System.Windows.Forms.ComboBox cbCountries;
        internal System.Windows.Forms.ComboBox StatesList;
        private System.Windows.Forms.BindingSource CountriesBinding;
        private System.Windows.Forms.BindingSource CitiesBinding;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ContextMenuStrip LocationContextMenu;
        private System.Windows.Forms.ToolStripMenuItem showInFolder;
        private System.Windows.Forms.ToolStripMenuItem showInContainingFolderToolStripMenuItem;
        private System.Windows.Forms.Timer reselectTimer;
    }
}
