using QuareTix.Lm.Properties;

namespace QuareTix.Lm.Commands
{
    /// <summary>
    ///     Business-Logik der Schaltfl辰he Abbrechen.
    /// </summary>
    internal class CancelCommand : CommandBase
    {
        #region constructor

        /// <summary>
        ///     Initialisiert eine neue Instanz von <see cref="CancelCommand" />.
        /// </summary>
        public CancelCommand()
        {
            ToolTip = Resources.CancelCommand_CancelCommand_Abbrechen;
            ToolTip = Resources.CancelCommand_CancelCommand_Abbrechen;
            Text = Resources.CancelCommand_CancelCommand_Abbrechen;
            EventAggregator.Instance.Subscribe<ButtonEnabledEvent>(e => IsEnabled = e.Valid);
        }

        #endregion constructor

        #region methods

        /// <summary>
        ///     Behandelt den Cancel-Event.
        /// </summary>
        public override void Execute()
        {
            // Senden einen Cancel-Event
            EventAggregator.Instance.Publish(new CancelEvent());
        }

        #endregion methods
    }
}
