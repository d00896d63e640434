/*
 * Holds one candidate value together with its TypeCode, a position and a recommended flag; a new
 * entry starts unrecommended with index -1.
 */
using System;

namespace QuareTix.MeteoSyn.Api.Models.DatabaseRepair
{
    public class VLEntry
    {
        public object value { get; set; }
        public TypeCode valueTypeCode { get; set; }
        public int index { get; set; }

        public bool recommended { get; set; }

        public VLEntry()
        {
            recommended = false;
            index = -1;
        }
    }
}
