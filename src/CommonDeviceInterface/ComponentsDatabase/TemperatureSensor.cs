/*
 * Base of the inputs of the temperature processing card: it stores the measuring range, the input
 * voltages matching its ends, the input gain PGA, a sensor type code and a unit text, all as
 * notifying properties. Derived classes such as the RTD, the thermocouple, the process inputs and
 * the no-sensor entry share these values, and RTDSensor adds its own. The nested
 * TemperatureSensorTypeEnum names sensor type codes as int constants.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Input of the temperature processing card: MinRange..MaxRange is the measuring range, MinVoltage..MaxVoltage
    /// the matching input voltage, PGA the input gain and SensorType the card's sensor type code.
    /// </summary>
    public abstract class TemperatureSensor : SensorComponent
    {
        private float _minRange;
        private float _maxRange;
        private float _minVoltage;
        private float _maxVoltage;
        private int _pga;
        private int _sensorType;
        private string _unit;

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
        public int PGA
        {
            // PGA starts at 0 and is stored as given.
            get => _pga;
            set => SetProperty(ref _pga, value, nameof(PGA));
        }

        [Order(250)]
        [Active("!IsActive")]
        public int SensorType
        {
            // A plain int, so any code is stored; TemperatureSensorTypeEnum names one of them.
            get => _sensorType;
            set => SetProperty(ref _sensorType, value, nameof(SensorType));
        }

        [Order(260)]
        [Active("!IsActive")]
        public string Unit
        {
            get => _unit;
            // Unit is free text and starts as null.
            set => SetProperty(ref _unit, value, nameof(Unit));
        }

        /// <summary>
        /// Sensor type codes of the card.
        /// </summary>
        public static class TemperatureSensorTypeEnum
        {
            /// <summary>
            /// A constant rather than an enum member, so it compares directly with the int
            /// SensorType, e.g. SensorType == TemperatureSensorTypeEnum.Pt100.
            /// </summary>
            public const int Pt100 = 9;
        }
    }
}
