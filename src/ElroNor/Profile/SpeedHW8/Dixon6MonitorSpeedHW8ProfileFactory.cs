/*
 * Exported through MEF under both factory contracts, so it is found wherever either kind of
 * profile factory is imported. SupportsDevice matches the device's type against the Dixon6 HW8
 * monitor card type. CreateNew returns an empty non-redundant HW8 profile. CreateFromConfig builds
 * and loads a profile only from a Wendy configuration whose metadata names this profile with an
 * accepted version. In every other case it returns null.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Speed;
using DixonProfileModule.ProfileDixon.SpeedHW8;
using Prism.Events;
using System.ComponentModel.Composition;

namespace ElroNor.Profile.SpeedHW8
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class Dixon6MonitorSpeedHW8ProfileFactory : MonitorSpeedHW8ProfileFactory
    {
        /// <summary>
        /// MEF supplies the event aggregator through this constructor.
        /// </summary>
        [ImportingConstructor]
        public Dixon6MonitorSpeedHW8ProfileFactory(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }


        #region Overrides

        public override bool SupportsDevice(IDevice device)
        {
            // A null device gives a null device type, and DeviceTypeEqual then decides.
            var currentDevice = device?.DeviceType;
            DixonDeviceType bobSensorType = new Dixon6BaseInterface.Dixon6MonitorCardHW8DeviceType();
            return bobSensorType.DeviceTypeEqual(currentDevice);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new Dixon6MonitorSpeedHW8Profile();
        }

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            var wendyConfig = config as WendyBaseInterface.Config.AbstractWendyConfig;
            if (wendyConfig != null)
            {
                //check profile version info
                var basisBlock = wendyConfig.ConfigContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>(DravaRia.AtgCommunication.BlockAddress.COMPONENT_METADATA, 1);
                if (basisBlock != null)
                {
                    // The && chain reads the values only after both paths are confirmed. A
                    // matching name with version "0.3", for example, falls through to null.
                    if (basisBlock.PathExist("Profile.Name") &&
                        basisBlock.PathExist("Profile.Version") &&
                        basisBlock.GetValue<string>("Profile.Name") == Dixon6MonitorSpeedHW8Profile.PROFILE_NAME &&
                        Dixon6MonitorSpeedHW8Profile.IsValidProfileVersionStatic(basisBlock.GetValue<string>("Profile.Version")))
                    {
                        var newProfile = new Dixon6MonitorSpeedHW8Profile();
                        // Reading happens only here, and any exception it raises is not caught by
                        // this factory.
                        newProfile.ReadFromContainer(wendyConfig);
                        return newProfile;
                    }
                }
            }
            // Null tells the caller that this factory does not handle the configuration.
            return null;
        }
        #endregion Overrides
    }
}
