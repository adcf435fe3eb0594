using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.SMax.RelativShaftVibrationLF;
using FenbeRio;
using DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibrationLF;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.WendyToDixon.SMax
{
	[Export(typeof(ITransferDefinition))]
	public class SMaxRsvLfTransferDefinition : AbstractSmaxTransferDefinition<WendyMonitorSMaxRsvLfProfile, MonitorSMaxRsvLfProfile>
	{
		[Import]
		private Lazy<IConfigProfileManager> configProfileManager;

		protected override IDeviceConfig TransferImpl(DixonMonitorDevice targetDevice, WendyMonitorSMaxRsvLfProfile source)
		{
			// As with the other SMax kinds, Zalmevan is skipped and the chain goes Wendy, Zalmevan2,
			// Dixon.
			var definition = new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax.SMaxRsvLfTransferDefinition();
			var Zalmevan2Profile = configProfileManager.Value.CreateProfileFromConfig(definition.Transfer(targetDevice, source));
			// The Dixon step takes the Zalmevan2 profile made from the first step's configuration.
			var definition2 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxRsvLfTransferDefinition();		
			
			return definition2.Transfer(targetDevice, Zalmevan2Profile);
		}
	}
}
