/*
 * Geolocation contract: a country bounding box by ISO-2 code; time zone, subdivision, nearby
 * place, country code and altitude for a GeoPoint; and location searches by text or postal code
 * whose results come wrapped in Maybe. ResultIsOk and LastErrorMessage are exposed alongside.
 */
using System.Collections.Generic;
using BravoMex.Api.Geolocation.Shared.Models;
using Infrastructure = QuareTix.MeteoSyn.Api.Infrastructure;

namespace QuareTix.MeteoSyn.Api
{
    public interface IGeoWebServices
    {
        bool ResultIsOk { get; }

        string LastErrorMessage { get; }

        CountryBoundingBox GetBoxForCountry(string iso2);

        double GetTimeZone(GeoPoint geoPoint, bool localLookupFirst = true);

        GeoSubDivision GetCountrySubDivision(GeoPoint geoPoint);

        Near FindNearBy(GeoPoint geoPoint);

        string GetCountryCode(GeoPoint geoPoint);

        double GetAltitude(GeoPoint geoPoint);

        Infrastructure.Maybe<IList<Location>> SearchLocationFor(string country, string q);

        Infrastructure.Maybe<Location> PostalCodeSearch(Country country, string plz);
    }
}
