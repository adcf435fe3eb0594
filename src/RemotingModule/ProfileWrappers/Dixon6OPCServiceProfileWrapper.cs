/*
 * Publishes the OPC UA settings of a Dixon 6 OPC service profile as remote parameters. The base
 * wrapper receives the profile and a fixed service name, then calls InitParameter to register the
 * entries. Each accessor works on the profile passed in as p and reaches its
 * OpcUaSettingsViewModel.
 */
namespace RemotingModule.ProfileWrappers
{
    using global::RemotingModule.ProfileWrappers.Abstracts;
    using SeldaRen.Services.OPCService.Dixon6.Profile;

    /// <summary>
    /// OPC server service profile wrapper.
    /// </summary>
    public class Dixon6OPCServiceProfileWrapper : AbstractServiceProfileWrapper<Dixon6OPCServiceProfile>
    {
        /// <summary>
        /// Passes the fixed name "OPCService" to the base together with the profile.
        /// </summary>
        public Dixon6OPCServiceProfileWrapper(Dixon6OPCServiceProfile profile) : base(profile, "OPCService")
        {
        }

        /// <summary>
        /// Plain bindings with no checks here: the port is a ushort and the addresses are free
        /// strings.
        /// </summary>
        protected override void InitParameter()
        {
            this.AddParam<bool>("OPC UA.Enabled", p => p.OpcUaSettingsViewModel.ServiceEnabled, (p, v) => p.OpcUaSettingsViewModel.ServiceEnabled = v);
            this.AddParam<ushort>("OPC UA.Port", p => p.OpcUaSettingsViewModel.Port, (p, v) => p.OpcUaSettingsViewModel.Port = v);


            // The white-list flag and five fixed address slots are separate parameters, so turning
            // the list on does not clear or check the addresses.
            this.AddParam<bool>("OPC UA.IP white list enabled", p => p.OpcUaSettingsViewModel.WhiteListActiv, (p, v) => p.OpcUaSettingsViewModel.WhiteListActiv = v);
            this.AddParam<string>("OPC UA.IP address 1", p => p.OpcUaSettingsViewModel.IP1, (p, v) => p.OpcUaSettingsViewModel.IP1 = v);
            this.AddParam<string>("OPC UA.IP address 2", p => p.OpcUaSettingsViewModel.IP2, (p, v) => p.OpcUaSettingsViewModel.IP2 = v);
            this.AddParam<string>("OPC UA.IP address 3", p => p.OpcUaSettingsViewModel.IP3, (p, v) => p.OpcUaSettingsViewModel.IP3 = v);
            this.AddParam<string>("OPC UA.IP address 4", p => p.OpcUaSettingsViewModel.IP4, (p, v) => p.OpcUaSettingsViewModel.IP4 = v);
            this.AddParam<string>("OPC UA.IP address 5", p => p.OpcUaSettingsViewModel.IP5, (p, v) => p.OpcUaSettingsViewModel.IP5 = v);
        }
    }
}
