/*
 * Exposes the Teltheren Pro com card profile's settings as named parameters, each mapped to a
 * getter and a setter on one of its view models. Names take the form "Section.Label", with
 * readable labels that may contain spaces and slashes. The sections cover basic identity, two LAN
 * interfaces, auto discovery and the configuration server. Two setters also copy their value into
 * the wrapper's ConfigUser and ConfigLastChanged, so those fields follow the most recent write.
 */
using RalveZo.Profile;
using ValdeVia.Profile;
using DryIoc;
using RemotingModule.ProfileWrappers.Abstracts;

namespace RemotingModule.ProfileWrappers.Wendy
{
    public class TelterenComProProfileWrapper : AbstractComProfileWrapper<TelterenComCardProProfile>
    {

        /// <summary>
        /// The service name is the same one the Wendy and Dixon wrappers use.
        /// </summary>
        public TelterenComProProfileWrapper(TelterenComCardProProfile profile) : base(profile, IxveRa.WendyComCardDevice.ServiceName)
        {

        }

        /// <summary>
        /// Every parameter below pairs a name with a getter and a setter lambda, and its value type
        /// comes from the setter's second argument.
        /// </summary>
        protected override void InitParameter()
        {

            //Basic
            AddParam("Basic.SystemName", (p) => { return p.BasicSetting.SystemName; }, delegate (TelterenComCardProProfile p, string v) { p.BasicSetting.SystemName = v; });
            AddParam("Basic.CardName", (p) => { return p.BasicSetting.CardName; }, delegate (TelterenComCardProProfile p, string v) { p.BasicSetting.CardName = v; });
            AddParam("Basic.Machine", (p) => { return p.BasicSetting.Machine; }, delegate (TelterenComCardProProfile p, string v) { p.BasicSetting.Machine = v; });
            // The label says Area, but the value is stored in BasicSetting.Block.
            AddParam("Basic.Area", (p) => { return p.BasicSetting.Block; }, delegate (TelterenComCardProProfile p, string v) { p.BasicSetting.Block = v; });
            AddParam("Basic.Plant", (p) => { return p.BasicSetting.Plant; }, delegate (TelterenComCardProProfile p, string v) { p.BasicSetting.Plant = v; });
            // The chained assignment stores the value both in the profile and in the wrapper's
            // ConfigUser field. For example, setting it to "op1" leaves both equal to "op1".
            AddParam("Basic.User", (p) => { return p.BasicSetting.User; }, delegate (TelterenComCardProProfile p, string v) { p.BasicSetting.User = ConfigUser = v; });
            // As with User, the value also lands in ConfigLastChanged, so that field changes only
            // when this parameter is written.
            AddParam("Basic.LastChange", (p) => { return p.BasicSetting.LastChange; }, delegate (TelterenComCardProProfile p, string v) { p.BasicSetting.LastChange = ConfigLastChanged = v; });
            // The label says Configuration version, but the value is stored in
            // MachineStudioVersion.
            AddParam("Basic.Configuration version", (p) => { return p.BasicSetting.MachineStudioVersion; }, delegate (TelterenComCardProProfile p, string v) { p.BasicSetting.MachineStudioVersion = v; });
            // BasicSetting is cast to DixonComCardBasicViewModel on every read and write. If it
            // holds any other type, the cast throws InvalidCastException.
            AddParam("Basic.Allow reboot by Modbus/OPC UA", (p) => { return ((DixonComCardBasicViewModel)p.BasicSetting).AllowReboot; }, delegate (TelterenComCardProProfile p, bool v) { ((DixonComCardBasicViewModel)p.BasicSetting).AllowReboot = v; });



            //ServerSettingsLan1
            AddParam("LAN 1.Primary IP address", (p) => { return p.IpSettingsViewModel.PrimaryIpAddr; }, delegate (TelterenComCardProProfile p, string v) { p.IpSettingsViewModel.PrimaryIpAddr = v; });
            AddParam("LAN 1.Primary subnet mask", (p) => { return p.IpSettingsViewModel.PrimarySubnetmask; }, delegate (TelterenComCardProProfile p, string v) { p.IpSettingsViewModel.PrimarySubnetmask = v; });
            AddParam("LAN 1.Primary gateway", (p) => { return p.IpSettingsViewModel.PrimaryGateway; }, delegate (TelterenComCardProProfile p, string v) { p.IpSettingsViewModel.PrimaryGateway = v; });

            AddParam("LAN 1.Secondary IP address", (p) => { return p.IpSettingsViewModel.SecondaryIpAddr; }, delegate (TelterenComCardProProfile p, string v) { p.IpSettingsViewModel.SecondaryIpAddr = v; });
            AddParam("LAN 1.Secondary subnet mask", (p) => { return p.IpSettingsViewModel.SecondarySubnetmask; }, delegate (TelterenComCardProProfile p, string v) { p.IpSettingsViewModel.SecondarySubnetmask = v; });
            AddParam("LAN 1.Secondary gateway", (p) => { return p.IpSettingsViewModel.SecondaryGateway; }, delegate (TelterenComCardProProfile p, string v) { p.IpSettingsViewModel.SecondaryGateway = v; });


            //ServerSettingsLan2
            AddParam<bool>("LAN 2.Enabled", (p) => { return p.IpSettingsViewModelLan2.Enabled; }, delegate (TelterenComCardProProfile p, bool v) { p.IpSettingsViewModelLan2.Enabled = v; });
            // These mirror the LAN 1 parameters field for field, but read and write
            // IpSettingsViewModelLan2 instead.
            AddParam("LAN 2.Primary IP address", (p) => { return p.IpSettingsViewModelLan2.PrimaryIpAddr; }, delegate (TelterenComCardProProfile p, string v) { p.IpSettingsViewModelLan2.PrimaryIpAddr = v; });
            AddParam("LAN 2.Primary subnet mask", (p) => { return p.IpSettingsViewModelLan2.PrimarySubnetmask; }, delegate (TelterenComCardProProfile p, string v) { p.IpSettingsViewModelLan2.PrimarySubnetmask = v; });
            AddParam("LAN 2.Primary gateway", (p) => { return p.IpSettingsViewModelLan2.PrimaryGateway; }, delegate (TelterenComCardProProfile p, string v) { p.IpSettingsViewModelLan2.PrimaryGateway = v; });

            AddParam("LAN 2.Secondary IP address", (p) => { return p.IpSettingsViewModelLan2.SecondaryIpAddr; }, delegate (TelterenComCardProProfile p, string v) { p.IpSettingsViewModelLan2.SecondaryIpAddr = v; });
            AddParam("LAN 2.Secondary subnet mask", (p) => { return p.IpSettingsViewModelLan2.SecondarySubnetmask; }, delegate (TelterenComCardProProfile p, string v) { p.IpSettingsViewModelLan2.SecondarySubnetmask = v; });
            AddParam("LAN 2.Secondary gateway", (p) => { return p.IpSettingsViewModelLan2.SecondaryGateway; }, delegate (TelterenComCardProProfile p, string v) { p.IpSettingsViewModelLan2.SecondaryGateway = v; });




            //AutoDiscovery         
            AddParam("Auto Discovery.Enabled", (p) => { return p.AutoDiscoverSettingsViewModel.Enabled; }, delegate (TelterenComCardProProfile p, bool v) { p.AutoDiscoverSettingsViewModel.Enabled = v; });
            // The repetition time is a ushort, so only values from 0 to 65535 are accepted.
            AddParam("Auto Discovery.Repetition time", (p) => { return p.AutoDiscoverSettingsViewModel.DiscoverTime; }, delegate (TelterenComCardProProfile p, ushort v) { p.AutoDiscoverSettingsViewModel.DiscoverTime = v; });


            //WendyServerSettings
            AddParam("Configuration.Enabled", (p) => { return p.ConfigSettingsViewModel.ServiceEnabled; }, delegate (TelterenComCardProProfile p, bool v) { p.ConfigSettingsViewModel.ServiceEnabled = v; });
            // The port is a ushort, which covers the full TCP port range of 0 to 65535.
            AddParam("Configuration.Port", (p) => { return p.ConfigSettingsViewModel.Port; }, delegate (TelterenComCardProProfile p, ushort v) { p.ConfigSettingsViewModel.Port = v; });
            // The property name WhiteListActiv is used exactly as the view model spells it.
            AddParam("Configuration.IP white list enabled", (p) => { return p.ConfigSettingsViewModel.WhiteListActiv; }, delegate (TelterenComCardProProfile p, bool v) { p.ConfigSettingsViewModel.WhiteListActiv = v; });
            // The five whitelist entries are plain strings, and no address format is checked here.
            AddParam("Configuration.IP address 1", (p) => { return p.ConfigSettingsViewModel.IP1; }, delegate (TelterenComCardProProfile p, string v) { p.ConfigSettingsViewModel.IP1 = v; });
            AddParam("Configuration.IP address 2", (p) => { return p.ConfigSettingsViewModel.IP2; }, delegate (TelterenComCardProProfile p, string v) { p.ConfigSettingsViewModel.IP2 = v; });
            AddParam("Configuration.IP address 3", (p) => { return p.ConfigSettingsViewModel.IP3; }, delegate (TelterenComCardProProfile p, string v) { p.ConfigSettingsViewModel.IP3 = v; });
            AddParam("Configuration.IP address 4", (p) => { return p.ConfigSettingsViewModel.IP4; }, delegate (TelterenComCardProProfile p, string v) { p.ConfigSettingsViewModel.IP4 = v; });
            AddParam("Configuration.IP address 5", (p) => { return p.ConfigSettingsViewModel.IP5; }, delegate (TelterenComCardProProfile p, string v) { p.ConfigSettingsViewModel.IP5 = v; });







        }
    }
}
