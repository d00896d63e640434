using System;
using System.Collections.Generic;
using System.Linq;
using BravoMex.Api.Geolocation.Shared.Models;

namespace QuareTix.MeteoSyn.Api.Services
{
    /// <summary>
    /// Base of the geolocation API searchers: turns the API's results into project sites and
    /// locations (country as ISO2, state as the region's name).
    /// </summary>
    public abstract class AlsavexGeolocationApiSearcher
    {
        /// <summary>
        /// One site a result; results that are only a country or region are left out unless
        /// keepCountryRegions is set.
        /// </summary>
        protected List<TORRIZA3000Wrapper.ProjektStandort> GetLocationListFromResult(List<Geolocation> results, bool keepCountryRegions)
        {
            return results
                .Where(r => keepCountryRegions || !"CountryRegion".Equals(r.EntityType))
                .Select(r =>
                {
                    var address = r.Address ?? new Geolocation.AddressDetails();
                    var location = GetLocationFromResult(r);
                    return new TORRIZA3000Wrapper.ProjektStandort
                    {
                        MeteoSynLocation = location,
                        Name = location.Name,
                        Country = address.CountryIso2,
                        Latitude = r.Point?.Latitude,
                        Longitude = r.Point?.Longitude,
                        State = address.Region,
                        Locality = address.Locality,
                        Postcode = address.PostalCode,
                        Address = (address.Road + " " + address.HouseNumber).Trim(),
                        AddressAdditionalInfo = r.DisplayName,
                        Confidence = r.Confidence,
                    };
                })
                .ToList();
        }

        protected Location GetLocationFromResult(Geolocation result)
        {
            var address = result.Address ?? new Geolocation.AddressDetails();
            return new Location
            {
                ID = Guid.NewGuid(),
                Name = address.Locality ?? result.DisplayName,
                Country = address.CountryIso2,
                State = address.Region,
                PCode = address.PostalCode,
                Lat = result.Point?.Latitude ?? double.NaN,
                Lon = result.Point?.Longitude ?? double.NaN,
            };
        }
    }
}
