/*
 * Converts an SMax RSV LF source profile into a Dixon6 monitor config through the Dixon4 and
 * Dixon5 converters in turn. After each of the first two hops, the config profile manager rebuilds
 * the config as a profile for the next converter, and the third hop's config is returned. All
 * three hops use the same target device.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibrationLF;
using Dixon6MonitorModule;
using ElroNor.Profile.SMax.AbsoluteBearingVibrationLF;
using ElroNor.Profile.SMax.RelativeShaftVibrationLF;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.SMax
{
	[Export(typeof(ITransferDefinition))]
	public class SMaxRsvLfTransferDefinition : AbstractSmaxTransferDefinition<MonitorSMaxRsvLfProfile, Dixon6MonitorSMaxRsvLfProfile>
	{
		/// <summary>
		/// Looked up from the service locator only when Value is first read.
		/// </summary>
		private readonly Lazy<IConfigProfileManager> _configProfileManager = new Lazy<IConfigProfileManager>(() => ServiceLocator.Current.GetInstance<IConfigProfileManager>());

		protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, MonitorSMaxRsvLfProfile source)
		{
			Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvLfTransferDefinition dixon4FirstConverter
				= new Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvLfTransferDefinition();

			// dixon5Config receives the first hop's result, the Dixon4 stage, rebuilt as a
			// profile.
			AbstractConfigProfile dixon5Config
				= _configProfileManager.Value.CreateProfileFromConfig(dixon4FirstConverter.Transfer(targetDevice, source));

			Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxRsvLfTransferDefinition dixon5SecondConverter
				= new Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxRsvLfTransferDefinition();


			// dixon6Config holds the Dixon4-to-Dixon5 result as a profile, the input of the final
			// hop.
			AbstractConfigProfile dixon6Config
				= _configProfileManager.Value.CreateProfileFromConfig(dixon5SecondConverter.Transfer(targetDevice, dixon5Config));

			Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxRsvLfTransferDefinition converterDixon6
				= new Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxRsvLfTransferDefinition();

			return converterDixon6.Transfer(targetDevice, dixon6Config);
		}
	}
}
