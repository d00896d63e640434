// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    internal class ErrorEvent : IApplicationEvent
    {
        public ErrorStatus Status { get; set; }
        public string Message { get; set; }
        public string HardwareId { get; set; }

        /// <summary>
        /// When hardwareId is omitted it becomes the empty string, not null, so subscribers can
        /// read it without a null check.
        /// </summary>
        public ErrorEvent(ErrorStatus status, string message, string hardwareId = "")
        {
            Message = message;
            Status = status;
            HardwareId = hardwareId;
        }
    }

    /// <summary>
    /// Has the same shape as ErrorEvent but is its own type, because EventAggregator keys
    /// subscribers by exact type; a handler for ErrorEvent never receives this event, and the
    /// reverse holds too.
    /// </summary>
    internal class DeregistrationErrorEvent : IApplicationEvent
    {
        public ErrorStatus Status { get; set; }
        public string Message { get; set; }
        public string HardwareId { get; set; }

        public DeregistrationErrorEvent(ErrorStatus status, string message, string hardwareId = "")
        {
            Message = message;
            Status = status;
            HardwareId = hardwareId;
        }
    }
}
