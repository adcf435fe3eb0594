/*
 * Exports, through MEF, the factory for dual-channel monitor profiles on Zalmevan2 devices, both
 * as itself and as an AbstractConfigProfileFactory. The imported part factories are handed to the
 * base class. FilterPartFactories keeps the ones that accept a probe Zalmevan2MonitorDevice.
 * CreateFromConfig rebuilds a profile from a Wendy config, and CreateNew builds one from two
 * chosen channel factories. Both return null rather than a half-built profile.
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
using Zalmevan2MonitorModule;
using ZalmevanBaseInterface;

namespace CommonProfileModule.ProfileZalmevan2
{
    /// <summary>
    /// Factory for creating and providing the Zalmevan2MonitorDualProfile
    /// </summary>
    [Export(typeof(Zalmevan2MonitorDualProfileFactory)), Export(typeof(AbstractConfigProfileFactory))]
    public class Zalmevan2MonitorDualProfileFactory : AbstractMonitorDualProfileFactory
    {
        public override UInt32 ProfileVersionPriority
        {
            get { return 3; }
        }

        [ImportingConstructor]
        public Zalmevan2MonitorDualProfileFactory([Import]IEnumerable<AbstractCommonSingleChannelPartFactory> availablePartFactories)
            : base(availablePartFactories)
        {
        }

        /// <summary>
        /// Keeps only the part factories that support the Zalmevan2 card.
        /// </summary>
        protected override IEnumerable<AbstractCommonSingleChannelPartFactory> FilterPartFactories(IEnumerable<AbstractCommonSingleChannelPartFactory> factories)
        {
            // One probe device is made per call, and the returned filter tests every factory
            // against it.
            Zalmevan2MonitorDevice zalmevan2Device = new Zalmevan2MonitorDevice();
            // Where is deferred, so SupportsDevice runs only when the caller enumerates the
            // result, not here.
            return factories.Where(x => x.SupportsDevice(zalmevan2Device));
        }

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            Zalmevan2MonitorDualProfile result = null;
            // A config that is not an AbstractWendyConfig gives null.
            if (config is AbstractWendyConfig wendyConfig)
            {
                // Both channel parts are resolved from the container under the Zalmevan2 profile
                // name and version.
                var tuple = GetSingelChannelParts(config, wendyConfig.ConfigContainer, Zalmevan2MonitorDualProfile.PROFILE_NAME_ZALMEVAN2, Zalmevan2MonitorDualProfile.PROFILE_VERSION_ZALMEVAN2);
                // If either channel part is missing, no profile is built and the result stays
                // null.
                if (tuple is not null && tuple.Item1 is not null && tuple.Item2 is not null)
                {
                    // The profile needs both parts before ReadFromContainer can fill its settings
                    // from the config.
                    result = new Zalmevan2MonitorDualProfile(tuple.Item1, tuple.Item2);
                    (result as AbstractConfigProfile).ReadFromContainer(wendyConfig);
                }
            }
            return result;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // Two device types are accepted, and at least one available part factory must also
            // accept the device. A device that is not an IWendyDevice reaches those factories as
            // null.
            return (new Zalmevan2MonitorDeviceType().DeviceTypeEqual(device?.DeviceType) || new Zalmevan2HW8MonitorDeviceType().DeviceTypeEqual(device?.DeviceType)) &&
                   AvailablePartFactories.Any(x => x.SupportsDevice(device as IWendyDevice));
        }

        public override AbstractConfigProfile CreateNew(AbstractCommonSingleChannelPartFactory _selectedFactoryCh1, AbstractCommonSingleChannelPartFactory _selectedFactoryCh2)
        {
            // A factory outside AvailablePartFactories, or a null one, makes the method return
            // null.
            if (_selectedFactoryCh1 is not null && _selectedFactoryCh2 is not null && AvailablePartFactories.Contains(_selectedFactoryCh1) && AvailablePartFactories.Contains(_selectedFactoryCh2))
            {
                return new Zalmevan2MonitorDualProfile(_selectedFactoryCh1, _selectedFactoryCh2);
            }
            return null;
        }
    }
}
