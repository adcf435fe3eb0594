/*
 * Converts a Zalmevan2 SMax monitor profile into a Dixon SMax profile bound to a given
 * DixonMonitorDevice and returns the resulting device config. AbstractSmaxTransferDefinition
 * creates the target profile and copies each settings group through
 * Zalmevan2ToDixonTransferHelper. It then builds a default config and writes the filled profile
 * into it. The four exported subclasses only fix which source and target profile types are paired,
 * and MEF exposes each as an ITransferDefinition.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2;
using CommonProfileModule.ProfileZalmevan2.SMax;
using CommonProfileModule.ProfileZalmevan2.SMax.AbsoluteBearingVibration;
using CommonProfileModule.ProfileZalmevan2.SMax.AbsoluteBearingVibrationLF;
using CommonProfileModule.ProfileZalmevan2.SMax.RelativShaftVibration;
using CommonProfileModule.ProfileZalmevan2.SMax.RelativShaftVibrationLF;
using FenbeRio;
using DixonProfileModule.ProfileDixon.SMax;
using DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibration;
using DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibrationLF;
using DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibration;
using DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibrationLF;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax
{
    /// <summary>
    /// Ttarget needs a parameterless constructor because TransferImpl creates it directly; the base
    /// receives DeviceType.SMax for every subclass.
    /// </summary>
    public class AbstractSmaxTransferDefinition<Tsource,Ttarget> : AbstractTransferDefinition<DixonMonitorDevice, Tsource>
        where Tsource : AbstractZalmevan2SMaxProfile
        where Ttarget : AbstractDixonSMaxProfile, new()
    {
        public AbstractSmaxTransferDefinition() : base(DeviceType.SMax)
        {

        }

        /// <summary>
        /// The target profile gets its device context before any group is copied. The config is
        /// created and written only after every group has been transferred, so WriteToContainer
        /// sees the finished profile.
        /// </summary>
        protected override IDeviceConfig TransferImpl(DixonMonitorDevice targetDevice, Tsource source)
        {
            var target = new Ttarget()
            {
                EditorDeviceContext = targetDevice,
            };

            // The soft cast gives null rather than throwing when the pins are another view model
            // type, and that value is passed on to two helper calls.
            var sourceDigitalInPins = source.DigitalInPins as Zalmevan2DigitalInViewModel;

            // The basic settings transfer also receives the digital-in pins, so it can use them
            // when filling the target basic settings.
            Zalmevan2ToDixonTransferHelper.Transfer(source.BasicSetting, sourceDigitalInPins, target.BasicSetting);
            Zalmevan2ToDixonTransferHelper.Transfer(source.Input1, target.Input1);
            Zalmevan2ToDixonTransferHelper.Transfer(source.Input2, target.Input2);
            Zalmevan2ToDixonTransferHelper.Transfer(sourceDigitalInPins, target.DigitalInPins);
            Zalmevan2ToDixonTransferHelper.Transfer(source.MeasurementViewModel, target.MeasurementViewModel);
            Zalmevan2ToDixonTransferHelper.Transfer(source.CurrentOut1, target.CurrentOut1);
            Zalmevan2ToDixonTransferHelper.Transfer(source.CurrentOut2, target.CurrentOut2);
            // A direct cast: if the source outputs are not Zalmevan2 output models, the transfer
            // throws InvalidCastException.
            var sourceOut1 = (Zalmevan2DigitalOutputViewModel)source.DigitalOut1;
            var sourceOut2 = (Zalmevan2DigitalOutputViewModel)source.DigitalOut2;
            // Both outputs write into the same target DigitalOutputMapping, told apart by the
            // index 1 or 2.
            Zalmevan2ToDixonTransferHelper.Transfer(sourceOut1, target.DigitalOut1, target.DigitalOutputMapping, 1);
            Zalmevan2ToDixonTransferHelper.Transfer(sourceOut2, target.DigitalOut2, target.DigitalOutputMapping, 2);
            // Each output's BypassAffectsCok flag is applied to the input with the same number:
            // output 1 goes to Input1, output 2 goes to Input2.
            Zalmevan2ToDixonTransferHelper.TransferBypassAffectsCok(sourceOut1.BypassAffectsCok, target.Input1, 1);
            Zalmevan2ToDixonTransferHelper.TransferBypassAffectsCok(sourceOut2.BypassAffectsCok, target.Input2, 2);

            var config = target.CreateNewDefaultConfig();
            target.WriteToContainer(config);

            return config;
        }
    }


    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvLfTransferDefinition : AbstractSmaxTransferDefinition <Zalmevan2MonitorSMaxAbvLfProfile, MonitorSMaxAbvLfProfile>
    {

    }

    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvTransferDefinition : AbstractSmaxTransferDefinition<Zalmevan2MonitorSMaxAbvProfile, MonitorSMaxAbvProfile>
    {

    }

    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvLfTransferDefinition : AbstractSmaxTransferDefinition<Zalmevan2MonitorSMaxRsvLfProfile, MonitorSMaxRsvLfProfile>
    {

    }

    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvTransferDefinition : AbstractSmaxTransferDefinition<Zalmevan2MonitorSMaxRsvProfile, MonitorSMaxRsvProfile>
    {

    }
}
