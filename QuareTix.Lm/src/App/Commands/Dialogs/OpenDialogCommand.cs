/*
 * Defines a command whose Execute publishes a new SettingsMessage on the shared bus for any
 * subscriber to handle. It subscribes to nothing, so no bus message changes its enabled state.
 */
namespace App.Commands.Dialogs
{
    using QuareTix.Lm.Properties;

    /// <summary>
    /// Defines the command that publishes a settings request.</summary>
    internal class OpenDialogCommand : jlXlr9xRBEPvl2mU9Y1.CommandBase
    {
        public OpenDialogCommand()
        {
            this.ToolTip = Resources.OpenDialogCommandText;
            this.Text = Resources.OpenDialogCommandText;
        }

        public override void Execute()
        {
            XeJA6cDQqmcLqG5nIF.MessageBus.GetInstance().Publish<kkB5oT02b4TmCKJxpA.SettingsMessage>(new kkB5oT02b4TmCKJxpA.SettingsMessage());
        }
    }
}
