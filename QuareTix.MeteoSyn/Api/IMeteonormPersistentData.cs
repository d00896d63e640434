/*
 * Get-only results of a Meteonorm run: Alt, an MnStatus code and message, GStartYear, GEndYear,
 * GTotal, TMean and TZone, plus four settable float arrays F, G, H and T.
 */
using static MN9.SelraTor.OriginalMethodsAndClasses;

namespace QuareTix.MeteoSyn.Api
{
    public interface IMeteonormPersistentData
    {
        int Alt { get; }
        MnStatus ErrorCode { get; }
        string ErrorMessage { get; }
        int GEndYear { get; }
        double GTotal { get; }
        int GStartYear { get; }
        double TMean { get; }
        double TZone { get; }


        float[] F { get; set; }
        float[] G { get; set; }
        float[] H { get; set; }
        float[] T { get; set; }
    }
}
