/*
 * Represents physical quantities as objects that carry only a name string, and offers a fixed set
 * of shared static instances. SystemUnit pairs such a quantity with a unit. Neither type overrides
 * equality, so two quantities are equal only if they are the same object. Code that compares
 * quantities therefore has to reuse the static fields instead of creating new instances with the
 * same name. Both types set their properties only in the constructor through private setters, so
 * an instance keeps its values for its whole lifetime.
 */
namespace QuareTix.Common.UnitConversion
{
	/// <summary>
	/// Stellt eine physikalische Größe dar.
	/// </summary>
	public class Quantity
	{
		/// <summary>
		/// Backing field for Name, assigned once by the constructor.
		/// </summary>
		private string nameField;

		/// <summary>
		/// Der Name der Physikalischen Größe.
		/// </summary>
		public string Name
		{
			get { return this.nameField; }
			// The private setter keeps the name fixed after construction. It has no null or empty
			// check, so any string is stored as given.
			private set { this.nameField = value; }
		}

		/// <summary>
		/// These static instances are created once, when the type is initialized, and are shared by
		/// every caller. Reference comparisons against them therefore hold across the whole
		/// program.
		/// </summary>
		public static readonly Quantity Anteil = new Quantity("Anteil");
		public static readonly Quantity Bedarfsdauer = new Quantity("Bedarfsdauer");
		public static readonly Quantity Bedarfsrate = new Quantity("Bedarfsrate");
		public static readonly Quantity Bohrlochdurchmesser = new Quantity("Bohrlochdurchmesser");
		public static readonly Quantity Dichte = new Quantity("Dichte");
		public static readonly Quantity DickeDaemmung = new Quantity("DickeDaemmung");
		public static readonly Quantity Dimensionslos = new Quantity("Dimensionslos");
		public static readonly Quantity ElektrischeLeistung = new Quantity("ElektrischeLeistung");
		public static readonly Quantity EnergieFlaechenspezifisch = new Quantity("EnergieFlaechenspezifisch");
		public static readonly Quantity Flaeche = new Quantity("Flaeche");
		/// <summary>
		/// The Name string here differs from the field name, so code that matches quantities by
		/// Name must use the string as written.
		/// </summary>
		public static readonly Quantity GeometrieMasz = new Quantity("GeometrieMaß");
		public static readonly Quantity Geschwindigkeit = new Quantity("Geschwindigkeit");
		public static readonly Quantity Laenge = new Quantity("Laenge");
		public static readonly Quantity Laengenverlust = new Quantity("Laengenverlust");
		public static readonly Quantity Leistung = new Quantity("Leistung");
		public static readonly Quantity LeistungFlaechenspezifisch = new Quantity("LeistungFlaechenspezifisch");
		public static readonly Quantity Masse = new Quantity("Masse");
		public static readonly Quantity Massenstrom = new Quantity("Massenstrom");
		public static readonly Quantity ProThermischerEnergie = new Quantity("ProThermischerEnergie");
		public static readonly Quantity Pumpenleistung = new Quantity("Pumpenleistung");
		public static readonly Quantity Speicherverluste = new Quantity("Speicherverluste");
		public static readonly Quantity Speichervolumen = new Quantity("Speichervolumen");
		public static readonly Quantity SpezEntzugsleistung = new Quantity("SpezEntzugsleistung");
		public static readonly Quantity Temperatur = new Quantity("Temperatur");
		public static readonly Quantity Temperaturdifferenz = new Quantity("Temperaturdifferenz");
		public static readonly Quantity ThermischeEnergie = new Quantity("ThermischeEnergie");
		public static readonly Quantity ThermischeLeistung = new Quantity("ThermischeLeistung");
		public static readonly Quantity TrinkwarmwasserTagesbedarf = new Quantity("TrinkwarmwasserTagesbedarf");
		public static readonly Quantity Volumen = new Quantity("Volumen");
		public static readonly Quantity VolumenFluessigkeit = new Quantity("VolumenFluessigkeit");
		public static readonly Quantity VolumenstromFluessigkeit = new Quantity("VolumenstromFluessigkeit");
		public static readonly Quantity VolumenstromLuft = new Quantity("VolumenstromLuft");
		public static readonly Quantity WaermekapazitaetVolumenspezifisch = new Quantity("WaermekapazitaetVolumenspezifisch");
		public static readonly Quantity Waermeleitfaehigkeit = new Quantity("Waermeleitfaehigkeit");
		public static readonly Quantity Winkel = new Quantity("Winkel");
		public static readonly Quantity Zeit = new Quantity("Zeit");

		/// <summary>
		/// Because the constructor is public, callers can create quantities beyond the static set.
		/// An instance created here with an existing name is still a separate object from the
		/// static one.
		/// </summary>
		public Quantity(string name)
		{
			this.Name = name;
		}
	}

	/// <summary>
	/// Stellt die Basiseinheiten für das SI-Einheitensystem (Internationales Einheitensystem)
	/// bereit. Für alle zugehörigen Einheiten wird der Umrechnungsfaktor und der Offset unterstützt.
	/// </summary>
	public class SystemUnit
	{
		private Quantity quantityField;
		private Unit unitField;

		/// <summary>
		/// Die physikalische Größe der SI-Einheit.
		/// </summary>
		public Quantity Quantity
		{
			get { return this.quantityField; }
			private set { this.quantityField = value; }
		}

		/// <summary>
		/// Die SI-Einheit.
		/// </summary>
		public Unit Unit
		{
			get { return this.unitField; }
			private set { this.unitField = value; }
		}

		/// <summary>
		/// Neither argument is checked, so a null quantity or unit is stored unchanged.
		/// </summary>
		public SystemUnit(Quantity quantity, Unit unit)
		{
			this.Quantity = quantity;
			this.Unit = unit;
		}
	}
}
