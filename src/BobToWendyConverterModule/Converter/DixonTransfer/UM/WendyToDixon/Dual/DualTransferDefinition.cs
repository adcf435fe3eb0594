/*
 * Converts a Wendy dual profile into a Dixon monitor configuration in three chained steps: Wendy
 * to Zalmevan, Zalmevan to Zalmevan2, and Zalmevan2 to Dixon. After each of the first two steps,
 * the imported profile manager wraps the returned configuration into a profile so the next step
 * can take it as its source, and the last step's result is returned directly.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using FenbeRio;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.WendyToDixon.Dual
{
	/// <summary>
	/// Diese Klasse transferiert das Profil des Typs <see cref="WendyMonitorDualProfile"/> speziell für das <see cref="DixonMonitorDevice"/>.
	/// </summary>
	[Export(typeof(ITransferDefinition))]
	internal class DualTransferDefinition : AbstractTransferDefinition<DixonMonitorDevice, WendyMonitorDualProfile>
	{
		[Import]
		private Lazy<IConfigProfileManager> configProfileManager;
		/// <summary>
		/// Passes UM16, the same code used by the other Wendy to Dixon definitions that are not
		/// HW8.
		/// </summary>
		public DualTransferDefinition():base((ushort)UMTypes.UM16)
		{
		}

		protected override IDeviceConfig TransferImpl(DixonMonitorDevice targetDevice, WendyMonitorDualProfile source)
		{
			var definition = new global::BobToWendyConverterModule.Converter.WendyToZalmevan.Dual.DualTransferDefinition();
			var zalmevanProfile = configProfileManager.Value.CreateProfileFromConfig(definition.Transfer(targetDevice, source));
			
			var definition2 = new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Dual.DualTransferDefinition();
			var Zalmevan2Profile = configProfileManager.Value.CreateProfileFromConfig(definition2.Transfer(targetDevice, zalmevanProfile));

			var definition3 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Dual.DualTransferDefinition();			
			
			return definition3.Transfer(targetDevice, Zalmevan2Profile);
		}
	}
}
