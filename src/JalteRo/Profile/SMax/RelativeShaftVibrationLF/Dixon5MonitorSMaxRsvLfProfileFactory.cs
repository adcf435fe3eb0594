/*
 * Builds the low-frequency relative shaft vibration S-Max profile and limits it to two monitor
 * card device types. The class is exported through MEF under both factory base types, with the
 * event aggregator injected into the base class. When loading, it checks the metadata block for a
 * matching Profile.Name and an exactly matching Profile.Version. Only then does it create the
 * profile and read the container into it. Otherwise it returns null.
 */
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using ObriVex;
using GalriLio.ProfileDixon.SMax.RelativeShaftVibrationLF;
using DixonProfileModule.ProfileDixon;
using Prism.Events;
using WendyBaseInterface.Config;

namespace JalteRo.Profile.SMax.RelativeShaftVibrationLF
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class Dixon5MonitorSMaxRsvLfProfileFactory : Dixon4MonitorSMaxRsvLfProfileFactory
    {
        public override uint ProfileVersionPriority => 8;

        [ImportingConstructor]
        public Dixon5MonitorSMaxRsvLfProfileFactory(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        /// <summary>
        /// Returns null when the config is not an AbstractWendyConfig, when the metadata block is
        /// absent, when either path is missing, or when the name or version does not match exactly.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            Dixon5MonitorSMaxRsvLfProfile ret = null;
            if (config is AbstractWendyConfig wc)
            {
                BasisInfo bi = wc.ConfigContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);

                if (bi != null && bi.PathExist("Profile.Name") && bi.PathExist("Profile.Version"))
                {
                    // Both the name and the version have to pass. The version test reuses the
                    // profile's static check, so the factory and the profile agree on which
                    // versions are accepted.
                    if (bi.GetValue<string>("Profile.Name") == Dixon5MonitorSMaxRsvLfProfile.PROFILE_NAME && 
                        Dixon5MonitorSMaxRsvLfProfile.IsValidProfileVersionStatic(bi.GetValue<string>("Profile.Version")))
                    {
                        ret = new Dixon5MonitorSMaxRsvLfProfile();

                        // The container is read only after the configuration has been identified
                        // as this profile.
                        ret.ReadFromContainer(wc);
                    }
                }
            }

            return ret;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // True when either monitor card type equals the device's type. With a null device,
            // null is passed to both comparisons.
            return new Dixon5MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || 
                   new Dixon5MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Returns a profile built from its defaults, without any configuration.
        /// </summary>
        public override AbstractConfigProfile CreateNew()
        {
            return new Dixon5MonitorSMaxRsvLfProfile();
        }
    }
}
