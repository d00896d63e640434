using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuareTix.MeteoSyn.Api;
using ReactiveUI;
using log4net;

namespace QuareTix.MeteoSyn
{
	public class SettingsViewModel : ReactiveObject
	{
		private readonly WbvLocationModel _wbvLocationModel;
		private readonly SplashForm _splash = new SplashForm();
		private readonly ConfigObj _configObj;
		private readonly IImportManager[] _importers;
		private int _Progress;
		private string _VersionString;
		private string _WbvPath;

		public SettingsViewModel(WbvLocationModel wbvLocationModel, ConfigObj configObj, UserSettings userSettings, IImportManager[] importers, ILocationImporter importer, Maintenance maintenance)
		{
			_wbvLocationModel = wbvLocationModel;
			_configObj = configObj;
			_importers = importers;
			OpenMeteonormLink = ReactiveCommand.Create(() =>
                {
					var culture = Thread.CurrentThread.CurrentUICulture;
					string lang = culture.TwoLetterISOLanguageName;
					if (!(lang.Equals("de") | lang.Equals("en")))
						lang = "en";
					System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("explorer", "http://www.meteonorm.com/" + lang + "/"));
				});

			ImportWbv = ReactiveCommand.Create(() =>
				{
					OpenFileDialog fileDialog = new OpenFileDialog();
					fileDialog.Filter = "wbv files(*.wbv)|*.wbv";
					fileDialog.Multiselect = true;
					if (fileDialog.ShowDialog() == DialogResult.OK)
					{
						var path = ConfigurationHelper.GetMeteoUserPath(ConfigObj.IniKey);
						if (path.Length == 0)
						{
							MessageBox.Show("R.Resources.MeteoSynModul_initializeApplication_Es_sind_keine_Klimadaten_installiert_");
						}
						foreach (var file in fileDialog.FileNames)
						{
							_wbvLocationModel.ImportWbv(file, path);
						}
					}
				});
			ImportFile = ReactiveCommand.Create(() =>
				{
					var filter = string.Empty;
					var impor = new List<IImportManager>(_importers);
					foreach (var item in impor)
					{
						filter += item.ExtensionFilter + "|";
					}
					filter = filter.Trim('|');
					using (var fileDialog = new OpenFileDialog())
					{
						fileDialog.Filter = filter;
						if (fileDialog.ShowDialog() == DialogResult.OK)
						{
							var selectedImporter = impor[fileDialog.FilterIndex - 1];
							ImportSelectedFile(selectedImporter, fileDialog.FileName); 
						}
					}
				});
		}
		
		
		public ReactiveCommand<Unit, Unit> ImportFile;

		public ReactiveCommand<Unit, Unit> OpenMeteonormLink;

		public ReactiveCommand<Unit, Unit> ImportWbv;

		public int Progress
		{
			get { return _Progress; }
			set { this.RaiseAndSetIfChanged(ref _Progress, value); }
		}

		public string VersionString
		{
			get { return _VersionString; }
			set { this.RaiseAndSetIfChanged(ref _VersionString, value); }
		}

		public string WbvPath
		{
			get { return _WbvPath; }
			set { this.RaiseAndSetIfChanged(ref _WbvPath, value); }
		}

	

		private async void ImportSelectedFile(IImportManager selectedImporter, string file)
		{
            Log.Info(selectedImporter.ExtensionFilter);
            Log.Info(file);
            
			if (!FeatureToggle.IsOn("nosplash"))
			{
				_splash.TopMost = true;
				_splash.ProgressChanged(new ProgressMessage { Content = string.Empty });
				_splash.Show();
			}
			var resultMsg = await ImportClimateDataAsync(selectedImporter, file);
            var message = new ProgressMessage { Content = resultMsg };
            _splash.ProgressChanged(message);
			DomainEvents.Raise(new CountryIsUpdated { CountryCode = "DEU" });

			System.Threading.Thread.Sleep(2000);
			_splash.Hide();

        }

        private async  Task<string> ImportClimateDataAsync(IImportManager importer, string file)
        {
            Log.Debug("chosen importer :" + importer);
            ThreadHelper.SetThreadName("ImportClimateDataInBackground");
            try
            {
                if (ConfigurationHelper.CurrentUILanguage != null)
                {
                    Thread.CurrentThread.CurrentCulture = (ConfigurationHelper.CurrentUILanguage);
                    Thread.CurrentThread.CurrentUICulture = (ConfigurationHelper.CurrentUILanguage);
                }
            }
            catch (Exception ex)
            {
                Log.Info(ex.Message);
            }
            
            try
            {
                await Task.Run(() => importer.Convert(file));
                return importer.Message;

            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return ex.ToString();
            }
           

        }
        public static ILog Log = LogManager.GetLogger(typeof(SettingsViewModel));
    }
}
