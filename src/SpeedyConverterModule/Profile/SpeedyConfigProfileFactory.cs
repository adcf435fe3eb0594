/*
 * A factory exported through MEF builds SpeedyConfigProfile instances for Speedy devices. It makes
 * them either from a stored configuration of the Standard type or as a new profile with a fixed
 * default key; any other configuration gives null.
 */
using System;
using System.ComponentModel.Composition;

using SpeedyBaseInterface.ConfigurationDatabase;
using Prism.Events;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using SpeedyBaseInterface.Linearization;

namespace SpeedyConverterModule.Profile
{
    /// <summary>
    /// Exported under its own type and under the abstract factory type, so importers asking for
    /// either type receive it.
    /// </summary>
    [Export(typeof(SpeedyConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class SpeedyConfigProfileFactory : AbstractSimpleConfigProfileFactory
    {
        public override uint ProfileVersionPriority => 1;

        [ImportingConstructor]
        public SpeedyConfigProfileFactory(IEventAggregator eventAggregator)
            : base("SpeedyConverterModule", "lblSpeedyProfile")
        {
            SupportedEvaluations = "";
        }

        public override string ProfileName4Remoting => "Speedy Profile";

        /// <summary>
        /// Returns null unless the config is an AbstractSpeedyConfig of ConfigurationType.Standard;
        /// a matching config is read into a fresh profile, and the read rebuilds the profile's key.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            var _config = config as AbstractSpeedyConfig;
            if (_config != null)
            {
                if (_config.GetConfigurationType() == ConfigurationType.Standard)
                {
                    SpeedyConfigProfile OscProfile = new SpeedyConfigProfile();
                    OscProfile.ReadFromContainer(_config);
                    return OscProfile;
                }
            }
            return null;
        }

        public override bool SupportsDevice(IDevice device)
        {
            return device is SpeedyDevice;
        }
        /// <summary>
        /// The default key fixes the sensor, the material, a range of 10, a cable length of 5, a
        /// detune of 1 and variant "A", and takes the newest config version. A new profile thus
        /// starts from a complete key instead of one built from empty view models.
        /// </summary>
        public override AbstractConfigProfile CreateNew()
        {
            SpeedyCfgDataKey key = new SpeedyCfgDataKey()
            {
                SensorId = Guid.Parse("0D4A1F97-BAE0-467C-8175-A7716F3DCAB1"),
                MRange = 10,
                OutputType = 0,
                Material = Guid.Parse("cbfc33ca-f74d-4305-89d8-cec5a62da519"),
                SystemCableLength = 5,
                Detune = 1,
                Variant = "A",
                CfgVersion = AbstractSpeedyConfigProfile.GetLatestConfigVersion()
            };
            return new SpeedyConfigProfile(key);
        }
    }
}
