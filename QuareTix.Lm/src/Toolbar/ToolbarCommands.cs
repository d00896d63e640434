/*
 * Fixed toolbar layouts, one per property. Each getter builds a new array of new command instances
 * on every read. Commands that subscribe to a bus in their constructor therefore add fresh
 * handlers each time, and the web shop link is read from CpConfiguration at that moment.
 * HiddenCommand pads positions that have no button, and every layout ends with either ExitCommand
 * or StartCommand.
 */
using QuareTix.Lm;
using QuareTix.Lm.Commands;

namespace Toolbar
{
	internal class ToolbarCommands
	{
		internal static IToolbarCommand[] BuyCommands
		{
			get
			{
				// The object initializer runs after the constructor, so IsEnabled = false starts
				// SecondaryRegisterCommand disabled until a BoolHolderOne or BoolHolderFour
				// message sets it again.
				return new IToolbarCommand[5]
				{
					new BuyCommand(CpConfiguration.CurrentWebshopLink),
					new SecondaryRegisterCommand
					{
						IsEnabled = false
					},
					new HiddenCommand(),
					new HiddenCommand(),
					new ExitCommand()
				};
			}
		}

		internal static IToolbarCommand[] RegisterCommands
		{
			get
			{
				return new IToolbarCommand[5]
				{
					new HiddenCommand(),
					new RegisterCommand(),
					new HiddenCommand(),
					new HiddenCommand(),
					new ExitCommand()
				};
			}
		}

		internal static IToolbarCommand[] BuyThenRegisterCommands
		{
			get
			{
				// This is the only layout with six entries; all the others have five.
				return new IToolbarCommand[6]
				{
					new BuyCommand(CpConfiguration.CurrentWebshopLink),
					new HiddenCommand(),
					new RegisterCommand(),
					new HiddenCommand(),
					new HiddenCommand(),
					new ExitCommand()
				};
			}
		}

		internal static IToolbarCommand[] StartCommands
		{
			get
			{
				return new IToolbarCommand[5]
				{
					new HiddenCommand(),
					new HiddenCommand(),
					new HiddenCommand(),
					new HiddenCommand(),
					new StartCommand
					{
						IsEnabled = true
					}
				};
			}
		}

		internal static IToolbarCommand[] BuyRegisterStartCommands
		{
			get
			{
				return new IToolbarCommand[5]
				{
					new HiddenCommand(),
					new BuyCommand(CpConfiguration.CurrentWebshopLink),
					new RegisterCommand(),
					new HiddenCommand(),
					new StartCommand()
				};
			}
		}

		internal static IToolbarCommand[] ReleaseCommands
		{
			get
			{
				return new IToolbarCommand[5]
				{
					new ReleaseSerialNumberCommand(),
					new HiddenCommand(),
					new HiddenCommand(),
					new HiddenCommand(),
					new ExitCommand()
				};
			}
		}

		internal static IToolbarCommand[] SecondBuyRegisterStartCommands
		{
			get
			{
				// Same entries, in the same order, as BuyRegisterStartCommands.
				return new IToolbarCommand[5]
				{
					new HiddenCommand(),
					new BuyCommand(CpConfiguration.CurrentWebshopLink),
					new RegisterCommand(),
					new HiddenCommand(),
					new StartCommand()
				};
			}
		}

		internal static IToolbarCommand[] TrialCommands
		{
			get
			{
				// TrialFaqCommand receives CpConfiguration.LocalizedResourceKey as the link it
				// later passes to Process.Start.
				return new IToolbarCommand[5]
				{
					new TrialFaqCommand(CpConfiguration.LocalizedResourceKey),
					new BuyCommand(CpConfiguration.CurrentWebshopLink),
					new RegisterCommand(),
					new HiddenCommand(),
					new ExitCommand()
				};
			}
		}

		internal static IToolbarCommand[] BuyRegisterCommands
		{
			get
			{
				return new IToolbarCommand[5]
				{
					new BuyCommand(CpConfiguration.CurrentWebshopLink),
					new RegisterCommand(),
					new HiddenCommand(),
					new HiddenCommand(),
					new ExitCommand()
				};
			}
		}

		internal static IToolbarCommand[] ImportStartCommands
		{
			get
			{
				return new IToolbarCommand[5]
				{
					new HiddenCommand(),
					new ImportCommand(),
					new RegisterCommand(),
					new HiddenCommand(),
					new StartCommand()
				};
			}
		}

		internal static IToolbarCommand[] ImportCommands
		{
			get
			{
				return new IToolbarCommand[5]
				{
					new ImportCommand(),
					new RegisterCommand(),
					new HiddenCommand(),
					new HiddenCommand(),
					new ExitCommand()
				};
			}
		}

		internal static IToolbarCommand[] ExitOnlyCommands
		{
			get
			{
				// Only ExitCommand is visible; the four HiddenCommand entries keep the five-slot
				// shape.
				return new IToolbarCommand[5]
				{
					new HiddenCommand(),
					new HiddenCommand(),
					new HiddenCommand(),
					new HiddenCommand(),
					new ExitCommand()
				};
			}
		}
	}
}
