/*
 * Declares a factory exported through MEF that recognises devices by their Dixon6MonitorCardHW8
 * device type. It either creates an empty Dixon6MonitorSpeedHW8RedundantProfile or rebuilds one
 * from an existing device configuration. Rebuilding happens only when block (10, 1) carries the
 * matching profile name and a version that the profile accepts. Every other case returns null.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.SpeedHW8;
using Dixon6BaseInterface;
using Prism.Events;
using System.ComponentModel.Composition;
using WendyBaseInterface.Config;

namespace ElroNor.Profile.SpeedHW8
{
    /// <summary>
    /// Exporting under both contracts lets the same class be imported wherever either factory type
    /// is requested.
    /// </summary>
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class Dixon6MonitorSpeedHW8ProfileRedundantFactory : MonitorSpeedHW8ProfileRedundantFactory
    {
        [ImportingConstructor]
        public Dixon6MonitorSpeedHW8ProfileRedundantFactory(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        public override bool SupportsDevice(IDevice device)
        {
            // A null device passes a null DeviceType into DeviceTypeEqual, which then decides the
            // result.
            return new Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new Dixon6MonitorSpeedHW8RedundantProfile();
        }

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            // Null is returned for a config that is not an AbstractWendyConfig, a missing block, a
            // missing Profile.Name or Profile.Version path, another profile name, or an invalid
            // version.
            var customConfig = config as AbstractWendyConfig;
            if (customConfig is not null)
            {
                var mBlock = customConfig.ConfigContainer.GetBlock<BasisInfo>(10, 1);
                if (mBlock is not null && mBlock.PathExist("Profile.Name") && mBlock.PathExist("Profile.Version"))
                {
                    // The name is compared against a string literal rather than a constant
                    // declared on the profile.
                    if (mBlock.GetValue<string>("Profile.Name") == "Dixon6MonitorSpeedHW8ProfileRedundant")
                    {
                        if (Dixon6MonitorSpeedHW8RedundantProfile.IsValidProfileVersionStatic(mBlock.GetValue<string>("Profile.Version")))
                        {
                            var newConfigProfile = new Dixon6MonitorSpeedHW8RedundantProfile();
                            // The profile fills its settings from the whole config, not just from
                            // the block checked above.
                            newConfigProfile.ReadFromContainer(customConfig);
                            return newConfigProfile;
                        }
                    }
                }
            }

            return null;
        }
    }
}
