/*
 * Sets up the application's splash window as a borderless form that stays out of the taskbar and
 * opens centered on screen; anything else it does is inherited from SplashWorker.
 */
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace QuareTix.Common
{
    /// <summary>
    /// Provide Splash form for the application.
    /// </summary>
    public class FormSplash : SplashWorker
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FormSplash()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
