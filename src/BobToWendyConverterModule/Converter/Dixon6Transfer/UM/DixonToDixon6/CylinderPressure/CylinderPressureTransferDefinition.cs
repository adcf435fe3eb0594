/*
 * Converts a combined cylinder pressure profile into a Dixon6CylinderPressureCombinedProfile for a
 * Dixon6 monitor device and returns the result as a device config. It follows the same sequence as
 * the SMax base. It builds a target bound to the device and copies basic settings, inputs, digital
 * inputs, measurement, current outputs, digital outputs and output mapping through the shared
 * helpers. It then writes the target into a new default config. Being exported as an
 * ITransferDefinition, it is found through MEF.
 */
using System.ComponentModel.Composition;
using BobToWendyConverterModule.Converter.Dixon2Transfer;
using BobToWendyConverterModule.Converter.Dixon4Transfer;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using Dixon6MonitorModule;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.CylinderPressure
{
    [Export(typeof(ITransferDefinition))]
    public class CylinderPressureTransferDefinition : 
        AbstractTransferDefinition<
            Dixon6MonitorModule.Dixon6MonitorDevice,
            DixonProfileModule.ProfileDixon.CylinderPressureCombined.CylinderPressureCombinedProfile>
    {
        public CylinderPressureTransferDefinition() : base(73)
        {
        }
        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, DixonProfileModule.ProfileDixon.CylinderPressureCombined.CylinderPressureCombinedProfile source)
        {
            var target = new ElroNor.Profile.CylinderPressureCombined.Dixon6CylinderPressureCombinedProfile()
            {
                EditorDeviceContext = targetDevice
            };

            DixonToDixon2TransferHelper.Transfer(source.BasicSetting, target.BasicSetting);
            DixonToDixon2TransferHelper.Transfer(source.Input1, target.Input1);
            DixonToDixon2TransferHelper.Transfer(source.Input2, target.Input2);
            DixonToDixon2TransferHelper.Transfer(source.DigitalInPins, target.DigitalInPins);


            // The target's measurement model is cast to the Dixon4 cylinder pressure type so that
            // the Dixon4 helper accepts it.
            DixonToDixon4TransferHelper.Transfer(source.MeasurementViewModel, target.MeasurementViewModel as GalriLio.ProfileDixon.CylinderPressureCombined.Dixon4CylinderPressureMeasurementViewModel);

            DixonToDixon2TransferHelper.Transfer(source.CurrentOut1, target.CurrentOut1);
            DixonToDixon2TransferHelper.Transfer(source.CurrentOut2, target.CurrentOut2);

            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(source.DigitalOut1, target.DigitalOut1);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(source.DigitalOut2, target.DigitalOut2);

            // The Dixon5-to-Dixon6 mapping helper is reused here because its source parameter is
            // the base mapping view model.
            Dixon5ToDixon6.Dixon5ToDixon6TransferHelper.TransferDoMapping(source.DigitalOutputMapping, target.DigitalOutputMapping as ElroNor.Profile.Dixon6DigitalOutputMappingViewModel);

            var tempConfig = target.CreateNewDefaultConfig();
            target.WriteToContainer(tempConfig);
            return tempConfig;
        }
    }
}
