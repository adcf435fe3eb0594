/*
 * Converts an OPC service profile into a Dixon6 OPC service config. A new Dixon6 profile bound to
 * the target device receives the copied settings and is then written into a fresh default config,
 * which is returned.
 */
using System.ComponentModel.Composition;

using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using SeldaRen.Services.OPCService.Default.Profile;
using SeldaRen.Services.OPCService.Default.Profile.Groups;
using SeldaRen.Services.OPCService.Dixon6;
using SeldaRen.Services.OPCService.Dixon6.Profile;
using SeldaRen.Services.OPCService.Dixon6.Profile.Groups;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.CC.OPC_UA
{
    /// <summary>
    ///     OpcUa Transfer Definition
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class OpcUaTransferDefinition : AbstractTransferDefinition<Dixon6OPCServiceImpl, OPCServiceProfile>
    {
        /// <inheritdoc />
        public OpcUaTransferDefinition() : base(52)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon6OPCServiceImpl targetDevice, OPCServiceProfile source)
        {
            // EditorDeviceContext ties the new profile to targetDevice before any setting is
            // copied into it.
            var dixon6OpcServiceProfile = new Dixon6OPCServiceProfile {EditorDeviceContext = targetDevice};

            TransferSecurity(source.OpcSecuritySettingsViewModel, dixon6OpcServiceProfile.OpcSecuritySettingsViewModel);
            TransferGeneralSettings(source.OpcUaSettingsViewModel, dixon6OpcServiceProfile.OpcUaSettingsViewModel);

            //write
            var deviceConfig = dixon6OpcServiceProfile.CreateNewDefaultConfig();
            // WriteToContainer runs after both copy steps so that the config picks up the
            // transferred values rather than the ones the profile started with.
            dixon6OpcServiceProfile.WriteToContainer(deviceConfig);

            return deviceConfig;
        }
        
        // Security settings are not transferred
        private void TransferSecurity(OpcSettingsViewModel src, Dixon6OPCSettingsViewModel dest) { }
        
        /// <summary>
        /// Copies the enabled flag, the port, the whitelist flag and the five IP entries one to
        /// one. Every other property of dest keeps the value the new profile gave it.
        /// </summary>
        private void TransferGeneralSettings(OPCServiceSettingsViewModel src, OPCServiceSettingsViewModel dest)
        {
            dest.ServiceEnabled = src.ServiceEnabled;
            dest.Port = src.Port;
            dest.WhiteListActiv = src.WhiteListActiv;
            dest.IP1 = src.IP1;
            dest.IP2 = src.IP2;
            dest.IP3 = src.IP3;
            dest.IP4 = src.IP4;
            dest.IP5 = src.IP5;
        }
    }
}
