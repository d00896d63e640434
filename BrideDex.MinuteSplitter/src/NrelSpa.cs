using System;

namespace BrideDex.MinuteSplitter
{
    /// <summary>
    /// Chosen when ConfigInfo.UseNrelSpa is set: the Solar Position Algorithm of NREL (I. Reda and
    /// A. Andreas, "Solar position algorithm for solar radiation applications", Solar Energy 76(5),
    /// 2004, pp. 577-589), with its tables of periodic terms in NrelSpa.Terms.cs. Elevation is the
    /// topocentric elevation with refraction, Azimut counts from north over east, both in radians
    /// as Din5034 gives them; ExtraTerrestric is the solar constant over the squared sun distance.
    /// The splitter's year has 365 days and no number (TimeInfo): it is computed as 2003, a year
    /// without 29 February, with its difference between terrestrial and universal time.
    /// Air pressure and temperature for the refraction are the standard atmosphere's at the height.
    /// </summary>
    partial class NrelSpa : SunPositionCalculator
    {
        private const double SolarConstant = 1367.0;
        private const double JulianDayOfYearStart = 2452640.5; // 1 January 2003, 0 h UT
        private const double DeltaT = 67.0; // s, terrestrial less universal time in 2003

        private readonly LocationInfo _locationInfo;
        private readonly double _pressure;
        private readonly double _temperature;

        public NrelSpa(LocationInfo locInfo)
        {
            _locationInfo = locInfo;
            _pressure = 1013.25 * Math.Pow(1 - 2.25577e-5 * locInfo.Height, 5.25588);
            _temperature = 15 - 0.0065 * locInfo.Height;
        }

        protected override SunPosition SimulateTimeStep(double simulationTime, double stepSize)
        {
            // local standard time in the middle of the step, as Din5034 takes it
            double localSeconds = simulationTime + stepSize / 2;
            double jd = JulianDayOfYearStart + localSeconds / 86400.0 - _locationInfo.Timezone / 24.0;
            return Calculate(jd, DeltaT, _locationInfo.Latitude, _locationInfo.Longitude, _locationInfo.Height, _pressure, _temperature);
        }

        /// <summary>
        /// The algorithm's steps 3.1 to 3.15 for the Julian day jd (UT), delta t in seconds,
        /// latitude and longitude (east) in degrees, height in m, pressure in mbar, temperature in °C.
        /// </summary>
        public static SunPosition Calculate(double jd, double deltaT, double latitude, double longitude, double height, double pressure, double temperature)
        {
            // 3.1 Julian day, century and millennium
            double jde = jd + deltaT / 86400.0;
            double jc = (jd - 2451545.0) / 36525.0;
            double jce = (jde - 2451545.0) / 36525.0;
            double jme = jce / 10.0;

            // 3.2 heliocentric longitude, latitude (degrees) and radius vector (AU) of the earth
            double l = LimitDegrees(Rad2Deg(EarthValue(LTerms, jme)));
            double b = Rad2Deg(EarthValue(BTerms, jme));
            double r = EarthValue(RTerms, jme);

            // 3.3 geocentric longitude and latitude
            double theta = LimitDegrees(l + 180.0);
            double beta = -b;

            // 3.4 nutation in longitude and obliquity
            double[] x =
            {
                297.85036 + jce * (445267.111480 + jce * (-0.0019142 + jce / 189474.0)),
                357.52772 + jce * (35999.050340 + jce * (-0.0001603 - jce / 300000.0)),
                134.96298 + jce * (477198.867398 + jce * (0.0086972 + jce / 56250.0)),
                93.27191 + jce * (483202.017538 + jce * (-0.0036825 + jce / 327270.0)),
                125.04452 + jce * (-1934.136261 + jce * (0.0020708 + jce / 450000.0))
            };
            double deltaPsi = 0, deltaEpsilon = 0;
            for (int i = 0; i < YTerms.GetLength(0); i++)
            {
                double arg = 0;
                for (int j = 0; j < 5; j++)
                {
                    arg += x[j] * YTerms[i, j];
                }
                arg = Deg2Rad(arg);
                deltaPsi += (PeTerms[i, 0] + PeTerms[i, 1] * jce) * Math.Sin(arg);
                deltaEpsilon += (PeTerms[i, 2] + PeTerms[i, 3] * jce) * Math.Cos(arg);
            }
            deltaPsi /= 36000000.0;
            deltaEpsilon /= 36000000.0;

            // 3.5 true obliquity of the ecliptic
            double u = jme / 10.0;
            double epsilon0 = 84381.448 + u * (-4680.93 + u * (-1.55 + u * (1999.25 + u * (-51.38 + u * (-249.67
                + u * (-39.05 + u * (7.12 + u * (27.87 + u * (5.79 + u * 2.45)))))))));
            double epsilon = epsilon0 / 3600.0 + deltaEpsilon;

            // 3.6 aberration correction, 3.7 apparent sun longitude
            double deltaTau = -20.4898 / (3600.0 * r);
            double lambda = theta + deltaPsi + deltaTau;

            // 3.8 apparent sidereal time at Greenwich
            double nu0 = LimitDegrees(280.46061837 + 360.98564736629 * (jd - 2451545.0)
                + jc * jc * (0.000387933 - jc / 38710000.0));
            double nu = nu0 + deltaPsi * Math.Cos(Deg2Rad(epsilon));

            // 3.9 geocentric right ascension, 3.10 geocentric declination
            double lambdaRad = Deg2Rad(lambda), epsilonRad = Deg2Rad(epsilon), betaRad = Deg2Rad(beta);
            double alpha = LimitDegrees(Rad2Deg(Math.Atan2(
                Math.Sin(lambdaRad) * Math.Cos(epsilonRad) - Math.Tan(betaRad) * Math.Sin(epsilonRad), Math.Cos(lambdaRad))));
            double delta = Math.Asin(Math.Sin(betaRad) * Math.Cos(epsilonRad)
                + Math.Cos(betaRad) * Math.Sin(epsilonRad) * Math.Sin(lambdaRad));

            // 3.11 observer local hour angle
            double hourAngle = Deg2Rad(LimitDegrees(nu + longitude - alpha));

            // 3.12 topocentric right ascension and declination
            double phi = Deg2Rad(latitude);
            double xi = Deg2Rad(8.794 / (3600.0 * r));
            double uTerm = Math.Atan(0.99664719 * Math.Tan(phi));
            double xTerm = Math.Cos(uTerm) + height / 6378140.0 * Math.Cos(phi);
            double yTerm = 0.99664719 * Math.Sin(uTerm) + height / 6378140.0 * Math.Sin(phi);
            double deltaAlpha = Math.Atan2(-xTerm * Math.Sin(xi) * Math.Sin(hourAngle),
                Math.Cos(delta) - xTerm * Math.Sin(xi) * Math.Cos(hourAngle));
            double deltaPrime = Math.Atan2((Math.Sin(delta) - yTerm * Math.Sin(xi)) * Math.Cos(deltaAlpha),
                Math.Cos(delta) - xTerm * Math.Sin(xi) * Math.Cos(hourAngle));

            // 3.13 topocentric local hour angle
            double hourAnglePrime = hourAngle - deltaAlpha;

            // 3.14 topocentric elevation with refraction (degrees)
            double e0 = Rad2Deg(Math.Asin(Math.Sin(phi) * Math.Sin(deltaPrime)
                + Math.Cos(phi) * Math.Cos(deltaPrime) * Math.Cos(hourAnglePrime)));
            double deltaE = 0;
            if (e0 >= -(0.26667 + 0.5667))
            {
                deltaE = pressure / 1010.0 * 283.0 / (273.0 + temperature)
                    * 1.02 / (60.0 * Math.Tan(Deg2Rad(e0 + 10.3 / (e0 + 5.11))));
            }
            double e = e0 + deltaE;

            // 3.15 topocentric azimuth, from north over east
            double gamma = Rad2Deg(Math.Atan2(Math.Sin(hourAnglePrime),
                Math.Cos(hourAnglePrime) * Math.Sin(phi) - Math.Tan(deltaPrime) * Math.Cos(phi)));
            double azimuth = LimitDegrees(gamma + 180.0);

            return new SunPosition
            {
                Elevation = Deg2Rad(e),
                Azimut = Deg2Rad(azimuth),
                ExtraTerrestric = SolarConstant / (r * r)
            };
        }

        /// <summary>The sum of the periodic terms A cos(B + C jme), as a power series of jme, / 1e8.</summary>
        private static double EarthValue(double[][][] terms, double jme)
        {
            double value = 0;
            for (int i = terms.Length - 1; i >= 0; i--)
            {
                double sum = 0;
                foreach (var term in terms[i])
                {
                    sum += term[0] * Math.Cos(term[1] + term[2] * jme);
                }
                value = value * jme + sum;
            }
            return value / 1.0e8;
        }

        private static double LimitDegrees(double degrees)
        {
            double limited = degrees % 360.0;
            return limited < 0 ? limited + 360.0 : limited;
        }

        private static double Deg2Rad(double degrees) => degrees * Math.PI / 180.0;

        private static double Rad2Deg(double radians) => radians * 180.0 / Math.PI;
    }
}
