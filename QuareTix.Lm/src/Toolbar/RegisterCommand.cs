/*
 * Register button that hands a new EmptyModelThree to the event bus. It has no subscriptions, so
 * only other code changes its enabled state.
 */
using QuareTix.Lm.Commands;
using QuareTix.Lm.Properties;
using Models.Fallbacks;

namespace Toolbar
{
	internal class RegisterCommand : Menus.ToolbarCommandBase
	{
		public RegisterCommand()
		{
			ToolTip = Resources.RegisterCommand_RegisterCommand_Registrieren;
			// The base constructor has already set this to true, so the assignment raises no
			// change.
			IsEnabled = true;
			Text = Resources.RegisterCommand_RegisterCommand_Registrieren;
		}

		public override void Execute()
		{
			Messaging.Bus.EventBus.Instance().Resolve2<Models.Fallbacks.EmptyModelThree>(new Models.Fallbacks.EmptyModelThree());
		}
	}
}
