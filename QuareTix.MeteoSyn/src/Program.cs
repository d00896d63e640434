/*
 * Starts the Windows Forms shell with a config that enables interpolation and takes its data
 * directory from ConfigObj, after hooking a handler that shows unhandled exceptions in a dialog.
 */
using System;
using System.IO;
using QuareTix.MeteoSyn.Api;
using System.Diagnostics;
using System.Windows.Forms;

namespace QuareTix.MeteoSyn
{
    static class Program
    {
        /// <summary>Der Haupteinstiegspunkt für die Anwendung.</summary>
        [STAThread]
        static void Main()
        {
            AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;                        
            Application.EnableVisualStyles();
            // Must run before the first form is created, so both calls come ahead of the shell
            // constructor.
            Application.SetCompatibleTextRenderingDefault(false);

            var cfg = new MeteoSynConfig {
                                             Interpolation = true,
                                            DataDir = ConfigObj.MeteoSynPath
            };

            // Display the shell's main form
            Application.Run(new MeteoSynShell(cfg));
        }
        static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs ex)
        { 
            // Defaults to Abort so that if the cast or the dialog throws, the finally block still
            // exits the application.
            var buttonClicked = DialogResult.Abort;
            try
            {
                var ex2 = (Exception)ex.ExceptionObject;
                buttonClicked = MessageBox.Show("Please contact the developers with the following information:\n\n" + ex2.Message + ex2.StackTrace,
                    "Application Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error); 
            }
            finally
            {
                // Retry and Ignore leave the application running; only Abort calls
                // Application.Exit.
                if (buttonClicked == DialogResult.Abort)
                    Application.Exit(); 
            }
        } 
    }     
}
