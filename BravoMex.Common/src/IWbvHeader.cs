/*
 * Declares a file header as a set of read-write properties: text, integer, flag, double and
 * DateTime values, a version byte, and raw byte and string arrays. WbvFileReader reads one of
 * these properties, Inhalt, to pick the layout of the hourly data that follows the header.
 * Implementations must also supply their own hash code method, declared at the end.
 */
using System;

namespace BravoMex.Common
{
    public interface IWbvHeader
    {
        string   Name                      { get; set; }
        string   Kennung                   { get; set; }
        /// <summary>
        /// WbvFileReader.GetFileContent compares this text exactly with fixed strings such as "T;G"
        /// to decide how many values it reads per hourly entry.
        /// </summary>
        string   Inhalt                    { get; set; }
        int      NMin                      { get; set; }
        int      NMax                      { get; set; }
        int      Ztznint                   { get; set; }
        bool     Astronomisch              { get; set; }
        double   Lat                       { get; set; }
        double   Lon                       { get; set; }
        double   Omegakorrektur            { get; set; }
        double   Normaussentemp            { get; set; }
        string   PCode                     { get; set; }
        string   Country                   { get; set; }
        string   Bundesland                { get; set; }
        double   Alt                       { get; set; }
        DateTime ZeitraumVon               { get; set; }
        DateTime ZeitraumBis               { get; set; }
        string   DSource                   { get; set; }
        double Gm                        { get; set; }
        double Tm                        { get; set; }
        double   Mittelwindgeschwindigkeit { get; set; }
        int      Strahlungsgenerator       { get; set; }
        double TZone                     { get; set; }
        byte     Version                   { get; set; }
        string   Wmo                       { get; set; }
        string   Hash                      { get; set; }
        byte[]   Dummy2                    { get; set; }
        string[] Dummy3                    { get; set; }
        string   P10                       { get; set; }
        string   P90                       { get; set; }
		int      GNearestStationStart       { get; set; }
		int      GNearestStationEnd         { get; set; }
		double   UncertaintyOfInterpolation { get; set; }
		double   ShareOfSatelliteData       { get; set; }
		double   YearToYearVariability      { get; set; }
	    /// <summary>
	    /// The new modifier hides object.GetHashCode for callers that hold a variable of this
	    /// interface type, so such calls bind to this member, which every implementation must
	    /// provide.
	    /// </summary>
	    new int GetHashCode();
    }
}
