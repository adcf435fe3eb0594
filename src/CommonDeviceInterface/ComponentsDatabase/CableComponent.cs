using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Extension cable of a sensor.
    /// </summary>
    public class CableComponent : BaseComponent
    {
        private double _length;

        [Order(200)]
        [Active("!IsActive")]
        public double Length
        {
            get => _length;
            set => SetProperty(ref _length, value, nameof(Length));
        }

        /// <summary>
        /// Whether the cable fits the sensor; the component without a cable ("no extension cable")
        /// fits every sensor.
        /// </summary>
        public virtual bool MatchesSensor(BaseComponent sensor)
        {
            return true;
        }
    }
}
