using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.SMax.AbsoluteBearingVibrationLF;
using FenbeRio;
using DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibrationLF;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.WendyToDixon.SMax
{
	[Export(typeof(ITransferDefinition))]
	public class SMaxAbvLfTransferDefinition : AbstractSmaxTransferDefinition<WendyMonitorSMaxAbvLfProfile, MonitorSMaxAbvLfProfile>
	{
		[Import]
		private Lazy<IConfigProfileManager> configProfileManager;

		protected override IDeviceConfig
			TransferImpl(DixonMonitorDevice targetDevice, WendyMonitorSMaxAbvLfProfile source)
		{
			// SMax profiles skip Zalmevan and go straight from Wendy to Zalmevan2, so this chain has
			// two steps instead of three.
			var definition = new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax.SMaxAbvLfTransferDefinition();
			var Zalmevan2Profile = configProfileManager.Value.CreateProfileFromConfig(definition.Transfer(targetDevice, source));
			// The Zalmevan2 profile built above is the only input the Dixon step receives.
			var definition2 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxAbvLfTransferDefinition();		
			
			return definition2.Transfer(targetDevice, Zalmevan2Profile);
		}
	}
}
