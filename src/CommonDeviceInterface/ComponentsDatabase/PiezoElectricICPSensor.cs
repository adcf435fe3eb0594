/*
 * Stores an ICP piezo-electric sensor's measuring range as one float MRange, not as a min/max
 * pair, together with its supply current, both notifying bindings when they change.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// ICP piezo-electric (pressure) sensor.
    /// </summary>
    public class PiezoElectricICPSensor : SensorComponent
    {
        private float _mRange;
        private float _currentSupply;

        [Order(200)]
        [Active("!IsActive")]
        public float MRange
        {
            get => _mRange;
            set => SetProperty(ref _mRange, value, nameof(MRange));
        }

        [Order(210)]
        [Active("!IsActive")]
        public float CurrentSupply
        {
            get => _currentSupply;
            // Starts at 0 and accepts any float.
            set => SetProperty(ref _currentSupply, value, nameof(CurrentSupply));
        }
    }
}
