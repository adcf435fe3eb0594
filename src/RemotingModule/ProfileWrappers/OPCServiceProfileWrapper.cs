/*
 * Maps the OPC UA settings of an OPC service profile to named parameters, registered under the
 * service name "OPCService", which is passed to the base wrapper. Each AddParam call pairs a
 * "Group.Label" name with a getter and a setter on one of two view models: OpcUaSettingsViewModel
 * for the endpoint and the address white list, and OpcSecuritySettingsViewModel for login
 * credentials. The wrapper only reads and writes these properties and applies no checks of its
 * own.
 */
using RemotingModule.ProfileWrappers.Abstracts;
using SeldaRen.Services.OPCService.Default.Profile;

namespace RemotingModule.ProfileWrappers
{
    public class OPCServiceProfileWrapper : AbstractServiceProfileWrapper<OPCServiceProfile>
    {
        public OPCServiceProfileWrapper(OPCServiceProfile profile) : base(profile, "OPCService")
        {

        }

        protected override void InitParameter()
        {
            AddParam("OPC UA.Enabled", p => p.OpcUaSettingsViewModel.ServiceEnabled, (p, v) => p.OpcUaSettingsViewModel.ServiceEnabled = v);
            AddParam("OPC UA.Port", p => p.OpcUaSettingsViewModel.Port, (p, v) => p.OpcUaSettingsViewModel.Port = v);
            
            // The white-list flag and the five address slots IP1 to IP5 are separate parameters,
            // so enabling the list and filling in addresses are independent writes.
            AddParam("OPC UA.IP white list enabled", p => p.OpcUaSettingsViewModel.WhiteListActiv, (p, v) => p.OpcUaSettingsViewModel.WhiteListActiv = v);
            AddParam("OPC UA.IP address 1", p => p.OpcUaSettingsViewModel.IP1, (p, v) => p.OpcUaSettingsViewModel.IP1 = v);
            AddParam("OPC UA.IP address 2", p => p.OpcUaSettingsViewModel.IP2, (p, v) => p.OpcUaSettingsViewModel.IP2 = v);
            AddParam("OPC UA.IP address 3", p => p.OpcUaSettingsViewModel.IP3, (p, v) => p.OpcUaSettingsViewModel.IP3 = v);
            AddParam("OPC UA.IP address 4", p => p.OpcUaSettingsViewModel.IP4, (p, v) => p.OpcUaSettingsViewModel.IP4 = v);
            AddParam("OPC UA.IP address 5", p => p.OpcUaSettingsViewModel.IP5, (p, v) => p.OpcUaSettingsViewModel.IP5 = v);
            // Credentials are an anonymous-login flag plus five name and password pairs, and each
            // pair uses matching suffixes, such as User_1 with Password_1, up to 5.
            AddParam("OPC UA credentials.Anonymous login", p => p.OpcSecuritySettingsViewModel.AnonymousLogin, (p, v) => p.OpcSecuritySettingsViewModel.AnonymousLogin = v);
            AddParam("OPC UA credentials.User 1 name", p => p.OpcSecuritySettingsViewModel.User_1, (p, v) => p.OpcSecuritySettingsViewModel.User_1 = v);
            // Password values go through the same kind of getter as every other parameter here, so
            // reading the parameter returns the stored password.
            AddParam("OPC UA credentials.User 1 password", p => p.OpcSecuritySettingsViewModel.Password_1, (p, v) => p.OpcSecuritySettingsViewModel.Password_1 = v);
            AddParam("OPC UA credentials.User 2 name", p => p.OpcSecuritySettingsViewModel.User_2, (p, v) => p.OpcSecuritySettingsViewModel.User_2 = v);
            AddParam("OPC UA credentials.User 2 password", p => p.OpcSecuritySettingsViewModel.Password_2, (p, v) => p.OpcSecuritySettingsViewModel.Password_2 = v);
            AddParam("OPC UA credentials.User 3 name", p => p.OpcSecuritySettingsViewModel.User_3, (p, v) => p.OpcSecuritySettingsViewModel.User_3 = v);
            AddParam("OPC UA credentials.User 3 password", p => p.OpcSecuritySettingsViewModel.Password_3, (p, v) => p.OpcSecuritySettingsViewModel.Password_3 = v);
            AddParam("OPC UA credentials.User 4 name", p => p.OpcSecuritySettingsViewModel.User_4, (p, v) => p.OpcSecuritySettingsViewModel.User_4 = v);
            AddParam("OPC UA credentials.User 4 password", p => p.OpcSecuritySettingsViewModel.Password_4, (p, v) => p.OpcSecuritySettingsViewModel.Password_4 = v);
            AddParam("OPC UA credentials.User 5 name", p => p.OpcSecuritySettingsViewModel.User_5, (p, v) => p.OpcSecuritySettingsViewModel.User_5 = v);
            AddParam("OPC UA credentials.User 5 password", p => p.OpcSecuritySettingsViewModel.Password_5, (p, v) => p.OpcSecuritySettingsViewModel.Password_5 = v);
        }
    }
}
