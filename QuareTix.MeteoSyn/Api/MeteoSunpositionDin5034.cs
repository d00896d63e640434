/*
 * Precomputes sun elevation, azimuth and extraterrestrial irradiance for each hour of a 365-day
 * year at one location. Initialize first builds per-day values for days 1 to 365, then walks the
 * year in 3600-second steps and stores one SunPosition per step, keyed by seconds from the year's
 * start. GetSunPosition only reads that table, so Initialize must run first, and SolarKonstante
 * must be set before it to have any effect.
 */
using System;
using System.Collections.Generic;
using BrideDex.MinuteSplitter;

namespace QuareTix.MeteoSyn.Api
{
    public class MeteoSunpositionDin5034
    {
        public class SunPosition
        {
            public double Elevation;
            public double Azimuth;
            public double ExtraterrestricIrradiance;
        }

        public class DailyValues
        {
            public double ExtraterrestricIrradiance;
            public double Declination;
            public double ZGL;
            public double CosineOfDeclination;
            public double SineOfDeclination;
        }

        public Dictionary<int, SunPosition> Sunpositions { get; set; }
        private SonnenstandsBerechnung berechnung = new SonnenstandsBerechnung();
        private double offset;
        private LocationInfo locationInfo;
        private double sinBreitenGrad;
        private double cosBreitenGrad;

        public double SolarKonstante = 1367;

        public MeteoSunpositionDin5034(LocationInfo locationInfo)
        {
            this.locationInfo = locationInfo;
        }

        public void Initialize()
        {
            // Math.Sin and Math.Cos take radians, so Latitude must already be in radians here.
            sinBreitenGrad = Math.Sin(locationInfo.Latitude);
            cosBreitenGrad = Math.Cos(locationInfo.Latitude);

            offset = berechnung.OffSetZeitZone(-locationInfo.Timezone, -locationInfo.Longitude);
            var dailyValues = new Dictionary<int, DailyValues>();

            for (int dayOfYear = 1; dayOfYear < 366; dayOfYear++)
            {
                dailyValues.Add(dayOfYear, DayValues(dayOfYear));
            }

            Sunpositions = new Dictionary<int, SunPosition>();
            int stepSizeInSec = 3600;
            // 31536000 seconds are 365 days, giving 8760 entries keyed 0, 3600, ..., 31532400; the
            // day index is seconds / 86400 + 1, so key 86400 uses day 2 and the last key uses day
            // 365.
            for (int simulationTime = 0; simulationTime < 31536000; simulationTime += stepSizeInSec)
            {
                Sunpositions.Add(simulationTime, CalculateSunposition(simulationTime, stepSizeInSec, dailyValues[simulationTime / 3600 / 24 + 1]));
            }
        }

        public SunPosition GetSunPosition(int simulationTime)
        {
            // Any key that is not one of those multiples of 3600 throws KeyNotFoundException.
            return Sunpositions[simulationTime];
        }

        private SunPosition CalculateSunposition(int simulationTime, int stepSize, DailyValues dailyValues)
        {

            var sunPosition = new SunPosition();
            // The position is taken at the step's midpoint: key 7200 gives 9000 seconds, that is
            // 02:30, so hour 2.5 plus the location offset.
            var middleStep = simulationTime + stepSize / 2;


            sunPosition.ExtraterrestricIrradiance = dailyValues.ExtraterrestricIrradiance;

            var date = new DateTime(2016, 1, 1).AddSeconds(middleStep);
            double hour = date.Hour + date.Minute / 60.0 + date.Second / 3600.0 + offset;

            var elevationAngle = berechnung.Hoehenwinkel(hour, dailyValues.ZGL, cosBreitenGrad, dailyValues.CosineOfDeclination, sinBreitenGrad, dailyValues.SineOfDeclination);
            sunPosition.Elevation = elevationAngle;

            var azimuthAngle = berechnung.AzimutSonne(elevationAngle, hour, dailyValues.ZGL, sinBreitenGrad, cosBreitenGrad, dailyValues.SineOfDeclination);
            sunPosition.Azimuth = azimuthAngle;

            return sunPosition;
        }

        private DailyValues DayValues(int day)
        {
            double declination;
            // Day 365 gives cos(2π) = 1, so 1367 × 1.033 ≈ 1412.1; near day 183 the cosine is
            // about −1 and the value about 1321.9.
            var dailyValue = new DailyValues
            {
                ExtraterrestricIrradiance = SolarKonstante * (1 + (0.033 * Math.Cos((2 * Math.PI * day) / 365.0))),
                Declination = berechnung.Deklination(day, out declination),
                ZGL = berechnung.ZGL(declination),
            };

            // Sine and cosine of the declination are kept per day so all 24 hourly steps of that
            // day reuse them.
            dailyValue.CosineOfDeclination = Math.Cos(dailyValue.Declination);
            dailyValue.SineOfDeclination = Math.Sin(dailyValue.Declination);

            return dailyValue;
        }

    }
}
