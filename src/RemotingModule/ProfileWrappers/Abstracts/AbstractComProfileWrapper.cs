/*
 * Registers the remotely addressable settings of a communication card profile, one named parameter
 * per setting. InitParameter hands AddParam a dotted key made of a group and a field, a getter
 * that reads from the profile it is given, and a setter that writes back into the same nested
 * settings object. The groups are basic identification, two LAN interfaces, auto discovery, and
 * two network services that share one field layout. Writes to the last change and user keys also
 * update ConfigLastChanged and ConfigUser on the wrapper.
 */
using WendyBaseInterface.WendyProfil;
using IxveRa.Profile;

namespace RemotingModule.ProfileWrappers.Abstracts;

/// <summary>
/// The constraint to WendyComCardProfile is what lets the lambdas below reach BasicSetting and the
/// settings view models on p without casts.
/// </summary>
public abstract class AbstractComProfileWrapper<P>
    : AbstractServiceProfileWrapper<P>
    where P : WendyComCardProfile {
    /// <summary>
    /// Passes the profile and service name unchanged to the base wrapper; this class adds no state
    /// of its own.
    /// </summary>
    protected AbstractComProfileWrapper(P profile, string serviceName)
        : base(profile, serviceName) { }

    /// <summary>
    /// Every lambda here reads and writes through its profile argument p rather than a captured
    /// object, so each accessor works on whatever profile instance it is called with.
    /// </summary>
    protected override void InitParameter() {
        AddParam(
            "Basic.Block",
            p => p.BasicSetting.Block,
            (p, v) => {
                p.BasicSetting.Block = v;
            });
        AddParam(
            "Basic.CardName",
            p => p.BasicSetting.CardName,
            (p, v) => {
                p.BasicSetting.CardName = v;
            });
        AddParam(
            "Basic.LastChange",
            p => p.BasicSetting.LastChange,
            (p, v) => {
                // The chained assignment stores v in ConfigLastChanged first and then assigns that
                // member's value to the profile, so both hold the written value; reading this key
                // still comes from the profile only.
                p.BasicSetting.LastChange = ConfigLastChanged = v;
            });
        AddParam(
            "Basic.Machine",
            p => p.BasicSetting.Machine,
            (p, v) => {
                p.BasicSetting.Machine = v;
            });
        AddParam(
            "Basic.Plant",
            p => p.BasicSetting.Plant,
            (p, v) => {
                p.BasicSetting.Plant = v;
            });
        AddParam(
            "Basic.User",
            p => p.BasicSetting.User,
            (p, v) => {
                // Same pattern as LastChange: ConfigUser is updated on every write of this key,
                // while the getter reads the profile.
                p.BasicSetting.User = ConfigUser = v;
            });

        // The primary and secondary interfaces each expose address, subnet mask and gateway as
        // separate keys, giving six LAN entries.
        AddParam(
            "LAN.Primary IP address",
            p => p.IpSettingsViewModel.PrimaryIpAddr,
            (p, v) => {
                p.IpSettingsViewModel.PrimaryIpAddr = v;
            });
        AddParam(
            "LAN.Primary subnet mask",
            p => p.IpSettingsViewModel.PrimarySubnetmask,
            (p, v) => {
                p.IpSettingsViewModel.PrimarySubnetmask = v;
            });
        AddParam(
            "LAN.Primary gateway",
            p => p.IpSettingsViewModel.PrimaryGateway,
            (p, v) => {
                p.IpSettingsViewModel.PrimaryGateway = v;
            });
        AddParam(
            "LAN.Secondary IP address",
            p => p.IpSettingsViewModel.SecondaryIpAddr,
            (p, v) => {
                p.IpSettingsViewModel.SecondaryIpAddr = v;
            });
        AddParam(
            "LAN.Secondary subnet mask",
            p => p.IpSettingsViewModel.SecondarySubnetmask,
            (p, v) => {
                p.IpSettingsViewModel.SecondarySubnetmask = v;
            });
        AddParam(
            "LAN.Secondary gateway",
            p => p.IpSettingsViewModel.SecondaryGateway,
            (p, v) => {
                p.IpSettingsViewModel.SecondaryGateway = v;
            });

        // The discovery switch and its repetition interval map straight onto
        // AutoDiscoverSettingsViewModel, with no validation at this level.
        AddParam(
            "Auto Discovery.Enabled",
            p => p.AutoDiscoverSettingsViewModel.Enabled,
            (p, v) => {
                p.AutoDiscoverSettingsViewModel.Enabled = v;
            });
        AddParam(
            "Auto Discovery.Repetition time",
            p => p.AutoDiscoverSettingsViewModel.DiscoverTime,
            (p, v) => {
                p.AutoDiscoverSettingsViewModel.DiscoverTime = v;
            });

        // The Configuration group exposes an enable flag, a port, a white list switch and five
        // fixed address slots IP1 to IP5; the number of remotely reachable slots is set by these
        // keys alone.
        AddParam(
            "Configuration.Enabled",
            p => p.ConfigSettingsViewModel.ServiceEnabled,
            (p, v) => {
                p.ConfigSettingsViewModel.ServiceEnabled = v;
            });
        AddParam(
            "Configuration.Port",
            p => p.ConfigSettingsViewModel.Port,
            (p, v) => {
                p.ConfigSettingsViewModel.Port = v;
            });
        AddParam(
            "Configuration.IP white list enabled",
            p => p.ConfigSettingsViewModel.WhiteListActiv,
            (p, v) => {
                p.ConfigSettingsViewModel.WhiteListActiv = v;
            });
        AddParam(
            "Configuration.IP address 1",
            p => p.ConfigSettingsViewModel.IP1,
            (p, v) => {
                p.ConfigSettingsViewModel.IP1 = v;
            });
        AddParam(
            "Configuration.IP address 2",
            p => p.ConfigSettingsViewModel.IP2,
            (p, v) => {
                p.ConfigSettingsViewModel.IP2 = v;
            });
        AddParam(
            "Configuration.IP address 3",
            p => p.ConfigSettingsViewModel.IP3,
            (p, v) => {
                p.ConfigSettingsViewModel.IP3 = v;
            });
        AddParam(
            "Configuration.IP address 4",
            p => p.ConfigSettingsViewModel.IP4,
            (p, v) => {
                p.ConfigSettingsViewModel.IP4 = v;
            });
        AddParam(
            "Configuration.IP address 5",
            p => p.ConfigSettingsViewModel.IP5,
            (p, v) => {
                p.ConfigSettingsViewModel.IP5 = v;
            });


        // Mobile app repeats the Configuration field set key for key on MobilAppSettingsViewModel,
        // so the two groups differ only in prefix and target object.
        AddParam(
            "Mobile app.Enabled",
            p => p.MobilAppSettingsViewModel.ServiceEnabled,
            (p, v) => {
                p.MobilAppSettingsViewModel.ServiceEnabled = v;
            });
        AddParam(
            "Mobile app.Port",
            p => p.MobilAppSettingsViewModel.Port,
            (p, v) => {
                p.MobilAppSettingsViewModel.Port = v;
            });
        AddParam(
            "Mobile app.IP white list enabled",
            p => p.MobilAppSettingsViewModel.WhiteListActiv,
            (p, v) => {
                p.MobilAppSettingsViewModel.WhiteListActiv = v;
            });
        AddParam(
            "Mobile app.IP address 1",
            p => p.MobilAppSettingsViewModel.IP1,
            (p, v) => {
                p.MobilAppSettingsViewModel.IP1 = v;
            });
        AddParam(
            "Mobile app.IP address 2",
            p => p.MobilAppSettingsViewModel.IP2,
            (p, v) => {
                p.MobilAppSettingsViewModel.IP2 = v;
            });
        AddParam(
            "Mobile app.IP address 3",
            p => p.MobilAppSettingsViewModel.IP3,
            (p, v) => {
                p.MobilAppSettingsViewModel.IP3 = v;
            });
        AddParam(
            "Mobile app.IP address 4",
            p => p.MobilAppSettingsViewModel.IP4,
            (p, v) => {
                p.MobilAppSettingsViewModel.IP4 = v;
            });
        AddParam(
            "Mobile app.IP address 5",
            p => p.MobilAppSettingsViewModel.IP5,
            (p, v) => {
                p.MobilAppSettingsViewModel.IP5 = v;
            });
    }
}
