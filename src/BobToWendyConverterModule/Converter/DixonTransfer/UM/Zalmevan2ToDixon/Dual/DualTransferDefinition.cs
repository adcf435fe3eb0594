/*
 * Converts a Zalmevan2 dual profile, which has two independent channels, into a Dixon dual monitor
 * configuration. For each source channel it first picks a Dixon part factory that matches the
 * channel's runtime type, because the Dixon profile is built from those two factories. After the
 * basic settings and digital inputs are copied, each channel goes through a type dispatch to a
 * per-kind Transfer overload. The overloads for eccentricity, vibration and DistStat channels copy
 * the sensor input, measurement, analog output and digital output, and then the bypass flag. Both
 * channels write into one shared DigitalOutputMapping, told apart by part 1 or 2.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2;
using CommonProfileModule.ProfileZalmevan2.Dual.AbsoluteBearingVibration;
using CommonProfileModule.ProfileZalmevan2.Dual.AbsoluteBearingVibrationLF;
using CommonProfileModule.ProfileZalmevan2.Dual.DistStat;
using CommonProfileModule.ProfileZalmevan2.Dual.DynamicPressure;
using CommonProfileModule.ProfileZalmevan2.Dual.Eccentricity;
using CommonProfileModule.ProfileZalmevan2.Dual.RelativeShaftVibration;
using CommonProfileModule.ProfileZalmevan2.Dual.RelativeShaftVibrationLF;
using CommonProfileModule.ProfileZalmevan2.Dual.ShaftBending;
using CommonProfileModule.Profile.Dual.NoFunction;
using FenbeRio;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibration;
using DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibrationLF;
using DixonProfileModule.ProfileDixon.Dual.DistStat;
using DixonProfileModule.ProfileDixon.Dual.DynamicPressure;
using DixonProfileModule.ProfileDixon.Dual.Eccentricity;
using DixonProfileModule.ProfileDixon.Dual.NoFunction;
using DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibration;
using DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibrationLF;
using DixonProfileModule.ProfileDixon.Dual.ShaftBending;
using System.ComponentModel.Composition;
using WendyBaseInterface.WendyProfil;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Dual
{
	/// <summary>
	/// Exported through MEF as an ITransferDefinition, so it is found by composition; it maps a
	/// Zalmevan2 dual profile onto a Dixon monitor dual profile.
	/// </summary>
	[Export(typeof(ITransferDefinition))]
	public class DualTransferDefinition : AbstractTransferDefinition<DixonMonitorDevice,
		Zalmevan2MonitorDualProfile>
	{
		public DualTransferDefinition()
			: base(35)
		{
		}

		protected override IDeviceConfig TransferImpl(DixonMonitorDevice targetDevice, Zalmevan2MonitorDualProfile source)
		{
			// The factories must exist before the target profile does, because its constructor
			// takes them. This makes each Dixon channel the same kind as its source channel.
			var sourceInput1Part = GetSingleChannelPartFactory(source.Input1);
			var sourceInput2Part = GetSingleChannelPartFactory(source.Input2);
			var targetProfile = new DixonMonitorDualProfile(sourceInput1Part, sourceInput2Part)
			{
				EditorDeviceContext = targetDevice
			};

			// The as cast yields null when the source digital input is not the Zalmevan2 type, and
			// that null is passed to both helper calls that follow.
			var zalmevan2DigitalIn = source.DigitalIn as Zalmevan2DigitalInViewModel;
			Zalmevan2ToDixonTransferHelper.Transfer(source.BasicSetting, zalmevan2DigitalIn, targetProfile.BasicSetting);
			Zalmevan2ToDixonTransferHelper.Transfer(zalmevan2DigitalIn, targetProfile.DigitalIn);
			// Channel 1 uses part 1 and channel 2 uses part 2 in the shared mapping and in the
			// bypass transfer.
			Transfer(source.Input1, targetProfile.Input1, targetProfile.DigitalOutputMapping, 1);
			Transfer(source.Input2, targetProfile.Input2, targetProfile.DigitalOutputMapping, 2);

			var target = targetProfile.CreateNewDefaultConfig();
			targetProfile.WriteToContainer(target);

			return target;
		}

		/// <summary>
		/// Picks the Dixon part factory that matches the runtime type of a Zalmevan2 channel. The
		/// order of the checks only matters if one listed type derives from another.
		/// </summary>
		private AbstractCommonSingleChannelPartFactory GetSingleChannelPartFactory(
			AbstractSingleChannelPart input)
		{
			// The event aggregator is resolved from the global service locator on every call and
			// handed to each factory, except the no-function one.
			var eventAggregator = CommonServiceLocator.ServiceLocator.Current.GetInstance<Prism.Events.IEventAggregator>();

			if (input is CommonProfileModule.ProfileZalmevan2.Dual.DistStat.DistStatSingleChannelPart)
			{
				return new DixonProfileModule.ProfileDixon.Dual.DistStat.DistStatSingleChannelPartFactory(eventAggregator);
			}

			if (input is Zalmevan2AbsoluteBearingVibrationLFSingleChannelPart)
			{
				return new AbsoluteBearingVibrationLFSingleChannelPartFactory(eventAggregator);
			}

			if (input is Zalmevan2AbsoluteBearingVibrationSingleChannelPart)
			{
				return new AbsoluteBearingVibrationSingleChannelPartFactory(eventAggregator);
			}

			if (input is Zalmevan2RelativeShaftVibrationSingleChannelPart)
			{
				return new RelativeShaftVibrationSingleChannelPartFactory(eventAggregator);
			}

			if (input is Zalmevan2RelativeShaftVibrationLFSingleChannelPart)
			{
				return new RelativeShaftVibrationLFSingleChannelPartFactory(eventAggregator);
			}

			if (input is CommonProfileModule.ProfileZalmevan2.Dual.Eccentricity.EccentricitySingleChannelPart)
			{
				return new DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPartFactory(eventAggregator);
			}

			if (input is CommonProfileModule.ProfileZalmevan2.Dual.ShaftBending.ShaftBendingSingleChannelPart)
			{
				return new DixonProfileModule.ProfileDixon.Dual.ShaftBending.ShaftBendingSingleChannelPartFactory(eventAggregator);
			}

			if (input is CommonProfileModule.ProfileZalmevan2.Dual.DynamicPressure.DynamicPressureSingleChannelPart)
			{
				return new DixonProfileModule.ProfileDixon.Dual.DynamicPressure.DynamicPressureSingleChannelPartFactory(eventAggregator);
			}

			if (input is CommonProfileModule.Profile.Dual.NoFunction.NoFunctionSingleChannelPart)
			{
				return new DixonProfileModule.ProfileDixon.Dual.NoFunction.NoFunctionSingleChannelPartFactory();
			}

			// Any channel type not listed above yields null as its factory.
			return null;
		}

		private void Transfer(
			AbstractSingleChannelPart scr,
			AbstractSingleChannelPart dst,
			DigitalOutputMappingViewModel doMapViewModel,
			uint part)
		{
			// A null source channel leaves the target channel as it was.
			if (scr != null)
			{
				// Only the first matching branch runs. A channel type that matches none of the
				// four is left without any settings copied. The as casts on dst give null if the
				// Dixon channel is not the expected type.
				if (scr is CommonProfileModule.ProfileZalmevan2.Dual.AbstractVibrationOpModeSingleChannelPart)
				{
					Transfer(
						scr as CommonProfileModule.ProfileZalmevan2.Dual.AbstractVibrationOpModeSingleChannelPart,
						dst as DixonProfileModule.ProfileDixon.AbstractVibrationOpModeSingleChannelPart,
						doMapViewModel,
						part);
				}
				else if (scr is CommonProfileModule.ProfileZalmevan2.Dual.DistStat.DistStatSingleChannelPart)
				{
					Transfer(
						scr as CommonProfileModule.ProfileZalmevan2.Dual.DistStat.DistStatSingleChannelPart,
						dst as DixonProfileModule.ProfileDixon.Dual.DistStat.DistStatSingleChannelPart,
						doMapViewModel,
						part);
				}
				else if (scr is CommonProfileModule.ProfileZalmevan2.Dual.Eccentricity.EccentricitySingleChannelPart)
				{
					Transfer(
						scr as CommonProfileModule.ProfileZalmevan2.Dual.Eccentricity.EccentricitySingleChannelPart,
						dst as DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart,
						doMapViewModel,
						part);
				}
				else if (scr is CommonProfileModule.Profile.Dual.NoFunction.NoFunctionSingleChannelPart)
				{
					Transfer(
						scr as CommonProfileModule.Profile.Dual.NoFunction.NoFunctionSingleChannelPart,
						dst as DixonProfileModule.ProfileDixon.Dual.NoFunction.NoFunctionSingleChannelPart);
				}
			}
		}

		private void Transfer(
			CommonProfileModule.ProfileZalmevan2.Dual.Eccentricity.EccentricitySingleChannelPart scr,
			DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricitySingleChannelPart dst,
			DigitalOutputMappingViewModel doMapViewModel,
			uint part)
		{
			// The hard cast throws InvalidCastException if the sensor input is not a
			// SensorInputViewModel.
			Zalmevan2ToDixonTransferHelper.Transfer(
				(CommonProfileModule.Profile.SensorInputViewModel)scr.SensorInput,
				dst.SensorInput);
			Zalmevan2ToDixonTransferHelper.Transfer(scr.MeasurementViewModel, dst.MeasurementViewModel);

			Zalmevan2ToDixonTransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
			// The cast to the Zalmevan2 digital output throws if the source uses another type; its
			// BypassAffectsCok flag is needed below.
			var zalmevan2DigitalOutput =
				(Zalmevan2DigitalOutputViewModel)scr.DigitalOutputViewModel;
			Zalmevan2ToDixonTransferHelper.Transfer(zalmevan2DigitalOutput, dst.DigitalOutputViewModel, doMapViewModel, part);
			// The source output's bypass flag is applied to this channel's own sensor input,
			// selected by part.
			Zalmevan2ToDixonTransferHelper.TransferBypassAffectsCok(
				zalmevan2DigitalOutput.BypassAffectsCok,
				dst.SensorInput,
				part);
		}

		private void Transfer(
			CommonProfileModule.ProfileZalmevan2.Dual.AbstractVibrationOpModeSingleChannelPart scr,
			DixonProfileModule.ProfileDixon.AbstractVibrationOpModeSingleChannelPart dst,
			DigitalOutputMappingViewModel doMapViewModel,
			uint part)
		{
			Zalmevan2ToDixonTransferHelper.Transfer(scr.SensorInput, dst.SensorInput);
			// A shaft-bending measurement goes through the fixed-shaft-bending helper, and every
			// other vibration measurement goes through the general one. Both paths hard-cast to
			// the Zalmevan abstract vibration measurement type and throw if the measurement is not
			// of that type.
			if (scr.MeasurementViewModel
				is CommonProfileModule.ProfileZalmevan2.Dual.ShaftBending.ShaftBendingMeasurementViewModel)
			{
				Zalmevan2ToDixonTransferHelper.TransferFixedShaftBending(
					(CommonProfileModule.ProfileZalmevan.Dual.ZalmevanAbstractVibrationMeasurementViewModel)scr.MeasurementViewModel,
					dst.MeasurementViewModel);
			}
			else
			{
				Zalmevan2ToDixonTransferHelper.Transfer(
					(CommonProfileModule.ProfileZalmevan.Dual.ZalmevanAbstractVibrationMeasurementViewModel)scr.MeasurementViewModel,
					dst.MeasurementViewModel);
			}

			Zalmevan2ToDixonTransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
			// This hard cast throws if the source output is not the Zalmevan2 type, and that
			// happens before the digital output or the bypass flag is transferred.
			var zalmevan2DigitalOutput =
				(Zalmevan2DigitalOutputViewModel)scr.DigitalOutputViewModel;
			Zalmevan2ToDixonTransferHelper.Transfer(zalmevan2DigitalOutput, dst.DigitalOutputViewModel, doMapViewModel, part);
			Zalmevan2ToDixonTransferHelper.TransferBypassAffectsCok(
				zalmevan2DigitalOutput.BypassAffectsCok,
				dst.SensorInput,
				part);
		}

		private void Transfer(
			CommonProfileModule.ProfileZalmevan2.Dual.DistStat.DistStatSingleChannelPart scr,
			DixonProfileModule.ProfileDixon.Dual.DistStat.DistStatSingleChannelPart dst,
			DigitalOutputMappingViewModel doMapViewModel,
			uint part)
		{
			Zalmevan2ToDixonTransferHelper.Transfer(
				(CommonProfileModule.Profile.SensorInputViewModel)scr.SensorInput,
				dst.SensorInput);
			Zalmevan2ToDixonTransferHelper.Transfer(scr.MeasurementViewModel, dst.MeasurementViewModel);
			// Only the DistStat channel carries a linearization, so only this overload transfers
			// one.
			Zalmevan2ToDixonTransferHelper.Transfer(scr.Linearization, dst.Linearization);
			Zalmevan2ToDixonTransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
			// No Zalmevan2 cast is needed here, because the DistStat digital output exposes
			// BypassAffectsCok directly.
			Zalmevan2ToDixonTransferHelper.Transfer(scr.DigitalOutputViewModel, dst.DigitalOutputViewModel, doMapViewModel, part);
			Zalmevan2ToDixonTransferHelper.TransferBypassAffectsCok(
				scr.DigitalOutputViewModel.BypassAffectsCok,
				dst.SensorInput,
				part);
		}

		/// <summary>
		/// A no-function channel has no settings to copy. This overload gives the dispatch a match
		/// for that type, so nothing is transferred for it.
		/// </summary>
		private void Transfer(
			CommonProfileModule.Profile.Dual.NoFunction.NoFunctionSingleChannelPart scr,
			DixonProfileModule.ProfileDixon.Dual.NoFunction.NoFunctionSingleChannelPart dst)
		{
		}
	}
}
