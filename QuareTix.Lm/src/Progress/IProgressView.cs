/*
 * Declares a displayable progress view that takes an integer progress value, message and detail
 * text, a cursor, and raises Ok and Cancel.
 */
using System;
using System.Windows.Forms;

namespace Progress
{
	internal interface IProgressView : Common.IDisplayable
	{
		void Progress(int value);

		void SetMessage(string message);

		void SetDetail(string detail);

		void SetCursor(Cursor cursor);

		event EventHandler OkEvent;

		event EventHandler CancelEvent;
	}
}
