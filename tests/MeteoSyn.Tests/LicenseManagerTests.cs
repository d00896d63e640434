using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using QuareTix.Lm;
using Xunit;

namespace MeteoSyn.Tests
{
    /// <summary>
    /// The licence manager as a host uses it: each test is a program of its own name (a fresh trial record)
    /// with its licence file in a temporary folder. The dialogs are answered from a timer, as a user would.
    /// </summary>
    public class LicenseManagerTests
    {
        private const string Serial = "12345-{0}-123-ABCD-EFGH-IJKL-MN-OP-QR";

        [Fact]
        public void ValidateWithGuiOnFirstRunShowsTheTrialDaysAndStartReturnsTheTrial()
        {
            using (var area = new LicenseArea())
            {
                string[] buttons = null;
                string message = null;
                var values = area.RunWithDialog(lm => lm.ValidateWithGui(), dialog =>
                {
                    buttons = Buttons(dialog).Select(b => b.Text).ToArray();
                    message = Find<Label>(dialog, "messageLabel").Text;
                    Click(dialog, "Starten");
                    return true;
                });

                Assert.Equal(new[] { "Kaufen", "Registrieren", "Starten" }, buttons);
                Assert.Equal("Sie haben noch 30 Tage zum Testen der Software.", message);
                Assert.True(values.IsInTrialTime);
                Assert.Equal(30, values.RemainingDays);
                Assert.Equal(LicenseType.TimeVersion, values.LicenseType);
                Assert.False(values.Registered);
            }
        }

        [Fact]
        public void ValidateSilentKeepsTheTrialAndFindsAnAlteredTrialRecord()
        {
            using (var area = new LicenseArea())
            {
                area.Run(lm =>
                {
                    var first = lm.ValidateSilent();
                    var second = lm.ValidateSilent();
                    var licence = lm.Validate();

                    Assert.True(first.IsInTrialTime);
                    Assert.Equal(30, first.RemainingDays);
                    Assert.Equal(first.TimeVersionStart, second.TimeVersionStart);
                    Assert.True(second.IsInTrialTime);
                    Assert.False(second.IsTampered);
                    Assert.False(licence.Registered);
                    Assert.False(licence.IsInTrialTime);

                    // the start of the trial edited by hand, moved on
                    var record = area.TrialRecord();
                    var json = JObject.Parse(File.ReadAllLines(record)[0]);
                    json["TimeVersionStart"] = first.TimeVersionStart.AddDays(20);
                    File.WriteAllText(record, json.ToString(Newtonsoft.Json.Formatting.None) + Environment.NewLine);

                    var tampered = lm.ValidateSilent();
                    Assert.True(tampered.IsTampered);
                    Assert.False(tampered.IsInTrialTime);
                    Assert.Equal(0, tampered.RemainingDays);
                    return first;
                });
            }
        }

        [Fact]
        public void ATrialStartedLongerAgoThanTheTrialTimeHasEnded()
        {
            using (var area = new LicenseArea())
            {
                area.Run(lm =>
                {
                    var first = lm.ValidateSilent();
                    // a record as the trial writes it, with its hash, but begun a day more than the trial time ago
                    var record = area.TrialRecord();
                    var old = Newtonsoft.Json.JsonConvert.DeserializeObject<LicenseValues>(File.ReadAllLines(record)[0]);
                    old.TimeVersionStart = first.TimeVersionStart.AddDays(-area.Configuration.TrialTime - 1);
                    old.Hash = (string)typeof(LicenseManager).Assembly.GetType("QuareTix.Lm.TestVersion")
                        .GetMethod("ComputeHashCode", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                        .Invoke(null, new object[] { old });
                    File.WriteAllText(record, Newtonsoft.Json.JsonConvert.SerializeObject(old) + Environment.NewLine);

                    var ended = lm.ValidateSilent();
                    Assert.False(ended.IsTampered);
                    Assert.False(ended.IsInTrialTime);
                    Assert.False(ended.Registered);
                    Assert.False(lm.Validate().Registered);
                    return first;
                });
            }
        }

        [Fact]
        public void ALicenceFileNotIssuedByTheServerDoesNotRegister()
        {
            using (var area = new LicenseArea())
            {
                Directory.CreateDirectory(area.Configuration.LicenseFolder);
                File.WriteAllText(area.Configuration.LicenseFile, new JObject
                {
                    ["Registered"] = true, ["IsValid"] = true, ["LicenseType"] = (int)LicenseType.FullVersion,
                    ["Programm"] = area.Configuration.Programm, ["Hash"] = "written by hand",
                    ["Maintenance"] = DateTime.Today.AddYears(1),
                    ["Registration"] = new JObject { ["Serial"] = string.Format(Serial, area.Configuration.Programm) }
                }.ToString());

                area.Run(lm =>
                {
                    var licence = lm.Validate();
                    var silent = lm.ValidateSilent();

                    Assert.False(licence.Registered);
                    Assert.True(licence.IsTampered);
                    Assert.False(silent.Registered);
                    Assert.True(silent.IsInTrialTime);
                    return silent;
                });
            }
        }

        [Fact]
        public void RegisteringEndsInTheRefusalOfTheServerAndAnEmptyFieldIsMarked()
        {
            using (var area = new LicenseArea())
            {
                bool nameMarked = false, registerOfferedWithoutName = true, registerOffered = false;
                string refusal = null;
                var values = area.RunWithDialog(lm => lm.ShowRegistrationForm(), dialog =>
                {
                    Find<TextBox>(dialog, "serialTextBox").Text = string.Format(Serial, area.Configuration.Programm);
                    Find<TextBox>(dialog, "emailTextBox").Text = "erika@example.org";
                    nameMarked = Find<TextBox>(dialog, "nameTextBox").BackColor != SystemColors.Window;
                    registerOfferedWithoutName = Button(dialog, "Registrieren").Enabled;
                    Find<TextBox>(dialog, "nameTextBox").Text = "Erika Muster";
                    registerOffered = Button(dialog, "Registrieren").Enabled;
                    Click(dialog, "Registrieren");
                    return true;
                }, dialog =>
                {
                    refusal = Find<Label>(dialog, "messageLabel").Text;
                    Click(dialog, "Abbrechen");
                    return true;
                });

                Assert.True(nameMarked);
                Assert.False(registerOfferedWithoutName);
                Assert.True(registerOffered);
                Assert.Equal("Die Registrierung ist fehlgeschlagen.", refusal);
                Assert.False(values.Registered);
                Assert.False(File.Exists(area.Configuration.LicenseFile));
            }
        }

        [Fact]
        public void ImportReadsTheLicenceFileAndRefusesOneNotIssuedForThisRegistration()
        {
            using (var area = new LicenseArea())
            {
                var imported = Path.Combine(area.Folder, "licence.lic");
                File.WriteAllText(imported, new JObject
                {
                    ["LicenseEndsAt"] = DateTime.Today.AddYears(1), ["IsContractValid"] = true, ["Hash"] = "for another machine"
                }.ToString());
                var fileDialogShown = false;

                var values = area.RunWithDialog(lm => lm.ShowRegistrationForm(), dialog =>
                {
                    Find<TextBox>(dialog, "serialTextBox").Text = string.Format(Serial, area.Configuration.Programm);
                    Find<TextBox>(dialog, "nameTextBox").Text = "Erika Muster";
                    Find<TextBox>(dialog, "emailTextBox").Text = "erika@example.org";
                    Click(dialog, "Registrieren");
                    return true;
                }, dialog =>
                {
                    Click(dialog, "Importieren");
                    return true;
                }, dialog =>
                {
                    var fileDialog = area.NewForms().FirstOrDefault(f => f != dialog && All(f).OfType<ComboBox>().Any());
                    if (fileDialog == null) return false;
                    fileDialogShown = true;
                    All(fileDialog).OfType<ComboBox>().First(c => c.Name == "fileNameComboBox" || c.DropDownStyle == ComboBoxStyle.DropDown).Text = imported;
                    Click(All(fileDialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open"));
                    return true;
                }, dialog =>
                {
                    if (area.NewForms().Any(f => f != dialog)) return false;
                    Click(dialog, "Abbrechen");
                    return true;
                });

                Assert.True(fileDialogShown);
                Assert.False(values.Registered);
                Assert.False(File.Exists(area.Configuration.LicenseFile));
            }
        }

        [Fact]
        public void UnRegisterWithoutLicenceSendsToTheSupportAndKeepsTheTrial()
        {
            using (var area = new LicenseArea())
            {
                string caption = null;
                var trialStart = default(DateTime);
                var released = true;
                var after = area.RunWithForm(lm =>
                {
                    trialStart = lm.ValidateSilent().TimeVersionStart;
                    released = lm.UnRegister(false);
                    return lm.ValidateSilent();
                }, box =>
                {
                    caption = box.Text;
                    Click(All(box).OfType<Button>().First(b => b.Text == "OK"));
                    return true;
                }, form => form.Name != "ProgramWindow");

                Assert.False(released);
                Assert.Equal("Bestätigung", caption);
                Assert.Equal(trialStart, after.TimeVersionStart);
                Assert.True(after.IsInTrialTime);
            }
        }

        private static IEnumerable<Control> All(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        private static T Find<T>(Control dialog, string name) where T : Control
        {
            return All(dialog).OfType<T>().First(c => c.Name == name && c.Visible);
        }

        private static IEnumerable<Button> Buttons(Control dialog)
        {
            return All(dialog).OfType<Button>().Where(b => b.Visible).OrderBy(b => b.Left);
        }

        private static Button Button(Control dialog, string text)
        {
            return Buttons(dialog).First(b => b.Text == text);
        }

        /// <summary>clicks after the timer tick has returned, so the next step can answer a dialog the click opens</summary>
        private static void Click(Control dialog, string text)
        {
            Click(Button(dialog, text));
        }

        private static void Click(Button button)
        {
            button.BeginInvoke(new MethodInvoker(button.PerformClick));
        }

        /// <summary>
        /// A program name of its own (a fresh trial record), its licence file in a temporary folder; removes both
        /// </summary>
        private sealed class LicenseArea : IDisposable
        {
            public LicenseArea()
            {
                Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                var programm = "T" + Guid.NewGuid().ToString("N").Substring(0, 3).ToUpperInvariant();
                Configuration = new CpConfiguration(programm)
                {
                    ProgramName = "Test " + programm,
                    LicenseFolder = Folder,
                    LicenseFile = Path.Combine(Folder, programm + ".lic"),
                    RegistrationServer = "http://127.0.0.1/"
                };
                Directory.CreateDirectory(Folder);
            }

            private List<Form> _formsBefore = new List<Form>();

            public string Folder { get; }

            /// <summary>the open forms of this test (Mono keeps the forms of earlier tests in OpenForms)</summary>
            public IEnumerable<Form> NewForms()
            {
                return Application.OpenForms.Cast<Form>().Where(f => f.Visible && !_formsBefore.Contains(f)).ToList();
            }

            public CpConfiguration Configuration { get; }

            /// <summary>the trial record in the isolated storage of the machine (Mono keeps it there)</summary>
            public string TrialRecord()
            {
                var root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ".isolated-storage");
                var mark = "\"Programm\":\"" + Configuration.Programm + "\"";
                if (!Directory.Exists(root)) return null;
                return Directory.GetFiles(root, "*", SearchOption.AllDirectories)
                    .FirstOrDefault(f => !f.EndsWith(".storage") && File.ReadAllText(f).Contains(mark));
            }

            public LicenseValues Run(Func<LicenseManager, LicenseValues> host)
            {
                return RunWithDialog(host);
            }

            /// <summary>
            /// runs the host's calls on a UI thread; each step gets the open dialog (by default the licence
            /// dialog) on a timer tick, and returns false to be tried again on the next tick
            /// </summary>
            public LicenseValues RunWithDialog(Func<LicenseManager, LicenseValues> host, params Func<Form, bool>[] steps)
            {
                return RunWithDialog(host, steps, f => f.Name == "ProgramWindow");
            }

            public LicenseValues RunWithForm(Func<LicenseManager, LicenseValues> host, Func<Form, bool> step, Func<Form, bool> formIs)
            {
                return RunWithDialog(host, new[] { step }, formIs);
            }

            private LicenseValues RunWithDialog(Func<LicenseManager, LicenseValues> host, Func<Form, bool>[] steps, Func<Form, bool> dialogIs)
            {
                LicenseValues result = null;
                Exception error = null;
                var next = 0;
                var thread = new Thread(() =>
                {
                    _formsBefore = Application.OpenForms.Cast<Form>().ToList();
                    var timer = new System.Windows.Forms.Timer { Interval = 300 };
                    timer.Tick += (s, e) =>
                    {
                        var dialog = NewForms().FirstOrDefault(dialogIs);
                        if (dialog == null || next >= steps.Length) return;
                        try
                        {
                            if (steps[next](dialog)) next++;
                        }
                        catch (Exception ex)
                        {
                            error = error ?? ex;
                            next = steps.Length;
                            dialog.Close();
                        }
                    };
                    timer.Start();
                    try
                    {
                        using (var licenseManager = new LicenseManager(Configuration))
                        {
                            result = host(licenseManager);
                        }
                    }
                    catch (Exception ex)
                    {
                        error = error ?? ex;
                    }
                    timer.Dispose();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "the dialog was not answered");
                if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
                Assert.Equal(steps.Length, next);
                return result;
            }

            public void Dispose()
            {
                var record = TrialRecord();
                if (record != null) File.Delete(record);
                Directory.Delete(Folder, true);
            }
        }
    }
}
