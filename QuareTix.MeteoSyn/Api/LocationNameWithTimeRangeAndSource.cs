/*
 * Holds a location's ID, name, G year range and data source, and formats them for display.
 */
using System;

namespace QuareTix.MeteoSyn.Api
{
    public class LocationNameWithTimeRangeAndSource
    {
        public Guid ID { get; set; }

        public string Name { get; set; }

        public int GStart { get; set; }

        public int GEnd { get; set; }

        public string DSource { get; set; }

        public override string ToString()
        {
            // Years up to 1899 count as unset: 2000 and 2019 give "Name (2000-2019, source)",
            // while a GStart of 0 gives only the name.
            if(GStart > 1899 && GEnd > 1899)
            {
                return $"{Name} ({GStart}-{GEnd}, {DSource})";
            }
            else
            {
                return Name;
            }
            
        }
    }
}
