using System.Collections.Generic;

namespace QuareTix.Common.UnitConversion
{
    /// <summary>
    /// Einheitensystem. Ordnet jeder Mengenart eine Einheit zu.
    /// </summary>
    public class UnitSystem
    {        
        public readonly Dictionary<Quantity, SystemUnit> SystemUnits;

        public UnitSystem()
        {
            SystemUnits = new Dictionary<Quantity, SystemUnit>();
        }
    }
}
