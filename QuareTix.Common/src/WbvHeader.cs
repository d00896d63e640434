/*
 * Defines the header record of the binary weather file. The interface lists the stored fields in
 * the order WBVFileWriter writes them and WbvHeaderReader reads them, followed by two fields
 * outside that layout. Equality and the hash code look only at location, altitude, time zone, the
 * two means, version and period, so headers that differ only in text fields compare equal.
 */
using System;

namespace QuareTix.Common
{
    public interface IWbvHeader
    {
        string Name { get; set; }
        string Kennung { get; set; }
        string Inhalt { get; set; }
        int NMin { get; set; }
        int NMax { get; set; }
        int Ztznint { get; set; }
        bool Astronomisch { get; set; }
        double Lat { get; set; }
        double Lon { get; set; }
        double Omegakorrektur { get; set; }
        double Normaussentemp { get; set; }
        string PCode { get; set; }
        string Country { get; set; }
        string Bundesland { get; set; }
        double Alt { get; set; }
        DateTime ZeitraumVon { get; set; }
        DateTime ZeitraumBis { get; set; }
        string DSource { get; set; }
        double Gm { get; set; }
        double Tm { get; set; }
        double Mittelwindgeschwindigkeit { get; set; }
        int Strahlungsgenerator { get; set; }
        /// <summary>
        /// The reader replaces a stored value of 0, or one beyond ±12, with Ztznint when Ztznint
        /// lies within ±12.
        /// </summary>
        double TZone { get; set; }
        byte Version { get; set; }
        string Wmo { get; set; }
        /// <summary>
        /// Written last in the header; the reader keeps a stored value only when it splits into
        /// eight dash-separated parts.
        /// </summary>
        string Hash { get; set; }
        byte[] Dummy2 { get; set; }
        string[] Dummy3 { get; set; }

        int GetHashCode();
    }

    public class WbvHeader : IWbvHeader
    {
        public String Name { get; set; }

        /// <summary>
        /// Kennung
        /// </summary>
        public String Kennung { get; set; }

        /// <summary>
        /// Inhalt -> Typ
        /// </summary>
        public String Inhalt { get; set; }

        /// <summary>
        /// Höhere vertikale Windmessung
        /// </summary>
        public int NMin { get; set; }

        /// <summary>
        /// Niedrige vertikale Windmessung
        /// </summary>
        public int NMax { get; set; }

        /// <summary>
        /// Zeitzone Integer
        /// </summary>
        public int Ztznint { get; set; }

        /// <summary>
        /// Ist Astronomisch
        /// </summary>
        public bool Astronomisch { get; set; }

        /// <summary>
        /// Scaled by 1000 in GetHashCode and by 100 in WBVFileWriter's file hash.
        /// </summary>
        public double Lat { get; set; }

        public double Lon { get; set; }

        public double Omegakorrektur { get; set; }

        public double Normaussentemp { get; set; }

        /// <summary>
        /// PLZ
        /// </summary>
        public String PCode { get; set; }

        /// <summary>
        /// Identifikation vom Land
        /// </summary>
        public String Country { get; set; }

        /// <summary>
        /// Bundesland
        /// </summary>
        public String Bundesland { get; set; }

        /// <summary>
        /// Höhe über NN
        /// </summary>
        public double Alt { get; set; }

        /// <summary>
        /// Stored as fractional days since WbvConstants.DelphiStartTime; only the year enters
        /// either hash.
        /// </summary>
        public DateTime ZeitraumVon { get; set; }

        public DateTime ZeitraumBis { get; set; }

        /// <summary>
        /// Herkunft der Daten/Eigentlich nur eine Angabe oder Notiz
        /// </summary>
        public String DSource { get; set; }

        public double Gm { get; set; }

        public double Tm { get; set; }

        public double Mittelwindgeschwindigkeit { get; set; }

        /// <summary>
        /// Strahlungsgenerator
        /// </summary>
        public int Strahlungsgenerator { get; set; }

        /// <summary>
        /// Zeitzone
        /// </summary>
        public double TZone { get; set; }

        /// <summary>
        /// Versionsnummer
        /// </summary>
        public byte Version { get; set; }

        /// <summary>
        /// Nummer/Kennung von MeteoStation
        /// </summary>
        public string Wmo { get; set; }

        /// <summary>
        /// Hash-String aus Header und Content
        /// </summary>
        public string Hash { get; set; }

        /// <summary>
        /// Not part of the layout that WBVFileWriter encodes.
        /// </summary>
        public byte[] Dummy2 { get; set; }

        public string[] Dummy3 { get; set; }

        /// <summary>
        /// Throws NullReferenceException for a null argument; doubles compare with Equals, so two
        /// NaN values match.
        /// </summary>
        public bool Equals(WbvHeader header)
        {
            return header.Lat.Equals(Lat) && header.Lon.Equals(Lon) && header.TZone.Equals(TZone) && header.Alt.Equals(Alt) && header.Gm.Equals(Gm) &&
                   header.Tm.Equals(Tm) && header.Version.Equals(Version) && header.ZeitraumBis.Equals(ZeitraumBis) && header.ZeitraumVon.Equals(ZeitraumVon);
        }

        public override bool Equals(object obj)
        {
            return obj is WbvHeader && Equals((WbvHeader)obj);
        }

        /// <summary>
        /// Sums values derived from the fields Equals compares, so equal headers hash equal.
        /// Convert.ToInt32 rounds half to even: Gm 1000, Lat 52.5, Lon 13.5, Tm 9.5, Alt 34, TZone
        /// 1, years 2020 and 2020 and Version 2 sum to 71086.5, giving 71086. A sum outside the
        /// Int32 range throws OverflowException.
        /// </summary>
        public override int GetHashCode()
        {
            int hashcode = Convert.ToInt32(Gm + (Lat*1000) + (Lon*1000) + Tm + Alt + TZone + ZeitraumVon.Year + ZeitraumBis.Year + Version);
            return hashcode;
        }
    }
}
