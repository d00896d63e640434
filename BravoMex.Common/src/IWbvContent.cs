/*
 * Declares two read-only aggregate values, GMean and TMean, over file content.
 */
namespace BravoMex.Common
{
    public interface IWbvContent
    {
        double GMean { get; }
        double TMean { get; }
    }
}
