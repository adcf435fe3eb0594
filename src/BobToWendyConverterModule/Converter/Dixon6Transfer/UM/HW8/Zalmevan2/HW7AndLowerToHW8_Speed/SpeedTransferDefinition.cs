/*
 * Converts a Zalmevan2 speed profile from hardware revision 7 or lower into an HW8 Dixon6 config
 * in two hops. The matching converter from the Dixon transfer tree produces an HW8 config, which
 * the config profile manager rebuilds as a profile. The HW8-to-HW8 Dixon6 speed converter then
 * produces the returned config.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2.Speed;
using DixonProfileModule.ProfileDixon.SpeedHW8;
using Dixon6MonitorModule;
using ElroNor.Profile.Speed;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Zalmevan2.HW7AndLowerToHW8_Speed
{
	[Export(typeof(ITransferDefinition))]
	class SpeedTransferDefinition : AbstractTransferDefinition<Dixon6HW8MonitorDevice, Zalmevan2MonitorSpeedProfile>
	{
		/// <summary>
		/// Filled by MEF import during composition and resolved on the first read of Value.
		/// </summary>
		[Import]
		private Lazy<IConfigProfileManager> _configProfileManager;

		/// <summary>
		/// Priority 77, as the other HW8 definitions from an older card (HW8 to HW8 takes 76); the
		/// profile manager takes the definition of highest priority.
		/// </summary>
		public SpeedTransferDefinition() : base(77) { }

		protected override IDeviceConfig TransferImpl(Dixon6HW8MonitorDevice targetDevice, Zalmevan2MonitorSpeedProfile source)
		{
			DixonTransfer.UM.HW8.Zalmevan2.HW7AndLowerToHW8_Speed.SpeedTransferDefinition firstConverter
				= new DixonTransfer.UM.HW8.Zalmevan2.HW7AndLowerToHW8_Speed.SpeedTransferDefinition();
			// The first hop's config is rebuilt as a profile because the second converter reads a
			// profile.
			var dixon4Profile = _configProfileManager.Value.CreateProfileFromConfig(firstConverter.Transfer(targetDevice, source));

			Dixon6Transfer.UM.HW8.Dixon.HW8ToHW8_Speed.SpeedTransferDefinition second
				= new Dixon6Transfer.UM.HW8.Dixon.HW8ToHW8_Speed.SpeedTransferDefinition();
			// The same HW8 target device is used for both hops.
			return second.Transfer(targetDevice, dixon4Profile);
		}
	}
}
