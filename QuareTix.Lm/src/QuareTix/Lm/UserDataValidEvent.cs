// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    /// <summary>
    /// Carries a validity flag; as an IApplicationEvent it can go through EventAggregator.Publish.
    /// </summary>
    internal class UserDataValidEvent : IApplicationEvent
    {
        internal bool Valid { get; set; }
        internal UserDataValidEvent(bool valid) { Valid = valid; }
    }
}
