/*
 * Domain event whose message starts as an empty string rather than null.
 */
namespace QuareTix.MeteoSyn.Api
{
    public class Notice : IDomainEvent
    {
        public Notice()
        {
            Message = string.Empty;
        }

        public string Message { get; set; }
    }
}
