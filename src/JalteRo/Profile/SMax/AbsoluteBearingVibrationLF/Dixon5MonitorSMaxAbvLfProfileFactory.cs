/*
 * Builds the low-frequency absolute bearing vibration S-Max profile for two monitor card device
 * types. The class is exported through MEF as both factory base types, and the injected event
 * aggregator is passed to the base class. When loading from a configuration, the factory fetches
 * the metadata block and requires both Profile.Name and Profile.Version to exist and match before
 * it creates and fills a profile. Otherwise it returns null.
 */
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using ObriVex;
using GalriLio.ProfileDixon.SMax.AbsoluteBearingVibrationLF;
using DixonProfileModule.ProfileDixon;
using Prism.Events;
using WendyBaseInterface.Config;

namespace JalteRo.Profile.SMax.AbsoluteBearingVibrationLF
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class Dixon5MonitorSMaxAbvLfProfileFactory : Dixon4MonitorSMaxAbvLfProfileFactory
    {
        public override uint ProfileVersionPriority => 8;

        [ImportingConstructor]
        public Dixon5MonitorSMaxAbvLfProfileFactory(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        /// <summary>
        /// Returns null for a config that is not an AbstractWendyConfig, a missing metadata block,
        /// a missing path, a different name, or a version that is not exactly PROFILE_VERSION.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            Dixon5MonitorSMaxAbvLfProfile ret = null;
            if (config is AbstractWendyConfig wc)
            {
                BasisInfo bi = wc.ConfigContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);

                if (bi != null && bi.PathExist("Profile.Name") && bi.PathExist("Profile.Version"))
                {
                    // Both values are compared by exact string equality. For example, a stored
                    // name in different letter case falls through and yields null.
                    if (bi.GetValue<string>("Profile.Name") == Dixon5MonitorSMaxAbvLfProfile.PROFILE_NAME && 
                        Dixon5MonitorSMaxAbvLfProfile.IsValidProfileVersionStatic(bi.GetValue<string>("Profile.Version")))
                    {
                        ret = new Dixon5MonitorSMaxAbvLfProfile();

                        // The container is read only for a profile whose name and version have
                        // already been accepted.
                        ret.ReadFromContainer(wc);
                    }
                }
            }

            return ret;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // The device type is compared against each of the two monitor card types. A null
            // device passes null to both comparisons.
            return new Dixon5MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || 
                   new Dixon5MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Returns a profile with default settings, without reading any configuration.
        /// </summary>
        public override AbstractConfigProfile CreateNew()
        {
            return new Dixon5MonitorSMaxAbvLfProfile();
        }
    }
}
