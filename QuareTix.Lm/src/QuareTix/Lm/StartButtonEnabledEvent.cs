// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    /// <summary>
    /// Carries an enabled flag in a type of its own, so subscribers to ButtonEnabledEvent do not
    /// receive it.
    /// </summary>
    internal class StartButtonEnabledEvent : IApplicationEvent
    {
        internal bool Valid { get; set; }
        internal StartButtonEnabledEvent(bool valid) { Valid = valid; }
    }
}
