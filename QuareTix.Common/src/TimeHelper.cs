using System;
using System.Globalization;

namespace QuareTix.Common
{
	/// <summary>
	/// Stellt Hilfsfunktionen und Konstanten für Zeiten bereit.
	/// </summary>
	public static class TimeHelper
	{
		/// <summary>
		/// Die Anzahl der Sekunden eines Jahres.
		/// </summary>
		public const Int32 SecondsPerYear = 31536000;
		/// <summary>
		/// Die Anzahl der Sekunden einer Woche.
		/// </summary>
		public const Int32 SecondsPerWeek = 604800;
		/// <summary>
		/// Die Anzahl der Sekunden eines Tages.
		/// </summary>
		public const Int32 SecondsPerDay = 86400;
		/// <summary>
		/// Die Anzahl der Sekunden einer Stunde.
		/// </summary>
		public const Int32 SecondsPerHour = 3600;
		/// <summary>
		/// Die Anzahl der Sekunden einer Minute.
		/// </summary>
		public const Int32 SecondsPerMinute = 60;
		/// <summary>
		/// Die Anzahl der Sekunden eines Monats.
		/// </summary>
		public const Int32 SecondsPerMonth = 2678400;

		/// <summary>
		/// Die Zeit nach der der jeweilige Monat beginnt.
		/// </summary>
		private static readonly Int32[] timeAtBeginOfMonth = { 0, 2678400, 5097600, 7776000, 10368000, 13046400, 15638400, 18316800, 20995200, 23587200, 26265600, 28857600, 31536000 };
		/// <summary>
		/// Die Dauer des jeweiligen Monats.
		/// </summary>
		private static readonly Int32[] durationOfMonth = { 2678400, 2419200, 2678400, 2592000, 2678400, 2592000, 2678400, 2678400, 2592000, 2678400, 2592000, 2678400 };

		/// <summary>
		/// Gibt die Zeit zurück, die für das angegebene Intervall in Sekunden verstreicht.
		/// </summary>
		/// <param name="typ">Das Intervall, für das die Zeit zurückgegeben werden soll.</param>
		/// <returns>Die Zeit, die für das angegebene Intervall in Sekunden verstreicht.</returns>
		public static int TotalSeconds(Intervall typ)
		{
			switch (typ)
			{
				case Intervall.Jahr:
					return SecondsPerYear;
				case Intervall.Monat:
					return SecondsPerMonth;
				case Intervall.Woche:
					return SecondsPerWeek;
				case Intervall.Tag:
					return SecondsPerDay;
				case Intervall.Stunde:
					return SecondsPerHour;
				case Intervall.Minute:
					return SecondsPerMinute;
				case Intervall.Sekunde:
					return 1;
				default:
					throw new ArgumentOutOfRangeException("Unknown type:" + typ.ToString());
			}
		}

		/// <summary>
		/// Konvertiert eine Zeit in eine entsprechende Datumsangabe. Die Zeit muss in Sekunden angegeben sein.
		/// Die verstrichene Zeit 0 ergibt die Zeitangabe 1.1.2000 0:00:00.
		/// </summary>
		/// <param name="seconds">Die verstrichene Zeit in Sekunden.</param>
		/// <param name="format">Das Format.</param>
		/// <param name="cultureProvider">Die Kultur für die Formatierung; ohne Angabe die aktuelle UI-Kultur.</param>
		/// <returns>Den entsprechenden Datumsstring.</returns>
		public static string ToString(Int32 seconds, string format, CultureInfo cultureProvider = null)
		{
			int year, month, day, hour, minute, second, millisecond;
			Calculate(seconds, out year, out month, out day, out hour, out minute, out second, out millisecond);
			var date = new DateTime(year + 2000, month, day, hour, minute, second);
			var culture = cultureProvider ?? CultureInfo.CurrentUICulture;
			return date.ToString(format, culture);
		}

		/// <summary>
		/// Berechnet Datum und Uhrzeit zum angegebenen Zeitstempel. Das Jahr wird relativ
		/// zum Jahr 2000 zurückgegeben.
		/// </summary>
		/// <param name="time">Der Zeitstempel in Sekunden.</param>
		/// <param name="year">Das Jahr relativ zum Jahr 2000.</param>
		/// <param name="month">Der Monat (1 für Januar).</param>
		/// <param name="day">Der Tag im Monat.</param>
		/// <param name="hour">Die Stunde.</param>
		/// <param name="minute">Die Minute.</param>
		/// <param name="second">Die Sekunde.</param>
		/// <param name="millisecond">Die Millisekunde.</param>
		private static void Calculate(double time, out int year, out int month, out int day, out int hour, out int minute, out int second, out int millisecond)
		{
			var yearsNegative = 0;
			double r0 = time;

			// Negative Zeiten werden jahresweise in den positiven Bereich verschoben.
			while (r0 < 0)
			{
				r0 += SecondsPerYear;
				yearsNegative++;
			}

			double r1 = Math.Truncate(r0);
			millisecond = (int)Math.Round((r0 - r1) * 1000);

			year = (int)(Math.Truncate(r1 / SecondsPerYear)) - yearsNegative;
			r1 -= (year + yearsNegative) * SecondsPerYear;

			int i = 1;

			for (; i <= 11; ++i)
			{
				if (r1 < timeAtBeginOfMonth[i])
				{
					break;
				}
			}

			month = i;

			r1 -= timeAtBeginOfMonth[i - 1];
			day = (int)(Math.Truncate(r1 / SecondsPerDay)) + 1;
			r1 -= (day - 1) * SecondsPerDay;
			hour = (int)(Math.Truncate(r1 / SecondsPerHour));
			r1 -= hour * SecondsPerHour;
			minute = (int)(Math.Truncate(r1 / SecondsPerMinute));
			r1 -= minute * SecondsPerMinute;
			second = (int)r1;
		}

		/// <summary>
		/// Berechnet die Zeit zur Mitte des angegebenen Monats in Sekunden.
		/// </summary>
		/// <param name="month">Den Monat (0 für Januar).</param>
		/// <returns>Die Zeit zur Mitte des jeweiligen Monats.</returns>
		public static int GetSecondsUntilMidOfMonth(int month)
		{
			return timeAtBeginOfMonth[month] + (durationOfMonth[month] / 2);
		}

		/// <summary>
		/// Berechnet die Dauer des angegebenen Monats in Sekunden.
		/// </summary>
		/// <param name="month">Den Monat (0 für Januar).</param>
		/// <returns>Die Dauer des jeweiligen Monats in Sekunden.</returns>
		public static int GetSecondsOfMonth(int month)
		{
			return durationOfMonth[month];
		}
	}
}
