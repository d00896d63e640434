/*
 * Copies a Geonames entry's name, coordinates and country code into a Location.
 */
using System;
using QuareTix.MeteoSyn.Api;

namespace QuareTix.MeteoSyn
{
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class CitySearchToLocationAdapter : Location
    {
        public CitySearchToLocationAdapter(Geonames geonames)
        {
            this.Name      = geonames.name;
            this.Lat       = geonames.Lat;
            this.Lon       = geonames.Lon;
            this.Country   = geonames.CountryCode;
            // A new Guid is made for each instance, so the same place found twice gets two
            // different IDs.
            this.ID = Guid.NewGuid();
        }
    }
}
