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

            Application.Run(shell);

            Assert.True(shown);
            Assert.True(shell.IsDisposed);
        }
    }
}
