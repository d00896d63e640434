/*
 * Domain event that carries one message string.
 */
namespace QuareTix.MeteoSyn.Api
{
    public class SplashMessage : IDomainEvent
    {
        public string Message { get; set; }
    }
}
