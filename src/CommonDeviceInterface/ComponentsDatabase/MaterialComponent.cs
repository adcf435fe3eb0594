using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Target material of an eddy-current sensor: the sensitivity, gain and offset it gives.
    /// </summary>
    public class MaterialComponent : BaseComponent
    {
        private string _materialNumber;
        private float _sensitivity;
        private float _gain;
        private float _offset;
        private string _nameUs;

        [Order(200)]
        [Active("!IsActive")]
        public string MaterialNumber
        {
            get => _materialNumber;
            set => SetProperty(ref _materialNumber, value, nameof(MaterialNumber));
        }

        [Order(210)]
        [Active("!IsActive")]
        public float Sensitivity
        {
            get => _sensitivity;
            set => SetProperty(ref _sensitivity, value, nameof(Sensitivity));
        }

        [Order(220)]
        [Active("!IsActive")]
        public float Gain
        {
            get => _gain;
            set => SetProperty(ref _gain, value, nameof(Gain));
        }

        [Order(230)]
        [Active("!IsActive")]
        public float Offset
        {
            get => _offset;
            set => SetProperty(ref _offset, value, nameof(Offset));
        }

        /// <summary>
        /// The material's name in the US designation (AISI/SAE), as a Speedy configuration stores it
        /// (Settings.ConfigRestore.TrgtUSName).
        /// </summary>
        public string Name_US
        {
            get => _nameUs;
            set => SetProperty(ref _nameUs, value, nameof(Name_US));
        }
    }
}
