/*
 * Start button that hands the event bus a TextHolder built from a string-table entry. It takes its
 * enabled state from BoolHolderTwo and BoolHolderFour messages.
 */
using Models.Toggles;
using Models.Options;
using QuareTix.Lm.Commands;
using QuareTix.Lm.Properties;
using Models.Text;

namespace Toolbar
{
	internal class StartCommand : Menus.ToolbarCommandBase
	{
		public StartCommand()
		{
			ToolTip = Resources.StartCommand_StartCommand_Starten;
			Text = Resources.StartCommand_StartCommand_Starten;
			// As in SecondaryRegisterCommand, the two handlers overwrite one IsEnabled, so the
			// later message wins.
			Messaging.Bus.EventBus.Instance().Configure<Models.Toggles.BoolHolderTwo>(OnEnabledChanged);
			Messaging.Bus.EventBus.Instance().Configure<Models.Options.BoolHolderFour>(OnVisibilityChanged);
		}

		public override void Execute()
		{
			// Each Execute creates a new TextHolder that carries the same looked-up string.
			Messaging.Bus.EventBus.Instance().Resolve2<Models.Text.TextHolder>(new Models.Text.TextHolder(StringResources.StringTable.GetString(unchecked(-(-1808098142)) ^ 1808105084)));
		}

		private void OnEnabledChanged(Models.Toggles.BoolHolderTwo message)
		{
			IsEnabled = message.GetEnabled();
		}

		private void OnVisibilityChanged(Models.Options.BoolHolderFour message)
		{
			IsEnabled = message.GetVisible();
		}
	}
}
