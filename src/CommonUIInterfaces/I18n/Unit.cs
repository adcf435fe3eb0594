using System.Collections.Generic;

namespace CommonUIInterfaces.I18n
{
    /// <summary>
    /// A unit as the unit dictionaries hold it, under its unit key (e.g. "unit_kPa"). An
    /// alternative unit of another SystemOfMeasurement converts a value of this unit by
    /// (value - Offset) / Factor.
    /// </summary>
    public class Unit
    {
        public ushort Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Key of the unit's description in the shared global dictionary; may be empty.
        /// </summary>
        public string DescriptionId { get; set; }

        public string SystemOfMeasurement { get; set; }

        public double Factor { get; set; } = 1;

        public double Offset { get; set; }

        public PhysicalQuantity PhysicalQuantity { get; set; }

        public List<Unit> AlternativeUnits { get; set; } = new List<Unit>();
    }
}
