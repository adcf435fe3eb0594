/*
 * Fills a Dixon4 combined cylinder pressure profile from a first-generation one and serializes the
 * result into a new device config. Basic settings, inputs, digital inputs, current and digital
 * outputs, and the output mapping use the shared Dixon-to-Dixon2 helper. The measurement uses the
 * Dixon-to-Dixon4 helper. The config is created only after every section has been copied.
 */
using BobToWendyConverterModule.Converter.Dixon2Transfer;
using CommonDeviceInterfaces.Device;
using Dixon4MonitorModule;
using GalriLio.ProfileDixon.CylinderPressureCombined;
using DixonProfileModule.ProfileDixon.CylinderPressureCombined;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.CylinderPressure
{
    internal static class CylinderPressureTransferHelper
    {
        public static IDeviceConfig Transfer(Dixon4MonitorDevice targetDevice,
            Dixon4CylinderPressureCombinedProfile destination, CylinderPressureCombinedProfile source)
        {
            destination.EditorDeviceContext = targetDevice;
            DixonToDixon2TransferHelper.Transfer(source.BasicSetting, destination.BasicSetting);
            DixonToDixon2TransferHelper.Transfer(source.Input1, destination.Input1);
            DixonToDixon2TransferHelper.Transfer(source.Input2, destination.Input2);
            DixonToDixon2TransferHelper.Transfer(source.DigitalInPins, destination.DigitalInPins);

            // The source measurement is passed as it is, while the destination is cast with `as`.
            // A destination measurement that is not a Dixon4CylinderPressureMeasurementViewModel
            // arrives at the helper as null.
            DixonToDixon4TransferHelper.Transfer(source.MeasurementViewModel,
                destination.MeasurementViewModel as Dixon4CylinderPressureMeasurementViewModel);
            DixonToDixon2TransferHelper.Transfer(source.CurrentOut1, destination.CurrentOut1);
            DixonToDixon2TransferHelper.Transfer(source.CurrentOut2, destination.CurrentOut2);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(source.DigitalOut1, destination.DigitalOut1);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(source.DigitalOut2, destination.DigitalOut2);
            DixonToDixon2TransferHelper.TransferDoMapping(source.DigitalOutputMapping,
                destination.DigitalOutputMapping);

            // The new default config is populated from the destination, so it contains exactly
            // what the steps above copied.
            var newConfig = destination.CreateNewDefaultConfig();
            destination.WriteToContainer(newConfig);

            return newConfig;
        }
    }
}
