/*
 * Models one candidate record in a set of duplicate locations: a GeoPoint whose location
 * attributes are each wrapped in a VLEntry tagged with the TypeCode of the value it should hold,
 * plus action, confidence and status flags. Reflection ties the VLEntry properties together:
 * SetIndex stamps a row index into every one of them and GetVLNames lists their names, so a new
 * VLEntry property joins both without other edits. CopyToLocation unboxes each entry into a new
 * Location and reports whether every cast worked. DuplicateLocationValueLists pairs each attribute
 * with an Infragistics ValueList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuareTix.MeteoSyn.Api.Models.DatabaseRepair;
using System.Reflection;
using Infragistics.Win;

namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// Attribute values sit in VLEntry.value as boxed objects, while Lat and Lon are plain GeoPoint
    /// values that need no conversion.
    /// </summary>
    public class DuplicateLocation : GeoPoint
    {   

        /// <summary>
        /// Action starts at 0 and SetAction sets it together with RecommendedAction, so Action can
        /// be changed later while RecommendedAction keeps the suggested value.
        /// </summary>
        public int Action { get; set; }

        public int Confidence { get; set; }

        public int Index { get; set; }

        public string Type { get; set; }

        public bool IsReference { get; set; }

        public bool IsInDatabase { get; set; }

        public bool HasWbvFile { get; set; }

        /// <summary>
        /// Unlike the other members, IsVisible is a public field, and it defaults to true.
        /// </summary>
        public bool IsVisible = true;

        /// <summary>
        /// The constructor fills DetailLog with an empty list, so lines can be added without a null
        /// check.
        /// </summary>
        public List<string> DetailLog { get; set; }

        // vl entries

        public VLEntry ID { get; set; }
        public VLEntry WmoId { get; set; }
        public VLEntry Name { get; set; }
        public VLEntry Country { get; set; }
        public VLEntry State { get; set; }
        public VLEntry Alt { get; set; }
        public VLEntry TZone { get; set; }
        public VLEntry PCode { get; set; }
        public VLEntry DSource { get; set; }
        public VLEntry TStart { get; set; }
        public VLEntry TEnd { get; set; }
        public VLEntry GStart { get; set; }
        public VLEntry GEnd { get; set; }
        public VLEntry Gm { get; set; }
        public VLEntry Tm { get; set; }
        public VLEntry Fm { get; set; }
        public VLEntry FileName { get; set; }
        public VLEntry P10 { get; set; }
        public VLEntry P90 { get; set; }
        public VLEntry GNearestStationStart { get; set; }
        public VLEntry GNearestStationEnd { get; set; }
        public VLEntry UncertaintyOfInterpolation { get; set; }
        public VLEntry ShareOfSatelliteData { get; set; }
        public VLEntry YearToYearVariability { get; set; }

        public int RecommendedAction { get; set; }

        /// <summary>
        /// All 24 VLEntry properties are created here, so none is null after construction and
        /// SetIndex and CopyToLocation can dereference each one.
        /// </summary>
        public DuplicateLocation()
        {
            IsReference = false;
            Action = 0;
            RecommendedAction = 0;
            DetailLog = new List<string>();

            Lat = Lat;
            Lon = Lon;

            //ValueLists             

            ID = new VLEntry();
            // ID is tagged Object because CopyToLocation casts its value to Guid, and Guid has no
            // TypeCode of its own.
            ID.valueTypeCode = TypeCode.Object;

            Name = new VLEntry();
            Name.valueTypeCode = TypeCode.String;

            FileName = new VLEntry();
            FileName.valueTypeCode = TypeCode.String;

            // Each TypeCode must match the exact cast in CopyToLocation, because unboxing needs
            // the exact type: a boxed int 250 stored in Alt makes (double)Alt.value throw, and the
            // copy fails.
            Alt = new VLEntry();
            Alt.valueTypeCode = TypeCode.Double;

            Country = new VLEntry();
            Country.valueTypeCode = TypeCode.String;

            Fm = new VLEntry();
            Fm.valueTypeCode = TypeCode.Double;

            Tm = new VLEntry();
            Tm.valueTypeCode = TypeCode.Double;

            Gm = new VLEntry();
            Gm.valueTypeCode = TypeCode.Double;

            P10 = new VLEntry();
            P10.valueTypeCode = TypeCode.Double;

            P90 = new VLEntry();
            P90.valueTypeCode = TypeCode.Double;

            State = new VLEntry();
            State.valueTypeCode = TypeCode.String;

            DSource = new VLEntry();
            DSource.valueTypeCode = TypeCode.String;

            PCode = new VLEntry();
            PCode.valueTypeCode = TypeCode.String;

            // The year fields GStart, GEnd, TStart and TEnd are Int32 and are read back with (int)
            // casts.
            GStart = new VLEntry();
            GStart.valueTypeCode = TypeCode.Int32;

            GEnd = new VLEntry();
            GEnd.valueTypeCode = TypeCode.Int32;

            TStart = new VLEntry();
            TStart.valueTypeCode = TypeCode.Int32;

            TEnd = new VLEntry();
            TEnd.valueTypeCode = TypeCode.Int32;

            TZone = new VLEntry();
            TZone.valueTypeCode = TypeCode.Double;

            WmoId = new VLEntry();
            WmoId.valueTypeCode = TypeCode.String;

            UncertaintyOfInterpolation = new VLEntry();
            UncertaintyOfInterpolation.valueTypeCode = TypeCode.Double;

            ShareOfSatelliteData  = new VLEntry();
            ShareOfSatelliteData .valueTypeCode = TypeCode.Double;

            GNearestStationEnd = new VLEntry();
            GNearestStationEnd.valueTypeCode = TypeCode.Int32;

            GNearestStationStart = new VLEntry();
            GNearestStationStart.valueTypeCode = TypeCode.Int32;

            YearToYearVariability = new VLEntry();
            YearToYearVariability.valueTypeCode = TypeCode.Double;
        }

        /// <summary>
        /// -99 means no confidence was passed: SetAction(2) leaves Confidence unchanged,
        /// SetAction(2, 80) sets it to 80, and a real value of -99 cannot be stored through this
        /// method.
        /// </summary>
        public void SetAction(int action, int confidence = -99)
        {
            Action = action;
            RecommendedAction = action;

            if(confidence != -99)
            {
                Confidence = confidence;
            }            
        }

        public void SetIndex(int index)
        {
            // Every public property whose type's full name contains VLEntry is updated, so a new
            // VLEntry property is indexed without changing this loop.
            foreach(var info in typeof(DuplicateLocation).GetProperties())
            {
                if (info.PropertyType.FullName.Contains("VLEntry"))
                {
                    VLEntry entry = (VLEntry)info.GetValue(this);
                    entry.index = index;
                    // Writing the entry back keeps the index whether VLEntry is a class or a
                    // struct, since for a struct the cast yields a copy.
                    info.SetValue(this, entry);
                }
            }

            Index = index;
        }

        public static string[] GetVLNames()
        {
            // Uses the same type-name filter as SetIndex; the order follows GetProperties, which
            // .NET does not promise to be declaration order.
            return typeof(DuplicateLocation).GetProperties().Where(p => p.PropertyType.FullName.Contains("VLEntry")).Select(p => p.Name).ToArray();
        }

        /// <summary>
        /// Stops at the first failed cast and returns the partly filled Location with success
        /// false; a null value is accepted for string fields but throws for the Guid, double and
        /// int ones.
        /// </summary>
        public (Location location, bool success) CopyToLocation()
        {
            Location l = new Location();
            try
            {
                l.ID = (Guid)ID.value;

                l.Name = (string)Name.value;

                l.FileName = (string)FileName.value;

                l.Alt = (double)Alt.value;

                l.Country = (string)Country.value;

                l.Fm = (double)Fm.value;

                l.Tm = (double)Tm.value;

                l.Gm = (double)Gm.value;

                l.P10 = (double)P10.value;

                l.P90 = (double)P90.value;

                l.State = (string)State.value;

                l.DSource = (string)DSource.value;

                l.PCode = (string)PCode.value;

                l.GStart = (int)GStart.value;

                l.GEnd = (int)GEnd.value;

                l.TStart = (int)TStart.value;

                l.TEnd = (int)TEnd.value;

                l.TZone = (double)TZone.value;

                l.WmoId = (string)WmoId.value;

                // Lat and Lon come straight from GeoPoint, so these two assignments cannot fail.
                l.Lat = Lat;

                l.Lon = Lon;

                l.UncertaintyOfInterpolation = (double)UncertaintyOfInterpolation.value;

                l.ShareOfSatelliteData = (double)ShareOfSatelliteData.value;

                l.GNearestStationEnd = (int)GNearestStationEnd.value;

                l.GNearestStationStart = (int)GNearestStationStart.value;

                l.YearToYearVariability = (double)YearToYearVariability.value;
            }
            catch (Exception)
            {
                return (l, false);
            }

            return (l, true);
        }
    }

    /// <summary>
    /// Each VLEntry property declared in DuplicateLocation has a property here with the same name
    /// plus _VL.
    /// </summary>
    public class DuplicateLocationValueLists : GeoPoint
    {
        public ValueList ID_VL { get; set; }
        public ValueList WmoId_VL { get; set; }
        public ValueList Name_VL { get; set; }
        public ValueList Country_VL { get; set; }
        public ValueList State_VL { get; set; }
        public ValueList Alt_VL { get; set; }
        public ValueList TZone_VL { get; set; }
        public ValueList PCode_VL { get; set; }
        public ValueList DSource_VL { get; set; }
        public ValueList TStart_VL { get; set; }
        public ValueList TEnd_VL { get; set; }
        public ValueList GStart_VL { get; set; }
        public ValueList GEnd_VL { get; set; }
        public ValueList Gm_VL { get; set; }
        public ValueList Tm_VL { get; set; }
        public ValueList Fm_VL { get; set; }
        public ValueList FileName_VL { get; set; }
        public ValueList P10_VL { get; set; }
        public ValueList P90_VL { get; set; }
        public ValueList GNearestStationStart_VL { get; set; }
        public ValueList GNearestStationEnd_VL { get; set; }
        public ValueList UncertaintyOfInterpolation_VL { get; set; }
        public ValueList ShareOfSatelliteData_VL { get; set; }
        public ValueList YearToYearVariability_VL { get; set; }
    }
}
