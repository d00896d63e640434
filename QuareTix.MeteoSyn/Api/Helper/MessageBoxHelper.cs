/*
 * Shows error, information and yes/no message boxes owned by a window. The owner defaults to the
 * MeteoSynShell form or, if that is not open, to any open form. When the owner was created on
 * another thread, the call is marshalled to that owner's UI thread before the box is shown.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace QuareTix.MeteoSyn.Api.Helper
{
    public static class MessageBoxHelper
    {
        public static void ShowErrorMessageBox(string message, string title = "", Form owner = null)
        {
            if (owner == null)
            {
                owner = GetMeteoSynShellAsOwner();
            }
            if (owner != null && owner.InvokeRequired)
            {
                // BeginInvoke queues the box and returns at once, so the caller does not wait for
                // the user to close it.
                owner.BeginInvoke((MethodInvoker)delegate { MessageBox.Show(owner, message, title, MessageBoxButtons.OK, MessageBoxIcon.Error); });
            }
            else
            {
                MessageBox.Show(owner, message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public static void ShowInfoMessageBox(string message, string title = "", Form owner = null)
        {
            if (owner == null)
            {
                owner = GetMeteoSynShellAsOwner();
            }
            if (owner != null && owner.InvokeRequired)
            {
                owner.BeginInvoke((MethodInvoker)delegate { MessageBox.Show(owner, message, title, MessageBoxButtons.OK, MessageBoxIcon.Information); });
            }
            else
            {
                MessageBox.Show(owner, message, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        public static DialogResult ShowYesNoMessageBox(string message, string title, Form owner = null)
        {
            if (owner == null)
            {
                owner = GetMeteoSynShellAsOwner();
            }
            if (owner != null && owner.InvokeRequired)
            {
                // Unlike BeginInvoke above, Invoke blocks until the user answers, because the
                // DialogResult has to be returned to the caller.
                return (DialogResult)owner.Invoke((Func<DialogResult>)delegate
                {
                    return MessageBox.Show(owner, message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                });
            }
            else
            {
                return MessageBox.Show(owner, message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            }
        }

        private static Form GetMeteoSynShellAsOwner()
        {
            // The match is on the full type name string. With no forms open, both lookups return
            // null and the box is shown without an owner.
            Form f = Application.OpenForms
                .Cast<Form>()
                .Where(o => o.GetType().ToString() == "QuareTix.MeteoSyn.MeteoSynShell")
                .FirstOrDefault();
            if (f == null)
            {
                f = Application.OpenForms.Cast<Form>().FirstOrDefault();
            }
            return f;
        }
    }
}
