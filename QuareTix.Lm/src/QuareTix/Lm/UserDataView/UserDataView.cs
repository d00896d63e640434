using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace QuareTix.Lm.UserDataView
{
    /// <summary>
    /// The registration form: serial number, name, e-mail and company of the user. The label texts come
    /// from UserDataView.resx (the dialog applies them when it shows the view).
    /// </summary>
    internal class UserDataView : UserControl, IUserDataView
    {
        private static readonly Color InvalidColor = Color.FromArgb(255, 220, 220);
        private readonly IHardware _hardware;
        private readonly TextBox _serialTextBox;
        private readonly TextBox _nameTextBox;
        private readonly TextBox _emailTextBox;
        private readonly TextBox _companyTextBox;
        private UserData _data = new UserData();

        public event EventHandler Register;
        public event EventHandler Cancel;
        public event EventHandler Changed;

        public UserDataView(IHardware hardware)
        {
            _hardware = hardware;
            Name = "UserDataControl";
            Size = new Size(480, 293);
            Controls.Add(new Label { Name = "infoLabel", Location = new Point(17, 20), Size = new Size(440, 40) });
            _serialTextBox = AddField("serial", 70);
            _nameTextBox = AddField("name", 110);
            _emailTextBox = AddField("email", 150);
            _companyTextBox = AddField("company", 190);
        }

        private TextBox AddField(string name, int top)
        {
            Controls.Add(new Label { Name = name + "Label", Location = new Point(17, top + 3), Size = new Size(110, 20) });
            var textBox = new TextBox { Name = name + "TextBox", Location = new Point(130, top), Size = new Size(320, 20) };
            textBox.TextChanged += OnFieldChanged;
            Controls.Add(textBox);
            return textBox;
        }

        private void OnFieldChanged(object sender, EventArgs e)
        {
            _data.Serial = _serialTextBox.Text.Trim();
            _data.UserName = _nameTextBox.Text.Trim();
            _data.Email = _emailTextBox.Text.Trim();
            _data.Company = _companyTextBox.Text.Trim();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public UserData Data
        {
            get
            {
                if (string.IsNullOrEmpty(_data.Machine))
                {
                    _data.Machine = HardwareId();
                }
                return _data;
            }
            set { SetUserData(value); }
        }

        public void SetRegistration(UserData reg)
        {
            SetUserData(reg);
        }

        public UserData SetUserData(UserData registration)
        {
            _data = registration ?? new UserData();
            _serialTextBox.Text = _data.Serial;
            _nameTextBox.Text = _data.UserName;
            _emailTextBox.Text = _data.Email;
            _companyTextBox.Text = _data.Company;
            return _data;
        }

        public void ShowValidationResult(ValidUserData validUserData)
        {
            _serialTextBox.BackColor = validUserData.Snr ? SystemColors.Window : InvalidColor;
            _nameTextBox.BackColor = validUserData.Name ? SystemColors.Window : InvalidColor;
            _emailTextBox.BackColor = validUserData.Email ? SystemColors.Window : InvalidColor;
        }

        public void SetReadOnly(bool readOnly)
        {
            _serialTextBox.ReadOnly = readOnly;
            _nameTextBox.ReadOnly = readOnly;
            _emailTextBox.ReadOnly = readOnly;
            _companyTextBox.ReadOnly = readOnly;
        }

        void IView.Show()
        {
            base.Show();
        }

        /// <summary>
        /// the id of this machine: the processor id (WMI), else the machine guid (registry), else, where
        /// neither is there (Mono on Linux), /etc/machine-id
        /// </summary>
        private string HardwareId()
        {
            try
            {
                return _hardware.CpuId();
            }
            catch (Exception)
            {
            }
            try
            {
                return _hardware.MachineGuid();
            }
            catch (Exception)
            {
            }
            try
            {
                return File.ReadAllText("/etc/machine-id").Trim();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
