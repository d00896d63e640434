/*
 * Invisible toolbar filler whose Execute does nothing, used to pad layout positions.
 */
using QuareTix.Lm.Commands;

namespace Toolbar
{
	internal class HiddenCommand : Menus.ToolbarCommandBase
	{
		public HiddenCommand()
		{
			IsVisible = false;
		}

		public override void Execute()
		{
		}
	}
}
