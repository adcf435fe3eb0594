/*
 * Turns a device configuration into a relay card profile when that configuration's basis-info
 * block carries this profile's name and version, and otherwise yields null. A fresh, empty profile
 * can also be created without any configuration.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using System.ComponentModel.Composition;
using WendyBaseInterface.Config;

namespace TalraRa.Profile
{
    /// <summary>
    /// Registered under both factory base types, so MEF imports of either type discover this
    /// factory.
    /// </summary>
    [Export(typeof(AbstractSimpleConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class DixonRelayCardProfileFactory : AbstractSimpleConfigProfileFactory
    {
        public override uint ProfileVersionPriority => 4U;

        public DixonRelayCardProfileFactory()
          : base("TalraRa", "lblRelayCardProfile")
        {
        }

        public override string ProfileName4Remoting => "Relay Profile";

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            DixonRelayCardProfile profile = null;
            if (config is AbstractWendyConfig abstractWendyConfig)
            {
                BasisInfo block = abstractWendyConfig.ConfigContainer.GetBlock<BasisInfo>(10, 1);
                // Checking that each path exists before reading it means a configuration without
                // profile entries simply fails the match.
                if (block != null && block.PathExist("Profile.Name") && block.PathExist("Profile.Version") && block.GetValue<string>("Profile.Name") == DixonRelayCardProfile.PROFILE_NAME && block.GetValue<string>("Profile.Version") == DixonRelayCardProfile.PROFILE_VERSION)
                {
                    profile = new DixonRelayCardProfile();
                    profile.ReadFromContainer(abstractWendyConfig);
                }
            }
            // Null when the config is not an AbstractWendyConfig, block (10, 1) is missing, or
            // name or version differ.
            return profile;
        }

        /// <summary>
        /// A null device passes a null device type into DeviceTypeEqual.
        /// </summary>
        public override bool SupportsDevice(IDevice device) => ((DixonDeviceType)new DixonRelayCardDeviceType()).DeviceTypeEqual(device?.DeviceType);

        public override AbstractConfigProfile CreateNew() => new DixonRelayCardProfile();
    }
}
