/*
 * Domain event that carries one free-form content string.
 */
namespace QuareTix.MeteoSyn.Api
{
    public class DomainMessage : IDomainEvent
    {
        public string Content { get; set; }
    }
}
