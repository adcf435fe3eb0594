/*
 * Builds Zalmevan dual profiles from two single-channel part factories. MEF imports every
 * available part factory. FilterPartFactories keeps those that report support for a fresh
 * ZalmevanMonitorDevice. CreateFromConfig rebuilds a profile only when the config yields a part
 * for each channel under the Zalmevan dual name and version. CreateNew accepts only two non-null
 * factories that are both in AvailablePartFactories.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Common;
using CommonProfileModule.Profile.Dual;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using ZalmevanMonitorModule;
using ZalmevanBaseInterface;

namespace CommonProfileModule.ProfileZalmevan
{
    /// <summary>
    /// Factory for creating and providing the ZalmevanMonitorDualProfile
    /// </summary>
    [Export(typeof(ZalmevanMonitorDualProfileFactory)), Export(typeof(AbstractConfigProfileFactory))]
    public class ZalmevanMonitorDualProfileFactory : AbstractMonitorDualProfileFactory
    {
        public override UInt32 ProfileVersionPriority
        {
            get { return 2; }
        }

        [ImportingConstructor]
        public ZalmevanMonitorDualProfileFactory([Import]IEnumerable<AbstractCommonSingleChannelPartFactory> availablePartFactories)
            : base(availablePartFactories)
        {
        }

        /// <summary>
        /// Keeps only the part factories that support the Zalmevan card.
        /// </summary>
        protected override IEnumerable<AbstractCommonSingleChannelPartFactory> FilterPartFactories(IEnumerable<AbstractCommonSingleChannelPartFactory> factories)
        {
            ZalmevanMonitorDevice zalmevanDevice = new ZalmevanMonitorDevice();
            // Support is probed on a new ZalmevanMonitorDevice, not on the connected device.
            return factories.Where(x => x.SupportsDevice(zalmevanDevice));
        }

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            ZalmevanMonitorDualProfile result = null;
            if (config is AbstractWendyConfig wendyConfig)
            {
                // The lookup uses the Zalmevan dual profile's name and version constants.
                var tuple = GetSingelChannelParts(config, wendyConfig.ConfigContainer, ZalmevanMonitorDualProfile.PROFILE_NAME_ZALMEVAN, ZalmevanMonitorDualProfile.PROFILE_VERSION_ZALMEVAN);
                // Both channel parts must be present. If either is missing, the method returns
                // null.
                if (tuple is not null && tuple.Item1 is not null && tuple.Item2 is not null)
                {
                    // The profile is built from the two parts and then filled from the same
                    // config.
                    result = new ZalmevanMonitorDualProfile(tuple.Item1, tuple.Item2);
                    (result as AbstractConfigProfile).ReadFromContainer(wendyConfig);
                }
            }
            return result;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // The device type must match, and at least one part factory must support the device. A
            // device that is not an IWendyDevice reaches SupportsDevice as null through the as
            // cast.
            return new ZalmevanMonitorDeviceType().DeviceTypeEqual(device?.DeviceType) &&
                   AvailablePartFactories.Any(x => x.SupportsDevice(device as IWendyDevice));
        }

        public override AbstractConfigProfile CreateNew(AbstractCommonSingleChannelPartFactory _selectedFactoryCh1, AbstractCommonSingleChannelPartFactory _selectedFactoryCh2)
        {
            // Both factories must be non-null and members of AvailablePartFactories. Nothing
            // prevents the same factory from being used for both channels.
            if (_selectedFactoryCh1 is not null && _selectedFactoryCh2 is not null && AvailablePartFactories.Contains(_selectedFactoryCh1) && AvailablePartFactories.Contains(_selectedFactoryCh2))
            {
                return new ZalmevanMonitorDualProfile(_selectedFactoryCh1, _selectedFactoryCh2);
            }
            return null;
        }
    }
}
