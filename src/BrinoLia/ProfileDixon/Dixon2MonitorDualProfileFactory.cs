/*
 * Factory for the dual-channel Dixon2 monitor profile, which is built from two single-channel part
 * factories. It keeps only the part factories that support a Dixon2 monitor device. It builds
 * profiles either from a stored Wendy config or from two chosen part factories, and it claims
 * Dixon2 monitor cards of both the plain and the HW8 device type.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon;
using WendyBaseInterface.Config;

namespace BrinoLia.ProfileDixon
{
    [Export(typeof(Dixon2MonitorDualProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class Dixon2MonitorDualProfileFactory : AbstractMonitorDualProfileFactory
    {
        public override uint ProfileVersionPriority => ProfileVersionPriority_Dixon2;

        [ImportingConstructor]
        public Dixon2MonitorDualProfileFactory([Import] IEnumerable<AbstractCommonSingleChannelPartFactory> availablePartFactories)
            : base(availablePartFactories)
        {
        }

        protected override IEnumerable<AbstractCommonSingleChannelPartFactory> FilterPartFactories(IEnumerable<AbstractCommonSingleChannelPartFactory> factories)
        {
            // A throwaway device instance serves only as the probe for each part factory's
            // SupportsDevice.
            var monitor = new Dixon2MonitorModule.Dixon2MonitorDevice();
            return factories.Where(x => x.SupportsDevice(monitor));
        }

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            Dixon2MonitorDualProfile profile = null;
            if (config is AbstractWendyConfig cfg)
            {
                // Parts are looked up under the Dixon (not Dixon2) dual profile name and version.
                // When either channel's part is missing, the result is null rather than an
                // exception.
                var parts = GetSingelChannelParts(config, cfg.ConfigContainer, DixonMonitorDualProfile.PROFILE_NAME, DixonMonitorDualProfile.PROFILE_VERSION);
                if (parts != null && parts.Item1 != null && parts.Item2 != null)
                {
                    profile = new Dixon2MonitorDualProfile(parts.Item1, parts.Item2);
                    profile.ReadFromContainer(cfg);
                }
            }
            return profile;
        }

        public override bool SupportsDevice(IDevice device)
        {
            return new BraroTo.Dixon2MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new BraroTo.Dixon2MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override string ProfileName4Remoting => base.ProfileName4Remoting + "Dixon2";

        public override AbstractConfigProfile CreateNew(AbstractCommonSingleChannelPartFactory _selectedFactoryCh1, AbstractCommonSingleChannelPartFactory _selectedFactoryCh2)
        {
            // Both factories must be set and must be among the filtered AvailablePartFactories;
            // otherwise null is returned.
            if (_selectedFactoryCh1 != null && _selectedFactoryCh2 != null && AvailablePartFactories.Contains(_selectedFactoryCh1) && AvailablePartFactories.Contains(_selectedFactoryCh2))
                return new Dixon2MonitorDualProfile(_selectedFactoryCh1, _selectedFactoryCh2);
            return null;
        }
    }
}
