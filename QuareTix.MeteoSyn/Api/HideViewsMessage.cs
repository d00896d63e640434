/*
 * Empty message type with no fields; instances carry only their type.
 */
namespace QuareTix.MeteoSyn.Api
{
    public class HideViewsMessage
    {
        public HideViewsMessage()
        {
        }
    }
}
