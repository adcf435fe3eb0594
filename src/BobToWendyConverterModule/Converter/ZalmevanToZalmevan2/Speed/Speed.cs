/*
 * Converts a Zalmevan speed profile into a Zalmevan2 speed profile and returns the resulting
 * device config. TransferImpl builds a fresh destination profile tied to the target device, then
 * copies each section in turn, using the shared transfer helpers for most sections and the private
 * Transfer overloads for the measurements and digital outputs. Once all sections are copied, it
 * creates a default config and writes the destination into it. The two exported subclasses bind
 * this logic to the plain and the redundant profile pairs.
 */
namespace BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Speed
{
    using System.ComponentModel.Composition;
    using System.Linq;

    using CommonDeviceInterface.Profile;

    using CommonDeviceInterfaces.Device;

    using CommonProfileModule.Profile.Speed;
    using CommonProfileModule.ProfileZalmevan.Speed;
    using CommonProfileModule.ProfileZalmevan2.Speed;

    using Zalmevan2MonitorModule;

    /// <summary>
    /// Shared speed conversion from the Zalmevan to the Zalmevan2 speed profile. The delta RPM
    /// settings are new in Zalmevan2 and keep their defaults.
    /// </summary>
    public abstract class AbstractSpeedTransferDefinition<Tscr, Tdst> : AbstractTransferDefinition<Zalmevan2MonitorDevice, Tscr>
        where Tscr : WendyMonitorSpeedProfile
        where Tdst : Zalmevan2MonitorSpeedProfile, new()
    {
        protected AbstractSpeedTransferDefinition()
            : base(23)
        {
        }

        protected override IDeviceConfig TransferImpl(Zalmevan2MonitorDevice targetDevice, Tscr source)
        {
            // A new destination is built on every call, so any setting not copied below keeps its
            // Zalmevan2 default.
            var destination = new Tdst { EditorDeviceContext = targetDevice };

            WendyToZalmevanTransferHelper.Transfer(source.BasicSetting, destination.BasicSetting);
            WendyToZalmevanTransferHelper.Transfer(source.Input1, destination.Input1);
            WendyToZalmevanTransferHelper.Transfer(source.Input2, destination.Input2);

            // The plain Zalmevan2 profile blocks per channel; the redundant one keeps the bypass
            // input of the source.
            var zalmevan2DigitalIn = destination.DigitalInPins as Zalmevan2SpeedDigitalInViewModel;
            if (zalmevan2DigitalIn != null)
            {
                ZalmevanToZalmevan2TransferHelper.Transfer(source.DigitalInPins, zalmevan2DigitalIn);
            }
            else
            {
                // Reached whenever the destination's digital-in model is not the Zalmevan2 type;
                // the as-cast yields null there instead of throwing.
                WendyToZalmevanTransferHelper.Transfer(source.DigitalInPins, destination.DigitalInPins);
            }

            // Measurements go through the private overload rather than a helper, so the
            // Zalmevan-only numerator and denominator can be carried over as well.
            Transfer(source.Measurement1, destination.Measurement1);
            Transfer(source.Measurement2, destination.Measurement2);
            WendyToZalmevanTransferHelper.Transfer(source.CurrentOut1, destination.CurrentOut1);
            WendyToZalmevanTransferHelper.Transfer(source.CurrentOut2, destination.CurrentOut2);
            Transfer(source.DigitalOutPins, destination.DigitalOutPins);

            // The config starts from defaults and only receives the copied values through
            // WriteToContainer, so the write must come after creation and before returning.
            var config = destination.CreateNewDefaultConfig();
            destination.WriteToContainer(config);

            return config;
        }

        /// <summary>
        /// Copies the measurement's custom settings and then each scalar property one by one; a
        /// property added to the view model is not carried over unless a line for it is added here.
        /// </summary>
        private void Transfer(AbstractSpeedMeasurementViewModel scr, AbstractSpeedMeasurementViewModel dst)
        {
            // The same pattern string is used for both the read and the write, so exactly the
            // selection that is read gets written back.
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

            // Only a Zalmevan measurement has a numerator and denominator; a Wendy one leaves the
            // Zalmevan2 defaults.
            if (scr is ZalmevanSpeedMeasurementViewModel src && dst is Zalmevan2SpeedMeasurementViewModel dest)
            {
                dest.Transmissionrationumerator = src.Transmissionrationumerator;
                dest.Transmissionratiodenominator = src.Transmissionratiodenominator;
            }
        }

        /// <summary>
        /// Works from the destination's outputs: each is paired with the source output on the same
        /// OutputPin. A destination pin with no source match keeps its defaults, and source outputs
        /// on pins the destination lacks are dropped.
        /// </summary>
        private void Transfer(SpeedDigitalOutViewModel scr, SpeedDigitalOutViewModel dst)
        {
            dst.LimitSuppressionEnabled = scr.LimitSuppressionEnabled;
            dst.BypassAffectsCok = scr.BypassAffectsCok;

            foreach (var output_dst in dst.Outputs)
            {
                var output_scr = scr.Outputs.FirstOrDefault(o => o.OutputPin == output_dst.OutputPin);
                if (output_scr != null)
                {
                    // The selection is taken from the destination's own list, not copied as an
                    // object. For example, a source selection of channel 1 with a given Id picks
                    // the destination entry with that same channel and Id; with no such entry,
                    // FirstOrDefault leaves it null.
                    output_dst.SelectedDataSource = output_dst.AvailableDataSources.FirstOrDefault(d => d.Item1.MeasureChannel == output_scr.SelectedDataSource.Item1.MeasureChannel && d.Item2.Id == output_scr.SelectedDataSource.Item2.Id);
                    // The function is matched by FuncId in the destination's list, and the circuit
                    // mode below by EnumEntry; limits, hysteresis and LEDs are plain values and
                    // are copied directly.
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
    }

    /// <summary>
    /// Converter from <see cref="ZalmevanMonitorSpeedProfile"/> to <see cref="Zalmevan2MonitorSpeedProfile"/>
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SpeedTransferDefinition : AbstractSpeedTransferDefinition<ZalmevanMonitorSpeedProfile, Zalmevan2MonitorSpeedProfile>
    {
    }

    /// <summary>
    /// Converter from <see cref="ZalmevanMonitorSpeedProfileRedundant"/> to <see cref="Zalmevan2MonitorSpeedProfileRedundant"/>
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class RedundantSpeedTransferDefinition : AbstractSpeedTransferDefinition<ZalmevanMonitorSpeedProfileRedundant, Zalmevan2MonitorSpeedProfileRedundant>
    {
    }
}
