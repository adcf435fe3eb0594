/*
 * Builds a Telteren OPC UA config from a default Dixon OPC service profile. It copies the
 * anonymous login flag and the general service settings into the Lan1 settings view model of a new
 * Telteren profile, then writes that profile into a fresh default config.
 */
using System.ComponentModel.Composition;
using SyvaTec.Services.OPCService;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using SeldaRen.Services.OPCService.Default.Profile;
using SeldaRen.Services.OPCService.Default.Profile.Groups;

namespace BobToWendyConverterModule.Converter.Telteren.OPC_UA.DixonToTelteren
{
    /// <summary>
    /// Moves the default (Dixon) OPC UA service profile onto a Telteren OPC service.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class OpcUaTransferDefinition : AbstractTransferDefinition<OPCServiceImpl, OPCServiceProfile>
    {
        public OpcUaTransferDefinition() : base(52)
        {
        }

        protected override IDeviceConfig TransferImpl(OPCServiceImpl targetDevice, OPCServiceProfile source)
        {
            var destProfile = new SyvaTec.Services.OPCService.Profile.OPCServiceProfile();
            destProfile.EditorDeviceContext = targetDevice;

            // The security and general steps set different properties of the same Lan1 view model,
            // so either order gives the same profile.
            TransferSecurity(source.OpcSecuritySettingsViewModel, destProfile.OpcUaSettingsViewModelLan1);
            TransferGeneralSettings(source.OpcUaSettingsViewModel, destProfile.OpcUaSettingsViewModelLan1);

            var config = destProfile.CreateNewDefaultConfig();
            destProfile.WriteToContainer(config);

            return config;
        }

        private void TransferSecurity(OpcSettingsViewModel src, SyvaTec.Services.OPCService.Profile.Groups.OPCServiceSettingsViewModel dest)
        {
            // Unlike the Dixon6 variant, this takes the flag from the source, so a source with
            // anonymous login off gives a Telteren profile with it off.
            dest.AnonymousLogin = src.AnonymousLogin;
        }

        private void TransferGeneralSettings(OPCServiceSettingsViewModel src, SyvaTec.Services.OPCService.Profile.Groups.OPCServiceSettingsViewModel dest)
        {
            // ServiceEnabled, Port, the whitelist flag and the five IP slots are copied one to
            // one; anything else on the Lan1 view model keeps its default.
            dest.ServiceEnabled = src.ServiceEnabled;
            dest.Port = src.Port;
            dest.WhiteListActiv= src.WhiteListActiv;
            dest.IP1 = src.IP1;
            dest.IP2 = src.IP2;
            dest.IP3 = src.IP3;
            dest.IP4 = src.IP4;
            dest.IP5 = src.IP5;
        }
    }
}
