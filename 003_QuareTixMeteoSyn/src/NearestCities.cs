/*
 * Orders locations by their distance on the ellipsoid from a target and returns the closest ones.
 * GetNearest sorts the caller's list in place with DistanceComparer, whose Compare turns the
 * difference of two Proximity results into an int, then copies the leading entries into a new
 * list. Proximity applies Vincenty's inverse formula on the WGS-84 ellipsoid and returns metres.
 */
using QuareTix.MeteoSyn.Api;

using System;
using System.Collections.Generic;

namespace QuareTix.MeteoSyn
{
  public class NearestCities
  {
    public List<Location> GetNearest(List<Location> all, Location target)
    {
      return GetNearest(all, target, 10);
    }

    /// <summary>
    /// Takes the smaller of all.Count and maxCount: 25 locations with maxCount 10 give the 10
    /// nearest, 4 locations give all 4. A negative maxCount makes GetRange throw.
    /// </summary>
    public List<Location> GetNearest(List<Location> all, Location target, int maxCount)
    {
      var comparer = new DistanceComparer(target);
      all.Sort(comparer.Compare);

      var count = all.Count;
      if (all.Count > maxCount)
      {
        count = maxCount;
      }

      return all.GetRange(0, count);
    }

    public class DistanceComparer : IComparer<Location>
    {
      private readonly Location target;

      public DistanceComparer(Location target)
      {
        this.target = target;
      }

      /// <summary>
      /// Rounds the difference in metres to an int: 1500.4 m against 1200 m gives 300, and
      /// differences under half a metre count as equal. A NaN distance makes Convert.ToInt32 throw,
      /// so such pairs return 100, as null ones do.
      /// </summary>
      public int Compare(Location x, Location y)
      {
        if (Object.ReferenceEquals(x, null)) return 100;
        if (Object.ReferenceEquals(y, null)) return 100;

        try
        {
          return Convert.ToInt32(Proximity(x, target) - Proximity(y, target));
        }
        catch
        {
          return 100;
        }
      }

      /// <summary>
      /// Refines lambda until it changes by at most 1e-12 or 100 passes are used, then applies the
      /// series for the distance. Returns 0 for coincident points and NaN when the loop does not
      /// converge, as with nearly antipodal points.
      /// </summary>
      public double Proximity(Location point1, Location point2)
      {
        var lon1 = point1.Lon;
        var lon2 = point2.Lon;
        var lat1 = point1.Lat;
        var lat2 = point2.Lat;

        // WGS-84 semi-axes in metres and flattening, so the result is in metres.
        var a = 6378137d;
        var b = 6356752.314245d;
        var f = 1 / 298.257223563;

        var L = DegreeToRadian(lon2 - lon1);

        var U1 = Math.Atan((1 - f) * Math.Tan(DegreeToRadian(lat1)));
        var U2 = Math.Atan((1 - f) * Math.Tan(DegreeToRadian(lat2)));
        var sinU1 = Math.Sin(U1);
        var cosU1 = Math.Cos(U1);
        var sinU2 = Math.Sin(U2);
        var cosU2 = Math.Cos(U2);

        var lambda = L;
        var lambdaP = 0d;

        var iterLimit = 100;
        double cosSqAlpha;
        double sinSigma;
        double cos2SigmaM;
        double cosSigma;
        double sigma;

        do
        {
          var sinLambda = Math.Sin(lambda);
          var cosLambda = Math.Cos(lambda);
          sinSigma = Math.Sqrt((cosU2 * sinLambda) * (cosU2 * sinLambda) +
                              (cosU1 * sinU2 - sinU1 * cosU2 * cosLambda) * (cosU1 * sinU2 - sinU1 * cosU2 * cosLambda));
          if (sinSigma == 0) return 0;  // Koinzidente Punkte
          cosSigma = sinU1 * sinU2 + cosU1 * cosU2 * cosLambda;
          sigma = Math.Atan2(sinSigma, cosSigma);
          var alpha = Math.Asin(cosU1 * cosU2 * sinLambda / sinSigma);
          cosSqAlpha = 1 - Math.Sin(alpha) * Math.Sin(alpha);
          cos2SigmaM = cosSigma - 2 * sinU1 * sinU2 / cosSqAlpha;

          // cosSqAlpha is 0 when both points lie on the equator, which makes this NaN; the formula
          // needs 0 there.
          if (Double.IsNaN(cos2SigmaM))
          {
            cos2SigmaM = 0;  // Äquatoriale Linie
          }

          var C = f / 16 * cosSqAlpha * (4 + f * (4 - 3 * cosSqAlpha));
          lambdaP = lambda;
          lambda = L + (1 - C) * f * Math.Sin(alpha) *
                   (sigma + C * sinSigma * (cos2SigmaM + C * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));
        } while (Math.Abs(lambda - lambdaP) > 1e-12 && --iterLimit > 0);

        if (iterLimit == 0) return Double.NaN; // Keine Konvergenz

        var uSq = cosSqAlpha * (a * a - b * b) / (b * b);
        var A = 1 + uSq / 16384 * (4096 + uSq * (-768 + uSq * (320 - 175 * uSq)));
        var B = uSq / 1024 * (256 + uSq * (-128 + uSq * (74 - 47 * uSq)));
        var deltaSigma = B * sinSigma * (cos2SigmaM + B / 4 *
                                         (cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM) -
                                         B / 6 * cos2SigmaM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));

        var n = b * A * (sigma - deltaSigma);

        return n;
      }

      private double DegreeToRadian(double a)
      {
        return Math.PI * a / 180;
      }

      private double RadianToDegree(double a)
      {
        return a * 360 / (Math.PI * 2);
      }
    }
  }
}
