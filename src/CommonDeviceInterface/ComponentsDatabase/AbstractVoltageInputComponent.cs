/*
 * Adds the measuring range MinRange..MaxRange to a sensor that delivers a voltage, with an empty
 * constructor and a copy constructor that takes over another sensor's range.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Sensor delivering a voltage; MinRange..MaxRange is its measuring range.
    /// </summary>
    public abstract class AbstractVoltageInputComponent : SensorComponent
    {
        private float _minRange;
        private float _maxRange;

        protected AbstractVoltageInputComponent()
        {
        }

        /// <summary>
        /// Lets the base constructor copy its share first, then writes the range straight into the
        /// fields, so no PropertyChanged is raised while the copy is built.
        /// </summary>
        protected AbstractVoltageInputComponent(AbstractVoltageInputComponent anotherSensor) : base(anotherSensor)
        {
            _minRange = anotherSensor.MinRange;
            _maxRange = anotherSensor.MaxRange;
        }

        [Order(115)]
        [Active("!IsActive")]
        public float MinRange
        {
            get => _minRange;
            set => SetProperty(ref _minRange, value, nameof(MinRange));
        }

        [Order(125)]
        [Active("!IsActive")]
        public float MaxRange
        {
            get => _maxRange;
            set => SetProperty(ref _maxRange, value, nameof(MaxRange));
        }
    }
}
