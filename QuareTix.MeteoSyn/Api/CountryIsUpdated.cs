/*
 * Domain event that carries a country code as a string.
 */
namespace QuareTix.MeteoSyn.Api
{
    public class CountryIsUpdated : IDomainEvent
    {
        public string CountryCode { get; set; }
    }
}
