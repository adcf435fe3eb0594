/*
 * Keeps an LVDT sensor's measuring range MRangeMin..MRangeMax as two notifying floats, the same
 * pair AbstractEddyCurrentSensor has, but directly under SensorComponent.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// LVDT displacement sensor.
    /// </summary>
    public class LVDTSensor : SensorComponent
    {
        private float _mRangeMin;
        private float _mRangeMax;

        [Order(200)]
        [Active("!IsActive")]
        public float MRangeMin
        {
            get => _mRangeMin;
            // Any float is stored; the two ends are not checked against each other.
            set => SetProperty(ref _mRangeMin, value, nameof(MRangeMin));
        }

        [Order(210)]
        [Active("!IsActive")]
        public float MRangeMax
        {
            get => _mRangeMax;
            set => SetProperty(ref _mRangeMax, value, nameof(MRangeMax));
        }
    }
}
