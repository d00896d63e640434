using System;

namespace QuareTix.Common
{
	/// <summary>
	/// Stellt Hilfsfunktionen für Zahlen bereit.
	/// </summary>
	public static class MathHelper
	{
		/// <summary>
		/// Berechnet ob die beiden Zahlen nahezu gleich sind. Die Abweichung, die hierbei
		/// zugelassen wird, ist sehr gering.
		/// </summary>
		/// <param name="value1">Die erste zu vergleichende Zahl.</param>
		/// <param name="value2">Die zweite zu vergleichende Zahl.</param>
		/// <returns>True wenn beide Zahlen so gering wie möglich abweichen, ansonsten false.</returns>
		public static bool AreClose(double value1, double value2)
		{
			//in case they are Infinities (then epsilon check does not work)
			if (value1 == value2)
			{
				return true;
			}

			// This computes (|X-Y| / (|X|+|Y|+10.0)) < DoubleResolution.
			// (|X| + |Y| + 10.0) is used to ensure result is never NaN.
			// (i.e. will never divide by zero; dividing by positive is always safe).
			double eps = (((Math.Abs(value1) + Math.Abs(value2)) + 10.0) * 2.2204460492503131E-16);
			double delta = value1 - value2;

			return (-eps < delta) && (eps > delta);
		}

		/// <summary>
		/// Erzeugt für eine Zahl einen korrespondierenden Formatstring.
		/// </summary>
		/// <param name="zahl">Die Zahl, deren Anzahl der Stellen anhängig von der Größe dieser Zahl bestimmt werden soll.</param>
		/// <param name="maxStellen">Allgemein beinhaltet Zahl formatStelle Stellen. Ist die Zahl aber um formatStelle Stellen kleiner
		/// als diese Zahl soll formatStelle um eine Stelle weniger enthalten.</param>
		/// <returns>Den Formatstring.</returns>
		public static string GetFormatString(double zahl, int maxStellen)
		{
			zahl /= Math.Pow(10.0, maxStellen);

			// Nur wenn Zahl = 0 ist ist der Logarithmus = unendlich
			if (AreClose(zahl, 0.0))
			{
				return "F1";
			}

			double stellen = Math.Floor(Math.Log10(zahl));

			// Nur wenn Zahl kleiner 1 ist ist der Logarithmus negativ
			string formatstringStellen = "F";
			if (stellen <= 0)
			{
				// Wenn die Anzahl der Stellen kleiner als Formatstelle ist, dann
				// um diese Anzahl der Stellen im Format Stellen weniger angeben
				formatstringStellen += Math.Abs(stellen).ToString();
			}
			else
			{
				formatstringStellen += "0";
			}

			return formatstringStellen;
		}
	}
}
