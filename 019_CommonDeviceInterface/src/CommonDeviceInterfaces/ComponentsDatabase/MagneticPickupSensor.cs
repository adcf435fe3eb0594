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
    }
}
