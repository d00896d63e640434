using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// Progress window shown while climate data is imported or created: a text and a bar that
    /// counts in percent. GMapInterpolationPresenter finds an open one by this full type name.
    /// Calls from worker threads are passed to the form's own thread.
    /// </summary>
    public class SplashForm : Form
    {
        private readonly Label _text;
        private readonly ProgressBar _bar;

        public SplashForm()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "MeteoSyn";
            ClientSize = new Size(460, 110);
            _text = new Label { Dock = DockStyle.Fill, Padding = new Padding(10), TextAlign = ContentAlignment.MiddleLeft };
            _bar = new ProgressBar { Dock = DockStyle.Bottom, Height = 18, Minimum = 0, Maximum = 100 };
            Controls.Add(_text);
            Controls.Add(_bar);
        }

        public void ProgressChanged(ProgressMessage message)
        {
            ProgressChanged(message.Progress, message.Content);
        }

        public void ProgressChanged(int count, string text)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => ProgressChanged(count, text)));
                return;
            }
            _text.Text = text;
            _bar.Value = Math.Max(_bar.Minimum, Math.Min(_bar.Maximum, count));
            Refresh();
        }
    }
}
