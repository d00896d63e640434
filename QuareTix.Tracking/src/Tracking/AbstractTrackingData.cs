using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace QuareTix.Tracking
{
    /// <summary>
    /// One tracking row: its columns and values, turned into a parameterised INSERT.
    /// </summary>
    public abstract class AbstractTrackingData
    {
        public List<TrackingData> TrackingDataList { get; set; }

        public abstract void CreateTrackingData();

        public abstract void AddTrackingData(TrackingData data);

        /// <summary>
        /// Hex SHA-256 of the text, so a row names no user or machine in plain text.
        /// </summary>
        public string CalculateHash(string text)
        {
            using (var sha = SHA256.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// INSERT of one row into the table, one parameter per tracking value.
        /// </summary>
        public string GetSqlCommandInsertInto(string table)
        {
            return string.Format("INSERT INTO [{0}] ({1}) VALUES ({2})", table,
                string.Join(", ", TrackingDataList.Select(d => "[" + d.Name + "]")),
                string.Join(", ", TrackingDataList.Select(d => "@" + d.Name)));
        }

        /// <summary>
        /// Adds the tracking values to the command as its parameters.
        /// </summary>
        public void GetTrackingData(SqlCommand command)
        {
            foreach (var data in TrackingDataList)
            {
                command.Parameters.Add("@" + data.Name, data.Type).Value = data.Value;
            }
        }
    }
}
