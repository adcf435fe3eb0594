/*
 * Creates the absolute bearing vibration S-Max profile, either new or from a stored device
 * configuration. The class is exported through MEF under both factory base types, and its event
 * aggregator is injected into the base class. CreateFromConfig reads the metadata block, checks
 * the stored profile name and version, and only then builds the profile and fills it from the
 * container. SupportsDevice accepts two monitor card device types.
 */
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using ObriVex;
using GalriLio.ProfileDixon.SMax.AbsoluteBearingVibration;
using DixonProfileModule.ProfileDixon;
using Prism.Events;
using WendyBaseInterface.Config;

namespace JalteRo.Profile.SMax.AbsoluteBearingVibration
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class Dixon5MonitorSMaxAbvProfileFactory : Dixon4MonitorSMaxAbvProfileFactory
    {
        public override uint ProfileVersionPriority => 8;

        [ImportingConstructor]
        public Dixon5MonitorSMaxAbvProfileFactory(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        /// <summary>
        /// Returns null in any of these cases: the config is not an AbstractWendyConfig, the
        /// metadata block is missing, either path is absent, the name differs, or the version fails
        /// the exact match.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            Dixon5MonitorSMaxAbvProfile ret = null;
            if (config is AbstractWendyConfig wc)
            {
                BasisInfo bi = wc.ConfigContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);

                if (bi != null && bi.PathExist("Profile.Name") && bi.PathExist("Profile.Version"))
                {
                    // The name comparison is exact and case-sensitive, so a name that differs only
                    // in letter case does not match.
                    if (bi.GetValue<string>("Profile.Name") == Dixon5MonitorSMaxAbvProfile.PROFILE_NAME && 
                        Dixon5MonitorSMaxAbvProfile.IsValidProfileVersionStatic(bi.GetValue<string>("Profile.Version")))
                    {
                        ret = new Dixon5MonitorSMaxAbvProfile();

                        // Reading from the container happens only after both the name and the
                        // version have matched.
                        ret.ReadFromContainer(wc);
                    }
                }
            }

            return ret;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // A null device passes a null device type to both comparisons. The result is true if
            // either of the two monitor card types accepts the device's type.
            return new Dixon5MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || 
                   new Dixon5MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Builds a profile with its constructor defaults and does not read any configuration.
        /// </summary>
        public override AbstractConfigProfile CreateNew()
        {
            return new Dixon5MonitorSMaxAbvProfile();
        }
    }
}
