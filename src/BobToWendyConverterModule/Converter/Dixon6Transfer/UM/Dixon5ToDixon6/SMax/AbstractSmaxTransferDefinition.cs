/*
 * Shared base for transfers from one SMax profile type to another on a Dixon6 monitor device.
 * TransferImpl creates a fresh target profile bound to the device and copies each section of the
 * source through the Dixon2, Dixon4 and Dixon5-to-Dixon6 helpers. It then writes the filled
 * profile into a new default config and returns that config. The derived classes in this folder
 * only choose the two profile types.
 */
using BobToWendyConverterModule.Converter.Dixon2Transfer;
using BobToWendyConverterModule.Converter.Dixon4Transfer;
using CommonDeviceInterfaces.Device;
using DixonProfileModule.ProfileDixon.SMax;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax
{
    public abstract class AbstractSmaxTransferDefinition<Tsource, Ttarget> :
        AbstractTransferDefinition<Dixon6MonitorModule.Dixon6MonitorDevice, Tsource>
        where Tsource : AbstractDixonSMaxProfile where Ttarget : AbstractDixonSMaxProfile, new()
    {
        protected AbstractSmaxTransferDefinition() : base(99)
        {
            
        }
        protected override IDeviceConfig TransferImpl(Dixon6MonitorModule.Dixon6MonitorDevice targetDevice, Tsource source)
        {
            // The new() constraint on Ttarget allows this. The device is set in the initializer,
            // so it is in place before any section is copied.
            var target = new Ttarget()
            {
                EditorDeviceContext = targetDevice
            };

            DixonToDixon2TransferHelper.Transfer(source.BasicSetting, target.BasicSetting);
            Dixon5ToDixon6TransferHelper.Transfer(source.Input1 as JalteRo.Profile.Dixon5SensorInputViewModel, target.Input1 as ElroNor.Profile.Dixon6SensorInputViewModel);
            Dixon5ToDixon6TransferHelper.Transfer(source.Input2 as JalteRo.Profile.Dixon5SensorInputViewModel, target.Input2 as ElroNor.Profile.Dixon6SensorInputViewModel);
            DixonToDixon2TransferHelper.Transfer(source.DigitalInPins, target.DigitalInPins);

            DixonToDixon4TransferHelper.Transfer(source.MeasurementViewModel, target.MeasurementViewModel);
            // The analysis view models are copied separately, after the measurement model.
            DixonToDixon2TransferHelper.Transfer(source.MeasurementViewModel.AnalysisViewModel1, target.MeasurementViewModel.AnalysisViewModel1);
            DixonToDixon2TransferHelper.Transfer(source.MeasurementViewModel.AnalysisViewModel2, target.MeasurementViewModel.AnalysisViewModel2);

            DixonToDixon2TransferHelper.Transfer(source.CurrentOut1, target.CurrentOut1);
            DixonToDixon2TransferHelper.Transfer(source.CurrentOut2, target.CurrentOut2);

            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(source.DigitalOut1, target.DigitalOut1);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(source.DigitalOut2, target.DigitalOut2);

            Dixon5ToDixon6TransferHelper.TransferDoMapping(source.DigitalOutputMapping, target.DigitalOutputMapping as ElroNor.Profile.Dixon6DigitalOutputMappingViewModel);

            // The returned config holds the target's state. Wherever no helper wrote a value, it
            // keeps the value the new target started with.
            var tempConfig = target.CreateNewDefaultConfig();
            target.WriteToContainer(tempConfig);
            return tempConfig;
        }
    }
}
