// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    internal class StartOnlineRegistrationEvent : IApplicationEvent
    {

    }
}
