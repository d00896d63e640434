using System.IO;
using System.Windows.Forms;
using QuareTix.MeteoSyn;
using QuareTix.MeteoSyn.Api;
using Xunit;

namespace MeteoSyn.Tests
{
    public class ShellTests
    {
        [Fact]
        public void MainWindowOpensAndClosingItEndsTheMessageLoop()
        {
            var shell = new MeteoSynShell(new MeteoSynConfig { DataDir = Path.GetTempPath() });
            bool shown = false;
            shell.Shown += (s, e) => { shown = shell.Visible; shell.Close(); };

            // The start-up health scan reports the stand-in Meteonorm's data as broken (README).
            using (DatabaseCheckTests.AnswerMessageBoxes("OK", new System.Collections.Generic.List<string>()))
                Application.Run(shell);

            Assert.True(shown);
            Assert.True(shell.IsDisposed);
        }
    }
}
