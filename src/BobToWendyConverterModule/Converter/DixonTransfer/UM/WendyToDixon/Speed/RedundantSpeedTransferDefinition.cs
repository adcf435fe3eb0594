using System;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.Speed;
using FenbeRio;
using System.ComponentModel.Composition;
using ZalmevanMonitorModule;
using Zalmevan2MonitorModule;
using BobToWendyConverterModule.Converter.WendyToZalmevan.Speed;
using BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Speed;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.WendyToDixon.Speed
{
	/// <summary>
	/// Diese Klasse transferiert das Profil des Typs <see cref="WendyMonitorSpeedProfileRedundant"/> speziell für das <see cref="DixonMonitorDevice"/>.
	/// </summary>
	[Export(typeof(ITransferDefinition))]
	internal class RedundantSpeedTransferDefinition : AbstractTransferDefinition<DixonMonitorDevice, WendyMonitorSpeedProfileRedundant>
	{
		[Import]
		private Lazy<IConfigProfileManager> configProfileManager;

		/// <summary>
		/// The UM16 code passed to the base constructor ties this definition to the standard target
		/// unit; the HW8 variants use their own codes.
		/// </summary>
		public RedundantSpeedTransferDefinition() : base((ushort)UMTypes.UM16)
		{
		}

		protected override IDeviceConfig TransferImpl(DixonMonitorDevice targetDevice, WendyMonitorSpeedProfileRedundant source)
		{
			var definition = new global::BobToWendyConverterModule.Converter.WendyToZalmevan.Speed.RedundantSpeedTransferDefinition();
			// Each step's result is turned back into a profile, because the next definition takes
			// a profile as its source and not a raw device configuration.
			var zalmevanProfile = configProfileManager.Value.CreateProfileFromConfig(definition.Transfer(targetDevice, source));
			var definition2 = new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Speed.RedundantSpeedTransferDefinition();
			var Zalmevan2Profile = configProfileManager.Value.CreateProfileFromConfig(definition2.Transfer(targetDevice, zalmevanProfile));
			// The steps run in a fixed order, Wendy to Zalmevan to Zalmevan2 to Dixon, and each one
			// consumes the previous step's output.
			var definition3 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Speed.RedundantSpeedTransferDefinition();			

			return definition3.Transfer(targetDevice, Zalmevan2Profile);
		}
	}
}
