/*
 * Defines a toolbar command that opens its URL in the system's default handler and shows the
 * notice link text. Its enabled state follows each StateChangedArgs message from the shared bus.
 */
namespace NF2usHxvbBbi4gaMA1N
{
    using System;
    using System.ComponentModel;
    using QuareTix.Lm.Properties;

    /// <summary>
    /// Defines a command that opens a web site link.</summary>
    internal class NoticeLinkCommand : jlXlr9xRBEPvl2mU9Y1.CommandBase
    {
        private readonly string url;

        public NoticeLinkCommand(string url)
        {
            this.url = url;
            this.ToolTip = Resources.NoticeLinkCommandText;
            this.Text = Resources.NoticeLinkCommandText;

            XeJA6cDQqmcLqG5nIF.MessageBus.GetInstance().Subscribe<Tx3RUQWK0Ol6tDPkO3.StateChangedArgs>(this.OnStateChanged);
        }

        public event PropertyChangedEventHandler StateChanged;

        public override void Execute()
        {
            try
            {
                // Any failure to start the URL, including a null or malformed one, is swallowed
                // here.
                System.Diagnostics.Process.Start(this.url);
            }
            catch (Exception)
            {
                // Do nothing.
            }
        }

        private void OnStateChanged(Tx3RUQWK0Ol6tDPkO3.StateChangedArgs args)
        {
            // Each message overwrites the enabled flag, so the latest state message decides it.
            this.IsEnabled = args.IsEnabled();
        }
    }
}
