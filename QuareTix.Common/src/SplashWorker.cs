using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using QuareTix.Common.Properties;

namespace QuareTix.Common
{
    /// <summary>
    /// Provide Splash functionality
    /// </summary>
    public class SplashWorker : Form
    {
        /// <summary>
        /// Show the version information of the currently executed application.
        /// </summary>
        public string ProgrammInfo { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Stores the copyright informations
        /// </summary>
        public string CopyrightInfo { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// How much text should be moved to right from standard position
        /// as a fraction of the image width.
        ///Parameter zum Verschieben des Textes auf der Grafik nach rechts.
        /// </summary>
        [Browsable(true)]
        public double DeltaXProz { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// How much text should be moved to right from standard position
        /// as a fraction of the image height.
        ///Parameter zum Verschieben des Textes auf der Grafik nach rechts.
        /// </summary>
        [Browsable(true)]
        public double DeltaYProz { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Zeigt die Versionsnummer des Programmes an.
        /// </summary>
        public string VersionsnummerRelease { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        protected override CreateParams CreateParams
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var cp = base.CreateParams;
                cp.ExStyle |= 0x00080000;
                return cp;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetOurTexts(Bitmap bitmap)
        {
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                var c = Color.FromArgb(51, 51, 51);
                using (var schwarz = new SolidBrush(c))
                using (var fontNormal = new Font("Segoe UI", 9f))
                using (var fontBold = new Font("Segoe UI", 9f, FontStyle.Bold))
                {

                var imageWidth = bitmap.Width;
                var imageHeight = bitmap.Height;

                var txt = CopyrightInfo;
                SizeF sz = g.MeasureString(txt, fontNormal);
                var versionInfoYPosition = imageHeight - Convert.ToInt32(sz.Height) - 50;
                var versionInfoXPosition = 34 + 7 * (int) (DeltaYProz * imageHeight) + (int) (DeltaXProz * imageWidth);
                
                // Zusätzliche Infos
                g.DrawString(txt, fontNormal, schwarz, new Point(versionInfoXPosition, versionInfoYPosition));

                txt = VersionsnummerRelease;
                sz = g.MeasureString(txt, fontNormal);
                versionInfoYPosition -= 14;
                g.DrawString(txt, fontNormal, schwarz, new Point(versionInfoXPosition, versionInfoYPosition));

                txt = ProgrammInfo;
                sz = g.MeasureString(txt, fontBold);
                versionInfoYPosition -= 14;
                g.DrawString(txt, fontBold, schwarz, new Point(versionInfoXPosition, versionInfoYPosition));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBitmap(Bitmap bitmap, byte opacity)
        {
            SetOurTexts(bitmap);

            // Achtung! Bitmap muss im PixelFormat Format32bppArgb sein!
            if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
                throw new ApplicationException(Resources.RS_BitmapFormat);

            var screenDC = Win32.GetDC(IntPtr.Zero);
            var memDC = Win32.CreateCompatibleDC(screenDC);
            var hBitmap = IntPtr.Zero;
            var hOldBitmap = IntPtr.Zero;

            try
            {
                hBitmap = bitmap.GetHbitmap(Color.FromArgb(0x0)); // grab a GDI handle from Bitmap.
                hOldBitmap = Win32.SelectObject(memDC, hBitmap);

                var size = new Win32.Size(bitmap.Width, bitmap.Height);
                var pointSource = new Win32.Point(0, 0);
                var topPos = new Win32.Point(Left, Top);

                var blend = new Win32.BLENDFUNCTION();
                blend.BlendOp = Win32.AC_SRC_OVER;
                blend.BlendFlags = 0;
                blend.SourceConstantAlpha = opacity;
                blend.AlphaFormat = Win32.AC_SRC_ALPHA;

                Win32.UpdateLayeredWindow(Handle, screenDC, ref topPos, ref size, memDC, ref pointSource, 0, ref blend, Win32.ULW_ALPHA);
            }
            finally
            {
                Win32.ReleaseDC(IntPtr.Zero, screenDC);
                if (hBitmap != IntPtr.Zero)
                {
                    Win32.SelectObject(memDC, hOldBitmap);
                    Win32.DeleteObject(hBitmap);
                }
                Win32.DeleteDC(memDC);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SplashWorker()
        {
        }
    }
}
