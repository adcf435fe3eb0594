/*
 * Describes a sensor input's load resistor by two resistances R1 and R2 and a switch
 * IsLoadResistorOn, kept as notifying properties like the other entries of the component database.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Load resistor of a sensor input.
    /// </summary>
    public class LoadResistor : BaseComponent
    {
        private float _r1;
        private float _r2;
        /// <summary>
        /// Starts as true, so a new entry has the resistor switched on while R1 and R2 are still 0.
        /// </summary>
        private bool _isLoadResistorOn = true;

        [Order(200)]
        [Active("!IsActive")]
        public float R1
        {
            get => _r1;
            set => SetProperty(ref _r1, value, nameof(R1));
        }

        [Order(210)]
        [Active("!IsActive")]
        public float R2
        {
            get => _r2;
            set => SetProperty(ref _r2, value, nameof(R2));
        }

        [Order(220)]
        [Active("!IsActive")]
        public bool IsLoadResistorOn
        {
            get => _isLoadResistorOn;
            set => SetProperty(ref _isLoadResistorOn, value, nameof(IsLoadResistorOn));
        }
    }
}
