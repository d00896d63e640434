/*
 * Plain data classes mirroring a geocoding JSON response. BingLocationModel carries the request
 * status and a list of ResourceSet, each ResourceSet lists Resource matches, and each Resource
 * holds a Point, an Address and GeocodePoint entries. The classes have no logic or validation, and
 * every list stays null unless it is filled.
 */
using System.Collections.Generic;

namespace QuareTix.MeteoSyn.Api.Models.Bing
{
    public class Point
    {
        public string type { get; set; }
        public List<double> coordinates { get; set; }
    }

    public class Address
    {
        public string adminDistrict { get; set; }
        public string adminDistrict2 { get; set; }
        public string countryRegion { get; set; }
        public string formattedAddress { get; set; }
        public string locality { get; set; }
        public string postalCode { get; set; }
    }

    public class GeocodePoint
    {
        public string type { get; set; }
        public List<double> coordinates { get; set; }
        public string calculationMethod { get; set; }
        public List<string> usageTypes { get; set; }
    }

    public class Resource
    {
        /// <summary>
        /// Property names, including __type, keep the exact spelling of the response keys, so
        /// renaming one breaks any name-based mapping that fills these classes.
        /// </summary>
        public string __type { get; set; }
        public List<double> bbox { get; set; }
        public string name { get; set; }
        public Point point { get; set; }
        public Address address { get; set; }
        public string confidence { get; set; }
        public string entityType { get; set; }
        public List<GeocodePoint> geocodePoints { get; set; }
        public List<string> matchCodes { get; set; }
    }

    public class ResourceSet
    {
        public int estimatedTotal { get; set; }
        public List<Resource> resources { get; set; }
    }

    public class BingLocationModel
    {
        public string authenticationResultCode { get; set; }
        public string brandLogoUri { get; set; }
        public string copyright { get; set; }
        public List<ResourceSet> resourceSets { get; set; }
        public int statusCode { get; set; }
        public string statusDescription { get; set; }
        public string traceId { get; set; }
    }
}
