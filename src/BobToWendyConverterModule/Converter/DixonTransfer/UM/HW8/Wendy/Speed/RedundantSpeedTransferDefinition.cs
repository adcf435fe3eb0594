/*
 * Converts a redundant Wendy speed profile into a configuration for the HW8 Dixon monitor by
 * chaining three step definitions: Wendy to Zalmevan, Zalmevan to Zalmevan2 for HW8, and Zalmevan2
 * HW8 to HW8. Between steps, the imported profile manager wraps each step's configuration into a
 * profile, which becomes the next step's source. The class is exported as an ITransferDefinition
 * for composition.
 */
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
	/// Diese Klasse transferiert das Profil des Typs <see cref="WendyMonitorSpeedProfileRedundant"/> speziell für das <see cref="DixonHW8MonitorDevice"/>.
	/// </summary>
	[Export(typeof(ITransferDefinition))]
	internal class RedundantSpeedTransferDefinition : AbstractTransferDefinition<DixonHW8MonitorDevice, WendyMonitorSpeedProfileRedundant>
	{
		/// <summary>
		/// Composition fills this field, and TransferImpl reads its value, so the manager must be
		/// composed before any transfer runs.
		/// </summary>
		[Import]
		private Lazy<IConfigProfileManager> configProfileManager;

		public RedundantSpeedTransferDefinition() : base((ushort)UMTypes.UM16Hw8)
		{
		}

		protected override IDeviceConfig TransferImpl(DixonHW8MonitorDevice targetDevice, WendyMonitorSpeedProfileRedundant source)
		{
			var definition = new global::BobToWendyConverterModule.Converter.WendyToZalmevan.Speed.RedundantSpeedTransferDefinition();
			var zalmevanProfile = configProfileManager.Value.CreateProfileFromConfig(definition.Transfer(targetDevice, source));
			// The HW8-specific Zalmevan to Zalmevan2 converter must be used here; the standard one
			// targets the non-HW8 chain.
			var definition2 = new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2HW8.Speed.RedundantSpeedTransferDefinition();
			var Zalmevan2Profile = configProfileManager.Value.CreateProfileFromConfig(definition2.Transfer(targetDevice, zalmevanProfile));
			var definition3 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.HW8.Zalmevan2.HW8ToHW8_Speed.RedundantSpeedTransferDefinition();
			
			// The last step's configuration is returned as is and is not wrapped into a profile.
			return definition3.Transfer(targetDevice, Zalmevan2Profile);
		}
	}
}
