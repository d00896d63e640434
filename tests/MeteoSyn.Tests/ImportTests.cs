using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BravoMex.Common;
using QuareTix.MeteoSyn;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Infrastructure;
using Xunit;

namespace MeteoSyn.Tests
{
    /// <summary>
    /// Import of climate files as new locations, through the import managers as the program's
    /// container joins them, each test on a new temporary data folder and on files made here.
    /// </summary>
    public class ImportTests : DataFolderTests
    {
        private readonly List<string> _boxes = new List<string>();
        private Location _selected;
        private readonly List<string> _splash = new List<string>();
        private MeteoSynIocContainer _container;
        private MeteoSynApi _api;
        private readonly WebServices.StandInServer _geo;

        public ImportTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "in"));
            _geo = new WebServices.StandInServer(Loopback.FreePort());
            GeoWebServices.Host = GeoWebServices.GeonamesHost = GeoWebServices.NominatimHost = GeoWebServices.BingHost = _geo.BaseUrl;
            DomainEvents.ClearCallbacks();
            DomainEvents.Register<LocationIsSelected>(e => _selected = e.Location);
            DomainEvents.Register<SplashMessage>(e => _splash.Add(e.Message));
        }

        public override void Dispose()
        {
            FeatureToggle.Toggles = null;
            _geo.Dispose();
            UiThread.Run(() => { foreach (var splash in Application.OpenForms.OfType<SplashForm>().ToList()) splash.Close(); });
            DomainEvents.ClearCallbacks();
            base.Dispose();
        }

        [Fact]
        public void EpwFile() => UiThread.Run(() =>
        {
            var file = Write("Epwstadt.epw", Epw("Epwstadt", 48.14, 11.58));
            var viewModel = Resolve<SettingsViewModel>();
            var before = _api.GetAllLocations().Count;

            var import = viewModel.ImportSelectedFile(Manager("Energy Plus"), file);
            var text = Application.OpenForms.OfType<SplashForm>().Last().Controls[0];
            var painted = new List<string>();
            text.Paint += (s, e) => painted.Add(text.Text);
            while (!import.IsCompleted) Application.DoEvents();

            var location = _api.GetAllLocations().Single(l => l.Name == "Epwstadt");
            AssertImported(location, "DEU");
            Assert.Equal(before + 1, _api.GetAllLocations().Count);
            Assert.Equal(location.ID, Resolve<ICitiesModel>().SelectedLocationHolder.ID);
            Assert.Equal("DEU", Resolve<ICountryModel>().SelectedCountryHolder.wmo3);
            Assert.Contains(R("Messages_FileIstImportiert_Das_File_ist_importiert"), painted);

            Assert.Equal("Epwstadt", location.Name);
            Assert.Equal(48.14, location.Lat, 2);
            Assert.Equal(11.58, location.Lon, 2);
        });

        [Fact]
        public void DatFileInDegreeNotationAndInDecimalDegrees() => UiThread.Run(() =>
        {
            var degrees = Write("Gradheim.dat", Dat("Gradheim", "48.08,-11.35"));
            var decimals = Write("Dezimalheim.dat", Dat("Dezimalheim", "48.137154,-11.576124"));

            var first = ImportedAs("Custom format", degrees);
            Assert.Empty(_boxes);
            var second = ImportedAs("Custom format", decimals);

            Assert.Equal(48 + 8 / 60.0, first.Lat, 4);
            Assert.Equal(11 + 35 / 60.0, first.Lon, 4);
            Assert.Equal("Import", first.DSource);
            Assert.Equal(48.137154, second.Lat, 5);
            Assert.Equal(11.576124, second.Lon, 5);
            Assert.Equal(new[] { R("KoordinatenWurdenAutomatischUmgewandelt") }, _boxes);
        });

        [Fact]
        public void DwdFileWithTwoPeriodsGivesTwoLocations() => UiThread.Run(() =>
        {
            var file = Write("dwd.xlm", Dwd("Dwdhausen", "80331", "48,14 / 11,58", "1981-2010", "2010"));

            Assert.True(Manager("DWD").Convert(file), string.Join("|", _splash));

            var rows = _api.GetAllLocations().Where(l => l.Name == "Dwdhausen").OrderBy(l => l.GStart).ToList();
            Assert.Equal(new[] { 1981, 2010 }, rows.Select(l => l.GStart));
            Assert.Equal(new[] { 2010, 2010 }, rows.Select(l => l.GEnd));
            Assert.All(rows, r => AssertImported(r, "DEU"));
            Assert.All(rows, r => Assert.Equal("80331", r.PCode));
            Assert.Equal(rows[1].ID, _selected.ID);

            // a period with a month that is no number is left out
            var gap = Write("dwdgap.xlm", Dwd("Luckenhausen", "80331", "48,14 / 11,58", "1981-2010", "2010").Replace(">600<", ">-<"));
            Assert.True(Manager("DWD").Convert(gap), string.Join("|", _splash));
            Assert.Equal(new[] { 2010 }, _api.GetAllLocations().Where(l => l.Name == "Luckenhausen").Select(l => l.GStart));
        });

        [Fact]
        public void ReferenceYearFile() => UiThread.Run(() =>
        {
            var file = Write("bezugsjahr.xlm", ReferenceYear("Bezugsdorf", "80331", "Zeitraum 1995-2012", "48,1375 / 11,575"));

            var location = ImportedAs("DWD", file);

            Assert.Equal(1995, location.GStart);
            Assert.Equal(2012, location.GEnd);
            Assert.Equal("DWD", location.DSource);
            Assert.Equal(48.1375, location.Lat, 4);
        });

        [Fact]
        public void ReferenceYearBlockWithoutPostcodeIsLeftOutAndTheNextOneRead()
        {
            List<string> Block(string name) => new[] { "Zeitraum 1995-2012", "-", "Jan" }.Concat(Enumerable.Repeat("-", 15)).Append(name)
                .Concat(Monthly.Select(F)).Concat(new[] { "-", "48,1375 / 11,575" }).Concat(Enumerable.Repeat("-", 6)).ToList();
            var converter = new BezugsJahrFormat();

            Assert.True(converter.ConvertList(new[] { "Bezugsjahr" }.Concat(Block("Ohnedorf")).Concat(Block("Bezugsdorf: PLZ 80331")).ToList()));

            Assert.Equal("Bezugsdorf", Assert.Single(converter.ConvertedLocations).location.Name);
        }

        [Fact]
        public void SeveralWbvFilesAtOnce() => UiThread.Run(() =>
        {
            Open();
            Directory.CreateDirectory(ConfigObj.WbvPath);
            var files = new[] { Wbv("Erstdorf", "DEU"), Wbv("Zweitdorf", "AUT") };

            Resolve<SettingsViewModel>().ImportWbvFiles(files);

            AssertImported(_api.GetAllLocations().Single(l => l.Name == "Erstdorf"), "DEU");
            var second = _api.GetAllLocations().Single(l => l.Name == "Zweitdorf");
            AssertImported(second, "AUT");
            Assert.Equal(second.ID, Resolve<ICitiesModel>().SelectedLocationHolder.ID);
            Assert.Equal("AUT", Resolve<ICountryModel>().SelectedCountryHolder.wmo3);
        });

        [Fact]
        public void WbvFilesGoToTheFolderChosenWithTheWbvPathButton() => UiThread.Run(() =>
        {
            var viewModel = Resolve<SettingsViewModel>();
            var chosen = Directory.CreateDirectory(Path.Combine(_root, "eigene WBV")).FullName;

            viewModel.ChangeWbvPath(chosen);
            viewModel.ImportWbvFiles(new[] { Wbv("Drittdorf", "DEU") });

            Assert.Equal(Path.Combine(chosen, "_userfiles"), viewModel.WbvPath);
            Assert.Equal(Path.Combine(chosen, "_userfiles", "DEU", "Drittdorf.wbv"), _api.GetAllLocations().Single(l => l.Name == "Drittdorf").FileName);
        });

        [Fact]
        public void SolarGisAndTryFilesWithTheirToggles() => UiThread.Run(() =>
        {
            FeatureToggle.SetOn("solargis");
            FeatureToggle.SetOn("try");
            var solarGis = Write("solargis.csv", SolarGis("Sonnenfeld", 48.137, 11.575));
            var tryFile = Write("TRY2015_Muenchen_Jahr.dat", Try(4113343, 2386204));

            var first = ImportedAs("SolarGIS", solarGis);
            var second = ImportedAs("TRY", tryFile);

            Assert.Equal("Sonnenfeld", first.Name);
            Assert.Equal("Solargis", first.DSource);
            Assert.Equal(11.575, first.Lon, 3);
            Assert.Equal("TRY2015_Muenchen_Jahr", second.Name);
            Assert.Equal("TRY", second.DSource);
            Assert.Equal(48.137, second.Lat, 2);
            Assert.Equal(11.575, second.Lon, 2);
            Assert.Equal(1995, second.GStart);

            // a toggle is a whole word of the toggles, or one with a value
            FeatureToggle.Toggles = "country";
            Assert.False(FeatureToggle.IsOn("try"));
            FeatureToggle.Toggles = "lang=de";
            Assert.True(FeatureToggle.IsOn("lang"));
        });

        [Fact]
        public void ImportingTheSameFileAgainIsRefused() => UiThread.Run(() =>
        {
            var file = Write("Gradheim.dat", Dat("Gradheim", "48.08,-11.35"));
            var first = ImportedAs("Custom format", file);
            var manager = Manager("Custom format");

            Assert.False(manager.Convert(file));

            Assert.Equal(string.Format(R("File__0__ist_schon_im_Zielordner"), Path.Combine(Path.GetTempPath(), Path.GetFileName(first.FileName))), manager.Message);
            Assert.Single(_api.GetAllLocations(), l => l.Name == "Gradheim");

            // a .wbv: its copy in the user files is the one already in the database
            var wbv = Wbv("Kiel", "DEU");
            ImportedAs("WBV", wbv);
            var wbvManager = Manager("WBV");
            Assert.False(wbvManager.Convert(wbv));
            Assert.Equal(R("Messages_FileIstSchonInDerDatenbank_Das_ausgewählte_File_ist_schon_in_der_Datenbank"), wbvManager.Message);
            Assert.Single(_api.GetAllLocations(), l => l.Name == "Kiel");
        });

        [Fact]
        public void MalformedFileGivesTheFormatErrorAndNoRow() => UiThread.Run(() =>
        {
            var file = Write("Kurz.dat", Dat("Kurz", "48.08,-11.35", 100));
            var manager = Manager("Custom format");
            var before = _api.GetAllLocations().Count;

            Assert.False(WithBoxesClosed(() => manager.Convert(file)));

            Assert.Equal(R("Konvertieren_fehlgeschlagen_Formatfehler_"), manager.Message);
            Assert.Equal(new[] { string.Format(R("FehlerKlimadatenImport"), 8660, 100) }, _boxes);

            // an EPW whose first line is no header
            var epw = Manager("Energy Plus");
            Assert.False(epw.Convert(Write("Text.epw", "nur Text\nnoch eine Zeile\n")));
            Assert.Equal(R("Konvertieren_fehlgeschlagen_Formatfehler_"), epw.Message);
            Assert.Equal(before, _api.GetAllLocations().Count);
        });

        /// <summary>
        /// Runs the import through the manager whose file-dialog filter starts with filter, and
        /// gives the one new location it made.
        /// </summary>
        private Location ImportedAs(string filter, string file)
        {
            var manager = Manager(filter);
            var before = _api.GetAllLocations().Select(l => l.ID).ToList();

            Assert.True(WithBoxesClosed(() => manager.Convert(file)), manager.Message);

            var location = _api.GetAllLocations().Single(l => !before.Contains(l.ID));
            Assert.Equal(location.ID, _selected.ID);
            AssertImported(location, "DEU");
            return location;
        }

        /// <summary>
        /// The new row's country, its .wbv under the user files of that country, the location
        /// selected, and the list of that country showing it.
        /// </summary>
        private void AssertImported(Location location, string country)
        {
            Assert.Equal(country, location.Country);
            Assert.Equal(Path.Combine(ConfigObj.WbvUserPath, country), Path.GetDirectoryName(location.FileName));
            Assert.True(File.Exists(location.FileName));
            Assert.Equal(location.Name, WbvHeaderReader.GetHeader(location.FileName).Name);
            Assert.NotNull(_selected);
            Assert.Contains(_container.Resolve<ICitiesModel>().GetCitiesFor(country, true), l => l.ID == location.ID);
        }

        private IImportManager Manager(string filter)
        {
            Open();
            return _container.Resolve<IImportManager[]>().Single(m => m.ExtensionFilter.StartsWith(filter));
        }

        private T Resolve<T>()
        {
            Open();
            return _container.Resolve<T>();
        }

        private void Open()
        {
            if (_container != null) return;
            _container = new MeteoSynIocContainer(_cfg);
            _container.Initialize();
            _api = (MeteoSynApi)_container.Resolve<IMeteoSynApi>();
        }

        /// <summary>
        /// The importers show some errors in message boxes: each one is noted and closed.
        /// </summary>
        private bool WithBoxesClosed(Func<bool> import)
        {
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                    {
                        _boxes.Add(BoxText(box));
                        box.Close();
                    }
                };
                timer.Start();
                return import();
            }
        }

        private static string BoxText(Form box)
        {
            var field = box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            return field?.GetValue(box) as string;
        }

        private static string R(string key)
        {
            return new System.Resources.ResourceManager("QuareTix.MeteoSyn.Api.Properties.Resources", typeof(MeteoSynApi).Assembly).GetString(key);
        }

        private string Write(string name, string content)
        {
            var file = Path.Combine(_root, "in", name);
            File.WriteAllText(file, content, content.StartsWith("<?xml") ? Encoding.UTF8 : Encoding.GetEncoding(1252));
            return file;
        }

        private static IEnumerable<DateTime> Hours()
        {
            return Enumerable.Range(0, 8760).Select(h => new DateTime(2001, 1, 1).AddHours(h));
        }

        private static double G(DateTime t) => t.Hour >= 8 && t.Hour <= 16 ? 100 + 20 * t.Month : 0;

        private static double T(DateTime t) => t.Month + t.Hour / 4.0 - 3;

        private static string F(double v) => v.ToString(CultureInfo.InvariantCulture);

        private static string Epw(string name, double lat, double lon)
        {
            var sb = new StringBuilder($"LOCATION,{name},BY,DEU,Test,108660,{F(lat)},{F(lon)},1.0,520.0\n");
            for (var i = 1; i < 8; i++) sb.Append($"COMMENTS {i},header line\n");
            foreach (var t in Hours())
                sb.Append($"2001,{t.Month},{t.Day},{t.Hour + 1},60,A7,{F(T(t))},2.0,75,96000,0,0,300,{F(G(t))},0,0,0,0,0,0,180,3.5,5,5,10,77777,9,999999999,0,0.1,0,88,0,0,0\n");
            return sb.ToString();
        }

        private static string Dat(string name, string latLon, int rows = 8760)
        {
            var sb = new StringBuilder($"\"{name}\"\n{latLon},520,-1\nMeteonorm custom format\nTa\tGh\tFF\tRH\n");
            foreach (var t in Hours().Take(rows))
                sb.Append($"{F(T(t))}\t{F(G(t))}\t3.5\t75\n");
            return sb.ToString();
        }

        private static string SolarGis(string name, double lat, double lon)
        {
            var sb = new StringBuilder($"#TYPICAL METEOROLOGICAL YEAR - HOURLY VALUES\n#Site name: {name}\n#Latitude: {F(lat)}\n#Longitude: {F(lon)}\n#Elevation: 520.0 m a.s.l.\n#Time reference: UTC+01\n#Data:\nDay;Time;GHI;DNI;DIF;TEMP;WS;RH\n");
            foreach (var t in Hours())
                sb.Append($"{t.DayOfYear};{t.Hour:00}:30;{F(G(t))};0;0;{F(T(t))};3.5;75\n");
            return sb.ToString();
        }

        private static string Try(int rw, int hw)
        {
            var sb = new StringBuilder($"Koordinatensystem : Lambert konform konisch\nRechtswert        : {rw} Meter\nHochwert          : {hw} Meter\nHoehenlage        : 520 Meter ueber NN\nBezugszeitraum    : 1995-2012\n\n    RW      HW MM DD HH     t    p  WR   WG N    x  RF    B    D    A    E IL\n***\n");
            foreach (var t in Hours())
                sb.Append($"{rw} {hw} {t.Month,2} {t.Day,2} {t.Hour + 1,2} {F(T(t)),5} 960 180  3.5 5  5.0  75 {F(G(t) / 2),4} {F(G(t) / 2),4}  300 -350  1\n");
            return sb.ToString();
        }

        private static string Cells(IEnumerable<string> cells)
        {
            var rows = string.Concat(cells.Select(c => $"<Row><Cell><Data ss:Type=\"String\">{c}</Data></Cell></Row>"));
            return "<?xml version=\"1.0\"?>\n<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\"><Worksheet ss:Name=\"Tabelle1\"><Table>"
                + rows + "</Table></Worksheet></Workbook>";
        }

        private static readonly double[] Monthly = { 800, 1500, 2600, 3900, 4900, 5300, 5200, 4500, 3200, 1900, 900, 600 };

        private static string Dwd(string name, string pcode, string latLon, string period1, string period2)
        {
            var months = new[] { "Januar", "Februar", "März", "April", "Mai", "Juni", "Juli", "August", "September", "Oktober", "November", "Dezember" };
            var cells = new List<string> { "Deutscher Wetterdienst", "Globalstrahlung", "Monatsmittel", "Whd/m2", $"{name}: Postleitzahl {pcode} ({latLon})", "-", "-", "-", period1, period2 };
            for (var j = 0; j < 12; j++)
            {
                cells.Add(months[j]);
                cells.Add(F(Monthly[j]).Replace('.', ','));
                cells.Add(F(Monthly[j] * 1.05).Replace('.', ','));
            }
            return Cells(cells);
        }

        private static string ReferenceYear(string name, string pcode, string period, string latLon)
        {
            var cells = new List<string> { "Bezugsjahr", period, "-", "Jan" };
            cells.AddRange(Enumerable.Repeat("-", 15));
            cells.Add($"{name}: PLZ {pcode}");
            cells.AddRange(Monthly.Select(F));
            cells.Add("-");
            cells.Add(latLon);
            cells.AddRange(Enumerable.Repeat("-", 8));
            return Cells(cells);
        }

        private string Wbv(string name, string country)
        {
            var header = new WbvHeader
            {
                Name = name, Kennung = "Wetterdaten", Inhalt = "T;G;WGS", NMin = 1, NMax = 8760, Ztznint = -1,
                Lat = 47.5, Lon = -12.5, Country = country, Alt = 600, ZeitraumVon = new DateTime(2001, 1, 1),
                ZeitraumBis = new DateTime(2020, 1, 1), DSource = "Test", Gm = 1100, Tm = 9, TZone = -1, Version = 3
            };
            var content = new WbvContent();
            foreach (var (t, i) in Hours().Select((t, i) => (t, i)))
                content.TimeSteps[i] = new TimeStep { T = T(t), G = G(t), F = 3 };
            var file = Path.Combine(_root, "in", name + ".wbv");
            new WBVFileWriter().Write(file, header, content);
            return file;
        }
    }
}
