/*
 * Carries a site's latitude, longitude, elevation, p_value, timezone and period text along with
 * its output_parameters series lists.
 */
namespace QuareTix.MeteoSyn.Models;

public class SolcastModel
{
    public double latitude { get; set;}
    public double longitude { get; set; }
    public string p_value { get; set; }
    public int elevation { get; set; }
    public string timezone { get; set; }
    
    public string period { get; set; }
    public OutputParameters output_parameters { get; set; }
}
