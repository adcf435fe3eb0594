using System;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.Speed;
using FenbeRio;
using System.ComponentModel.Composition;
using ZalmevanMonitorModule;
using Zalmevan2MonitorModule;
using BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Speed;
using BobToWendyConverterModule.Converter.WendyToZalmevan.Speed;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.WendyToDixon.Speed
{
	/// <summary>
	/// Diese Klasse transferiert das Profil des Typs <see cref="WendyMonitorSpeedProfile"/> speziell für das <see cref="DixonMonitorDevice"/>.
	/// </summary>
	[Export(typeof(ITransferDefinition))]
	internal class SpeedTransferDefinition : AbstractTransferDefinition<DixonMonitorDevice, WendyMonitorSpeedProfile>
	{
		[Import]
		private Lazy<IConfigProfileManager> configProfileManager;

		/// <summary>
		/// Registered under UM16, so this covers only the standard unit and not HW8.
		/// </summary>
		public SpeedTransferDefinition():base((ushort)UMTypes.UM16)
		{
		}

		protected override IDeviceConfig TransferImpl(DixonMonitorDevice targetDevice, WendyMonitorSpeedProfile source)
		{
			var definition = new global::BobToWendyConverterModule.Converter.WendyToZalmevan.Speed.SpeedTransferDefinition();
			// The intermediate configuration is wrapped into a profile so the Zalmevan to Zalmevan2
			// step can read it as its source.
			var zalmevanProfile = configProfileManager.Value.CreateProfileFromConfig(definition.Transfer(targetDevice, source));
			var definition2 = new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Speed.SpeedTransferDefinition();
			var Zalmevan2Profile = configProfileManager.Value.CreateProfileFromConfig(definition2.Transfer(targetDevice, zalmevanProfile));
			// The last step returns the target device configuration directly, so no profile is
			// built from it here.
			var definition3 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Speed.SpeedTransferDefinition();		
			
			return definition3.Transfer(targetDevice, Zalmevan2Profile);
		}
	}
}
