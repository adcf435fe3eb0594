/*
 * Builds a Dixon communication card config from a Wendy one by copying settings field by field
 * into a new profile, then writing that profile into a fresh default config. The copied groups are
 * basic naming, primary and secondary IP settings, auto-discovery, and two service blocks, each
 * with an enable flag, a port, a whitelist flag and five whitelist addresses. Unlike the monitor
 * converters, it maps in a single step with no intermediate profiles.
 */
namespace BobToWendyConverterModule.Converter.DixonTransfer.CC.WendyToDixon
{
    using System.ComponentModel.Composition;

    using RalveZo.Profile;

    using CommonDeviceInterface.Profile;

    using CommonDeviceInterfaces.Device;

    using ValdeVia;
    using ValdeVia.Profile;

    using IxveRa.Profile;

    /// <summary>
    /// Convert from <see cref="WendyComCardProfile"/> to <see cref="DixonComCardProfile"/>
    /// </summary>
    /// <seealso cref="ITransferDefinition" />
    [Export(typeof(ITransferDefinition))]
    public class ComCardTransferDefinition : AbstractTransferDefinition<DixonComCardDevice, WendyComCardProfile>
    {
        public ComCardTransferDefinition()
            : base(32)
        {
        }

        protected override IDeviceConfig TransferImpl(DixonComCardDevice targetDevice, WendyComCardProfile source)
        {
            // The TelterenComCardProProfile subtype is rejected before any copying, so no partial
            // profile is built; every other WendyComCardProfile, including other subclasses, goes
            // through the same copy.
            if (source is TelterenComCardProProfile)
                throw new System.NotImplementedException();

            // The target device is attached as the profile's editor context before any values are
            // set on it.
            var profile = new DixonComCardProfile { EditorDeviceContext = targetDevice };

            // Basic
            profile.BasicSetting.Block = source.BasicSetting.Block;
            profile.BasicSetting.CardName = source.BasicSetting.CardName;
            profile.BasicSetting.Machine = source.BasicSetting.Machine;
            profile.BasicSetting.Plant = source.BasicSetting.Plant;
            profile.BasicSetting.SystemName = source.BasicSetting.SystemName;

            // IP
            profile.IpSettingsViewModel.PrimaryIpAddr = source.IpSettingsViewModel.PrimaryIpAddr;
            profile.IpSettingsViewModel.PrimarySubnetmask = source.IpSettingsViewModel.PrimarySubnetmask;
            profile.IpSettingsViewModel.PrimaryGateway = source.IpSettingsViewModel.PrimaryGateway;
            profile.IpSettingsViewModel.SecondaryIpAddr = source.IpSettingsViewModel.SecondaryIpAddr;
            profile.IpSettingsViewModel.SecondarySubnetmask = source.IpSettingsViewModel.SecondarySubnetmask;
            profile.IpSettingsViewModel.SecondaryGateway = source.IpSettingsViewModel.SecondaryGateway;

            // Auto-Discovery
            profile.AutoDiscoverSettingsViewModel.Enabled = source.AutoDiscoverSettingsViewModel.Enabled;
            profile.AutoDiscoverSettingsViewModel.DiscoverTime = source.AutoDiscoverSettingsViewModel.DiscoverTime;

            // net-frame
            profile.ConfigSettingsViewModel.ServiceEnabled = source.ConfigSettingsViewModel.ServiceEnabled;
            // Values are assigned as they stand; this method does no range or format check on
            // ports, flags or addresses.
            profile.ConfigSettingsViewModel.Port = source.ConfigSettingsViewModel.Port;
            profile.ConfigSettingsViewModel.WhiteListActiv = source.ConfigSettingsViewModel.WhiteListActiv;
            profile.ConfigSettingsViewModel.IP1 = source.ConfigSettingsViewModel.IP1;
            profile.ConfigSettingsViewModel.IP2 = source.ConfigSettingsViewModel.IP2;
            profile.ConfigSettingsViewModel.IP3 = source.ConfigSettingsViewModel.IP3;
            profile.ConfigSettingsViewModel.IP4 = source.ConfigSettingsViewModel.IP4;
            profile.ConfigSettingsViewModel.IP5 = source.ConfigSettingsViewModel.IP5;

            // mobile-app
            profile.MobilAppSettingsViewModel.ServiceEnabled = source.MobilAppSettingsViewModel.ServiceEnabled;
            // The mobile app block has the same shape as the net-frame block above and is copied
            // member for member in the same way.
            profile.MobilAppSettingsViewModel.Port = source.MobilAppSettingsViewModel.Port;
            profile.MobilAppSettingsViewModel.WhiteListActiv = source.MobilAppSettingsViewModel.WhiteListActiv;
            profile.MobilAppSettingsViewModel.IP1 = source.MobilAppSettingsViewModel.IP1;
            profile.MobilAppSettingsViewModel.IP2 = source.MobilAppSettingsViewModel.IP2;
            profile.MobilAppSettingsViewModel.IP3 = source.MobilAppSettingsViewModel.IP3;
            profile.MobilAppSettingsViewModel.IP4 = source.MobilAppSettingsViewModel.IP4;
            profile.MobilAppSettingsViewModel.IP5 = source.MobilAppSettingsViewModel.IP5;

            // A default config is created from the filled profile, and the profile's values are
            // written into it only after every assignment above has been made.
            var result = profile.CreateNewDefaultConfig();
            profile.WriteToContainer(result);

            return result;
        }
    }
}
