/*
 * Converts an SMax ABV source profile into a Dixon6 monitor config in three chained hops: Dixon to
 * Dixon4, Dixon4 to Dixon5, and Dixon5 to Dixon6. The config profile manager turns each
 * intermediate config back into a profile before it is handed to the next converter. Each hop
 * receives the same target device.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibration;
using Dixon6MonitorModule;
using ElroNor.Profile;
using ElroNor.Profile.SMax.AbsoluteBearingVibration;
using ElroNor.Profile.SMax.AbsoluteBearingVibrationLF;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.SMax
{
	[Export(typeof(ITransferDefinition))]
	public class SMaxAbvTransferDefinition : AbstractSmaxTransferDefinition<MonitorSMaxAbvProfile, Dixon6MonitorSMaxAbvProfile>
	{
		/// <summary>
		/// Created lazily through the service locator, which must be configured before TransferImpl
		/// first reads Value.
		/// </summary>
		private readonly Lazy<IConfigProfileManager> _configProfileManager = new Lazy<IConfigProfileManager>(() => ServiceLocator.Current.GetInstance<IConfigProfileManager>());

		protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, MonitorSMaxAbvProfile source)
		{
			Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvTransferDefinition dixon4FirstConverter
				= new Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvTransferDefinition();

			// The output of the first hop is turned into a profile here; it is the input of the
			// Dixon4-to-Dixon5 step.
			AbstractConfigProfile dixon4Config
				= _configProfileManager.Value.CreateProfileFromConfig(dixon4FirstConverter.Transfer(targetDevice, source));

			Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxAbvTransferDefinition dixon5SecondConverter
				= new Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxAbvTransferDefinition();


			AbstractConfigProfile dixon5Config
				= _configProfileManager.Value.CreateProfileFromConfig(dixon5SecondConverter.Transfer(targetDevice, dixon4Config));

			Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxAbvTransferDefinition converterDixon6
				= new Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxAbvTransferDefinition();

			// Only the last hop's config leaves this method.
			return converterDixon6.Transfer(targetDevice, dixon5Config);
		}
	}
}
