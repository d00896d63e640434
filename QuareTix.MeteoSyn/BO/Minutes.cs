/*
 * Plain record holding an integer ID, a hash string and a values string.
 */
using System;

namespace QuareTix.MeteoSyn.Api
{
    public class Minutes
    {
        public int ID { get; set; }

        public String Hash { get; set; }

        public String Values { get; set; }
    }
}
