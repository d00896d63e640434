/*
 * Domain event whose only payload is a Location instance.
 */
namespace QuareTix.MeteoSyn.Api
{
    public class LocationIsSelected : IDomainEvent
    {
        public Location Location { get; set; }
    }
}
