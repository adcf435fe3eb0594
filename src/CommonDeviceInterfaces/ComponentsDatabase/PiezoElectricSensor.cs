/*
 * Describes a current-supplied piezo-electric sensor on top of the sensitivity and unit of
 * SensorComponent: a measuring range, an integration flag, a supply current, an impedance and a
 * valid AC range. Its six properties run from Order 200 to 250, after the base ones at 100 and
 * 110. The SMax absolute bearing vibration profile accepts this type and preselects the database
 * default piezo-electric sensor on both of its inputs.
 */
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// Current-supplied piezo-electric sensor with its measuring range and valid AC range.
    /// </summary>
    public class PiezoElectricSensor : SensorComponent
    {
        private float _mRange;
        private bool _integration;
        private float _currentSupply;
        private float _impedance;
        private float _validACRangeMin;
        private float _validACRangeMax;

        /// <summary>
        /// A single value, unlike the minimum and maximum pair of InductiveSensor.
        /// </summary>
        [Order(200)]
        [Active("!IsActive")]
        public float MRange
        {
            get => _mRange;
            set => SetProperty(ref _mRange, value, nameof(MRange));
        }

        [Order(210)]
        [Active("!IsActive")]
        public bool Integration
        {
            get => _integration;
            set => SetProperty(ref _integration, value, nameof(Integration));
        }

        [Order(220)]
        [Active("!IsActive")]
        public float CurrentSupply
        {
            get => _currentSupply;
            set => SetProperty(ref _currentSupply, value, nameof(CurrentSupply));
        }

        [Order(230)]
        [Active("!IsActive")]
        public float Impedance
        {
            get => _impedance;
            set => SetProperty(ref _impedance, value, nameof(Impedance));
        }

        /// <summary>
        /// Minimum and maximum are set separately and not checked against each other.
        /// </summary>
        [Order(240)]
        [Active("!IsActive")]
        public float ValidACRangeMin
        {
            get => _validACRangeMin;
            set => SetProperty(ref _validACRangeMin, value, nameof(ValidACRangeMin));
        }

        [Order(250)]
        [Active("!IsActive")]
        public float ValidACRangeMax
        {
            get => _validACRangeMax;
            set => SetProperty(ref _validACRangeMax, value, nameof(ValidACRangeMax));
        }
    }
}
