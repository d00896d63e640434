using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BravoMex.Common;
using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Models;
using QuareTix.MeteoSyn.Views;
using Xunit;

namespace MeteoSyn.Tests
{
    /// <summary>
    /// The start-up health scan, the express update and the database check-up dialog, each on a new
    /// temporary data folder made by hand.
    /// </summary>
    public class DatabaseCheckTests : DataFolderTests
    {
        public DatabaseCheckTests()
        {
            // The dialog keeps each phase's mode for the session; every test starts on the default.
            DatabaseCompleteUpdate.ModePhase1 = DatabaseCompleteUpdate.ModePhase2 = DatabaseCompleteUpdate.ModePhase3 =
                DatabaseCompleteUpdate.ModePhase4 = DatabaseCompleteUpdate.Modes[DatabaseCompleteUpdate.DefaultMode];
        }

        [Fact]
        public void HealthScanOfAFreshDataFolderFindsTheDatabasesHealthyAndTheStandInMeteonormDataFatal() => UiThread.Run(() =>
        {
            var api = new MeteoSynApi(_cfg);

            var status = api.RunHealthScan();

            var d = MeteoSynApi.HealthStatus.MainDiagnostics;
            Assert.Equal(HealthStatus.StatusEvaluation.Healthy, d.UserDbExists);
            Assert.Equal(HealthStatus.StatusEvaluation.Healthy, d.UserDbIsAccessible);
            Assert.Equal(HealthStatus.StatusEvaluation.Healthy, d.MasterDbIsCopyable);
            Assert.Equal(HealthStatus.StatusEvaluation.Healthy, d.UserDatabaseVersion);
            Assert.Equal(HealthStatus.StatusEvaluation.Healthy, d.ShippedFilesinUserDb);
            // The stand-in's data files cannot carry the hashes that the scan expects.
            Assert.Equal(HealthStatus.StatusEvaluation.HasError, d.MeteonormFilesHaveValidHash);
            Assert.Equal(HealthStatus.StatusEvaluation.Fatal, status);
            var s = MeteoSynApi.HealthStatus.Suggestions;
            Assert.True(s.ShowErrorPopup);
            Assert.False(s.ForceSilentExpressUpdateOnStart);
            Assert.False(s.SuggestDbUpdateOnStart);
        });

        [Fact]
        public void HealthScanFindsAMissingUserDatabase() => UiThread.Run(() =>
        {
            var api = new MeteoSynApi(_cfg);
            File.Delete(_cfg.Database);

            var status = api.RunHealthScan();

            var d = MeteoSynApi.HealthStatus.MainDiagnostics;
            Assert.Equal(HealthStatus.StatusEvaluation.HasError, d.UserDbExists);
            Assert.Equal(HealthStatus.StatusEvaluation.HasError, d.UserDbIsAccessible);
            Assert.Equal(HealthStatus.StatusEvaluation.HasError, d.ShippedFilesinUserDb);
            Assert.Contains(MeteoSynApi.HealthStatus.PrintLog(), l => l.Contains("MeteoSyn database does not exist at path " + _cfg.Database));
            Assert.Equal(HealthStatus.StatusEvaluation.Fatal, status);
            Assert.True(MeteoSynApi.HealthStatus.Suggestions.ShowErrorPopup);
        });

        [Fact]
        public void HealthScanVerifiesAndRepairsADamagedUserDatabaseAndItsStationsAreReadableAfterIt() => UiThread.Run(() =>
        {
            var api = new MeteoSynApi(_cfg);
            var stations = api.GetAllLocations();
            // 64 bytes overwritten in the page that holds the Locations table: in SQLite's file of the stand-in, the
            // pointers to the rows from the fifth on
            long page, size;
            using (var c = new System.Data.SqlServerCe.SqlCeConnection("Data Source=" + _cfg.Database))
            using (var cmd = c.CreateCommand())
            {
                c.Open();
                cmd.CommandText = "SELECT rootpage FROM sqlite_master WHERE name = 'Locations'";
                page = (long)cmd.ExecuteScalar();
                cmd.CommandText = "PRAGMA page_size";
                size = (long)cmd.ExecuteScalar();
            }
            using (var file = File.OpenWrite(_cfg.Database))
            {
                file.Seek((page - 1) * size + 16, SeekOrigin.Begin);
                file.Write(Enumerable.Repeat((byte)0xAB, 64).ToArray(), 0, 64);
            }
            Assert.Throws<System.Data.SqlServerCe.SqlCeException>(() => api.GetLocation(stations[0].ID));

            api.RunHealthScan();

            var log = MeteoSynApi.HealthStatus.PrintLog();
            var start = log.FindLastIndex(l => l.Contains("Starting database verification Data Source=" + _cfg.Database));
            Assert.True(start >= 0);
            Assert.Contains("Database is corrupted. Try repairing...", log[start + 1]);
            Assert.DoesNotContain(log.Skip(start), l => l.Contains("Repairing failed"));
            // the rows on the damaged part are dropped, the others are read as before
            var kept = api.GetAllLocations();
            Assert.InRange(kept.Count, 1, stations.Count - 1);
            Assert.All(kept, s => Assert.Equal(stations.Single(l => l.ID == s.ID).Name, api.GetLocation(s.ID).Name));
        });

        [Fact]
        public void ExpressUpdateReplacesTheUserDatabaseWithTheMasterAndImportsTheUsersFilesAgain() => UiThread.Run(() =>
        {
            var api = new MeteoSynApi(_cfg);
            var id = api.ImportWbv(WriteWbv("Testhausen", "DEU"));
            var master = api.GetAllLocations().Where(l => l.ID != id).ToList();
            var shipped = master.First();
            UserDb().Execute("DELETE FROM Locations WHERE ID = @0", shipped.ID);
            var asked = new List<string>();

            HealthStatus result;
            using (AnswerMessageBoxes("Yes", asked))
                result = api.InitializeDatabase(true, true).Result;

            Assert.Contains(asked, a => a.StartsWith("Reset database"));
            Assert.Equal(HealthStatus.DbResetStatus.ResetSuccess, result.ResetStatus);
            Assert.True(result.ExpressUpdateDiagnostics.ImportSuccess);
            Assert.Equal(1, result.ExpressUpdateDiagnostics.Imports);
            Assert.Equal("Testhausen", api.GetLocation(id).Name);
            Assert.NotNull(api.GetLocation(shipped.ID));
            Assert.Equal(master.Count + 1, api.GetAllLocations().Count);
        });

        [Fact]
        public void CheckUpFindsAndAppliesItsFindingsBacksUpSummarizesAndExportsItsLog() => UiThread.Run(() =>
        {
            var api = new MeteoSynApi(_cfg);
            var shipped = api.GetAllLocations();
            var kept = api.GetLocation(api.ImportWbv(WriteWbv("Testhausen", "DEU")));
            var folder = Path.GetDirectoryName(kept.FileName);
            var copy = Path.Combine(folder, "Testhausen (2).wbv");
            File.Copy(kept.FileName, copy);
            var broken = Path.Combine(folder, "Broken.wbv");
            File.WriteAllText(broken, "not a weather file");
            var twin = api.GetLocation(kept.ID);
            twin.ID = Guid.NewGuid();
            twin.FileName = null;
            new LocationInsertQuery(UserDb()) { Location = twin }.Execute();
            var newcomer = Path.Combine(folder, "Neustadt.wbv");
            File.Copy(WriteWbv("Neustadt", "DEU", 50.5), newcomer);
            var asked = new List<string>();

            var check = new DatabaseCheck("", false, false, false);
            Get<CheckBox>(check, "checkBoxQuarantine").Checked = true;
            string exported = null;
            var report = new List<string>();
            RunToTheEnd(check, asked, () =>
            {
                Get<Button>(check, "buttonViewReport").PerformClick();
                report = Get<ListBox>(check, "summaryListBox").Items.Cast<string>().ToList();
                Get<Button>(check, "exportLog").PerformClick();
                exported = asked.LastOrDefault();
            });

            var update = Get<DatabaseCompleteUpdate>(check, "_currentCompleteUpdate");
            Assert.True(update.IsFinished);
            Assert.Contains(update.Log, l => l.Contains("[Finding: Broken file]") && l.Contains("[Confidence: 10]"));
            Assert.False(File.Exists(broken));
            Assert.True(File.Exists(Path.Combine(_cfg.DataDir, DatabaseCompleteUpdate.QuarantineFoldername, "Broken.wbv")));
            Assert.Single(new[] { kept.FileName, copy }, File.Exists);
            var rows = api.GetAllLocations().Where(l => l.Name == "Testhausen").ToList();
            Assert.Single(rows);
            Assert.True(File.Exists(rows[0].FileName));
            Assert.Contains(api.GetAllLocations(), l => l.Name == "Neustadt" && l.FileName == newcomer);
            // The delivered stations' time zones are the ones their places have: none to change.
            Assert.All(shipped, l => Assert.Equal(l.TZone, api.GetLocation(l.ID).TZone));
            var backup = Path.Combine(_cfg.DataDir, DatabaseCompleteUpdate.BackupFoldername, DatabaseCompleteUpdate.UserBackupFoldername);
            Assert.True(File.Exists(Path.Combine(backup, "meteosyn5.sdf")));
            Assert.True(File.Exists(Path.Combine(backup, "Broken.wbv")));
            Assert.Contains(kept.FileName + ";", File.ReadAllText(Path.Combine(backup, "mappings.txt")));
            Assert.Contains(update.Information.ReportSummary, l => l.Contains("1 deleted db entries"));
            Assert.Contains(update.Information.ReportSummary, l => l.Contains("1 imported WBVs"));
            Assert.True(Get<Control>(check, "chart1").Visible);
            Assert.Equal(update.Information.ReportSummary, report);
            Assert.StartsWith("The log was written to", exported.Substring(exported.IndexOf(':') + 2));
            var saved = Directory.GetFiles(Path.Combine(_cfg.DataDir, DatabaseCompleteUpdate.AutoLogsFoldername, "SavedByUser"));
            Assert.Equal(string.Join(Environment.NewLine, update.Information.ReportSummary) + Environment.NewLine, File.ReadAllText(Assert.Single(saved)));

            // a restore that misses a file keeps the backup for another try
            File.Delete(Path.Combine(backup, "Broken.wbv"));
            Assert.Equal(5, DatabaseCompleteUpdate.RestoreFiles(backup, _cfg.DataDir).firstError);
            Assert.True(Directory.Exists(backup));
        });

        [Fact]
        public void CheckUpCorrectsTheTimeZoneOfAStationAndWritesItWithTheFilesSignIntoItsHeader() => UiThread.Run(() =>
        {
            var api = new MeteoSynApi(_cfg);
            var kept = api.GetLocation(api.ImportWbv(WriteWbv("Testhausen", "DEU")));
            // file and database agree on UTC-1 (the header keeps the time zone with the opposite sign)
            var header = WbvFileReader.GetFileContent(kept.FileName).Header;
            header.TZone = 1;
            header.Ztznint = 1;
            header.DSource = "DWD";
            new WBVFileWriter().Write(kept.FileName, header);
            UserDb().Execute("UPDATE Locations SET TZone = -1, DSource = 'DWD' WHERE ID = @0", kept.ID);
            var asked = new List<string>();

            RunToTheEnd(new DatabaseCheck("", false, false, false), asked, () => { });

            Assert.Equal(1, api.GetLocation(kept.ID).TZone);
            Assert.Equal(-1, WbvFileReader.GetFileContent(kept.FileName).Header.TZone);
        });

        [Fact]
        public void ComparisonPrefersTheSideThatHasClimateData()
        {
            Location Station(double gm) => new Location { Name = "Testhausen", FileName = "Testhausen.wbv", Gm = gm };
            var update = (DatabaseCompleteUpdate)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(DatabaseCompleteUpdate));
            var compare = typeof(DatabaseCompleteUpdate).GetMethod("CheckAndCompareLocations", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

            var check = (DatabaseCompleteUpdate.LocationCheck)compare.Invoke(update, new object[] { Station(0), Station(1100), true });

            Assert.True(check.preferBclimateData > 0);
        }

        [Fact]
        public void IntegrityCheckFindsNoEarlyPeakOnDaysWithoutSun()
        {
            var file = WriteWbv("Testhausen", "DEU");
            var wbv = WbvFileReader.GetFileContent(file);
            // 40 days without sun, then days with the sun from 7 to 17 h
            for (int i = 0; i < WbvConstants.HoursInYear; i++)
                wbv.Content.TimeSteps[i].G = i < 40 * 24 ? 0 : (float)Math.Max(0, 500 * Math.Sin(Math.PI * (i % 24 - 7) / 10));
            new WBVFileWriter().Write(file, wbv.Header, wbv.Content);

            var status = DatabaseCompleteUpdate.CheckForIntegrityOfClimateData(new Location { FileName = file, Lat = 48.25, Lon = 11.5, TZone = 1, P10 = 1050, P90 = 1050 });

            Assert.DoesNotContain(status.Logs, l => l.Contains("early peak"));
        }

        [Fact]
        public void FactoryResetFromTheDialogPutsTheDeliveredDatabaseBackAndImportsTheUsersFiles() => UiThread.Run(() =>
        {
            var api = new MeteoSynApi(_cfg);
            var delivered = api.GetAllLocations();
            var own = api.GetLocation(api.ImportWbv(WriteWbv("Testhausen", "DEU")));
            var stray = api.GetLocation(own.ID);
            stray.ID = Guid.NewGuid();
            stray.Name = "Nirgendwo";
            stray.FileName = null;
            new LocationInsertQuery(UserDb()) { Location = stray }.Execute();
            var asked = new List<string>();

            var check = new DatabaseCheck("", true, false, false);
            RunToTheEnd(check, asked, () => { });

            Assert.Contains(asked, a => a.StartsWith("Reset database"));
            Assert.Equal(HealthStatus.DbResetStatus.ResetSuccess, MeteoSynApi.HealthStatus.ResetStatus);
            Assert.True(Get<DatabaseCompleteUpdate>(check, "_currentCompleteUpdate").FactoryResetDone);
            var now = api.GetAllLocations();
            Assert.DoesNotContain(now, l => l.Name == "Nirgendwo");
            Assert.Contains(now, l => l.Name == "Testhausen" && l.FileName == own.FileName);
            // The check adds back its marker row of a finished check-up, which has no name.
            Assert.Equal(delivered.Count + 1, now.Count(l => !string.IsNullOrEmpty(l.Name)));
        });

        [Fact]
        public void AtStartTheMainWindowShowsTheHealthScansErrorAndOpens() => UiThread.Run(() =>
        {
            var shell = new QuareTix.MeteoSyn.MeteoSynShell(_cfg);
            var asked = new List<string>();
            bool shown = false;
            shell.Shown += (s, e) => { shown = true; shell.Close(); };

            using (AnswerMessageBoxes("OK", asked))
                Application.Run(shell);

            Assert.True(shown);
            Assert.Equal(HealthStatus.StatusEvaluation.HasError, MeteoSynApi.HealthStatus.MainDiagnostics.MeteonormFilesHaveValidHash);
            Assert.Contains(asked, a => a.Contains(MeteoSynApi.HealthStatus.Suggestions.ErrorPopupInfotext));
        });

        [Fact]
        public void ExpertModeShowsTheFindingsInTheGridAndGoesOnWithTheChosenActions() => UiThread.Run(() =>
        {
            var api = new MeteoSynApi(_cfg);
            var kept = api.GetLocation(api.ImportWbv(WriteWbv("Testhausen", "DEU")));
            var broken = Path.Combine(Path.GetDirectoryName(kept.FileName), "Broken.wbv");
            File.WriteAllText(broken, "not a weather file");
            var asked = new List<string>();
            var check = new DatabaseCheck("", false, false, false);
            Get<ComboBox>(check, "comboBoxPhase1").SelectedIndex = 4;
            int rows = -1;
            bool expert = false;
            var grid = Get<Infragistics.Win.UltraWinGrid.UltraGrid>(check, "FindingsGrid");
            var stepper = new Timer { Interval = 300 };
            stepper.Tick += (s, e) =>
            {
                if (!Get<bool>(check, "ExpertExpanded")) return;
                stepper.Stop();
                expert = true;
                rows = grid.Rows.Count;
                Get<Button>(check, "buttonContinueExpert").PerformClick();
            };
            stepper.Start();
            RunToTheEnd(check, asked, () => { });
            stepper.Stop();

            Assert.True(expert);
            // The broken file and the low quality of the made-up data of Testhausen.
            Assert.Equal(2, rows);
            Assert.False(File.Exists(broken));
        });

        [Fact]
        public void CheckUpWithoutAUserDatabaseSaysSoAndClosesInAValidWay() => UiThread.Run(() =>
        {
            new MeteoSynApi(_cfg);
            File.Delete(_cfg.Database);
            var asked = new List<string>();
            var check = new DatabaseCheck("", false, false, false);
            check.Shown += (s, e) => Get<Button>(check, "buttonContinue").PerformClick();

            using (AnswerMessageBoxes("OK", asked))
                Application.Run(check);

            Assert.Contains(asked, a => a.Contains("The database check could not be run."));
            Assert.True(check.FormClosedInValidWay);
            Assert.False(File.Exists(_cfg.Database));
        });

        [Fact]
        public void CheckUpOnADataFolderWithoutWbvFolderIsNotInitialized()
        {
            new MeteoSynApi(_cfg);
            Assert.False(Directory.Exists(ConfigObj.WbvPath));

            var update = new DatabaseCompleteUpdate(_cfg.DataDir, null, new AllLocationsQuery(UserDb()), null, null, null, null);

            Assert.False(update.Initialize());
            Assert.False(update.IsInitialzed);
        }

        /// <summary>
        /// Shows the dialog, starts the check as its Start button does, answers its message boxes
        /// with Yes (No to opening files), and when it is finished runs <paramref name="atTheEnd"/>
        /// and closes it.
        /// </summary>
        private void RunToTheEnd(DatabaseCheck check, List<string> asked, Action atTheEnd)
        {
            var finished = Get<Button>(check, "exportLog");
            int ticks = 0;
            var poll = new Timer { Interval = 500 };
            poll.Tick += (s, e) =>
            {
                if (!finished.Visible && ++ticks < 240) return;
                poll.Stop();
                if (!finished.Visible)
                    asked.AddRange(Application.OpenForms.Cast<Form>().Select(f => "open: " + f.GetType().Name + " " + f.Text));
                atTheEnd();
                check.Close();
            };
            check.Shown += (s, e) => { Get<Button>(check, "buttonContinue").PerformClick(); poll.Start(); };
            using (AnswerMessageBoxes("Yes", asked, t => t.Contains("Open it now?") ? "No" : null))
                Application.Run(check);
            Assert.True(finished.Visible, "the check did not finish: " + string.Join(" | ", asked));
        }

        private static T Get<T>(DatabaseCheck check, string field) =>
            (T)typeof(DatabaseCheck).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(check);

        private PetaPoco.Database UserDb() =>
            new PetaPoco.Database("Data Source=" + _cfg.Database + ";File Mode = 'Read Write';", "System.Data.SqlServerCe.4.0");

        /// <summary>Answers each message box the code shows on this thread with the named button, and keeps its text.</summary>
        internal static IDisposable AnswerMessageBoxes(string button, List<string> texts, Func<string, string> otherButton = null)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    var strings = box.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box));
                    texts.Add(box.Text + ": " + string.Join(" ", strings));
                    var answer = otherButton?.Invoke(texts[texts.Count - 1]) ?? button;
                    var b = box.Controls.OfType<Button>().FirstOrDefault(c => c.Text.Replace("&", "") == answer);
                    if (b != null) b.PerformClick(); else box.Close();
                }
            };
            timer.Start();
            return timer;
        }

        private string WriteWbv(string name, string country, double lat = 48.25)
        {
            var header = new WbvHeader
            {
                Name = name, Kennung = "Wetterdaten", Inhalt = "T;G;WGS", NMin = 1, NMax = 8760, Ztznint = -1,
                Lat = lat, Lon = -11.5, Country = country, Alt = 520,
                ZeitraumVon = new DateTime(1991, 1, 1), ZeitraumBis = new DateTime(2010, 1, 1), DSource = "Test",
                Gm = 1100, Tm = 9.5, TZone = -1, Version = 3, P10 = "1050", P90 = "1050"
            };
            var content = new WbvContent();
            for (int i = 0; i < WbvConstants.HoursInYear; i++)
                content.TimeSteps[i] = new TimeStep { T = i % 30 - 5, G = i % 24 * 10, F = i % 7 };
            Directory.CreateDirectory(Path.Combine(_root, "import"));
            var file = Path.Combine(_root, "import", name.Trim() + ".wbv");
            new WBVFileWriter().Write(file, header, content);
            return file;
        }
    }
}
