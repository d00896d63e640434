/*
 * Domain event that carries an error message as text.
 */
namespace QuareTix.MeteoSyn.Api
{
    public class ErrorOccured : IDomainEvent
    {
        public string Message { get; set; }
    }
}
