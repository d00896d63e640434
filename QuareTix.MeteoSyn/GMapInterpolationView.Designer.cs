namespace QuareTix.MeteoSyn
{
  partial class GMapInterpolationView
  {
    /// <summary>
    ///   Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    ///   Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    ///   Required method for Designer support.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GMapInterpolationView));
      this.cbCountries = new System.Windows.Forms.ComboBox();
      this.groupBox5 = new System.Windows.Forms.GroupBox();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this.rbCitySearch = new System.Windows.Forms.RadioButton();
      this.rbPlz = new System.Windows.Forms.RadioButton();
      this.waitImg = new System.Windows.Forms.PictureBox();
      this.tbSearch = new System.Windows.Forms.TextBox();
      this.btnPlzSearch = new System.Windows.Forms.Button();
      this.CountriesBinding = new System.Windows.Forms.BindingSource(this.components);
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.lbProgress = new System.Windows.Forms.Label();
      this.progressBar = new NewProgressBar();
      this.label4 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.tbPCode = new System.Windows.Forms.TextBox();
      this.tbState = new System.Windows.Forms.TextBox();
      this.tbSelectedLocation = new System.Windows.Forms.TextBox();
      this.btnHelp = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOk = new System.Windows.Forms.Button();
      this.MessageContainer = new System.Windows.Forms.TextBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.rbPVGIS = new System.Windows.Forms.RadioButton();
      this.rbNrel = new System.Windows.Forms.RadioButton();
      this.rbTmyApi = new System.Windows.Forms.RadioButton();
      this.rbSolcast = new System.Windows.Forms.RadioButton();
      this.rbSolarAnywhere = new System.Windows.Forms.RadioButton();
      this.rbDatenEingabe = new System.Windows.Forms.RadioButton();
      this.rbMeteonorm = new System.Windows.Forms.RadioButton();
      this.Map = new GMap.NET.WindowsForms.GMapControl();
      this.lbCoordinates = new System.Windows.Forms.Label();
      this.groupBox5.SuspendLayout();
      this.groupBox3.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.waitImg)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.CountriesBinding)).BeginInit();
      this.groupBox2.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // cbCountries
      // 
      resources.ApplyResources(this.cbCountries, "cbCountries");
      this.cbCountries.FormattingEnabled = true;
      this.cbCountries.Name = "cbCountries";
      // 
      // groupBox5
      // 
      this.groupBox5.BackColor = System.Drawing.SystemColors.Control;
      this.groupBox5.Controls.Add(this.cbCountries);
      resources.ApplyResources(this.groupBox5, "groupBox5");
      this.groupBox5.Name = "groupBox5";
      this.groupBox5.TabStop = false;
      // 
      // groupBox3
      // 
      this.groupBox3.BackColor = System.Drawing.SystemColors.Control;
      this.groupBox3.Controls.Add(this.rbCitySearch);
      this.groupBox3.Controls.Add(this.rbPlz);
      this.groupBox3.Controls.Add(this.waitImg);
      this.groupBox3.Controls.Add(this.tbSearch);
      this.groupBox3.Controls.Add(this.btnPlzSearch);
      resources.ApplyResources(this.groupBox3, "groupBox3");
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.TabStop = false;
      // 
      // rbCitySearch
      // 
      resources.ApplyResources(this.rbCitySearch, "rbCitySearch");
      this.rbCitySearch.Checked = true;
      this.rbCitySearch.Name = "rbCitySearch";
      this.rbCitySearch.TabStop = true;
      this.rbCitySearch.UseVisualStyleBackColor = true;
      // 
      // rbPlz
      // 
      resources.ApplyResources(this.rbPlz, "rbPlz");
      this.rbPlz.Name = "rbPlz";
      this.rbPlz.UseVisualStyleBackColor = true;
      // 
      // waitImg
      // 
      resources.ApplyResources(this.waitImg, "waitImg");
      this.waitImg.Name = "waitImg";
      this.waitImg.TabStop = false;
      // 
      // tbSearch
      // 
      resources.ApplyResources(this.tbSearch, "tbSearch");
      this.tbSearch.Name = "tbSearch";
      this.tbSearch.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TbSearchPhrase);
      // 
      // btnPlzSearch
      // 
      this.btnPlzSearch.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
      resources.ApplyResources(this.btnPlzSearch, "btnPlzSearch");
      this.btnPlzSearch.Name = "btnPlzSearch";
      this.btnPlzSearch.UseVisualStyleBackColor = true;
      // 
      // CountriesBinding
      // 
      this.CountriesBinding.Sort = "";
      // 
      // groupBox2
      // 
      this.groupBox2.Controls.Add(this.lbProgress);
      this.groupBox2.Controls.Add(this.progressBar);
      this.groupBox2.Controls.Add(this.label4);
      this.groupBox2.Controls.Add(this.label3);
      this.groupBox2.Controls.Add(this.label1);
      this.groupBox2.Controls.Add(this.tbPCode);
      this.groupBox2.Controls.Add(this.tbState);
      this.groupBox2.Controls.Add(this.tbSelectedLocation);
      this.groupBox2.ForeColor = System.Drawing.SystemColors.ControlText;
      resources.ApplyResources(this.groupBox2, "groupBox2");
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.TabStop = false;
      // 
      // lbProgress
      // 
      resources.ApplyResources(this.lbProgress, "lbProgress");
      this.lbProgress.Name = "lbProgress";
      // 
      // progressBar
      // 
      resources.ApplyResources(this.progressBar, "progressBar");
      this.progressBar.Name = "progressBar";
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // tbPCode
      // 
      resources.ApplyResources(this.tbPCode, "tbPCode");
      this.tbPCode.Name = "tbPCode";
      // 
      // tbState
      // 
      resources.ApplyResources(this.tbState, "tbState");
      this.tbState.Name = "tbState";
      // 
      // tbSelectedLocation
      // 
      resources.ApplyResources(this.tbSelectedLocation, "tbSelectedLocation");
      this.tbSelectedLocation.Name = "tbSelectedLocation";
      // 
      // btnHelp
      // 
      resources.ApplyResources(this.btnHelp, "btnHelp");
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.UseVisualStyleBackColor = true;
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // btnOk
      // 
      resources.ApplyResources(this.btnOk, "btnOk");
      this.btnOk.Name = "btnOk";
      this.btnOk.UseVisualStyleBackColor = true;
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // 
      // MessageContainer
      // 
      resources.ApplyResources(this.MessageContainer, "MessageContainer");
      this.MessageContainer.Name = "MessageContainer";
      this.MessageContainer.ReadOnly = true;
      // 
      // groupBox1
      // 
      this.groupBox1.BackColor = System.Drawing.SystemColors.Control;
      this.groupBox1.Controls.Add(this.rbPVGIS);
      this.groupBox1.Controls.Add(this.rbNrel);
      this.groupBox1.Controls.Add(this.rbTmyApi);
      this.groupBox1.Controls.Add(this.rbSolcast);
      this.groupBox1.Controls.Add(this.rbSolarAnywhere);
      this.groupBox1.Controls.Add(this.rbDatenEingabe);
      this.groupBox1.Controls.Add(this.rbMeteonorm);
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // rbPVGIS
      // 
      resources.ApplyResources(this.rbPVGIS, "rbPVGIS");
      this.rbPVGIS.Name = "rbPVGIS";
      this.rbPVGIS.UseVisualStyleBackColor = true;
      // 
      // rbNrel
      // 
      resources.ApplyResources(this.rbNrel, "rbNrel");
      this.rbNrel.Name = "rbNrel";
      this.rbNrel.UseVisualStyleBackColor = true;
      // 
      // rbTmyApi
      // 
      resources.ApplyResources(this.rbTmyApi, "rbTmyApi");
      this.rbTmyApi.Name = "rbTmyApi";
      this.rbTmyApi.UseVisualStyleBackColor = true;
      // 
      // rbSolcast
      // 
      resources.ApplyResources(this.rbSolcast, "rbSolcast");
      this.rbSolcast.Name = "rbSolcast";
      this.rbSolcast.UseVisualStyleBackColor = true;
      // 
      // rbSolarAnywhere
      // 
      resources.ApplyResources(this.rbSolarAnywhere, "rbSolarAnywhere");
      this.rbSolarAnywhere.Name = "rbSolarAnywhere";
      this.rbSolarAnywhere.UseVisualStyleBackColor = true;
      // 
      // rbDatenEingabe
      // 
      resources.ApplyResources(this.rbDatenEingabe, "rbDatenEingabe");
      this.rbDatenEingabe.Name = "rbDatenEingabe";
      this.rbDatenEingabe.UseVisualStyleBackColor = true;
      // 
      // rbMeteonorm
      // 
      resources.ApplyResources(this.rbMeteonorm, "rbMeteonorm");
      this.rbMeteonorm.Checked = true;
      this.rbMeteonorm.Name = "rbMeteonorm";
      this.rbMeteonorm.TabStop = true;
      this.rbMeteonorm.UseVisualStyleBackColor = true;
      this.rbMeteonorm.CheckedChanged += new System.EventHandler(this.rbMeteonorm_CheckedChanged);
      // 
      // Map
      // 
      this.Map.Bearing = 0F;
      this.Map.CanDragMap = true;
      this.Map.EmptyTileColor = System.Drawing.Color.Navy;
      this.Map.GrayScaleMode = false;
      this.Map.HelperLineOption = GMap.NET.WindowsForms.HelperLineOptions.DontShow;
      this.Map.LevelsKeepInMemmory = 5;
      resources.ApplyResources(this.Map, "Map");
      this.Map.MarkersEnabled = true;
      this.Map.MaxZoom = 2;
      this.Map.MinZoom = 2;
      this.Map.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionAndCenter;
      this.Map.Name = "Map";
      this.Map.NegativeMode = false;
      this.Map.PolygonsEnabled = true;
      this.Map.RetryLoadTile = 0;
      this.Map.RoutesEnabled = true;
      this.Map.ScaleMode = GMap.NET.WindowsForms.ScaleModes.Integer;
      this.Map.SelectedAreaFillColor = System.Drawing.Color.FromArgb(33, 65, 105, 225);
      this.Map.ShowTileGridLines = false;
      this.Map.Zoom = 0D;
      // 
      // lbCoordinates
      // 
      resources.ApplyResources(this.lbCoordinates, "lbCoordinates");
      this.lbCoordinates.Name = "lbCoordinates";
      // 
      // GMapInterpolationView
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.lbCoordinates);
      this.Controls.Add(this.Map);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.MessageContainer);
      this.Controls.Add(this.btnHelp);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOk);
      this.Controls.Add(this.groupBox2);
      this.Controls.Add(this.groupBox5);
      this.Controls.Add(this.groupBox3);
      this.Name = "GMapInterpolationView";
      resources.ApplyResources(this, "$this");
      this.groupBox5.ResumeLayout(false);
      this.groupBox3.ResumeLayout(false);
      this.groupBox3.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.waitImg)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.CountriesBinding)).EndInit();
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.ComboBox cbCountries;
    private System.Windows.Forms.GroupBox groupBox5;
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.Button btnPlzSearch;
    private System.Windows.Forms.BindingSource CountriesBinding;
    private System.Windows.Forms.TextBox tbSearch;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.TextBox tbSelectedLocation;
    private System.Windows.Forms.TextBox tbPCode;
    private System.Windows.Forms.TextBox tbState;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label lbProgress;
    private NewProgressBar progressBar;
    private System.Windows.Forms.PictureBox waitImg;
    private System.Windows.Forms.Timer timer1;
    private System.Windows.Forms.Button btnHelp;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.RadioButton rbCitySearch;
    private System.Windows.Forms.RadioButton rbPlz;
    private System.Windows.Forms.TextBox MessageContainer;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.RadioButton rbDatenEingabe;
    private System.Windows.Forms.RadioButton rbMeteonorm;
    private GMap.NET.WindowsForms.GMapControl Map;
    private System.Windows.Forms.RadioButton rbPVGIS;
    private System.Windows.Forms.RadioButton rbNrel;
    private System.Windows.Forms.RadioButton rbTmyApi;
    private System.Windows.Forms.RadioButton rbSolcast;
    private System.Windows.Forms.RadioButton rbSolarAnywhere;
    private System.Windows.Forms.Label lbCoordinates;
  }
}
