/*
 * Contract with four lists that can only be assigned, not read back, and readable Meteonorm
 * persistent data.
 */
namespace QuareTix.MeteoSyn
{
    using System.Collections.Generic;

    using QuareTix.MeteoSyn.Api;
    
    public interface IMeasuredData
    {
        List<double> F { set; }

        List<double> G { set; }

        List<double> H { set; }

        MeteonormPersistentData MeteonormPersistentData { get; }

        List<double> T { set; }
    }
}
