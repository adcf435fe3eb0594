/*
 * Converts a MonitorSpeedProfile into a config for a Dixon6HW8MonitorDevice, using a
 * MonitorSpeedHW8Profile as the destination. TransferImpl builds a fresh destination profile bound
 * to the target device. It copies basic settings, inputs, digital inputs, both measurement
 * channels, current outputs, digital outputs and delta-RPM settings, then writes the destination
 * into a new default config and returns it. Subclasses fix the concrete source and destination
 * types and fill in the two hooks for profile-specific digital inputs and delta-RPM blocks, which
 * are the parts that differ between redundant and non-redundant profiles.
 */
using System.Linq;
using BobToWendyConverterModule.Converter.Dixon2Transfer;
using BobToWendyConverterModule.Converter.DixonTransfer;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan;
using ElroNor.Profile.SpeedHW8;
using Dixon6MonitorModule;
using DixonProfileModule.ProfileDixon.Speed;
using DixonProfileModule.ProfileDixon.SpeedHW8;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Dixon.HW7AndLowerToHW8_Speed
{
    /// <summary>
    /// Tdst needs a parameterless constructor because TransferImpl creates the destination profile
    /// itself instead of receiving one.
    /// </summary>
    public abstract class AbstractSpeedTransferDefinition<Tscr, Tdst>
        : AbstractTransferDefinition<Dixon6HW8MonitorDevice, Tscr>
        where Tscr : MonitorSpeedProfile
        where Tdst : MonitorSpeedHW8Profile, new()
    {
        protected AbstractSpeedTransferDefinition() : base(66)
        {
        }

        /// <summary>
        /// Every copy step must run before WriteToContainer: the returned config is filled from dst
        /// only at that point, so a value set on dst afterwards would not reach it.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6HW8MonitorDevice targetDevice, Tscr source)
        {
            // The destination is tied to the target device when it is created, before any value is
            // copied into it.
            var dst = new Tdst {EditorDeviceContext = targetDevice};

            WendyToZalmevanTransferHelper.Transfer(source.BasicSetting, dst.BasicSetting);
            DixonToDixon2TransferHelper.Transfer(source.Input1, dst.Input1);
            DixonToDixon2TransferHelper.Transfer(source.Input2, dst.Input2);
            // The subclass hook runs first and copies only the pins its profile type has; the pins
            // shared by all speed profiles follow in TransferCommonSpeedInParts.
            TransferDigitalInput(source.DigitalInPins, dst.DigitalInPins);
            TransferCommonSpeedInParts(source.DigitalInPins, dst.DigitalInPins);
            // Measurement and DigitalOutPins calls bind to the private Transfer overloads below by
            // the static type of their arguments.
            Transfer(source.Measurement1, dst.Measurement1);
            Transfer(source.Measurement2, dst.Measurement2);
            DixonToDixon2TransferHelper.Transfer(source.CurrentOut1, dst.CurrentOut1);
            DixonToDixon2TransferHelper.Transfer(source.CurrentOut2, dst.CurrentOut2);
            Transfer(source.DigitalOutPins, dst.DigitalOutPins);
            // Delta-RPM blocks differ in number and name per profile type, so the subclass decides
            // which ones to copy.
            TransferDeltaRPM(source, dst);
            // A default config is created from dst and then dst's current values are written into
            // it; that same config object is the result.
            var newConfig = dst.CreateNewDefaultConfig();
            dst.WriteToContainer(newConfig);
            return newConfig;
        }

        /// <summary>
        /// Copies digital-input pins that exist only in the concrete profile types; it is called
        /// before the common pins are copied.
        /// </summary>
        protected abstract void TransferDigitalInput(SpeedDigitalInViewModel src, SpeedDigitalInViewModel dst);

        /// <summary>
        /// Copies the fifteen digital-input functions shared by redundant and non-redundant
        /// profiles, each with the same helper call, one pin at a time.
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
        /// Copies one measurement channel: first the custom settings chosen by the pattern, then
        /// each setting property one by one from source to destination.
        /// </summary>
        private void Transfer(AbstractSpeedMeasurementViewModel scr, AbstractSpeedMeasurementViewModel dst)
        {
            // The same anchored pattern selects the settings read from the source and those
            // written to the destination.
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
            dst.Testvaluesourceselect = scr.Testvaluesourceselect;
            dst.TestvalueToCurrentOut_Enabled = scr.TestvalueToCurrentOut_Enabled;
            dst.Testvalue_Enabled = scr.Testvalue_Enabled;
            dst.Timeout = scr.Timeout;
            // The single transmission ratio is not copied but set to 0; the ratio is carried over
            // below as numerator and denominator when both sides are the specific subtypes.
            dst.Transmissionratio = 0;
            dst.Up_Tr_Thr_Limit = scr.Up_Tr_Thr_Limit;

            // If the source is not a SpeedMeasurementViewModel or the destination not a
            // SpeedHW8MeasurementViewModel, numerator and denominator keep the destination's
            // values.
            if (scr is SpeedMeasurementViewModel scrMeasureRedundant &&
                dst is SpeedHW8MeasurementViewModel dstMeasureRedundant)
            {
                dstMeasureRedundant.Transmissionrationumerator = scrMeasureRedundant.Transmissionrationumerator;
                dstMeasureRedundant.Transmissionratiodenominator = scrMeasureRedundant.Transmissionratiodenominator;
            }
            if (scr is SpeedMeasurementViewModel src &&
                dst is SpeedHW8MeasurementViewModel dest)
            {
                dest.Transmissionrationumerator = src.Transmissionrationumerator;
                dest.Transmissionratiodenominator = src.Transmissionratiodenominator;
            }
        }

        /// <summary>
        /// Matches each destination output to the source output with the same TransferID, not by
        /// position in the list.
        /// </summary>
        private void Transfer(SpeedDigitalOutViewModel scr, SpeedDigitalOutViewModel dst)
        {
            dst.LimitSuppressionEnabled = scr.LimitSuppressionEnabled;
            // The loop runs over the destination's outputs, so source outputs with no matching
            // TransferID are dropped.
            foreach (var output_dst in dst.Outputs)
            {
                var output_scr = scr.Outputs.Find(o => o.TransferID == output_dst.TransferID);

                // A destination output without a source counterpart is skipped and keeps the
                // values it already had.
                if (output_scr == null)
                {
                    continue;
                }

                // Selections are not copied as objects but looked up again in the destination's
                // own lists. For example, a source data source on channel 2 with Id 5 selects the
                // destination entry with channel 2 and Id 5; if none matches, FirstOrDefault
                // leaves the selection null.
                output_dst.SelectedDataSource = output_dst.AvailableDataSources.FirstOrDefault(d => 
                    d.Item1.MeasureChannel == output_scr.SelectedDataSource.Item1.MeasureChannel
                    && d.Item2.Id == output_scr.SelectedDataSource.Item2.Id);
                
                // The function is matched by FuncId and, below, the circuit mode by its enum
                // entry, each with the same null result when nothing matches.
                output_dst.SelectedFunction = output_dst.AvailableFunctions.FirstOrDefault(f => f.FuncId == output_scr.SelectedFunction.FuncId);
                output_dst.InnerLimitA = output_scr.InnerLimitA;
                output_dst.InnerLimitB = output_scr.InnerLimitB;
                output_dst.InnerHysteresis = output_scr.InnerHysteresis;
                output_dst.Led1 = output_scr.Led1;
                output_dst.Led2 = output_scr.Led2;
                output_dst.SelectedCircuitMode = output_dst.AvailableCircuitMode.FirstOrDefault(c => c.EnumEntry == output_scr.SelectedCircuitMode.EnumEntry);
                
            }
        }
        /// <summary>
        /// Copies the four delta-RPM limits; subclasses call it from TransferDeltaRPM once for each
        /// delta-RPM block their profile has.
        /// </summary>
        protected void Transfer(DeltaRPMViewModel src, DeltaRPMViewModel dest)
        {
            dest.NegDelta = src.NegDelta;
            dest.PosDelta = src.PosDelta;
            dest.MaxTriggerRange = src.MaxTriggerRange;
            dest.MinTriggerRange = src.MinTriggerRange;
        }

        /// <summary>
        /// Called after the digital outputs are copied and before the config is created.
        /// </summary>
        protected abstract void TransferDeltaRPM(Tscr src, Tdst dst);
    }
}
