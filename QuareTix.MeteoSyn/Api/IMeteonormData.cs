/*
 * Read-only result: error code and message, G and T means, and G's start and end years.
 */
namespace QuareTix.MeteoSyn.Api
{
    public interface IMeteonormData
    {
        double ErrorCode { get; }
        string ErrorMessage { get; }
        int GEndYear { get; }
        double GMean { get; }
        int GStartYear { get; }
        double TMean { get; }
    }
}
