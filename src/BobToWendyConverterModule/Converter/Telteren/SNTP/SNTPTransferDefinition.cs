using System.ComponentModel.Composition;
using SyvaTec.Services.SNTPService;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using SeldaRen.Services.SNTPService.Profile;
using SeldaRen.Services.SNTPService.Profile.Groups;

namespace BobToWendyConverterModule.Converter.Telteren.SNTP
{
	/// <summary>
	/// Moves the Wendy time sync (SNTP) settings onto a Telteren SNTP service.
	/// </summary>
	[Export(typeof(ITransferDefinition))]
	public class SNTPTransferDefinition : AbstractTransferDefinition<SNTPServiceImpl, SNTPServiceProfile>
	{
		public SNTPTransferDefinition() : base(52)
		{
        }
		
        protected override IDeviceConfig TransferImpl(SNTPServiceImpl targetDevice, SNTPServiceProfile source)
		{
            // The Telteren profile type has the same name as the source type, so it is written
            // out in full.
            var destProfile = new SyvaTec.Services.SNTPService.Profile.SNTPServiceProfile();
			destProfile.EditorDeviceContext = targetDevice;

			TransferSettings(source.SNTPSettingsViewModel, destProfile.SNTPSettingsViewModel);
			
            // Settings that are not copied keep the Telteren default values of the new config.
            var config = destProfile.CreateNewDefaultConfig();
            destProfile.WriteToContainer(config);

            return config;
        }

        private void TransferSettings(SNTPSettingsViewModel src, SNTPSettingsViewModel dest)
		{
			dest.Enabled = src.Enabled;
			dest.IPAddress = src.IPAddress;
			dest.PortNo= src.PortNo;
            dest.UpdateInterval= src.UpdateInterval;
			dest.UpdateTime= src.UpdateTime;
        }
    }
}
