using System;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.AbsoluteShaftVibration;
using FenbeRio;
using System.ComponentModel.Composition;
using BobToWendyConverterModule.Converter.WendyToZalmevan2.AbsoluteShaftVibration;
using BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.AbsoluteShaftVibration;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.WendyToDixon.AbsoluteShaftVibration
{
	/// <summary>
	/// Diese Klasse transferiert das Profil des Typs <see cref="AbsoluteShaftVibrationProfile"/> speziell für das <see cref="DixonMonitorDevice"/>.
	/// </summary>
	[Export(typeof(ITransferDefinition))]
	internal class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<DixonMonitorDevice, AbsoluteShaftVibrationProfile>
	{
		[Import]
		private Lazy<IConfigProfileManager> configProfileManager;

		/// <summary>
		/// UM16 registers this definition for the standard unit only.
		/// </summary>
		public AbsoluteShaftVibrationTransferDefinition()
			: base((ushort)UMTypes.UM16)
		{
		}

		protected override IDeviceConfig TransferImpl(DixonMonitorDevice targetDevice, AbsoluteShaftVibrationProfile source)
		{
	
			var definition1 = new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
			// The source goes straight to Zalmevan2, skipping Zalmevan, and is then turned into a
			// profile for the Dixon step.
			var Zalmevan2Profile = configProfileManager.Value.CreateProfileFromConfig(definition1.Transfer(targetDevice, source));
		
			
					
			var definition = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
			// The device configuration from this step is the method's result.
			return definition.Transfer(targetDevice, Zalmevan2Profile);
		}
	}
}
