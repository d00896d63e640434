/*
 * Cancel-labelled button that hands a new EmptyModelFour to the event bus and sets its enabled
 * state from BoolHolderFour messages.
 */
using QuareTix.Lm.Commands;
using QuareTix.Lm.Properties;

namespace Toolbar
{
	internal class ExitCommand : Menus.ToolbarCommandBase
	{
		public ExitCommand()
		{
			ToolTip = Resources.CancelCommand_CancelCommand_Abbrechen;
			ToolTip = Resources.CancelCommand_CancelCommand_Abbrechen;
			Text = Resources.CancelCommand_CancelCommand_Abbrechen;
			Messaging.Bus.EventBus.Instance().Configure<Models.Options.BoolHolderFour>(OnVisibilityChanged);
		}

		public override void Execute()
		{
			Messaging.Bus.EventBus.Instance().Resolve2<Models.Shells.EmptyModelFour>(new Models.Shells.EmptyModelFour());
		}

		private void OnVisibilityChanged(Models.Options.BoolHolderFour message)
		{
			// GetVisible feeds IsEnabled, not IsVisible, so the button stays shown and only its
			// enabled state changes.
			IsEnabled = message.GetVisible();
		}
	}
}
