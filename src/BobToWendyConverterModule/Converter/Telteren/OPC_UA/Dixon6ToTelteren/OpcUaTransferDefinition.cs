/*
 * Builds a Telteren OPC UA config from a Dixon6 OPC service profile. A new Telteren profile is
 * tied to the target service, and the security and general settings are written into its Lan1
 * settings view model. The profile is then written into a fresh default config, which is returned.
 */
using System.ComponentModel.Composition;
using SyvaTec.Services.OPCService;
using CommonDeviceInterfaces.Device;
using SeldaRen.Services.OPCService.Default.Profile.Groups;
using SeldaRen.Services.OPCService.Dixon6.Profile;
using SeldaRen.Services.OPCService.Dixon6.Profile.Groups;
using CommonDeviceInterface.Profile;

namespace BobToWendyConverterModule.Converter.Telteren.OPC_UA.Dixon6ToTelteren
{
	/// <summary>
	/// Moves the Dixon6 OPC UA service profile onto a Telteren OPC service. Only the security step
	/// differs from the default variant.
	/// </summary>
	[Export(typeof(ITransferDefinition))]
	public class OpcUaTransferDefinition : AbstractTransferDefinition<OPCServiceImpl, Dixon6OPCServiceProfile>
	{
		public OpcUaTransferDefinition() : base(52)
		{
		}

		protected override IDeviceConfig TransferImpl(OPCServiceImpl targetDevice, Dixon6OPCServiceProfile source)
		{
            var destProfile = new SyvaTec.Services.OPCService.Profile.OPCServiceProfile();
			destProfile.EditorDeviceContext = targetDevice;

			// Both steps write to the same Lan1 view model but set different properties, so their
			// order does not change the result.
			TransferSecurity(source.OpcSecuritySettingsViewModel, destProfile.OpcUaSettingsViewModelLan1);
			TransferGeneralSettings(source.OpcUaSettingsViewModel, destProfile.OpcUaSettingsViewModelLan1);

			var config = destProfile.CreateNewDefaultConfig();
            destProfile.WriteToContainer(config);

            return config;
        }

		/// <summary>
		/// The source security settings are not read: every converted profile gets AnonymousLogin
		/// set to true, whatever the Dixon6 source held.
		/// </summary>
		private void TransferSecurity(Dixon6OPCSettingsViewModel src, SyvaTec.Services.OPCService.Profile.Groups.OPCServiceSettingsViewModel dest)
		{
			// Type of Authentication. Telteren only supports anonymous login atm.
			dest.AnonymousLogin = true;
        }

		private void TransferGeneralSettings(OPCServiceSettingsViewModel src, SyvaTec.Services.OPCService.Profile.Groups.OPCServiceSettingsViewModel dest)
		{
			// ServiceEnabled, Port, the whitelist flag and the five IP slots are copied one to
			// one.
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
