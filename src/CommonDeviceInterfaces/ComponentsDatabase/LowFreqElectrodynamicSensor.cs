/*
 * Adds a supply voltage, a preferred mounting direction and an impedance to SensorComponent,
 * ordered 200 to 220 so they follow Sensitivity and UnitId; values are stored without range
 * checks.
 */
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// Low-frequency electrodynamic sensor.
    /// </summary>
    public class LowFreqElectrodynamicSensor : SensorComponent
    {
        private float _voltageSupply;
        private MountingDirection _preferredMountingDirection;
        private float _impedance;

        [Order(200)]
        [Active("!IsActive")]
        public float VoltageSupply
        {
            get => _voltageSupply;
            set => SetProperty(ref _voltageSupply, value, nameof(VoltageSupply));
        }

        /// <summary>
        /// Uses the same MountingDirection type as SeismicSensor, which pairs it there with a
        /// mounting angle range that this sensor lacks.
        /// </summary>
        [Order(210)]
        [Active("!IsActive")]
        public MountingDirection PreferredMountingDirection
        {
            get => _preferredMountingDirection;
            set => SetProperty(ref _preferredMountingDirection, value, nameof(PreferredMountingDirection));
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
