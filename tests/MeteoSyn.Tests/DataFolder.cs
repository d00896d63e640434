using System;
using System.IO;
using QuareTix.MeteoSyn.Api;

namespace MeteoSyn.Tests
{
    /// <summary>
    /// A test's own data folder (ConfigObj.GardazoPath) under the temp folder, with the program's config on it;
    /// removed after the test.
    /// </summary>
    public abstract class DataFolderTests : IDisposable
    {
        protected readonly string _root = Path.Combine(Path.GetTempPath(), "MeteoSyn.Tests", Guid.NewGuid().ToString("N"));
        protected readonly MeteoSynConfig _cfg;

        protected DataFolderTests()
        {
            ConfigObj.GardazoPath = _root;
            _cfg = new MeteoSynConfig { Interpolation = true, DataDir = ConfigObj.MeteoSynPath };
            Directory.CreateDirectory(_cfg.DataDir);
        }

        public virtual void Dispose()
        {
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }
    }
}
