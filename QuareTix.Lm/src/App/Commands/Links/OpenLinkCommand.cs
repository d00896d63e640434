/*
 * Defines a toolbar command that opens the URL it was given in the system's default handler. Its
 * enabled state follows every StateChangedArgs message published on the shared bus.
 */
namespace App.Commands.Links
{
    using System;
    using System.ComponentModel;
    using QuareTix.Lm.Properties;

    /// <summary>
    /// Defines a command that opens a web site link.</summary>
    internal class OpenLinkCommand : jlXlr9xRBEPvl2mU9Y1.CommandBase
    {
        private readonly string url;

        public OpenLinkCommand(string url)
        {
            this.url = url;
            this.ToolTip = Resources.OpenLinkCommandText;
            this.Text = Resources.OpenLinkCommandText;

            // Subscribing in the constructor means each instance reacts to state messages for as
            // long as the bus keeps the handler.
            XeJA6cDQqmcLqG5nIF.MessageBus.GetInstance().Subscribe<Tx3RUQWK0Ol6tDPkO3.StateChangedArgs>(this.OnStateChanged);
        }

        public event PropertyChangedEventHandler StateChanged;

        public override void Execute()
        {
            try
            {
                // Any exception from the start call, including one caused by a null or malformed
                // URL, is caught below, so Execute never throws.
                System.Diagnostics.Process.Start(this.url);
            }
            catch (Exception)
            {
                // No action taken.
            }
        }

        private void OnStateChanged(Tx3RUQWK0Ol6tDPkO3.StateChangedArgs args)
        {
            // Each message overwrites the enabled flag, so the latest state message decides it.
            this.IsEnabled = args.IsEnabled();
        }
    }
}
