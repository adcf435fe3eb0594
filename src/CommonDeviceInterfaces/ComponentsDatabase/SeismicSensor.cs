/*
 * Describes a seismic sensor beyond the sensitivity and unit of SensorComponent: a preferred
 * mounting direction, a permitted mounting angle range, a current offset and an impedance, shown
 * at Order 200 to 240. It is one of the three sensor types the SMax absolute bearing vibration
 * profile lets its inputs select.
 */
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// Seismic (velocity) sensor with its mounting direction and angle range.
    /// </summary>
    public class SeismicSensor : SensorComponent
    {
        private MountingDirection _preferredMountingDirection;
        private float _mountingAngleMin;
        private float _mountingAngleMax;
        private float _currentOffset;
        private float _impedance;

        [Order(200)]
        [Active("!IsActive")]
        public MountingDirection PreferredMountingDirection
        {
            get => _preferredMountingDirection;
            set => SetProperty(ref _preferredMountingDirection, value, nameof(PreferredMountingDirection));
        }

        /// <summary>
        /// The angle bounds are independent floats; nothing checks that the minimum stays below the
        /// maximum or relates them to the direction.
        /// </summary>
        [Order(210)]
        [Active("!IsActive")]
        public float MountingAngleMin
        {
            get => _mountingAngleMin;
            set => SetProperty(ref _mountingAngleMin, value, nameof(MountingAngleMin));
        }

        [Order(220)]
        [Active("!IsActive")]
        public float MountingAngleMax
        {
            get => _mountingAngleMax;
            set => SetProperty(ref _mountingAngleMax, value, nameof(MountingAngleMax));
        }

        [Order(230)]
        [Active("!IsActive")]
        public float CurrentOffset
        {
            get => _currentOffset;
            set => SetProperty(ref _currentOffset, value, nameof(CurrentOffset));
        }

        [Order(240)]
        [Active("!IsActive")]
        public float Impedance
        {
            get => _impedance;
            set => SetProperty(ref _impedance, value, nameof(Impedance));
        }
    }
}
