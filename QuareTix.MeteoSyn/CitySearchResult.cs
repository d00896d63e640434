/*
 * Receives the deserialized city search reply and exposes its raw geonames array and its first
 * entry as a Location.
 */
using QuareTix.MeteoSyn.Api;

namespace QuareTix.MeteoSyn
{
    [System.Reflection.Obfuscation(Exclude=true)]
    internal class CitySearchResult
    {
        public Geonames[] geonames { get; set; }

        public Location location
        {
            get
            {
                // An empty array gives null, and a null array throws.
                if (this.geonames.Length > 0)
                {
                    return new CitySearchToLocationAdapter(this.geonames[0]);
                }

                return null;
            }
        }
    }
}
