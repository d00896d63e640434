using System;

namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// EventArgs for the MessageBus Event
    /// </summary>
    public class MessageBusEventArgs<T> : EventArgs
    {
        /// <summary>
        /// The Message to send
        /// </summary>
        public T Message { get; private set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Message">The message</param>
        public MessageBusEventArgs(T Message)
        {
            // Message can only be set here, so subscribers cannot replace it.
            this.Message = Message;
        }
    }


    /// <summary>
    /// Class, which is singleton and declare an event, which can be used to send
    /// events/messages from some classes to one receiver
    /// </summary>
    public class MessageBus<T>
    {
        /// <summary>
        /// Static fields of a generic class exist once per T, so each message type has its own lock
        /// and singleton.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// EventHandler which is fired whenever a message will be send
        /// </summary>
        public event EventHandler<MessageBusEventArgs<T>> MessageReceiver;

        protected MessageBus()
        { }

        private static MessageBus<T> _instance;

        /// <summary>
        /// Instance of this singleton class
        /// </summary>
        public static MessageBus<T> Instance
        {
            // Locks on every access, not just the first, which keeps creation to one instance per
            // T.
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new MessageBus<T>();
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Sends a message
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="Message">The message to send</param>
        public void SendMessage(object sender, T Message)
        {
            // Copying MessageReceiver to a local before the null check would avoid a race with the
            // last handler unsubscribing between the two reads.
            if (MessageReceiver != null)
                MessageReceiver(sender, new MessageBusEventArgs<T>(Message));
        }
    }
}
