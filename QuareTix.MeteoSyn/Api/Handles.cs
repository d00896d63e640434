/*
 * Generic handler contract: an implementer handles one domain-event type T through Handle.
 */
namespace QuareTix.MeteoSyn.Api
{
    public interface Handles<T> where T : IDomainEvent
    {

        void Handle(T args);
    }
}
