/*
 * Holds the electrical values of a magnetic pickup speed sensor, its impedance, a CurrentBoost
 * switch and the sensing current in mA, as notifying properties that start at 0 or false.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Magnetic pickup (speed) sensor.
    /// </summary>
    public class MagneticPickupSensor : SensorComponent
    {
        private float _impedance;
        private bool _currentBoost;
        private float _sensingCurrent;

        [Order(200)]
        [Active("!IsActive")]
        public float Impedance
        {
            get => _impedance;
            set => SetProperty(ref _impedance, value, nameof(Impedance));
        }

        [Order(210)]
        [Active("!IsActive")]
        public bool CurrentBoost
        {
            get => _currentBoost;
            set => SetProperty(ref _currentBoost, value, nameof(CurrentBoost));
        }

        /// <summary>
        /// Sensing current in mA the card feeds to the pickup.
        /// </summary>
        [Order(220)]
        [Active("!IsActive")]
        public float SensingCurrent
        {
            get => _sensingCurrent;
            // The value is taken as mA, e.g. 2.5 means 2.5 mA; nothing here converts or limits it.
            set => SetProperty(ref _sensingCurrent, value, nameof(SensingCurrent));
        }
    }
}
