/*
 * Mutable holder for one sun position: public Elevation, Azimut and ExtraTerrestric fields.
 */
namespace BrideDex.MinuteSplitter
{
public class SunPosition
{
    public double Elevation;
    public double Azimut;
    public double ExtraTerrestric;
}
}
