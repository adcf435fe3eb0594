/*
 * Produces the relative shaft vibration S-Max profile for two monitor card device types. MEF
 * exports the class under both factory base types and supplies the event aggregator to the base
 * constructor. CreateFromConfig accepts a configuration only when its metadata block holds a
 * Profile.Name equal to PROFILE_NAME and a Profile.Version that passes the profile's static
 * version check. It then creates the profile and reads it from the container. In every other case
 * it returns null.
 */
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using ObriVex;
using GalriLio.ProfileDixon.SMax.RelativeShaftVibration;
using DixonProfileModule.ProfileDixon;
using Prism.Events;
using WendyBaseInterface.Config;

namespace JalteRo.Profile.SMax.RelativeShaftVibration
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class Dixon5MonitorSMaxRsvProfileFactory : Dixon4MonitorSMaxRsvProfileFactory
    {
        public override uint ProfileVersionPriority => 8;

        [ImportingConstructor]
        public Dixon5MonitorSMaxRsvProfileFactory(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        /// <summary>
        /// There are several ways to get null: a config of another type, no metadata block, a
        /// missing Profile.Name or Profile.Version path, or values that do not match exactly.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            Dixon5MonitorSMaxRsvProfile ret = null;
            if (config is AbstractWendyConfig wc)
            {
                BasisInfo bi = wc.ConfigContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);

                if (bi != null && bi.PathExist("Profile.Name") && bi.PathExist("Profile.Version"))
                {
                    // The name must equal PROFILE_NAME exactly, and the version goes through the
                    // same static check that the profile itself uses.
                    if (bi.GetValue<string>("Profile.Name") == Dixon5MonitorSMaxRsvProfile.PROFILE_NAME && 
                        Dixon5MonitorSMaxRsvProfile.IsValidProfileVersionStatic(bi.GetValue<string>("Profile.Version")))
                    {
                        ret = new Dixon5MonitorSMaxRsvProfile();

                        // Filling from the container runs only for a configuration whose identity
                        // has already been accepted.
                        ret.ReadFromContainer(wc);
                    }
                }
            }

            return ret;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // Either of the two monitor card types may accept the device type. For a null device,
            // null is compared in both calls.
            return new Dixon5MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || 
                   new Dixon5MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Creates a profile with its default settings and no configuration.
        /// </summary>
        public override AbstractConfigProfile CreateNew()
        {
            return new Dixon5MonitorSMaxRsvProfile();
        }
    }
}
