using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GMap.NET.WindowsForms;
using Infragistics.Win.UltraWinGrid;
using QuareTix.MeteoSyn;
using QuareTix.MeteoSyn.Api;
using Xunit;
using ListView = QuareTix.MeteoSyn.ListView;

namespace MeteoSyn.Tests
{
    /// <summary>
    /// The main window as the program starts it, on a new temporary data folder; each test works
    /// through the presenters and views the shell joins, then closes the window.
    /// </summary>
    public class ShellTests : DataFolderTests
    {
        private static T Get<T>(object o, string name)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        private static void Commit(ComboBox box, object item)
        {
            box.SelectedItem = item;
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        /// <summary>
        /// A key pressed in the control as the message loop hands it on: first to the window's dialog keys, then to the control.
        /// </summary>
        private static void PressKey(Control control, Keys key)
        {
            var wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            var down = Message.Create(control.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            if (!control.PreProcessMessage(ref down)) wndProc.Invoke(control, new object[] { down });
            wndProc.Invoke(control, new object[] { Message.Create(control.Handle, 0x101, (IntPtr)key, IntPtr.Zero) });
        }

        private static List<string> Rows(ListView view) =>
            Get<UltraGrid>(view, "LocationsGrid").Rows.Select(r => ((Location)r.ListObject).Name).ToList();

        private readonly List<string> _boxes = new List<string>();

        /// <summary>
        /// Message boxes get OK, or the button <paramref name="answer"/> names for their text; their texts go to _boxes.
        /// </summary>
        private void Run(Action<MeteoSynShell, ICompositionRoot> test, Func<string, string> answer = null)
        {
            var shell = new MeteoSynShell(_cfg);
            Exception error = null;
            shell.Shown += (s, e) =>
            {
                try
                {
                    Application.DoEvents();
                    test(shell, Get<ICompositionRoot>(shell, "_root"));
                }
                catch (Exception ex) { error = ex; }
                finally { if (!shell.IsDisposed) shell.Close(); }
            };
            // The start-up health scan reports the stand-in Meteonorm's data as broken (README).
            using (DatabaseCheckTests.AnswerMessageBoxes("OK", _boxes, answer))
                Application.Run(shell);
            Assert.True(shell.IsDisposed);
            if (error != null) throw new Exception(error.Message, error);
        }

        /// <summary>
        /// stubs/Desktop (explorer.exe, xdg-open) first on the PATH; they record what they are handed in the returned file.
        /// </summary>
        private string UseDesktopStandIns()
        {
            var opened = Path.Combine(_root, "opened.log");
            var stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "Desktop"));
            Environment.SetEnvironmentVariable("MESSYN_OPENED", opened);
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            return opened;
        }

        private static string WaitFor(string file, string text)
        {
            for (var i = 0; i < 300 && !(File.Exists(file) && File.ReadAllText(file).Contains(text)); i++) System.Threading.Thread.Sleep(100);
            return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }

        /// <summary>
        /// A station the user created (data source marked "(i)"), with its file, shown in the list.
        /// </summary>
        private static Location AddUserStation(ICompositionRoot root)
        {
            var file = Path.Combine(ConfigObj.WbvUserPath, "DEU", "Bonn.wbv");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "x");
            var bonn = new Location { ID = Guid.NewGuid(), Name = "Bonn", Country = "DEU", State = "NRW", DSource = "(i) user", FileName = file, Lat = 50.7, Lon = 7.1 };
            var insert = root.Resolve<LocationInsertQuery>();
            insert.Location = bonn;
            insert.Execute();
            var presenter = root.Resolve<ListPresenter>();
            presenter.RefreshCitiesModel();
            presenter.RefreshSelectedCountryInView();
            Application.DoEvents();
            return bonn;
        }

        private string Ini(string key) => new IniFileHelper(ConfigObj.AlsavexConfigFile).ReadValue("MeteoSyn", key);

        [Fact]
        public void StartShowsTheCountriesAndTheStationsOfTheSelectedCountryWithOkDisabled() => UiThread.Run(() =>
        {
            Run((shell, root) =>
            {
                var view = root.Resolve<ListView>();
                var countries = (List<Country>)Get<ComboBox>(view, "cbCountries").DataSource;
                Assert.Contains(countries, c => c.wmo3 == "AUT");
                Assert.Equal("DEU", ((Country)Get<ComboBox>(view, "cbCountries").SelectedItem).wmo3);
                Assert.Equal(new[] { "Berlin", "Hamburg", "München" }, Rows(view));
                // with no station selected, a refresh of the country fills the list again
                root.Resolve<ICitiesModel>().SelectedLocationHolder = null;
                view.SetCities(new List<Location>());
                root.Resolve<ListPresenter>().RefreshSelectedCountryInView();
                Application.DoEvents();
                Assert.Equal(new[] { "Berlin", "Hamburg", "München" }, Rows(view));
                Assert.Equal(new[] { "Liste", "Karte", "Import" }, Get<TabControl>(shell, "TabControl").TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.False(Get<Button>(shell, "btnOk").Enabled);

                // the unbound columns: irradiation in kWh/m²a, mean temperature, period, file
                AddUserStation(root);
                UltraGridRow Row(string name) => Get<UltraGrid>(view, "LocationsGrid").Rows.First(r => ((Location)r.ListObject).Name == name);
                Assert.Equal(new object[] { 1060.0, 10.0, 2001, 2020, "" }, new[] { "G", "T", "From", "To", "File" }.Select(c => Row("Berlin").Cells[c].Value));
                Assert.Equal("1060", Row("Berlin").Cells["G"].Text);
                Assert.Equal("Bonn.wbv", Row("Bonn").Cells["File"].Value);
            });
        });

        [Fact]
        public void StationListFiltersByStateTextSourceAndCountry() => UiThread.Run(() =>
        {
            Run((shell, root) =>
            {
                var view = root.Resolve<ListView>();
                var states = Get<ComboBox>(view, "StatesList");
                var filter = Get<TextBox>(view, "Filter");
                Commit(states, "Bayern");
                Assert.Equal(new[] { "München" }, Rows(view));
                Commit(states, states.Items[0]);
                filter.Text = "ham";
                Assert.Equal(new[] { "Hamburg" }, Rows(view));
                filter.Text = string.Empty;

                AddUserStation(root);
                var sources = Get<SourcesCheckedListBox>(view, "Sources");
                Assert.Equal(new[] { "(i) user", "Meteonorm 9.0" }, sources.Items.Cast<string>());
                sources.SetItemChecked(1, false);
                Application.DoEvents();
                Assert.Equal(new[] { "Bonn" }, Rows(view));
                sources.SetItemChecked(1, true);
                Application.DoEvents();
                Assert.Equal(4, Rows(view).Count);

                var cb = Get<ComboBox>(view, "cbCountries");
                Commit(cb, ((List<Country>)cb.DataSource).First(c => c.wmo3 == "AUT"));
                // the list is refilled from the window's queue
                for (var i = 0; i < 600 && Rows(view).Contains("Berlin"); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
                Assert.Equal(new[] { "Wien" }, Rows(view));
            });
        });

        [Fact]
        public void SelectingAStationEnablesOkWhichWritesTheSelectionForTheHostAndEndsTheProgram() => UiThread.Run(() =>
        {
            Run((shell, root) =>
            {
                var munich = root.Resolve<ICitiesModel>().Cities.First(c => c.Name == "München");
                root.Resolve<ListPresenter>().PropagateSelectedCity(munich);
                Application.DoEvents();
                Assert.True(Get<Button>(shell, "btnOk").Enabled);
                Get<TabControl>(shell, "TabControl").SelectedIndex = 1;
                Get<Button>(shell, "btnOk").PerformClick();
            });
            Assert.Equal("a0000001-0000-4000-8000-000000000003", Ini("SelectedLocationGuid"));
            Assert.Equal("DEU", Ini("Country"));
            Assert.Equal("true", Ini("LastSelectionOk"));
            // the master database's station had no weather file: OK made it
            Assert.True(File.Exists(Ini("SelectedLocation")), Ini("SelectedLocation"));

            // the next start opens the map tab, its list showing the station, also after the view model's filter refilled it
            Run((shell, root) =>
            {
                Assert.Equal("München", Get<Location>(shell, "_selected")?.Name);
                Assert.Equal(1, Get<TabControl>(shell, "TabControl").SelectedIndex);
                for (var i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
                Assert.Equal("München", (Get<System.Windows.Forms.ListBox>(root.Resolve<GMapView>(), "LocationList").SelectedItem as Location)?.Name);
                Assert.True(Get<Button>(shell, "btnOk").Enabled);
                Get<Button>(shell, "btnCancel").PerformClick();
            });
            Assert.Equal("false", Ini("LastSelectionOk"));
        });

        [Fact]
        public void DeletingAUserStationRemovesItsFileAndListRowAndShowInFolderHandsTheFileToTheExplorer() => UiThread.Run(() =>
        {
            var opened = UseDesktopStandIns();
            Run((shell, root) =>
            {
                var bonn = AddUserStation(root);
                var file = bonn.FileName;
                var presenter = root.Resolve<ListPresenter>();
                var view = root.Resolve<ListView>();
                Assert.Contains("Bonn", Rows(view));

                presenter.ShowInFolder(bonn);
                Assert.Contains("explorer.exe /select, " + file, WaitFor(opened, "Bonn.wbv"));

                // Delete on the list's row asks first (answered Yes)
                var grid = Get<UltraGrid>(view, "LocationsGrid");
                grid.Rows.First(r => ((Location)r.ListObject).Name == "Bonn").Activate();
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new KeyEventArgs(Keys.Delete) });
                Application.DoEvents();
                Assert.False(File.Exists(file));
                Assert.DoesNotContain("Bonn", Rows(view));
            }, text => text.Contains("Bonn.wbv") ? "Yes" : null);
            Assert.Contains(_boxes, t => t.StartsWith("Ausgewählte Datei zum Löschen vorgeschlagen: ") && t.Contains("Bonn.wbv"));
        });

        [Fact]
        public void MapShowsTheStationsAsMarkersAndAMarkerClickSelectsItsStationAndMarksItsNeighbours() => UiThread.Run(() =>
        {
            Run((shell, root) =>
            {
                Get<TabControl>(shell, "TabControl").SelectedIndex = 1;
                Application.DoEvents();
                var view = root.Resolve<GMapView>();
                Assert.True(view.Visible);
                var overlay = Get<GMapOverlay>(view, "objects");
                var presenter = root.Resolve<GMapPresenter>();
                Assert.Equal(new[] { "Berlin", "Hamburg", "München" }, overlay.Markers.Select(m => m.ToolTipText).OrderBy(n => n));

                var hamburg = overlay.Markers.First(m => m.ToolTipText == "Hamburg");
                presenter.MarkSelectedCity(overlay.Markers.First(m => m.ToolTipText == "Berlin"));
                presenter.MarkSelectedCity(hamburg);
                // the marker turned back to red keeps Berlin's station
                var berlin = root.Resolve<ICitiesModel>().Cities.First(c => c.Name == "Berlin");
                Assert.Equal(berlin.ID, overlay.Markers.Single(m => m.ToolTipText == "Berlin").Tag);
                Assert.Equal("Hamburg", root.Resolve<ICitiesModel>().SelectedLocationHolder.Name);
                Application.DoEvents();
                Assert.True(Get<Button>(shell, "btnOk").Enabled);

                var nearest = presenter.MarkNearestCities(root.Resolve<ICitiesModel>().SelectedLocationHolder);
                Assert.Contains(nearest, l => l.Name == "Berlin");
                Assert.Equal(nearest.Count + 1, overlay.Markers.Count);

                // the list tab shows the map's choice as its active row, after its filters have run again
                Get<TabControl>(shell, "TabControl").SelectedIndex = 0;
                var grid = Get<UltraGrid>(root.Resolve<ListView>(), "LocationsGrid");
                for (var i = 0; i < 600 && (grid.ActiveRow?.ListObject as Location)?.Name != "Hamburg"; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
                Assert.Equal("Hamburg", (grid.ActiveRow?.ListObject as Location)?.Name);
            });
        });

        [Fact]
        public void PostcodeSearchOnTheMapMarksTheStationsNearestToThePlaceOrSaysNothingWasFound() => UiThread.Run(() =>
        {
            var port = Loopback.FreePort();
            var host = GeoWebServices.Host;
            using (var server = new WebServices.StandInServer(port))
            try
            {
                GeoWebServices.Host = server.BaseUrl;
                Run((shell, root) =>
                {
                    Get<TabControl>(shell, "TabControl").SelectedIndex = 1;
                    Application.DoEvents();
                    var view = root.Resolve<GMapView>();
                    var overlay = Get<GMapOverlay>(view, "objects");
                    var plz = Get<TextBox>(view, "tbPlzSearch");
                    plz.Text = "80331";
                    // with a station selected (OK enabled), Enter in the field searches, and the window stays open
                    root.Resolve<GMapPresenter>().SetSelectedCity(root.Resolve<ICitiesModel>().Cities.First(c => c.Name == "Berlin"));
                    Application.DoEvents();
                    Assert.True(Get<Button>(shell, "btnOk").Enabled);
                    overlay.Markers.Clear();
                    PressKey(plz, Keys.Enter);
                    for (var i = 0; i < 600 && overlay.Markers.Count == 0 && shell.Visible; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
                    Assert.True(shell.Visible);
                    Assert.NotEqual("true", Ini("LastSelectionOk"));
                    Assert.Contains(overlay.Markers, m => m.ToolTipText == "München");

                    Get<TextBox>(view, "tbPlzSearch").Text = "99999";
                    Get<Button>(view, "btnPlzSearch").PerformClick();
                    var status = Get<Label>(shell, "SmallLabelStatus");
                    for (var i = 0; i < 600 && status.Text != "Nichts gefunden."; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
                    Assert.Equal("Nichts gefunden.", status.Text);
                });
            }
            finally
            {
                GeoWebServices.Host = host;
            }
        });

        [Fact]
        public void HelpHandsTheHelpPageOfTheCurrentTabToTheBrowser() => UiThread.Run(() =>
        {
            var opened = UseDesktopStandIns();
            Run((shell, root) =>
            {
                Get<Button>(shell, "btnHelp").PerformClick();
                Assert.Contains("xdg-open " + ConfigObj.MeteoSynListViewInfo.CreateHelpUri().AbsoluteUri, WaitFor(opened, "#list"));
                Get<TabControl>(shell, "TabControl").SelectedIndex = 2;
                Get<Button>(shell, "btnHelp").PerformClick();
                Assert.Contains("xdg-open " + ConfigObj.MeteoSynOptionViewInfo.CreateHelpUri().AbsoluteUri, WaitFor(opened, "#options"));
                Assert.True(root.Resolve<WbvImportView>().Visible);
                Assert.False(root.Resolve<ListView>().Visible);
            });
        });
    }
}
