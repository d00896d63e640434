using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GMap.NET.WindowsForms;
using Infragistics.Win.UltraWinGrid;
using QuareTix.MeteoSyn;
using QuareTix.MeteoSyn.Api;
using WebServices;
using Xunit;
using ListView = QuareTix.MeteoSyn.ListView;

namespace MeteoSyn.Tests
{
    /// <summary>
    /// The create-location dialog as a user opens it from the main window (the list's "new location"
    /// button), on a new temporary data folder, with the web services' stand-in on a free port: find
    /// the place, create its climate data from Meteonorm, typed monthly values or a download.
    /// </summary>
    public class CreateLocationTests : DataFolderTests
    {
        private StandInServer _server;
        private static readonly List<string> _boxes = new List<string>();

        public CreateLocationTests()
        {
            _boxes.Clear();
            _server = new StandInServer(Loopback.FreePort());
            Loopback.PointHostsAt(_server.BaseUrl);
        }

        public override void Dispose()
        {
            _server?.Dispose();
            FeatureToggle.SetOff("pvgis");
            // a progress window a creation left open
            UiThread.Run(() => { foreach (var splash in Application.OpenForms.OfType<SplashForm>().ToList()) splash.Close(); });
            base.Dispose();
        }

        private static T Get<T>(object o, string name)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        private static void Until(Func<bool> done, int seconds = 60)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out " + string.Join("|", _boxes));
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private string Ini(string key) => new IniFileHelper(ConfigObj.AlsavexConfigFile).ReadValue("MeteoSyn", key);

        /// <summary>
        /// Answers the credential forms with these entries (without a key, as the program filled
        /// them) and each message box with its first button, keeping the message box's text.
        /// </summary>
        private IDisposable Answer(string email, string apiKey)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form is NRELCredentialsForm nrel) { if (apiKey != null) nrel.SetCredentials(email, apiKey); }
                    else if (form.GetType().Name == "MessageBoxForm")
                    {
                        _boxes.Add(Get<string>(form, "msgbox_text"));
                        form.Controls.OfType<Button>().First().PerformClick();
                        continue;
                    }
                    else continue;
                    form.DialogResult = DialogResult.OK;
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Starts the main window, opens the dialog with the list's button and runs the steps in it,
        /// then, if given, opens it again for the next steps, and ends with the main window's steps;
        /// the dialog is closed after each if the program has not closed it. Credential forms get
        /// these entries; message boxes are answered, those shown in the dialog kept (the start-up
        /// health scan reports the stand-in Meteonorm's data as broken, see README).
        /// </summary>
        private void Open(Action<GMapInterpolationView, CreateView, MeteoSynShell, ICompositionRoot> steps, string email = null, string apiKey = null,
            Action<GMapInterpolationView, CreateView, MeteoSynShell, ICompositionRoot> reopened = null, Action<MeteoSynShell> inShell = null)
        {
            var shell = new MeteoSynShell(_cfg);
            Exception error = null;
            shell.Shown += (s, e) =>
            {
                try
                {
                    Application.DoEvents();
                    var root = Get<ICompositionRoot>(shell, "_root");
                    var dialog = root.Resolve<CreateView>();
                    var opens = new Queue<Action<GMapInterpolationView, CreateView, MeteoSynShell, ICompositionRoot>>(new[] { steps, reopened }.Where(o => o != null));
                    var count = opens.Count;
                    dialog.VisibleChanged += (_, __) =>
                    {
                        if (!dialog.Visible || opens.Count == 0) return;
                        var next = opens.Dequeue();
                        dialog.BeginInvoke((Action)(() =>
                        {
                            try
                            {
                                Application.DoEvents();
                                _boxes.Clear();
                                next(root.Resolve<GMapInterpolationView>(), dialog, shell, root);
                            }
                            catch (Exception ex) { error = error ?? ex; }
                            finally { if (dialog.Visible) dialog.Close(); }
                        }));
                    };
                    for (var i = 0; i < count && error == null; i++)
                    {
                        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(Get<Button>(root.Resolve<ListView>(), "btnNew"), new object[] { EventArgs.Empty });
                    }
                    if (error == null) inShell?.Invoke(shell);
                }
                catch (Exception ex) { error = error ?? ex; }
                finally { if (!shell.IsDisposed) shell.Close(); }
            };
            using (Answer(email, apiKey))
            {
                Application.Run(shell);
            }
            if (error != null) throw new Exception(error.Message, error);
        }

        private static void Search(GMapInterpolationView view, string text, bool postcode = false)
        {
            Get<RadioButton>(view, postcode ? "rbPlz" : "rbCitySearch").Checked = true;
            Get<TextBox>(view, "tbSearch").Text = text;
            Get<Button>(view, "btnPlzSearch").PerformClick();
        }

        private static string Field(GMapInterpolationView view, string name) => Get<TextBox>(view, name).Text;

        /// <summary>
        /// The dialog shows each control of the layout whole, the status line at the bottom too, and
        /// the map with the map's layout.
        /// </summary>
        private static void WholeLayoutShown(GMapInterpolationView view, CreateView dialog, bool map)
        {
            Application.DoEvents();
            var area = dialog.ClientRectangle;
            area.Offset(-view.Left, -view.Top);
            Inside(view, area);
            Assert.Equal(map, Get<GMapControl>(view, "Map").Visible);
        }

        private static void Inside(Control parent, Rectangle area)
        {
            foreach (Control control in parent.Controls)
            {
                if (!control.Visible) continue;
                Assert.True(area.Contains(control.Bounds), control.Name + " " + control.Bounds + " outside " + area + " of " + parent.Name);
                Inside(control, control.ClientRectangle);
            }
        }

        /// <summary>
        /// Picks the source, presses OK and waits until the dialog has closed: the new location's
        /// file is then imported, selected in the main window and listed.
        /// </summary>
        private static void CreateAndCheck(GMapInterpolationView view, CreateView dialog, MeteoSynShell shell, ICompositionRoot root, string source)
        {
            var name = Field(view, "tbSelectedLocation");
            Get<RadioButton>(view, source).Checked = true;
            Get<Button>(view, "btnOk").PerformClick();
            Until(() => !dialog.Visible);

            var selected = Get<Location>(shell, "_selected");
            Assert.Equal(name, selected.Name);
            Assert.True(File.Exists(selected.FileName), selected.FileName);
            Assert.StartsWith(Path.Combine(ConfigObj.WbvUserPath, "DEU").Replace('\\', '/'), selected.FileName.Replace('\\', '/'));
            // selected with its row of the database, highlighted in the list
            Assert.NotEqual(Guid.Empty, selected.ID);
            var grid = Get<UltraGrid>(root.Resolve<ListView>(), "LocationsGrid");
            Until(() => (grid.ActiveRow?.ListObject as Location)?.ID == selected.ID);
            Assert.Equal(selected.FileName, ((Location)grid.ActiveRow.ListObject).FileName);
        }

        [Fact]
        public void CitySearchFillsNameStateAndPostcode() => UiThread.Run(() =>
        {
            GMapControl map = null;
            Open((view, dialog, shell, root) =>
            {
                map = Get<GMapControl>(view, "Map");
                Assert.False(Get<Button>(view, "btnOk").Enabled);
                Search(view, "nürn");

                Assert.Equal("Nürnberg", Field(view, "tbSelectedLocation"));
                Assert.Equal("Bayern", Field(view, "tbState"));
                Assert.Equal("90402", Field(view, "tbPCode"));
                Assert.True(Get<Button>(view, "btnOk").Enabled);

                // OK without a name asks for one and stays there for the corrected input
                Get<TextBox>(view, "tbSelectedLocation").Text = "";
                Get<Button>(view, "btnOk").PerformClick();
                Assert.True(Get<Button>(view, "btnOk").Enabled);
            });
            // closing the program disposed the dialog's map on this thread, not left to its finalizer
            Assert.True(map.IsDisposed);
        });

        [Fact]
        public void PostcodeSearchFindsThePlace() => UiThread.Run(() =>
        {
            Open((view, dialog, shell, root) =>
            {
                Search(view, "99999", true);
                Assert.Equal("", Field(view, "tbSelectedLocation"));

                Search(view, "01067", true);
                Assert.Equal("Dresden", Field(view, "tbSelectedLocation"));
                Assert.Equal("01067", Field(view, "tbPCode"));
            });
        });

        [Fact]
        public void MapClickLooksUpNameStateAndCountry() => UiThread.Run(() =>
        {
            Open((view, dialog, shell, root) =>
            {
                var map = Get<GMapControl>(view, "Map");
                Action<double, double> click = (lat, lon) =>
                {
                    // the point's pixel: longitude is linear in x, latitude falls with y
                    var x0 = map.FromLocalToLatLng(0, 0).Lng;
                    var x = (int)Math.Round((lon - x0) * 100 / (map.FromLocalToLatLng(100, 0).Lng - x0));
                    int top = 0, bottom = map.Height;
                    while (bottom - top > 1)
                    {
                        var mid = (top + bottom) / 2;
                        if (map.FromLocalToLatLng(x, mid).Lat > lat) top = mid; else bottom = mid;
                    }
                    typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(map, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, top, 0) });
                    Until(() => Field(view, "tbSelectedLocation") != "");
                };
                var countries = Get<ComboBox>(view, "cbCountries");
                countries.SelectedValue = "AUT";

                click(51.3397, 12.3731);
                Assert.Equal("Leipzig", Field(view, "tbSelectedLocation"));
                Assert.Equal("Sachsen", Field(view, "tbState"));
                Assert.Equal("DEU", Get<ComboBox>(view, "cbCountries").SelectedValue);

                // no place within reach: the name tells so, with the position (Germany picked again shows the whole country)
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(countries, new object[] { EventArgs.Empty });
                click(51.70, 12.78);
                Assert.Matches(@"^\(unbekannt\) 51\.\d\d 12\.\d\d$", Field(view, "tbSelectedLocation"));
            });
        });

        [Fact]
        public void MeteonormInterpolationCreatesTheLocationThatOkHandsOn() => UiThread.Run(() =>
        {
            var id = Guid.Empty;
            Open((view, dialog, shell, root) =>
            {
                Search(view, "Köln");
                CreateAndCheck(view, dialog, shell, root, "rbMeteonorm");
                id = Get<Location>(shell, "_selected").ID;
            }, inShell: shell => Get<Button>(shell, "btnOk").PerformClick());
            Assert.Equal(id.ToString(), Ini("SelectedLocationGuid"));
        });

        [Fact]
        public void TypedMonthsKeepEachSourcesLayoutAndCreateTheLocation() => UiThread.Run(() =>
        {
            Open((view, dialog, shell, root) =>
            {
                Search(view, "Kiel");
                Get<RadioButton>(view, "rbDatenEingabe").Checked = true;
                var grid = (DataGridView)Get<DataImportView>(view, "_dataImportView").Controls["gridMonths"];
                WholeLayoutShown(view, dialog, false);
                // another source brings the map's layout back, the months their own
                Get<RadioButton>(view, "rbTmyApi").Checked = true;
                WholeLayoutShown(view, dialog, true);
                Get<RadioButton>(view, "rbDatenEingabe").Checked = true;
                WholeLayoutShown(view, dialog, false);

                for (var m = 0; m < 12; m++) grid.Rows[m].Cells[1].Value = (1000 + 300 * Math.Sin(m / 2.0)).ToString("0");
                Assert.True(Get<Button>(view, "btnOk").Enabled);

                CreateAndCheck(view, dialog, shell, root, "rbDatenEingabe");
            }, reopened: (view, dialog, shell, root) => WholeLayoutShown(view, dialog, true));
        });

        [Fact]
        public void PvgisDownloadCreatesTheLocation() => UiThread.Run(() =>
        {
            FeatureToggle.SetOn("pvgis");
            Open((view, dialog, shell, root) =>
            {
                Search(view, "Erfurt");
                Assert.True(Get<RadioButton>(view, "rbPVGIS").Visible);
                CreateAndCheck(view, dialog, shell, root, "rbPVGIS");
            });
        });

        [Fact]
        public void NrelDownloadAsksForTheCredentialsAndStoresThem() => UiThread.Run(() =>
        {
            var key = new string('k', 40);
            Open((view, dialog, shell, root) =>
            {
                Search(view, "Stuttgart");
                CreateAndCheck(view, dialog, shell, root, "rbNrel");
            }, "user@example.org", key);
            Assert.Equal("user@example.org", Ini("NREL-Email"));
            Assert.Equal(key, Ini("NREL-ApiKey"));
        });

        [Fact]
        public void VendorTmyDownloadCreatesTheLocation() => UiThread.Run(() =>
        {
            Open((view, dialog, shell, root) =>
            {
                Search(view, "Hannover");
                CreateAndCheck(view, dialog, shell, root, "rbTmyApi");
                Assert.Empty(_boxes);
            });
        });

        [Fact]
        public void SolcastDownloadAsksForTheCredentialsAndOffersThemNextTime() => UiThread.Run(() =>
        {
            Open((view, dialog, shell, root) =>
            {
                Search(view, "Bremen");
                CreateAndCheck(view, dialog, shell, root, "rbSolcast");
            }, "user@example.org", "0123456789abcdef");
            Assert.True(Guid.TryParse(Ini("Solcast-UserId"), out _));
            Assert.Equal("user@example.org", Ini("Solcast-Email"));
            Assert.Equal("0123456789abcdef", Ini("Solcast-ApiKey"));

            // the form is confirmed as the program filled it
            Open((view, dialog, shell, root) =>
            {
                Search(view, "Rostock");
                CreateAndCheck(view, dialog, shell, root, "rbSolcast");
            });
        });

        [Fact]
        public void SolarAnywhereDownloadAsksForTheKeyAndStoresIt() => UiThread.Run(() =>
        {
            Open((view, dialog, shell, root) =>
            {
                Search(view, "Mainz");
                CreateAndCheck(view, dialog, shell, root, "rbSolarAnywhere");
            }, null, "0123456789abcdef");
            Assert.Equal("0123456789abcdef", Ini("SolarAnywhere-ApiKey"));
        });

        [Fact]
        public void FailedDownloadShowsTheMessageAndTheDialogStaysOpen() => UiThread.Run(() =>
        {
            Open((view, dialog, shell, root) =>
            {
                Search(view, "Potsdam");
                _server.Dispose();
                _server = null;
                Loopback.PointHostsAt("http://127.0.0.1:" + Loopback.FreePort());

                Get<RadioButton>(view, "rbTmyApi").Checked = true;
                Get<Button>(view, "btnOk").PerformClick();
                Until(() => _boxes.Count > 0);

                Assert.Contains(new System.Resources.ResourceManager("QuareTix.MeteoSyn.Properties.Resources", typeof(CreateView).Assembly).GetString("RS_TmyDownloadFehlgeschlagen"), _boxes[0]);
                Assert.True(dialog.Visible);
                Assert.Equal("Potsdam", Field(view, "tbSelectedLocation"));
            });
        });

        [Fact]
        public void TypedMonthsAreCheckedAndConvertedToDailySumsInWhAndCelsius() => UiThread.Run(() =>
        {
            var view = new DataImportView();
            var import = new LocationWithMonthlyValues();
            import.location.Name = "Testort";
            var presenter = new DataImportPresenter(view, import);
            var grid = (DataGridView)view.Controls["gridMonths"];
            Action<int, int, string> type = (m, column, text) => grid.Rows[m].Cells[column].Value = text;
            Action<string, int> pick = (combo, index) =>
            {
                var box = (ComboBox)view.Controls[combo];
                box.SelectedIndex = index;
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(box, new object[] { EventArgs.Empty });
            };

            // nothing typed yet: every month is marked, no values
            Assert.True(view.HasErrors);
            Assert.False(presenter.GetDataImportValues().HasValue);

            foreach (var m in Enumerable.Range(0, 12)) type(m, 1, "1000");
            Assert.False(view.HasErrors);
            foreach (var text in new[] { "", "99999", "-5", "abc" })
            {
                type(4, 1, text);
                Assert.True(view.HasErrors);
            }
            type(4, 1, "1000");
            Assert.False(view.HasErrors);

            // one temperature typed asks for all twelve, each within its range
            type(0, 2, "0");
            Assert.True(view.HasErrors);
            foreach (var m in Enumerable.Range(1, 11)) type(m, 2, "10");
            Assert.False(view.HasErrors);
            type(3, 2, "70");
            Assert.True(view.HasErrors);
            type(3, 2, "10");

            // the shown values follow the unit: kWh/m2 a month (January 31 days), degrees Fahrenheit
            pick("cbIrradiationUnit", view.IrradiationUnits.Keys.ToList().IndexOf(IrradiationImportUnit.kWhm_m2));
            pick("cbTempUnit", view.TempUnits.Keys.ToList().IndexOf(TemperatureUnit.Fahrenheit));
            Assert.Equal(31.0, double.Parse(Convert.ToString(grid.Rows[0].Cells[1].Value)), 6);
            Assert.Equal(32.0, double.Parse(Convert.ToString(grid.Rows[0].Cells[2].Value)), 6);

            // a period that is no pair of years is marked
            view.Von = "2020";
            view.Bis = "2010";
            Assert.False(presenter.GetDataImportValues().HasValue);
            view.Bis = "2021";

            var values = presenter.GetDataImportValues().Value;
            Assert.Equal(1000.0, values.G[0], 6);
            Assert.Equal(0.0, values.T[0], 6);
            Assert.Equal(2020, values.location.GStart);
            Assert.Equal(2021, values.location.TEnd);
        });
    }
}
