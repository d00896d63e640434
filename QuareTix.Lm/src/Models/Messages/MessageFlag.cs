/*
 * Immutable model pairing a message string with an active flag, which defaults to false.
 */
using NwbqDLYCsRhOH9WR9Xh;

namespace Models.Messages
{
    internal class MessageFlag : ModelBase
    {
        internal readonly string message;

        internal readonly bool active;

        public MessageFlag(string message, bool active = false)
        {
            this.message = message;
            this.active = active;
        }
    }

}
