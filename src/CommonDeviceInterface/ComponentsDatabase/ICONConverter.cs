/*
 * Extends the converter values with a work mode from IconConverterMode and a transmission ratio,
 * both notifying properties, and a new entry starts with the enum's zero value and a ratio of 0.
 */
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// ICON converter (A6500-LC) of the inductive sensors.
    /// </summary>
    public class ICONConverter : AbstractConverterComponent
    {
        private IconConverterMode _workMode;
        private float _transmissionRatio;

        [Order(200)]
        [Active("!IsActive")]
        public IconConverterMode WorkMode
        {
            get => _workMode;
            set => SetProperty(ref _workMode, value, nameof(WorkMode));
        }

        [Order(210)]
        [Active("!IsActive")]
        public float TransmissionRatio
        {
            get => _transmissionRatio;
            // The ratio is stored as given; 0 is not rejected.
            set => SetProperty(ref _transmissionRatio, value, nameof(TransmissionRatio));
        }
    }
}
