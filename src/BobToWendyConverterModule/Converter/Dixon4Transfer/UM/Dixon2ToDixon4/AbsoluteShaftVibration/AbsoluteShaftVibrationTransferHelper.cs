/*
 * Copies a Dixon2 absolute shaft vibration profile section by section into an empty Dixon4
 * profile, then turns that profile into a new device config. Most sections go through the shared
 * Dixon-to-Dixon2 helper. Only the measurement uses the Dixon2-to-Dixon4 helper. The config is
 * built last, so it reflects everything copied before it.
 */
using BobToWendyConverterModule.Converter.Dixon2Transfer;
using CommonDeviceInterfaces.Device;
using BrinoLia.ProfileDixon.AbsoluteShaftVibration;
using Dixon4MonitorModule;
using GalriLio.ProfileDixon.AbsoluteShaftVibration;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.Dixon2ToDixon4.AbsoluteShaftVibration
{
    internal static class AbsoluteShaftVibrationTransferHelper
    {
        public static IDeviceConfig Transfer(Dixon4MonitorDevice targetDevice,
            Dixon4AbsoluteShaftVibrationProfile destination,
            Dixon2AbsoluteShaftVibrationProfile source)
        {
            // The destination is bound to the target device before any section is copied, so every
            // later step works on a profile that already has its device context.
            destination.EditorDeviceContext = targetDevice;
            DixonToDixon2TransferHelper.Transfer(source.BasicModel, destination.BasicModel);
            DixonToDixon2TransferHelper.Transfer(source.Input1, destination.Input1);
            DixonToDixon2TransferHelper.Transfer(source.Input2, destination.Input2);
            DixonToDixon2TransferHelper.Transfer(source.DigitalInPins, destination.DigitalInPins);

            // Both measurements are cast with `as`, so a measurement that is not the expected
            // version-specific view model arrives at the helper as null.
            Dixon2ToDixon4TransferHelper.Transfer(source.Measurement as Dixon2AbsoluteShaftVibrationMeasurementViewModel,
                destination.Measurement as Dixon4AbsoluteShaftVibrationMeasurementViewModel);

            // The two analysis view models are copied separately, after the measurement-level
            // transfer, and are read directly from the base measurement properties.
            DixonToDixon2TransferHelper.Transfer(source.Measurement.AnalysisViewModel1, destination.Measurement.AnalysisViewModel1);
            DixonToDixon2TransferHelper.Transfer(source.Measurement.AnalysisViewModel2, destination.Measurement.AnalysisViewModel2);

            DixonToDixon2TransferHelper.Transfer(source.CurrentOut1, destination.CurrentOut1);
            DixonToDixon2TransferHelper.Transfer(source.CurrentOut2, destination.CurrentOut2);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(source.DigitalOut1, destination.DigitalOut1);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(source.DigitalOut2, destination.DigitalOut2);
            DixonToDixon2TransferHelper.TransferDoMapping(source.DigitalOutputMapping, destination.DigitalOutputMapping);

            // A default config is created and then filled from the destination's current state.
            // Any section copied after this point would not reach the returned config.
            var newConfig = destination.CreateNewDefaultConfig();
            destination.WriteToContainer(newConfig);

            return newConfig;
        }
    }
}
