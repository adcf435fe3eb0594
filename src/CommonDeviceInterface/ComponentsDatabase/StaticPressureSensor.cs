/*
 * Describes a static pressure sensor by a pressure range MinRange..MaxRange, the output voltages
 * MinVoltage..MaxVoltage matching its ends, a supply voltage and a voltage offset, storing these
 * six floats as notifying properties without doing any scaling itself.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Static pressure sensor: pressure range, its output voltage range and supply.
    /// </summary>
    public class StaticPressureSensor : SensorComponent
    {
        private float _minRange;
        private float _maxRange;
        private float _minVoltage;
        private float _maxVoltage;
        private float _voltageSupply;
        private float _voltageOffset;

        [Order(200)]
        [Active("!IsActive")]
        public float MinRange
        {
            get => _minRange;
            set => SetProperty(ref _minRange, value, nameof(MinRange));
        }

        [Order(210)]
        [Active("!IsActive")]
        public float MaxRange
        {
            get => _maxRange;
            set => SetProperty(ref _maxRange, value, nameof(MaxRange));
        }

        /// <summary>
        /// For a sensor reading 0 to 10 at 1 to 5 V, MinRange 0, MaxRange 10, MinVoltage 1 and
        /// MaxVoltage 5 are stored as they are; no pair is checked for order.
        /// </summary>
        [Order(220)]
        [Active("!IsActive")]
        public float MinVoltage
        {
            get => _minVoltage;
            set => SetProperty(ref _minVoltage, value, nameof(MinVoltage));
        }

        [Order(230)]
        [Active("!IsActive")]
        public float MaxVoltage
        {
            get => _maxVoltage;
            set => SetProperty(ref _maxVoltage, value, nameof(MaxVoltage));
        }

        [Order(240)]
        [Active("!IsActive")]
        public float VoltageSupply
        {
            get => _voltageSupply;
            set => SetProperty(ref _voltageSupply, value, nameof(VoltageSupply));
        }

        [Order(250)]
        [Active("!IsActive")]
        public float VoltageOffset
        {
            get => _voltageOffset;
            // VoltageOffset starts at 0 like the others and is not added to MinVoltage or
            // MaxVoltage here.
            set => SetProperty(ref _voltageOffset, value, nameof(VoltageOffset));
        }
    }
}
