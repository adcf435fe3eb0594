/*
 * Converts a Zalmevan2 speed monitor profile into a Dixon speed profile for a given
 * DixonMonitorDevice and returns the device config built from it.
 * AbstractSpeedTransferDefinition.TransferImpl copies the groups in a fixed order. It calls two
 * abstract hooks, TransferDigitalInput and TransferDeltaRPM, for the parts that differ between the
 * redundant and standard variants. Private Transfer overloads copy measurements and digital
 * outputs field by field. Output entries are matched by pin, and their selections are resolved
 * against the lists the target offers. The two exported subclasses supply the hooks and the source
 * and target profile types.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.Speed;
using CommonProfileModule.ProfileZalmevan2.Speed;
using FenbeRio;
using DixonProfileModule.ProfileDixon.Speed;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using SpeedDigitalInViewModel = CommonProfileModule.Profile.Speed.SpeedDigitalInViewModel;
using SpeedDigitalOutViewModel = CommonProfileModule.Profile.Speed.SpeedDigitalOutViewModel;
using AbstractSpeedMeasurementViewModel = CommonProfileModule.Profile.Speed.AbstractSpeedMeasurementViewModel;
using DeltaRPMViewModel = CommonProfileModule.ProfileZalmevan2.Speed.DeltaRPMViewModel;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Speed
{
    /// <summary>
    /// Tdst must have a parameterless constructor because the target profile is created inside
    /// TransferImpl; the base receives DeviceType.Speed.
    /// </summary>
    public abstract class AbstractSpeedTransferDefinition<Tscr,Tdst> : AbstractTransferDefinition<DixonMonitorDevice, Tscr>
        where Tscr : Zalmevan2MonitorSpeedProfile
        where Tdst : MonitorSpeedProfile,new()
    {
        protected AbstractSpeedTransferDefinition() : base(DeviceType.Speed)
        {

        }

        /// <summary>
        /// Creates the target with its device context first. It fills every group, and only then
        /// creates the config and writes the profile into it, so the container receives the
        /// completed values.
        /// </summary>
        protected override IDeviceConfig TransferImpl(DixonMonitorDevice targetDevice, Tscr source)
        {
            var target = new Tdst
            {
                EditorDeviceContext = targetDevice,
            };

            WendyToZalmevanTransferHelper.Transfer(source.BasicSetting, target.BasicSetting);
            Zalmevan2ToDixonTransferHelper.Transfer(source.Input1, target.Input1);
            Zalmevan2ToDixonTransferHelper.Transfer(source.Input2, target.Input2);
            // The variant-specific digital inputs are copied first through the subclass hook, then
            // the inputs common to all speed profiles.
            TransferDigitalInput(source.DigitalInPins, target.DigitalInPins);
            TransferCommonSpeedInParts(source.DigitalInPins, target.DigitalInPins);
            Transfer(source.Measurement1, target.Measurement1);
            Transfer(source.Measurement2, target.Measurement2);
            Zalmevan2ToDixonTransferHelper.Transfer(source.CurrentOut1, target.CurrentOut1);
            Zalmevan2ToDixonTransferHelper.Transfer(source.CurrentOut2, target.CurrentOut2);
            Transfer(source.DigitalOutPins, target.DigitalOutPins);
            // Digital outputs have only one BypassAffectsCok flag, so the same value is applied to
            // both inputs with indexes 1 and 2.
            Zalmevan2ToDixonTransferHelper.TransferBypassAffectsCok(source.DigitalOutPins.BypassAffectsCok, target.Input1, 1);
            Zalmevan2ToDixonTransferHelper.TransferBypassAffectsCok(source.DigitalOutPins.BypassAffectsCok, target.Input2, 2);
            TransferDeltaRPM(source, target);

            var config = target.CreateNewDefaultConfig();
            target.WriteToContainer(config);

            return config;
        }

        /// <summary>
        /// Hook for the digital input functions that exist only in one variant; the common ones are
        /// handled by TransferCommonSpeedInParts.
        /// </summary>
        protected abstract void TransferDigitalInput(SpeedDigitalInViewModel src, DixonProfileModule.ProfileDixon.Speed.SpeedDigitalInViewModel dst);
        /// <summary>
        /// Copies the fifteen digital input functions shared by both speed variants, each through
        /// TransferDigitalInInternal, pairing each source property with the target property of the
        /// same name.
        /// </summary>
        protected void TransferCommonSpeedInParts(SpeedDigitalInViewModel scr, DixonProfileModule.ProfileDixon.Speed.SpeedDigitalInViewModel dst)
        {
            Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.Identify, dst.Identify);
            Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.ResetLatchAll, dst.ResetLatchAll);
            Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.ResetLatchOut1, dst.ResetLatchOut1);
            Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.ResetLatchOut2, dst.ResetLatchOut2);
            Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.ResetLatchOut4, dst.ResetLatchOut4);
            Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.ResetLatchOut5, dst.ResetLatchOut5);
            Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.ResetMaxSpeed1, dst.ResetMaxSpeed1);
            Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.ResetMaxSpeed2, dst.ResetMaxSpeed2);
            Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.ResetRotationalDirection, dst.ResetRotationalDirection);
            Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.TestValue1Active, dst.TestValue1Active);
            Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.TestValue2Active, dst.TestValue2Active);
            Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.TestValue1Deactive, dst.TestValue1Deactive);
            Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.TestValue2Deactive, dst.TestValue2Deactive);
            Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.EventTrigger, dst.EventTrigger);
            Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.SnapShot, dst.SnapShot);
        }

        /// <summary>
        /// Copies a measurement channel's settings one property at a time. The custom settings are
        /// carried over by reading and writing with the same "^Measurement$" key.
        /// </summary>
        private void Transfer(AbstractSpeedMeasurementViewModel scr, DixonProfileModule.ProfileDixon.Speed.AbstractSpeedMeasurementViewModel dst)
        {
            dst.SetCustomSettings("^Measurement$", scr.GetCustomSettings("^Measurement$"));
            dst.Accdampingtime = scr.Accdampingtime;
            dst.Averaging = scr.Averaging;
            dst.ChannelOff = scr.ChannelOff;
            dst.Gap_Thr_Limit = scr.Gap_Thr_Limit;
            dst.Glitchsuppression = scr.Glitchsuppression;
            dst.Inputedge = scr.Inputedge;
            dst.Inputmode = scr.Inputmode;
            dst.Lo_Tr_Thr_Limit = scr.Lo_Tr_Thr_Limit;
            dst.Maximumspeed = scr.Maximumspeed;
            dst.MaxRangeAcc = scr.MaxRangeAcc;
            dst.MaxRangeSpeed = scr.MaxRangeSpeed;
            dst.Measuremode = scr.Measuremode;
            dst.MinRangeAcc = scr.MinRangeAcc;
            dst.MinRangeSpeed = scr.MinRangeSpeed;
            dst.Numberofteeth = scr.Numberofteeth;
            dst.Offstracking = scr.Offstracking;
            dst.Prefrotdirection = scr.Prefrotdirection;
            dst.Pulseoutactiv = scr.Pulseoutactiv;
            dst.Pulseoutfunction = scr.Pulseoutfunction;
            dst.ActivateAdvancedSynchronization = scr.ActivateAdvancedSynchronization;
            dst.Pulseoutinvers = scr.Pulseoutinvers;
            dst.Resrotdirection = scr.Resrotdirection;
            dst.Standstilltime = scr.Standstilltime;
            dst.Symmetry = scr.Symmetry;
            dst.Testvalue = scr.Testvalue;
            // A cast between two different enum types converts by the underlying numeric value,
            // not by member name, so the two enums must use the same numbers for matching entries.
            dst.Testvaluesourceselect = (DixonProfileModule.ProfileDixon.Speed.TestvalueSourceSelect)scr.Testvaluesourceselect;
            dst.TestvalueToCurrentOut_Enabled = scr.TestvalueToCurrentOut_Enabled;
            dst.Testvalue_Enabled = scr.Testvalue_Enabled;
            dst.Timeout = scr.Timeout;
            dst.Transmissionratio = scr.Transmissionratio;
            dst.Up_Tr_Thr_Limit = scr.Up_Tr_Thr_Limit;
            
            // Only the Zalmevan2 measurement type carries a separate numerator and denominator for
            // the transmission ratio; other pairs keep the target defaults for them.
            if( scr is Zalmevan2SpeedMeasurementViewModel src && dst is SpeedMeasurementViewModel dest)
            {
                dest.Transmissionrationumerator = src.Transmissionrationumerator;
                dest.Transmissionratiodenominator = src.Transmissionratiodenominator;
            }

            // This check is separate from the one above, so a pair that matches both type tests
            // has the numerator and denominator set twice from the same source values.
            if(scr is CommonProfileModule.ProfileZalmevan2.SpeedHW8.Zalmevan2SpeedHW8MeasurementViewModel src_hw8 && dst is DixonProfileModule.ProfileDixon.SpeedHW8.SpeedHW8MeasurementViewModel dest_hw8)
            {
                dest_hw8.Transmissionrationumerator = src_hw8.Transmissionrationumerator;
                dest_hw8.Transmissionratiodenominator = src_hw8.Transmissionratiodenominator;
            }
        }

        /// <summary>
        /// For each target output, finds the source output with the same OutputPin. Target outputs
        /// with no matching source pin keep their current settings, and source outputs with no
        /// target pin are ignored.
        /// </summary>
        private void Transfer(SpeedDigitalOutViewModel scr, DixonProfileModule.ProfileDixon.Speed.SpeedDigitalOutViewModel dst)
        {
            dst.LimitSuppressionEnabled = scr.LimitSuppressionEnabled;

            foreach (var output_dst in dst.Outputs)
            {
                var output_scr = scr.Outputs.FirstOrDefault(o => o.OutputPin == output_dst.OutputPin);
                if (output_scr != null)
                {
                    // The data source is looked up in the target's own list by measure channel
                    // plus Item2.Id. If no entry matches, FirstOrDefault returns the default value
                    // and that default is assigned.
                    output_dst.SelectedDataSource = output_dst.AvailableDataSources.FirstOrDefault(d => d.Item1.MeasureChannel == output_scr.SelectedDataSource.Item1.MeasureChannel && d.Item2.Id == output_scr.SelectedDataSource.Item2.Id);
                    // The function is resolved by FuncId in the target's AvailableFunctions, and
                    // the circuit mode below is resolved by EnumEntry. In both cases an id missing
                    // from the target list yields the default value.
                    output_dst.SelectedFunction = output_dst.AvailableFunctions.FirstOrDefault(f => f.FuncId == output_scr.SelectedFunction.FuncId);
                    output_dst.InnerLimitA = output_scr.InnerLimitA;
                    output_dst.InnerLimitB = output_scr.InnerLimitB;
                    output_dst.InnerHysteresis = output_scr.InnerHysteresis;
                    output_dst.Led1 = output_scr.Led1;
                    output_dst.Led2 = output_scr.Led2;
                    output_dst.SelectedCircuitMode = output_dst.AvailableCircuitMode.FirstOrDefault(c => c.EnumEntry== output_scr.SelectedCircuitMode.EnumEntry);
                }
            }
        }

        /// <summary>
        /// Copies the four delta speed limits and trigger range bounds between the Zalmevan2 and
        /// Dixon DeltaRPM view models.
        /// </summary>
        protected void Transfer(DeltaRPMViewModel src, DixonProfileModule.ProfileDixon.Speed.DeltaRPMViewModel dest)
        {
            dest.NegDelta = src.NegDelta;
            dest.PosDelta = src.PosDelta;
            dest.MaxTriggerRange = src.MaxTriggerRange;
            dest.MinTriggerRange = src.MinTriggerRange;
        }

        /// <summary>
        /// Hook for the delta-RPM groups, which the subclasses hold in different numbers and under
        /// different names.
        /// </summary>
        protected abstract void TransferDeltaRPM(Tscr src, Tdst dst);

    }


    /// <summary>
    /// Redundant variant: it copies a single DeltaRPMRedundant group, and its only variant-specific
    /// digital input is Bypass.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class RedundantSpeedTransferDefinition : AbstractSpeedTransferDefinition<Zalmevan2MonitorSpeedProfileRedundant, MonitorSpeedProfileRedundant>
    {
        protected override void TransferDeltaRPM(Zalmevan2MonitorSpeedProfileRedundant src, MonitorSpeedProfileRedundant dst)
        {
            Transfer(src.DeltaRPMRedundant, dst.DeltaRPMRedundant);
        }

        protected override void TransferDigitalInput(SpeedDigitalInViewModel src, DixonProfileModule.ProfileDixon.Speed.SpeedDigitalInViewModel dst)
        {
            WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.Bypass, dst.Bypass);
        }
    }


    /// <summary>
    /// Standard variant: it copies two delta-RPM groups, one per channel.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SpeedTransferDefinition : AbstractSpeedTransferDefinition<Zalmevan2MonitorSpeedProfile, MonitorSpeedProfile>
    {
        protected override void TransferDeltaRPM(Zalmevan2MonitorSpeedProfile src, MonitorSpeedProfile dst)
        {
            Transfer(src.DeltaRPM1, dst.DeltaRPM1);
            Transfer(src.DeltaRPM2, dst.DeltaRPM2);
        }

        /// <summary>
        /// The external blocking functions for both channels are copied only when the source is a
        /// Zalmevan2SpeedDigitalInViewModel and the target a DixonSpeedDigitalInViewModel;
        /// otherwise no variant-specific input is transferred.
        /// </summary>
        protected override void TransferDigitalInput(SpeedDigitalInViewModel src, DixonProfileModule.ProfileDixon.Speed.SpeedDigitalInViewModel dst)
        {
            if (src is Zalmevan2SpeedDigitalInViewModel src_bern && dst is DixonProfileModule.ProfileDixon.Speed.DixonSpeedDigitalInViewModel dst_Dix)
            { 
                WendyToZalmevanTransferHelper.TransferDigitalInInternal(src_bern.ExternBlockingFctCh1, dst_Dix.ExternBlockingFctCh1);
                WendyToZalmevanTransferHelper.TransferDigitalInInternal(src_bern.ExternBlockingFctCh2, dst_Dix.ExternBlockingFctCh2);
            }


        }
    }


}
