/*
 * Provides one shared unit-conversion service. A lazily created singleton wraps a UnitConverter
 * loaded from two XML files in a Plugins folder beside the assembly. It keeps a fixed list of
 * three unit systems, each mapping a UnitEnum to the GUID the converter holds as its current
 * system. CurrentSystem and UnitSystemID switch that GUID. The Value, ValueAndUnit and FIX
 * wrappers catch converter failures and return the input rounded, formatted or unchanged instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using QuareTix.Common.UnitConversion;

namespace QuareTix.Common
{
	/// <summary>
	/// Fixed GUID keys naming unit groups.
	/// </summary>
	public static class ALSAVEX_UnitGroups
	{
		public static Guid Energie = new Guid("0036f118-5e8d-4c55-b243-4efbc5b7cf94");
		public static Guid EnergieProFläche = new Guid("0f06d1de-dff1-4099-a352-7c4c8c61dae3");
		public static Guid EnergieProLeistung = new Guid("d25e63cd-d3ff-426a-87e1-115c0ab2d156");
		public static Guid Flaeche = new Guid("5baa2d26-48cb-4a81-a7a8-63d9d4b2a01d");
		public static Guid Laenge = new Guid("9062193e-a679-4dd0-be5f-86f3ec7aa1a0");
		public static Guid Leistung = new Guid("b71b992f-24b7-43a2-886d-afa7ab8b5227");
		public static Guid Masse = new Guid("9d420bfb-01b9-4c40-b879-8c74307c3342");
		public static Guid Prozent = new Guid("9df998c4-f4ac-4865-a21f-1764a9008ca0");
		public static Guid Spannung = new Guid("21dab308-4d7a-409c-bec0-9392bb9b047d");
		public static Guid Temperatur = new Guid("8fb66735-0811-4fc6-9b39-2df760a49db3");
		public static Guid Volumen = new Guid("c52f070b-4df9-4ec4-95d7-cef298e19a16");
	}

	/// <summary>
	/// Fixed GUID keys for two single units.
	/// </summary>
	public static class ALSAVEX_Units
	{
		public static Guid feet = new Guid("b6c88aca-bd99-48a2-bbf4-4de4c10120f1");
		public static Guid gradC = new Guid("f9f3ced8-ce71-4e9d-a598-1ab8f2cb91e4");
	}

	public class UnitExtension
	{
		private readonly UnitConverter _unitConverter;

		/// <summary>
		/// Holds the one shared instance, created on the first read of Instance.
		/// </summary>
		private static UnitExtension _instance;

		private readonly List<UnitSystem> _knownSystems;

		private UnitExtension(List<UnitSystem> list)
		{
			// The config files are looked up in a Plugins subfolder of the directory this assembly
			// was loaded from, with the paths joined by backslashes.
			var myAssemblyFileInfo = new FileInfo(Assembly.GetAssembly(typeof(UnitExtension)).Location);
			string dir = myAssemblyFileInfo.DirectoryName + @"\Plugins";
			_unitConverter = new UnitConverter(
				dir + @"\UnitConversionConfiguration.xml",
				dir + @"\UnitConversion.xml")
				{ CurrentUnitSystem = list[0].ID};
			_knownSystems = list;
		}

		public static UnitExtension Instance
		{
			get
			{
				if (_instance == null)
				{
					var unitSystems = new List<UnitSystem>
					{
						new UnitSystem(UnitEnum.PVexpress, new Guid("ff8465f8-2f30-4cbd-b0ce-35c45bf0b971")),
						new UnitSystem(UnitEnum.US, new Guid("21129830-6f72-40bf-afe9-7e560744fff6")),
						new UnitSystem(UnitEnum.USmetric, new Guid("94963f9f-197d-4d15-8b87-00742e5bd099"))
					};
					_instance = new UnitExtension(unitSystems);
				}
				return _instance;
			}
		}

		public UnitEnum CurrentSystem
		{
			get
			{
				var currentId = _unitConverter.CurrentUnitSystem;
				foreach (var system in _knownSystems)
				{
					if (system.ID.Equals(currentId))
						return system.System;
				}
				// If the converter holds a GUID that is not in the list, PVexpress is reported as
				// a fallback.
				return UnitEnum.PVexpress;
			}
			set
			{
				foreach (var system in _knownSystems)
				{
					if (system.System == value)
					{
						_unitConverter.CurrentUnitSystem = system.ID;
						return;
					}
				}
				// Unlike the getter, which falls back, the setter raises an exception with a
				// resource message when the enum value has no listed system.
				throw new Exception(String.Format(Properties.Resources.RS_KeinEinheitensystemName, value));
			}
		}

		public List<UnitSystem> Systems
		{
			get { return _knownSystems; }
		}

		public Guid UnitSystemID
		{
			get { return _unitConverter.CurrentUnitSystem; }

			set
			{
				// Only the GUIDs of the known systems are accepted, so the CurrentSystem getter
				// can always map the stored GUID back to an enum value.
				if (_knownSystems.Any(knownSystems => value == knownSystems.ID))
				{_unitConverter.CurrentUnitSystem = value;}
				else throw new Exception(String.Format(Properties.Resources.RS_GuidNoMatch, value));
			}
		}

		public string GetBasicValue(string value, Guid unitId)
		{
			return _unitConverter.GetInternalValue(value, unitId);
		}

		public double GetBasicValue(double value, Guid unitId)
		{
			return _unitConverter.GetInternalValue(value, unitId);
		}

		public string GetBasicValueByQuantity(string value, Guid quantityId)
		{
			// First asks the converter which display unit it would pick for this value and
			// quantity, then converts from that unit to the internal value.
			var guiUnit = _unitConverter.GetGUIUnitForValue(value, quantityId);
			return _unitConverter.GetInternalValue(value, guiUnit); 
		}

		public bool IsAWG()
		{
			// Returns true for both US and USmetric, and false for PVexpress.
			return ((CurrentSystem == UnitEnum.USmetric) || (CurrentSystem == UnitEnum.US));
		}

		public Guid UnitForQuantity(string value, Guid quantityId)
		{
			return _unitConverter.GetGUIUnitForValue(value, quantityId);
		}

		public string UnitSign(Guid unitId)
		{
			return _unitConverter.GetUnitSign(unitId);
		}

		public double Value(double v, int nachkommastellen, Guid quantityId, out Guid unit)
		{
			// The out unit must be set before the try block because it is passed by ref to the
			// converter. It stays an empty GUID if the converter throws before setting it.
			unit = new Guid();
			try
			{
				var s = _unitConverter.Value_Decimal_Automatic(v, quantityId, nachkommastellen, ref unit);
				return Convert.ToDouble(s);
			}
			catch (Exception)
			{
                // The fallback returns the unconverted value rounded, so 1.23456 with 2 digits
                // gives 1.23.
                return Math.Round(v, nachkommastellen);
			}

		}

		public float Value(float value, int nachkommastellen, Guid quantityId, out Guid unit)
		{
			unit = new Guid();
			try
			{
				// This goes through the string overload, which catches its own converter errors
				// and returns the input text. This catch therefore mostly sees a failed
				// Convert.ToSingle.
				var s = Value(value.ToString(), nachkommastellen, quantityId, out unit);
				return Convert.ToSingle(s);
			}
			catch (Exception)
			{
				// The float is widened to double for rounding, then turned back into a float
				// through its text form.
				return Convert.ToSingle(Math.Round(value, nachkommastellen).ToString());
			}

		}

		public string Value(string v, int nachkommastellen, Guid quantityId, out Guid unit)
		{
			unit = new Guid();
			try
			{
				return _unitConverter.Value_Decimal_Automatic(v, quantityId, nachkommastellen, ref unit);
			}
			catch
			{
				return v;
			}
		}

		public string ValueAndUnit(double v, int nachkommastellen, Guid quantityId)
		{
			try
			{
				return _unitConverter.ValueAndUnit_Decimal_Automatic(v, quantityId, nachkommastellen);
			}
			catch (Exception)
			{
				// The fallback uses fixed-point format with no unit sign, so 3.14159 with 2 digits
				// gives "3.14".
				var s = "F" + nachkommastellen;
				return v.ToString(s);
			}
			
		}

		public string ValueAndUnit(float v, int nachkommastellen, Guid quantityId)
		{
			try
			{
				return ValueAndUnit(v.ToString(), nachkommastellen, quantityId);
			}
			catch (Exception)
			{
				var s = "F" + nachkommastellen;
				return v.ToString(s);
			}

		}

		public string ValueAndUnit(string v, int nachkommastellen, Guid quantityId)
		{
			try
			{
				return _unitConverter.ValueAndUnit_Decimal_Automatic(v, quantityId, nachkommastellen);
			}
			catch (Exception)
			{
				// The string forms return the input text unchanged when conversion fails.
				return v;
			}
		}

		public string ValueAndUnitFIX(double v, int nachkommastellen, Guid quantityId, Guid unitId)
		{
			try
			{
				// The FIX variants convert into the given unitId instead of letting the converter
				// choose a unit.
				return _unitConverter.ValueAndUnit_Decimal_Unit(v, quantityId, nachkommastellen, unitId);
			}
			catch (Exception)
			{
				var s = "F" + nachkommastellen;
				return v.ToString(s);
			}
		}

		public string ValueAndUnitFIX(float v, int nachkommastellen, Guid quantityId, Guid unitId)
		{
			try
			{
				return ValueAndUnitFIX(v.ToString(), nachkommastellen, quantityId, unitId);
			}
			catch (Exception)
			{
				var s = "F" + nachkommastellen;
				return v.ToString(s);
			}

		}

		public string ValueAndUnitFIX(string v, int nachkommastellen, Guid quantityId, Guid unitId)
		{
			try
			{
				return _unitConverter.ValueAndUnit_Decimal_Unit(v, quantityId, nachkommastellen, unitId);
			}
			catch (Exception)
			{
				return v;
			}
		}

		public double ValueFIX(double v, int nachkommastellen, Guid quantityId, Guid unitId)
		{
			try
			{
				return Convert.ToDouble(_unitConverter.Value_Decimal_Unit(v, quantityId, nachkommastellen, unitId));
			}
			catch (Exception)
			{
				return Math.Round(v, nachkommastellen);
			}
		}

		public float ValueFIX(float v, int nachkommastellen, Guid quantityId, Guid unitId)
		{
			try
			{
				// Like the float Value overload, this relies on the string ValueFIX returning its
				// input when conversion fails.
				return Convert.ToSingle(ValueFIX(v.ToString(), nachkommastellen, quantityId, unitId));
			}
			catch (Exception)
			{
				return Convert.ToSingle(Math.Round(v, nachkommastellen).ToString());
			}
		}

		public string ValueFIX(string v, int nachkommastellen, Guid quantityId, Guid unitId)
		{
			try
			{
				return _unitConverter.Value_Decimal_Unit(v, quantityId, nachkommastellen, unitId);
			}
			catch (Exception)
			{
				return v;
			}
		}



	}

	public enum UnitEnum
	{
		US,
		USmetric,
		PVexpress
	}

	public class UnitSystem
	{
		private readonly Guid _id;
		private readonly UnitEnum _system;
		private string _name;

		/// <summary>
		/// Name is not set here and stays null until it is assigned.
		/// </summary>
		public UnitSystem(UnitEnum system, Guid id)
		{
			_system = system;
			_id = id;
		}

		public UnitEnum System
		{
			get { return _system; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public Guid ID
		{
			get { return _id; }
		}
	}
}
