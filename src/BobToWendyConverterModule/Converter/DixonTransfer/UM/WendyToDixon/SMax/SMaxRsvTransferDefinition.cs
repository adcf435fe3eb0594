/*
 * Converts a Wendy SMax Rsv profile into a Dixon monitor configuration in two steps, Wendy to
 * Zalmevan2 and then Zalmevan2 to Dixon, with no Zalmevan stage between them. The class declares
 * no constructor, so AbstractSmaxTransferDefinition sets the UM16 code.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.SMax.RelativShaftVibration;
using FenbeRio;
using DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibration;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.WendyToDixon.SMax
{
	[Export(typeof(ITransferDefinition))]
	public class SMaxRsvTransferDefinition : AbstractSmaxTransferDefinition<WendyMonitorSMaxRsvProfile, MonitorSMaxRsvProfile>
	{
		[Import]
		private Lazy<IConfigProfileManager> configProfileManager;

		protected override IDeviceConfig TransferImpl(DixonMonitorDevice targetDevice, WendyMonitorSMaxRsvProfile source)
		{
			// The first step turns the Wendy profile into a Zalmevan2 configuration, which is
			// wrapped as a profile for the next step.
			var definition = new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax.SMaxRsvTransferDefinition();
			var Zalmevan2Profile = configProfileManager.Value.CreateProfileFromConfig(definition.Transfer(targetDevice, source));
			var definition2 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxRsvTransferDefinition();		
			
			// The Dixon step's result is returned as the final configuration and is not wrapped
			// into a profile.
			return definition2.Transfer(targetDevice, Zalmevan2Profile);
		}
	}
}
