/*
 * Adds an integration flag, a current offset and an impedance to SensorComponent, listed at Order
 * 200 to 220 after the base sensitivity and unit.
 */
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// Low-frequency seismic sensor.
    /// </summary>
    public class LowFreqSeismicSensor : SensorComponent
    {
        private bool _integration;
        private float _currentOffset;
        private float _impedance;

        /// <summary>
        /// Only stored here; PiezoElectricSensor and VoltageDrivenPiezoElectricSensor carry a flag
        /// of the same name.
        /// </summary>
        [Order(200)]
        [Active("!IsActive")]
        public bool Integration
        {
            get => _integration;
            set => SetProperty(ref _integration, value, nameof(Integration));
        }

        [Order(210)]
        [Active("!IsActive")]
        public float CurrentOffset
        {
            get => _currentOffset;
            set => SetProperty(ref _currentOffset, value, nameof(CurrentOffset));
        }

        [Order(220)]
        [Active("!IsActive")]
        public float Impedance
        {
            get => _impedance;
            set => SetProperty(ref _impedance, value, nameof(Impedance));
        }
    }
}
