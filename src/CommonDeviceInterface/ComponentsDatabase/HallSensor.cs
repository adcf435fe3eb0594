/*
 * Stores the DC range DCEuMin..DCEuMax and the supply voltage of a Hall-effect speed sensor as
 * floats that notify bindings on change and start at 0 in a new entry.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Hall-effect speed sensor with its DC range and supply.
    /// </summary>
    public class HallSensor : SensorComponent
    {
        private float _dcEuMin;
        private float _dcEuMax;
        private float _voltageSupply;

        [Order(200)]
        [Active("!IsActive")]
        public float DCEuMin
        {
            get => _dcEuMin;
            // Any float is accepted; nothing keeps DCEuMin below DCEuMax.
            set => SetProperty(ref _dcEuMin, value, nameof(DCEuMin));
        }

        [Order(210)]
        [Active("!IsActive")]
        public float DCEuMax
        {
            get => _dcEuMax;
            set => SetProperty(ref _dcEuMax, value, nameof(DCEuMax));
        }

        [Order(220)]
        [Active("!IsActive")]
        public float VoltageSupply
        {
            get => _voltageSupply;
            // The supply is stored as entered; no range is checked.
            set => SetProperty(ref _voltageSupply, value, nameof(VoltageSupply));
        }
    }
}
