using System;
using System.Windows.Forms;
using NwbqDLYCsRhOH9WR9Xh;

namespace Help
{
	internal interface IUrlDialogView : Common.IDisplayable
	{
		void SetUrl(Uri url);

		void SetMessage(string message);

		void SetCursor(Cursor cursor);

		event EventHandler OkEvent;

		event EventHandler CancelEvent;
	}
}
