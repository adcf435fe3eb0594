using System;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan.Speed;
using FenbeRio;
using System.ComponentModel.Composition;
using ZalmevanMonitorModule;
using Zalmevan2MonitorModule;
using BobToWendyConverterModule.Converter.ZalmevanToZalmevan2HW8.Speed;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.HW8.Zalmevan.Speed
{
	/// <summary>
	/// Diese Klasse transferiert das Profil des Typs <see cref="ZalmevanMonitorSpeedProfile"/> speziell für das <see cref="DixonHW8MonitorDevice"/>.
	/// </summary>
	[Export(typeof(ITransferDefinition))]
	internal class SpeedTransferDefinition : AbstractTransferDefinition<DixonHW8MonitorDevice, ZalmevanMonitorSpeedProfile>
	{
		[Import]
		private Lazy<IConfigProfileManager> configProfileManager;

		/// <summary>
		/// Registered under UM16Hw8Zalmevan, the code for Zalmevan speed sources going to HW8 units.
		/// </summary>
		public SpeedTransferDefinition():base((ushort)UMTypes.UM16Hw8Zalmevan)
		{
		}

		protected override IDeviceConfig TransferImpl(DixonHW8MonitorDevice targetDevice, ZalmevanMonitorSpeedProfile source)
		{
			var definition = new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2HW8.Speed.SpeedTransferDefinition();
			// The chain starts at Zalmevan because the source is already a Zalmevan profile, and the
			// result is wrapped for the HW8 speed step.
			var zalmevan2Profile = configProfileManager.Value.CreateProfileFromConfig(definition.Transfer(targetDevice, source));

			var definition2 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.HW8.Zalmevan2.HW8ToHW8_Speed.SpeedTransferDefinition();	
			
			return definition2.Transfer(targetDevice, zalmevan2Profile);
		}
	}
}
