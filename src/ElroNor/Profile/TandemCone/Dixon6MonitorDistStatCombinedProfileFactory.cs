/*
 * Registers a MEF factory for the Dixon6 tandem cone combined profile, under both the general and
 * the combined config profile factory types. CreateFromConfig reads the component metadata block
 * and checks its profile name and version. Only when both match does it build a
 * Dixon6MonitorTandemConeProfile and load it from the config. CreateNew returns an empty profile
 * of the same type, and device support covers both Dixon6 monitor card types.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DistStatCombined;
using Prism.Events;
using WendyBaseInterface.Config;

namespace ElroNor.Profile.TandemCone
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class Dixon6MonitorDistStatCombinedProfileFactory : MonitorDistStatCombinedProfileFactory
    {
        public override uint ProfileVersionPriority => 9;

        [ImportingConstructor]
        public Dixon6MonitorDistStatCombinedProfileFactory(IEventAggregator eventAggregator) : base(eventAggregator)
        {

        }

        /// <summary>
        /// Returns null in five cases: the config is not an AbstractWendyConfig, the metadata block
        /// is missing, either path is absent, the name differs, or the version is not accepted.
        /// Callers must handle that null.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {

            Dixon6MonitorTandemConeProfile profile = null;
            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
            if (wendyConfig != null)
            {
                DravaRia.AtgCommunication.BasisInfo basicInfo = wendyConfig.ConfigContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>(
                    DravaRia.AtgCommunication.BlockAddress.COMPONENT_METADATA, 1);
                // Both paths are tested with PathExist before GetValue reads them.
                if (basicInfo != null &&
                    basicInfo.PathExist("Profile.Name") && basicInfo.PathExist("Profile.Version") &&
                    basicInfo.GetValue<string>("Profile.Name") == Dixon6MonitorTandemConeProfile.PROFILE_NAME &&
                    Dixon6MonitorTandemConeProfile.IsValidProfileVersion(basicInfo.GetValue<string>("Profile.Version")))
                {
                    profile = new Dixon6MonitorTandemConeProfile();
                    // Called only after name and version have matched, so the profile's own
                    // metadata check sees the same values.
                    profile.ReadFromContainer(wendyConfig);
                }
            }
            return profile;

        }

        public override bool SupportsDevice(IDevice device)
        {
            return new Dixon6BaseInterface.Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new Dixon6BaseInterface.Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new Dixon6MonitorTandemConeProfile();
        }
    }
}
