/*
 * Builds the toolbar button sets shown by the license dialogs, one array per dialog state, with
 * EmptyCommand filling the slots that should show nothing. Each property creates new command
 * objects on every read, so callers get fresh instances and fresh event subscriptions each time.
 * The commands do no work themselves: Execute publishes an event through EventAggregator.Instance
 * and leaves the action to whoever subscribes. StartCommand and StartUserDataCommand also
 * subscribe to validity events so that other code can enable or disable them.
 */
using System;
using System.Windows.Forms;
using QuareTix.Lm.Properties;
using QuareTix.Lm.Utilities;

namespace QuareTix.Lm.Commands
{
    class GuiCommands
    {
        /// <summary>
        /// The registration button starts disabled and turns on only when a UserDataValidEvent or
        /// ButtonEnabledEvent arrives with Valid set to true.
        /// </summary>
        internal static IToolbarCommand[] UserFormCommands
        {
            get
            {
                return new IToolbarCommand[] { 
                    new BuyCommand(CpConfiguration.WebShop) ,
                    new StartUserDataCommand ( ) { IsEnabled = false}, 
                    new EmptyCommand() , new EmptyCommand() , new CancelCommand() };
            }
        }

        internal static IToolbarCommand[] EndCommands
        {
            get
            {
                return new IToolbarCommand[] { 
                    new EmptyCommand(), new RegisterCommand(), new EmptyCommand() , new EmptyCommand() , new CancelCommand() };
            }
        }

        internal static IToolbarCommand[] TrialTimeEndCommands
        {
            get
            {
                // This set has six entries, where every other set here has five.
                return new IToolbarCommand[] { 
                    (new BuyCommand(CpConfiguration.WebShop)),  new EmptyCommand(),  new RegisterCommand() ,  new EmptyCommand(), new EmptyCommand() , new CancelCommand() };
            }
        }



        /// <summary>
        /// Only the last slot is visible; StartCommand is enabled here, but a later
        /// StartButtonEnabledEvent or ButtonEnabledEvent can still turn it off.
        /// </summary>
        internal static IToolbarCommand[] RegisteredCommands
        {
            get
            {
                return new IToolbarCommand[] { 
                    new EmptyCommand(), new EmptyCommand(), new EmptyCommand() , new EmptyCommand() , new StartCommand(){IsEnabled=true }};
            }
        }

        /// <summary>
        /// StartCommand is not enabled here, so it keeps the IsEnabled state it has from
        /// construction until an enabling event sets it.
        /// </summary>
        internal static IToolbarCommand[] TrialTimeFirstCallCommands
        {
            get
            {
                return new IToolbarCommand[] { 
                        new EmptyCommand(), 
                        new BuyCommand(CpConfiguration.WebShop), 
                        new RegisterCommand() , 
                        new EmptyCommand() ,
                        new StartCommand() };
            }
        }


        internal static IToolbarCommand[] ChangeRegistrationCommands
        {
            get
            {
                return new IToolbarCommand[] { 
                    (new UnRegisterCommand()),  new EmptyCommand(),    new EmptyCommand() ,  new EmptyCommand(), new CancelCommand() };
            }
        }


        internal static IToolbarCommand[] RegisterCommands
        {
            get
            {
                return new IToolbarCommand[] { 
                    new EmptyCommand() , (new BuyCommand(CpConfiguration.WebShop)), new RegisterCommand() , new EmptyCommand() , new StartCommand() };
            }
        }


        internal static IToolbarCommand[] ExeUpdadetAfterMaintenanceCommands
        {
            get
            {
                return new IToolbarCommand[] { 
                    new TrialFaqCommand(CpConfiguration.WhyTrial),(new BuyCommand(CpConfiguration.WebShop)),  new RegisterCommand() , new EmptyCommand() , new CancelCommand() };
            }
        }

        internal static IToolbarCommand[] TrialTimeForm
        {
            get
            {
                return new IToolbarCommand[] { 
                    new BuyCommand(CpConfiguration.WebShop),  new RegisterCommand() , new EmptyCommand()  , new EmptyCommand() , new CancelCommand() };
            }
        }


        /// <summary>
        /// ImportCommand sits in the second slot here, while RegistrationFailed puts it first.
        /// </summary>
        internal static IToolbarCommand[] RegistrationFailedInTrialTime
        {
            get
            {
                return new IToolbarCommand[] { 
                     new EmptyCommand(),new ImportCommand(),   new RegisterCommand() , new EmptyCommand()  , new StartCommand() };

                 
            }
        }


        internal static IToolbarCommand[] RegistrationFailed
        {
            get
            {
                return new IToolbarCommand[] { 
                    new ImportCommand(),  new RegisterCommand() , new EmptyCommand() , new EmptyCommand() , new CancelCommand() };
            }
        }

        internal static IToolbarCommand[] CancelCommands
        {
            get
            {
                return new IToolbarCommand[] { 
                    new EmptyCommand() , new EmptyCommand() , new EmptyCommand() , new EmptyCommand() , new CancelCommand() };
            }
        }
    }
    /// <summary>
    /// Fills a slot in a set while staying hidden; because Execute does nothing, the slot has no
    /// effect even if it is triggered.
    /// </summary>
    internal class EmptyCommand : CommandBase
    {


        public EmptyCommand() { IsVisible = false; }

        public override void Execute() { }
    }

    internal class ImportCommand : CommandBase
    {

        public ImportCommand()
        {
            ToolTip = Resources.Import;
            Text = Resources.Import;
        }

        /// <summary>
        /// Only announces the request; the subscriber to ImportLicFileEvent carries out the import.
        /// </summary>
        public override void Execute()
        {
            EventAggregator.Instance.Publish<ImportLicFileEvent>(new ImportLicFileEvent());
        }

    }

    internal class RegisterCommand : CommandBase
    {
        /// <summary>
        /// Enabled when constructed and subscribes to nothing, so every set that contains it offers
        /// registration straight away.
        /// </summary>
        public RegisterCommand()
        {
            ToolTip = QuareTix.Lm.Properties.Resources.RegisterCommand_RegisterCommand_Registrieren;
            IsEnabled = true;
            Text = Resources.RegisterCommand_RegisterCommand_Registrieren;
        }

        public override void Execute()
        {
            EventAggregator.Instance.Publish<DoRegisterEvent>(new DoRegisterEvent());
        }

    }

    internal class StartCommand : CommandBase
    {
        public StartCommand()
        {
            ToolTip = QuareTix.Lm.Properties.Resources.StartCommand_StartCommand_Starten;
            Text = Resources.StartCommand_StartCommand_Starten;

            // Both subscriptions write the same flag, so whichever event arrives last decides the
            // button state; no matching Unsubscribe is made in this class.
            EventAggregator.Instance.Subscribe<StartButtonEnabledEvent>(c => this.IsEnabled = c.Valid);
            
            EventAggregator.Instance.Subscribe<ButtonEnabledEvent>(c => this.IsEnabled = c.Valid);
        }
        public override void Execute()
        {
            // Every click publishes a new StartEvent carrying the same fixed string argument.
            EventAggregator.Instance.Publish<StartEvent>(new StartEvent("123456"));
        }
    }

    internal class StartUserDataCommand : CommandBase
    {
        /// <summary>
        /// Uses the same tooltip and caption resources as RegisterCommand, so the two buttons look
        /// alike but publish different events.
        /// </summary>
        public StartUserDataCommand()
        {
            ToolTip = QuareTix.Lm.Properties.Resources.RegisterCommand_RegisterCommand_Registrieren;
            Text = Resources.RegisterCommand_RegisterCommand_Registrieren;

            // As with StartCommand, the last UserDataValidEvent or ButtonEnabledEvent received
            // sets IsEnabled, which overrides the false set in UserFormCommands.
            EventAggregator.Instance.Subscribe<UserDataValidEvent>(c => this.IsEnabled = c.Valid);
            EventAggregator.Instance.Subscribe<ButtonEnabledEvent>(c => this.IsEnabled = c.Valid);
        }
        public override void Execute()
        {
            // Publishes StartOnlineRegistrationEvent rather than DoRegisterEvent, so a different
            // subscriber handles this click than the one that handles RegisterCommand.
            EventAggregator.Instance.Publish<StartOnlineRegistrationEvent>(new StartOnlineRegistrationEvent());
        }
    }
}
