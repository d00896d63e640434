/*
 * Drives the settings screen: it opens a language-specific web page, imports .wbv files picked in
 * a file dialog, and imports climate files through the import manager whose filter was chosen in
 * the dialog. Both import paths clear _imported, run the import, then call ShowImported, which
 * selects whatever location the LocationIsSelected handler stored meanwhile. The climate-file
 * import runs the converter on a worker thread and shows its message, or the exception text, in
 * the splash form. The splash stays up for two seconds and is then hidden. SplashMessage events
 * from the importers are forwarded to the same splash form.
 */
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
		/// <summary>
		/// Created once with the view model and reused by every import and every SplashMessage
		/// event.
		/// </summary>
		private readonly SplashForm _splash = new SplashForm();
		private readonly ConfigObj _configObj;
		private readonly IImportManager[] _importers;
		private readonly ICountryModel _countryModel;
		private readonly ICitiesModel _citiesModel;
		/// <summary>
		/// Last location reported through LocationIsSelected; set to null before each import so
		/// ShowImported only acts on a location raised by that import.
		/// </summary>
		private Location _imported;
		private int _Progress;
		private string _VersionString;
		private string _WbvPath;

		public SettingsViewModel(WbvLocationModel wbvLocationModel, ConfigObj configObj, UserSettings userSettings, IImportManager[] importers, ILocationImporter importer, Maintenance maintenance, ICountryModel countryModel, ICitiesModel citiesModel)
		{
			_wbvLocationModel = wbvLocationModel;
			_configObj = configObj;
			_importers = importers;
			_countryModel = countryModel;
			_citiesModel = citiesModel;
			// An import saves its location and raises LocationIsSelected with it; the importers'
			// steps are shown in the splash.
			DomainEvents.Register<LocationIsSelected>(e => _imported = e.Location);
			DomainEvents.Register<SplashMessage>(e => _splash.ProgressChanged(new ProgressMessage { Content = e.Message }));
			OpenMeteonormLink = ReactiveCommand.Create(() =>
                {
					var culture = Thread.CurrentThread.CurrentUICulture;
					string lang = culture.TwoLetterISOLanguageName;
					// Only German and English pages are used; any other UI language, e.g. "fr",
					// falls back to "en".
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
						ImportWbvFiles(fileDialog.FileNames);
					}
				});
			ImportFile = ReactiveCommand.Create(() =>
				{
					// Each importer's ExtensionFilter is joined with "|" and the trailing bar
					// trimmed, e.g. "A files|*.a" and "B files|*.b" give "A files|*.a|B
					// files|*.b"; entry order follows _importers.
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
							// FilterIndex is one-based, so picking the second filter selects
							// impor[1]; this mapping holds while each ExtensionFilter is exactly
							// one description|pattern pair.
							var selectedImporter = impor[fileDialog.FilterIndex - 1];
							// The task is discarded, so the command returns at once while the
							// import continues; converter exceptions are caught inside
							// ImportClimateDataAsync.
							_ = ImportSelectedFile(selectedImporter, fileDialog.FileName);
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


		/// <summary>
		/// The .wbv files chosen in the file dialog, copied into the user files and saved.
		/// </summary>
		public void ImportWbvFiles(string[] files)
		{
			var path = ConfigurationHelper.GetMeteoUserPath(ConfigObj.IniKey);
			if (path.Length == 0)
			{
				MessageBox.Show(Properties.Resources.MeteoSynModul_initializeApplication_Es_sind_keine_Klimadaten_installiert_);
			}
			// With several files, each import that raises LocationIsSelected overwrites _imported,
			// so the last one raised is shown.
			_imported = null;
			foreach (var file in files)
			{
				_wbvLocationModel.ImportWbv(file, path);
			}
			ShowImported();
		}

		/// <summary>
		/// The WBV folder chosen with the "change WBV path" button (toggle wbvpath): kept as the WBV
		/// key of the program's ini section, where GetMeteoUserPath reads it for the .wbv import.
		/// </summary>
		public void ChangeWbvPath(string path)
		{
			new IniFileHelper(ConfigObj.AlsavexConfigFile).IniWriteValue(ConfigObj.IniKey, "WBV", path);
			// Read back through GetMeteoUserPath so WbvPath shows the folder as the .wbv import
			// will resolve it.
			WbvPath = ConfigurationHelper.GetMeteoUserPath(ConfigObj.IniKey);
		}

		/// <summary>
		/// The list and the map show the country of the location just imported, with that location
		/// selected.
		/// </summary>
		private void ShowImported()
		{
			if (_imported != null)
			{
				_citiesModel.SelectedLocationHolder = _imported;
				_countryModel.SetSelectedCountryHolder(_imported.Country);
			}
			// The code falls back to "DEU" when no country is selected, so CountryIsUpdated is
			// raised even when nothing was imported.
			DomainEvents.Raise(new CountryIsUpdated { CountryCode = _countryModel.SelectedCountryHolder?.wmo3 ?? "DEU" });
		}

		public async Task ImportSelectedFile(IImportManager selectedImporter, string file)
		{
            Log.Info(selectedImporter.ExtensionFilter);
            Log.Info(file);
            
			// With the "nosplash" toggle on, the form is not shown, but progress messages are
			// still sent to it.
			if (!FeatureToggle.IsOn("nosplash"))
			{
				_splash.TopMost = true;
				_splash.ProgressChanged(new ProgressMessage { Content = string.Empty });
				_splash.Show();
			}
			_imported = null;
			// Awaited on the caller's context, so the splash update and ShowImported run back on
			// that thread.
			var resultMsg = await ImportClimateDataAsync(selectedImporter, file);
            var message = new ProgressMessage { Content = resultMsg };
            _splash.ProgressChanged(message);
			ShowImported();

			// The window's thread stays free, so that the result is drawn while it is shown.
			await Task.Delay(2000);
			_splash.Hide();

        }

        private async  Task<string> ImportClimateDataAsync(IImportManager importer, string file)
        {
            Log.Debug("chosen importer :" + importer);
            ThreadHelper.SetThreadName("ImportClimateDataInBackground");
            try
            {
                // This part runs on the calling thread before the first await, so the thread name
                // and culture are set there; a failure to set the culture is only logged.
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
                // Convert runs on a pool thread. On success the importer's Message is returned; on
                // failure the full exception text is returned, so the caller shows either in the
                // splash.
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
