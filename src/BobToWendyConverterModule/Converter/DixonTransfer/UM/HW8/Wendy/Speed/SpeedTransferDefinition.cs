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
using BobToWendyConverterModule.Converter.ZalmevanToZalmevan2HW8.Speed;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.HW8.Wendy.Speed
{
	/// <summary>
	/// Diese Klasse transferiert das Profil des Typs <see cref="WendyMonitorSpeedProfile"/> speziell für das <see cref="DixonHW8MonitorDevice"/>.
	/// </summary>
	[Export(typeof(ITransferDefinition))]
	internal class SpeedTransferDefinition : AbstractTransferDefinition<DixonHW8MonitorDevice, WendyMonitorSpeedProfile>
	{
		[Import]
		private Lazy<IConfigProfileManager> configProfileManager;

		/// <summary>
		/// UM16Hw8 picks this definition for HW8 targets whose source is a Wendy speed profile.
		/// </summary>
		public SpeedTransferDefinition():base((ushort)UMTypes.UM16Hw8)
		{
		}

		protected override IDeviceConfig TransferImpl(DixonHW8MonitorDevice targetDevice, WendyMonitorSpeedProfile source)
		{	
			var definition = new global::BobToWendyConverterModule.Converter.WendyToZalmevan.Speed.SpeedTransferDefinition();
			var zalmevanProfile = configProfileManager.Value.CreateProfileFromConfig(definition.Transfer(targetDevice, source));
			// The HW8 variant of the Zalmevan to Zalmevan2 step is required so the result fits the
			// HW8 Dixon converter.
			var definition2 = new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2HW8.Speed.SpeedTransferDefinition();
			var Zalmevan2Profile = configProfileManager.Value.CreateProfileFromConfig(definition2.Transfer(targetDevice, zalmevanProfile));
			var definition3 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.HW8.Zalmevan2.HW8ToHW8_Speed.SpeedTransferDefinition();		
			
			return definition3.Transfer(targetDevice, Zalmevan2Profile);
		}
	}
}
