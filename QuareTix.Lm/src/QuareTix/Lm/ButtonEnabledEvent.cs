// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    /// <summary>
    /// Carries an enabled flag; as an IApplicationEvent it can go through EventAggregator.Publish.
    /// </summary>
    internal class ButtonEnabledEvent : IApplicationEvent
    {
        internal bool Valid { get; set; }
        internal ButtonEnabledEvent(bool valid) { Valid = valid; }
    }
}
