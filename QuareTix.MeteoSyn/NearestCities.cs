/*
 * Ranks locations by ellipsoid distance to a target and returns the closest ones. GetNearest takes
 * a caller-supplied list or, without one, a station list read once from a SQL Server Compact
 * database into AllLocations. It sorts that list in place with a DistanceComparer bound to the
 * target and copies out the first maxCount entries. Proximity gives the distance in meters, or NaN
 * when its iteration does not settle.
 */
namespace QuareTix.MeteoSyn
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using QuareTix.MeteoSyn.Api;

    using PetaPoco;

    [System.Reflection.Obfuscation(Exclude = true)]
    public class NearestCities
    {
        /// <summary>
        /// When already non-null, the public GetNearest uses this list as is and skips the
        /// database; sorting reorders it on every call.
        /// </summary>
        public List<Location> AllLocations;

        public class DistanceComparer : IComparer<Location>
        {
            private readonly Location _target;

            /// <summary>
            /// Creates a Distance comparer.
            /// </summary>
            /// <param name="target">The center of the distances.</param>
            public DistanceComparer(Location target)
            {
                _target = target;
            }

            /// <summary>
            /// Compares two Locations by the distance to become smaller or larger to the center target.
            /// object.
            /// </summary>
            /// <returns>
            /// Value Condition Less than zero <paramref name="x"/> is less than <paramref name="y"/>. Zero <paramref name="x"/>
            /// equals <paramref name="y"/>. Greater than zero <paramref name="x"/> is greater than <paramref name="y"/>.
            /// </returns>
            public int Compare(Location x, Location y)
            {
                if (x == null)
                {
                    // Null entries and distances that failed to converge sort last.
                    return y == null ? 0 : 1;
                }

                if (y == null)
                {
                    return -1;
                }

                // Both distances are recomputed on each comparison and never cached, so sorting n
                // locations runs the iterative distance roughly n log n times.
                var dx = this.Proximity(x, this._target);
                var dy = this.Proximity(y, this._target);
                if (double.IsNaN(dx) || double.IsNaN(dy))
                {
                    // false sorts before true, so a finite x against a NaN y gives a negative
                    // result, the reverse gives a positive one, and two NaN distances compare
                    // equal.
                    return double.IsNaN(dx).CompareTo(double.IsNaN(dy));
                }

                try
                {
                    // Convert.ToInt32 rounds the difference in meters to the nearest integer, so
                    // distances less than half a meter apart compare equal: 1200.3 m against
                    // 1200.6 m gives 0, while 1200 m against 3500 m gives -2300.
                    return Convert.ToInt32(dx - dy);
                }
                catch
                {
                    return dx.CompareTo(dy);
                }
            }

            // http://stackoverflow.com/questions/1975446/calculate-distance-to-an-arbitrary-point-in-the-world/1976145#1976145
            public double Proximity(Location point1, Location point2)
            {
                // Vincenty inverse solution of geodesics on the ellipsoid

                var lon1 = point1.Lon;
                var lon2 = point2.Lon;
                var lat1 = point1.Lat;
                var lat2 = point2.Lat;

                // Semi-major axis and semi-minor axis in meters and the flattening of the WGS-84
                // ellipsoid, so the result is in meters; latitudes and longitudes are taken in
                // degrees.
                var a = 6378137d;
                var b = 6356752.314245d;
                var f = 1 / 298.257223563d;
                var L = this.DegreeToRadian(lon2 - lon1);
                var U1 = Math.Atan((1 - f) * Math.Tan(this.DegreeToRadian(lat1)));
                var U2 = Math.Atan((1 - f) * Math.Tan(this.DegreeToRadian(lat2)));
                var sinU1 = Math.Sin(U1);
                var cosU1 = Math.Cos(U1);
                var sinU2 = Math.Sin(U2);
                var cosU2 = Math.Cos(U2);

                var λ = L;
                double λʹ;
                var clown = 100;
                double sinSigma, cosSigma, cos2SigmaM, Sigma, cosSqAlpha;
                do
                {
                    var sinLambda = Math.Sin(λ);
                    var cosLambda = Math.Cos(λ);
                    sinSigma = Math.Sqrt((cosU2 * sinLambda) * (cosU2 * sinLambda) + (cosU1 * sinU2 - sinU1 * cosU2 * cosLambda) * (cosU1 * sinU2 - sinU1 * cosU2 * cosLambda));
                    if (sinSigma == 0)
                    {
                        return 0; // co-incident points  
                    }

                    cosSigma = sinU1 * sinU2 + cosU1 * cosU2 * cosLambda;
                    Sigma = Math.Atan2(sinSigma, cosSigma);
                    var sinAlpha2 = cosU1 * cosU2 * sinLambda / sinSigma;
                    cosSqAlpha = 1 - sinAlpha2 * sinAlpha2;
                    cos2SigmaM = cosSigma - 2 * sinU1 * sinU2 / cosSqAlpha;
                    // When cosSqAlpha is 0, as for two points on the equator, sinU1 and sinU2 are
                    // also 0, so the division is 0/0; the term is then set to 0.
                    if (double.IsNaN(cos2SigmaM))
                    {
                        cos2SigmaM = 0;
                    }

                    // sigma = 0 -> equatorial arc
                    var C = f / 16 * cosSqAlpha * (4 + f * (4 - 3 * cosSqAlpha));
                    λʹ = λ;
                    λ = L + (1 - C) * f * sinAlpha2 * (Sigma + C * sinSigma * (cos2SigmaM + C * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));
                    // Stops once λ changes by no more than 1e-12 radians between passes; a NaN λ
                    // also ends the loop, because any comparison with NaN is false.
                    if (!(Math.Abs(λ - λʹ) > 1e-12))
                    {
                        break; // 1e-12 ≈ 0.06mm
                    }
                }
                while (--clown > 0);

                // clown counts down from 100 once per pass and reaches 0 only when every pass ran
                // without a break; a break on the last pass leaves it at 1.
                if (clown == 0)
                {
                    return double.NaN;  // formula failed to converge
                }

                double uSq;
                double A;
                double B;

                // length of the geodesic:
                uSq = cosSqAlpha * (a * a - b * b) / (b * b);
                A = 1 + uSq / 16384 * (4096 + uSq * (-768 + uSq * (320 - 175 * uSq)));
                B = uSq / 1024 * (256 + uSq * (-128 + uSq * (74 - 47 * uSq)));
                var deltaSigma = B * sinSigma * (cos2SigmaM + B / 4 * (cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM) - B / 6 * cos2SigmaM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));
                return b * A * (Sigma - deltaSigma);
            }

            private double DegreeToRadian(double angle)
            {
                return Math.PI * angle / 180.0;
            }

            private double RadianToDegree(double angle)
            {
                return angle * (180.0 / Math.PI);
            }
        }

        public List<Location> GetNearest(Location target, List<Location> all = null, int maxCount = 10)
        {
            // A target exactly at 0,0 is treated as having no position and yields null, not an
            // empty list.
            if (target.Lat == 0.0d && target.Lon == 0.0d)
            {
                // no location
                return null;
            }
            else if (all == null)
            {
                // The station list is loaded once per instance and cached; a failed load
                // passes its exception on to the caller.
                if (AllLocations == null)
                {
                    try
                    {
                        MeteoSynConfig conf = new MeteoSynConfig();
                        conf.Interpolation = true;
                        conf.DataDir = ConfigObj.MeteoSynPath;

                        var db = "Data Source=" + conf.Database + ";File Mode = 'Read Write';";

                        string provider = "System.Data.SqlServerCe.4.0";

                        AllLocationsQuery locationQuery = new AllLocationsQuery(new Database(db, provider));
                        AllLocations = locationQuery.Execute();
                    }
                    catch (Exception)
                    {
                        // The bare throw keeps the original stack trace; AllLocations stays null,
                        // so the next call tries the load again.
                        throw;
                    }

                }

                // Loading succeeded here, so AllLocations holds the station list.
                return GetNearest(AllLocations, target, maxCount);

            }
            else
            {
                return GetNearest(all, target, maxCount);
            }
        }

        /// <summary>
        /// Sorts the given list in place, reordering the caller's list or the cached AllLocations,
        /// then copies the first min(Count, maxCount) entries: 25 locations with maxCount 10 give
        /// the 10 nearest, 4 give all 4, and a negative maxCount makes GetRange throw.
        /// </summary>
        private List<Location> GetNearest(List<Location> all, Location target, int maxCount)
        {
            DistanceComparer comp = new DistanceComparer(target);
            // List.Sort is not stable, so locations at equal rounded distance may come out in any
            // order.
            all.Sort(comp.Compare);
            int count = all.Count;
            if (all.Count > maxCount)
            {
                count = maxCount;
            }

            return all.GetRange(0, count);
        }
    }
}
