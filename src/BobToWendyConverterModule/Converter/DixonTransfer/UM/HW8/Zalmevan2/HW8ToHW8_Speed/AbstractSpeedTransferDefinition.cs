/*
 * Converts a Zalmevan2 HW8 speed monitor profile into a Dixon HW8 speed profile bound to a
 * DixonHW8MonitorDevice and returns the resulting device configuration. TransferImpl creates the
 * destination and walks through its parts in a fixed order, using the static transfer helpers for
 * settings, inputs and current outputs, and private overloads for measurements and digital
 * outputs. Two abstract hooks, one for variant-specific digital inputs and one for delta-RPM, let
 * each concrete profile pairing add what differs. The config is created and written only after
 * every part has been copied.
 */
using System.Linq;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.Speed;
using CommonProfileModule.ProfileZalmevan2.Speed;
using CommonProfileModule.ProfileZalmevan2.SpeedHW8;
using FenbeRio;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.HW8.Zalmevan2.HW8ToHW8_Speed
{
    /// <summary>
    /// Tscr must be an HW8 source profile, and Tdst an HW8 destination profile with a public
    /// parameterless constructor so that TransferImpl can create it.
    /// </summary>
    public abstract class AbstractSpeedTransferDefinition<Tscr, Tdst> :
        AbstractTransferDefinition<DixonHW8MonitorDevice, Tscr>
        where Tscr : Zalmevan2MonitorSpeedHW8Profile
        where Tdst : DixonProfileModule.ProfileDixon.SpeedHW8.MonitorSpeedHW8Profile, new()
    {
        /// <summary>
        /// Hook for digital-input functions that only some profile variants have; it is called
        /// before the common inputs are copied.
        /// </summary>
        protected abstract void TransferDigitalInput(SpeedDigitalInViewModel src, DixonProfileModule.ProfileDixon.Speed.SpeedDigitalInViewModel dst);

        /// <summary>
        /// Hook for the variant-specific delta-RPM part; it is called after all outputs have been
        /// copied.
        /// </summary>
        protected abstract void TransferDeltaRPM(Tscr src, Tdst dst);

        /// <summary>
        /// Every subclass passes the same fixed value 46 to the base constructor.
        /// </summary>
        protected AbstractSpeedTransferDefinition() :
            base(46)
        {
        }

        protected override IDeviceConfig TransferImpl(DixonHW8MonitorDevice targetDevice, Tscr source)
        {
            // The device context is attached during construction, so it is present before any
            // helper writes into dst's sub-models.
            var dst = new Tdst { EditorDeviceContext = targetDevice };

            WendyToZalmevanTransferHelper.Transfer(source.BasicSetting, dst.BasicSetting);
            Zalmevan2ToDixonTransferHelper.Transfer(source.Input1, dst.Input1);
            Zalmevan2ToDixonTransferHelper.Transfer(source.Input2, dst.Input2);

            // The variant hook and the common copy both fill the same dst.DigitalInPins; the hook
            // only needs to handle functions that are not listed in TransferCommonSpeedInParts.
            TransferDigitalInput(source.DigitalInPins, dst.DigitalInPins);

            TransferCommonSpeedInParts(source.DigitalInPins, dst.DigitalInPins);

            Transfer(source.Measurement1, dst.Measurement1);
            Transfer(source.Measurement2, dst.Measurement2);

            Zalmevan2ToDixonTransferHelper.Transfer(source.CurrentOut1, dst.CurrentOut1);
            Zalmevan2ToDixonTransferHelper.Transfer(source.CurrentOut2, dst.CurrentOut2);
            Transfer(source.DigitalOutPins, dst.DigitalOutPins);

            // Delta-RPM is the last part copied, so a subclass hook can rely on every other part
            // of dst already being set.
            TransferDeltaRPM(source, dst);

            // The new config starts from defaults and WriteToContainer then overwrites it with
            // dst's values, so it must follow every transfer; later edits to dst would be lost.
            var config = dst.CreateNewDefaultConfig();
            dst.WriteToContainer(config);

            return config;
        }

        /// <summary>
        /// Fifteen functions, from Identify to SnapShot, pass one by one through the Zalmevan2
        /// helper. Any function not listed here or in a subclass hook keeps the destination
        /// default.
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

        private void Transfer(AbstractSpeedMeasurementViewModel scr, DixonProfileModule.ProfileDixon.Speed.AbstractSpeedMeasurementViewModel dst)
        {
            // The custom settings matching "^Measurement$" are carried first, and the explicit
            // copies below run afterwards, so they take precedence on any property both set.
            dst.SetCustomSettings("^Measurement$",
                scr.GetCustomSettings("^Measurement$"));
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
            // The cast converts by numeric value, so both TestvalueSourceSelect enums must use the
            // same numbers for the same meaning. A source value with no counterpart is stored
            // unchanged as an undefined enum value.
            dst.Testvaluesourceselect = (DixonProfileModule.ProfileDixon.Speed.TestvalueSourceSelect)scr.Testvaluesourceselect;
            dst.TestvalueToCurrentOut_Enabled = scr.TestvalueToCurrentOut_Enabled;
            dst.Testvalue_Enabled = scr.Testvalue_Enabled;
            dst.Timeout = scr.Timeout;
            // The combined ratio is always written as 0. The numerator and denominator are copied
            // separately below, when the types allow.
            dst.Transmissionratio = 0;
            dst.Up_Tr_Thr_Limit = scr.Up_Tr_Thr_Limit;

            // This block applies only when the source is a Zalmevan2SpeedMeasurementViewModel and
            // the destination a SpeedMeasurementViewModel; for any other pairing those two fields
            // keep their defaults.
            var srcSpeed = scr as Zalmevan2SpeedMeasurementViewModel;
            var dstSpeed = dst as DixonProfileModule.ProfileDixon.Speed.SpeedMeasurementViewModel;
            if (dstSpeed != null && srcSpeed != null)
            {
                dstSpeed.Transmissionrationumerator = srcSpeed.Transmissionrationumerator;
                dstSpeed.Transmissionratiodenominator = srcSpeed.Transmissionratiodenominator;
            }
            // The same numerator and denominator copy is done for the HW8 measurement view model
            // pairing, again only when both casts succeed.
            var srcHw8 = scr as Zalmevan2SpeedHW8MeasurementViewModel;
            var dstHw8 = dst as DixonProfileModule.ProfileDixon.SpeedHW8.SpeedHW8MeasurementViewModel;
            if (dstHw8 != null && srcHw8 != null)
            {
                dstHw8.Transmissionrationumerator = srcHw8.Transmissionrationumerator;
                dstHw8.Transmissionratiodenominator = srcHw8.Transmissionratiodenominator;
            }
        }

        private void Transfer(SpeedDigitalOutViewModel scr, DixonProfileModule.ProfileDixon.Speed.SpeedDigitalOutViewModel dst)
        {
            dst.LimitSuppressionEnabled = scr.LimitSuppressionEnabled;

            // Outputs are matched by OutputPin from the destination's side. Source-only pins are
            // ignored, and unmatched destination pins are left as constructed.
            foreach (var output_dst in dst.Outputs)
            {
                var output_scr = scr.Outputs.FirstOrDefault(o => o.OutputPin == output_dst.OutputPin);
                if (output_scr != null)
                {
                    // The destination's own option instances are looked up by key rather than
                    // reusing source objects. A data source needs both the measure channel and the
                    // Item2 Id to match; with no match, the selection becomes null.
                    output_dst.SelectedDataSource = output_dst.AvailableDataSources.FirstOrDefault(
                        d => d.Item1.MeasureChannel == output_scr.SelectedDataSource.Item1.MeasureChannel
                             && d.Item2.Id == output_scr.SelectedDataSource.Item2.Id);
                    output_dst.SelectedFunction =
                        output_dst.AvailableFunctions.FirstOrDefault(f => f.FuncId == output_scr.SelectedFunction.FuncId);

                    output_dst.InnerLimitA = output_scr.InnerLimitA;
                    output_dst.InnerLimitB = output_scr.InnerLimitB;
                    output_dst.InnerHysteresis = output_scr.InnerHysteresis;

                    output_dst.Led1 = output_scr.Led1;
                    output_dst.Led2 = output_scr.Led2;

                    // The circuit mode is matched by EnumEntry against the destination's available
                    // modes, and falls back to null when the destination offers no such entry.
                    output_dst.SelectedCircuitMode = output_dst.AvailableCircuitMode.FirstOrDefault(
                        c => c.EnumEntry == output_scr.SelectedCircuitMode.EnumEntry);
                }
            }
        }

        /// <summary>
        /// NegDelta, PosDelta and the two trigger range bounds are copied unchanged. The overload
        /// is protected for the subclasses' TransferDeltaRPM hooks.
        /// </summary>
        protected void Transfer(DeltaRPMViewModel src, DixonProfileModule.ProfileDixon.Speed.DeltaRPMViewModel dest)
        {
            dest.NegDelta = src.NegDelta;
            dest.PosDelta = src.PosDelta;
            dest.MaxTriggerRange = src.MaxTriggerRange;
            dest.MinTriggerRange = src.MinTriggerRange;
        }
    }
}
