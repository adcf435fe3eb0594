/*
 * Copies configuration from one set of view models into a matching set, one public static overload
 * per kind of model: measurements, digital inputs and outputs, sensor inputs, analog outputs,
 * analyses and linearization. Each method reads `src` and writes `dst` in one of three ways. Plain
 * values are assigned directly. Selections are re-resolved by finding the entry with an equal key
 * (Index, Value, EvaluationId, Id, MeasureChannel, OrderNo) in `dst`'s own lists. Groups of
 * properties are handed to `WendyToZalmevanTransferHelper.TransferGen` as selectors. Many steps
 * are gated by `dst`'s availability or "Uses" flags, so the destination's capabilities decide
 * which values arrive. Nested sub-models such as run-up/down, analysis and digital-in function
 * properties go through further overloads in this class, and no state is kept between calls.
 */
using BrinoLia.ProfileDixon.AbsoluteShaftVibration;
using DixonProfileModule;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.CylinderPressure;
using DixonProfileModule.ProfileDixon.Dual.DistStat;
using DixonProfileModule.ProfileDixon.Dual.Eccentricity;
using DixonProfileModule.ProfileDixon.Dual.ShaftBending;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using DixonProfileModule.ProfileDixon.Linearization;
using CommonProfileModule.Profile.RunUpDown;
using DixonProfileModule.ProfileDixon.SMax;
using DixonProfileModule.Output;
using System.Linq;
using WendyProfileModule.Interfaces;

namespace BobToWendyConverterModule.Converter.Dixon2Transfer {
    /// <summary>
    /// Holds only static methods and no fields, so calls do not depend on each other and may run in
    /// any order. Which overload runs is chosen by the static types of the arguments.
    /// </summary>
    public class DixonToDixon2TransferHelper {
        public static void Transfer(CylinderPressureSingleMeasurementViewModel src, CylinderPressureSingleMeasurementViewModel dst) {
            // The "^Measurement$" custom-settings flag is carried over before any values, so
            // `dst`'s flag already matches `src` when the individual settings below are assigned.
            dst.SetCustomSettings("^Measurement$", src.GetCustomSettings("^Measurement$"));

            // Hands the cylinder geometry, mass and nominal speed settings to TransferGen as
            // property selectors, with `src` and `dst` of the same type.
            WendyToZalmevanTransferHelper.TransferGen(src, dst, x => x.AmbientPressure, 
                x => x.PistonAngle, x => x.StrokeLength, x => x.ConnectionRodLength, 
                x => x.PistonWeight, x => x.CrossheadWeight, 
                x => x.PistonDiameter, x => x.PistonRodDiameter, x => x.TailRodDiameter, 
                x => x.NominalSpeed);

            // The key source is matched by `Value.Index` and the evaluation by `EvaluationId`
            // within `dst`'s own lists. When nothing matches, FirstOrDefault leaves the selection
            // null instead of throwing.
            dst.SelectedKeySource = dst.KeySources.FirstOrDefault(x => x.Value.Index == src.SelectedKeySource.Value.Index);
            dst.SelectedEvaluation = dst.AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == src.SelectedEvaluation.EvaluationId);

            // Rod load, chamber and measuring range are passed after the key source and evaluation
            // have been chosen on `dst`.
            WendyToZalmevanTransferHelper.TransferGen(src, dst, x => x.RodLoad, x => x.Chamber, x => x.MeasuringRange);
        }

        /// <summary>
        /// Moves a plain absolute shaft vibration measurement into the Dixon2 variant. Here every
        /// value, including SelectedEvaluation and SelectedKeySource, is assigned directly rather
        /// than looked up in `dst`'s lists.
        /// </summary>
        public static void Transfer(AbsoluteShaftVibrationMeasurementViewModel src, Dixon2AbsoluteShaftVibrationMeasurementViewModel dst) {
            dst.SetCustomSettings("^Measurement$", src.GetCustomSettings("^Measurement$"));
            dst.SelectedEvaluation = src.SelectedEvaluation;
            dst.PointId = src.PointId;
            dst.MeasuringRange = src.MeasuringRange;
            dst.SelectedKeySource = src.SelectedKeySource;
            dst.NominalSpeed = src.NominalSpeed;
            dst.SubSpeed = src.SubSpeed;
            dst.OverSpeed = src.OverSpeed;
            dst.SpeedTolerance = src.SpeedTolerance;

            // Rotations per cycle and the sensor 1 filter settings are carried along with the
            // speed settings above. The time window is copied last.
            dst.RotationsPerCycleStationary = src.RotationsPerCycleStationary;
            dst.RotationsPerCycleInstationary = src.RotationsPerCycleInstationary;
            dst.Sensor1CutoffFrequency = src.Sensor1CutoffFrequency;

            dst.Sensor1Damping = src.Sensor1Damping;
            dst.SelectedTimeWindow = src.SelectedTimeWindow;
        }

        /// <summary>
        /// Each digital-input function below is a DixonMonitorFunctionProperty, and
        /// TransferDigitalInInternal copies its input-routing flags. The latch resets, identify and
        /// the later functions are passed unconditionally, so they must be non-null on both sides.
        /// </summary>
        public static void Transfer(DigitalInViewModel src, DigitalInViewModel dst) {
            TransferDigitalInInternal(src.ResetLatchCh1, dst.ResetLatchCh1);
            TransferDigitalInInternal(src.ResetLatchCh2, dst.ResetLatchCh2);
            TransferDigitalInInternal(src.Identify, dst.Identify);

            // A single ExternBlocking is used only when both sides have it. If either side lacks
            // it, for example `src` has one and `dst` has null, the two per-channel functions Ch1
            // and Ch2 are transferred instead, and those must then exist on both sides.
            if (src.ExternBlocking != null && dst.ExternBlocking != null) {
                TransferDigitalInInternal(src.ExternBlocking, dst.ExternBlocking);
            } else {
                TransferDigitalInInternal(src.ExternBlockingFctCh1, dst.ExternBlockingFctCh1);
                TransferDigitalInInternal(src.ExternBlockingFctCh2, dst.ExternBlockingFctCh2);
            }

            TransferDigitalInInternal(src.Gwm, dst.Gwm);
            TransferDigitalInInternal(src.Key1Fct, dst.Key1Fct);
            TransferDigitalInInternal(src.Key2Fct, dst.Key2Fct);

            TransferDigitalInInternal(src.SnapShot, dst.SnapShot);
            TransferDigitalInInternal(src.EventTrigger, dst.EventTrigger);

            // Only `src` is checked for OperationModeFct, so when `src` has one, `dst` is expected
            // to have one as well.
            if (src.OperationModeFct != null) {
                TransferDigitalInInternal(src.OperationModeFct, dst.OperationModeFct);
            }
        }

        /// <summary>
        /// Passes the five DIN flags plus the Modbus and Off flags of one function property to
        /// TransferGen.
        /// </summary>
        public static void TransferDigitalInInternal(DixonMonitorFunctionProperty src, DixonMonitorFunctionProperty dst) {
            WendyToZalmevanTransferHelper.TransferGen(src, dst, x => x.UseDin1, x => x.UseDin2, x => x.UseDin3,
                x => x.UseDin4, x => x.UseDin5, x => x.UseModbus, x => x.UseOff);
        }

        /// <summary>
        /// Copies the identifying names and the operating-mode count with up to four mode names. No
        /// check ties OperatingModesAmount to how many names are set.
        /// </summary>
        public static void Transfer(DixonMonitorBasicViewModel src, DixonMonitorBasicViewModel dst) {
            dst.Block = src.Block;
            dst.CardName = src.CardName;
            dst.Machine = src.Machine;
            dst.Plant = src.Plant;
            dst.SystemName = src.SystemName;
            dst.OperatingModesAmount = src.OperatingModesAmount;
            dst.OperationModeName_1 = src.OperationModeName_1;
            dst.OperationModeName_2 = src.OperationModeName_2;
            dst.OperationModeName_3 = src.OperationModeName_3;
            dst.OperationModeName_4 = src.OperationModeName_4;
        }

        /// <summary>
        /// Used for DistStat digital outputs. The feeder is re-resolved by MeasureChannel among
        /// `dst.AvailableFeeder`, and First throws if `dst` offers no feeder with `src`'s channel.
        /// </summary>
        public static void TransferDistStatDo(DigitalOutputViewModel src, DigitalOutputViewModel dst) {
            dst.SelectedFeeder = dst.AvailableFeeder.First(x => x.MeasureChannel == src.SelectedFeeder.MeasureChannel);

            var dstMtPart = dst.getMultiThresholdViewModel();
            var srcMtPart = src.getMultiThresholdViewModel();
            // Only `dst`'s FunctionAvailable gates the copy. Unlike
            // TransferCommonDigitalOutputParts, all four positive and negative thresholds are
            // copied whatever the alarm mode is.
            if (dstMtPart.FunctionAvailable) {
                dstMtPart.FunctionEnabled = srcMtPart.FunctionEnabled;

                dstMtPart.PosDangerAlarmThreshold = srcMtPart.PosDangerAlarmThreshold;
                dstMtPart.PosAlertAlarmThreshold = srcMtPart.PosAlertAlarmThreshold;
                dstMtPart.NegDangerAlarmThreshold = srcMtPart.NegDangerAlarmThreshold;
                dstMtPart.NegAlertAlarmThreshold = srcMtPart.NegAlertAlarmThreshold;

                dstMtPart.Hysteresis = srcMtPart.Hysteresis;
                dstMtPart.AlertDelayTime = srcMtPart.AlertDelayTime;
                dstMtPart.DangerDelayTime = srcMtPart.DangerDelayTime;
                dstMtPart.EnableLatching = srcMtPart.EnableLatching;
                dstMtPart.LimitSuppressionEnabled = srcMtPart.LimitSuppressionEnabled;
                dstMtPart.MultiplierValue = srcMtPart.MultiplierValue;
            }
        }

        /// <summary>
        /// Transfer settings filled in the DO mapping page
        /// </summary>
        public static void TransferDoMapping(DigitalOutputMappingViewModel src, DigitalOutputMappingViewModel dst) {
            // User-defined labels are copied for all six DO rows.
            dst.Do1Row.OutputUserDefinedWidgetLabel = src.Do1Row.OutputUserDefinedWidgetLabel;
            dst.Do2Row.OutputUserDefinedWidgetLabel = src.Do2Row.OutputUserDefinedWidgetLabel;
            dst.Do3Row.OutputUserDefinedWidgetLabel = src.Do3Row.OutputUserDefinedWidgetLabel;
            dst.Do4Row.OutputUserDefinedWidgetLabel = src.Do4Row.OutputUserDefinedWidgetLabel;
            dst.Do5Row.OutputUserDefinedWidgetLabel = src.Do5Row.OutputUserDefinedWidgetLabel;
            dst.Do6Row.OutputUserDefinedWidgetLabel = src.Do6Row.OutputUserDefinedWidgetLabel;

            // Impacting data-source lists are copied before the circuit modes. Both steps cover
            // only rows 1, 2, 4 and 5, so rows 3 and 6 keep `dst`'s own values.
            SetImpact(src, dst);

            dst.Do1Row.SelectedCircuitMode = src.Do1Row.SelectedCircuitMode;
            dst.Do2Row.SelectedCircuitMode = src.Do2Row.SelectedCircuitMode;
            dst.Do4Row.SelectedCircuitMode = src.Do4Row.SelectedCircuitMode;
            dst.Do5Row.SelectedCircuitMode = src.Do5Row.SelectedCircuitMode;
        }

        /// <summary>
        /// For each handled row, `dst`'s list is cleared and then refilled from `src` in the same
        /// order, so duplicates and order carry over. An empty `src` list leaves the `dst` list
        /// empty.
        /// </summary>
        private static void SetImpact(DigitalOutputMappingViewModel src, DigitalOutputMappingViewModel dst) {
            dst.Do1Row.PossiblyImpactingDataSourceObjects.Clear();
            foreach (var dataSourceObject in src.Do1Row.PossiblyImpactingDataSourceObjects) {
                dst.Do1Row.PossiblyImpactingDataSourceObjects.Add(dataSourceObject);
            }

            dst.Do2Row.PossiblyImpactingDataSourceObjects.Clear();
            foreach (var dataSourceObject in src.Do2Row.PossiblyImpactingDataSourceObjects) {
                dst.Do2Row.PossiblyImpactingDataSourceObjects.Add(dataSourceObject);
            }

            dst.Do4Row.PossiblyImpactingDataSourceObjects.Clear();
            foreach (var dataSourceObject in src.Do4Row.PossiblyImpactingDataSourceObjects) {
                dst.Do4Row.PossiblyImpactingDataSourceObjects.Add(dataSourceObject);
            }

            dst.Do5Row.PossiblyImpactingDataSourceObjects.Clear();
            foreach (var dataSourceObject in src.Do5Row.PossiblyImpactingDataSourceObjects) {
                dst.Do5Row.PossiblyImpactingDataSourceObjects.Add(dataSourceObject);
            }
        }

        /// <summary>
        /// Copies each limit sub-part of a digital output that `dst` reports as FunctionAvailable.
        /// Parts `dst` does not support are skipped and keep their values. Only the multi-threshold
        /// part is checked for null.
        /// </summary>
        public static void TransferCommonDigitalOutputParts(DigitalOutputViewModel src, DigitalOutputViewModel dst) {
            var dstMtPart = dst.getMultiThresholdViewModel();
            var srcMtPart = src.getMultiThresholdViewModel();
            // MultiThreshold
            if (dstMtPart != null && dstMtPart.FunctionAvailable) {
                dstMtPart.FunctionEnabled = srcMtPart.FunctionEnabled;

                // The `src` source's alarm mode decides which thresholds move. Positive copies
                // only the Pos pair and Negative only the Neg pair, each leaving the other pair on
                // `dst` untouched. Dual copies all four. Any other mode copies no thresholds, but
                // the settings after the switch are still copied.
                switch (srcMtPart.SelectedSource.CurrentAlarmMode) {
                    case NumericScalarSource.AlarmingMode.Positive:
                        dstMtPart.PosDangerAlarmThreshold = srcMtPart.PosDangerAlarmThreshold;
                        dstMtPart.PosAlertAlarmThreshold = srcMtPart.PosAlertAlarmThreshold;
                        break;
                    case NumericScalarSource.AlarmingMode.Negative:
                        dstMtPart.NegDangerAlarmThreshold = srcMtPart.NegDangerAlarmThreshold;
                        dstMtPart.NegAlertAlarmThreshold = srcMtPart.NegAlertAlarmThreshold;
                        break;
                    case NumericScalarSource.AlarmingMode.Dual:
                        dstMtPart.NegDangerAlarmThreshold = srcMtPart.NegDangerAlarmThreshold;
                        dstMtPart.NegAlertAlarmThreshold = srcMtPart.NegAlertAlarmThreshold;
                        dstMtPart.PosDangerAlarmThreshold = srcMtPart.PosDangerAlarmThreshold;
                        dstMtPart.PosAlertAlarmThreshold = srcMtPart.PosAlertAlarmThreshold;
                        break;
                }

                dstMtPart.Hysteresis = srcMtPart.Hysteresis;
                dstMtPart.AlertDelayTime = srcMtPart.AlertDelayTime;
                dstMtPart.DangerDelayTime = srcMtPart.DangerDelayTime;
                dstMtPart.EnableLatching = srcMtPart.EnableLatching;
                dstMtPart.LimitSuppressionEnabled = srcMtPart.LimitSuppressionEnabled;
                dstMtPart.MultiplierValue = srcMtPart.MultiplierValue;

                // Operating-mode rows are paired by OrderNo. For example, with `src` rows 1, 2, 3
                // and `dst` rows 1, 2, rows 1 and 2 are updated and `src` row 3 is ignored.
                // Likewise, `dst` rows without a `src` partner keep their values, and no rows are
                // added or removed.
                foreach (var item in srcMtPart.InnerListOperatingModes) {
                    var set = dstMtPart.InnerListOperatingModes.FirstOrDefault(x => x.OrderNo == item.OrderNo);
                    if (set != null) {
                        set.AlertAlarmThreshold = item.AlertAlarmThreshold;
                        set.DangerAlarmThreshold = item.DangerAlarmThreshold;
                        set.Hysteresis = item.Hysteresis;
                        set.OperationModeName = item.OperationModeName;
                    }
                }
            }

            // PeakVue Limits Part
            var dstPeakVueLimitsPart = dst.getPeakVueLimitsViewModel();
            var srcPeakVueLimitsPart = src.getPeakVueLimitsViewModel();
            // Danger and alert limits plus the suppression flag are copied together with the
            // enable flag.
            if (dstPeakVueLimitsPart.FunctionAvailable) {
                dstPeakVueLimitsPart.FunctionEnabled = srcPeakVueLimitsPart.FunctionEnabled;
                dstPeakVueLimitsPart.DangerLimit = srcPeakVueLimitsPart.DangerLimit;
                dstPeakVueLimitsPart.AlertLimit = srcPeakVueLimitsPart.AlertLimit;
                dstPeakVueLimitsPart.LimitSuppressionEnabled = srcPeakVueLimitsPart.LimitSuppressionEnabled;
            }

            // Band Limits Part
            var dstBandLimitsPart = dst.getBandLimitsViewModel();
            var srcBandLimitsPart = src.getBandLimitsViewModel();
            // All eight bands get both an alert and a danger limit. The band frequency ranges
            // themselves live in the analysis model and are copied by the
            // AbstractAnalysisViewModel overload.
            if (dstBandLimitsPart.FunctionAvailable) {
                dstBandLimitsPart.FunctionEnabled = srcBandLimitsPart.FunctionEnabled;
                dstBandLimitsPart.LimitSuppressionEnabled = srcBandLimitsPart.LimitSuppressionEnabled;

                dstBandLimitsPart.Band1AlertLimit = srcBandLimitsPart.Band1AlertLimit;
                dstBandLimitsPart.Band1DangerLimit = srcBandLimitsPart.Band1DangerLimit;
                dstBandLimitsPart.Band2AlertLimit = srcBandLimitsPart.Band2AlertLimit;
                dstBandLimitsPart.Band2DangerLimit = srcBandLimitsPart.Band2DangerLimit;
                dstBandLimitsPart.Band3AlertLimit = srcBandLimitsPart.Band3AlertLimit;
                dstBandLimitsPart.Band3DangerLimit = srcBandLimitsPart.Band3DangerLimit;
                dstBandLimitsPart.Band4AlertLimit = srcBandLimitsPart.Band4AlertLimit;
                dstBandLimitsPart.Band4DangerLimit = srcBandLimitsPart.Band4DangerLimit;
                dstBandLimitsPart.Band5AlertLimit = srcBandLimitsPart.Band5AlertLimit;
                dstBandLimitsPart.Band5DangerLimit = srcBandLimitsPart.Band5DangerLimit;
                dstBandLimitsPart.Band6AlertLimit = srcBandLimitsPart.Band6AlertLimit;
                dstBandLimitsPart.Band6DangerLimit = srcBandLimitsPart.Band6DangerLimit;
                dstBandLimitsPart.Band7AlertLimit = srcBandLimitsPart.Band7AlertLimit;
                dstBandLimitsPart.Band7DangerLimit = srcBandLimitsPart.Band7DangerLimit;
                dstBandLimitsPart.Band8AlertLimit = srcBandLimitsPart.Band8AlertLimit;
                dstBandLimitsPart.Band8DangerLimit = srcBandLimitsPart.Band8DangerLimit;
            }

            // Energy In Band Limits Part
            var dstEnergyInBandLimitsPart = dst.getEnergyInBandLimitsViewModel();
            var srcEnergyInBandLimitsPart = src.getEnergyInBandLimitsViewModel();
            // Same eight-band limit layout as the band limits part, applied to the energy-in-band
            // part.
            if (dstEnergyInBandLimitsPart.FunctionAvailable) {
                dstEnergyInBandLimitsPart.FunctionEnabled = srcEnergyInBandLimitsPart.FunctionEnabled;
                dstEnergyInBandLimitsPart.LimitSuppressionEnabled = srcEnergyInBandLimitsPart.LimitSuppressionEnabled;

                dstEnergyInBandLimitsPart.Band1AlertLimit = srcEnergyInBandLimitsPart.Band1AlertLimit;
                dstEnergyInBandLimitsPart.Band1DangerLimit = srcEnergyInBandLimitsPart.Band1DangerLimit;
                dstEnergyInBandLimitsPart.Band2AlertLimit = srcEnergyInBandLimitsPart.Band2AlertLimit;
                dstEnergyInBandLimitsPart.Band2DangerLimit = srcEnergyInBandLimitsPart.Band2DangerLimit;
                dstEnergyInBandLimitsPart.Band3AlertLimit = srcEnergyInBandLimitsPart.Band3AlertLimit;
                dstEnergyInBandLimitsPart.Band3DangerLimit = srcEnergyInBandLimitsPart.Band3DangerLimit;
                dstEnergyInBandLimitsPart.Band4AlertLimit = srcEnergyInBandLimitsPart.Band4AlertLimit;
                dstEnergyInBandLimitsPart.Band4DangerLimit = srcEnergyInBandLimitsPart.Band4DangerLimit;
                dstEnergyInBandLimitsPart.Band5AlertLimit = srcEnergyInBandLimitsPart.Band5AlertLimit;
                dstEnergyInBandLimitsPart.Band5DangerLimit = srcEnergyInBandLimitsPart.Band5DangerLimit;
                dstEnergyInBandLimitsPart.Band6AlertLimit = srcEnergyInBandLimitsPart.Band6AlertLimit;
                dstEnergyInBandLimitsPart.Band6DangerLimit = srcEnergyInBandLimitsPart.Band6DangerLimit;
                dstEnergyInBandLimitsPart.Band7AlertLimit = srcEnergyInBandLimitsPart.Band7AlertLimit;
                dstEnergyInBandLimitsPart.Band7DangerLimit = srcEnergyInBandLimitsPart.Band7DangerLimit;
                dstEnergyInBandLimitsPart.Band8AlertLimit = srcEnergyInBandLimitsPart.Band8AlertLimit;
                dstEnergyInBandLimitsPart.Band8DangerLimit = srcEnergyInBandLimitsPart.Band8DangerLimit;
            }

            // Peak Phase Limits Part
            var dstPeakPhaseLimitsPart = dst.getPeakPhaseViewModel();
            var scrPeakPhaseLimitsPart = src.getPeakPhaseViewModel();
            if (dstPeakPhaseLimitsPart.FunctionAvailable) {
                dstPeakPhaseLimitsPart.FunctionEnabled = scrPeakPhaseLimitsPart.FunctionEnabled;
                dstPeakPhaseLimitsPart.LimitSuppressionEnabled = scrPeakPhaseLimitsPart.LimitSuppressionEnabled;

                // Both selected orders are re-resolved by Id among `dst.AvailableOrders`, and
                // First throws if `dst` lacks either Id. The peak and phase thresholds, hysteresis
                // values and phase baselines follow as plain values.
                dstPeakPhaseLimitsPart.SelectedOrder1 = dstPeakPhaseLimitsPart.AvailableOrders.First(x => x.Id == scrPeakPhaseLimitsPart.SelectedOrder1.Id);
                dstPeakPhaseLimitsPart.SelectedOrder2 = dstPeakPhaseLimitsPart.AvailableOrders.First(x => x.Id == scrPeakPhaseLimitsPart.SelectedOrder2.Id);
                dstPeakPhaseLimitsPart.Peak1AlertThreshold = scrPeakPhaseLimitsPart.Peak1AlertThreshold;
                dstPeakPhaseLimitsPart.Peak1DangerThreshold = scrPeakPhaseLimitsPart.Peak1DangerThreshold;
                dstPeakPhaseLimitsPart.Peak1Hysteresis = scrPeakPhaseLimitsPart.Peak1Hysteresis;
                dstPeakPhaseLimitsPart.Peak2AlertThreshold = scrPeakPhaseLimitsPart.Peak2AlertThreshold;
                dstPeakPhaseLimitsPart.Peak2DangerThreshold = scrPeakPhaseLimitsPart.Peak2DangerThreshold;
                dstPeakPhaseLimitsPart.Peak2Hysteresis = scrPeakPhaseLimitsPart.Peak2Hysteresis;
                dstPeakPhaseLimitsPart.Phase1AlertThreshold = scrPeakPhaseLimitsPart.Phase1AlertThreshold;
                dstPeakPhaseLimitsPart.Phase1DangerThreshold = scrPeakPhaseLimitsPart.Phase1DangerThreshold;
                dstPeakPhaseLimitsPart.Phase1Hysteresis = scrPeakPhaseLimitsPart.Phase1Hysteresis;
                dstPeakPhaseLimitsPart.Phase1Baseline = scrPeakPhaseLimitsPart.Phase1Baseline;
                dstPeakPhaseLimitsPart.Phase2AlertThreshold = scrPeakPhaseLimitsPart.Phase2AlertThreshold;
                dstPeakPhaseLimitsPart.Phase2DangerThreshold = scrPeakPhaseLimitsPart.Phase2DangerThreshold;
                dstPeakPhaseLimitsPart.Phase2Hysteresis = scrPeakPhaseLimitsPart.Phase2Hysteresis;
                dstPeakPhaseLimitsPart.Phase2Baseline = scrPeakPhaseLimitsPart.Phase2Baseline;
            }

            // Gap Voltage Part
            var dstGapVoltagePart = dst.getGapVoltageViewModel();
            var srcGapVoltagePart = src.getGapVoltageViewModel();
            if (dstGapVoltagePart.FunctionAvailable) {
                // Upper and lower alert and danger gap-voltage thresholds, hysteresis and the
                // enable flag are passed to TransferGen as one selector group.
                WendyToZalmevanTransferHelper.TransferGen(srcGapVoltagePart, dstGapVoltagePart,
                    x => x.FunctionEnabled, x => x.UpperDangerGapVoltageTreshold, x => x.UpperAlertGapVoltageTreshold, 
                    x => x.LowerAlertGapVoltageTreshold, x => x.LowerDangerGapVoltageTreshold, x => x.Hysteresis);
            }

            // NotFirstOrder Part
            var dstNotFirstOrderPart = dst.GetNotFirstOrderViewModel();
            var srcNotFirstOrderPart = src.GetNotFirstOrderViewModel();
            // Copies the enable and suppression flags and the single alert and danger limit pair.
            if (dstNotFirstOrderPart.FunctionAvailable) {
                dstNotFirstOrderPart.FunctionEnabled = srcNotFirstOrderPart.FunctionEnabled;
                dstNotFirstOrderPart.LimitSuppressionEnabled = srcNotFirstOrderPart.LimitSuppressionEnabled;

                dstNotFirstOrderPart.AlertLimit = srcNotFirstOrderPart.AlertLimit;
                dstNotFirstOrderPart.DangerLimit = srcNotFirstOrderPart.DangerLimit;
            }
        }

        /// <summary>
        /// The custom flag, point and speed settings and both cutoff frequencies are assigned
        /// directly, and the run-up/down sub-model goes through its own overload.
        /// </summary>
        public static void Transfer(AbstractSMaxMeasurementViewModel src, AbstractSMaxMeasurementViewModel dst) {
            dst.SetCustomSettings("^Measurement$", src.GetCustomSettings("^Measurement$"));
            dst.PointId = src.PointId;
            dst.MeasuringRange = src.MeasuringRange;
            dst.SelectedKeySource = src.SelectedKeySource;
            dst.NominalSpeed = src.NominalSpeed;
            dst.SubSpeed = src.SubSpeed;
            dst.OverSpeed = src.OverSpeed;
            dst.SpeedTolerance = src.SpeedTolerance;

            dst.RotationsPerCycleStationary = src.RotationsPerCycleStationary;
            dst.RotationsPerCycleInstationary = src.RotationsPerCycleInstationary;
            dst.UpperCutoffFrequency = src.UpperCutoffFrequency;
            dst.LowerCutoffFrequency = src.LowerCutoffFrequency;
            Transfer(src.RunUpDownViewModel, dst.RunUpDownViewModel);

            // The evaluation is resolved last by EvaluationId in `dst`'s list. With no match
            // FirstOrDefault yields null, and `dst` then has no evaluation selected.
            dst.SelectedEvaluation = dst.AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == src.SelectedEvaluation.EvaluationId);
        }

        /// <summary>
        /// Copies only the enable flag and the min and max speed limits of the run-up/down range.
        /// </summary>
        public static void Transfer(RunUpDownViewModel scr, RunUpDownViewModel dst) {
            dst.Enable = scr.Enable;
            dst.SpeedLimitMin = scr.SpeedLimitMin;
            dst.SpeedLimitMax = scr.SpeedLimitMax;
        }

        /// <summary>
        /// The point id and sensor are always copied. Each optional setting after them is copied
        /// only when `dst` reports using it; otherwise `dst` keeps its current value even if `src`
        /// has one.
        /// </summary>
        public static void Transfer(SensorInputViewModel src, SensorInputViewModel dst) {
            dst.PointId = src.PointId;
            dst.SelectedSensor = src.SelectedSensor;

            if (dst.UsesConverter) {
                dst.SelectedConverter = src.SelectedConverter;
            }

            if (dst.UsesExProtection) {
                dst.SelectedExProtection = src.SelectedExProtection;
            }


            if (dst.UsesLoadResistor) {
                dst.SelectedLoadResistor = src.SelectedLoadResistor;
            }


            if (dst.UsesMountingAngle) {
                dst.MountingAngle = src.MountingAngle;
            }


            if (dst.UsesSupplyBoost) {
                dst.SensorSupplyBoost = src.SensorSupplyBoost;
            }

            if (dst.UsesConnectionType) {
                dst.ConnectionType = src.ConnectionType;
            }

            // The bypass flags go first and then the custom settings with AC/DC limits, both after
            // the sensor-dependent settings above.
            TransferBypassAffectsCok(src, dst);
            TransferSensorInputCustomSettings(src, dst);
        }

        /// <summary>
        /// Each of the three bypass-affects flags is gated by its own availability flag on `dst`,
        /// so any subset may be copied.
        /// </summary>
        public static void TransferBypassAffectsCok(SensorInputViewModel srcInput, SensorInputViewModel destInput) {
            if (destInput.BypassAffectsCokViewModel.BypassAffectsCokAvailable) {
                destInput.BypassAffectsCokViewModel.BypassAffectsCok = srcInput.BypassAffectsCokViewModel.BypassAffectsCok;
            }
            if (destInput.BypassAffectsCokViewModel.Bypass1and2AffectsCokAvailable) {
                destInput.BypassAffectsCokViewModel.Bypass1and2AffectsCok = srcInput.BypassAffectsCokViewModel.Bypass1and2AffectsCok;
            }
            if (destInput.BypassAffectsCokViewModel.Bypass4and5AffectsCokAvailable) {
                destInput.BypassAffectsCokViewModel.Bypass4and5AffectsCok = srcInput.BypassAffectsCokViewModel.Bypass4and5AffectsCok;
            }
        }

        /// <summary>
        /// Uses the SetCustomSettings overload without a key string, then hands the AC, DC and
        /// AC/DC limits with the AC/DC hysteresis to TransferGen.
        /// </summary>
        public static void TransferSensorInputCustomSettings(SensorInputViewModel src, SensorInputViewModel dst) {
            dst.SetCustomSettings(src.GetCustomSettings());

            WendyToZalmevanTransferHelper.TransferGen(src, dst, x => x.AcMax, x => x.AcMin, x => x.AcDcHysteresis, 
                x => x.DcMax, x => x.DcMin, x => x.AcDcMax, x => x.AcDcMin);
        }

        public static void Transfer(AnalogOutputViewModel src, AnalogOutputViewModel dst) {
            // The feeder and source selections are gated by `src`'s availability flags, not
            // `dst`'s. When enabled, the feeder is matched by MeasureChannel and the source by Id,
            // and First throws if `dst` has no match.
            if (src.FeederSelectionAvailable) {
                dst.SelectedFeeder = dst.AvailableFeeder.First(x => x.MeasureChannel == src.SelectedFeeder.MeasureChannel);
            }

            if (src.SourceSelectionAvailable) {
                dst.SelectedSource = dst.AvailableSources.First(x => x.Id == src.SelectedSource.Id);
            }

            TransferAnalogOutputCustomSettings(src, dst);
        }

        public static void TransferAnalogOutputCustomSettings(AnalogOutputViewModel src, AnalogOutputViewModel dst) {
            // The current range is matched by Value in `dst.AvailableCurrentRanges` and throws
            // when absent. The "^Output$" custom flag follows before the delay, input range and
            // break-point values.
            dst.SelectedCurrentRange = dst.AvailableCurrentRanges.First(x => x.Value == src.SelectedCurrentRange.Value);
            dst.SetCustomSettings("^Output$", src.GetCustomSettings("^Output$"));

            dst.SuppressionEnabled = src.SuppressionEnabled;

            dst.CurrentDelay = src.CurrentDelay;
            dst.InputRangeMax = src.InputRangeMax;
            dst.InputRangeMin = src.InputRangeMin;

            // The break-point settings are the enable flag plus two scale/value pairs, all copied
            // unconditionally.
            dst.BreakPointEnabled = src.BreakPointEnabled;
            dst.BreakPointScale1 = src.BreakPointScale1;
            dst.BreakPointScale2 = src.BreakPointScale2;
            dst.BreakPointValue1 = src.BreakPointValue1;
            dst.BreakPointValue2 = src.BreakPointValue2;
        }

        public static void Transfer(EccentricityMeasurementViewModel src, EccentricityMeasurementViewModel dst) {
            // The evaluation may end up null (FirstOrDefault), while the key source must exist in
            // `dst.KeySources` with an equal Value, or First throws.
            dst.SelectedEvaluation = dst.AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == src.SelectedEvaluation.EvaluationId);
            dst.SelectedKeySource = dst.KeySources.First(x => x.Value == src.SelectedKeySource.Value);

            // When `src`'s custom flag is set, `dst` is switched to custom and gets the cutoff
            // frequencies and sub- and over-speed from `src`. When it is not set, `dst`'s flag and
            // those four values stay as they were, while the speed settings after this block are
            // always copied.
            if (src.GetCustomSettings("^Measurement$")) {
                dst.SetCustomSettings("^Measurement$", true);
                dst.LowerCutoffFrequency = src.LowerCutoffFrequency;
                dst.UpperCutoffFrequency = src.UpperCutoffFrequency;
                dst.SubSpeed = src.SubSpeed;
                dst.OverSpeed = src.OverSpeed;
            }
            dst.RotationsPerCycleInstationary = src.RotationsPerCycleInstationary;
            dst.RotationsPerCycleStationary = src.RotationsPerCycleStationary;
            dst.SpeedTolerance = src.SpeedTolerance;
            dst.NominalSpeed = src.NominalSpeed;

            // Both MeasuringShiftµm and MeasuringShift are copied, along with the measuring window
            // bounds, the display name and the editor device context.
            dst.MeasuringShiftµm = src.MeasuringShiftµm;
            dst.MeasuringShift = src.MeasuringShift;
            dst.MeasuringEnd = src.MeasuringEnd;
            dst.MeasuringBegin = src.MeasuringBegin;
            dst.MeasurementDisplayName = src.MeasurementDisplayName;
            dst.EditorDeviceContext = src.EditorDeviceContext;

            dst.CurrentShift = src.CurrentShift;
        }

        /// <summary>
        /// `dst` always ends in custom mode. Its upper cutoff comes from `src` only if `src` was
        /// custom; otherwise it is set to `dst.CutoffFreqMax`. For example, a non-custom `src`
        /// yields `dst` flagged custom with its upper cutoff at its own maximum. The cutoff is
        /// assigned before the flag is set.
        /// </summary>
        public static void TransferFixedShaftBending(ShaftBendingMeasurementViewModel src, ShaftBendingMeasurementViewModel dst) {
            if (src.GetCustomSettings("^Measurement$")) {
                dst.UpperCutoffFrequency = src.UpperCutoffFrequency;
            } else {
                dst.UpperCutoffFrequency = dst.CutoffFreqMax;
            }

            dst.SetCustomSettings("^Measurement$", true);
            // The key source and evaluation must both exist in `dst`'s lists, matched by Value and
            // EvaluationId, or First throws.
            dst.SelectedKeySource = dst.KeySources.First(x => x.Value == src.SelectedKeySource.Value);
            dst.SelectedEvaluation = dst.AvailableEvaluations.First(x => x.EvaluationId == src.SelectedEvaluation.EvaluationId);
            dst.CutOffFrequencyDcRemoval = src.CutOffFrequencyDcRemoval;

            dst.MeasuringRange = src.MeasuringRange;
            dst.NominalSpeed = src.NominalSpeed;
            dst.OverSpeed = src.OverSpeed;
            dst.RotationsPerCycleInstationary = src.RotationsPerCycleInstationary;
            dst.RotationsPerCycleStationary = src.RotationsPerCycleStationary;
            dst.SpeedTolerance = src.SpeedTolerance;
            dst.SubSpeed = src.SubSpeed;

            // The nested analysis and run-up/down sub-models are copied through their own Transfer
            // overloads after the measurement values.
            Transfer(src.Analysis, dst.Analysis);
            Transfer(src.RunUpDown, dst.RunUpDown);
        }

        /// <summary>
        /// The custom flag is set first, then the key source and evaluation are matched with First,
        /// so a missing match throws. The cutoffs, speeds, range and time window follow before the
        /// nested sub-models.
        /// </summary>
        public static void Transfer(AbstractVibrationMeasurementViewModel src, AbstractVibrationMeasurementViewModel dst) {
            dst.SetCustomSettings("^Measurement$", src.GetCustomSettings("^Measurement$"));
            dst.SelectedKeySource = dst.KeySources.First(x => x.Value == src.SelectedKeySource.Value);
            dst.SelectedEvaluation = dst.AvailableEvaluations.First(x => x.EvaluationId == src.SelectedEvaluation.EvaluationId);

            dst.LowerCutoffFrequency = src.LowerCutoffFrequency;
            dst.MeasuringRange = src.MeasuringRange;
            dst.NominalSpeed = src.NominalSpeed;
            dst.OverSpeed = src.OverSpeed;
            dst.RotationsPerCycleInstationary = src.RotationsPerCycleInstationary;
            dst.RotationsPerCycleStationary = src.RotationsPerCycleStationary;
            dst.SpeedTolerance = src.SpeedTolerance;
            dst.SubSpeed = src.SubSpeed;
            dst.UpperCutoffFrequency = src.UpperCutoffFrequency;
            dst.SelectedTimeWindow = src.SelectedTimeWindow;

            Transfer(src.Analysis, dst.Analysis);
            Transfer(src.RunUpDown, dst.RunUpDown);
        }

        public static void Transfer(AbstractAnalysisViewModel src, AbstractAnalysisViewModel dst) {
            // The switch tests `dst.SelectedAnalysis` after the assignment, so only the settings
            // belonging to the chosen analysis kind are copied. Settings of the other kinds on
            // `dst` are left unchanged, and kinds without a case copy nothing more.
            dst.SelectedAnalysis = src.SelectedAnalysis;


            switch (dst.SelectedAnalysis) {
                case AnalysisEnum.BandAnalysis:
                case AnalysisEnum.EnergyInBandAnalysis:
                    // Band and energy-in-band analyses share the same eight min/max frequency
                    // ranges, so both cases copy them.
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
                case AnalysisEnum.OrderAnalysis:
                    // Each of the five order selections is matched by Value in `dst.Orders`. Any
                    // value absent there makes First throw.
                    dst.Na = dst.Orders.First(x => x.Value == src.Na.Value);
                    dst.Nb = dst.Orders.First(x => x.Value == src.Nb.Value);
                    dst.Nc = dst.Orders.First(x => x.Value == src.Nc.Value);
                    dst.Nd = dst.Orders.First(x => x.Value == src.Nd.Value);
                    dst.Ne = dst.Orders.First(x => x.Value == src.Ne.Value);
                    break;
                case AnalysisEnum.PeakVueAnalysis:
                    dst.PeakVueMeasuringRange = src.PeakVueMeasuringRange;
                    dst.UsePeakVueWaveform = src.UsePeakVueWaveform;
                    dst.SelectedPeakVueFilter = src.SelectedPeakVueFilter;
                    break;
                case AnalysisEnum.NotFirstOrderAnalysis:
                    // The not-first-order evaluation, its measuring range and the acceleration
                    // mode go to TransferGen as one group.
                    WendyToZalmevanTransferHelper.TransferGen(src, dst, x => x.NotFirstOrderEvaluation, x => x.NotFirstOrderMeasuringRange, x => x.AccelerationMode);
                    break;
            }
        }

        public static void Transfer(DistStatMeasurementViewModel src, DistStatMeasurementViewModel dst) {
            // Unlike the vibration overload, the key source and evaluation are resolved before the
            // custom flag is copied. Both use First, so `dst` must contain matching entries.
            dst.SelectedKeySource = dst.KeySources.First(x => x.Value == src.SelectedKeySource.Value);
            dst.SelectedEvaluation = dst.AvailableEvaluations.First(x => x.EvaluationId == src.SelectedEvaluation.EvaluationId);

            dst.SetCustomSettings("^Measurement$", src.GetCustomSettings("^Measurement$"));
            dst.GeometricFactor = src.GeometricFactor;
            dst.Invert = src.Invert;
            dst.LowerCutoffFrequency = src.LowerCutoffFrequency;
            dst.NominalSpeed = src.NominalSpeed;
            dst.OverSpeed = src.OverSpeed;
            dst.RotationsPerCycleInstationary = src.RotationsPerCycleInstationary;
            dst.RotationsPerCycleStationary = src.RotationsPerCycleStationary;
            // The run-up/down sub-model is copied between the speed settings and the shift and
            // angle settings, which come after it.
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
        /// `dst`'s point list is emptied, then refilled with new LinearizationPoint objects built
        /// from `src`'s LineNumber, PositionInMm and Voltage, in `src`'s order. An empty `src`
        /// leaves `dst` with no points, and other point properties are not carried over.
        /// </summary>
        public static void Transfer(LinearizationViewModel src, LinearizationViewModel dst) {
            dst.Points.Clear();
            foreach (var x in src.Points.Select(x => new LinearizationPoint { LineNumber = x.LineNumber, PositionInMm = x.PositionInMm, Voltage = x.Voltage })) {
                dst.Points.Add(x);
            }
        }
    }
}
