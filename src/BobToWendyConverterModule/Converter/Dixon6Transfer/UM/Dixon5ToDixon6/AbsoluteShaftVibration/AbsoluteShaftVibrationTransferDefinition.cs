/*
 * Converts a Dixon5 absolute shaft vibration profile into a new Dixon6 profile bound to the target
 * device, and is exported through MEF as an ITransferDefinition. TransferImpl fills the Dixon6
 * profile section by section and picks the helper by generation. Dixon5ToDixon6 helpers handle the
 * sensor inputs and the output mapping, Dixon2ToDixon4 handles the measurement, and DixonToDixon2
 * helpers handle the remaining sections. The filled profile is finally written into a freshly
 * created default configuration, which is returned.
 */
using BobToWendyConverterModule.Converter.Dixon4Transfer;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using BrinoLia.ProfileDixon.AbsoluteShaftVibration;
using GalriLio.ProfileDixon.AbsoluteShaftVibration;
using JalteRo.Profile;
using JalteRo.Profile.AbsoluteShaftVibration;
using Dixon6MonitorModule;
using ElroNor.Profile;
using ElroNor.Profile.AbsoluteShaftVibration;
using DixonProfileModule.ProfileDixon;
using System.ComponentModel.Composition;
using static BobToWendyConverterModule.Converter.Dixon2Transfer.DixonToDixon2TransferHelper;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.AbsoluteShaftVibration
{
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition
        : AbstractTransferDefinition
            < Dixon6MonitorDevice
            , Dixon5AbsoluteShaftVibrationProfile
            >
    {
        public AbsoluteShaftVibrationTransferDefinition() : base(99) { }

        protected override IDeviceConfig TransferImpl(
            Dixon6MonitorDevice targetDevice,
            Dixon5AbsoluteShaftVibrationProfile source)
        {
            var profile = new Dixon6AbsoluteShaftVibrationProfile { EditorDeviceContext = targetDevice };

            // BasicModel
            Dixon2Transfer.DixonToDixon2TransferHelper.Transfer(source.BasicModel, profile.BasicModel);

            // Sensor inputs
            Dixon5ToDixon6TransferHelper.Transfer(source.Input1 as Dixon5SensorInputViewModel, profile.Input1 as Dixon6SensorInputViewModel);
            // Inputs are narrowed with as, so an input of another view model type reaches the
            // helper as null.
            Dixon5ToDixon6TransferHelper.Transfer(source.Input2 as Dixon5SensorInputViewModel, profile.Input2 as Dixon6SensorInputViewModel);

            // Digital in pins
            Dixon2Transfer.DixonToDixon2TransferHelper.Transfer(source.DigitalInPins, profile.DigitalInPins);

            // Measurement — cast to the concrete view model types
            Dixon2ToDixon4TransferHelper.Transfer(
                source.Measurement as Dixon2AbsoluteShaftVibrationMeasurementViewModel,
                profile.Measurement   as Dixon4AbsoluteShaftVibrationMeasurementViewModel);

            // AnalysisViewModel1 / AnalysisViewModel2 — AbstractAnalysisViewModel
            Dixon2Transfer.DixonToDixon2TransferHelper.Transfer((AbstractAnalysisViewModel)source.Measurement.AnalysisViewModel1, (AbstractAnalysisViewModel)profile.Measurement.AnalysisViewModel1);
            // The two analysis view models inside Measurement are copied separately with hard
            // casts, which throw InvalidCastException if either is not an
            // AbstractAnalysisViewModel. source.Measurement and profile.Measurement must also be
            // non-null here.
            Dixon2Transfer.DixonToDixon2TransferHelper.Transfer((AbstractAnalysisViewModel)source.Measurement.AnalysisViewModel2, (AbstractAnalysisViewModel)profile.Measurement.AnalysisViewModel2);

            // CurrentOut1/2
            Dixon2Transfer.DixonToDixon2TransferHelper.Transfer(source.CurrentOut1, profile.CurrentOut1);
            Dixon2Transfer.DixonToDixon2TransferHelper.Transfer(source.CurrentOut2, profile.CurrentOut2);

            // DigitalOut1/2
            TransferCommonDigitalOutputParts(source.DigitalOut1, profile.DigitalOut1);
            // Digital outputs use the statically imported TransferCommonDigitalOutputParts helper.
            TransferCommonDigitalOutputParts(source.DigitalOut2, profile.DigitalOut2);

            // DigitalOutputMapping
            Dixon5ToDixon6TransferHelper.TransferDoMapping(
                source.DigitalOutputMapping,
                profile.DigitalOutputMapping as Dixon6DigitalOutputMappingViewModel);

            // Serialise output config
            IDeviceConfig config = profile.CreateNewDefaultConfig();
            // WriteToContainer fills the config just created from the profile, so it has to run
            // after all transfers above for their values to reach the returned config.
            profile.WriteToContainer(config);
            return config;
        }
    }
}
