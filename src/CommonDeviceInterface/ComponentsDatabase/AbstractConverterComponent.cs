/*
 * Holds the editable numbers of a converter entry in the component database: two output voltage
 * limits, a supply voltage and a sensitivity factor. Each is a float behind a property whose
 * setter goes through SetProperty, so bound views are told of a change. ICONConverter and
 * EZ1000Converter derive from it, and ICONConverter adds its own values.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Converter (oscillator/demodulator or amplifier) between a sensor and the card: its output voltage
    /// range, supply and sensitivity factor.
    /// </summary>
    public abstract class AbstractConverterComponent : BaseComponent
    {
        private float _lowerVoltageLimit;
        private float _upperVoltageLimit;
        private float _supplyVoltage;
        /// <summary>
        /// Starts at 1, while the other three values of a new converter start at 0.
        /// </summary>
        private float _sensitivityFactor = 1f;

        [Order(200)]
        [Active("!IsActive")]
        public float LowerVoltageLimit
        {
            get => _lowerVoltageLimit;
            // SetProperty stores the value and raises PropertyChanged for this name only when it
            // differs from the stored one.
            set => SetProperty(ref _lowerVoltageLimit, value, nameof(LowerVoltageLimit));
        }

        [Order(210)]
        [Active("!IsActive")]
        public float UpperVoltageLimit
        {
            get => _upperVoltageLimit;
            set => SetProperty(ref _upperVoltageLimit, value, nameof(UpperVoltageLimit));
        }

        [Order(220)]
        [Active("!IsActive")]
        public float SupplyVoltage
        {
            get => _supplyVoltage;
            set => SetProperty(ref _supplyVoltage, value, nameof(SupplyVoltage));
        }

        [Order(230)]
        [Active("!IsActive")]
        public float SensitivityFactor
        {
            get => _sensitivityFactor;
            set => SetProperty(ref _sensitivityFactor, value, nameof(SensitivityFactor));
        }
    }
}
