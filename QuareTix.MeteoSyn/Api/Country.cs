/*
 * Holds a Guid ID, the strings wmo2 and wmo3 and one name string per short key such as eng;
 * ToString returns eng, so any list that shows Country objects displays that field.
 */
using System;

namespace QuareTix.MeteoSyn.Api
{
    public class Country
    {
        public Guid ID { get; set; }
        public string wmo2 { get; set; }
        public string wmo3 { get; set; }
        public string deu { get; set; }
        public string eng { get; set; }
        public string fra { get; set; }
        public string ita { get; set; }
        public string esp { get; set; }
        public string pol { get; set; }
        public string rus { get; set; }
        public string por { get; set; }
        public string ces { get; set; }
        public string tur { get; set; }

        public override string ToString()
        {
            return eng;
        }
    }
}
