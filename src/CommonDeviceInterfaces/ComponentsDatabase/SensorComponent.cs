using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using CommonDAVFramework.Attributes;

using CommonUIInterface.I18n;

namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// A sensor: its sensitivity in the unit given by <see cref="UnitId"/>.
    /// </summary>
    public abstract class SensorComponent : BaseComponent, CommonDeviceInterface.ComponentsDatabase.IConverterFilter
    {
        private float _sensitivity;
        private string _unitId;

        protected SensorComponent()
        {
        }

        protected SensorComponent(SensorComponent anotherSensor) : base(anotherSensor)
        {
            _sensitivity = anotherSensor.Sensitivity;
            _unitId = anotherSensor.UnitId;
        }

        [Order(100)]
        [Active("!IsActive")]
        public float Sensitivity
        {
            get => _sensitivity;
            set => SetProperty(ref _sensitivity, value, nameof(Sensitivity));
        }

        /// <summary>
        /// Resource key of the sensitivity unit, e.g. "unit_mV_per_g".
        /// </summary>
        [Order(110)]
        [Active("!IsActive")]
        public string UnitId
        {
            get => _unitId;
            set => SetProperty(ref _unitId, value, nameof(UnitId));
        }

        /// <summary>
        /// The sensitivity units this kind of sensor offers, each with its measure unit.
        /// </summary>
        [XmlIgnore]
        public virtual IEnumerable<UnitMapper> AvailableMeasureUnits => Enumerable.Empty<UnitMapper>();

        /// <summary>
        /// Measure unit of the sensitivity unit (e.g. "unit_kPa" for "unit_mV_per_kPa"), from
        /// <see cref="AvailableMeasureUnits"/>; null when the sensor offers none for it.
        /// </summary>
        [XmlIgnore]
        public string MeasuringUnitId => AvailableMeasureUnits.FirstOrDefault(x => x.SensitivityUnitKey == UnitId)?.MeasureUnitKey;

        /// <summary>
        /// Measured value per unit of signal: the reciprocal of the sensitivity (sensitivity 8 gives
        /// 0.125); 0 while no sensitivity is set.
        /// </summary>
        [XmlIgnore]
        public float Volt2Value => Sensitivity == 0 ? 0 : 1 / Sensitivity;

        /// <summary>
        /// NameIds of the converters this sensor names; the converter dialogs of the sensor inputs
        /// filter by them. The built-in catalogue names none.
        /// </summary>
        [Visible(false)]
        [XmlIgnore]
        public List<string> ConverterNameIds { get; } = new List<string>();

        /// <summary>
        /// True when compName is the NameId of a converter this sensor names.
        /// </summary>
        public bool FindConverter(string compName) => ConverterNameIds.Contains(compName);
    }
}
