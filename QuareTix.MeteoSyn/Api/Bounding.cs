/*
 * Holds one country's edge coordinates under its Iso2 code; CountryModel.GetBounding matches that
 * code ignoring case.
 */
using System;

namespace QuareTix.MeteoSyn.Api
{
    public class Bounding
    {
        public virtual Guid ID { get; set; }

        public virtual double West { get; set; }

        public virtual double East { get; set; }

        public virtual double North { get; set; }

        public virtual double South { get; set; }

        public virtual string Iso2 { get; set; }

    }
}
