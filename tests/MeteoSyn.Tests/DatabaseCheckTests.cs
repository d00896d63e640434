using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BravoMex.Common;
using QuareTix.MeteoSyn.Api;
using Xunit;
using Xunit.Abstractions;

namespace MeteoSyn.Tests
{
    public class DatabaseCheckTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "DatabaseCheckTests", Guid.NewGuid().ToString("N"));
        private readonly MeteoSynConfig _cfg;
        private readonly ITestOutputHelper _out;

        public DatabaseCheckTests(ITestOutputHelper output)
        {
            _out = output;
            ConfigObj.GardazoPath = _root;
            _cfg = new MeteoSynConfig { Interpolation = true, DataDir = ConfigObj.MeteoSynPath };
            Directory.CreateDirectory(_cfg.DataDir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        [Fact]
        public void HealthScanOfAFreshDataFolderFindsTheDatabasesHealthyAndTheStandInMeteonormDataFatal()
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
        }

        [Fact]
        public void HealthScanFindsAMissingUserDatabase()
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
        }

        [Fact]
        public void ExpressUpdateReplacesTheUserDatabaseWithTheMasterAndImportsTheUsersFilesAgain()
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
        }

        private PetaPoco.Database UserDb() =>
            new PetaPoco.Database("Data Source=" + _cfg.Database + ";File Mode = 'Read Write';", "System.Data.SqlServerCe.4.0");

        /// <summary>Answers each message box the code shows on this thread with the named button, and keeps its text.</summary>
        internal static IDisposable AnswerMessageBoxes(string button, List<string> texts)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    texts.Add(box.Text + ": " + string.Join(" ", box.Controls.Cast<Control>().Select(c => c.Text)));
                    var b = box.Controls.OfType<Button>().FirstOrDefault(c => c.Text.Replace("&", "") == button);
                    if (b != null) b.PerformClick(); else box.Close();
                }
            };
            timer.Start();
            return timer;
        }

        private string WriteWbv(string name, string country)
        {
            var header = new WbvHeader
            {
                Name = name, Kennung = "Wetterdaten", Inhalt = "T;G;WGS", NMin = 1, NMax = 8760, Ztznint = -1,
                Lat = 48.25, Lon = -11.5, Country = country, Alt = 520,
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
