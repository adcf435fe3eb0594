/*
 * Static copy routines move speed-monitor view-model settings from a source view model to its HW8
 * counterpart. Each routine hands the per-property copy to WendyToZalmevanTransferHelper, through
 * TransferGen with property selectors or through TransferDigitalInInternal. Several steps copy a
 * value only when the destination reports that it supports the feature, so unsupported HW8
 * features keep whatever the destination already held. The digital-in Transfer calls
 * TransferDigitalInOpMode, and the speed transfer definitions call TransferDeltaRPM once for each
 * channel block.
 */
using CommonProfileModule.Profile;
using CommonProfileModule.ProfileZalmevan2;
using CommonProfileModule.ProfileZalmevan2.Speed;
using CommonProfileModule.ProfileZalmevan2.SpeedHW8;
using System;

namespace BobToWendyConverterModule.Converter.Zalmevan2ToZalmevan2HW8.Speed
{
    /// <summary>
    /// TransferHelper für Zalmevan2 -> Zalmevan2HW8
    /// </summary>
    public class Zalmevan2ToZalmevan2HW8TransferHelper
    {
        /// <summary>
        /// Transferiert digitalInViewModel Properties
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        public static void Transfer(Zalmevan2DigitalInViewModel src, Zalmevan2DigitalInViewModel dst)
        {
            WendyToZalmevanTransferHelper.TransferDigitalInInternal(
                src.ResetLatchCh1,
                dst.ResetLatchCh1);

            WendyToZalmevanTransferHelper.TransferDigitalInInternal(
                src.ResetLatchCh2,
                dst.ResetLatchCh2);

            WendyToZalmevanTransferHelper.TransferDigitalInInternal(
                src.Identify,
                dst.Identify);

            // A non-null ExternBlocking on the destination selects the single combined blocking
            // input. Otherwise the per-channel Ch1 and Ch2 blocking functions are copied instead,
            // so only one of the two forms is ever transferred.
            if (dst.ExternBlocking != null)
            {
                WendyToZalmevanTransferHelper.TransferDigitalInInternal(
                    src.ExternBlocking,
                    dst.ExternBlocking);
            }
            else
            {
                WendyToZalmevanTransferHelper.TransferDigitalInInternal(
                    src.ExternBlockingFctCh1,
                    dst.ExternBlockingFctCh1);

                WendyToZalmevanTransferHelper.TransferDigitalInInternal(
                    src.ExternBlockingFctCh2,
                    dst.ExternBlockingFctCh2);
            }

            WendyToZalmevanTransferHelper.TransferDigitalInInternal(
                src.Gwm,
                dst.Gwm);

            // The operation mode holds several digital-input flags, so it goes through its own
            // property-wise copy instead of TransferDigitalInInternal.
            TransferDigitalInOpMode(src.OperationModeFct, dst.OperationModeFct);

            WendyToZalmevanTransferHelper.TransferDigitalInInternal(
                src.Key1Fct,
                dst.Key1Fct);

            WendyToZalmevanTransferHelper.TransferDigitalInInternal(
                src.Key2Fct,
                dst.Key2Fct);

            WendyToZalmevanTransferHelper.TransferDigitalInInternal(
                src.SnapShot,
                dst.SnapShot);

            WendyToZalmevanTransferHelper.TransferDigitalInInternal(
                src.EventTrigger,
                dst.EventTrigger);
        }

        /// <summary>
        /// Tranferiert SensorInput. SensorInputViewModel -> Zalmevan2HW8SensorInputViewModel
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        public static void Transfer(SensorInputViewModel src, Zalmevan2HW8SensorInputViewModel dst)
        {
            // PointId and SelectedSensor are copied unconditionally. The remaining sensor fields
            // follow only when the destination reports that it uses them.
            WendyToZalmevanTransferHelper.TransferGen<SensorInputViewModel>(
                src,
                dst,
                x => x.PointId,
                x => x.SelectedSensor);

            // Each Uses flag is read from dst, not src. When the HW8 input lacks a feature, the
            // source value is dropped silently and the destination keeps its previous value.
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
        /// Transferiert die Profile von Zalmevan2SpeedDigitalInViewModel->Zalmevan2SpeedDigitalInViewModel.
        /// </summary>
        /// <param name="scr"></param>
        /// <param name="dst"></param>
        public static void Transfer(Zalmevan2SpeedDigitalInViewModel scr, Zalmevan2SpeedDigitalInViewModel dst)
        {
            // Both channel blocking functions are copied first, then the speed-input parts handled
            // by the common helper.
            WendyToZalmevanTransferHelper.TransferDigitalInInternal(scr.ExternBlockingFctCh1, dst.ExternBlockingFctCh1);
            WendyToZalmevanTransferHelper.TransferDigitalInInternal(scr.ExternBlockingFctCh2, dst.ExternBlockingFctCh2);

            WendyToZalmevanTransferHelper.TransferCommonSpeedInParts(scr, dst);
        }


        /// <summary>
        /// Transferiert die OperatingMode.
        /// </summary>
        /// <param name="src">Die involvierte Source</param>
        /// <param name="dst">Der zu befüllende Destination-ViewModel</param>
        public static void TransferDigitalInOpMode(Zalmevan2OperationModeFunctionProperty src, Zalmevan2OperationModeFunctionProperty dst)
        {
            // Copies the five Din selections and UseOff one property at a time, in the listed
            // order.
            WendyToZalmevanTransferHelper.TransferGen(
                src,
                dst,
                x => x.UseDin1,
                x => x.UseDin2,
                x => x.UseDin3,
                x => x.UseDin4,
                x => x.UseDin5,
                x => x.UseOff);
        }

        /// <summary>
        /// Transferiert die DeltaRPM.
        /// </summary>
        /// <param name="src">Die involvierte Source</param>
        /// <param name="dst">Der zu befüllende Destination-ViewModel</param>
        public static void TransferDeltaRPM(DeltaRPMViewModel src, DeltaRPMViewModel dst)
        {
            // Copies the minimum and maximum trigger range together with the negative and positive
            // delta limits. Callers pass matching blocks, for example DeltaRPM1 into DeltaRPM1.
            WendyToZalmevanTransferHelper.TransferGen(
                src,
                dst,
                x => x.MinTriggerRange,
                x => x.MaxTriggerRange,
                x => x.NegDelta,
                x => x.PosDelta);
        }
    }
}
