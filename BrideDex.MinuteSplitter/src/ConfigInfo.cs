/*
 * Holds output and calculation options as public fields with defaults, for example three digits, a
 * dot separator and 50 iterations per hour.
 */
namespace BrideDex.MinuteSplitter
{
  public class ConfigInfo
  {
    public int NrOfDigits = 3;
    public string DecimalSeparator = ".";
    public bool ExportForTORRIZA = true;
    public bool WithInputData = false;
    public bool WithClearSky = false;
    public int MaxIterationsPerHour = 50;
    public bool UseNrelSpa = false;
    public bool UsePredefinedRandomNumbers = false;
  }
}
