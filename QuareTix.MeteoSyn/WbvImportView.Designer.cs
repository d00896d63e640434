namespace QuareTix.MeteoSyn
{
	partial class WbvImportView
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button btnWbvImport;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnRecreate;
		private System.Windows.Forms.FolderBrowserDialog wbvFolderDialog;
		private System.Windows.Forms.GroupBox groupBox4;
		private NewProgressBar progressBar;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.LinkLabel MeteonormCopyRight;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnChangeWbvPath;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label lbWbvPath;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton proxySetting;
		private System.Windows.Forms.RadioButton proxyAutomatic;
		private System.Windows.Forms.RadioButton proxyDefault;
		private System.Windows.Forms.TextBox textBox1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WbvImportView));
			this.btnWbvImport = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.button1 = new System.Windows.Forms.Button();
			this.btnChangeWbvPath = new System.Windows.Forms.Button();
			this.btnRecreate = new System.Windows.Forms.Button();
			this.wbvFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.lbWbvPath = new System.Windows.Forms.Label();
			this.progressBar = new NewProgressBar();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.lblVersion = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.MeteonormCopyRight = new System.Windows.Forms.LinkLabel();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.proxySetting = new System.Windows.Forms.RadioButton();
			this.proxyAutomatic = new System.Windows.Forms.RadioButton();
			this.proxyDefault = new System.Windows.Forms.RadioButton();
			this.groupBox1.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnWbvImport
			// 
			resources.ApplyResources(this.btnWbvImport, "btnWbvImport");
			this.btnWbvImport.Name = "btnWbvImport";
			this.btnWbvImport.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Controls.Add(this.btnWbvImport);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// btnChangeWbvPath
			// 
			resources.ApplyResources(this.btnChangeWbvPath, "btnChangeWbvPath");
			this.btnChangeWbvPath.Name = "btnChangeWbvPath";
			this.btnChangeWbvPath.UseVisualStyleBackColor = true;
			// 
			// btnRecreate
			// 
			resources.ApplyResources(this.btnRecreate, "btnRecreate");
			this.btnRecreate.Name = "btnRecreate";
			this.btnRecreate.UseVisualStyleBackColor = true;
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.lbWbvPath);
			this.groupBox4.Controls.Add(this.progressBar);
			this.groupBox4.Controls.Add(this.btnRecreate);
			this.groupBox4.Controls.Add(this.btnChangeWbvPath);
			resources.ApplyResources(this.groupBox4, "groupBox4");
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.TabStop = false;
			// 
			// lbWbvPath
			// 
			resources.ApplyResources(this.lbWbvPath, "lbWbvPath");
			this.lbWbvPath.Name = "lbWbvPath";
			// 
			// progressBar
			// 
			resources.ApplyResources(this.progressBar, "progressBar");
			this.progressBar.Maximum = 1000;
			this.progressBar.Name = "progressBar";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.lblVersion);
			this.groupBox3.Controls.Add(this.label1);
			this.groupBox3.Controls.Add(this.MeteonormCopyRight);
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// lblVersion
			// 
			resources.ApplyResources(this.lblVersion, "lblVersion");
			this.lblVersion.Name = "lblVersion";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// MeteonormCopyRight
			// 
			resources.ApplyResources(this.MeteonormCopyRight, "MeteonormCopyRight");
			this.MeteonormCopyRight.Name = "MeteonormCopyRight";
			this.MeteonormCopyRight.TabStop = true;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.textBox1);
			this.groupBox2.Controls.Add(this.proxySetting);
			this.groupBox2.Controls.Add(this.proxyAutomatic);
			this.groupBox2.Controls.Add(this.proxyDefault);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// textBox1
			// 
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			// 
			// proxySetting
			// 
			resources.ApplyResources(this.proxySetting, "proxySetting");
			this.proxySetting.Name = "proxySetting";
			this.proxySetting.UseVisualStyleBackColor = true;
			// 
			// proxyAutomatic
			// 
			resources.ApplyResources(this.proxyAutomatic, "proxyAutomatic");
			this.proxyAutomatic.Name = "proxyAutomatic";
			this.proxyAutomatic.UseVisualStyleBackColor = true;
			// 
			// proxyDefault
			// 
			resources.ApplyResources(this.proxyDefault, "proxyDefault");
			this.proxyDefault.Checked = true;
			this.proxyDefault.Name = "proxyDefault";
			this.proxyDefault.TabStop = true;
			this.proxyDefault.UseVisualStyleBackColor = true;
			// 
			// WbvImportView
			// 
			this.AllowDrop = true;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox1);
			this.Name = "WbvImportView";
			resources.ApplyResources(this, "$this");
			this.groupBox1.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
