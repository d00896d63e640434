/*
 * Holds one Message string; TopoResult uses it for its JSON status field.
 */
namespace QuareTix.MeteoSyn.Api
{
    public class Status
    {
        public string Message;
    }
}
