/*
 * Converts a Wendy SMax Abv profile into a Dixon monitor configuration. The imported manager wraps
 * the configuration from the Wendy to Zalmevan2 step into a profile and hands it to the Zalmevan2
 * to Dixon step, whose result is returned. The UM16 code comes from the SMax base class, so no
 * constructor is declared here.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.SMax.AbsoluteBearingVibration;
using FenbeRio;
using DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibration;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.WendyToDixon.SMax
{
	[Export(typeof(ITransferDefinition))]
	public class SMaxAbvTransferDefinition : AbstractSmaxTransferDefinition<WendyMonitorSMaxAbvProfile, MonitorSMaxAbvProfile>
	{
		/// <summary>
		/// Composition fills this field, and its value is read on each TransferImpl call.
		/// </summary>
		[Import]
		private Lazy<IConfigProfileManager> configProfileManager;

		protected override IDeviceConfig TransferImpl(DixonMonitorDevice targetDevice, WendyMonitorSMaxAbvProfile source)
		{
			// Only two steps are needed here: the Wendy to Zalmevan2 converter already yields the
			// generation the Dixon step expects.
			var definition = new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax.SMaxAbvTransferDefinition();
			var Zalmevan2Profile = configProfileManager.Value.CreateProfileFromConfig(definition.Transfer(targetDevice, source));
			var definition2 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxAbvTransferDefinition();		
			
			return definition2.Transfer(targetDevice, Zalmevan2Profile);
		}
	}
}
