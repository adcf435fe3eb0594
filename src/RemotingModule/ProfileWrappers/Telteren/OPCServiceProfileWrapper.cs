/*
 * Exposes the OPC UA settings of an OPCServiceProfile as a flat set of named parameters, each with
 * a getter and a setter delegate, so code working through the base wrapper can read or write a
 * single setting by its key without walking the profile's object graph. The constructor hands the
 * profile and a fixed name to the base class. InitParameter then registers 32 entries: 16 for LAN
 * 1, followed by the same 16 for LAN 2. Each lambda works on the profile it is given at call time
 * and captures no instance of its own.
 */
using CommonDeviceInterface.Service;
using RemotingModule.ProfileWrappers.Abstracts;
using SyvaTec.Services.OPCService.Profile;

namespace RemotingModule.ProfileWrappers.Telteren
{
    /// <summary>
    /// Binds the generic base to OPCServiceProfile, so every getter and setter below is typed
    /// against that profile class.
    /// </summary>
    public class OPCServiceProfileWrapper : AbstractServiceProfileWrapper<OPCServiceProfile>
    {
        /// <summary>
        /// The profile and the fixed name string go straight to the base constructor; this class
        /// keeps no state of its own.
        /// </summary>
        public OPCServiceProfileWrapper(OPCServiceProfile profile) : base(profile, "TelterenOPCService")
        {
        }

        /// <summary>
        /// Fills the key table through AddParam. Keys are plain strings, so a typo creates a new
        /// key rather than failing at compile time.
        /// </summary>
        protected override void InitParameter()
        {
            // Each key is a prefix, a dot, then a field label. For example, "OPC UA LAN 1" + "." +
            // "Enabled" gives "OPC UA LAN 1.Enabled". Both delegates dereference
            // OpcUaSettingsViewModelLan1 directly, so that view model must be set on the profile
            // whenever they run.
            AddParam("OPC UA LAN 1.Enabled",
                profile => profile.OpcUaSettingsViewModelLan1.ServiceEnabled,
                (profile, value) => profile.OpcUaSettingsViewModelLan1.ServiceEnabled = value);
            // The port's type comes from the Port property through the delegates. This wrapper
            // assigns whatever value the setter receives.
            AddParam("OPC UA LAN 1.Port",
                profile => profile.OpcUaSettingsViewModelLan1.Port,
                (profile, value) => profile.OpcUaSettingsViewModelLan1.Port = value);
            // Only a flag. The addresses themselves live in the five separate IP1 to IP5 entries
            // that follow.
            AddParam("OPC UA LAN 1.IP white list enabled",
                profile => profile.OpcUaSettingsViewModelLan1.WhiteListActiv,
                (profile, value) => profile.OpcUaSettingsViewModelLan1.WhiteListActiv = value);
            // There are five fixed address slots, IP1 to IP5, each with its own key. Adding a
            // sixth would need a new property and a new AddParam call.
            AddParam("OPC UA LAN 1.IP address 1",
                profile => profile.OpcUaSettingsViewModelLan1.IP1,
                (profile, value) => profile.OpcUaSettingsViewModelLan1.IP1 = value);
            AddParam("OPC UA LAN 1.IP address 2",
                profile => profile.OpcUaSettingsViewModelLan1.IP2,
                (profile, value) => profile.OpcUaSettingsViewModelLan1.IP2 = value);
            AddParam("OPC UA LAN 1.IP address 3",
                profile => profile.OpcUaSettingsViewModelLan1.IP3,
                (profile, value) => profile.OpcUaSettingsViewModelLan1.IP3 = value);
            AddParam("OPC UA LAN 1.IP address 4",
                profile => profile.OpcUaSettingsViewModelLan1.IP4,
                (profile, value) => profile.OpcUaSettingsViewModelLan1.IP4 = value);
            AddParam("OPC UA LAN 1.IP address 5",
                profile => profile.OpcUaSettingsViewModelLan1.IP5,
                (profile, value) => profile.OpcUaSettingsViewModelLan1.IP5 = value);
            // Uses the prefix "OPC UA credentials LAN 1" instead of "OPC UA LAN 1", even though it
            // reads the same view model. The key prefix therefore groups settings independently of
            // where they are stored.
            AddParam("OPC UA credentials LAN 1.Anonymous login",
                profile => profile.OpcUaSettingsViewModelLan1.AnonymousLogin,
                (profile, value) => profile.OpcUaSettingsViewModelLan1.AnonymousLogin = value);
            // The seven policy flags sit one level deeper, in OPCPoliciesViewModel. Each flag is
            // registered as its own parameter, so a caller can set any combination of them.
            AddParam("OPC UA security policies LAN 1.Sign & Encrypt - Aes256-Sha256-RsaPss",
                profile => profile.OpcUaSettingsViewModelLan1.OPCPoliciesViewModel.SignEncryptAes256Sha256RsaPss,
                (profile, value) => profile.OpcUaSettingsViewModelLan1.OPCPoliciesViewModel.SignEncryptAes256Sha256RsaPss = value);
            AddParam("OPC UA security policies LAN 1.Sign & Encrypt - Aes128-Sha256-RsaOaep",
                profile => profile.OpcUaSettingsViewModelLan1.OPCPoliciesViewModel.SignEncryptAes128Sha256RsaOaep,
                (profile, value) => profile.OpcUaSettingsViewModelLan1.OPCPoliciesViewModel.SignEncryptAes128Sha256RsaOaep = value);
            AddParam("OPC UA security policies LAN 1.Sign & Encrypt - Basic256Sha256",
                profile => profile.OpcUaSettingsViewModelLan1.OPCPoliciesViewModel.SignEncryptBasic256Sha256,
                (profile, value) => profile.OpcUaSettingsViewModelLan1.OPCPoliciesViewModel.SignEncryptBasic256Sha256 = value);
            AddParam("OPC UA security policies LAN 1.Sign - Aes256-Sha256-RsaPss",
                profile => profile.OpcUaSettingsViewModelLan1.OPCPoliciesViewModel.SignAes256Sha256RsaPss,
                (profile, value) => profile.OpcUaSettingsViewModelLan1.OPCPoliciesViewModel.SignAes256Sha256RsaPss = value);
            AddParam("OPC UA security policies LAN 1.Sign - Aes128-Sha256-RsaOaep",
                profile => profile.OpcUaSettingsViewModelLan1.OPCPoliciesViewModel.SignAes128Sha256RsaOaep,
                (profile, value) => profile.OpcUaSettingsViewModelLan1.OPCPoliciesViewModel.SignAes128Sha256RsaOaep = value);
            AddParam("OPC UA security policies LAN 1.Sign - Basic256Sha256",
                profile => profile.OpcUaSettingsViewModelLan1.OPCPoliciesViewModel.SignBasic256Sha256,
                (profile, value) => profile.OpcUaSettingsViewModelLan1.OPCPoliciesViewModel.SignBasic256Sha256 = value);
            // The label reads "Sign - None", but the property is simply None on the policies view
            // model.
            AddParam("OPC UA security policies LAN 1.Sign - None",
                profile => profile.OpcUaSettingsViewModelLan1.OPCPoliciesViewModel.None,
                (profile, value) => profile.OpcUaSettingsViewModelLan1.OPCPoliciesViewModel.None = value);

            // The LAN 2 block repeats LAN 1 line for line, changing only the number in the key and
            // the view model, OpcUaSettingsViewModelLan2. An entry added to one block needs its
            // twin in the other to keep the two key sets symmetric.
            AddParam("OPC UA LAN 2.Enabled",
                profile => profile.OpcUaSettingsViewModelLan2.ServiceEnabled,
                (profile, value) => profile.OpcUaSettingsViewModelLan2.ServiceEnabled = value);
            AddParam("OPC UA LAN 2.Port",
                profile => profile.OpcUaSettingsViewModelLan2.Port,
                (profile, value) => profile.OpcUaSettingsViewModelLan2.Port = value);
            AddParam("OPC UA LAN 2.IP white list enabled",
                profile => profile.OpcUaSettingsViewModelLan2.WhiteListActiv,
                (profile, value) => profile.OpcUaSettingsViewModelLan2.WhiteListActiv = value);
            AddParam("OPC UA LAN 2.IP address 1",
                profile => profile.OpcUaSettingsViewModelLan2.IP1,
                (profile, value) => profile.OpcUaSettingsViewModelLan2.IP1 = value);
            AddParam("OPC UA LAN 2.IP address 2",
                profile => profile.OpcUaSettingsViewModelLan2.IP2,
                (profile, value) => profile.OpcUaSettingsViewModelLan2.IP2 = value);
            AddParam("OPC UA LAN 2.IP address 3",
                profile => profile.OpcUaSettingsViewModelLan2.IP3,
                (profile, value) => profile.OpcUaSettingsViewModelLan2.IP3 = value);
            AddParam("OPC UA LAN 2.IP address 4",
                profile => profile.OpcUaSettingsViewModelLan2.IP4,
                (profile, value) => profile.OpcUaSettingsViewModelLan2.IP4 = value);
            AddParam("OPC UA LAN 2.IP address 5",
                profile => profile.OpcUaSettingsViewModelLan2.IP5,
                (profile, value) => profile.OpcUaSettingsViewModelLan2.IP5 = value);
            AddParam("OPC UA credentials LAN 2.Anonymous login",
                profile => profile.OpcUaSettingsViewModelLan2.AnonymousLogin,
                (profile, value) => profile.OpcUaSettingsViewModelLan2.AnonymousLogin = value);
            // These are the same seven policy flags as for LAN 1, read from
            // OpcUaSettingsViewModelLan2.OPCPoliciesViewModel.
            AddParam("OPC UA security policies LAN 2.Sign & Encrypt - Aes256-Sha256-RsaPss",
                profile => profile.OpcUaSettingsViewModelLan2.OPCPoliciesViewModel.SignEncryptAes256Sha256RsaPss,
                (profile, value) => profile.OpcUaSettingsViewModelLan2.OPCPoliciesViewModel.SignEncryptAes256Sha256RsaPss = value);
            AddParam("OPC UA security policies LAN 2.Sign & Encrypt - Aes128-Sha256-RsaOaep",
                profile => profile.OpcUaSettingsViewModelLan2.OPCPoliciesViewModel.SignEncryptAes128Sha256RsaOaep,
                (profile, value) => profile.OpcUaSettingsViewModelLan2.OPCPoliciesViewModel.SignEncryptAes128Sha256RsaOaep = value);
            AddParam("OPC UA security policies LAN 2.Sign & Encrypt - Basic256Sha256",
                profile => profile.OpcUaSettingsViewModelLan2.OPCPoliciesViewModel.SignEncryptBasic256Sha256,
                (profile, value) => profile.OpcUaSettingsViewModelLan2.OPCPoliciesViewModel.SignEncryptBasic256Sha256 = value);
            AddParam("OPC UA security policies LAN 2.Sign - Aes256-Sha256-RsaPss",
                profile => profile.OpcUaSettingsViewModelLan2.OPCPoliciesViewModel.SignAes256Sha256RsaPss,
                (profile, value) => profile.OpcUaSettingsViewModelLan2.OPCPoliciesViewModel.SignAes256Sha256RsaPss = value);
            AddParam("OPC UA security policies LAN 2.Sign - Aes128-Sha256-RsaOaep",
                profile => profile.OpcUaSettingsViewModelLan2.OPCPoliciesViewModel.SignAes128Sha256RsaOaep,
                (profile, value) => profile.OpcUaSettingsViewModelLan2.OPCPoliciesViewModel.SignAes128Sha256RsaOaep = value);
            AddParam("OPC UA security policies LAN 2.Sign - Basic256Sha256",
                profile => profile.OpcUaSettingsViewModelLan2.OPCPoliciesViewModel.SignBasic256Sha256,
                (profile, value) => profile.OpcUaSettingsViewModelLan2.OPCPoliciesViewModel.SignBasic256Sha256 = value);
            // This is the last registration, so the LAN 2 "Sign - None" key ends the table.
            AddParam("OPC UA security policies LAN 2.Sign - None",
                profile => profile.OpcUaSettingsViewModelLan2.OPCPoliciesViewModel.None,
                (profile, value) => profile.OpcUaSettingsViewModelLan2.OPCPoliciesViewModel.None = value);
        }
    }
}
