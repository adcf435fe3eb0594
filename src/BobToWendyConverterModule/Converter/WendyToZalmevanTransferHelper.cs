/*
 * Copies configuration from one view model into another, either of the same type or, for vibration
 * measurements, of a related type. The copying is done property by property and in place, so the
 * destination keeps its own objects. Selections are not copied as references: each one is looked
 * up by key in the destination's own list of available items. Optional sections are written only
 * when the destination reports that they are available or used. TransferGen uses reflection to
 * copy plain property lists, and the typed Transfer overloads combine it with direct assignments.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonProfileModule.Profile.Dual.DistStat;
using CommonProfileModule.Profile.Speed;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Output;

namespace BobToWendyConverterModule.Converter
{
  /// <summary>
  /// Holds no state; every member is static and works only on the two objects it is given.
  /// </summary>
  public  class WendyToZalmevanTransferHelper
    {
        /// <summary>
        /// Simple Copy in PropertiesList
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="scr"></param>
        /// <param name="dst"></param>
        /// <param name="propertyExpressions"></param>
        public static void TransferGen<T>(T scr, T dst, params Expression<Func<T, object>>[] propertyExpressions)
        {
            // Each expression names one property to read from scr and write to dst, in the order
            // given; an empty list copies nothing.
            foreach (var propertyExpression in propertyExpressions)
            {
                Expression body = propertyExpression.Body;
                MemberExpression memberExpression = body as MemberExpression;

                // For a value-typed property such as a bool, the conversion to object wraps the
                // member access in a Convert UnaryExpression, so the body is not itself a
                // MemberExpression and the operand has to be unwrapped.
                if (memberExpression == null)
                {
                    memberExpression = (body as UnaryExpression).Operand as MemberExpression;
                }

                // Only direct property accesses on T work here: a field gives a null PropertyInfo,
                // and a chained path like x => x.A.B would set B on dst instead of on dst.A; both
                // fail at the next line.
                PropertyInfo propertyInfo = memberExpression.Member as PropertyInfo;
                // The value is read and written through reflection, so a reference-typed property
                // ends up pointing at the same object in both view models.
                propertyInfo.SetValue(dst, propertyInfo.GetValue(scr));
            }
        }


        /// <summary>
        /// Copies the five naming properties that identify the monitor and its place in the plant.
        /// </summary>
        public static void Transfer(WendyMonitorBasicViewModel src, WendyMonitorBasicViewModel dst)
        {
            TransferGen(src, dst,
               x => x.Block,
               x => x.CardName,
               x => x.Machine,
               x => x.Plant,
               x => x.SystemName);

        }


        /// <summary>
        /// Each of the seven functions is an object that dst already owns; only its input flags are
        /// overwritten, so every function property on dst must be non-null.
        /// </summary>
        public static void Transfer(AbstractDigitalInViewModel src, AbstractDigitalInViewModel dst)
        {
            TransferDigitalInInternal(src.ResetLatchCh1, dst.ResetLatchCh1);
            TransferDigitalInInternal(src.ResetLatchCh2, dst.ResetLatchCh2);
            TransferDigitalInInternal(src.Identify, dst.Identify);
            TransferDigitalInInternal(src.ExternBlocking, dst.ExternBlocking);
            TransferDigitalInInternal(src.Gwm, dst.Gwm);
            TransferDigitalInInternal(src.Key1Fct, dst.Key1Fct);
            TransferDigitalInInternal(src.Key2Fct, dst.Key2Fct);
        }

        /// <summary>
        /// Bypass is copied here, and the remaining functions are copied by
        /// TransferCommonSpeedInParts, which is public so that callers can copy that shared set
        /// without Bypass.
        /// </summary>
        public static void Transfer(SpeedDigitalInViewModel scr, SpeedDigitalInViewModel dst)
        {
            TransferDigitalInInternal(scr.Bypass, dst.Bypass);
            TransferCommonSpeedInParts(scr, dst);
        }

        public static void TransferCommonSpeedInParts(SpeedDigitalInViewModel scr, SpeedDigitalInViewModel dst)
        {


            TransferDigitalInInternal(scr.Identify, dst.Identify);
            TransferDigitalInInternal(scr.ResetLatchAll, dst.ResetLatchAll);
            TransferDigitalInInternal(scr.ResetLatchOut1, dst.ResetLatchOut1);
            TransferDigitalInInternal(scr.ResetLatchOut2, dst.ResetLatchOut2);
            TransferDigitalInInternal(scr.ResetLatchOut4, dst.ResetLatchOut4);
            TransferDigitalInInternal(scr.ResetLatchOut5, dst.ResetLatchOut5);
            TransferDigitalInInternal(scr.ResetMaxSpeed1, dst.ResetMaxSpeed1);
            TransferDigitalInInternal(scr.ResetMaxSpeed2, dst.ResetMaxSpeed2);
            TransferDigitalInInternal(scr.ResetRotationalDirection, dst.ResetRotationalDirection);
            TransferDigitalInInternal(scr.TestValue1Active, dst.TestValue1Active);
            TransferDigitalInInternal(scr.TestValue2Active, dst.TestValue2Active);
            TransferDigitalInInternal(scr.TestValue1Deactive, dst.TestValue1Deactive);
            TransferDigitalInInternal(scr.TestValue2Deactive, dst.TestValue2Deactive);
        }

        /// <summary>
        /// Copies the six selection flags, UseDin1 to UseDin5 and UseOff, from one function to
        /// another; the function objects themselves are not replaced.
        /// </summary>
        public static void TransferDigitalInInternal(WendyMonitorFunctionProperty src, WendyMonitorFunctionProperty dst)
        {
            TransferGen(src, dst,
                x => x.UseDin1,
                x => x.UseDin2,
                x => x.UseDin3,
                x => x.UseDin4,
                x => x.UseDin5,
                x => x.UseOff);
        }

        /// <summary>
        /// Each selection is matched by key in dst's own list. For example, a source feeder on
        /// MeasureChannel 2 selects the dst feeder whose MeasureChannel is 2. First throws
        /// InvalidOperationException if dst has no matching item.
        /// </summary>
        public static void Transfer(AnalogOutputViewModel scr, AnalogOutputViewModel dst)
        {
            // The feeder and source selections are gated on the source's availability flags, not
            // the destination's.
            if (scr.FeederSelectionAvailable)
            {
                dst.SelectedFeeder = dst.AvailableFeeder.First(x => x.MeasureChannel == scr.SelectedFeeder.MeasureChannel);
            }

            if (scr.SourceSelectionAvailable)
            {
                dst.SelectedSource = dst.AvailableSources.First(x => x.Id == scr.SelectedSource.Id);
            }

            TransferCustomSettings(scr, dst);
        }

        private static void TransferCustomSettings(AnalogOutputViewModel scr, AnalogOutputViewModel dst)
        {
            // The current range is matched by Value in dst's AvailableCurrentRanges, and First
            // throws if dst offers no equal range.
            dst.SelectedCurrentRange = dst.AvailableCurrentRanges.First(x => x.Value == scr.SelectedCurrentRange.Value);


            // The same key is used for reading and writing, so the settings are written back into
            // the matching group on dst.
            dst.SetCustomSettings("^Output$", scr.GetCustomSettings("^Output$"));

            dst.SuppressionEnabled = scr.SuppressionEnabled;
            dst.CurrentDelay = scr.CurrentDelay;
            dst.InputRangeMax = scr.InputRangeMax;
            dst.InputRangeMin = scr.InputRangeMin;

            // The breakpoint scales and values are copied whether or not breakpoints are enabled,
            // so they are kept if the feature is switched on later.
            dst.BreakPointEnabled = scr.BreakPointEnabled;
            dst.BreakPointScale1 = scr.BreakPointScale1;
            dst.BreakPointScale2 = scr.BreakPointScale2;
            dst.BreakPointValue1 = scr.BreakPointValue1;
            dst.BreakPointValue2 = scr.BreakPointValue2;

        }

        
        
        
        /// <summary>
        /// The circuit mode is matched by EnumEntry against dst's own options, and First throws if
        /// there is no match.
        /// </summary>
        public static void Transfer(
            DigitalOutputViewModel scr,
            DigitalOutputViewModel dst)
        {
            dst.SelectedCircuitMode = dst.AvailableCircuitMode.First(x => x.EnumEntry == scr.SelectedCircuitMode.EnumEntry);

            dst.BypassAffectsCok = scr.BypassAffectsCok;

            // The destination's threshold part may be null and is checked before use; the source
            // part is then read without a check, so it must exist whenever the destination part is
            // available.
            var dstThresholdPart = dst.getSimpleThresholdViewModel();
            var scrThresholdPart = scr.getSimpleThresholdViewModel();

            if (dstThresholdPart != null && dstThresholdPart.FunctionAvailable == true)
            {
                dstThresholdPart.FunctionEnabled = scrThresholdPart.FunctionEnabled;
                dstThresholdPart.DangerAlarmThreshold = scrThresholdPart.DangerAlarmThreshold;
                dstThresholdPart.AlertAlarmThreshold = scrThresholdPart.AlertAlarmThreshold;
                dstThresholdPart.Hysteresis = scrThresholdPart.Hysteresis;
                dstThresholdPart.DelayTime = scrThresholdPart.DelayTime;
                dstThresholdPart.EnableLatching = scrThresholdPart.EnableLatching;
                dstThresholdPart.LimitSuppressionEnabled = scrThresholdPart.LimitSuppressionEnabled;
                dstThresholdPart.MultiplierValue = scrThresholdPart.MultiplierValue;

            }

            // The common limit sections are copied after the circuit mode, bypass flag and simple
            // threshold.
            TransferCommonDigitalOutputParts(scr, dst);
        }

        /// <summary>
        /// Each of the four sections is copied only when dst reports FunctionAvailable. Because
        /// that flag is read directly, each getter on dst must return an object here.
        /// </summary>
        public static void TransferCommonDigitalOutputParts(DigitalOutputViewModel scr, DigitalOutputViewModel dst)
        {
            var dstPeV = dst.getPeakVueLimitsViewModel();
            var scrPeV = scr.getPeakVueLimitsViewModel();

            if (dstPeV.FunctionAvailable)
            {
                dstPeV.FunctionEnabled = scrPeV.FunctionEnabled;
                dstPeV.DangerLimit = scrPeV.DangerLimit;
                dstPeV.AlertLimit = scrPeV.AlertLimit;
                dstPeV.LimitSuppressionEnabled = scrPeV.LimitSuppressionEnabled;
            }

            // Band limits are copied as eight pairs of alert and danger values, together with the
            // enable and suppression flags.
            var dstBe = dst.getBandLimitsViewModel();
            var scrBe = scr.getBandLimitsViewModel();

            if (dstBe.FunctionAvailable)
            {
                dstBe.FunctionEnabled = scrBe.FunctionEnabled;
                dstBe.LimitSuppressionEnabled = scrBe.LimitSuppressionEnabled;
                dstBe.Band1AlertLimit = scrBe.Band1AlertLimit;
                dstBe.Band1DangerLimit = scrBe.Band1DangerLimit;
                dstBe.Band2AlertLimit = scrBe.Band2AlertLimit;
                dstBe.Band2DangerLimit = scrBe.Band2DangerLimit;
                dstBe.Band3AlertLimit = scrBe.Band3AlertLimit;
                dstBe.Band3DangerLimit = scrBe.Band3DangerLimit;
                dstBe.Band4AlertLimit = scrBe.Band4AlertLimit;
                dstBe.Band4DangerLimit = scrBe.Band4DangerLimit;
                dstBe.Band5AlertLimit = scrBe.Band5AlertLimit;
                dstBe.Band5DangerLimit = scrBe.Band5DangerLimit;
                dstBe.Band6AlertLimit = scrBe.Band6AlertLimit;
                dstBe.Band6DangerLimit = scrBe.Band6DangerLimit;
                dstBe.Band7AlertLimit = scrBe.Band7AlertLimit;
                dstBe.Band7DangerLimit = scrBe.Band7DangerLimit;
                dstBe.Band8AlertLimit = scrBe.Band8AlertLimit;
                dstBe.Band8DangerLimit = scrBe.Band8DangerLimit;



            }

            // Energy-in-band limits use the same layout of eight alert and danger pairs as the
            // band limits.
            var dstBeI = dst.getEnergyInBandLimitsViewModel();
            var scrBeI = scr.getEnergyInBandLimitsViewModel();

            if (dstBeI.FunctionAvailable)
            {
                dstBeI.FunctionEnabled = scrBeI.FunctionEnabled;
                dstBeI.LimitSuppressionEnabled = scrBeI.LimitSuppressionEnabled;
                dstBeI.Band1AlertLimit = scrBeI.Band1AlertLimit;
                dstBeI.Band1DangerLimit = scrBeI.Band1DangerLimit;
                dstBeI.Band2AlertLimit = scrBeI.Band2AlertLimit;
                dstBeI.Band2DangerLimit = scrBeI.Band2DangerLimit;
                dstBeI.Band3AlertLimit = scrBeI.Band3AlertLimit;
                dstBeI.Band3DangerLimit = scrBeI.Band3DangerLimit;
                dstBeI.Band4AlertLimit = scrBeI.Band4AlertLimit;
                dstBeI.Band4DangerLimit = scrBeI.Band4DangerLimit;
                dstBeI.Band5AlertLimit = scrBeI.Band5AlertLimit;
                dstBeI.Band5DangerLimit = scrBeI.Band5DangerLimit;
                dstBeI.Band6AlertLimit = scrBeI.Band6AlertLimit;
                dstBeI.Band6DangerLimit = scrBeI.Band6DangerLimit;
                dstBeI.Band7AlertLimit = scrBeI.Band7AlertLimit;
                dstBeI.Band7DangerLimit = scrBeI.Band7DangerLimit;
                dstBeI.Band8AlertLimit = scrBeI.Band8AlertLimit;
                dstBeI.Band8DangerLimit = scrBeI.Band8DangerLimit;
            }

            var dstPl = dst.getPeakPhaseViewModel();
            var scrPl = scr.getPeakPhaseViewModel();

            if (dstPl.FunctionAvailable)
            {
                dstPl.FunctionEnabled = scrPl.FunctionEnabled;
                dstPl.LimitSuppressionEnabled = scrPl.LimitSuppressionEnabled;
                // Orders are matched by Id in dst's AvailableOrders, so dst gets its own order
                // instances; First throws if an Id is missing.
                dstPl.SelectedOrder1 = dstPl.AvailableOrders.First(x => x.Id == scrPl.SelectedOrder1.Id);
                dstPl.SelectedOrder2 = dstPl.AvailableOrders.First(x => x.Id == scrPl.SelectedOrder2.Id);
                // Peak values carry alert, danger and hysteresis per channel, while phase values
                // also carry a baseline.
                dstPl.Peak1AlertThreshold = scrPl.Peak1AlertThreshold;
                dstPl.Peak1DangerThreshold = scrPl.Peak1DangerThreshold;
                dstPl.Peak1Hysteresis = scrPl.Peak1Hysteresis;
                dstPl.Peak2AlertThreshold = scrPl.Peak2AlertThreshold;
                dstPl.Peak2DangerThreshold = scrPl.Peak2DangerThreshold;
                dstPl.Peak2Hysteresis = scrPl.Peak2Hysteresis;
                dstPl.Phase1AlertThreshold = scrPl.Phase1AlertThreshold;
                dstPl.Phase1DangerThreshold = scrPl.Phase1DangerThreshold;
                dstPl.Phase1Hysteresis = scrPl.Phase1Hysteresis;
                dstPl.Phase1Baseline = scrPl.Phase1Baseline;
                dstPl.Phase2AlertThreshold = scrPl.Phase2AlertThreshold;
                dstPl.Phase2DangerThreshold = scrPl.Phase2DangerThreshold;
                dstPl.Phase2Hysteresis = scrPl.Phase2Hysteresis;
                dstPl.Phase2Baseline = scrPl.Phase2Baseline;
            }
        }




        /// <summary>
        /// Copies only the circuit mode, the bypass flag and the signed threshold part. It does not
        /// call TransferCommonDigitalOutputParts, so the PeakVue, band and peak/phase sections are
        /// left unchanged.
        /// </summary>
        public static void Transfer(
            DistStatDigitalOutputViewModel scr,
            DistStatDigitalOutputViewModel dst)
        {
            dst.SelectedCircuitMode = dst.AvailableCircuitMode.First(x => x.EnumEntry == scr.SelectedCircuitMode.EnumEntry);

            dst.BypassAffectsCok = scr.BypassAffectsCok;

            var dstThresholdPart = dst.getSimpleThresholdViewModel();
            var scrThresholdPart = scr.getSimpleThresholdViewModel();


            // The destination's threshold part is read without a null check here, so this overload
            // requires it to exist.
            if (dstThresholdPart.FunctionAvailable == true)
            {
                dstThresholdPart.FunctionEnabled = scrThresholdPart.FunctionEnabled;
                // T is inferred from the two threshold parts, and both the positive and negative
                // alert and danger thresholds are copied by reflection along with the shared
                // timing and latching values.
                TransferGen(scrThresholdPart, dstThresholdPart,
                   x => x.PosDangerAlarmThreshold,
                   x => x.PosAlertAlarmThreshold,
                   x => x.NegDangerAlarmThreshold,
                   x => x.NegAlertAlarmThreshold,
                   x => x.Hysteresis,
                   x => x.DelayTime,
                   x => x.EnableLatching,
                   x => x.LimitSuppressionEnabled,
                   x => x.MultiplierValue);
            }


        }

        /// <summary>
        /// The sensor is copied before any Uses flag is read from dst, so any flag that depends on
        /// the selected sensor already reflects the copied one. The selected objects are assigned
        /// as references from src, not looked up in a list on dst.
        /// </summary>
        public static void Transfer(SensorInputViewModel src, SensorInputViewModel dst)
        {
            TransferGen(src, dst, x => x.PointId, x => x.SelectedSensor);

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
                dst.ConnectionType = src.ConnectionType;
            }
        }

        /// <summary>
        /// The explicit type argument types the property lambdas against the source's type, and dst
        /// is passed as that type, so only properties declared on
        /// AbstractVibrationMeasurementViewModel are copied.
        /// </summary>
        public static void Transfer(AbstractVibrationMeasurementViewModel src, WendyAbstractVibrationMeasurementViewModel dst)
        {
            // The custom settings are written first, so the explicit assignments that follow are
            // applied after them.
            dst.SetCustomSettings("^Measurement$", src.GetCustomSettings("^Measurement$"));

            // The key source is matched by Value and the evaluation by EvaluationId in dst's own
            // lists, and each First throws if there is no match.
            dst.SelectedKeySource = dst.KeySources.First(x => x.Value == src.SelectedKeySource.Value);
            dst.SelectedEvaluation = dst.AvailableEvaluations.First(x => x.EvaluationId == src.SelectedEvaluation.EvaluationId);
            TransferGen<AbstractVibrationMeasurementViewModel>(src, dst,
                x => x.LowerCutoffFrequency,
                x => x.MeasuringRange,
                x => x.NominalSpeed,
                x => x.OverSpeed,
                x => x.RotationsPerCycleInstationary,
                x => x.RotationsPerCycleStationary,
                x => x.SpeedTolerance,
                x => x.Subspeed,
                x => x.UpperCutoffFrequency);
        }
    }
}
