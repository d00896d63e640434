// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    internal class RegisteredEvent : IApplicationEvent
    {
        internal LicenseValues LicenseValues { get; set; }
        internal string Message { get; set; }

        internal RegisteredEvent(LicenseValues licenseValues, string message)
        {
            LicenseValues = licenseValues;
            Message = message;
        }
    }

    /// <summary>
    /// Keeps only the serial from the UserData given at construction.
    /// </summary>
    internal class UnRegisteredEvent : IApplicationEvent
    {
        internal readonly string Snr;

        public UnRegisteredEvent(UserData userData)
        {
            Snr = userData.Serial;
        }
    }

    internal class NotOnlineEvent : IApplicationEvent
    {
        internal readonly string Message;
        internal readonly bool UnRegister;

        /// <summary>
        /// UnRegister is false unless the caller passes true.
        /// </summary>
        public NotOnlineEvent(string msg, bool Unregister = false)
        {
            Message = msg;
            UnRegister = Unregister;
        }
    }


    /// <summary>
    /// Carries no data; with EventAggregator routing by exact type, the type alone is the message,
    /// as with CancelEvent and UnRegisterEvent below.
    /// </summary>
    internal class DoRegisterEvent : IApplicationEvent
    {
    }


    internal class CancelEvent : IApplicationEvent
    {
    }


    internal class UnRegisterEvent : IApplicationEvent
    {
    }
}
