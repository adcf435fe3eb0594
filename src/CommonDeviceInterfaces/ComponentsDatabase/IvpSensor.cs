/*
 * Adds a current offset and an impedance to the sensitivity and unit of SensorComponent; Order 200
 * and 210 place them after the base properties at 100 and 110, and neither value is range-checked.
 */
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// IVP displacement sensor.
    /// </summary>
    public class IvpSensor : SensorComponent
    {
        private float _currentOffset;
        private float _impedance;

        [Order(200)]
        [Active("!IsActive")]
        public float CurrentOffset
        {
            get => _currentOffset;
            set => SetProperty(ref _currentOffset, value, nameof(CurrentOffset));
        }

        [Order(210)]
        [Active("!IsActive")]
        public float Impedance
        {
            get => _impedance;
            set => SetProperty(ref _impedance, value, nameof(Impedance));
        }
    }
}
