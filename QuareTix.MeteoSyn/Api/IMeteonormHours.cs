/*
 * Read-only results: altitude, time zone, error code and message, G and T means, G's year range,
 * and F, G, H and T values looked up by index.
 */
namespace QuareTix.MeteoSyn.Api
{
    public interface IMeteonormHours
    {
        int Alt { get; }
        
        double ErrorCode { get; }
        
        string ErrorMessage { get; }
        
        int GEndYear { get; }
        
        double GMean { get; }
        
        int GStartYear { get; }
        
        double TMean { get; }
        
        double TZone { get; }
        
        double F(int i);
        
        double G(int i);
        
        double H(int i);
        
        string SetMn7Hours(mnd_70.mnd_class1.f8765_4s mn7Data);
        
        double T(int i);
    }
}
