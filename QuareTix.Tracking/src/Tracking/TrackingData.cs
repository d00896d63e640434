/*
 * Defines named, typed values for one tracking record, and a control that starts each record with
 * a UTC timestamp and a hashed user identifier before callers add more.
 */
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System;

namespace QuareTix.Tracking
{
    public class TrackingData
    {
        public string Name { get; set; }

        public SqlDbType Type { get; set; }
        public Object Value { get; set; }

    }

    public class TrackingControl : AbstractTrackingData
    {
        public override void CreateTrackingData()
        {
            // Replaces any earlier list, discarding values added before this call.
            TrackingDataList = new List<TrackingData>();

            TrackingDataList.Add(new TrackingData() { Name = "ReportDateTime", Type = SqlDbType.DateTime, Value = DateTime.Now.ToUniversalTime().ToString("s") }); // UTC-Timestamp
            // Hashes user name plus machine name, so one user on two machines gives two IDs.
            TrackingDataList.Add(new TrackingData() { Name = "UserID", Type = SqlDbType.VarChar, Value = CalculateHash(Environment.UserName + Environment.MachineName) });
        }

        public override void AddTrackingData(TrackingData data)
        {
            TrackingDataList.Add(data);
        }
    }
}
