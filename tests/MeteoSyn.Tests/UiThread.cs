using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace System.Runtime.CompilerServices
{
    /// <summary>The compiler's mark for a module initializer, which .NET Framework 4.8 does not define.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace MeteoSyn.Tests
{
    /// <summary>
    /// The one thread the tests run the program's windows on. Under Mono, WinForms continues every await of a
    /// window's code on the thread that made the process's first control; the program has one UI thread, but
    /// xunit runs each test on some pool thread. So that first control is made here, when the test assembly is
    /// loaded, on a thread that pumps messages between the tests as the program's UI thread does.
    /// </summary>
    internal static class UiThread
    {
        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();

        [ModuleInitializer]
        internal static void Start()
        {
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                new Control().CreateControl();
                ready.Set();
                while (true)
                {
                    if (Work.TryTake(out var work, 50)) work();
                    else Application.DoEvents();
                }
            }) { IsBackground = true, Name = "UI" };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
        }

        /// <summary>Runs a test's steps on the UI thread and hands on what they throw.</summary>
        public static void Run(Action steps)
        {
            ExceptionDispatchInfo error = null;
            var done = new ManualResetEventSlim();
            Work.Add(() =>
            {
                try { steps(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                finally { done.Set(); }
            });
            if (!done.Wait(TimeSpan.FromMinutes(5))) throw new TimeoutException("the test's windows did not end within 5 minutes");
            error?.Throw();
        }
    }
}
