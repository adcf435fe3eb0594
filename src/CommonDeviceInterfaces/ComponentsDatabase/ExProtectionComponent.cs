/*
 * Stores the data of an Ex protection barrier: a resistance, a flag for using the default DC range
 * and the two bounds of a DC range. Each setter passes its field, the new value and the property
 * name to SetProperty of BaseComponent.
 */
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// Ex protection barrier: its resistance and the DC range it allows.
    /// </summary>
    public class ExProtectionComponent : BaseComponent
    {
        private float _resistor;
        private bool _useDefaultDCRange;
        private float _dcRangeMin;
        private float _dcRangeMax;

        [Order(200)]
        [Active("!IsActive")]
        public float Resistor
        {
            get => _resistor;
            set => SetProperty(ref _resistor, value, nameof(Resistor));
        }

        /// <summary>
        /// The flag is only stored; the bounds below keep their values however it is set, and
        /// nothing here keeps the minimum below the maximum.
        /// </summary>
        [Order(210)]
        [Active("!IsActive")]
        public bool UseDefaultDCRange
        {
            get => _useDefaultDCRange;
            set => SetProperty(ref _useDefaultDCRange, value, nameof(UseDefaultDCRange));
        }

        [Order(220)]
        [Active("!IsActive")]
        public float DCRangeMin
        {
            get => _dcRangeMin;
            set => SetProperty(ref _dcRangeMin, value, nameof(DCRangeMin));
        }

        [Order(230)]
        [Active("!IsActive")]
        public float DCRangeMax
        {
            get => _dcRangeMax;
            set => SetProperty(ref _dcRangeMax, value, nameof(DCRangeMax));
        }
    }
}
