/*
 * Declares a displayable view that presents a URL and a message, sets the cursor and raises Ok and
 * Cancel events.
 */
using System;
using System.Windows.Forms;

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
