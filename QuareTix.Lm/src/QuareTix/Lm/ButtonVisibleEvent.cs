// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    /// <summary>
    /// Carries a visibility flag; as an IApplicationEvent it can go through
    /// EventAggregator.Publish.
    /// </summary>
    internal class ButtonVisibleEvent : IApplicationEvent
    {
        internal bool Visible { get; set; }
        internal ButtonVisibleEvent(bool visible) { Visible = visible; }
    }
}
