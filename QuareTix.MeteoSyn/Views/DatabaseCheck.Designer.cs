namespace QuareTix.MeteoSyn.Views
{
    /// <summary>
    /// Database Check form
    /// </summary>
    public partial class DatabaseCheck
    {
        /// <summary>
        /// Initialize GUI
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseCheck));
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
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            this.expertViewGroupBox = new System.Windows.Forms.GroupBox();
            this.buttonContinueExpert = new System.Windows.Forms.Button();
            this.btnHelpExpert = new System.Windows.Forms.Button();
            this.labelSummaryHeadline = new System.Windows.Forms.Label();
            this.panelOverview = new System.Windows.Forms.Panel();
            this.labelSlc4 = new System.Windows.Forms.Label();
            this.labelSlc3 = new System.Windows.Forms.Label();
            this.labelSlc2 = new System.Windows.Forms.Label();
            this.labelSlc1 = new System.Windows.Forms.Label();
            this.labelSlc0 = new System.Windows.Forms.Label();
            this.labelLeg0 = new System.Windows.Forms.Label();
            this.labelLeg4 = new System.Windows.Forms.Label();
            this.labelLeg3 = new System.Windows.Forms.Label();
            this.labelLeg2 = new System.Windows.Forms.Label();
            this.labelLeg1 = new System.Windows.Forms.Label();
            this.labelFin4 = new System.Windows.Forms.Label();
            this.labelFin3 = new System.Windows.Forms.Label();
            this.labelFin2 = new System.Windows.Forms.Label();
            this.labelFin1 = new System.Windows.Forms.Label();
            this.labelFin0 = new System.Windows.Forms.Label();
            this.labelRcm4 = new System.Windows.Forms.Label();
            this.labelRcm3 = new System.Windows.Forms.Label();
            this.labelRcm2 = new System.Windows.Forms.Label();
            this.labelRcm1 = new System.Windows.Forms.Label();
            this.labelRcm0 = new System.Windows.Forms.Label();
            this.buttonAbort = new System.Windows.Forms.Button();
            this.panelDatabaseList = new System.Windows.Forms.Panel();
            this.labelPhase = new System.Windows.Forms.Label();
            this.labelApplyactionsdescription = new System.Windows.Forms.Label();
            this.labelApplyviewdescription = new System.Windows.Forms.Label();
            this.comboBoxSetview = new System.Windows.Forms.ComboBox();
            this.comboBoxBulkaction = new System.Windows.Forms.ComboBox();
            this.buttonApplybulk = new System.Windows.Forms.Button();
            this.FindingsGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.lbWbvPath = new System.Windows.Forms.Label();
            this.summaryListBox = new System.Windows.Forms.ListBox();

            this.exportLog = new System.Windows.Forms.Button();

            this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.buttonContinue = new System.Windows.Forms.Button();
            
            this.circularProgressBar1 = new CircularProgressBar.CircularProgressBar();
            this.SetupButton = new System.Windows.Forms.Button();
            this.GroupBoxPhase1 = new System.Windows.Forms.GroupBox();
            this.labelErrorCountPhase1 = new System.Windows.Forms.Label();
            this.labelErrorsPhase1 = new System.Windows.Forms.Label();
            this.labelChangesCountPhase1 = new System.Windows.Forms.Label();
            this.labelChangesPhase1 = new System.Windows.Forms.Label();
            this.GroupBoxModePhase1 = new System.Windows.Forms.GroupBox();
            this.labelModeDescrPhase1 = new System.Windows.Forms.Label();
            this.comboBoxPhase1 = new System.Windows.Forms.ComboBox();
            this.labelPhaseDescrPhase1 = new System.Windows.Forms.Label();
            this.groupBoxPhase2 = new System.Windows.Forms.GroupBox();
            this.labelErrorCountPhase2 = new System.Windows.Forms.Label();
            this.labelErrorsPhase2 = new System.Windows.Forms.Label();
            this.labelChangesCountPhase2 = new System.Windows.Forms.Label();
            this.labelChangesPhase2 = new System.Windows.Forms.Label();
            this.groupBoxModePhase2 = new System.Windows.Forms.GroupBox();
            this.labelModeDescrPhase2 = new System.Windows.Forms.Label();
            this.comboBoxPhase2 = new System.Windows.Forms.ComboBox();
            this.labelPhaseDescrPhase2 = new System.Windows.Forms.Label();
            this.circularProgressBar2 = new CircularProgressBar.CircularProgressBar();
            this.groupBoxPhase3 = new System.Windows.Forms.GroupBox();
            this.labelErrorCountPhase3 = new System.Windows.Forms.Label();
            this.labelErrorsPhase3 = new System.Windows.Forms.Label();
            this.labelChangesCountPhase3 = new System.Windows.Forms.Label();
            this.labelChangesPhase3 = new System.Windows.Forms.Label();
            this.groupBoxModePhase3 = new System.Windows.Forms.GroupBox();
            this.labelModeDescrPhase3 = new System.Windows.Forms.Label();
            this.comboBoxPhase3 = new System.Windows.Forms.ComboBox();
            this.labelPhaseDescrPhase3 = new System.Windows.Forms.Label();
            this.circularProgressBar3 = new CircularProgressBar.CircularProgressBar();
            this.groupBoxPhase4 = new System.Windows.Forms.GroupBox();
            this.labelErrorCountPhase4 = new System.Windows.Forms.Label();
            this.labelErrorsPhase4 = new System.Windows.Forms.Label();
            this.labelChangesCountPhase4 = new System.Windows.Forms.Label();
            this.labelChangesPhase4 = new System.Windows.Forms.Label();
            this.groupBoxModePhase4 = new System.Windows.Forms.GroupBox();
            this.labelModeDescrPhase4 = new System.Windows.Forms.Label();
            this.comboBoxPhase4 = new System.Windows.Forms.ComboBox();
            this.labelPhaseDescrPhase4 = new System.Windows.Forms.Label();
            this.circularProgressBar4 = new CircularProgressBar.CircularProgressBar();
            this.labelOverview = new System.Windows.Forms.Label();
            this.groupBoxInfo = new System.Windows.Forms.GroupBox();
            this.labelDoNot = new System.Windows.Forms.Label();
            this.mainProgressBar = new CircularProgressBar.CircularProgressBar();
            this.labelDoNotBack = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.groupBoxSummary = new System.Windows.Forms.GroupBox();
            this.labelSummary = new System.Windows.Forms.Label();
            this.buttonViewReport = new System.Windows.Forms.Button();
            this.optionsGroupBox = new System.Windows.Forms.GroupBox();
            this.BackupInfo = new System.Windows.Forms.Label();
            this.labelQuarantine = new System.Windows.Forms.Label();
            this.checkBoxQuarantine = new System.Windows.Forms.CheckBox();
            this.labelBackupDescr = new System.Windows.Forms.Label();
            this.labelResetDescr = new System.Windows.Forms.Label();
            this.labelFactoryReset = new System.Windows.Forms.Label();
            this.checkBoxBackup = new System.Windows.Forms.CheckBox();
            this.labelBackup = new System.Windows.Forms.Label();
            this.checkBoxFactoryReset = new System.Windows.Forms.CheckBox();
            this.groupBoxInteraction = new System.Windows.Forms.GroupBox();
            this.buttonAbortMain = new System.Windows.Forms.Button();
            this.GroupBoxView = new System.Windows.Forms.GroupBox();
            this.expertViewGroupBox.SuspendLayout();
            this.panelOverview.SuspendLayout();
            this.panelDatabaseList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FindingsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            this.GroupBoxPhase1.SuspendLayout();
            this.GroupBoxModePhase1.SuspendLayout();
            this.groupBoxPhase2.SuspendLayout();
            this.groupBoxModePhase2.SuspendLayout();
            this.groupBoxPhase3.SuspendLayout();
            this.groupBoxModePhase3.SuspendLayout();
            this.groupBoxPhase4.SuspendLayout();
            this.groupBoxModePhase4.SuspendLayout();
            this.groupBoxInfo.SuspendLayout();
            this.groupBoxSummary.SuspendLayout();
            this.optionsGroupBox.SuspendLayout();
            this.groupBoxInteraction.SuspendLayout();
            this.GroupBoxView.SuspendLayout();
            this.SuspendLayout();
            // 
            // expertViewGroupBox
            // 
            this.expertViewGroupBox.Controls.Add(this.buttonContinueExpert);
            this.expertViewGroupBox.Controls.Add(this.btnHelpExpert);
            this.expertViewGroupBox.Controls.Add(this.labelSummaryHeadline);
            this.expertViewGroupBox.Controls.Add(this.panelOverview);
            this.expertViewGroupBox.Controls.Add(this.buttonAbort);
            this.expertViewGroupBox.Controls.Add(this.panelDatabaseList);
            this.expertViewGroupBox.Controls.Add(this.FindingsGrid);
            this.expertViewGroupBox.Controls.Add(this.lbWbvPath);
            this.expertViewGroupBox.Location = new System.Drawing.Point(12, 448);
            this.expertViewGroupBox.Name = "expertViewGroupBox";
            this.expertViewGroupBox.Size = new System.Drawing.Size(1170, 491);
            this.expertViewGroupBox.TabIndex = 2;
            this.expertViewGroupBox.TabStop = false;
            this.expertViewGroupBox.Text = "Expert View";
            this.expertViewGroupBox.Visible = false;
            // 
            // buttonContinueExpert
            // 
            this.buttonContinueExpert.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonContinueExpert.Location = new System.Drawing.Point(1017, 9);
            this.buttonContinueExpert.Name = "buttonContinueExpert";
            this.buttonContinueExpert.Size = new System.Drawing.Size(130, 23);
            this.buttonContinueExpert.TabIndex = 41;
            this.buttonContinueExpert.Text = "Continue";
            this.buttonContinueExpert.UseVisualStyleBackColor = true;
            this.buttonContinueExpert.Click += new System.EventHandler(this.buttonContinueExpert_Click_1);
            // 
            // btnHelpExpert
            // 
            this.btnHelpExpert.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnHelpExpert.BackgroundImage")));
            this.btnHelpExpert.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnHelpExpert.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnHelpExpert.Location = new System.Drawing.Point(1017, 35);
            this.btnHelpExpert.Name = "btnHelpExpert";
            this.btnHelpExpert.Size = new System.Drawing.Size(31, 23);
            this.btnHelpExpert.TabIndex = 40;
            this.btnHelpExpert.UseVisualStyleBackColor = true;
            this.btnHelpExpert.Click += new System.EventHandler(this.btnHelpExpert_Click);
            // 
            // labelSummaryHeadline
            // 
            this.labelSummaryHeadline.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelSummaryHeadline.Location = new System.Drawing.Point(10, 63);
            this.labelSummaryHeadline.Name = "labelSummaryHeadline";
            this.labelSummaryHeadline.Size = new System.Drawing.Size(586, 17);
            this.labelSummaryHeadline.TabIndex = 25;
            this.labelSummaryHeadline.Text = "label1";
            this.labelSummaryHeadline.Visible = false;
            // 
            // panelOverview
            // 
            this.panelOverview.Controls.Add(this.labelSlc4);
            this.panelOverview.Controls.Add(this.labelSlc3);
            this.panelOverview.Controls.Add(this.labelSlc2);
            this.panelOverview.Controls.Add(this.labelSlc1);
            this.panelOverview.Controls.Add(this.labelSlc0);
            this.panelOverview.Controls.Add(this.labelLeg0);
            this.panelOverview.Controls.Add(this.labelLeg4);
            this.panelOverview.Controls.Add(this.labelLeg3);
            this.panelOverview.Controls.Add(this.labelLeg2);
            this.panelOverview.Controls.Add(this.labelLeg1);
            this.panelOverview.Controls.Add(this.labelFin4);
            this.panelOverview.Controls.Add(this.labelFin3);
            this.panelOverview.Controls.Add(this.labelFin2);
            this.panelOverview.Controls.Add(this.labelFin1);
            this.panelOverview.Controls.Add(this.labelFin0);
            this.panelOverview.Controls.Add(this.labelRcm4);
            this.panelOverview.Controls.Add(this.labelRcm3);
            this.panelOverview.Controls.Add(this.labelRcm2);
            this.panelOverview.Controls.Add(this.labelRcm1);
            this.panelOverview.Controls.Add(this.labelRcm0);
            this.panelOverview.Location = new System.Drawing.Point(608, 9);
            this.panelOverview.Name = "panelOverview";
            this.panelOverview.Size = new System.Drawing.Size(403, 51);
            this.panelOverview.TabIndex = 21;
            this.panelOverview.Visible = false;
            // 
            // se
            // 
            this.labelSlc4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelSlc4.Location = new System.Drawing.Point(363, 39);
            this.labelSlc4.Name = "se";
            this.labelSlc4.Size = new System.Drawing.Size(35, 13);
            this.labelSlc4.TabIndex = 20;
            this.labelSlc4.Text = "label1";
            // 
            // labelSlc3
            // 
            this.labelSlc3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelSlc3.Location = new System.Drawing.Point(328, 39);
            this.labelSlc3.Name = "labelSlc3";
            this.labelSlc3.Size = new System.Drawing.Size(35, 13);
            this.labelSlc3.TabIndex = 19;
            this.labelSlc3.Text = "label1";
            // 
            // labelSlc2
            // 
            this.labelSlc2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelSlc2.Location = new System.Drawing.Point(287, 39);
            this.labelSlc2.Name = "labelSlc2";
            this.labelSlc2.Size = new System.Drawing.Size(35, 13);
            this.labelSlc2.TabIndex = 18;
            this.labelSlc2.Text = "label1";
            // 
            // labelSlc1
            // 
            this.labelSlc1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelSlc1.Location = new System.Drawing.Point(246, 39);
            this.labelSlc1.Name = "labelSlc1";
            this.labelSlc1.Size = new System.Drawing.Size(35, 13);
            this.labelSlc1.TabIndex = 17;
            this.labelSlc1.Text = "label1";
            // 
            // labelSlc0
            // 
            this.labelSlc0.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelSlc0.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelSlc0.Location = new System.Drawing.Point(3, 39);
            this.labelSlc0.Name = "labelSlc0";
            this.labelSlc0.Size = new System.Drawing.Size(243, 13);
            this.labelSlc0.TabIndex = 16;
            this.labelSlc0.Text = "label1";
            // 
            // labelLeg0
            // 
            this.labelLeg0.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelLeg0.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelLeg0.Location = new System.Drawing.Point(3, 0);
            this.labelLeg0.Name = "labelLeg0";
            this.labelLeg0.Size = new System.Drawing.Size(243, 13);
            this.labelLeg0.TabIndex = 15;
            this.labelLeg0.Text = "label1";
            // 
            // labelLeg4
            // 
            this.labelLeg4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelLeg4.Location = new System.Drawing.Point(363, 0);
            this.labelLeg4.Name = "labelLeg4";
            this.labelLeg4.Size = new System.Drawing.Size(35, 13);
            this.labelLeg4.TabIndex = 14;
            this.labelLeg4.Text = "label6";
            // 
            // labelLeg3
            // 
            this.labelLeg3.BackColor = System.Drawing.Color.MediumSeaGreen;
            this.labelLeg3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelLeg3.Location = new System.Drawing.Point(328, 0);
            this.labelLeg3.Name = "labelLeg3";
            this.labelLeg3.Size = new System.Drawing.Size(35, 13);
            this.labelLeg3.TabIndex = 13;
            this.labelLeg3.Text = "label1";
            // 
            // labelLeg2
            // 
            this.labelLeg2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.labelLeg2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelLeg2.Location = new System.Drawing.Point(287, 0);
            this.labelLeg2.Name = "labelLeg2";
            this.labelLeg2.Size = new System.Drawing.Size(35, 13);
            this.labelLeg2.TabIndex = 12;
            this.labelLeg2.Text = "label1";
            // 
            // labelLeg1
            // 
            this.labelLeg1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.labelLeg1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelLeg1.Location = new System.Drawing.Point(246, 0);
            this.labelLeg1.Name = "labelLeg1";
            this.labelLeg1.Size = new System.Drawing.Size(35, 13);
            this.labelLeg1.TabIndex = 11;
            this.labelLeg1.Text = "label1";
            // 
            // labelFin4
            // 
            this.labelFin4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelFin4.Location = new System.Drawing.Point(363, 13);
            this.labelFin4.Name = "labelFin4";
            this.labelFin4.Size = new System.Drawing.Size(35, 13);
            this.labelFin4.TabIndex = 9;
            this.labelFin4.Text = "label1";
            // 
            // labelFin3
            // 
            this.labelFin3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelFin3.Location = new System.Drawing.Point(328, 13);
            this.labelFin3.Name = "labelFin3";
            this.labelFin3.Size = new System.Drawing.Size(35, 13);
            this.labelFin3.TabIndex = 8;
            this.labelFin3.Text = "label1";
            // 
            // labelFin2
            // 
            this.labelFin2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelFin2.Location = new System.Drawing.Point(287, 13);
            this.labelFin2.Name = "labelFin2";
            this.labelFin2.Size = new System.Drawing.Size(35, 13);
            this.labelFin2.TabIndex = 7;
            this.labelFin2.Text = "label1";
            // 
            // labelFin1
            // 
            this.labelFin1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelFin1.Location = new System.Drawing.Point(246, 13);
            this.labelFin1.Name = "labelFin1";
            this.labelFin1.Size = new System.Drawing.Size(35, 13);
            this.labelFin1.TabIndex = 6;
            this.labelFin1.Text = "label1";
            // 
            // labelFin0
            // 
            this.labelFin0.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelFin0.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelFin0.Location = new System.Drawing.Point(3, 13);
            this.labelFin0.Name = "labelFin0";
            this.labelFin0.Size = new System.Drawing.Size(243, 13);
            this.labelFin0.TabIndex = 5;
            this.labelFin0.Text = "label1";
            // 
            // labelRcm4
            // 
            this.labelRcm4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelRcm4.Location = new System.Drawing.Point(363, 26);
            this.labelRcm4.Name = "labelRcm4";
            this.labelRcm4.Size = new System.Drawing.Size(35, 13);
            this.labelRcm4.TabIndex = 4;
            this.labelRcm4.Text = "label1";
            // 
            // labelRcm3
            // 
            this.labelRcm3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelRcm3.Location = new System.Drawing.Point(328, 26);
            this.labelRcm3.Name = "labelRcm3";
            this.labelRcm3.Size = new System.Drawing.Size(35, 13);
            this.labelRcm3.TabIndex = 3;
            this.labelRcm3.Text = "label1";
            // 
            // labelRcm2
            // 
            this.labelRcm2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelRcm2.Location = new System.Drawing.Point(287, 26);
            this.labelRcm2.Name = "labelRcm2";
            this.labelRcm2.Size = new System.Drawing.Size(35, 13);
            this.labelRcm2.TabIndex = 2;
            this.labelRcm2.Text = "label1";
            // 
            // labelRcm1
            // 
            this.labelRcm1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelRcm1.Location = new System.Drawing.Point(246, 26);
            this.labelRcm1.Name = "labelRcm1";
            this.labelRcm1.Size = new System.Drawing.Size(35, 13);
            this.labelRcm1.TabIndex = 1;
            this.labelRcm1.Text = "label1";
            // 
            // labelRcm0
            // 
            this.labelRcm0.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelRcm0.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelRcm0.Location = new System.Drawing.Point(3, 26);
            this.labelRcm0.Name = "labelRcm0";
            this.labelRcm0.Size = new System.Drawing.Size(243, 13);
            this.labelRcm0.TabIndex = 0;
            this.labelRcm0.Text = "label1";
            // 
            // buttonAbort
            // 
            this.buttonAbort.ForeColor = System.Drawing.Color.Red;
            this.buttonAbort.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonAbort.Location = new System.Drawing.Point(1054, 35);
            this.buttonAbort.Name = "buttonAbort";
            this.buttonAbort.Size = new System.Drawing.Size(93, 23);
            this.buttonAbort.TabIndex = 19;
            this.buttonAbort.Text = "Abort";
            this.buttonAbort.UseVisualStyleBackColor = true;
            this.buttonAbort.Visible = false;
            this.buttonAbort.Click += new System.EventHandler(this.buttonAbort_Click);
            // 
            // panelDatabaseList
            // 
            this.panelDatabaseList.Controls.Add(this.labelPhase);
            this.panelDatabaseList.Controls.Add(this.labelApplyactionsdescription);
            this.panelDatabaseList.Controls.Add(this.labelApplyviewdescription);
            this.panelDatabaseList.Controls.Add(this.comboBoxSetview);
            this.panelDatabaseList.Controls.Add(this.comboBoxBulkaction);
            this.panelDatabaseList.Controls.Add(this.buttonApplybulk);
            this.panelDatabaseList.Location = new System.Drawing.Point(6, 13);
            this.panelDatabaseList.Name = "panelDatabaseList";
            this.panelDatabaseList.Size = new System.Drawing.Size(600, 47);
            this.panelDatabaseList.TabIndex = 18;
            this.panelDatabaseList.Visible = false;
            // 
            // labelPhase
            // 
            this.labelPhase.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelPhase.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelPhase.Location = new System.Drawing.Point(3, 3);
            this.labelPhase.Name = "labelPhase";
            this.labelPhase.Size = new System.Drawing.Size(310, 42);
            this.labelPhase.TabIndex = 13;
            // 
            // labelApplyactionsdescription
            // 
            this.labelApplyactionsdescription.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelApplyactionsdescription.Location = new System.Drawing.Point(319, 22);
            this.labelApplyactionsdescription.Name = "labelApplyactionsdescription";
            this.labelApplyactionsdescription.Size = new System.Drawing.Size(88, 23);
            this.labelApplyactionsdescription.TabIndex = 19;
            this.labelApplyactionsdescription.Text = "label1";
            // 
            // labelApplyviewdescription
            // 
            this.labelApplyviewdescription.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelApplyviewdescription.Location = new System.Drawing.Point(319, 2);
            this.labelApplyviewdescription.Name = "labelApplyviewdescription";
            this.labelApplyviewdescription.Size = new System.Drawing.Size(88, 12);
            this.labelApplyviewdescription.TabIndex = 18;
            this.labelApplyviewdescription.Text = "label1";
            // 
            // comboBoxSetview
            // 
            this.comboBoxSetview.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBoxSetview.FormattingEnabled = true;
            this.comboBoxSetview.Location = new System.Drawing.Point(413, 2);
            this.comboBoxSetview.Name = "comboBoxSetview";
            this.comboBoxSetview.Size = new System.Drawing.Size(182, 21);
            this.comboBoxSetview.TabIndex = 14;
            this.comboBoxSetview.Visible = false;
            this.comboBoxSetview.SelectedIndexChanged += new System.EventHandler(this.comboBoxSetview_SelectedIndexChanged);
            // 
            // comboBoxBulkaction
            // 
            this.comboBoxBulkaction.DropDownWidth = 300;
            this.comboBoxBulkaction.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBoxBulkaction.FormattingEnabled = true;
            this.comboBoxBulkaction.Location = new System.Drawing.Point(413, 24);
            this.comboBoxBulkaction.Name = "comboBoxBulkaction";
            this.comboBoxBulkaction.Size = new System.Drawing.Size(117, 21);
            this.comboBoxBulkaction.TabIndex = 15;
            this.comboBoxBulkaction.Visible = false;
            // 
            // buttonApplybulk
            // 
            this.buttonApplybulk.Image = ((System.Drawing.Image)(resources.GetObject("buttonApplybulk.Image")));
            this.buttonApplybulk.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.buttonApplybulk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonApplybulk.Location = new System.Drawing.Point(536, 23);
            this.buttonApplybulk.Name = "buttonApplybulk";
            this.buttonApplybulk.Size = new System.Drawing.Size(59, 22);
            this.buttonApplybulk.TabIndex = 16;
            this.buttonApplybulk.Text = "Set";
            this.buttonApplybulk.UseVisualStyleBackColor = true;
            this.buttonApplybulk.Visible = false;
            this.buttonApplybulk.Click += new System.EventHandler(this.buttonSetbulk_Click);
            // 
            // FindingsGrid
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            appearance1.TextHAlignAsString = "Right";
            this.FindingsGrid.DisplayLayout.Appearance = appearance1;
            this.FindingsGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.FindingsGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.FindingsGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.FindingsGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.FindingsGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.FindingsGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FindingsGrid.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.FindingsGrid.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.FindingsGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.FindingsGrid.DisplayLayout.Override.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            appearance7.BorderColor = System.Drawing.Color.LightGray;
            appearance7.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.FindingsGrid.DisplayLayout.Override.CellAppearance = appearance7;
            this.FindingsGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.FindingsGrid.DisplayLayout.Override.CellPadding = 0;
            this.FindingsGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            appearance8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(244)))), ((int)(((byte)(248)))));
            this.FindingsGrid.DisplayLayout.Override.RowAlternateAppearance = appearance8;
            appearance9.BackColor = System.Drawing.SystemColors.Window;
            appearance9.BorderColor = System.Drawing.Color.Silver;
            appearance9.TextHAlignAsString = "Left";
            this.FindingsGrid.DisplayLayout.Override.RowAppearance = appearance9;
            this.FindingsGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.FindingsGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            appearance10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(213)))), ((int)(((byte)(226)))));
            this.FindingsGrid.DisplayLayout.Override.SelectedRowAppearance = appearance10;
            this.FindingsGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.FindingsGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.FindingsGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.FindingsGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.FindingsGrid.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.FindingsGrid.Location = new System.Drawing.Point(6, 61);
            this.FindingsGrid.Name = "FindingsGrid";
            this.FindingsGrid.Size = new System.Drawing.Size(1158, 424);
            this.FindingsGrid.TabIndex = 12;
            this.FindingsGrid.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
            this.FindingsGrid.Visible = false;
            this.FindingsGrid.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.FindingsGrid_AfterCellChanged);
            // 
            // lbWbvPath
            // 
            this.lbWbvPath.AutoSize = true;
            this.lbWbvPath.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbWbvPath.Location = new System.Drawing.Point(854, 35);
            this.lbWbvPath.Name = "lbWbvPath";
            this.lbWbvPath.Size = new System.Drawing.Size(0, 15);
            this.lbWbvPath.TabIndex = 7;
            this.lbWbvPath.Visible = false;
            // 
            // summaryListBox
            // 
            this.summaryListBox.FormattingEnabled = true;
            this.summaryListBox.HorizontalScrollbar = true;
            this.summaryListBox.Location = new System.Drawing.Point(542, 44);
            this.summaryListBox.Name = "summaryListBox";
            this.summaryListBox.Size = new System.Drawing.Size(245, 251);
            this.summaryListBox.TabIndex = 24;
            this.summaryListBox.Visible = false;
            // 
            // exportLog
            // 
            this.exportLog.ForeColor = System.Drawing.SystemColors.ControlText;
            this.exportLog.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.exportLog.Location = new System.Drawing.Point(649, 13);
            this.exportLog.Name = "exportLog";
            this.exportLog.Size = new System.Drawing.Size(138, 23);
            this.exportLog.TabIndex = 1;
            this.exportLog.Text = "Export healthCheck";
            this.exportLog.UseVisualStyleBackColor = true;
            this.exportLog.Visible = false;
            this.exportLog.Click += new System.EventHandler(this.exportLog_Click);
            // 
            // chart1
            // 
            this.chart1.BackColor = System.Drawing.Color.Transparent;
            chartArea1.Name = "ChartArea1";
            this.chart1.ChartAreas.Add(chartArea1);
            legend1.Name = "Legend1";
            this.chart1.Legends.Add(legend1);
            this.chart1.Location = new System.Drawing.Point(6, 19);
            this.chart1.Name = "chart1";
            this.chart1.Palette = System.Windows.Forms.DataVisualization.Charting.ChartColorPalette.Berry;
            series1.ChartArea = "ChartArea1";
            series1.Legend = "Legend1";
            series1.Name = "Series1";
            this.chart1.Series.Add(series1);
            this.chart1.Size = new System.Drawing.Size(530, 289);
            this.chart1.TabIndex = 8;
            this.chart1.Text = "chart1";
            this.chart1.Visible = false;
            // 
            // buttonContinue
            // 
            this.buttonContinue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonContinue.Image = (System.Drawing.Image)resources.GetObject("buttonContinue.Image");
            this.buttonContinue.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonContinue.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonContinue.Location = new System.Drawing.Point(6, 17);
            this.buttonContinue.Name = "buttonContinue";
            this.buttonContinue.Size = new System.Drawing.Size(115, 26);
            this.buttonContinue.TabIndex = 1;
            this.buttonContinue.Text = "Start";
            this.buttonContinue.UseVisualStyleBackColor = true;
            this.buttonContinue.Click += new System.EventHandler(this.buttonContinue_Click);
            // 
            // circularProgressBar1
            // 
            this.circularProgressBar1.AnimationFunction = WinFormAnimation.KnownAnimationFunctions.Linear;
            this.circularProgressBar1.AnimationSpeed = 10;
            this.circularProgressBar1.BackColor = System.Drawing.Color.Transparent;
            this.circularProgressBar1.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.circularProgressBar1.ForeColor = System.Drawing.Color.White;
            this.circularProgressBar1.InnerColor = System.Drawing.SystemColors.ButtonShadow;
            this.circularProgressBar1.InnerMargin = 0;
            this.circularProgressBar1.InnerWidth = 18;
            this.circularProgressBar1.Location = new System.Drawing.Point(3, 11);
            this.circularProgressBar1.Margin = new System.Windows.Forms.Padding(0);
            this.circularProgressBar1.MarqueeAnimationSpeed = 2000;
            this.circularProgressBar1.Name = "circularProgressBar1";
            this.circularProgressBar1.OuterColor = System.Drawing.Color.Gray;
            this.circularProgressBar1.OuterMargin = -25;
            this.circularProgressBar1.OuterWidth = 25;
            this.circularProgressBar1.ProgressColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.circularProgressBar1.ProgressWidth = 5;
            this.circularProgressBar1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.circularProgressBar1.SecondaryFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.circularProgressBar1.Size = new System.Drawing.Size(50, 50);
            this.circularProgressBar1.StartAngle = 270;
            this.circularProgressBar1.SubscriptColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(166)))), ((int)(((byte)(166)))));
            this.circularProgressBar1.SubscriptMargin = new System.Windows.Forms.Padding(10, -35, 0, 0);
            this.circularProgressBar1.SubscriptText = "";
            this.circularProgressBar1.SuperscriptColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(166)))), ((int)(((byte)(166)))));
            this.circularProgressBar1.SuperscriptMargin = new System.Windows.Forms.Padding(10, 35, 0, 0);
            this.circularProgressBar1.SuperscriptText = "";
            this.circularProgressBar1.TabIndex = 27;
            this.circularProgressBar1.TextMargin = new System.Windows.Forms.Padding(2, 2, 0, 0);
            this.circularProgressBar1.Value = 68;
            // 
            // SetupButton
            // 
            this.SetupButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.SetupButton.Image = global::QuareTix.MeteoSyn.Properties.Resources.ArrowsDown;
            this.SetupButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.SetupButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SetupButton.Location = new System.Drawing.Point(13, 17);
            this.SetupButton.Name = "SetupButton";
            this.SetupButton.Size = new System.Drawing.Size(114, 27);
            this.SetupButton.TabIndex = 31;
            this.SetupButton.Text = "Setup";
            this.SetupButton.UseCompatibleTextRendering = true;
            this.SetupButton.UseVisualStyleBackColor = true;
            this.SetupButton.Click += new System.EventHandler(this.ShowSetupButton_Click);
            // 
            // GroupBoxPhase1
            // 
            this.GroupBoxPhase1.Controls.Add(this.labelErrorCountPhase1);
            this.GroupBoxPhase1.Controls.Add(this.labelErrorsPhase1);
            this.GroupBoxPhase1.Controls.Add(this.labelChangesCountPhase1);
            this.GroupBoxPhase1.Controls.Add(this.labelChangesPhase1);
            this.GroupBoxPhase1.Controls.Add(this.GroupBoxModePhase1);
            this.GroupBoxPhase1.Controls.Add(this.labelPhaseDescrPhase1);
            this.GroupBoxPhase1.Controls.Add(this.circularProgressBar1);
            this.GroupBoxPhase1.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.GroupBoxPhase1.Location = new System.Drawing.Point(12, 102);
            this.GroupBoxPhase1.Name = "GroupBoxPhase1";
            this.GroupBoxPhase1.Size = new System.Drawing.Size(793, 64);
            this.GroupBoxPhase1.TabIndex = 32;
            this.GroupBoxPhase1.TabStop = false;
            this.GroupBoxPhase1.Text = "Phase I";
            // 
            // labelErrorCountPhase1
            // 
            this.labelErrorCountPhase1.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelErrorCountPhase1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelErrorCountPhase1.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelErrorCountPhase1.ForeColor = System.Drawing.SystemColors.Control;
            this.labelErrorCountPhase1.Location = new System.Drawing.Point(731, 38);
            this.labelErrorCountPhase1.Name = "labelErrorCountPhase1";
            this.labelErrorCountPhase1.Size = new System.Drawing.Size(50, 17);
            this.labelErrorCountPhase1.TabIndex = 34;
            this.labelErrorCountPhase1.Text = "0";
            this.labelErrorCountPhase1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelErrorsPhase1
            // 
            this.labelErrorsPhase1.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelErrorsPhase1.Location = new System.Drawing.Point(655, 38);
            this.labelErrorsPhase1.Name = "labelErrorsPhase1";
            this.labelErrorsPhase1.Size = new System.Drawing.Size(70, 17);
            this.labelErrorsPhase1.TabIndex = 33;
            this.labelErrorsPhase1.Text = "Errors";
            this.labelErrorsPhase1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelChangesCountPhase1
            // 
            this.labelChangesCountPhase1.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelChangesCountPhase1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelChangesCountPhase1.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelChangesCountPhase1.ForeColor = System.Drawing.SystemColors.Control;
            this.labelChangesCountPhase1.Location = new System.Drawing.Point(731, 21);
            this.labelChangesCountPhase1.Name = "labelChangesCountPhase1";
            this.labelChangesCountPhase1.Size = new System.Drawing.Size(50, 17);
            this.labelChangesCountPhase1.TabIndex = 32;
            this.labelChangesCountPhase1.Text = "0";
            this.labelChangesCountPhase1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelChangesPhase1
            // 
            this.labelChangesPhase1.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelChangesPhase1.Location = new System.Drawing.Point(655, 21);
            this.labelChangesPhase1.Name = "labelChangesPhase1";
            this.labelChangesPhase1.Size = new System.Drawing.Size(70, 17);
            this.labelChangesPhase1.TabIndex = 31;
            this.labelChangesPhase1.Text = "Changes";
            this.labelChangesPhase1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // GroupBoxModePhase1
            // 
            this.GroupBoxModePhase1.Controls.Add(this.labelModeDescrPhase1);
            this.GroupBoxModePhase1.Controls.Add(this.comboBoxPhase1);
            this.GroupBoxModePhase1.Location = new System.Drawing.Point(265, 11);
            this.GroupBoxModePhase1.Name = "GroupBoxModePhase1";
            this.GroupBoxModePhase1.Size = new System.Drawing.Size(384, 47);
            this.GroupBoxModePhase1.TabIndex = 30;
            this.GroupBoxModePhase1.TabStop = false;
            this.GroupBoxModePhase1.Text = "Mode";
            // 
            // labelModeDescrPhase1
            // 
            this.labelModeDescrPhase1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelModeDescrPhase1.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelModeDescrPhase1.Location = new System.Drawing.Point(133, 10);
            this.labelModeDescrPhase1.Name = "labelModeDescrPhase1";
            this.labelModeDescrPhase1.Size = new System.Drawing.Size(242, 34);
            this.labelModeDescrPhase1.TabIndex = 30;
            this.labelModeDescrPhase1.Text = "label1";
            // 
            // comboBoxPhase1
            // 
            this.comboBoxPhase1.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxPhase1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBoxPhase1.FormattingEnabled = true;
            this.comboBoxPhase1.Location = new System.Drawing.Point(15, 19);
            this.comboBoxPhase1.Name = "comboBoxPhase1";
            this.comboBoxPhase1.Size = new System.Drawing.Size(112, 21);
            this.comboBoxPhase1.TabIndex = 29;
            this.comboBoxPhase1.SelectedIndexChanged += new System.EventHandler(this.comboBoxPhase1_SelectedIndexChanged);
            // 
            // labelPhaseDescrPhase1
            // 
            this.labelPhaseDescrPhase1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPhaseDescrPhase1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelPhaseDescrPhase1.Location = new System.Drawing.Point(65, 16);
            this.labelPhaseDescrPhase1.Name = "labelPhaseDescrPhase1";
            this.labelPhaseDescrPhase1.Size = new System.Drawing.Size(194, 37);
            this.labelPhaseDescrPhase1.TabIndex = 28;
            this.labelPhaseDescrPhase1.Text = "label1";
            // 
            // groupBoxPhase2
            // 
            this.groupBoxPhase2.Controls.Add(this.labelErrorCountPhase2);
            this.groupBoxPhase2.Controls.Add(this.labelErrorsPhase2);
            this.groupBoxPhase2.Controls.Add(this.labelChangesCountPhase2);
            this.groupBoxPhase2.Controls.Add(this.labelChangesPhase2);
            this.groupBoxPhase2.Controls.Add(this.groupBoxModePhase2);
            this.groupBoxPhase2.Controls.Add(this.labelPhaseDescrPhase2);
            this.groupBoxPhase2.Controls.Add(this.circularProgressBar2);
            this.groupBoxPhase2.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.groupBoxPhase2.Location = new System.Drawing.Point(12, 166);
            this.groupBoxPhase2.Name = "groupBoxPhase2";
            this.groupBoxPhase2.Size = new System.Drawing.Size(793, 64);
            this.groupBoxPhase2.TabIndex = 35;
            this.groupBoxPhase2.TabStop = false;
            this.groupBoxPhase2.Text = "Phase II";
            // 
            // labelErrorCountPhase2
            // 
            this.labelErrorCountPhase2.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelErrorCountPhase2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelErrorCountPhase2.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelErrorCountPhase2.ForeColor = System.Drawing.SystemColors.Control;
            this.labelErrorCountPhase2.Location = new System.Drawing.Point(731, 37);
            this.labelErrorCountPhase2.Name = "labelErrorCountPhase2";
            this.labelErrorCountPhase2.Size = new System.Drawing.Size(50, 17);
            this.labelErrorCountPhase2.TabIndex = 34;
            this.labelErrorCountPhase2.Text = "0";
            this.labelErrorCountPhase2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelErrorsPhase2
            // 
            this.labelErrorsPhase2.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelErrorsPhase2.Location = new System.Drawing.Point(655, 38);
            this.labelErrorsPhase2.Name = "labelErrorsPhase2";
            this.labelErrorsPhase2.Size = new System.Drawing.Size(70, 17);
            this.labelErrorsPhase2.TabIndex = 33;
            this.labelErrorsPhase2.Text = "Errors";
            this.labelErrorsPhase2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelChangesCountPhase2
            // 
            this.labelChangesCountPhase2.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelChangesCountPhase2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelChangesCountPhase2.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelChangesCountPhase2.ForeColor = System.Drawing.SystemColors.Control;
            this.labelChangesCountPhase2.Location = new System.Drawing.Point(731, 20);
            this.labelChangesCountPhase2.Name = "labelChangesCountPhase2";
            this.labelChangesCountPhase2.Size = new System.Drawing.Size(50, 17);
            this.labelChangesCountPhase2.TabIndex = 32;
            this.labelChangesCountPhase2.Text = "0";
            this.labelChangesCountPhase2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelChangesPhase2
            // 
            this.labelChangesPhase2.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelChangesPhase2.Location = new System.Drawing.Point(655, 21);
            this.labelChangesPhase2.Name = "labelChangesPhase2";
            this.labelChangesPhase2.Size = new System.Drawing.Size(70, 17);
            this.labelChangesPhase2.TabIndex = 31;
            this.labelChangesPhase2.Text = "Changes";
            this.labelChangesPhase2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // groupBoxModePhase2
            // 
            this.groupBoxModePhase2.Controls.Add(this.labelModeDescrPhase2);
            this.groupBoxModePhase2.Controls.Add(this.comboBoxPhase2);
            this.groupBoxModePhase2.Location = new System.Drawing.Point(265, 11);
            this.groupBoxModePhase2.Name = "groupBoxModePhase2";
            this.groupBoxModePhase2.Size = new System.Drawing.Size(384, 47);
            this.groupBoxModePhase2.TabIndex = 30;
            this.groupBoxModePhase2.TabStop = false;
            this.groupBoxModePhase2.Text = "Mode";
            // 
            // labelModeDescrPhase2
            // 
            this.labelModeDescrPhase2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelModeDescrPhase2.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelModeDescrPhase2.Location = new System.Drawing.Point(136, 10);
            this.labelModeDescrPhase2.Name = "labelModeDescrPhase2";
            this.labelModeDescrPhase2.Size = new System.Drawing.Size(240, 34);
            this.labelModeDescrPhase2.TabIndex = 30;
            this.labelModeDescrPhase2.Text = "label1";
            // 
            // comboBoxPhase2
            // 
            this.comboBoxPhase2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBoxPhase2.FormattingEnabled = true;
            this.comboBoxPhase2.Location = new System.Drawing.Point(15, 19);
            this.comboBoxPhase2.Name = "comboBoxPhase2";
            this.comboBoxPhase2.Size = new System.Drawing.Size(112, 21);
            this.comboBoxPhase2.TabIndex = 29;
            this.comboBoxPhase2.SelectedIndexChanged += new System.EventHandler(this.comboBoxPhase2_SelectedIndexChanged);
            // 
            // labelPhaseDescrPhase2
            // 
            this.labelPhaseDescrPhase2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPhaseDescrPhase2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelPhaseDescrPhase2.Location = new System.Drawing.Point(65, 16);
            this.labelPhaseDescrPhase2.Name = "labelPhaseDescrPhase2";
            this.labelPhaseDescrPhase2.Size = new System.Drawing.Size(179, 37);
            this.labelPhaseDescrPhase2.TabIndex = 28;
            this.labelPhaseDescrPhase2.Text = "label1";
            // 
            // circularProgressBar2
            // 
            this.circularProgressBar2.AnimationFunction = WinFormAnimation.KnownAnimationFunctions.Linear;
            this.circularProgressBar2.AnimationSpeed = 10;
            this.circularProgressBar2.BackColor = System.Drawing.Color.Transparent;
            this.circularProgressBar2.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.circularProgressBar2.ForeColor = System.Drawing.Color.White;
            this.circularProgressBar2.InnerColor = System.Drawing.SystemColors.ButtonShadow;
            this.circularProgressBar2.InnerMargin = 0;
            this.circularProgressBar2.InnerWidth = 18;
            this.circularProgressBar2.Location = new System.Drawing.Point(3, 11);
            this.circularProgressBar2.Margin = new System.Windows.Forms.Padding(0);
            this.circularProgressBar2.MarqueeAnimationSpeed = 2000;
            this.circularProgressBar2.Name = "circularProgressBar2";
            this.circularProgressBar2.OuterColor = System.Drawing.Color.Gray;
            this.circularProgressBar2.OuterMargin = -25;
            this.circularProgressBar2.OuterWidth = 25;
            this.circularProgressBar2.ProgressColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.circularProgressBar2.ProgressWidth = 5;
            this.circularProgressBar2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.circularProgressBar2.SecondaryFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.circularProgressBar2.Size = new System.Drawing.Size(50, 50);
            this.circularProgressBar2.StartAngle = 270;
            this.circularProgressBar2.SubscriptColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(166)))), ((int)(((byte)(166)))));
            this.circularProgressBar2.SubscriptMargin = new System.Windows.Forms.Padding(10, -35, 0, 0);
            this.circularProgressBar2.SubscriptText = "";
            this.circularProgressBar2.SuperscriptColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(166)))), ((int)(((byte)(166)))));
            this.circularProgressBar2.SuperscriptMargin = new System.Windows.Forms.Padding(10, 35, 0, 0);
            this.circularProgressBar2.SuperscriptText = "";
            this.circularProgressBar2.TabIndex = 27;
            this.circularProgressBar2.TextMargin = new System.Windows.Forms.Padding(2, 2, 0, 0);
            this.circularProgressBar2.Value = 68;
            // 
            // groupBoxPhase3
            // 
            this.groupBoxPhase3.Controls.Add(this.labelErrorCountPhase3);
            this.groupBoxPhase3.Controls.Add(this.labelErrorsPhase3);
            this.groupBoxPhase3.Controls.Add(this.labelChangesCountPhase3);
            this.groupBoxPhase3.Controls.Add(this.labelChangesPhase3);
            this.groupBoxPhase3.Controls.Add(this.groupBoxModePhase3);
            this.groupBoxPhase3.Controls.Add(this.labelPhaseDescrPhase3);
            this.groupBoxPhase3.Controls.Add(this.circularProgressBar3);
            this.groupBoxPhase3.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.groupBoxPhase3.Location = new System.Drawing.Point(12, 230);
            this.groupBoxPhase3.Name = "groupBoxPhase3";
            this.groupBoxPhase3.Size = new System.Drawing.Size(793, 64);
            this.groupBoxPhase3.TabIndex = 36;
            this.groupBoxPhase3.TabStop = false;
            this.groupBoxPhase3.Text = "Phase III";
            // 
            // labelErrorCountPhase3
            // 
            this.labelErrorCountPhase3.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelErrorCountPhase3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelErrorCountPhase3.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelErrorCountPhase3.ForeColor = System.Drawing.SystemColors.Control;
            this.labelErrorCountPhase3.Location = new System.Drawing.Point(731, 38);
            this.labelErrorCountPhase3.Name = "labelErrorCountPhase3";
            this.labelErrorCountPhase3.Size = new System.Drawing.Size(50, 17);
            this.labelErrorCountPhase3.TabIndex = 34;
            this.labelErrorCountPhase3.Text = "0";
            this.labelErrorCountPhase3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelErrorsPhase3
            // 
            this.labelErrorsPhase3.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelErrorsPhase3.Location = new System.Drawing.Point(655, 38);
            this.labelErrorsPhase3.Name = "labelErrorsPhase3";
            this.labelErrorsPhase3.Size = new System.Drawing.Size(70, 17);
            this.labelErrorsPhase3.TabIndex = 33;
            this.labelErrorsPhase3.Text = "Errors";
            this.labelErrorsPhase3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelChangesCountPhase3
            // 
            this.labelChangesCountPhase3.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelChangesCountPhase3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelChangesCountPhase3.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelChangesCountPhase3.ForeColor = System.Drawing.SystemColors.Control;
            this.labelChangesCountPhase3.Location = new System.Drawing.Point(731, 21);
            this.labelChangesCountPhase3.Name = "labelChangesCountPhase3";
            this.labelChangesCountPhase3.Size = new System.Drawing.Size(50, 17);
            this.labelChangesCountPhase3.TabIndex = 32;
            this.labelChangesCountPhase3.Text = "0";
            this.labelChangesCountPhase3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelChangesPhase3
            // 
            this.labelChangesPhase3.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelChangesPhase3.Location = new System.Drawing.Point(655, 21);
            this.labelChangesPhase3.Name = "labelChangesPhase3";
            this.labelChangesPhase3.Size = new System.Drawing.Size(70, 17);
            this.labelChangesPhase3.TabIndex = 31;
            this.labelChangesPhase3.Text = "Changes";
            this.labelChangesPhase3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // groupBoxModePhase3
            // 
            this.groupBoxModePhase3.Controls.Add(this.labelModeDescrPhase3);
            this.groupBoxModePhase3.Controls.Add(this.comboBoxPhase3);
            this.groupBoxModePhase3.Location = new System.Drawing.Point(265, 11);
            this.groupBoxModePhase3.Name = "groupBoxModePhase3";
            this.groupBoxModePhase3.Size = new System.Drawing.Size(384, 47);
            this.groupBoxModePhase3.TabIndex = 30;
            this.groupBoxModePhase3.TabStop = false;
            this.groupBoxModePhase3.Text = "Mode";
            // 
            // labelModeDescrPhase3
            // 
            this.labelModeDescrPhase3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelModeDescrPhase3.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelModeDescrPhase3.Location = new System.Drawing.Point(139, 10);
            this.labelModeDescrPhase3.Name = "labelModeDescrPhase3";
            this.labelModeDescrPhase3.Size = new System.Drawing.Size(236, 34);
            this.labelModeDescrPhase3.TabIndex = 30;
            this.labelModeDescrPhase3.Text = "label1";
            // 
            // comboBoxPhase3
            // 
            this.comboBoxPhase3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBoxPhase3.FormattingEnabled = true;
            this.comboBoxPhase3.Location = new System.Drawing.Point(15, 19);
            this.comboBoxPhase3.Name = "comboBoxPhase3";
            this.comboBoxPhase3.Size = new System.Drawing.Size(112, 21);
            this.comboBoxPhase3.TabIndex = 29;
            this.comboBoxPhase3.SelectedIndexChanged += new System.EventHandler(this.comboBoxPhase3_SelectedIndexChanged);
            // 
            // labelPhaseDescrPhase3
            // 
            this.labelPhaseDescrPhase3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPhaseDescrPhase3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelPhaseDescrPhase3.Location = new System.Drawing.Point(65, 16);
            this.labelPhaseDescrPhase3.Name = "labelPhaseDescrPhase3";
            this.labelPhaseDescrPhase3.Size = new System.Drawing.Size(194, 37);
            this.labelPhaseDescrPhase3.TabIndex = 28;
            this.labelPhaseDescrPhase3.Text = "label1";
            // 
            // circularProgressBar3
            // 
            this.circularProgressBar3.AnimationFunction = WinFormAnimation.KnownAnimationFunctions.Linear;
            this.circularProgressBar3.AnimationSpeed = 10;
            this.circularProgressBar3.BackColor = System.Drawing.Color.Transparent;
            this.circularProgressBar3.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.circularProgressBar3.ForeColor = System.Drawing.Color.White;
            this.circularProgressBar3.InnerColor = System.Drawing.SystemColors.ButtonShadow;
            this.circularProgressBar3.InnerMargin = 0;
            this.circularProgressBar3.InnerWidth = 18;
            this.circularProgressBar3.Location = new System.Drawing.Point(3, 11);
            this.circularProgressBar3.Margin = new System.Windows.Forms.Padding(0);
            this.circularProgressBar3.MarqueeAnimationSpeed = 2000;
            this.circularProgressBar3.Name = "circularProgressBar3";
            this.circularProgressBar3.OuterColor = System.Drawing.Color.Gray;
            this.circularProgressBar3.OuterMargin = -25;
            this.circularProgressBar3.OuterWidth = 25;
            this.circularProgressBar3.ProgressColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.circularProgressBar3.ProgressWidth = 5;
            this.circularProgressBar3.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.circularProgressBar3.SecondaryFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.circularProgressBar3.Size = new System.Drawing.Size(50, 50);
            this.circularProgressBar3.StartAngle = 270;
            this.circularProgressBar3.SubscriptColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(166)))), ((int)(((byte)(166)))));
            this.circularProgressBar3.SubscriptMargin = new System.Windows.Forms.Padding(10, -35, 0, 0);
            this.circularProgressBar3.SubscriptText = "";
            this.circularProgressBar3.SuperscriptColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(166)))), ((int)(((byte)(166)))));
            this.circularProgressBar3.SuperscriptMargin = new System.Windows.Forms.Padding(10, 35, 0, 0);
            this.circularProgressBar3.SuperscriptText = "";
            this.circularProgressBar3.TabIndex = 27;
            this.circularProgressBar3.TextMargin = new System.Windows.Forms.Padding(2, 2, 0, 0);
            this.circularProgressBar3.Value = 68;
            // 
            // groupBoxPhase4
            // 
            this.groupBoxPhase4.Controls.Add(this.labelErrorCountPhase4);
            this.groupBoxPhase4.Controls.Add(this.labelErrorsPhase4);
            this.groupBoxPhase4.Controls.Add(this.labelChangesCountPhase4);
            this.groupBoxPhase4.Controls.Add(this.labelChangesPhase4);
            this.groupBoxPhase4.Controls.Add(this.groupBoxModePhase4);
            this.groupBoxPhase4.Controls.Add(this.labelPhaseDescrPhase4);
            this.groupBoxPhase4.Controls.Add(this.circularProgressBar4);
            this.groupBoxPhase4.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.groupBoxPhase4.Location = new System.Drawing.Point(12, 295);
            this.groupBoxPhase4.Name = "groupBoxPhase4";
            this.groupBoxPhase4.Size = new System.Drawing.Size(793, 64);
            this.groupBoxPhase4.TabIndex = 37;
            this.groupBoxPhase4.TabStop = false;
            this.groupBoxPhase4.Text = "Phase IV";
            // 
            // labelErrorCountPhase4
            // 
            this.labelErrorCountPhase4.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelErrorCountPhase4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelErrorCountPhase4.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelErrorCountPhase4.ForeColor = System.Drawing.SystemColors.Control;
            this.labelErrorCountPhase4.Location = new System.Drawing.Point(731, 38);
            this.labelErrorCountPhase4.Name = "labelErrorCountPhase4";
            this.labelErrorCountPhase4.Size = new System.Drawing.Size(50, 17);
            this.labelErrorCountPhase4.TabIndex = 34;
            this.labelErrorCountPhase4.Text = "0";
            this.labelErrorCountPhase4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelErrorsPhase4
            // 
            this.labelErrorsPhase4.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelErrorsPhase4.Location = new System.Drawing.Point(655, 38);
            this.labelErrorsPhase4.Name = "labelErrorsPhase4";
            this.labelErrorsPhase4.Size = new System.Drawing.Size(70, 17);
            this.labelErrorsPhase4.TabIndex = 33;
            this.labelErrorsPhase4.Text = "Errors";
            this.labelErrorsPhase4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelChangesCountPhase4
            // 
            this.labelChangesCountPhase4.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelChangesCountPhase4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelChangesCountPhase4.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelChangesCountPhase4.ForeColor = System.Drawing.SystemColors.Control;
            this.labelChangesCountPhase4.Location = new System.Drawing.Point(731, 21);
            this.labelChangesCountPhase4.Name = "labelChangesCountPhase4";
            this.labelChangesCountPhase4.Size = new System.Drawing.Size(50, 17);
            this.labelChangesCountPhase4.TabIndex = 32;
            this.labelChangesCountPhase4.Text = "0";
            this.labelChangesCountPhase4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelChangesPhase4
            // 
            this.labelChangesPhase4.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelChangesPhase4.Location = new System.Drawing.Point(655, 21);
            this.labelChangesPhase4.Name = "labelChangesPhase4";
            this.labelChangesPhase4.Size = new System.Drawing.Size(70, 17);
            this.labelChangesPhase4.TabIndex = 31;
            this.labelChangesPhase4.Text = "Changes";
            this.labelChangesPhase4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // groupBoxModePhase4
            // 
            this.groupBoxModePhase4.Controls.Add(this.labelModeDescrPhase4);
            this.groupBoxModePhase4.Controls.Add(this.comboBoxPhase4);
            this.groupBoxModePhase4.Location = new System.Drawing.Point(265, 11);
            this.groupBoxModePhase4.Name = "groupBoxModePhase4";
            this.groupBoxModePhase4.Size = new System.Drawing.Size(384, 47);
            this.groupBoxModePhase4.TabIndex = 30;
            this.groupBoxModePhase4.TabStop = false;
            this.groupBoxModePhase4.Text = "Mode";
            // 
            // labelModeDescrPhase4
            // 
            this.labelModeDescrPhase4.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelModeDescrPhase4.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelModeDescrPhase4.Location = new System.Drawing.Point(139, 10);
            this.labelModeDescrPhase4.Name = "labelModeDescrPhase4";
            this.labelModeDescrPhase4.Size = new System.Drawing.Size(236, 34);
            this.labelModeDescrPhase4.TabIndex = 30;
            this.labelModeDescrPhase4.Text = "label1";
            // 
            // comboBoxPhase4
            // 
            this.comboBoxPhase4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBoxPhase4.FormattingEnabled = true;
            this.comboBoxPhase4.Location = new System.Drawing.Point(15, 19);
            this.comboBoxPhase4.Name = "comboBoxPhase4";
            this.comboBoxPhase4.Size = new System.Drawing.Size(112, 21);
            this.comboBoxPhase4.TabIndex = 29;
            this.comboBoxPhase4.SelectedIndexChanged += new System.EventHandler(this.comboBoxPhase4_SelectedIndexChanged);
            // 
            // labelPhaseDescrPhase4
            // 
            this.labelPhaseDescrPhase4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPhaseDescrPhase4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelPhaseDescrPhase4.Location = new System.Drawing.Point(65, 16);
            this.labelPhaseDescrPhase4.Name = "labelPhaseDescrPhase4";
            this.labelPhaseDescrPhase4.Size = new System.Drawing.Size(194, 37);
            this.labelPhaseDescrPhase4.TabIndex = 28;
            this.labelPhaseDescrPhase4.Text = "label1";
            // 
            // circularProgressBar4
            // 
            this.circularProgressBar4.AnimationFunction = WinFormAnimation.KnownAnimationFunctions.Linear;
            this.circularProgressBar4.AnimationSpeed = 10;
            this.circularProgressBar4.BackColor = System.Drawing.Color.Transparent;
            this.circularProgressBar4.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.circularProgressBar4.ForeColor = System.Drawing.Color.White;
            this.circularProgressBar4.InnerColor = System.Drawing.SystemColors.ButtonShadow;
            this.circularProgressBar4.InnerMargin = 0;
            this.circularProgressBar4.InnerWidth = 18;
            this.circularProgressBar4.Location = new System.Drawing.Point(3, 11);
            this.circularProgressBar4.Margin = new System.Windows.Forms.Padding(0);
            this.circularProgressBar4.MarqueeAnimationSpeed = 2000;
            this.circularProgressBar4.Name = "circularProgressBar4";
            this.circularProgressBar4.OuterColor = System.Drawing.Color.Gray;
            this.circularProgressBar4.OuterMargin = -25;
            this.circularProgressBar4.OuterWidth = 25;
            this.circularProgressBar4.ProgressColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.circularProgressBar4.ProgressWidth = 5;
            this.circularProgressBar4.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.circularProgressBar4.SecondaryFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.circularProgressBar4.Size = new System.Drawing.Size(50, 50);
            this.circularProgressBar4.StartAngle = 270;
            this.circularProgressBar4.SubscriptColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(166)))), ((int)(((byte)(166)))));
            this.circularProgressBar4.SubscriptMargin = new System.Windows.Forms.Padding(10, -35, 0, 0);
            this.circularProgressBar4.SubscriptText = "";
            this.circularProgressBar4.SuperscriptColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(166)))), ((int)(((byte)(166)))));
            this.circularProgressBar4.SuperscriptMargin = new System.Windows.Forms.Padding(10, 35, 0, 0);
            this.circularProgressBar4.SuperscriptText = "";
            this.circularProgressBar4.TabIndex = 27;
            this.circularProgressBar4.TextMargin = new System.Windows.Forms.Padding(2, 2, 0, 0);
            this.circularProgressBar4.Value = 68;
            // 
            // labelOverview
            // 
            this.labelOverview.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOverview.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelOverview.Location = new System.Drawing.Point(6, 16);
            this.labelOverview.Name = "labelOverview";
            this.labelOverview.Size = new System.Drawing.Size(595, 31);
            this.labelOverview.TabIndex = 38;
            this.labelOverview.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBoxInfo
            // 
            this.groupBoxInfo.Controls.Add(this.labelOverview);
            this.groupBoxInfo.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.groupBoxInfo.Location = new System.Drawing.Point(12, 0);
            this.groupBoxInfo.Name = "groupBoxInfo";
            this.groupBoxInfo.Size = new System.Drawing.Size(624, 51);
            this.groupBoxInfo.TabIndex = 39;
            this.groupBoxInfo.TabStop = false;
            this.groupBoxInfo.Text = "Info";
            // 
            // labelDoNot
            // 
            this.labelDoNot.BackColor = System.Drawing.SystemColors.Control;
            this.labelDoNot.ForeColor = System.Drawing.Color.DarkOrange;
            this.labelDoNot.Location = new System.Drawing.Point(642, 30);
            this.labelDoNot.Name = "labelDoNot";
            this.labelDoNot.Size = new System.Drawing.Size(68, 40);
            this.labelDoNot.TabIndex = 37;
            this.labelDoNot.Text = "Non chiudere la finestra";
            this.labelDoNot.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // mainProgressBar
            // 
            this.mainProgressBar.AnimationFunction = WinFormAnimation.KnownAnimationFunctions.Linear;
            this.mainProgressBar.AnimationSpeed = 500;
            this.mainProgressBar.BackColor = System.Drawing.Color.Transparent;
            this.mainProgressBar.Font = new System.Drawing.Font("Consolas", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mainProgressBar.ForeColor = System.Drawing.Color.White;
            this.mainProgressBar.InnerColor = System.Drawing.SystemColors.ButtonShadow;
            this.mainProgressBar.InnerMargin = 0;
            this.mainProgressBar.InnerWidth = 36;
            this.mainProgressBar.Location = new System.Drawing.Point(714, 9);
            this.mainProgressBar.Margin = new System.Windows.Forms.Padding(0);
            this.mainProgressBar.MarqueeAnimationSpeed = 2000;
            this.mainProgressBar.Name = "mainProgressBar";
            this.mainProgressBar.OuterColor = System.Drawing.Color.Gray;
            this.mainProgressBar.OuterMargin = -25;
            this.mainProgressBar.OuterWidth = 25;
            this.mainProgressBar.ProgressColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.mainProgressBar.ProgressWidth = 5;
            this.mainProgressBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.mainProgressBar.SecondaryFont = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mainProgressBar.Size = new System.Drawing.Size(85, 85);
            this.mainProgressBar.StartAngle = 270;
            this.mainProgressBar.SubscriptColor = System.Drawing.SystemColors.ControlLight;
            this.mainProgressBar.SubscriptMargin = new System.Windows.Forms.Padding(0);
            this.mainProgressBar.SubscriptText = "";
            this.mainProgressBar.SuperscriptColor = System.Drawing.Color.Yellow;
            this.mainProgressBar.SuperscriptMargin = new System.Windows.Forms.Padding(0);
            this.mainProgressBar.SuperscriptText = "";
            this.mainProgressBar.TabIndex = 35;
            this.mainProgressBar.TextMargin = new System.Windows.Forms.Padding(2, 2, 0, 0);
            this.mainProgressBar.Value = 68;
            // 
            // labelDoNotBack
            // 
            this.labelDoNotBack.BackColor = System.Drawing.Color.DarkOrange;
            this.labelDoNotBack.Location = new System.Drawing.Point(641, 29);
            this.labelDoNotBack.Name = "labelDoNotBack";
            this.labelDoNotBack.Size = new System.Drawing.Size(70, 42);
            this.labelDoNotBack.TabIndex = 36;
            this.labelDoNotBack.Text = "label1";
            // 
            // btnHelp
            // 
            this.btnHelp.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnHelp.BackgroundImage")));
            this.btnHelp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnHelp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnHelp.Location = new System.Drawing.Point(133, 17);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(111, 27);
            this.btnHelp.TabIndex = 39;
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // groupBoxSummary
            // 
            this.groupBoxSummary.Controls.Add(this.labelSummary);
            this.groupBoxSummary.Controls.Add(this.buttonViewReport);
            this.groupBoxSummary.Controls.Add(this.chart1);
            this.groupBoxSummary.Controls.Add(this.exportLog);
            this.groupBoxSummary.Controls.Add(this.summaryListBox);
            this.groupBoxSummary.Location = new System.Drawing.Point(13, 105);
            this.groupBoxSummary.Name = "groupBoxSummary";
            this.groupBoxSummary.Size = new System.Drawing.Size(793, 307);
            this.groupBoxSummary.TabIndex = 40;
            this.groupBoxSummary.TabStop = false;
            this.groupBoxSummary.Text = "Summary";
            this.groupBoxSummary.Visible = false;
            // 
            // labelSummary
            // 
            this.labelSummary.Location = new System.Drawing.Point(34, 28);
            this.labelSummary.Name = "labelSummary";
            this.labelSummary.Size = new System.Drawing.Size(380, 49);
            this.labelSummary.TabIndex = 25;
            this.labelSummary.Text = "label1";
            this.labelSummary.Visible = false;
            // 
            // buttonViewReport
            // 
            this.buttonViewReport.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonViewReport.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonViewReport.Location = new System.Drawing.Point(542, 13);
            this.buttonViewReport.Name = "buttonViewReport";
            this.buttonViewReport.Size = new System.Drawing.Size(101, 23);
            this.buttonViewReport.TabIndex = 21;
            this.buttonViewReport.Text = "View healthCheck";
            this.buttonViewReport.UseVisualStyleBackColor = true;
            this.buttonViewReport.Visible = false;
            this.buttonViewReport.Click += new System.EventHandler(this.buttonViewReport_Click);
            // 
            // optionsGroupBox
            // 
            this.optionsGroupBox.Controls.Add(this.BackupInfo);
            this.optionsGroupBox.Controls.Add(this.labelQuarantine);
            this.optionsGroupBox.Controls.Add(this.checkBoxQuarantine);
            this.optionsGroupBox.Controls.Add(this.labelBackupDescr);
            this.optionsGroupBox.Controls.Add(this.labelResetDescr);
            this.optionsGroupBox.Controls.Add(this.labelFactoryReset);
            this.optionsGroupBox.Controls.Add(this.checkBoxBackup);
            this.optionsGroupBox.Controls.Add(this.labelBackup);
            this.optionsGroupBox.Controls.Add(this.checkBoxFactoryReset);
            this.optionsGroupBox.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.optionsGroupBox.Location = new System.Drawing.Point(12, 359);
            this.optionsGroupBox.Name = "optionsGroupBox";
            this.optionsGroupBox.Size = new System.Drawing.Size(793, 83);
            this.optionsGroupBox.TabIndex = 41;
            this.optionsGroupBox.TabStop = false;
            this.optionsGroupBox.Text = "Options";
            // 
            // BackupInfo
            // 
            this.BackupInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BackupInfo.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.BackupInfo.Location = new System.Drawing.Point(419, 45);
            this.BackupInfo.Name = "BackupInfo";
            this.BackupInfo.Size = new System.Drawing.Size(368, 29);
            this.BackupInfo.TabIndex = 40;
            this.BackupInfo.Text = "label4";
            this.BackupInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelQuarantine
            // 
            this.labelQuarantine.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelQuarantine.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelQuarantine.Location = new System.Drawing.Point(35, 46);
            this.labelQuarantine.Name = "labelQuarantine";
            this.labelQuarantine.Size = new System.Drawing.Size(294, 27);
            this.labelQuarantine.TabIndex = 39;
            this.labelQuarantine.Text = "label1";
            this.labelQuarantine.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBoxQuarantine
            // 
            this.checkBoxQuarantine.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.checkBoxQuarantine.Location = new System.Drawing.Point(10, 52);
            this.checkBoxQuarantine.Name = "checkBoxQuarantine";
            this.checkBoxQuarantine.Size = new System.Drawing.Size(18, 16);
            this.checkBoxQuarantine.TabIndex = 38;
            this.checkBoxQuarantine.Text = "Start with factory reset";
            this.checkBoxQuarantine.UseVisualStyleBackColor = true;
            // 
            // labelBackupDescr
            // 
            this.labelBackupDescr.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelBackupDescr.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelBackupDescr.Location = new System.Drawing.Point(542, 15);
            this.labelBackupDescr.Name = "labelBackupDescr";
            this.labelBackupDescr.Size = new System.Drawing.Size(245, 29);
            this.labelBackupDescr.TabIndex = 37;
            this.labelBackupDescr.Text = "label4";
            this.labelBackupDescr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelResetDescr
            // 
            this.labelResetDescr.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelResetDescr.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelResetDescr.Location = new System.Drawing.Point(158, 16);
            this.labelResetDescr.Name = "labelResetDescr";
            this.labelResetDescr.Size = new System.Drawing.Size(224, 27);
            this.labelResetDescr.TabIndex = 31;
            this.labelResetDescr.Text = "label1";
            this.labelResetDescr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelFactoryReset
            // 
            this.labelFactoryReset.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelFactoryReset.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelFactoryReset.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFactoryReset.ForeColor = System.Drawing.SystemColors.Control;
            this.labelFactoryReset.Location = new System.Drawing.Point(35, 23);
            this.labelFactoryReset.Name = "labelFactoryReset";
            this.labelFactoryReset.Size = new System.Drawing.Size(117, 15);
            this.labelFactoryReset.TabIndex = 36;
            this.labelFactoryReset.Text = "Reset";
            this.labelFactoryReset.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // checkBoxBackup
            // 
            this.checkBoxBackup.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.checkBoxBackup.Location = new System.Drawing.Point(395, 22);
            this.checkBoxBackup.Name = "checkBoxBackup";
            this.checkBoxBackup.Size = new System.Drawing.Size(18, 19);
            this.checkBoxBackup.TabIndex = 1;
            this.checkBoxBackup.Text = "Create Backup (will overwrite old)";
            this.checkBoxBackup.UseVisualStyleBackColor = true;
            // 
            // labelBackup
            // 
            this.labelBackup.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelBackup.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelBackup.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelBackup.ForeColor = System.Drawing.SystemColors.Control;
            this.labelBackup.Location = new System.Drawing.Point(419, 23);
            this.labelBackup.Name = "labelBackup";
            this.labelBackup.Size = new System.Drawing.Size(117, 15);
            this.labelBackup.TabIndex = 35;
            this.labelBackup.Text = "Backup";
            this.labelBackup.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // checkBoxFactoryReset
            // 
            this.checkBoxFactoryReset.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.checkBoxFactoryReset.Location = new System.Drawing.Point(11, 22);
            this.checkBoxFactoryReset.Name = "checkBoxFactoryReset";
            this.checkBoxFactoryReset.Size = new System.Drawing.Size(18, 16);
            this.checkBoxFactoryReset.TabIndex = 0;
            this.checkBoxFactoryReset.Text = "Start with factory reset";
            this.checkBoxFactoryReset.UseVisualStyleBackColor = true;
            // 
            // groupBoxInteraction
            // 
            this.groupBoxInteraction.Controls.Add(this.buttonAbortMain);
            this.groupBoxInteraction.Controls.Add(this.buttonContinue);
            this.groupBoxInteraction.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.groupBoxInteraction.Location = new System.Drawing.Point(392, 50);
            this.groupBoxInteraction.Name = "groupBoxInteraction";
            this.groupBoxInteraction.Size = new System.Drawing.Size(244, 51);
            this.groupBoxInteraction.TabIndex = 42;
            this.groupBoxInteraction.TabStop = false;
            this.groupBoxInteraction.Text = "Interaction";
            // 
            // buttonAbortMain
            // 
            this.buttonAbortMain.ForeColor = System.Drawing.Color.Red;
            this.buttonAbortMain.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonAbortMain.Location = new System.Drawing.Point(127, 17);
            this.buttonAbortMain.Name = "buttonAbortMain";
            this.buttonAbortMain.Size = new System.Drawing.Size(111, 26);
            this.buttonAbortMain.TabIndex = 20;
            this.buttonAbortMain.Text = "Abort";
            this.buttonAbortMain.UseVisualStyleBackColor = true;
            this.buttonAbortMain.Visible = false;
            this.buttonAbortMain.Click += new System.EventHandler(this.buttonAbortMain_Click);
            // 
            // GroupBoxView
            // 
            this.GroupBoxView.Controls.Add(this.btnHelp);
            this.GroupBoxView.Controls.Add(this.SetupButton);
            this.GroupBoxView.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.GroupBoxView.Location = new System.Drawing.Point(12, 50);
            this.GroupBoxView.Name = "GroupBoxView";
            this.GroupBoxView.Size = new System.Drawing.Size(373, 51);
            this.GroupBoxView.TabIndex = 43;
            this.GroupBoxView.TabStop = false;
            this.GroupBoxView.Text = "View";
            // 
            // DatabaseCheck
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1194, 951);
            this.Controls.Add(this.GroupBoxView);
            this.Controls.Add(this.labelDoNot);
            this.Controls.Add(this.groupBoxInteraction);
            this.Controls.Add(this.mainProgressBar);
            this.Controls.Add(this.labelDoNotBack);
            this.Controls.Add(this.optionsGroupBox);
            this.Controls.Add(this.groupBoxSummary);
            this.Controls.Add(this.groupBoxInfo);
            this.Controls.Add(this.groupBoxPhase4);
            this.Controls.Add(this.groupBoxPhase3);
            this.Controls.Add(this.groupBoxPhase2);
            this.Controls.Add(this.GroupBoxPhase1);
            this.Controls.Add(this.expertViewGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DatabaseCheck";
            this.Text = "DatabaseCheck";
            this.expertViewGroupBox.ResumeLayout(false);
            this.expertViewGroupBox.PerformLayout();
            this.panelOverview.ResumeLayout(false);
            this.panelDatabaseList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.FindingsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            this.GroupBoxPhase1.ResumeLayout(false);
            this.GroupBoxModePhase1.ResumeLayout(false);
            this.groupBoxPhase2.ResumeLayout(false);
            this.groupBoxModePhase2.ResumeLayout(false);
            this.groupBoxPhase3.ResumeLayout(false);
            this.groupBoxModePhase3.ResumeLayout(false);
            this.groupBoxPhase4.ResumeLayout(false);
            this.groupBoxModePhase4.ResumeLayout(false);
            this.groupBoxInfo.ResumeLayout(false);
            this.groupBoxSummary.ResumeLayout(false);
            this.optionsGroupBox.ResumeLayout(false);
            this.groupBoxInteraction.ResumeLayout(false);
            this.GroupBoxView.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
