// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    /// <summary>
    /// Carries a message string set at construction for subscribers to read.
    /// </summary>
    internal class StartEvent : IApplicationEvent
    {
        internal StartEvent(string msg) { Message = msg; }
        internal string Message { get; set; }
    }
}
