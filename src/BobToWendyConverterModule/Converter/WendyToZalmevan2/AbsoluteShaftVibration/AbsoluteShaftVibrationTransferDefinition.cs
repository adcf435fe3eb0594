/*
 * Builds a Zalmevan2 absolute-shaft-vibration config by copying a source profile section by
 * section into a new Zalmevan2 profile, then filling a fresh default config from that profile. The
 * profile is bound to the target device first, and each section is copied with one of two transfer
 * helpers. The config is created and filled only after every copy is done.
 */
using Zalmevan2MonitorModule;
using BobToWendyConverterModule.Converter.ZalmevanToZalmevan2;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.AbsoluteShaftVibration;
using CommonProfileModule.ProfileZalmevan2.AbsoluteShaftVibration;
using CommonProfileModule.ProfileZalmevan2.SMax.AbsoluteBearingVibration;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.WendyToZalmevan2.AbsoluteShaftVibration
{
    /// <summary>
    /// Exported through MEF as an ITransferDefinition, so it can be discovered together with the
    /// other definitions.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<Zalmevan2MonitorDevice, AbsoluteShaftVibrationProfile>
    {
        /// <summary>
        /// Passes 13 to the base constructor, the same value every definition in these files
        /// passes.
        /// </summary>
        public AbsoluteShaftVibrationTransferDefinition() : base(13)
        {

        }

        protected override IDeviceConfig TransferImpl(Zalmevan2MonitorDevice targetDevice, AbsoluteShaftVibrationProfile source)
        {
            var target = new Zalmevan2AbsoluteShaftVibrationProfile();
            // Binds the new profile to the device being converted to, before any section is
            // filled.
            target.EditorDeviceContext = targetDevice;


            WendyToZalmevanTransferHelper.Transfer(source.BasicModel, target.BasicModel);


            WendyToZalmevanTransferHelper.Transfer(source.Input1, target.Input1);

            WendyToZalmevanTransferHelper.Transfer(source.Input2, target.Input2);


            // Digital pins and measurement are copied with the ZalmevanToZalmevan2 helper; the basic
            // settings, inputs and current outputs use the WendyToZalmevan helper.
            ZalmevanToZalmevan2TransferHelper.Transfer(source.DigitalInPins, target.DigitalInPins as CommonProfileModule.ProfileZalmevan2.Zalmevan2DigitalInViewModel);

            ZalmevanToZalmevan2TransferHelper.Transfer(source.Measurement, target.Measurement);


            WendyToZalmevanTransferHelper.Transfer(source.CurrentOut1, target.CurrentOut1);


            WendyToZalmevanTransferHelper.Transfer(source.CurrentOut2, target.CurrentOut2);


            // The as cast gives null instead of throwing when the target output is not a
            // Zalmevan2DigitalOutputViewModel.
            ZalmevanToZalmevan2TransferHelper.Transfer(source.DigitalOut1, target.DigitalOut1 as CommonProfileModule.ProfileZalmevan2.Zalmevan2DigitalOutputViewModel);

            ZalmevanToZalmevan2TransferHelper.Transfer(source.DigitalOut2, target.DigitalOut2 as CommonProfileModule.ProfileZalmevan2.Zalmevan2DigitalOutputViewModel);
            var bobConfig = target.CreateNewDefaultConfig();
            // Runs after every section is copied, so the returned config is filled from the
            // finished profile.
            target.WriteToContainer(bobConfig);
            return bobConfig;

        }
    }
}
