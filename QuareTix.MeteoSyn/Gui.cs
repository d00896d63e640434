/*
 * Message types passed between parts of the interface. ProgressMessage is a domain event carrying
 * text and a progress value. The other types are plain holders whose values are fixed at
 * construction.
 */
using QuareTix.MeteoSyn.Api;
namespace QuareTix.MeteoSyn
{
    public class NotBusyMessage
    {
    }

    public class _NotifyMessage 
    {
        private readonly string _content;

        public _NotifyMessage(string lastContent)
        {
            _content = lastContent;
        }

        public string Content
        {
            get { return _content; }
        }
    }

    public class ProgressMessage : IDomainEvent
    {
        public string Content { get; set; }

        public int Progress { get; set; }
    }

    public class Script
    {
        private readonly object[] _args;
        private readonly string _command;

        /// <summary>
        /// The args array is stored as passed, so later changes made by the caller show through
        /// Args.
        /// </summary>
        public Script(string command, object[] args)
        {
            _command = command;
            _args = args;
        }

        public object[] Args
        {
            get { return _args; }
        }

        public string Command
        {
            get { return _command; }
        }
    }
}
