/*
 * Copies a speed-monitor HW8 profile into a new destination profile for a Dixon6 HW8 monitor
 * device and returns the resulting device configuration. TransferImpl runs the steps in a fixed
 * order: basic settings, analog inputs, digital inputs, measurements, current outputs, digital
 * outputs and delta RPM. Two of those steps are abstract so that subclasses can add the parts
 * specific to their variant. The private Transfer overloads copy the measurement and
 * digital-output view models, and the protected delta-RPM overload is there for subclasses to
 * call. Only after every part has been copied is the destination written into a fresh default
 * config.
 */
using System.Linq;
using BobToWendyConverterModule.Converter.Dixon2Transfer;
using BobToWendyConverterModule.Converter.DixonTransfer;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using Dixon6MonitorModule;
using ElroNor.Profile.SpeedHW8;
using DixonProfileModule.ProfileDixon.Speed;
using DixonProfileModule.ProfileDixon.SpeedHW8;
using WendyProfileModule.Common;


namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Dixon.HW8ToHW8_Speed
{
    /// <summary>
    /// Tscr is the source profile type and Tdst is the destination profile type, which the base
    /// definition is not told about. Tdst needs new() because TransferImpl creates it directly.
    /// </summary>
    public abstract class AbstractSpeedTransferDefinition<Tscr, Tdst> : AbstractTransferDefinition<Dixon6HW8MonitorDevice, Tscr>
        where Tscr : MonitorSpeedHW8Profile
        where Tdst : MonitorSpeedHW8Profile, new()
    {
        protected AbstractSpeedTransferDefinition()
            : base(46)
        {}

        /// <summary>
        /// Hook for digital inputs that exist only in one profile variant; TransferImpl calls it
        /// before the common inputs are copied.
        /// </summary>
        protected abstract void TransferDigitalInput(SpeedDigitalInViewModel src, SpeedDigitalInViewModel dst);
        /// <summary>
        /// Takes whole profiles rather than view models because variants expose different delta-RPM
        /// blocks, for example one redundant block or two channel blocks.
        /// </summary>
        protected abstract void TransferDeltaRPM(Tscr src, Tdst dst);
        
        protected override IDeviceConfig TransferImpl(Dixon6HW8MonitorDevice targetDevice, Tscr source)
        {
            // The destination is bound to the target device as soon as it is created, before any
            // value is copied into it.
            Tdst destination = new Tdst { EditorDeviceContext = targetDevice };
            WendyToZalmevanTransferHelper.Transfer(source.BasicSetting, destination.BasicSetting);
            DixonToDixon2TransferHelper.Transfer(source.Input1, destination.Input1);
            DixonToDixon2TransferHelper.Transfer(source.Input2, destination.Input2);
            // Variant-specific inputs are copied first, then TransferCommonSpeedInParts copies the
            // inputs that every variant shares.
            TransferDigitalInput(source.DigitalInPins, destination.DigitalInPins);
            TransferCommonSpeedInParts(source.DigitalInPins, destination.DigitalInPins);
            Transfer(source.Measurement1, destination.Measurement1);
            Transfer(source.Measurement2, destination.Measurement2);
            DixonToDixon2TransferHelper.Transfer(source.CurrentOut1, destination.CurrentOut1);
            DixonToDixon2TransferHelper.Transfer(source.CurrentOut2, destination.CurrentOut2);
            Transfer(source.DigitalOutPins, destination.DigitalOutPins);
            TransferDeltaRPM(source, destination);

            // Everything must be transferred before this point, because WriteToContainer takes a
            // snapshot of the destination's current values into the new default config.
            var writeWindow = destination.CreateNewDefaultConfig();
            destination.WriteToContainer(writeWindow);
            return writeWindow;
        }

        /// <summary>
        /// Copies the digital-input assignments shared by all speed variants, covering identify,
        /// latch resets, max-speed and rotation resets, test-value switches, event trigger and
        /// snapshot, one pin function at a time.
        /// </summary>
        protected void TransferCommonSpeedInParts(SpeedDigitalInViewModel scr, SpeedDigitalInViewModel dst)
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
        /// Copies every measurement-channel setting from source to destination, property by
        /// property.
        /// </summary>
        private void Transfer(AbstractSpeedMeasurementViewModel scr, AbstractSpeedMeasurementViewModel dst)
        {
            // Custom settings whose key matches the anchored pattern are carried over before the
            // individual properties are set.
            dst.SetCustomSettings(@"^Measurement$", scr.GetCustomSettings(@"^Measurement$"));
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
            dst.Testvaluesourceselect = scr.Testvaluesourceselect;
            dst.TestvalueToCurrentOut_Enabled = scr.TestvalueToCurrentOut_Enabled;
            dst.Testvalue_Enabled = scr.Testvalue_Enabled;
            dst.Timeout = scr.Timeout;
            // The single ratio value is set to zero rather than copied; the numerator and
            // denominator below carry the ratio instead.
            dst.Transmissionratio = 0d;
            dst.Up_Tr_Thr_Limit = scr.Up_Tr_Thr_Limit;

            // The `as` casts yield null for other measurement subtypes, so the
            // numerator/denominator pair is copied only when both sides are HW8 measurement
            // models.
            SpeedHW8MeasurementViewModel srcHw8 = scr as SpeedHW8MeasurementViewModel;
            SpeedHW8MeasurementViewModel dstHw8 = dst as SpeedHW8MeasurementViewModel;

            if (dstHw8 != null && srcHw8 != null)
            {
                dstHw8.Transmissionrationumerator = srcHw8.Transmissionrationumerator;
                dstHw8.Transmissionratiodenominator = srcHw8.Transmissionratiodenominator;
            }
        }

        /// <summary>
        /// Copies the outputs by pairing them on TransferID. A destination output with no matching
        /// source output keeps its own values.
        /// </summary>
        private void Transfer(SpeedDigitalOutViewModel scr, SpeedDigitalOutViewModel dst)
        {
            dst.LimitSuppressionEnabled = scr.LimitSuppressionEnabled;
            foreach (SpeedDigitalOutDataObject output_dst in dst.Outputs)
            {
                SpeedDigitalOutDataObject output_scr = scr.Outputs.Find(o => o.TransferID == output_dst.TransferID);
                if (output_scr != null)
                {
                    // Selections are looked up again in the destination's own option lists,
                    // matched by measure channel and source id. If nothing matches, FirstOrDefault
                    // makes the selection null.
                    output_dst.SelectedDataSource = output_dst.AvailableDataSources.FirstOrDefault(d => d.Item1.MeasureChannel == output_scr.SelectedDataSource.Item1.MeasureChannel &&
                                                                                                        d.Item2.Id == output_scr.SelectedDataSource.Item2.Id);
                    // The function is matched by FuncId and the circuit mode below by EnumEntry,
                    // in the same way: the instance is taken from the destination's list, not from
                    // the source.
                    output_dst.SelectedFunction = output_dst.AvailableFunctions.FirstOrDefault(f => f.FuncId == output_scr.SelectedFunction.FuncId);
                    output_dst.InnerLimitA = output_scr.InnerLimitA;
                    output_dst.InnerLimitB = output_scr.InnerLimitB;
                    output_dst.InnerHysteresis = output_scr.InnerHysteresis;
                    output_dst.Led1 = output_scr.Led1;
                    output_dst.Led2 = output_scr.Led2;
                    output_dst.SelectedCircuitMode = output_dst.AvailableCircuitMode.FirstOrDefault(c => c.EnumEntry == output_scr.SelectedCircuitMode.EnumEntry);
                }
            }
        }

        /// <summary>
        /// Subclasses call this from TransferDeltaRPM for each delta-RPM block. It copies the
        /// negative and positive deltas and the trigger range limits.
        /// </summary>
        protected void Transfer(DeltaRPMViewModel src, DeltaRPMViewModel dest)
        {
            dest.NegDelta = src.NegDelta;
            dest.PosDelta = src.PosDelta;
            dest.MaxTriggerRange = src.MaxTriggerRange;
            dest.MinTriggerRange = src.MinTriggerRange;

        }
    }
}
