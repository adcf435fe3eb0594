/*
 * Keeps only a measuring range and an integration flag beyond SensorComponent, without the supply
 * current, impedance and AC range of PiezoElectricSensor; the SMax bearing vibration profile
 * accepts both kinds.
 */
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// Voltage-driven piezo-electric sensor.
    /// </summary>
    public class VoltageDrivenPiezoElectricSensor : SensorComponent
    {
        private float _mRange;
        private bool _integration;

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
    }
}
