using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// Asks for the API key of the SolarAnywhere download; the caller sets the title, shows it as a
    /// dialog and stores what was entered.
    /// </summary>
    public class SolarAnywhereCredentialsForm : Form
    {
        private readonly Label lbApiKey = new Label { Name = "lbApiKey" };
        private readonly TextBox tbApiKey = new TextBox { Name = "tbApiKey" };
        private readonly Button btnOk = new Button { Name = "btnOk", DialogResult = DialogResult.OK };
        private readonly Button btnCancel = new Button { Name = "btnCancel", DialogResult = DialogResult.Cancel };

        public SolarAnywhereCredentialsForm()
        {
            Name = "SolarAnywhereCredentialsForm";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 80);
            lbApiKey.SetBounds(10, 13, 100, 20);
            tbApiKey.SetBounds(115, 10, 295, 20);
            btnOk.SetBounds(250, 45, 75, 25);
            btnCancel.SetBounds(335, 45, 75, 25);
            var resources = new ComponentResourceManager(typeof(SolarAnywhereCredentialsForm));
            foreach (var control in new Control[] { lbApiKey, btnOk, btnCancel })
            {
                resources.ApplyResources(control, control.Name);
            }
            Controls.AddRange(new Control[] { lbApiKey, tbApiKey, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        public void SetApiKey(string apiKey)
        {
            tbApiKey.Text = apiKey;
        }

        public string GetApiKey()
        {
            return tbApiKey.Text.Trim();
        }
    }
}
