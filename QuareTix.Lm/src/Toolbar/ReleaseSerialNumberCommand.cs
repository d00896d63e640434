/*
 * Small toolbar button (IsSmall is true) with no subscriptions. Execute hands a new EmptyModelFive
 * to the event bus.
 */
using QuareTix.Lm.Commands;
using QuareTix.Lm.Properties;

namespace Toolbar
{
	internal class ReleaseSerialNumberCommand : Menus.ToolbarCommandBase
	{
		public ReleaseSerialNumberCommand()
		{
			ToolTip = Resources.RS_SeriennummerFreigeben;
			Text = Resources.RS_SeriennummerFreigeben;
			IsSmall = true;
		}

		public override void Execute()
		{
			Messaging.Bus.EventBus.Instance().Resolve2<Models.Sentinels.EmptyModelFive>(new Models.Sentinels.EmptyModelFive());
		}
	}
}
