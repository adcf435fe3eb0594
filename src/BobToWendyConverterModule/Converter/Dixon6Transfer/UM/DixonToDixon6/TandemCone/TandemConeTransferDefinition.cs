/*
 * Converts a Dixon tandem cone profile into a Dixon6 config in two hops. The Dixon4 tandem cone
 * converter runs first, and its config is rebuilt as a profile by the config profile manager. The
 * Dixon4-to-Dixon6 converter then turns that profile into the returned config.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonProfileModule.ProfileDixon.DistStatCombined.Cone;
using DixonProfileModule.ProfileDixon.Speed;
using Dixon6MonitorModule;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.TandemCone
{
	[Export(typeof(ITransferDefinition))]
	public class TandemConeTransferDefinition : AbstractTransferDefinition<Dixon6MonitorDevice, MonitorTandemConeProfile>
	{
		/// <summary>
		/// Set by MEF import when this instance is composed; TransferImpl reads it through Value.
		/// </summary>
		[Import]
		private Lazy<IConfigProfileManager> _configProfileManager;

		/// <summary>
		/// Passes 70 to the base constructor.
		/// </summary>
		public TandemConeTransferDefinition() : base(70) { }

		protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, MonitorTandemConeProfile source)
		{
			Dixon4Transfer.UM.DixonToDixon4.TandemCone.TandemConeTransferDefinition firstConverter
				= new Dixon4Transfer.UM.DixonToDixon4.TandemCone.TandemConeTransferDefinition();
			var dixon4Profile = _configProfileManager.Value.CreateProfileFromConfig(firstConverter.Transfer(targetDevice, source));

			Dixon6Transfer.UM.Dixon4ToDixon6.TandemCone.TandemConeTransferDefinition second
				= new Dixon6Transfer.UM.Dixon4ToDixon6.TandemCone.TandemConeTransferDefinition();
			// Both hops receive the same Dixon6 target device.
			return second.Transfer(targetDevice, dixon4Profile);
		}
	}
}
