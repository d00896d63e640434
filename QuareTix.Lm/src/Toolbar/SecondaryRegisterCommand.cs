/*
 * Register-labelled button that hands a new EmptyModelTwo to the event bus. It takes its enabled
 * state from two message types, BoolHolderOne and BoolHolderFour.
 */
using Models.Options;
using Models.Stubs;
using QuareTix.Lm.Commands;
using QuareTix.Lm.Properties;
using Models.Flags;
using System;

namespace Toolbar
{
	internal class SecondaryRegisterCommand : Menus.ToolbarCommandBase
	{
		public SecondaryRegisterCommand()
		{
			ToolTip = Resources.RegisterCommand_RegisterCommand_Registrieren;
			Text = Resources.RegisterCommand_RegisterCommand_Registrieren;
			// Both handlers write the same IsEnabled and nothing combines the two flags, so
			// whichever message arrives last decides the state.
			Messaging.Bus.EventBus.Instance().Configure<Models.Flags.BoolHolderOne>(OnFlagChanged);
			Messaging.Bus.EventBus.Instance().Configure<Models.Options.BoolHolderFour>(OnVisibilityChanged);
		}

		public override void Execute()
		{
			Messaging.Bus.EventBus.Instance().Resolve2<Models.Stubs.EmptyModelTwo>(new Models.Stubs.EmptyModelTwo());
		}

		private void OnFlagChanged(Models.Flags.BoolHolderOne message)
		{
			IsEnabled = message.GetFlag();
		}

		private void OnVisibilityChanged(Models.Options.BoolHolderFour message)
		{
			IsEnabled = message.GetVisible();
		}
	}
}
