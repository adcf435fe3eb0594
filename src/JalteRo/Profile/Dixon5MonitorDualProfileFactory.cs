/*
 * Profile factory for the Dixon5 monitor dual profile, exported through MEF under its own type and
 * as an AbstractConfigProfileFactory. It receives every imported single-channel part factory and
 * keeps those that support a Dixon5 monitor device. It builds profiles either from a stored
 * configuration or from two chosen part factories.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon;
using WendyBaseInterface.Config;

namespace JalteRo.Profile
{
    [Export(typeof(Dixon5MonitorDualProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class Dixon5MonitorDualProfileFactory : AbstractMonitorDualProfileFactory
    {
        public override uint ProfileVersionPriority => ProfileVersionPriority_Dixon5;

        [ImportingConstructor]
        public Dixon5MonitorDualProfileFactory([Import] IEnumerable<AbstractCommonSingleChannelPartFactory> availablePartFactories)
            : base(availablePartFactories)
        {
        }

        protected override IEnumerable<AbstractCommonSingleChannelPartFactory> FilterPartFactories(IEnumerable<AbstractCommonSingleChannelPartFactory> factories)
        {
            // A throwaway device instance serves only as the object each part factory's
            // SupportsDevice is tested against.
            var monitor = new Dixon5MonitorModule.Dixon5MonitorDevice();
            return factories.Where(x => x.SupportsDevice(monitor));
        }

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            Dixon5MonitorDualProfile profile = null;
            if (config is AbstractWendyConfig cfg)
            {
                // The parts are looked up with the generic dual monitor profile's name and
                // version; if either part is missing, null is returned instead of a profile.
                var parts = GetSingelChannelParts(config, cfg.ConfigContainer, DixonMonitorDualProfile.PROFILE_NAME, DixonMonitorDualProfile.PROFILE_VERSION);
                if (parts != null && parts.Item1 != null && parts.Item2 != null)
                {
                    profile = new Dixon5MonitorDualProfile(parts.Item1, parts.Item2);
                    profile.ReadFromContainer(cfg);
                }
            }
            return profile;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // Accepts either the Dixon5 monitor card type or its HW8 variant; a null device passes
            // a null type to both checks.
            return new ObriVex.Dixon5MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new ObriVex.Dixon5MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override string ProfileName4Remoting => base.ProfileName4Remoting + "Dixon5";

        public override AbstractConfigProfile CreateNew(AbstractCommonSingleChannelPartFactory _selectedFactoryCh1, AbstractCommonSingleChannelPartFactory _selectedFactoryCh2)
        {
            // Both factories must be given and must belong to the filtered set, so a factory for
            // another device yields null.
            if (_selectedFactoryCh1 != null && _selectedFactoryCh2 != null && AvailablePartFactories.Contains(_selectedFactoryCh1) && AvailablePartFactories.Contains(_selectedFactoryCh2))
                return new Dixon5MonitorDualProfile(_selectedFactoryCh1, _selectedFactoryCh2);
            return null;
        }
    }
}
