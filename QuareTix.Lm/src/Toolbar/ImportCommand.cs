/*
 * Import button with no subscriptions, so it stays enabled as the base sets it. Execute hands a
 * new EmptyModelSix to the event bus.
 */
using QuareTix.Lm.Commands;
using QuareTix.Lm.Properties;
using Models.Defaults;

namespace Toolbar
{
	internal class ImportCommand : Menus.ToolbarCommandBase
	{
		public ImportCommand()
		{
			ToolTip = Resources.Import;
			Text = Resources.Import;
		}

		public override void Execute()
		{
			Messaging.Bus.EventBus.Instance().Resolve2<Models.Defaults.EmptyModelSix>(new Models.Defaults.EmptyModelSix());
		}
	}
}
