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
    public abstract class SensorComponent : BaseComponent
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
    }
}
