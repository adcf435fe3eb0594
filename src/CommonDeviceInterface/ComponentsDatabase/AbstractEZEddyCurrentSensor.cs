using System.Linq;
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Eddy-current sensor whose part number depends on the EZ configuration version: it is valid for
    /// the versions in ValidCfgVersion, in one Variant.
    /// </summary>
    public abstract class AbstractEZEddyCurrentSensor : AbstractEddyCurrentSensor, IEZEddyCurrentSensor
    {
        private string _variant;
        private ushort[] _validCfgVersion;

        protected AbstractEZEddyCurrentSensor()
        {
        }

        protected AbstractEZEddyCurrentSensor(string variant, ushort[] validCfgVersion)
        {
            _variant = variant;
            _validCfgVersion = validCfgVersion;
        }

        [Visible(false)]
        public string Variant
        {
            get => _variant;
            set => SetProperty(ref _variant, value, nameof(Variant));
        }

        public ushort[] ValidCfgVersion
        {
            get => _validCfgVersion;
            set => SetProperty(ref _validCfgVersion, value, nameof(ValidCfgVersion));
        }

        public bool ValidForCfgVersion(ushort cfgVersion)
        {
            return ValidCfgVersion != null && ValidCfgVersion.Contains(cfgVersion);
        }

        /// <summary>
        /// True when the sensor is valid for every one of the given versions.
        /// </summary>
        public bool ValidForCfgVersion(ushort[] cfgVersions)
        {
            return cfgVersions.All(ValidForCfgVersion);
        }
    }
}
