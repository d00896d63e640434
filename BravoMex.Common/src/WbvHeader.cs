/*
 * Holds the header fields that WbvHeaderReader fills and WBVFileWriter serializes, and defines
 * equality over only the location, means, version and time-range values. Equals and GetHashCode
 * use the same nine values, so headers that compare equal also produce equal hash codes.
 */
using System;

namespace BravoMex.Common
{
    public class WbvHeader : IWbvHeader
    {
        public string   Name                      { get; set; }
        public string   Kennung                   { get; set; }
        public string   Inhalt                    { get; set; }
        public int      NMin                      { get; set; }
        public int      NMax                      { get; set; }
        public int      Ztznint                   { get; set; }
        public bool     Astronomisch              { get; set; }
        public double   Lat                       { get; set; }
        public double   Lon                       { get; set; }
        public double   Omegakorrektur            { get; set; }
        public double   Normaussentemp            { get; set; }
        public string   PCode                     { get; set; }
        public string   Country                   { get; set; }
        public string   Bundesland                { get; set; }
        public double   Alt                       { get; set; }
        public DateTime ZeitraumVon               { get; set; }
        public DateTime ZeitraumBis               { get; set; }
        public string   DSource                   { get; set; }
        public double Gm                        { get; set; }
        public double Tm                        { get; set; }
        public double   Mittelwindgeschwindigkeit { get; set; }
        public int      Strahlungsgenerator       { get; set; }
        public double TZone                     { get; set; }
        public byte     Version                   { get; set; }
        public string   Wmo                       { get; set; }
        public string   Hash                      { get; set; }
        public byte[]   Dummy2                    { get; set; }
        public string[] Dummy3                    { get; set; }
        public string   P10                       { get; set; }
        public string   P90                       { get; set; }

	    public int    GNearestStationStart       { get; set; } 
		public int    GNearestStationEnd         { get; set; }   
		public double UncertaintyOfInterpolation { get; set; }                                       
		public double ShareOfSatelliteData       { get; set; }                
		public double YearToYearVariability      { get; set; }                                                    

	    /// <summary>
	    /// Compares Lat, Lon, TZone, Alt, Gm, Tm, Version, ZeitraumBis and ZeitraumVon and ignores
	    /// names, codes, hash and the quality fields, so two headers that differ only in Name are
	    /// equal. A null argument throws NullReferenceException.
	    /// </summary>
	    public bool Equals(WbvHeader header)
		{
		    // Doubles are compared by exact value, so 47.5 and 47.50000001 differ, while NaN
		    // equals NaN.
		    if (header.Lat.Equals(Lat))
		    {
		        if (header.Lon.Equals(Lon))
		        {
		            if (header.TZone.Equals(TZone))
		            {
		                if (header.Alt.Equals(Alt))
		                {
		                    if (header.Gm.Equals(Gm))
		                    {
		                        if (header.Tm.Equals(Tm))
		                        {
		                            if (header.Version.Equals(Version))
		                            {
		                                if (header.ZeitraumBis.Equals(ZeitraumBis))
		                                {
		                                    return header.ZeitraumVon.Equals(ZeitraumVon);
		                                }
		                            }
		                        }
		                    }
		                }
		            }
		        }
		    }

		    return false;
		}

	    public override bool Equals(object obj)
	    {
	        // Rejects null and other types before calling the typed overload, which would
	        // otherwise dereference null.
	        return obj is WbvHeader && Equals((WbvHeader)obj);
	    }

	    public override int GetHashCode()
	    {
	        // Sums the fields with Lat and Lon scaled by 1000 and only the years of the dates,
	        // then Convert.ToInt32 rounds halves to even. Example: Gm 1100, Lat 47.5, Lon 11.25,
	        // Tm 9.5, Alt 500, TZone 1, years 2001 and 2010, Version 3 sum to 64374.5 and give
	        // 64374. A sum outside the int range throws OverflowException.
	        return Convert.ToInt32(this.Gm+
	                               Lat * 1000 +
	                               Lon * 1000 +
	                               Tm +
	                               Alt +
	                               TZone +
	                               ZeitraumVon.Year +
	                               ZeitraumBis.Year +
	                               Version);
	    }
	}
}
