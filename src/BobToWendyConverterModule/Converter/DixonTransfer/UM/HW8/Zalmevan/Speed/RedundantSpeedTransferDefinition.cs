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
	/// Diese Klasse transferiert das Profil des Typs <see cref="ZalmevanMonitorSpeedProfileRedundant"/> speziell für das <see cref="DixonHW8MonitorDevice"/>.
	/// </summary>
	[Export(typeof(ITransferDefinition))]
	internal class RedundantSpeedTransferDefinition : AbstractTransferDefinition<DixonHW8MonitorDevice, ZalmevanMonitorSpeedProfileRedundant>
	{
		[Import]
		private Lazy<IConfigProfileManager> configProfileManager;

		/// <summary>
		/// UM16Hw8Zalmevan separates this Zalmevan-source route from the Wendy-source HW8 definition,
		/// which has the same target device.
		/// </summary>
		public RedundantSpeedTransferDefinition() : base((ushort)UMTypes.UM16Hw8Zalmevan)
		{
		}

		protected override IDeviceConfig TransferImpl(DixonHW8MonitorDevice targetDevice, ZalmevanMonitorSpeedProfileRedundant source)
		{			
			var definition = new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2HW8.Speed.RedundantSpeedTransferDefinition();
			// The source is already a Zalmevan profile, so the Wendy step is skipped and the chain
			// starts at Zalmevan to Zalmevan2 HW8.
			var zalmevan2Profile = configProfileManager.Value.CreateProfileFromConfig(definition.Transfer(targetDevice, source));

			var definition2 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.HW8.Zalmevan2.HW8ToHW8_Speed.RedundantSpeedTransferDefinition();	

			return definition2.Transfer(targetDevice, zalmevan2Profile);
		}
	}
}
