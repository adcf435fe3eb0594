/*
 * Copies settings from older profile view models into their counterparts in the newer profile
 * model, with one Transfer overload for each kind of view model. Every overload reads from the
 * source and writes into a destination that already exists, so the caller must build and pass the
 * destination first. Most per-field copying is handed to WendyToZalmevanTransferHelper, through
 * its digital-in, generic-property and common-parts helpers. Choices such as circuit mode, feeder
 * and evaluation are not copied as objects. Instead, they are looked up by key in the
 * destination's own list of available options.
 */
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Linearization;
using CommonProfileModule.ProfileZalmevan2;
using CommonProfileModule.ProfileZalmevan2.Dual.DistStat;
using CommonProfileModule.ProfileZalmevan2.Linearization;
using System.Linq;

namespace BobToWendyConverterModule.Converter.ZalmevanToZalmevan2
{
    /// <summary>
    /// Holds no state and has only static members, so the overloads can be called in any order and
    /// on any number of profile pairs.
    /// </summary>
    public class ZalmevanToZalmevan2TransferHelper
    {
        /// <summary>
        /// Copies each named digital input one to one. The only exception is extern blocking, whose
        /// target depends on how the destination is laid out.
        /// </summary>
        public static void Transfer(AbstractDigitalInViewModel src, Zalmevan2DigitalInViewModel dst)
        {
            WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.ResetLatchCh1, dst.ResetLatchCh1);
            WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.ResetLatchCh2, dst.ResetLatchCh2);
            WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.Identify, dst.Identify);

            // When the destination has no single ExternBlocking input, the one source input is
            // written into both per-channel function inputs. Both channels then end up with the
            // same blocking setting.
            if (dst.ExternBlocking != null)
            {
                WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.ExternBlocking, dst.ExternBlocking);
            }
            else
            {
                WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.ExternBlocking, dst.ExternBlockingFctCh1);
                WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.ExternBlocking, dst.ExternBlockingFctCh2);
            }


            WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.Gwm, dst.Gwm);
            WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.Key1Fct, dst.Key1Fct);
            WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.Key2Fct, dst.Key2Fct);
            WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.SnapShot, dst.SnapShot);

            WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.EventTrigger, dst.EventTrigger);
        }
        public static void Transfer(CommonProfileModule.Profile.Speed.SpeedDigitalInViewModel scr, CommonProfileModule.ProfileZalmevan2.Speed.Zalmevan2SpeedDigitalInViewModel dst)
        {
            // The source's single Bypass input feeds both extern-blocking channel inputs of the
            // destination. The remaining speed inputs are then copied by the shared helper.
            WendyToZalmevanTransferHelper.TransferDigitalInInternal(scr.Bypass, dst.ExternBlockingFctCh1);
            WendyToZalmevanTransferHelper.TransferDigitalInInternal(scr.Bypass, dst.ExternBlockingFctCh2);

            WendyToZalmevanTransferHelper.TransferCommonSpeedInParts(scr, dst);
        }
        public static void Transfer(CommonProfileModule.Profile.Dual.DistStat.DistStatDigitalOutputViewModel src, CommonProfileModule.ProfileZalmevan2.Dual.DistStat.DistStatDigitalOutputViewModel dst)
        {
            // First throws if no available circuit mode has the source's EnumEntry. The
            // destination's option list must therefore contain every value the source can hold,
            // and the same applies to feeders matched by MeasureChannel.
            dst.SelectedCircuitMode = dst.AvailableCircuitMode.First(x => x.EnumEntry == src.SelectedCircuitMode.EnumEntry);
            dst.SelectedFeeder = dst.AvailableFeeder.First(x => x.MeasureChannel == src.SelectedFeeder.MeasureChannel);
            dst.BypassAffectsCok = src.BypassAffectsCok;

            var dstThreshold = dst.getSimpleThresholdViewModel();
            var srcThreshold = src.getSimpleThresholdViewModel();
            // Threshold values are copied only when the destination offers the function. Otherwise
            // every destination threshold setting, including the enabled flag, keeps its current
            // value.
            if (dstThreshold.FunctionAvailable)
            {
                dstThreshold.FunctionEnabled = srcThreshold.FunctionEnabled;
                dstThreshold.PosDangerAlarmThreshold = srcThreshold.PosDangerAlarmThreshold;
                dstThreshold.PosAlertAlarmThreshold = srcThreshold.PosAlertAlarmThreshold;
                dstThreshold.NegDangerAlarmThreshold = srcThreshold.NegDangerAlarmThreshold;
                dstThreshold.NegAlertAlarmThreshold = srcThreshold.NegAlertAlarmThreshold;
                dstThreshold.Hysteresis = srcThreshold.Hysteresis;
                dstThreshold.DelayTime = srcThreshold.DelayTime;
                dstThreshold.EnableLatching = srcThreshold.EnableLatching;
                dstThreshold.LimitSuppressionEnabled = srcThreshold.LimitSuppressionEnabled;
                dstThreshold.MultiplierValue = srcThreshold.MultiplierValue;
            }
        }
        public static void Transfer(CommonProfileModule.Profile.DigitalOutputViewModel scr, CommonProfileModule.ProfileZalmevan2.Zalmevan2DigitalOutputViewModel dst)
        {
            dst.SelectedCircuitMode = dst.AvailableCircuitMode.First(x => x.EnumEntry == scr.SelectedCircuitMode.EnumEntry);
            dst.BypassAffectsCok = scr.BypassAffectsCok;

            // The source's simple threshold is mapped onto the destination's multi-threshold
            // model. A destination without one, or with the function unavailable, is skipped, and
            // only the destination side is checked for null.
            var dstMT = dst.getMultiThresholdViewModel();
            var srcMT = scr.getSimpleThresholdViewModel();
            if (dstMT != null && dstMT.FunctionAvailable)
            {
                dstMT.FunctionEnabled = srcMT.FunctionEnabled;
                dstMT.DangerAlarmThreshold = srcMT.DangerAlarmThreshold;
                dstMT.AlertAlarmThreshold = srcMT.AlertAlarmThreshold;
                dstMT.Hysteresis = srcMT.Hysteresis;
                dstMT.DelayTime = srcMT.DelayTime;
                dstMT.EnableLatching = srcMT.EnableLatching;
                dstMT.LimitSuppressionEnabled = srcMT.LimitSuppressionEnabled;
                dstMT.MultiplierValue = srcMT.MultiplierValue;
            }
            // Runs after the threshold block, so anything the shared helper sets on dst is written
            // last.
            WendyToZalmevanTransferHelper.TransferCommonDigitalOutputParts(scr, dst);
        }
        public static void Transfer(CommonProfileModule.Profile.SMax.AbstractSMaxMeasurementViewModel scr, CommonProfileModule.Profile.SMax.AbstractSMaxMeasurementViewModel dst)
        {
            // Custom settings selected by the key "^Measurement$" are carried over before the
            // listed properties are copied.
            dst.SetCustomSettings("^Measurement$", scr.GetCustomSettings("^Measurement$"));
            // Each selector names one property to copy from scr to dst. Both sides have the same
            // type, so every listed property maps onto itself.
            WendyToZalmevanTransferHelper.TransferGen(scr, dst,
                (x) => x.PointId,
                (x) => x.MeasuringRange,
                (x) => x.SelectedKeySource,
                (x) => x.NominalSpeed,
                (x) => x.Subspeed,
                (x) => x.OverSpeed,
                (x) => x.SpeedTolerance,
                (x) => x.RotationsPerCycleStationary,
                (x) => x.RotationsPerCycleInstationary,
                (x) => x.UpperCutoffFrequency,
                (x) => x.LowerCutoffFrequency
                );

            // The run-up/run-down sub-model is copied in the same way, limited to its enable flag
            // and its speed limits.
            WendyToZalmevanTransferHelper.TransferGen(scr.RunUpDown, dst.RunUpDown,
                (x) => x.Enable,
                (x) => x.SpeedLimitMax,
                (x) => x.SpeedLimitMin
                );

            // Unlike the circuit-mode lookup, FirstOrDefault does not throw. When no destination
            // evaluation has the source's EvaluationId, SelectedEvaluation is set to null.
            dst.SelectedEvaluation = dst.AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == scr.SelectedEvaluation.EvaluationId);
        }

        public static void Transfer(CommonProfileModule.Profile.AbsoluteShaftVibration.AbsoluteShaftVibrationMeasurementViewModel scr, CommonProfileModule.Profile.AbsoluteShaftVibration.AbsoluteShaftVibrationMeasurementViewModel dst)
        {
            dst.SetCustomSettings("^Measurement$", scr.GetCustomSettings("^Measurement$"));
            WendyToZalmevanTransferHelper.TransferGen(scr, dst,
                (x) => x.PointId,
                (x) => x.MeasuringRange,
                (x) => x.NominalSpeed,
                (x) => x.OverSpeed,
                (x) => x.RotationsPerCycleInstationary,
                (x) => x.RotationsPerCycleStationary,
                (x) => x.SelectedKeySource,
                (x) => x.Sensor1CutoffFrequency,
                (x) => x.Sensor1Damping,
                (x) => x.SpeedTolerance,
                (x) => x.Subspeed
                );
        }
        public static void Transfer(CommonProfileModule.Profile.Linearization.LinearizationViewModel scr, CommonProfileModule.ProfileZalmevan2.Linearization.LinearizationViewModel dst)
        {
            // Clearing first leaves dst with exactly the source's points, in source order, rather
            // than appending them to older ones.
            dst.Points.Clear();
            // Each point is rebuilt as a new object holding the line number, position and voltage.
            // As a result, dst never holds the same point instances as scr.
            foreach (CommonProfileModule.Profile.Linearization.LinearizationPoint srcPoint in scr.Points.Select(x => new CommonProfileModule.Profile.Linearization.LinearizationPoint()
            {
                LineNumber = x.LineNumber,
                PositionInMm = x.PositionInMm,
                Voltage = x.Voltage,
            }))
            {
                dst.Points.Add(srcPoint);
            }
        }
    }
}
