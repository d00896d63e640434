/*
 * Defines a command whose Execute publishes a new ActivateMessage on the shared bus. Both
 * visibility and state messages set its enabled flag, and each overwrites the other. The message
 * that arrives last decides whether the command is enabled.
 */
namespace Y4tf9ZxiDytGkMn7hdZ
{
    using System;

    using QuareTix.Lm.Properties;

    /// <summary>
    /// Defines the command that publishes an activation request.</summary>
    internal class ActivateCommand : jlXlr9xRBEPvl2mU9Y1.CommandBase
    {
        public ActivateCommand()
        {
            this.ToolTip = Resources.ActivateCommandText;
            this.Text = Resources.ActivateCommandText;

            // Both handlers write the same IsEnabled property, with no combining of the two
            // conditions.
            XeJA6cDQqmcLqG5nIF.MessageBus.GetInstance().Subscribe<YVTJCeLVLFVwE1ZYQB.VisibilityChangedArgs>(this.OnVisibilityChanged);
            XeJA6cDQqmcLqG5nIF.MessageBus.GetInstance().Subscribe<Tx3RUQWK0Ol6tDPkO3.StateChangedArgs>(this.OnStateChanged);
        }

        public override void Execute()
        {
            // A fresh message is published on every call, so repeated clicks send repeated
            // requests.
            XeJA6cDQqmcLqG5nIF.MessageBus.GetInstance().Publish<ciIlZjRVRw5IRxxtqu.ActivateMessage>(new ciIlZjRVRw5IRxxtqu.ActivateMessage());
        }

        private void OnVisibilityChanged(YVTJCeLVLFVwE1ZYQB.VisibilityChangedArgs args)
        {
            this.IsEnabled = args.IsVisible();
        }

        private void OnStateChanged(Tx3RUQWK0Ol6tDPkO3.StateChangedArgs args)
        {
            this.IsEnabled = args.IsEnabled();
        }
    }
}
