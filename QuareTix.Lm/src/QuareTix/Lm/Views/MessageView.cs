using System;
using System.Drawing;
using System.Windows.Forms;
using Common;
using IMessageView = Messages.IMessageView;

namespace QuareTix.Lm.Views
{
    /// <summary>
    /// Shows a message of the licence manager (registered, registration failed ...) with its detail
    /// </summary>
    internal class MessageView : UserControl, IMessageView
    {
        private readonly Label _messageLabel;
        private readonly Label _detailLabel;

        public MessageView()
        {
            _messageLabel = new Label { Name = "messageLabel", Location = new Point(17, 60), Size = new Size(440, 40) };
            _detailLabel = new Label { Name = "detailLabel", Location = new Point(17, 110), Size = new Size(440, 140) };
            Controls.Add(_detailLabel);
            Controls.Add(_messageLabel);
            Name = "MessageControl";
            Size = new Size(480, 293);
        }

        public void SetMessage(LicMessage message)
        {
            _messageLabel.Text = message.Message;
            _messageLabel.ForeColor = message.Level == 0 ? Color.FromArgb(10, 71, 129) : Color.FromArgb(192, 0, 0);
            _detailLabel.Text = message.Detail;
        }

        void IDisplayable.Show()
        {
            base.Show();
        }
    }

    /// <summary>
    /// Shows the link the server sends with a licence update (LicStatus2.ShowUrl); a click opens it in the browser
    /// </summary>
    internal class WebView : UserControl, Help.IUrlDialogView
    {
        private readonly Label _messageLabel;
        private readonly LinkLabel _urlLabel;
        private Uri _url;

        public event System.EventHandler OkEvent;
        public event System.EventHandler CancelEvent;

        public WebView()
        {
            _messageLabel = new Label { Name = "messageLabel", Location = new Point(17, 60), Size = new Size(440, 40) };
            _urlLabel = new LinkLabel { Name = "urlLabel", Location = new Point(17, 110), Size = new Size(440, 40) };
            _urlLabel.LinkClicked += (s, e) => WebFunctions.OpenUrl(_url?.AbsoluteUri);
            Controls.Add(_urlLabel);
            Controls.Add(_messageLabel);
            Name = "WebControl";
            Size = new Size(480, 293);
        }

        public void SetUrl(Uri url)
        {
            _url = url;
            _urlLabel.Text = url.AbsoluteUri;
        }

        public void SetMessage(string message)
        {
            _messageLabel.Text = message;
        }

        public void SetCursor(Cursor cursor)
        {
            Cursor.Current = cursor;
        }

        void IDisplayable.Show()
        {
            base.Show();
        }
    }
}
