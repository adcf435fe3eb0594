using CommonDAVFramework.Attributes;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Resistance thermometer; Mode is its wiring (2, 3 or 4 wires), IDAC its excitation current.
    /// </summary>
    public class RTDSensor : TemperatureSensor
    {
        private int _mode;
        private int _idac;

        [Order(200)]
        [Active("!IsActive")]
        public int Mode
        {
            get => _mode;
            set => SetProperty(ref _mode, value, nameof(Mode));
        }

        [Order(210)]
        [Active("!IsActive")]
        public int IDAC
        {
            get => _idac;
            set => SetProperty(ref _idac, value, nameof(IDAC));
        }
    }
}
