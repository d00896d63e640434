using System.Windows.Forms;

namespace QuareTix.Common
{
    /// <summary>
    /// Plain message box for the library's error messages.
    /// </summary>
    public static class SimpleMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
