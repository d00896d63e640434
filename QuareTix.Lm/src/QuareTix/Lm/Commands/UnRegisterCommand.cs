using QuareTix.Lm.Properties;


namespace QuareTix.Lm.Commands
{
    /// <summary>
    ///     F端hrt dier Freigabe der aktuell aktiven Seriennummer durch.
    /// </summary>
    internal class UnRegisterCommand : CommandBase
    {
        #region constructor

        /// <summary>
        ///     Initialisiert eine neue Instanz von <see cref="UnRegisterCommand" />.
        /// </summary>
        public UnRegisterCommand()
        {
            ToolTip = Resources.RS_SeriennummerFreigeben;
            Text = Resources.RS_SeriennummerFreigeben;
            IsSmall = true;
        }

        #endregion constructor

        #region methods

        /// <summary>
        ///     Behandelt den UnRegisterEvent.
        /// </summary>
        public override void Execute()
        {
            // Senden einen UnRegister-Event
            EventAggregator.Instance.Publish(new UnRegisterEvent());
        }

        #endregion methods
    }
}
