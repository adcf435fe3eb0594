/*
 * Converts a Zalmevan2 speed profile into a new HW8 speed profile of type Tdst bound to the target
 * device. Most sections are copied through the shared helpers, while measurements and digital
 * outputs go through the private overloads below. The subclass hook for delta RPM runs last, and
 * the filled profile is then written into a fresh default config. Any setting no step touches
 * keeps the target's default value.
 */
using System.Linq;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.Speed;
using CommonProfileModule.ProfileZalmevan2.Speed;
using CommonProfileModule.ProfileZalmevan2.SpeedHW8;
using Zalmevan2MonitorModule;

namespace BobToWendyConverterModule.Converter.Zalmevan2ToZalmevan2HW8.Speed
{
    /// <summary>
    /// Shared speed conversion from the Zalmevan2 to the Zalmevan2 HW8 speed profile; subclasses
    /// supply only the delta RPM part, which differs between redundant and plain profiles.
    /// </summary>
    public abstract class AbstractSpeedTransferDefinition<Tscr, Tdst> : AbstractTransferDefinition<Zalmevan2HW8MonitorDevice, Tscr>
        where Tscr : Zalmevan2MonitorSpeedProfile
        where Tdst : Zalmevan2MonitorSpeedHW8Profile, new()
    {
        protected AbstractSpeedTransferDefinition()
            : base(24)
        {
        }

        /// <summary>
        /// Called after every other section has been copied and before the config is created, so
        /// whatever the subclass writes ends up in the returned config.
        /// </summary>
        protected abstract void TransferDeltaRPM(Tscr src, Tdst dst);

        protected override IDeviceConfig TransferImpl(Zalmevan2HW8MonitorDevice targetDevice, Tscr source)
        {
            var destination = new Tdst { EditorDeviceContext = targetDevice };

            WendyToZalmevanTransferHelper.Transfer(source.BasicSetting, destination.BasicSetting);
            // These are hard casts, so a destination input of another view-model type throws
            // InvalidCastException and stops the conversion.
            Zalmevan2ToZalmevan2HW8TransferHelper.Transfer(source.Input1, (Zalmevan2HW8SensorInputViewModel)destination.Input1);
            Zalmevan2ToZalmevan2HW8TransferHelper.Transfer(source.Input2, (Zalmevan2HW8SensorInputViewModel)destination.Input2);

            // The plain profiles block per channel, the redundant ones have the bypass input.
            var srcDigitalIn = source.DigitalInPins as Zalmevan2SpeedDigitalInViewModel;
            var dstDigitalIn = destination.DigitalInPins as Zalmevan2SpeedDigitalInViewModel;
            // Both sides must be the speed-specific digital-in type to use the HW8 helper; if
            // either is not, the general helper copies them as their base types.
            if (srcDigitalIn != null && dstDigitalIn != null)
            {
                Zalmevan2ToZalmevan2HW8TransferHelper.Transfer(srcDigitalIn, dstDigitalIn);
            }
            else
            {
                WendyToZalmevanTransferHelper.Transfer(source.DigitalInPins, destination.DigitalInPins);
            }

            Transfer(source.Measurement1, destination.Measurement1);
            Transfer(source.Measurement2, destination.Measurement2);
            WendyToZalmevanTransferHelper.Transfer(source.CurrentOut1, destination.CurrentOut1);
            WendyToZalmevanTransferHelper.Transfer(source.CurrentOut2, destination.CurrentOut2);
            Transfer(source.DigitalOutPins, destination.DigitalOutPins);
            TransferDeltaRPM(source, destination);

            // The config is built only after every section is copied, so WriteToContainer sees the
            // complete converted profile.
            var config = destination.CreateNewDefaultConfig();
            destination.WriteToContainer(config);

            return config;
        }

        private void Transfer(AbstractSpeedMeasurementViewModel scr, AbstractSpeedMeasurementViewModel dst)
        {
            // The custom-settings flag is copied before the individual values, so the target is
            // already in the source's custom or default state when they are assigned.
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
            dst.Transmissionratio = scr.Transmissionratio;
            dst.Up_Tr_Thr_Limit = scr.Up_Tr_Thr_Limit;

            // Numerator and denominator exist only on these concrete types. If either object has
            // another runtime type, both values stay at the target's defaults.
            if (scr is Zalmevan2SpeedMeasurementViewModel src && dst is Zalmevan2SpeedHW8MeasurementViewModel dest)
            {
                dest.Transmissionrationumerator = src.Transmissionrationumerator;
                dest.Transmissionratiodenominator = src.Transmissionratiodenominator;
            }
        }

        private void Transfer(SpeedDigitalOutViewModel scr, SpeedDigitalOutViewModel dst)
        {
            dst.LimitSuppressionEnabled = scr.LimitSuppressionEnabled;
            dst.BypassAffectsCok = scr.BypassAffectsCok;

            // Outputs are paired by OutputPin rather than by position. A target pin with no source
            // output keeps its settings, and a source pin the target lacks is dropped. For
            // example, target pins 1 and 2 against source pins 2 and 3 copy only pin 2.
            foreach (var output_dst in dst.Outputs)
            {
                var output_scr = scr.Outputs.FirstOrDefault(o => o.OutputPin == output_dst.OutputPin);
                if (output_scr != null)
                {
                    // The data source must match on both measure channel and Id among the target's
                    // own options. If none matches, the selection becomes null instead of
                    // throwing.
                    output_dst.SelectedDataSource = output_dst.AvailableDataSources.FirstOrDefault(d => d.Item1.MeasureChannel == output_scr.SelectedDataSource.Item1.MeasureChannel && d.Item2.Id == output_scr.SelectedDataSource.Item2.Id);
                    // Functions are looked up by FuncId in the target's list, so an unmatched id
                    // leaves SelectedFunction null.
                    output_dst.SelectedFunction = output_dst.AvailableFunctions.FirstOrDefault(f => f.FuncId == output_scr.SelectedFunction.FuncId);
                    output_dst.InnerLimitA = output_scr.InnerLimitA;
                    output_dst.InnerLimitB = output_scr.InnerLimitB;
                    output_dst.InnerHysteresis = output_scr.InnerHysteresis;
                    output_dst.Led1 = output_scr.Led1;
                    output_dst.Led2 = output_scr.Led2;
                    // The circuit mode is matched by EnumEntry against the target's available
                    // modes, so the target's own instance is selected, or null if none matches.
                    output_dst.SelectedCircuitMode = output_dst.AvailableCircuitMode.FirstOrDefault(c => c.EnumEntry == output_scr.SelectedCircuitMode.EnumEntry);
                }
            }
        }
    }
}
