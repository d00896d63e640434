/*
 * Computes the sun's elevation, azimuth and extraterrestrial irradiance for one location, one
 * simulation step at a time. The constructor precomputes sin and cos of the latitude and an hour
 * offset from timezone and longitude. Each step reads hour, minute and day at the middle of the
 * step. Values that depend only on the day (declination, equation of time, extraterrestrial
 * irradiance) are cached in fields and recomputed only when the day changes. The mean local time
 * is then turned into an hour angle, the hour angle into an elevation, and the elevation into an
 * azimuth, with all angles in radians.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrideDex.MinuteSplitter
{
    class Din5034 : SunPositionCalculator
    {

        private LocationInfo _locationInfo;
        private TimeInfo _timeInfo;
        private double SolarKonstante = 1367.0;
        private double einstrahlungExtrateristisch;
        private double deklination;
        private double zgl;
        private double cosDeklination;
        private double sinDeklination;
        /// <summary>
        /// Day whose values are cached in the fields above. It starts at 0, and DayValues runs
        /// whenever a step's day differs from it.
        /// </summary>
        private double dayOfYearMemory;
        /// <summary>
        /// Hours added to the clock time to get mean local time. It is set once in the constructor.
        /// </summary>
        private double offset;
        private double sinBreitenGrad;
        private double cosBreitenGrad;

        public Din5034(LocationInfo locInfo)
        {
            _locationInfo = locInfo;
            _timeInfo = new TimeInfo();
            // The factor is π/180, converting degrees to radians. The longitude's sign is flipped
            // for OffSetZeitZone.
            double breitenGrad = 0.017453292519943295 * _locationInfo.Latitude;
            double laengenGrad = -0.017453292519943295 * _locationInfo.Longitude;
            sinBreitenGrad = Math.Sin(breitenGrad);
            cosBreitenGrad = Math.Cos(breitenGrad);
            offset = OffSetZeitZone(-_locationInfo.Timezone, laengenGrad);
        }

        protected override SunPosition SimulateTimeStep(double simulationTime, double stepSize)
        {
            // Time values are taken at the middle of the step, so the returned position stands for
            // the whole step rather than its start.
            double halfTimeStep = simulationTime + stepSize / 2;

            int hour = _timeInfo.Hour(halfTimeStep);
            int minute = _timeInfo.Minute(halfTimeStep);
            int day = _timeInfo.DayOfYear(halfTimeStep);

            if (day != dayOfYearMemory)
            {
                dayOfYearMemory = day;
                DayValues(day);
            }
            // Mean local time in hours. Adding zgl later gives true local time.
            double mittlereOrtszeit = hour + minute / 60.0 + offset;
            double hoehenwinkel = Hoehenwinkel(mittlereOrtszeit, zgl, cosBreitenGrad, cosDeklination, sinBreitenGrad, sinDeklination);
            double azimutSonne = AzimutSonne(hoehenwinkel, mittlereOrtszeit, zgl, sinBreitenGrad, cosBreitenGrad, sinDeklination);
            return new SunPosition() { Elevation = hoehenwinkel, Azimut = azimutSonne, ExtraTerrestric = einstrahlungExtrateristisch };
        }

        private void DayValues(int day)
        {
            // Extraterrestrial irradiance varies by ±3.3% over the year. Day 0 gives 1367 * 1.033
            // ≈ 1412, and day 182.5 gives 1367 * 0.967 ≈ 1322.
            einstrahlungExtrateristisch = SolarKonstante * (1.0 + 0.033 * Math.Cos(2 * Math.PI * day / 365.0));
            double dayAngle;
            deklination = Deklination(day, out dayAngle);
            zgl = ZGL(dayAngle);
            cosDeklination = Math.Cos(deklination);
            sinDeklination = Math.Sin(deklination);
        }



        private double Deklination(int day, out double dayAngle)
        {
            dayAngle = day * 2 * Math.PI / 365.0;
            // A three-term cosine series in the day angle gives the declination in degrees, which
            // is then converted to radians. The day angle is also handed back through the out
            // parameter so ZGL can reuse it.
            return (0.3948 - 23.2559 * Math.Cos(dayAngle + 0.158824961931484) - 0.3915 * Math.Cos(2 * dayAngle + 0.09424777960769379) - 0.1764 * Math.Cos(3 * dayAngle + 0.4537856055185257)) * Math.PI / 180;
        }

        private double AzimutSonne(double hSonne, double MOZ, double zgl, double sinBreitenGrad, double cosBreitenGrad, double sinDeklination)
        {
            double azimutSonne;
            // Before true solar noon (MOZ + zgl ≤ 12) the azimuth is π minus the arccos, and after
            // noon it is π plus the arccos. This makes it π at noon, smaller in the morning and
            // larger in the afternoon.
            if (MOZ + zgl <= 12)
            {
                azimutSonne = Math.PI - Math.Acos((Math.Sin(hSonne) * sinBreitenGrad - sinDeklination) / (Math.Cos(hSonne) * cosBreitenGrad));
            }
            else
            {
                azimutSonne = Math.PI + Math.Acos((Math.Sin(hSonne) * sinBreitenGrad - sinDeklination) / (Math.Cos(hSonne) * cosBreitenGrad));
            }
            return azimutSonne;
        }

        private double ZGL(double dayAngle)
        {
            // Equation of time as a three-term cosine series. Dividing by 60 gives hours, so it
            // can be added directly to MOZ.
            return (0.0066 + 7.3525 * Math.Cos(dayAngle + 1.499237827463129) + 9.9359 * Math.Cos(2 * dayAngle + 1.9006635554218252) + 0.3387 * Math.Cos(3 * dayAngle + 1.8360863730980346)) / 60;
        }

        private double OffSetZeitZone(double zeitZone, double laengenGrad)
        {
            // 0.261799388 is 15° per hour in radians, so dividing the longitude in radians by it
            // gives hours. Example: longitude 15° east with timezone 1 gives laengenGrad ≈ -0.2618
            // and offset = -1 + 1 = 0.
            return zeitZone - laengenGrad / 0.261799388;
        }

        private double Hoehenwinkel(double cosBreitenGrad, double cosDeklination, double sinBreitenGrad, double sinDeklination, double stundenwinkel)
        {
            // sin(elevation) = cos φ cos δ cos ω + sin φ sin δ, where φ is latitude, δ is
            // declination and ω is hour angle.
            return Math.Asin(cosBreitenGrad * cosDeklination * Math.Cos(stundenwinkel) + sinBreitenGrad * sinDeklination);
        }
        private double Hoehenwinkel(double MOZ, double zgl, double cosBreitenGrad, double cosDeklination, double sinBreitenGrad, double sinDeklination)
        {
            double stundenwinkel = Stundenwinkel(MOZ, zgl);
            return Hoehenwinkel(cosBreitenGrad, cosDeklination, sinBreitenGrad, sinDeklination, stundenwinkel);
        }
        private double Stundenwinkel(double MOZ, double ZGL)
        {
            // The hour angle is zero at true solar noon, positive before it and negative after it,
            // and it grows by 2π per HoursInDay hours.
            return ((12 - (MOZ + ZGL)) * 2 * Math.PI / SunPositionConstant.HoursInDay);
        }
        private double Hoehenwinkel(double cosBreitenGrad, double cosDeklination, double sinBreitenGrad, double sinDeklination)
        {
            // An hour angle of 0 gives the elevation at true solar noon.
            return Hoehenwinkel(cosBreitenGrad, cosDeklination, sinBreitenGrad, sinDeklination, 0);
        }

        /// <summary>
        /// Noon elevation for a latitude given in radians and a day number. Unlike
        /// SimulateTimeStep, it computes the declination locally instead of using the cached
        /// fields.
        /// </summary>
        private double Hoehenwinkel(double breitenGrad, int day)
        {
            double dayAngle;
            double deklination = Deklination(day, out dayAngle);
            double cosBreitenGrad = Math.Cos(breitenGrad);
            double sinBreitenGrad = Math.Sin(breitenGrad);
            double cosDeklination = Math.Cos(deklination);
            double sinDeklination = Math.Sin(deklination);
            return Hoehenwinkel(cosBreitenGrad, cosDeklination, sinBreitenGrad, sinDeklination);
        }

        private List<double[]> HoehenwinkelFuer24h(double breitenGrad, int day)
        {
            List<double[]> result = new List<double[]>();
            double dayAngle;
            double deklination = Deklination(day, out dayAngle);
            double zgl = ZGL(dayAngle);
            double cosBreitenGrad = Math.Cos(breitenGrad);
            double sinBreitenGrad = Math.Sin(breitenGrad);
            double cosDeklination = Math.Cos(deklination);
            double sinDeklination = Math.Sin(deklination);
            // Samples the day every 0.05 hours (3 minutes). Each pair holds the azimuth at index 0
            // and the elevation at index 1.
            for (double time = 0; time <= SunPositionConstant.HoursInDay; time += 0.05)
            {
                double[] numbers = new double[2];
                numbers[1] = Hoehenwinkel(time, zgl, cosBreitenGrad, cosDeklination, sinBreitenGrad, sinDeklination);
                numbers[0] = AzimutSonne(numbers[1], time, zgl, sinBreitenGrad, cosBreitenGrad, sinDeklination);
                result.Add(numbers);
            }
            // Keeps only the samples where the sun is on or above the horizon.
            return result.FindAll(v => v[1] >= 0).ToList();
        }



    }
}
