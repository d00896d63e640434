// Stand-in for the web services: a typical year of hourly weather computed from position, altitude
// and date: global horizontal irradiance from the sun's height and a daily cloudiness, temperature
// from latitude, altitude, season and hour, humidity and wind from the same day's weather.
using System;
using BravoMex.Common;

namespace WebServices
{
    public struct Hour
    {
        public double Ghi, Temperature, Humidity, Wind;
    }

    public static class Weather
    {
        /// <summary>
        /// The year's 8760 hours (no leap day), hour i of the year counted in the time zone
        /// timeZone (hours from UTC); each value stands for the hour's middle.
        /// </summary>
        public static Hour[] Year(double lat, double lon, double alt, double timeZone)
        {
            var hours = new Hour[WbvConstants.HoursInYear];
            for (int i = 0; i < WbvConstants.HoursInYear; i++)
            {
                int day = i / 24 + 1;
                double solarTime = i % 24 + 0.5 - timeZone + lon / 15;
                double cloud = Noise(day, lat, lon, 1);
                double declination = 23.45 * Math.Sin(2 * Math.PI * (284 + day) / 365) * Math.PI / 180;
                double hourAngle = 15 * (solarTime - 12) * Math.PI / 180;
                double phi = lat * Math.PI / 180;
                double cosZenith = Math.Sin(phi) * Math.Sin(declination) + Math.Cos(phi) * Math.Cos(declination) * Math.Cos(hourAngle);
                double extraterrestrial = 1367 * (1 + 0.033 * Math.Cos(2 * Math.PI * day / 365)) * Math.Max(0, cosZenith);
                double clearness = 0.5 + 0.25 * cloud;

                double season = -Math.Cos(2 * Math.PI * (day - 20) / 365) * Math.Sign(lat == 0 ? 1 : lat);
                double daily = Math.Sin(2 * Math.PI * (solarTime - 9) / 24);
                double mean = 37 - 0.52 * Math.Abs(lat) - 0.0065 * alt;
                double amplitude = Math.Min(15, 0.2 * Math.Abs(lat));

                hours[i] = new Hour
                {
                    Ghi = Math.Round(extraterrestrial * clearness, 1),
                    Temperature = Math.Round(mean + amplitude * season + (3 + 2 * cloud) * daily + 2 * Noise(day, lat, lon, 2), 1),
                    Humidity = Math.Round(Math.Max(15, Math.Min(100, 72 - 12 * daily - 15 * cloud)), 1),
                    Wind = Math.Round(Math.Max(0.2, 3 + 1.5 * Noise(day, lat, lon, 3) + 0.8 * daily), 1),
                };
            }
            return hours;
        }

        /// <summary>A repeatable value in -1..1 for a day and place.</summary>
        private static double Noise(int day, double lat, double lon, int salt)
        {
            double x = Math.Sin(day * 12.9898 + lat * 78.233 + lon * 37.719 + salt * 4.581) * 43758.5453;
            return 2 * (x - Math.Floor(x)) - 1;
        }
    }
}
