/*
 * Settings panel bound to a SettingsViewModel: labels are bound to the version and path, and
 * clicks run view-model commands. A folder dialog feeds ChangeWbvPath, and the progress bar
 * follows Progress.
 */
using System;
using System.Reactive;
using System.Windows.Forms;
using ReactiveUI;
using QuareTix.MeteoSyn.Api;

namespace QuareTix.MeteoSyn
{
	public partial class WbvImportView : UserControl, IViewFor<SettingsViewModel>
	{
		public WbvImportView(SettingsViewModel vm)
		{
			// ViewModel must be set before the Bind calls, and InitializeComponent must create the
			// controls first.
			ViewModel = vm;
			InitializeComponent();
			GuiConfigurator.Instance.ConfigureControls(this);
			this.Bind(ViewModel, x => x.VersionString, x => x.lblVersion.Text);
			this.Bind(ViewModel, x => x.WbvPath, x => x.lbWbvPath.Text);
			// ReactiveUI command observables run only once subscribed, so each handler calls
			// Subscribe.
			MeteonormCopyRight.Click += (s, e) => ViewModel.OpenMeteonormLink.Execute(default(Unit)).Subscribe();
			button1.Click += (s, e) => ViewModel.ImportFile.Execute(default(Unit)).Subscribe();
			btnWbvImport.Click += (s, e) => ViewModel.ImportWbv.Execute(default(Unit)).Subscribe();
			btnWbvImport.Visible = false;
			btnChangeWbvPath.Click += (s, e) =>
			{
				if (wbvFolderDialog.ShowDialog() == DialogResult.OK) ViewModel.ChangeWbvPath(wbvFolderDialog.SelectedPath);
			};
			if (FeatureToggle.IsOn("wbvpath"))
            {
				btnChangeWbvPath.Visible = true;
				lbWbvPath.Visible = true;
			}

			this.WhenAnyValue(x => x.ViewModel.Progress)
				.Subscribe(_ =>
				{
					// The modulo keeps the value within the bar's range: with Maximum 1000,
					// Progress 1250 shows as 250.
					progressBar.Value = ViewModel.Progress % progressBar.Maximum;
				});
		}

		object IViewFor.ViewModel
		{
			get { return ViewModel; }
			set { ViewModel = (SettingsViewModel)value; }
		}

		public SettingsViewModel ViewModel { get; set; }
	}
}
