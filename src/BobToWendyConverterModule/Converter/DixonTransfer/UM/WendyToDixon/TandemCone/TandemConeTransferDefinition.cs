/*
 * Converts a Wendy tandem cone profile into a Dixon tandem cone configuration, with Zalmevan2 view
 * models as a bridge for the digital inputs and both linearizations. TransferImpl fills a new
 * Dixon profile section by section. Digital inputs go first, because the basic settings take the
 * Zalmevan2 digital-input model as an extra argument. Next come the two sensor inputs and their
 * linearizations, then the measurement, the current outputs and both digital outputs. Both digital
 * outputs write into the one shared DigitalOutputMapping, told apart by part number 1 or 2. At the
 * end the profile is written into a fresh default config, which is returned.
 */
using BobToWendyConverterModule.Converter.ZalmevanToZalmevan2;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.DistStatCombined.Cone;
using CommonProfileModule.Profile.Dual.DistStat;
using CommonProfileModule.ProfileZalmevan2;
using CommonProfileModule.ProfileZalmevan2.Linearization;
using FenbeRio;
using DixonProfileModule.ProfileDixon.DistStatCombined;
using DixonProfileModule.ProfileDixon.DistStatCombined.Cone;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using System.ComponentModel.Composition;
using System.Linq;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.WendyToDixon.TandemCone
{
	/// <summary>
	/// Converts a Wendy tandem cone profile, with Zalmevan2 as an intermediate step for the digital
	/// inputs and linearization.
	/// </summary>
	[Export(typeof(ITransferDefinition))]
	public class TandemConeTransferDefinition : AbstractTransferDefinition<DixonMonitorDevice,
		WendyMonitorTandemConeProfile>
	{
		public TandemConeTransferDefinition()
			: base(14)
		{
		}

		protected override CommonDeviceInterfaces.Device.IDeviceConfig TransferImpl(
			DixonMonitorDevice targetDevice,
			WendyMonitorTandemConeProfile source)
		{
			var target = new MonitorTandemConeProfile()
			{
				EditorDeviceContext = targetDevice
			};

			// A temporary Zalmevan2 model holds the Wendy digital inputs, because the Dixon helpers
			// accept only the Zalmevan2 type. It must be filled before the basic settings are
			// transferred.
			var zalmevan2DigitalIn = new Zalmevan2DigitalInViewModel(false, false, false, true);
			ZalmevanToZalmevan2TransferHelper.Transfer(source.DigitalInPins, zalmevan2DigitalIn);
			Zalmevan2ToDixonTransferHelper.Transfer(source.BasicSetting, zalmevan2DigitalIn, target.BasicSetting);
			// The hard cast throws InvalidCastException if the Wendy input is not a
			// SensorInputViewModel, and it does so before any linearization is touched.
			Zalmevan2ToDixonTransferHelper.Transfer((SensorInputViewModel)source.Input1, target.Input1);
			Zalmevan2ToDixonTransferHelper.Transfer((SensorInputViewModel)source.Input2, target.Input2);
			// The Zalmevan2 linearization is built around target.Input1, which was filled just
			// above, so linearization 1 is paired with input 1. Linearization 2 is paired with
			// input 2 in the same way.
			var linearization1 = new LinearizationViewModel(target.Input1);
			ZalmevanToZalmevan2TransferHelper.Transfer(source.Linearization1, linearization1);
			Zalmevan2ToDixonTransferHelper.Transfer(linearization1, target.Linearization1);
			var linearization2 = new LinearizationViewModel(target.Input2);
			ZalmevanToZalmevan2TransferHelper.Transfer(source.Linearization2, linearization2);
			Zalmevan2ToDixonTransferHelper.Transfer(linearization2, target.Linearization2);

			Zalmevan2ToDixonTransferHelper.Transfer(zalmevan2DigitalIn, target.DigitalInPins);
			// Goes to the private overload below, which copies the measurement field by field
			// because no shared helper maps this Wendy measurement type.
			Transfer(source.MeasurementViewModel, target.MeasurementViewModel);
			Zalmevan2ToDixonTransferHelper.Transfer(source.CurrentOut1, target.CurrentOut1);
			Zalmevan2ToDixonTransferHelper.Transfer(source.CurrentOut2, target.CurrentOut2);
			// The part number picks the slot in the shared output mapping, so output 1 must pass 1
			// and output 2 must pass 2.
			Transfer(source.DigitalOut1, target.DigitalOut1, target.DigitalOutputMapping, 1);
			Transfer(source.DigitalOut2, target.DigitalOut2, target.DigitalOutputMapping, 2);

			// The profile is written into a config created with defaults, and that filled config
			// is what the caller gets.
			var config = target.CreateNewDefaultConfig();
			target.WriteToContainer(config);

			return config;
		}

		private void Transfer(
			CommonProfileModule.Profile.DistStatCombined.AbstractStatCombinedMeasurementViewModel src,
			DixonProfileModule.ProfileDixon.DistStatCombined.AbstractStatCombinedMeasurementViewModel dst)
		{
			// The anchored pattern matches only a custom setting named exactly Measurement, so no
			// other custom settings are carried over.
			dst.SetCustomSettings("^Measurement$", src.GetCustomSettings("^Measurement$"));
			dst.PointId = src.PointId;
			// The evaluation is matched by EvaluationId because the source and target lists hold
			// different types. First throws InvalidOperationException if the Dixon list has no
			// evaluation with that id.
			dst.SelectedEvaluation = dst.AvailableEvaluations.First(x => x.EvaluationId == src.SelectedEvaluation.EvaluationId);
			dst.MeasuringBegin = src.MeasuringBegin;
			dst.MeasuringEnd = src.MeasuringEnd;
			dst.MeasuringShift = src.MeasuringShift;
			dst.ShiftAffectsMeasuringRange = src.ShiftAffectsMeasuringRange;
			dst.MeasuringInvert = src.MeasuringInvert;
			dst.AutoModeIntersectionPoint = src.AutoModeIntersectionPoint;
			dst.ManualIntersectionPoint = src.ManualIntersectionPoint;
			dst.RampAngle1 = src.RampAngle1;
			// The key source is matched by Value against the Dixon list, and First throws if no
			// entry has that value.
			dst.SelectedKeySource = dst.KeySources.First(x => x.Value == src.SelectedKeySource.Value);
			dst.NominalSpeed = src.NominalSpeed;
			dst.SubSpeed = src.Subspeed;
			dst.OverSpeed = src.OverSpeed;
			dst.SpeedTolerance = src.SpeedTolerance;
			dst.UpperCutoffFrequency = src.UpperCutoffFrequency;
			dst.LowerCutoffFrequency = src.LowerCutoffFrequency;
			dst.RotationsPerCycleInstationary = src.RotationsPerCycleInstationary;
			dst.RotationsPerCycleStationary = src.RotationsPerCycleStationary;
			Zalmevan2ToDixonTransferHelper.Transfer(src.RunUpDown, dst.RunUpDown);
		}

		public static void Transfer(DistStatDigitalOutputViewModel src,
			DixonProfileModule.ProfileDixon.DigitalOutputViewModel dst, DigitalOutputMappingViewModel doMapViewModel,
			uint part)
		{
			// The circuit mode goes into the shared mapping at the given part, before the output's
			// own sub-functions are set.
			Zalmevan2ToDixonTransferHelper.TransferDoMapping(src.SelectedCircuitMode, doMapViewModel, part);

			// Gap
			var dstGapPart = dst.getGapVoltageViewModel();
			// The gap-voltage function is always switched off here. Its limits are reset to
			// defaults only when the Dixon output offers that function.
			dstGapPart.FunctionEnabled = false;
			if (dstGapPart.FunctionAvailable)
			{
				dstGapPart.SetDefaultLimits();
			}

			// Thresholds
			var dstSimpleThresholdPart = dst.getMultiThresholdViewModel();
			var scrSimpleThresholdPart = src.getSimpleThresholdViewModel();
			// Thresholds are copied only when the Dixon output offers the multi-threshold
			// function; otherwise the target keeps its defaults.
			if (dstSimpleThresholdPart.FunctionAvailable)
			{
				dstSimpleThresholdPart.FunctionEnabled = scrSimpleThresholdPart.FunctionEnabled;
				// The source is matched by Id, and First throws if the Dixon output has no source
				// with the same id.
				dstSimpleThresholdPart.SelectedSource = dstSimpleThresholdPart.AvailableSources.First(x => x.Id == scrSimpleThresholdPart.SelectedSource.Id);
				dstSimpleThresholdPart.PosDangerAlarmThreshold = scrSimpleThresholdPart.PosDangerAlarmThreshold;
				dstSimpleThresholdPart.PosAlertAlarmThreshold = scrSimpleThresholdPart.PosAlertAlarmThreshold;
				dstSimpleThresholdPart.NegDangerAlarmThreshold = scrSimpleThresholdPart.NegDangerAlarmThreshold;
				dstSimpleThresholdPart.NegAlertAlarmThreshold = scrSimpleThresholdPart.NegAlertAlarmThreshold;
				dstSimpleThresholdPart.Hysteresis = scrSimpleThresholdPart.Hysteresis;
				// The source has one delay time, so the same value goes to both the alert and the
				// danger delay.
				dstSimpleThresholdPart.AlertDelayTime = scrSimpleThresholdPart.DelayTime;
				dstSimpleThresholdPart.DangerDelayTime = scrSimpleThresholdPart.DelayTime;
				dstSimpleThresholdPart.EnableLatching = scrSimpleThresholdPart.EnableLatching;
				dstSimpleThresholdPart.LimitSuppressionEnabled = scrSimpleThresholdPart.LimitSuppressionEnabled;
				dstSimpleThresholdPart.MultiplierValue = scrSimpleThresholdPart.MultiplierValue;
			}
		}
	}
}
