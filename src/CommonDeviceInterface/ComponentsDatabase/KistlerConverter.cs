/*
 * Holds a Kistler charge amplifier's sensitivity as a float and the unit it is given in as the
 * string UnitId, both notifying bindings when changed.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Kistler charge amplifier: its sensitivity in the unit UnitId.
    /// </summary>
    public class KistlerConverter : ConverterComponent
    {
        private float _sensitivity;
        private string _unitId;

        [Order(200)]
        [Active("!IsActive")]
        public float Sensitivity
        {
            get => _sensitivity;
            set => SetProperty(ref _sensitivity, value, nameof(Sensitivity));
        }

        [Order(210)]
        [Active("!IsActive")]
        public string UnitId
        {
            get => _unitId;
            // UnitId starts as null in a new entry and is stored without any check against
            // Sensitivity.
            set => SetProperty(ref _unitId, value, nameof(UnitId));
        }
    }
}
