/*
 * Copies configuration from Zalmevan2, Wendy and common profile view models onto the matching
 * Dixon profile view models, one static overload per kind of part: digital inputs, monitor
 * identity, digital outputs, sensor inputs, analog outputs, measurements, analysis and
 * linearization. Plain values are assigned straight across. Selections are resolved again against
 * the destination's own option lists by a key such as channel, id or value, so the destination
 * ends up holding its own option objects. Optional destination parts are written only when the
 * destination reports them as available or used. Compound transfers chain into smaller ones, such
 * as a measurement into its analysis and run-up/down settings, and every method fills a
 * destination object the caller has already built.
 */
using System.Linq;
using CommonProfileModule.ProfileZalmevan2;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace BobToWendyConverterModule.Converter.DixonTransfer
{
    /// <summary>
    /// Holds no state. Every member is a static overload that writes into the destination it is
    /// given and returns nothing, so calls can be made in any order except where one method's
    /// inputs depend on another's writes.
    /// </summary>
    public class Zalmevan2ToDixonTransferHelper
    {
		/// <summary>
		/// Maps each digital-input function through
		/// WendyToZalmevanTransferHelper.TransferDigitalInInternal, not the same-named method in
		/// this class. External blocking takes one path: the single ExternBlocking entry when both
		/// sides have it, otherwise the two per-channel entries. OperationModeFct is skipped when
		/// the source lacks it.
		/// </summary>
		public static void Transfer(Zalmevan2DigitalInViewModel src, DixonProfileModule.ProfileDixon.DigitalInViewModel dst)
		{
			WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.ResetLatchCh1, dst.ResetLatchCh1);
			WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.ResetLatchCh2, dst.ResetLatchCh2);
			WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.Identify, dst.Identify);
			// Both sides must carry the combined entry. If only one side has it, the per-channel
			// entries are transferred instead.
			if (src.ExternBlocking != null && dst.ExternBlocking != null)
			{
				WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.ExternBlocking, dst.ExternBlocking);
			}
			else
			{
				WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.ExternBlockingFctCh1, dst.ExternBlockingFctCh1);
				WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.ExternBlockingFctCh2, dst.ExternBlockingFctCh2);
			}
			WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.Gwm, dst.Gwm);
			WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.Key1Fct, dst.Key1Fct);
			WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.Key2Fct, dst.Key2Fct);
			WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.SnapShot, dst.SnapShot);
			WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.EventTrigger, dst.EventTrigger);
			// Only the source is checked here. When the source has no operation-mode input, the
			// destination's entry is left as it was.
			if (src.OperationModeFct != null)
			{
				WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.OperationModeFct, dst.OperationModeFct);
			}
		}

		/// <summary>
		/// Passes the six flags of a monitor function property (UseDin1 to UseDin5 and UseOff) as
		/// selectors to WendyToZalmevanTransferHelper.TransferGen, which receives both properties
		/// and does the per-flag work.
		/// </summary>
		public static void TransferDigitalInInternal(WendyMonitorFunctionProperty src, WendyMonitorFunctionProperty dst)
		{
			WendyToZalmevanTransferHelper.TransferGen(src, dst, (WendyMonitorFunctionProperty x) => x.UseDin1, (WendyMonitorFunctionProperty x) => x.UseDin2, (WendyMonitorFunctionProperty x) => x.UseDin3, (WendyMonitorFunctionProperty x) => x.UseDin4, (WendyMonitorFunctionProperty x) => x.UseDin5, (WendyMonitorFunctionProperty x) => x.UseOff);
		}

		/// <summary>
		/// Writes the one source flag into every bypass field the destination offers for the
		/// channel. The general flag is written whenever it is available. The 1-and-2 flag is
		/// written only for channel 1, and the 4-and-5 flag only for channel 2. Any other channel
		/// number updates the general flag at most.
		/// </summary>
		public static void TransferBypassAffectsCok(bool scrBypassAffectsCok, DixonProfileModule.ProfileDixon.SensorInputViewModel destInput, uint channelNo)
		{
			if (destInput.BypassAffectsCokViewModel.BypassAffectsCokAvailable)
			{
				destInput.BypassAffectsCokViewModel.BypassAffectsCok = scrBypassAffectsCok;
			}
			if (destInput.BypassAffectsCokViewModel.Bypass1and2AffectsCokAvailable && channelNo == 1)
			{
				destInput.BypassAffectsCokViewModel.Bypass1and2AffectsCok = scrBypassAffectsCok;
			}
			if (destInput.BypassAffectsCokViewModel.Bypass4and5AffectsCokAvailable && channelNo == 2)
			{
				destInput.BypassAffectsCokViewModel.Bypass4and5AffectsCok = scrBypassAffectsCok;
			}
		}

		/// <summary>
		/// Copies the monitor's naming fields, then derives the operating-mode count from the
		/// source's digital-input configuration rather than copying it. Both the basic view model
		/// and the digital-input view model must therefore be passed.
		/// </summary>
		public static void Transfer(WendyMonitorBasicViewModel src, Zalmevan2DigitalInViewModel scrDigIn, DixonProfileModule.DixonMonitorBasicViewModel dst)
		{
			dst.Block = src.Block;
			dst.CardName = src.CardName;
			dst.Machine = src.Machine;
			dst.Plant = src.Plant;
			dst.SystemName = src.SystemName;
			// Each UseDin flag set on the operation-mode input adds one, giving a value from 0 to
			// 5.
			int usedInputCount = 0;
			if (scrDigIn.OperationModeFct != null)
			{
				if (scrDigIn.OperationModeFct.UseDin1)
				{
					usedInputCount++;
				}
				if (scrDigIn.OperationModeFct.UseDin2)
				{
					usedInputCount++;
				}
				if (scrDigIn.OperationModeFct.UseDin3)
				{
					usedInputCount++;
				}
				if (scrDigIn.OperationModeFct.UseDin4)
				{
					usedInputCount++;
				}
				if (scrDigIn.OperationModeFct.UseDin5)
				{
					usedInputCount++;
				}
			}
			// Counts how many digital inputs drive the operating-mode function: one input gives
			// two modes, two inputs give four, and zero or three to five inputs give none. For
			// example, UseDin1 and UseDin4 set gives usedInputCount = 2 and so Four. A null OperationModeFct
			// leaves usedInputCount at 0 and the amount at None.
			switch (usedInputCount)
			{
			case 1:
				dst.OperatingModesAmount = DixonProfileModule.DixonMonitorBasicViewModel.OpModesCountEnum.TWO;
				break;
			case 2:
				dst.OperatingModesAmount = DixonProfileModule.DixonMonitorBasicViewModel.OpModesCountEnum.FOUR;
				break;
			default:
				dst.OperatingModesAmount = DixonProfileModule.DixonMonitorBasicViewModel.OpModesCountEnum.NONE;
				break;
			}
		}

		/// <summary>
		/// Handles the DistStat variant of a digital output. It sets the circuit-mode mapping for
		/// the part, selects the destination feeder with the same measure channel, then copies the
		/// single simple-threshold subpart into the destination's multi-threshold subpart. First
		/// throws InvalidOperationException when no destination feeder shares the channel.
		/// </summary>
		public static void Transfer(CommonProfileModule.ProfileZalmevan2.Dual.DistStat.DistStatDigitalOutputViewModel src, DixonProfileModule.ProfileDixon.DigitalOutputViewModel dst, DixonProfileModule.ProfileDixon.DigitalOutputMapping.DigitalOutputMappingViewModel doMapViewModel, uint part)
		{
			TransferDoMapping(src.SelectedCircuitMode, doMapViewModel, part);
			dst.SelectedFeeder = dst.AvailableFeeder.First((IMeasurement x) => x.MeasureChannel == src.SelectedFeeder.MeasureChannel);
			DixonProfileModule.ProfileDixon.DigitalOutputSubparts.MultiThresholdDigitalOutputSubpartViewModel multiThresholdViewModel = dst.getMultiThresholdViewModel();
			CommonProfileModule.ProfileZalmevan2.DigitalOutputSubparts.DistStatDigitalOutputSubpartViewModel simpleThresholdViewModel = src.getSimpleThresholdViewModel();
			// The whole threshold block is skipped when the destination has no multi-threshold
			// function. Unlike TransferCommonDigitalOutputParts, positive and negative thresholds
			// are both copied here, because the simple subpart carries both sets.
			if (multiThresholdViewModel.FunctionAvailable)
			{
				multiThresholdViewModel.FunctionEnabled = simpleThresholdViewModel.FunctionEnabled;
				multiThresholdViewModel.PosDangerAlarmThreshold = simpleThresholdViewModel.PosDangerAlarmThreshold;
				multiThresholdViewModel.PosAlertAlarmThreshold = simpleThresholdViewModel.PosAlertAlarmThreshold;
				multiThresholdViewModel.NegDangerAlarmThreshold = simpleThresholdViewModel.NegDangerAlarmThreshold;
				multiThresholdViewModel.NegAlertAlarmThreshold = simpleThresholdViewModel.NegAlertAlarmThreshold;
				multiThresholdViewModel.Hysteresis = simpleThresholdViewModel.Hysteresis;
				// The source has one delay, so alert and danger delays receive the same value. For
				// example, DelayTime 3 yields AlertDelayTime 3 and DangerDelayTime 3.
				multiThresholdViewModel.AlertDelayTime = simpleThresholdViewModel.DelayTime;
				multiThresholdViewModel.DangerDelayTime = simpleThresholdViewModel.DelayTime;
				multiThresholdViewModel.EnableLatching = simpleThresholdViewModel.EnableLatching;
				multiThresholdViewModel.LimitSuppressionEnabled = simpleThresholdViewModel.LimitSuppressionEnabled;
				multiThresholdViewModel.MultiplierValue = simpleThresholdViewModel.MultiplierValue;
			}
		}

		/// <summary>
		/// Handles a standard Zalmevan2 digital output in two steps: the circuit-mode mapping for
		/// the given part, then every subpart through TransferCommonDigitalOutputParts.
		/// </summary>
		public static void Transfer(Zalmevan2DigitalOutputViewModel src, DixonProfileModule.ProfileDixon.DigitalOutputViewModel dst, DixonProfileModule.ProfileDixon.DigitalOutputMapping.DigitalOutputMappingViewModel doMapViewModel, uint partNr)
		{
			TransferDoMapping(src.SelectedCircuitMode, doMapViewModel, partNr);
			TransferCommonDigitalOutputParts(src, dst);
		}

		/// <summary>
		/// Applies one source circuit mode to a pair of mapping rows, matched by EnumEntry within
		/// each row's own list. Part 1 fills rows Do1 and Do2. Any other part number, including 0
		/// or 3, fills rows Do4 and Do5. First throws if a row does not offer the mode.
		/// </summary>
		public static void TransferDoMapping(CircuitModeI18NWrapper scr_SelectedCircuitMode, DixonProfileModule.ProfileDixon.DigitalOutputMapping.DigitalOutputMappingViewModel doMapViewModel, uint partNr)
		{
			if (partNr == 1)
			{
				doMapViewModel.Do1Row.SelectedCircuitMode = doMapViewModel.Do1Row.AvailableCircuitModes.First((CircuitModeI18NWrapper x) => x.EnumEntry == scr_SelectedCircuitMode.EnumEntry);
				doMapViewModel.Do2Row.SelectedCircuitMode = doMapViewModel.Do2Row.AvailableCircuitModes.First((CircuitModeI18NWrapper x) => x.EnumEntry == scr_SelectedCircuitMode.EnumEntry);
			}
			else
			{
				doMapViewModel.Do4Row.SelectedCircuitMode = doMapViewModel.Do4Row.AvailableCircuitModes.First((CircuitModeI18NWrapper x) => x.EnumEntry == scr_SelectedCircuitMode.EnumEntry);
				doMapViewModel.Do5Row.SelectedCircuitMode = doMapViewModel.Do5Row.AvailableCircuitModes.First((CircuitModeI18NWrapper x) => x.EnumEntry == scr_SelectedCircuitMode.EnumEntry);
			}
		}

		/// <summary>
		/// Copies each digital-output subpart in turn: multi-threshold, PeakVue limits, band
		/// limits, energy-in-band limits and peak/phase. Each is written only when the destination
		/// reports that function as available. Only the multi-threshold destination is checked for
		/// null.
		/// </summary>
		public static void TransferCommonDigitalOutputParts(Zalmevan2DigitalOutputViewModel src, DixonProfileModule.ProfileDixon.DigitalOutputViewModel dst)
		{
			DixonProfileModule.ProfileDixon.DigitalOutputSubparts.MultiThresholdDigitalOutputSubpartViewModel multiThresholdViewModel = dst.getMultiThresholdViewModel();
			CommonProfileModule.ProfileZalmevan2.DigitalOutputSubparts.MultiThresholdDigitalOutputSubpartViewModel srcMultiThresholdViewModel = src.getMultiThresholdViewModel();
			if (multiThresholdViewModel != null && multiThresholdViewModel.FunctionAvailable)
			{
				multiThresholdViewModel.FunctionEnabled = srcMultiThresholdViewModel.FunctionEnabled;
				// The source holds one pair of danger/alert thresholds whose sign follows the
				// selected source's alarming mode. Positive writes the Pos thresholds and Negative
				// writes the Neg ones. The opposite pair, and both pairs for any other mode, keep
				// their existing destination values.
				switch (srcMultiThresholdViewModel.SelectedSource.CurrentAlarmMode)
				{
				case NumericScalarSource.AlarmingMode.Positive:
					multiThresholdViewModel.PosDangerAlarmThreshold = srcMultiThresholdViewModel.DangerAlarmThreshold;
					multiThresholdViewModel.PosAlertAlarmThreshold = srcMultiThresholdViewModel.AlertAlarmThreshold;
					break;
				case NumericScalarSource.AlarmingMode.Negative:
					multiThresholdViewModel.NegDangerAlarmThreshold = srcMultiThresholdViewModel.DangerAlarmThreshold;
					multiThresholdViewModel.NegAlertAlarmThreshold = srcMultiThresholdViewModel.AlertAlarmThreshold;
					break;
				}
				multiThresholdViewModel.Hysteresis = srcMultiThresholdViewModel.Hysteresis;
				multiThresholdViewModel.AlertDelayTime = srcMultiThresholdViewModel.DelayTime;
				multiThresholdViewModel.DangerDelayTime = srcMultiThresholdViewModel.DelayTime;
				multiThresholdViewModel.EnableLatching = srcMultiThresholdViewModel.EnableLatching;
				multiThresholdViewModel.LimitSuppressionEnabled = srcMultiThresholdViewModel.LimitSuppressionEnabled;
				multiThresholdViewModel.MultiplierValue = srcMultiThresholdViewModel.MultiplierValue;
				// Operating modes are paired by OrderNo. A source mode with no destination
				// counterpart is skipped, and a destination mode with no source counterpart keeps
				// its values. If OrderNo repeats, only the first destination match is updated.
				foreach (CommonProfileModule.ProfileZalmevan2.DigitalOutputSubparts.IOperatingMode innerListOperatingMode in srcMultiThresholdViewModel.InnerListOperatingModes)
				{
					DixonProfileModule.ProfileDixon.DigitalOutputSubparts.IOperatingMode operatingMode = multiThresholdViewModel.InnerListOperatingModes.FirstOrDefault((DixonProfileModule.ProfileDixon.DigitalOutputSubparts.IOperatingMode x) => x.OrderNo == innerListOperatingMode.OrderNo);
					if (operatingMode != null)
					{
						operatingMode.AlertAlarmThreshold = innerListOperatingMode.AlertAlarmThreshold;
						operatingMode.DangerAlarmThreshold = innerListOperatingMode.DangerAlarmThreshold;
						operatingMode.Hysteresis = innerListOperatingMode.Hysteresis;
						operatingMode.OperationModeName = innerListOperatingMode.OperationModeName;
					}
				}
			}
			DixonProfileModule.ProfileDixon.DigitalOutputSubparts.PeakVueLimitsDigitalOutputSubpartViewModel peakVueLimitsViewModel = dst.getPeakVueLimitsViewModel();
			CommonProfileModule.Profile.DigitalOutputSubparts.PeakVueLimitsDigitalOutputSubpartViewModel srcPeakVueLimitsViewModel = src.getPeakVueLimitsViewModel();
			if (peakVueLimitsViewModel.FunctionAvailable)
			{
				peakVueLimitsViewModel.FunctionEnabled = srcPeakVueLimitsViewModel.FunctionEnabled;
				peakVueLimitsViewModel.DangerLimit = srcPeakVueLimitsViewModel.DangerLimit;
				peakVueLimitsViewModel.AlertLimit = srcPeakVueLimitsViewModel.AlertLimit;
				peakVueLimitsViewModel.LimitSuppressionEnabled = srcPeakVueLimitsViewModel.LimitSuppressionEnabled;
			}
			DixonProfileModule.ProfileDixon.DigitalOutputSubparts.BandLimitsDigitalOutputSubpartViewModel bandLimitsViewModel = dst.getBandLimitsViewModel();
			CommonProfileModule.Profile.DigitalOutputSubparts.BandLimitsDigitalOutputSubpartViewModel srcBandLimitsViewModel = src.getBandLimitsViewModel();
			if (bandLimitsViewModel.FunctionAvailable)
			{
				bandLimitsViewModel.FunctionEnabled = srcBandLimitsViewModel.FunctionEnabled;
				bandLimitsViewModel.LimitSuppressionEnabled = srcBandLimitsViewModel.LimitSuppressionEnabled;
				bandLimitsViewModel.Band1AlertLimit = srcBandLimitsViewModel.Band1AlertLimit;
				bandLimitsViewModel.Band1DangerLimit = srcBandLimitsViewModel.Band1DangerLimit;
				bandLimitsViewModel.Band2AlertLimit = srcBandLimitsViewModel.Band2AlertLimit;
				bandLimitsViewModel.Band2DangerLimit = srcBandLimitsViewModel.Band2DangerLimit;
				bandLimitsViewModel.Band3AlertLimit = srcBandLimitsViewModel.Band3AlertLimit;
				bandLimitsViewModel.Band3DangerLimit = srcBandLimitsViewModel.Band3DangerLimit;
				bandLimitsViewModel.Band4AlertLimit = srcBandLimitsViewModel.Band4AlertLimit;
				bandLimitsViewModel.Band4DangerLimit = srcBandLimitsViewModel.Band4DangerLimit;
				bandLimitsViewModel.Band5AlertLimit = srcBandLimitsViewModel.Band5AlertLimit;
				bandLimitsViewModel.Band5DangerLimit = srcBandLimitsViewModel.Band5DangerLimit;
				bandLimitsViewModel.Band6AlertLimit = srcBandLimitsViewModel.Band6AlertLimit;
				bandLimitsViewModel.Band6DangerLimit = srcBandLimitsViewModel.Band6DangerLimit;
				bandLimitsViewModel.Band7AlertLimit = srcBandLimitsViewModel.Band7AlertLimit;
				bandLimitsViewModel.Band7DangerLimit = srcBandLimitsViewModel.Band7DangerLimit;
				bandLimitsViewModel.Band8AlertLimit = srcBandLimitsViewModel.Band8AlertLimit;
				bandLimitsViewModel.Band8DangerLimit = srcBandLimitsViewModel.Band8DangerLimit;
			}
			DixonProfileModule.ProfileDixon.DigitalOutputSubparts.EnergyInBandLimitsDigitalOutputSubpartViewModel energyInBandLimitsViewModel = dst.getEnergyInBandLimitsViewModel();
			CommonProfileModule.Profile.DigitalOutputSubparts.EnergyInBandLimitsDigitalOutputSubpartViewModel srcEnergyInBandLimitsViewModel = src.getEnergyInBandLimitsViewModel();
			if (energyInBandLimitsViewModel.FunctionAvailable)
			{
				energyInBandLimitsViewModel.FunctionEnabled = srcEnergyInBandLimitsViewModel.FunctionEnabled;
				energyInBandLimitsViewModel.LimitSuppressionEnabled = srcEnergyInBandLimitsViewModel.LimitSuppressionEnabled;
				energyInBandLimitsViewModel.Band1AlertLimit = srcEnergyInBandLimitsViewModel.Band1AlertLimit;
				energyInBandLimitsViewModel.Band1DangerLimit = srcEnergyInBandLimitsViewModel.Band1DangerLimit;
				energyInBandLimitsViewModel.Band2AlertLimit = srcEnergyInBandLimitsViewModel.Band2AlertLimit;
				energyInBandLimitsViewModel.Band2DangerLimit = srcEnergyInBandLimitsViewModel.Band2DangerLimit;
				energyInBandLimitsViewModel.Band3AlertLimit = srcEnergyInBandLimitsViewModel.Band3AlertLimit;
				energyInBandLimitsViewModel.Band3DangerLimit = srcEnergyInBandLimitsViewModel.Band3DangerLimit;
				energyInBandLimitsViewModel.Band4AlertLimit = srcEnergyInBandLimitsViewModel.Band4AlertLimit;
				energyInBandLimitsViewModel.Band4DangerLimit = srcEnergyInBandLimitsViewModel.Band4DangerLimit;
				energyInBandLimitsViewModel.Band5AlertLimit = srcEnergyInBandLimitsViewModel.Band5AlertLimit;
				energyInBandLimitsViewModel.Band5DangerLimit = srcEnergyInBandLimitsViewModel.Band5DangerLimit;
				energyInBandLimitsViewModel.Band6AlertLimit = srcEnergyInBandLimitsViewModel.Band6AlertLimit;
				energyInBandLimitsViewModel.Band6DangerLimit = srcEnergyInBandLimitsViewModel.Band6DangerLimit;
				energyInBandLimitsViewModel.Band7AlertLimit = srcEnergyInBandLimitsViewModel.Band7AlertLimit;
				energyInBandLimitsViewModel.Band7DangerLimit = srcEnergyInBandLimitsViewModel.Band7DangerLimit;
				energyInBandLimitsViewModel.Band8AlertLimit = srcEnergyInBandLimitsViewModel.Band8AlertLimit;
				energyInBandLimitsViewModel.Band8DangerLimit = srcEnergyInBandLimitsViewModel.Band8DangerLimit;
			}
			DixonProfileModule.ProfileDixon.DigitalOutputSubparts.PeakPhaseDigitalOutputSubpartViewModel peakPhaseViewModel = dst.getPeakPhaseViewModel();
			CommonProfileModule.Profile.DigitalOutputSubparts.PeakPhaseDigitalOutputSubpartViewModel srcPeakPhaseViewModel = src.getPeakPhaseViewModel();
			if (peakPhaseViewModel.FunctionAvailable)
			{
				peakPhaseViewModel.FunctionEnabled = srcPeakPhaseViewModel.FunctionEnabled;
				peakPhaseViewModel.LimitSuppressionEnabled = srcPeakPhaseViewModel.LimitSuppressionEnabled;
				// Both selected orders are looked up by Id in the destination's AvailableOrders.
				// First throws if either id is missing there.
				peakPhaseViewModel.SelectedOrder1 = peakPhaseViewModel.AvailableOrders.First((DixonProfileModule.ProfileDixon.DigitalOutputSubparts.OrderSet x) => x.Id == srcPeakPhaseViewModel.SelectedOrder1.Id);
				peakPhaseViewModel.SelectedOrder2 = peakPhaseViewModel.AvailableOrders.First((DixonProfileModule.ProfileDixon.DigitalOutputSubparts.OrderSet x) => x.Id == srcPeakPhaseViewModel.SelectedOrder2.Id);
				peakPhaseViewModel.Peak1AlertThreshold = srcPeakPhaseViewModel.Peak1AlertThreshold;
				peakPhaseViewModel.Peak1DangerThreshold = srcPeakPhaseViewModel.Peak1DangerThreshold;
				peakPhaseViewModel.Peak1Hysteresis = srcPeakPhaseViewModel.Peak1Hysteresis;
				peakPhaseViewModel.Peak2AlertThreshold = srcPeakPhaseViewModel.Peak2AlertThreshold;
				peakPhaseViewModel.Peak2DangerThreshold = srcPeakPhaseViewModel.Peak2DangerThreshold;
				peakPhaseViewModel.Peak2Hysteresis = srcPeakPhaseViewModel.Peak2Hysteresis;
				peakPhaseViewModel.Phase1AlertThreshold = srcPeakPhaseViewModel.Phase1AlertThreshold;
				peakPhaseViewModel.Phase1DangerThreshold = srcPeakPhaseViewModel.Phase1DangerThreshold;
				peakPhaseViewModel.Phase1Hysteresis = srcPeakPhaseViewModel.Phase1Hysteresis;
				peakPhaseViewModel.Phase1Baseline = srcPeakPhaseViewModel.Phase1Baseline;
				peakPhaseViewModel.Phase2AlertThreshold = srcPeakPhaseViewModel.Phase2AlertThreshold;
				peakPhaseViewModel.Phase2DangerThreshold = srcPeakPhaseViewModel.Phase2DangerThreshold;
				peakPhaseViewModel.Phase2Hysteresis = srcPeakPhaseViewModel.Phase2Hysteresis;
				peakPhaseViewModel.Phase2Baseline = srcPeakPhaseViewModel.Phase2Baseline;
			}
		}

		/// <summary>
		/// Copies an SMax measurement. The custom-settings flag for "^Measurement$" is mirrored
		/// before the values are written. The key source is assigned as the same object, not looked
		/// up in a destination list. The run-up/down settings go through the RunUpDown overload.
		/// </summary>
		public static void Transfer(CommonProfileModule.Profile.SMax.AbstractSMaxMeasurementViewModel src, DixonProfileModule.ProfileDixon.SMax.AbstractSMaxMeasurementViewModel dst)
		{
			dst.SetCustomSettings("^Measurement$", src.GetCustomSettings("^Measurement$"));
			dst.PointId = src.PointId;
			dst.MeasuringRange = src.MeasuringRange;
			dst.SelectedKeySource = src.SelectedKeySource;
			dst.NominalSpeed = src.NominalSpeed;
			dst.SubSpeed = src.Subspeed;
			dst.OverSpeed = src.OverSpeed;
			dst.SpeedTolerance = src.SpeedTolerance;
			dst.RotationsPerCycleStationary = src.RotationsPerCycleStationary;
			dst.RotationsPerCycleInstationary = src.RotationsPerCycleInstationary;
			dst.UpperCutoffFrequency = src.UpperCutoffFrequency;
			dst.LowerCutoffFrequency = src.LowerCutoffFrequency;
			Transfer(src.RunUpDown, dst.RunUpDownViewModel);
			// FirstOrDefault leaves SelectedEvaluation null when no destination evaluation has the
			// source's EvaluationId.
			dst.SelectedEvaluation = dst.AvailableEvaluations.FirstOrDefault((WendyBaseInterface.WendyProfile.Evaluation x) => x.EvaluationId == src.SelectedEvaluation.EvaluationId);
			// The time window is not copied. It is reset to the destination's default.
			dst.SelectedTimeWindow = dst.GetDefaultTimeWindow();
		}

		/// <summary>
		/// Both sides share the common RunUpDown type, so the enable flag and the speed limits are
		/// copied as they are.
		/// </summary>
		public static void Transfer(CommonProfileModule.Profile.RunUpDown.RunUpDownViewModel scr, CommonProfileModule.Profile.RunUpDown.RunUpDownViewModel dst)
		{
			dst.Enable = scr.Enable;
			dst.SpeedLimitMin = scr.SpeedLimitMin;
			dst.SpeedLimitMax = scr.SpeedLimitMax;
		}

		/// <summary>
		/// Copies an absolute shaft vibration measurement with the same speed fields as the SMax
		/// overload, plus sensor 1 cutoff and damping. Evaluation and time window are not touched.
		/// </summary>
		public static void Transfer(CommonProfileModule.Profile.AbsoluteShaftVibration.AbsoluteShaftVibrationMeasurementViewModel src, DixonProfileModule.ProfileDixon.AbsoluteShaftVibration.AbsoluteShaftVibrationMeasurementViewModel dst)
		{
			dst.SetCustomSettings("^Measurement$", src.GetCustomSettings("^Measurement$"));
			dst.PointId = src.PointId;
			dst.MeasuringRange = src.MeasuringRange;
			dst.SelectedKeySource = src.SelectedKeySource;
			dst.NominalSpeed = src.NominalSpeed;
			dst.SubSpeed = src.Subspeed;
			dst.OverSpeed = src.OverSpeed;
			dst.SpeedTolerance = src.SpeedTolerance;
			dst.RotationsPerCycleStationary = src.RotationsPerCycleStationary;
			dst.RotationsPerCycleInstationary = src.RotationsPerCycleInstationary;
			dst.Sensor1CutoffFrequency = src.Sensor1CutoffFrequency;
			dst.Sensor1Damping = src.Sensor1Damping;
		}

		/// <summary>
		/// Copies sensor selection and point id unconditionally. Each optional sensor setting is
		/// copied only when the destination reports that it uses it, so unused settings keep their
		/// destination values.
		/// </summary>
		public static void Transfer(CommonProfileModule.Profile.SensorInputViewModel src, DixonProfileModule.ProfileDixon.SensorInputViewModel dst)
		{
			dst.PointId = src.PointId;
			dst.SelectedSensor = src.SelectedSensor;
			if (dst.UsesConverter)
			{
				dst.SelectedConverter = src.SelectedConverter;
			}
			if (dst.UsesExProtection)
			{
				dst.SelectedExProtection = src.SelectedExProtection;
			}
			if (dst.UsesLoadResistor)
			{
				dst.SelectedLoadResistor = src.SelectedLoadResistor;
			}
			if (dst.UsesMountingAngle)
			{
				dst.MountingAngle = src.MountingAngle;
			}
			if (dst.UsesSupplyBoost)
			{
				dst.SensorSupplyBoost = src.SensorSupplyBoost;
			}
			if (dst.UsesConnectionType)
			{
				// The explicit enum cast maps by underlying integer value, not by name. A source
				// value with no matching Dixon member still converts, to an unnamed number.
				dst.ConnectionType = (DixonProfileModule.ProfileDixon.ConnectionTypeEnum)src.ConnectionType;
			}
		}

		/// <summary>
		/// Feeder and source are chosen from the destination's lists by measure channel and by id,
		/// and only when the source reports that selection as available. The remaining output
		/// settings follow in TransferAnalogOutputCustomSettings.
		/// </summary>
		public static void Transfer(WendyProfileModule.Output.AnalogOutputViewModel src, DixonProfileModule.Output.AnalogOutputViewModel dst)
		{
			if (src.FeederSelectionAvailable)
			{
				dst.SelectedFeeder = dst.AvailableFeeder.First((IScalarMeasurement x) => x.MeasureChannel == src.SelectedFeeder.MeasureChannel);
			}
			if (src.SourceSelectionAvailable)
			{
				dst.SelectedSource = dst.AvailableSources.First((NumericScalarSource x) => x.Id == src.SelectedSource.Id);
			}
			TransferAnalogOutputCustomSettings(src, dst);
		}

		public static void TransferAnalogOutputCustomSettings(WendyProfileModule.Output.AnalogOutputViewModel src, DixonProfileModule.Output.AnalogOutputViewModel dst)
		{
			// The current range is matched on Value against the destination's ranges. First throws
			// if the destination offers no range with that value.
			dst.SelectedCurrentRange = dst.AvailableCurrentRanges.First((DixonProfileModule.Output.CurrentRange x) => x.Value == src.SelectedCurrentRange.Value);
			// The custom-settings flag for "^Output$" is mirrored before the range, delay, input
			// range and breakpoint values are written.
			dst.SetCustomSettings("^Output$", src.GetCustomSettings("^Output$"));
			dst.SuppressionEnabled = src.SuppressionEnabled;
			dst.CurrentDelay = src.CurrentDelay;
			dst.InputRangeMax = src.InputRangeMax;
			dst.InputRangeMin = src.InputRangeMin;
			dst.BreakPointEnabled = src.BreakPointEnabled;
			dst.BreakPointScale1 = src.BreakPointScale1;
			dst.BreakPointScale2 = src.BreakPointScale2;
			dst.BreakPointValue1 = src.BreakPointValue1;
			dst.BreakPointValue2 = src.BreakPointValue2;
		}

		/// <summary>
		/// Copies an eccentricity measurement. A missing evaluation yields null through
		/// FirstOrDefault, while a missing key source throws through First.
		/// </summary>
		public static void Transfer(CommonProfileModule.ProfileZalmevan2.Dual.Eccentricity.EccentricityMeasurementViewModel src, DixonProfileModule.ProfileDixon.Dual.Eccentricity.EccentricityMeasurementViewModel dst)
		{
			dst.SelectedEvaluation = dst.AvailableEvaluations.FirstOrDefault((WendyBaseInterface.WendyProfile.Evaluation x) => x.EvaluationId == src.SelectedEvaluation.EvaluationId);
			dst.SelectedKeySource = dst.KeySources.First((WendyBaseInterface.WendyProfile.KeySource x) => x.Value == src.SelectedKeySource.Value);
			// Only when the source marks its measurement settings as custom does the destination
			// get the flag and the cutoff and sub/over-speed values. Otherwise those destination
			// fields and its flag are left unchanged.
			if (src.GetCustomSettings("^Measurement$"))
			{
				dst.SetCustomSettings("^Measurement$", true);
				dst.LowerCutoffFrequency = src.LowerCutoffFrequency;
				dst.UpperCutoffFrequency = src.UpperCutoffFrequency;
				dst.SubSpeed = src.SubSpeed;
				dst.OverSpeed = src.OverSpeed;
			}
			// The remaining speed, shift, measuring-range and display values are copied whatever
			// the custom flag is.
			dst.RotationsPerCycleInstationary = src.RotationsPerCycleInstationary;
			dst.RotationsPerCycleStationary = src.RotationsPerCycleStationary;
			dst.SpeedTolerance = src.SpeedTolerance;
			dst.NominalSpeed = src.NominalSpeed;
			dst.MeasuringShiftµm = src.MeasuringShiftµm;
			dst.MeasuringShift = src.MeasuringShift;
			dst.MeasuringEnd = src.MeasuringEnd;
			dst.MeasuringBegin = src.MeasuringBegin;
			dst.MeasurementDisplayName = src.MeasurementDisplayName;
			dst.EditorDeviceContext = src.EditorDeviceContext;
			dst.CurrentShift = src.CurrentShift;
		}

		/// <summary>
		/// Copies a vibration measurement for fixed shaft bending. The destination always ends with
		/// custom measurement settings set to true. Unlike Transfer for the same types, it does not
		/// reset the time window.
		/// </summary>
		public static void TransferFixedShaftBending(CommonProfileModule.ProfileZalmevan.Dual.ZalmevanAbstractVibrationMeasurementViewModel src, DixonProfileModule.ProfileDixon.Dual.AbstractVibrationMeasurementViewModel dst)
		{
			// A custom source keeps its own upper cutoff. A non-custom source gets the
			// destination's CutoffFreqMax instead.
			if (src.GetCustomSettings("^Measurement$"))
			{
				dst.UpperCutoffFrequency = src.UpperCutoffFrequency;
			}
			else
			{
				dst.UpperCutoffFrequency = dst.CutoffFreqMax;
			}
			dst.SetCustomSettings("^Measurement$", true);
			dst.SelectedKeySource = dst.KeySources.First((WendyBaseInterface.WendyProfile.KeySource x) => x.Value == src.SelectedKeySource.Value);
			dst.SelectedEvaluation = dst.AvailableEvaluations.First((WendyBaseInterface.WendyProfile.Evaluation x) => x.EvaluationId == src.SelectedEvaluation.EvaluationId);
			dst.LowerCutoffFrequency = src.LowerCutoffFrequency;
			dst.MeasuringRange = src.MeasuringRange;
			dst.NominalSpeed = src.NominalSpeed;
			dst.OverSpeed = src.OverSpeed;
			dst.RotationsPerCycleInstationary = src.RotationsPerCycleInstationary;
			dst.RotationsPerCycleStationary = src.RotationsPerCycleStationary;
			dst.SpeedTolerance = src.SpeedTolerance;
			dst.SubSpeed = src.Subspeed;
			Transfer(src.Analysis, dst.Analysis);
			Transfer(src.RunUpDown, dst.RunUpDown);
		}

		/// <summary>
		/// Mirrors the source's custom flag, resolves key source and evaluation against the
		/// destination's lists (First throws on no match), copies the speed and cutoff values, and
		/// resets the time window to the destination default. Analysis and run-up/down then go
		/// through their own overloads.
		/// </summary>
		public static void Transfer(CommonProfileModule.ProfileZalmevan.Dual.ZalmevanAbstractVibrationMeasurementViewModel src, DixonProfileModule.ProfileDixon.Dual.AbstractVibrationMeasurementViewModel dst)
		{
			dst.SetCustomSettings("^Measurement$", src.GetCustomSettings("^Measurement$"));
			dst.SelectedKeySource = dst.KeySources.First((WendyBaseInterface.WendyProfile.KeySource x) => x.Value == src.SelectedKeySource.Value);
			dst.SelectedEvaluation = dst.AvailableEvaluations.First((WendyBaseInterface.WendyProfile.Evaluation x) => x.EvaluationId == src.SelectedEvaluation.EvaluationId);
			dst.LowerCutoffFrequency = src.LowerCutoffFrequency;
			dst.MeasuringRange = src.MeasuringRange;
			dst.NominalSpeed = src.NominalSpeed;
			dst.OverSpeed = src.OverSpeed;
			dst.RotationsPerCycleInstationary = src.RotationsPerCycleInstationary;
			dst.RotationsPerCycleStationary = src.RotationsPerCycleStationary;
			dst.SpeedTolerance = src.SpeedTolerance;
			dst.SubSpeed = src.Subspeed;
			dst.UpperCutoffFrequency = src.UpperCutoffFrequency;
			dst.SelectedTimeWindow = dst.GetDefaultTimeWindow();
			Transfer(src.Analysis, dst.Analysis);
			Transfer(src.RunUpDown, dst.RunUpDown);
		}

		/// <summary>
		/// Converts the analysis type by integer cast, then copies only the parameter group that
		/// belongs to the converted type. Parameters of other analysis types stay as they were in
		/// the destination, and an analysis type outside these cases copies nothing beyond the
		/// selection.
		/// </summary>
		public static void Transfer(CommonProfileModule.Profile.AbstractAnalysisViewModel src, DixonProfileModule.ProfileDixon.AbstractAnalysisViewModel dst)
		{
			dst.SelectedAnalysis = (DixonProfileModule.ProfileDixon.AnalysisEnum)src.SelectedAnalysis;
			// The switch reads the destination's value after assignment, so it branches on the
			// converted type.
			switch (dst.SelectedAnalysis)
			{
			case DixonProfileModule.ProfileDixon.AnalysisEnum.BandAnalysis:
			case DixonProfileModule.ProfileDixon.AnalysisEnum.EnergyInBandAnalysis:
				dst.Band1RangeMax = src.Band1RangeMax;
				dst.Band1RangeMin = src.Band1RangeMin;
				dst.Band2RangeMax = src.Band2RangeMax;
				dst.Band2RangeMin = src.Band2RangeMin;
				dst.Band3RangeMax = src.Band3RangeMax;
				dst.Band3RangeMin = src.Band3RangeMin;
				dst.Band4RangeMax = src.Band4RangeMax;
				dst.Band4RangeMin = src.Band4RangeMin;
				dst.Band5RangeMax = src.Band5RangeMax;
				dst.Band5RangeMin = src.Band5RangeMin;
				dst.Band6RangeMax = src.Band6RangeMax;
				dst.Band6RangeMin = src.Band6RangeMin;
				dst.Band7RangeMax = src.Band7RangeMax;
				dst.Band7RangeMin = src.Band7RangeMin;
				dst.Band8RangeMax = src.Band8RangeMax;
				dst.Band8RangeMin = src.Band8RangeMin;
				break;
			case DixonProfileModule.ProfileDixon.AnalysisEnum.OrderAnalysis:
				// Each of the five orders Na to Ne is looked up by Value in the destination's
				// Orders list. First throws if any value is missing there.
				dst.Na = dst.Orders.First((DixonProfileModule.ProfileDixon.Order x) => x.Value == src.Na.Value);
				dst.Nb = dst.Orders.First((DixonProfileModule.ProfileDixon.Order x) => x.Value == src.Nb.Value);
				dst.Nc = dst.Orders.First((DixonProfileModule.ProfileDixon.Order x) => x.Value == src.Nc.Value);
				dst.Nd = dst.Orders.First((DixonProfileModule.ProfileDixon.Order x) => x.Value == src.Nd.Value);
				dst.Ne = dst.Orders.First((DixonProfileModule.ProfileDixon.Order x) => x.Value == src.Ne.Value);
				break;
			case DixonProfileModule.ProfileDixon.AnalysisEnum.PeakVueAnalysis:
				dst.PeakVueMeasuringRange = src.PeakVueMeasuringRange;
				dst.UsePeakVueWaveform = src.UsePeakVueWaveform;
				dst.SelectedPeakVueFilter = (DixonProfileModule.ProfileDixon.PeakVueFilterEnum)src.SelectedPeakVueFilter;
				break;
			}
		}

		/// <summary>
		/// Copies a DistStat measurement. Key source and evaluation are resolved by value and id,
		/// and First throws on a missing match. The custom flag is mirrored. Run-up/down is
		/// transferred in the middle of the plain value copies, together with geometric factor,
		/// shift, inversion and phase angles.
		/// </summary>
		public static void Transfer(CommonProfileModule.ProfileZalmevan2.Dual.DistStat.DistStatMeasurementViewModel src, DixonProfileModule.ProfileDixon.Dual.DistStat.DistStatMeasurementViewModel dst)
		{
			dst.SelectedKeySource = dst.KeySources.First((WendyBaseInterface.WendyProfile.KeySource x) => x.Value == src.SelectedKeySource.Value);
			dst.SelectedEvaluation = dst.AvailableEvaluations.First((WendyBaseInterface.WendyProfile.Evaluation x) => x.EvaluationId == src.SelectedEvaluation.EvaluationId);
			dst.SetCustomSettings("^Measurement$", src.GetCustomSettings("^Measurement$"));
			dst.GeometricFactor = src.GeometricFactor;
			dst.Invert = src.Invert;
			dst.LowerCutoffFrequency = src.LowerCutoffFrequency;
			dst.NominalSpeed = src.NominalSpeed;
			dst.OverSpeed = src.OverSpeed;
			dst.RotationsPerCycleInstationary = src.RotationsPerCycleInstationary;
			dst.RotationsPerCycleStationary = src.RotationsPerCycleStationary;
			Transfer(src.RunUpDown, dst.RunUpDown);
			dst.Shift = src.Shift;
			dst.ShiftAffectsMeasuringRange = src.ShiftAffectsMeasuringRange;
			dst.SpeedTolerance = src.SpeedTolerance;
			dst.SubSpeed = src.SubSpeed;
			dst.UpperCutoffFrequency = src.UpperCutoffFrequency;
			dst.Phaseshiftpistonangle = src.Phaseshiftpistonangle;
			dst.Phaseshifttriggerangle = src.Phaseshifttriggerangle;
			dst.ToleranceAngle = src.ToleranceAngle;
		}

		/// <summary>
		/// Replaces the destination's linearization table with new Dixon points built from the
		/// source points, in source order and field for field. An empty source leaves the
		/// destination empty.
		/// </summary>
		public static void Transfer(CommonProfileModule.ProfileZalmevan2.Linearization.LinearizationViewModel src, DixonProfileModule.ProfileDixon.Linearization.LinearizationViewModel dst)
		{
			// Clearing first stops old destination points from staying in front of the copied
			// ones.
			dst.Points.Clear();
			foreach (DixonProfileModule.ProfileDixon.Linearization.LinearizationPoint item in src.Points.Select((CommonProfileModule.Profile.Linearization.LinearizationPoint x) => new DixonProfileModule.ProfileDixon.Linearization.LinearizationPoint
			{
				LineNumber = x.LineNumber,
				PositionInMm = x.PositionInMm,
				Voltage = x.Voltage
			}))
			{
				dst.Points.Add(item);
			}
		}
	}
}
