/*
 * Declares a displayable registration form holding UserData, with Register, Cancel and Changed
 * events, a way to show a ValidUserData result and a read-only switch.
 */
using System;
using QuareTix.Lm;
using NwbqDLYCsRhOH9WR9Xh;

namespace RegistrationForms
{
	internal interface IRegistrationForm : Common.IDisplayable
	{
		UserData Data { get; set; }

		void SetRegistration(UserData userData);

		event EventHandler Register;

		event EventHandler Cancel;

		event EventHandler Changed;

		void ShowValidationResult(ValidUserData result);

		UserData SetUserData(UserData userData);

		void SetReadOnly(bool readOnly);
	}
}
