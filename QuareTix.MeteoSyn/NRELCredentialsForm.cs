using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// Asks for the e-mail address and API key of the NREL download; the caller sets the title,
    /// shows it as a dialog and stores what was entered.
    /// </summary>
    public class NRELCredentialsForm : Form
    {
        private readonly Label lbEmail = new Label { Name = "lbEmail" };
        private readonly TextBox tbEmail = new TextBox { Name = "tbEmail" };
        private readonly Label lbApiKey = new Label { Name = "lbApiKey" };
        private readonly TextBox tbApiKey = new TextBox { Name = "tbApiKey" };
        private readonly Button btnOk = new Button { Name = "btnOk", DialogResult = DialogResult.OK };
        private readonly Button btnCancel = new Button { Name = "btnCancel", DialogResult = DialogResult.Cancel };

        public NRELCredentialsForm() : this(true)
        {
        }

        /// <param name="withEmail">false for a download that asks for the API key alone</param>
        protected NRELCredentialsForm(bool withEmail)
        {
            Name = GetType().Name;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            int top = withEmail ? 30 : 0;
            ClientSize = new Size(420, 80 + top);
            lbEmail.SetBounds(10, 13, 100, 20);
            tbEmail.SetBounds(115, 10, 295, 20);
            lbApiKey.SetBounds(10, 13 + top, 100, 20);
            tbApiKey.SetBounds(115, 10 + top, 295, 20);
            btnOk.SetBounds(250, 45 + top, 75, 25);
            btnCancel.SetBounds(335, 45 + top, 75, 25);
            var resources = new ComponentResourceManager(typeof(NRELCredentialsForm));
            foreach (var control in new Control[] { lbEmail, lbApiKey, btnOk, btnCancel })
            {
                resources.ApplyResources(control, control.Name);
            }
            if (withEmail) Controls.AddRange(new Control[] { lbEmail, tbEmail });
            Controls.AddRange(new Control[] { lbApiKey, tbApiKey, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        public void SetCredentials(string email, string apiKey)
        {
            tbEmail.Text = email;
            tbApiKey.Text = apiKey;
        }

        public string GetEmail()
        {
            return tbEmail.Text.Trim();
        }

        public string GetApiKey()
        {
            return tbApiKey.Text.Trim();
        }
    }
}
