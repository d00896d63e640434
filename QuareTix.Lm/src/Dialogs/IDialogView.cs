/*
 * Declares a dialog that hosts a supplied view object and toolbar commands, shows modally or not,
 * and raises Ok and Cancel.
 */
using System;
using System.Windows.Forms;
using QuareTix.Lm.Commands;

namespace Dialogs
{
	internal interface IDialogView
	{
		event EventHandler Ok;

		event EventHandler Cancel;

		void Show();

		void SetView(object view);

		void SetCommands(IToolbarCommand[] commands);

		DialogResult ShowDialog();

		void CloseDialog();
	}
}
