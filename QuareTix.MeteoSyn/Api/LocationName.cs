/*
 * Pairs a location's Guid with its name; ToString shows Name in lists.
 */
using System;

namespace QuareTix.MeteoSyn.Api
{
    public class LocationName
    {
        public Guid ID { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
