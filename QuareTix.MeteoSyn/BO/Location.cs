/*
 * A weather location record: geographic coordinates from GeoPoint plus the metadata taken from a
 * weather-file header, such as source, period years, mean values and P10/P90. Copy clones a record
 * through reflection, while CopyToDup and QuickCompare move and compare the same fields through
 * the value wrappers of a DuplicateLocation. HasValidCoreValues decides whether a record has the
 * minimum data to be used, and LocationExt adds a check on the source label. Both copy methods
 * report failure through their bool instead of throwing, and return whatever was filled before the
 * failure.
 */
using System;
using System.Reflection;

namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// All members are virtual so that subclasses can override them.
    /// </summary>
    public class Location : GeoPoint
    {
        public virtual Guid ID { get; set; }

        public virtual string WmoId { get; set; }

        public virtual string Name { get; set; }

        public virtual string Country { get; set; }

        public virtual string State { get; set; }

        public virtual double Alt { get; set; }

        /// <summary>
        /// Holds the time zone as the negation of the weather-file header value; WbvLocationMapper
        /// flips the sign in both directions.
        /// </summary>
        public virtual double TZone { get; set; }

        public virtual string PCode { get; set; }

        public virtual string DSource { get; set; }

        public virtual int TStart { get; set; }

        public virtual int TEnd { get; set; }

        /// <summary>
        /// GStart and GEnd hold years only; WbvLocationMapper fills them from the years of the
        /// header period.
        /// </summary>
        public virtual int GStart { get; set; }

        public virtual int GEnd { get; set; }

        public virtual double Gm { get; set; }

        public virtual double Tm { get; set; }

        public virtual double Fm { get; set; }

        public virtual string FileName { get; set; }

        public virtual double P10 { get; set; }

        public virtual double P90 { get; set; }

        public virtual int GNearestStationStart { get; set; }

        public virtual int GNearestStationEnd { get; set; }

        public virtual double UncertaintyOfInterpolation { get; set; }

        public virtual double ShareOfSatelliteData { get; set; }

        public virtual double YearToYearVariability { get; set; }

        public override string ToString()
        {
            // A null PCode formats as empty text, so the result then starts with a space, e.g.
            // PCode null and Name "Alpha" give " Alpha".
            return $"{PCode} {Name}";
        }

        /// <summary>
        /// Creates a copy of item, using a shallow copy. 
        /// </summary>
        /// <returns>a copy of the item where all set values are copies.</returns>
        public (Location copy, bool success) Copy()
        {
            Location copy = new Location();
            // Properties come from the runtime type, so for a subclass, setting a property that a
            // plain Location lacks throws, and the catch below returns false.
            var props = GetType().GetProperties();

            try
            {
                foreach (var prop in props)
                {
                    // Values are assigned as they are, so reference-typed values are shared
                    // between the original and the copy.
                    prop.SetValue(copy, prop.GetValue(this));
                }
            }
            catch (Exception)
            {
                // The copy keeps every property that was set before the failing one.
                return (copy, false);
            }
            return (copy, true);
        }

        /// <summary>
        /// Duplicate values
        /// </summary>
        /// <param name="otherLoc"></param>
        /// <returns></returns>
        public bool QuickCompare(DuplicateLocation otherLoc)
        {
            try
            {
                // Doubles are compared for exact equality, and each .value is cast to the type of
                // the matching property, so a boxed value of another type, or null for a numeric
                // field, throws. The fallback below repeats the test without FileName, and an
                // exception raised there reaches the caller.
                return this.Name == (string)otherLoc.Name.value
                && this.GStart == (int)otherLoc.GStart.value
                && this.GEnd == (int)otherLoc.GEnd.value
                && this.FileName == (string)otherLoc.FileName.value
                && this.P10 == (double)otherLoc.P10.value
                && this.P90 == (double)otherLoc.P90.value
                && this.Gm == (double)otherLoc.Gm.value
                && this.Tm == (double)otherLoc.Tm.value
                && this.Lat == otherLoc.Lat
                && this.Lon == otherLoc.Lon
                ;
            }
            catch (Exception)
            {
                return this.Name == (string)otherLoc.Name.value
                     && this.GStart == (int)otherLoc.GStart.value
                     && this.GEnd == (int)otherLoc.GEnd.value
                     && this.P10 == (double)otherLoc.P10.value
                     && this.P90 == (double)otherLoc.P90.value
                     && this.Gm == (double)otherLoc.Gm.value
                     && this.Tm == (double)otherLoc.Tm.value
                     && this.Lat == otherLoc.Lat
                     && this.Lon == otherLoc.Lon
                     ;
            }
        }

        /// <summary>
        /// Creates a DuplicateLocation copy of the location object.
        /// </summary>
        /// <returns>A DuplicateLocation with an added property with the original value</returns>
        public (DuplicateLocation loc, bool success) CopyToDup()
        {
            DuplicateLocation copy = new DuplicateLocation();

            try
            {
                // Each line writes into a wrapper of copy, so if one throws, only the assignments
                // before it are kept; Lat and Lon are set directly because they are not wrapped.
                copy.ID.value = this.ID;
                copy.Name.value = this.Name;
                copy.FileName.value = this.FileName;
                copy.Alt.value = this.Alt;
                copy.Country.value = this.Country;
                copy.Fm.value = this.Fm;
                copy.Tm.value = this.Tm;
                copy.Gm.value = this.Gm;
                copy.P10.value = this.P10;
                copy.P90.value = this.P90;
                copy.State.value = this.State;
                copy.DSource.value = this.DSource;
                copy.PCode.value = this.PCode;
                copy.GStart.value = this.GStart;
                copy.GEnd.value = this.GEnd;
                copy.TStart.value = this.TStart;
                copy.TEnd.value = this.TEnd;
                copy.TZone.value = this.TZone;
                copy.WmoId.value = this.WmoId;
                copy.Lat = this.Lat;
                copy.Lon = this.Lon;
                copy.UncertaintyOfInterpolation.value = this.UncertaintyOfInterpolation;
                copy.ShareOfSatelliteData.value = this.ShareOfSatelliteData;
                copy.GNearestStationEnd.value = this.GNearestStationEnd;
                copy.GNearestStationStart.value = this.GNearestStationStart;
                copy.YearToYearVariability.value = this.YearToYearVariability;
            }
            catch (Exception)
            {
                // Action is reset on both paths, so every copy starts with the same action value.
                copy.Action = 0;
                return (copy, false);
            }

            copy.Action = 0;
            return (copy, true);
        }

        public bool HasValidCoreValues()
        {
            // Checks run in order and stop at the first failure; Name, Country and FileName must
            // each be non-null and non-empty.
            if (string.IsNullOrEmpty(Name))
                return false;

            if (string.IsNullOrEmpty(this.Country))
                return false;

            if (string.IsNullOrEmpty(FileName))
                return false;

            if (!this.IsValidGeoPoint())
                return false;

            // A location with no mean irradiation counts as invalid.
            if (Gm <= 0)
                return false;

            // Mean temperatures below -80 are rejected as not plausible.
            if (Tm < -80)
                return false;

            return true;
        }
    }

    public static class LocationExt
    {
        /// <summary>
        /// Flags records whose source says Meteonorm 7.2 without the "c3" marker; the misspelled
        /// "Meteornom" form is always flagged.
        /// </summary>
        public static bool HasMn72Bug(this Location @this)
        {

            if (String.IsNullOrEmpty(@this.DSource))
                return false;

            if (@this.DSource.Contains("Meteornom 7.2"))
                return true;

            // Contains is case-sensitive, so "Meteonorm 7.2 c3" returns false, while "Meteonorm
            // 7.2" and "Meteonorm 7.2 C3" return true.
            return (@this.DSource.Contains("Meteonorm 7.2") && !@this.DSource.Contains("c3"));
        }
    }
}
