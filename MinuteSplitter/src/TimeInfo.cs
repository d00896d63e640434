/*
 * Breaks a time in seconds into year, month, day of year, day of month, hour and minute, using a
 * fixed year length, a fixed day length and a month-start offset table. Every method first calls
 * Year to reduce the moment to an offset within its year, then derives its own field from that
 * offset.
 */
using System;

namespace MinuteSplitter
{
    class TimeInfo
    {
        private static int secondsPerYear = 31536000;
        private static int[] secondsUntilMonth = { 0, 2678400, 5097600, 7776000, 10368000, 13046400, 15638400, 18316800, 20995200, 23587200, 26265600, 28857600 };
        private static int secondsPerDay = 86400;
        private static int secondsPerHour = 3600;
        private static int secondsPerMinute = 60;

        /// <summary>
        /// Negative times are raised by whole years until they are non-negative, and those years
        /// are subtracted from the result again. For example, t = -10 gives year -1 and rest
        /// 31535990. Rest always ends up in [0, secondsPerYear).
        /// </summary>
        public int Year(double t, out double rest)
        {
            int addedYears = 0;
            while (t < 0)
            {
                t += secondsPerYear;
                addedYears++;
            }
            int year = (int)(t / secondsPerYear) - addedYears;
            rest = t - ((double)(year + addedYears) * secondsPerYear);
            return year;
        }

        public int Month(double moment)
        {
            double rest;
            this.Year(moment, out rest);
            int month = 1;
            // The month is advanced while the in-year offset has reached the start of the next
            // month, so the result runs from 1 to 12.
            while (month <= 11 && rest >= secondsUntilMonth[month])
            {
                month++;
            }
            return month;
        }

        public int DayOfYear(double moment)
        {
            double rest;
            this.Year(moment, out rest);
            return ((int)(rest / secondsPerDay)) + 1;
        }

        public int DayOfMonth(double moment)
        {
            double rest;
            this.Year(moment, out rest);
            // Passing rest, which is already within the year, leaves Year's reduction unchanged,
            // so Month sees the same offset.
            int month = this.Month(rest);

            rest -= secondsUntilMonth[month - 1];

            return ((int)(rest / secondsPerDay)) + 1;
        }

        public int Hour(double moment)
        {
            double rest;
            this.Year(moment, out rest);

            int timeThisDay;
            // The offset is rounded to whole seconds and reduced modulo one day. For example, rest
            // 90000 leaves 3600, which is hour 1.
            Math.DivRem((int)Math.Round(rest, 0), secondsPerDay, out timeThisDay);

            return (int)(Math.Floor((double)timeThisDay / secondsPerHour));
        }

        public int Minute(double moment)
        {
            double rest;
            this.Year(moment, out rest);

            int timeThisHour;
            Math.DivRem((int)Math.Round(rest, 0), secondsPerHour, out timeThisHour);

            return (int)(Math.Floor((double)timeThisHour / secondsPerMinute));
        }
    }
}
