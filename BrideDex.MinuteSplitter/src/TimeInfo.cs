/*
 * Splits a time in seconds into calendar fields on a fixed 365-day year with no leap days, with t
 * = 0 starting year 0. Year splits the time into whole years and a remainder, and every other
 * method starts from that remainder; Month, DayOfYear and DayOfMonth return 1-based values while
 * Hour and Minute return 0-based ones.
 */
namespace BrideDex.MinuteSplitter
{
    using System;
    class TimeInfo
    {
        static int secondsPerYear = 31536000;
        /// <summary>
        /// Start of each month in seconds from the start of the year, using non-leap month lengths;
        /// the index is the month number minus 1.
        /// </summary>
        static int[] secondsUntilMonth = new int[] { 0, 2678400, 5097600, 7776000, 10368000, 13046400,
            15638400, 18316800, 20995200, 23587200, 26265600, 28857600 };
        static int secondsPerDay = 86400;
        static int secondsPerHour = 3600;
        static int secondsPerMinute = 60;

        /// <summary>
        /// Negative times are moved up one year at a time until non-negative, then those years are
        /// subtracted again, so rest is always the seconds into the year. For t = -100 the result
        /// is -1 with rest 31535900.
        /// </summary>
        public int Year(double t, out double rest)
        {
            int YearsBefore0 = 0;
            while (t < 0)
            {
                t += secondsPerYear;
                YearsBefore0++;
            }

            int result = ((int)(t / secondsPerYear) - YearsBefore0);

            rest = t - ((double)(result + YearsBefore0) * secondsPerYear);

            return result;
        }

        public int Month(double moment)
        {
            Year(moment, out double YearsRest);

            int month;
            // Advances while the remainder has reached the next month's start, stopping at 12. A
            // remainder of exactly 2678400 gives 2.
            for (month = 1; month <= 11 && YearsRest >= secondsUntilMonth[month]; month++) { }

            return month;
        }

        public int DayOfYear(double moment)
        {
            Year(moment, out double YearsRest);

            return (int)(YearsRest / secondsPerDay) + 1;
        }

        public int DayOfMonth(double moment)
        {
            Year(moment, out double YearsRest);
            int month = Month(YearsRest);

            YearsRest -= secondsUntilMonth[month - 1];

            return (int)(YearsRest / secondsPerDay) + 1;
        }

        public int Hour(double moment)
        {
            Year(moment, out double YearsRest);

            // Rounds to whole seconds, keeps the seconds into the day, and floors to hours; Minute
            // does the same within the hour.
            Math.DivRem((int)Math.Round(YearsRest), secondsPerDay, out int hourRest);
            double dHours = (double)hourRest / secondsPerHour;

            return (int)Math.Floor(dHours);
        }

        public int Minute(double moment)
        {
            Year(moment, out double YearsRest);

            Math.DivRem((int)Math.Round(YearsRest), secondsPerHour, out int minuteRest);
            double dMins = (double)minuteRest / secondsPerMinute;

            return (int)Math.Floor(dMins);
        }
    }
}
