/*
 * Builds Dixon4 tandem-cone static profiles for monitor cards, and is found through MEF.
 * CreateFromConfig only builds a profile when the config's metadata names this profile with a
 * valid version. Any other config gets null. SupportsDevice limits the factory to four monitor
 * card types. CreateNew gives an empty profile that has not been read from any config.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
    using DixonBaseInterface;
    using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DistStatCombined;
using Prism.Events;
    using WendyBaseInterface.Config;
    using System.ComponentModel.Composition;
using Dixon4BaseInterface;
using ObriVex;

namespace GalriLio.ProfileDixon.DistStatCombined.TandemCone
{
    /// <summary>
    /// Exported under both factory types, so it is found both as a combined profile factory and as
    /// a general config profile factory.
    /// </summary>
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class Dixon4MonitorDistStatCombinedProfileFactory
        : MonitorDistStatCombinedProfileFactory
    {

        /// <summary>
        /// Priority value used when several factories could handle a configuration.
        /// </summary>
        public override uint ProfileVersionPriority => 7;
        
        /// <summary>
        /// MEF calls this with the imported event aggregator and passes it unchanged to the base
        /// factory.
        /// </summary>
        [ImportingConstructor]
        public Dixon4MonitorDistStatCombinedProfileFactory(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
        }

        /// <summary>
        /// Returns null unless the config is a Wendy config whose block (10, 1) names
        /// "Dixon4TandemConeStatic" with a valid version.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            Dixon4MonitorTandemConeProfile profile = null;

            // A config of any other type fails the cast, so the method returns null.
            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
            if (wendyConfig != null)
            {
                var basisInfo = wendyConfig.ConfigContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
                // Both paths are checked for presence before GetValue reads them, and name and
                // version must both match.
                if (basisInfo != null &&
                    basisInfo.PathExist("Profile.Name") &&
                    basisInfo.PathExist("Profile.Version") &&
                    basisInfo.GetValue<string>("Profile.Name") == "Dixon4TandemConeStatic" &&
                    Dixon4MonitorTandemConeProfile.IsValidProfileVersion(basisInfo.GetValue<string>("Profile.Version")))
                {
                    profile = new Dixon4MonitorTandemConeProfile();
                    // The new profile is filled from the whole Wendy config, not only from the
                    // metadata block.
                    profile.ReadFromContainer(wendyConfig);
                }
            }

            return profile;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // The null-conditional access passes null instead of throwing when no device is given.
            var Dixon4 = new Dixon4MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType);
            var Dixon4_Hw8 = new Dixon4MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
            var Dixon5 = new Dixon5MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType);
            var Dixon5_Hw8 = new Dixon5MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
            return Dixon4 || Dixon4_Hw8 || Dixon5 || Dixon5_Hw8;
        }

        /// <summary>
        /// Unlike CreateFromConfig, this does not check a config or read any values.
        /// </summary>
        public override AbstractConfigProfile CreateNew()
        {
            return new Dixon4MonitorTandemConeProfile();
        }
    }

}
