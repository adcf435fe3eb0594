/*
 * Converts an SMax ABV LF source profile into a Dixon6 monitor config by chaining three existing
 * converters: source to Dixon4, Dixon4 to Dixon5, then Dixon5 to Dixon6. Between hops, the config
 * profile manager rebuilds each intermediate device config as a profile, because the next
 * converter reads a profile. The same Dixon6 target device is passed to every hop.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibration;
using DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibrationLF;
using Dixon6MonitorModule;
using ElroNor.Profile.SMax.AbsoluteBearingVibration;
using ElroNor.Profile.SMax.AbsoluteBearingVibrationLF;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.SMax
{
	[Export(typeof(ITransferDefinition))]
	public class SMaxAbvLfTransferDefinition : AbstractSmaxTransferDefinition<MonitorSMaxAbvLfProfile, Dixon6MonitorSMaxAbvLfProfile>
	{
		/// <summary>
		/// Resolved from the service locator on the first read of Value, so the locator must be set
		/// up before the first transfer runs; later transfers reuse that instance.
		/// </summary>
		private readonly Lazy<IConfigProfileManager> _configProfileManager = new Lazy<IConfigProfileManager>(() => ServiceLocator.Current.GetInstance<IConfigProfileManager>());

		protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, MonitorSMaxAbvLfProfile source)
		{
			Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvLfTransferDefinition dixon5FirstConverter
				= new Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvLfTransferDefinition();

			// First hop; its config is rebuilt as a profile so the second converter can read it.
			AbstractConfigProfile dixon4Config
				= _configProfileManager.Value.CreateProfileFromConfig(dixon5FirstConverter.Transfer(targetDevice, source));

			Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxAbvLfTransferDefinition dixon5SecondConverter
				= new Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxAbvLfTransferDefinition();


			AbstractConfigProfile dixon5Config
				= _configProfileManager.Value.CreateProfileFromConfig(dixon5SecondConverter.Transfer(targetDevice, dixon4Config));

			Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxAbvLfTransferDefinition converterDixon6
				= new Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxAbvLfTransferDefinition();

			// The final hop's config is returned directly, with no rebuild into a profile.
			return converterDixon6.Transfer(targetDevice, dixon5Config);
		}
	}
}
