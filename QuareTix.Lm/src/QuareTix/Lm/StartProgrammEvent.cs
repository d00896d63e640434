// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    internal class StartProgrammEvent : IApplicationEvent
    {
    }
}
