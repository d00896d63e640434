using System;
using System.Collections.Generic;
using System.Linq;

using QuareTix.Common.UnitConversion;

namespace QuareTix.Common
{
	/// <summary>
	/// Stellt eine Datenreihe bereit, deren Werte erfasst und für die Ausgabe aggregiert werden.
	/// </summary>
	public class Datenreihe
	{
		private string idField;
		private Quantity quantityField;
		private bool loggingEnabled;
		private DatenreiheAggregation aggregationField;

		// Variablen für das Erfassen von Messwerten
		private int logCount;
		private int writeCount;
		private double[] loggedValues;
		private int[] loggedIntervals;

		private double[] siValuesField;
		private int writeIntervalField;

		/// <summary>
		/// Die Id der Datenreihe.
		/// </summary>
		public string Id
		{
			get { return this.idField; }
			private set { this.idField = value; }
		}

		/// <summary>
		/// Spezifiziert die Größe, die mit diesen Werten erfasst wird, um bei der Ausgabe
		/// von Ergebnissen die Einheiten den jeweiligen Werten hinzuzufügen. In
		/// TRNSYS wird die physikalische Größe immer in SI-Einheiten auszugeben.
		/// </summary>
		public Quantity Quantity
		{
			get { return this.quantityField; }
			set { this.quantityField = value; }
		}

		/// <summary>
		/// Wenn diese Option aktiviert ist, werden die Werten erfasst und geschrieben,
		/// ansonsten nicht.
		/// </summary>
		public bool LoggingEnabled
		{
			get { return this.loggingEnabled; }
			set { this.loggingEnabled = value; }
		}

		/// <summary>
		/// Legt fest, wie die Werte der Datenreihe während des Erfassens aggregiert werden.
		/// Der Grundzeitschritt ist Sekunde. Die Datenreihe wird auf den definierten Zeitschritt
		/// aggregiert. Das Minimum einer Datenreihe entspricht dem Minimum der erfassten Sekundenwerte.
		/// Eine Datenreihe mit dem Zeitschritt Sekunde würde genau dem Verlauf der erfassten Sekundenwerte
		/// entsprechen. Ein Anwendungsfall dieser Option wäre die Erzeugung einer Wetterdatei
		/// aus Sekundenwerten.
		/// </summary>
		public DatenreiheAggregation Aggregation
		{
			get { return this.aggregationField; }
			set { this.aggregationField = value; }
		}

		/// <summary>
		/// Das Array mit den Werten.
		/// </summary>
		public double[] SiValues
		{
			get { return this.siValuesField; }
		}

		/// <summary>
		/// Die Anzahl der Elemente der Datenreihe.
		/// </summary>
		public int Length
		{
			get { return this.siValuesField.Length; }
		}

		/// <summary>
		/// Spezifiziert einen Wert der Datenreihe an der angegebenen 0-basierte Position.
		/// </summary>
		/// <param name="index">Der nullbasierte Index eines Sample, das ausgeweitet werden soll.</param>
		/// <returns>Der Wert der Datenreihe an der der Position.</returns>
		public double this[int index]
		{
			get { return this.siValuesField[index]; }
		}

		/// <summary>
		/// Das Intervall, das die Datenreihe bei der Ausgabe hat.
		/// </summary>
		public int WriteInterval
		{
			get { return this.writeIntervalField; }
		}

		/// <summary>
		/// Initialisiert eine neue Instanz der Klasse <see cref="Datenreihe"/> mit der angegebenen Id.
		/// </summary>
		/// <param name="id">Die eindeutige Id der Datenreihe. Die Id darf nicht leer oder null sein.</param>
		public Datenreihe(string id)
		{
			this.Id = id;
			this.LoggingEnabled = true;
		}

		/// <summary>
		/// Berechnet den Wert der Datemreihe zwischen den beiden Positionen (einschließlich)
		/// durch eine entsprechende Aggregation.
		/// </summary>
		/// <param name="fromIndex">Das von der Aggregation zu betrachtende Segement der Datenreihe.</param>
		/// <param name="toIndex">Das von der Aggregation zu betrachtende Segement der Datenreihe.</param>
		/// <returns>Den berechneten aggregierten Wert der Datenreihe.</returns>
		public double CalculateSIValue(int fromIndex, int toIndex)
		{
			switch (this.Aggregation)
			{
				case DatenreiheAggregation.None:
					return 0.0;
				case DatenreiheAggregation.Min:
					return this.siValuesField.Skip(fromIndex).Take(toIndex - fromIndex + 1).Min();
				case DatenreiheAggregation.Max:
					return this.siValuesField.Skip(fromIndex).Take(toIndex - fromIndex + 1).Max();
				case DatenreiheAggregation.Sum:
					return this.siValuesField.Skip(fromIndex).Take(toIndex - fromIndex + 1).Sum();
				case DatenreiheAggregation.Average:
					int count = 0;
					double value = 0.0;
					for (int i = fromIndex; i <= toIndex; i++)
					{
						if (!Double.IsNaN(this.siValuesField[i]))
						{
							value += this.siValuesField[i];
							count++;
						}
					}
					if (count <= 0)
					{
						return Double.NaN;
					}
					return value / count;
				default:
					throw new Exception("Unexpected aggregation itnerval value " + this.Aggregation);
			}
		}

		/// <summary>
		/// Initialisiert eine Simulation für die Erfassung der Datenreihe mit der angegebenen Ausgabe-Intervallzeit.
		/// Rufen Sie diese Methode auf bevor Sie mit <see cref="Log"/> Werte erfassen oder mit <see cref="Write"/> die
		/// aggregierten Werte in eine Ausgabedatei schreiben.
		/// </summary>
		/// <param name="maxLogCount">Die maximale Anzahl der Erfassungsschritte.</param>
		/// <param name="maxWriteCount">Die maximale Schrittzahl bei der Ausgabe der aggregierten Werte.</param>
		/// <param name="writeInterval">Das Intervall bei der Ausgabe der Datenreihe.</param>
		public void Prepare(int maxLogCount, int maxWriteCount, int writeInterval)
		{
			if (!LoggingEnabled)
			{
				return;
			}

			this.logCount = 0;
			this.writeCount = 0;
			this.writeIntervalField = writeInterval;

			this.loggedValues = new double[maxLogCount];
			this.loggedIntervals = new int[maxLogCount];
			this.siValuesField = new double[maxWriteCount];
		}

		public void Finish()
		{
		}

		/// <summary>
		/// Erfasst den angegebenen Wert zusammen mit dem angegebenen Intervall.
		/// </summary>
		public void Log(double value, int interval)
		{
			if (!LoggingEnabled)
			{
				return;
			}

			this.loggedValues[this.logCount] = value;
			this.loggedIntervals[this.logCount] = interval;
			this.logCount++;
		}

		/// <summary>
		/// Schreibt den ggf. aggregierten aktuellen Wert dieser Datenreihe entsprechend
		/// der verstrichenen Zeit.
		/// </summary>
		public void Write()
		{
			if (!LoggingEnabled)
			{
				return;
			}

			double writeValue = 0.0;

			switch (this.Aggregation)
			{
				case DatenreiheAggregation.None:
					writeValue = 0.0;
					break;
				case DatenreiheAggregation.Min:
					IEnumerable<double> min = loggedValues.Take(logCount).Where(x => !Double.IsNaN(x));
					writeValue = min.Count() > 0 ? min.Min() : 0.0;
					break;
				case DatenreiheAggregation.Max:
					IEnumerable<double> max = loggedValues.Take(logCount).Where(x => !Double.IsNaN(x));
					writeValue = max.Count() > 0 ? max.Max() : 0.0;
					break;
				case DatenreiheAggregation.Sum:
					IEnumerable<double> sum = loggedValues.Take(logCount).Where(x => !Double.IsNaN(x));
					writeValue = sum.Count() > 0 ? sum.Sum() : 0.0;
					break;
				case DatenreiheAggregation.Average:
					double value = 0.0;
					int countValues = 0;
					for (int x = 0; x < logCount; x++)
					{
						if (!Double.IsNaN(loggedValues[x]))
						{
							value += loggedValues[x] * loggedIntervals[x];
							countValues += loggedIntervals[x];
						}
					}
					writeValue = countValues > 0 ? value / countValues : Double.NaN;
					break;
				default:
					throw new Exception("Unexpected aggregation itnerval value " + this.Aggregation);
			}

			// Schreiben des aggregierten Werts
			this.siValuesField[this.writeCount] = writeValue;
			this.writeCount++;

			this.logCount = 0;
		}
	}
}
