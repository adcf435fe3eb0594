/*
 * Converts a Dixon4 tandem cone monitor profile into a Dixon6 one for a given target device, and
 * is exported through MEF as an ITransferDefinition so it can be discovered. TransferImpl builds
 * an empty Dixon6 profile and copies each section of the source into the matching section through
 * the helper Transfer overloads. It then serialises the filled profile into a fresh device
 * configuration, which it returns.
 */
using BobToWendyConverterModule.Converter.Dixon4Transfer;
using BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using GalriLio.ProfileDixon.DistStatCombined.TandemCone;
using Dixon6MonitorModule;
using ElroNor.Profile;
using ElroNor.Profile.TandemCone;
using System.ComponentModel.Composition;
using static BobToWendyConverterModule.Converter.Dixon2Transfer.DixonToDixon2TransferHelper;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon4ToDixon6.TandemCone
{
    [Export(typeof(ITransferDefinition))]
    public class TandemConeTransferDefinition
        : AbstractTransferDefinition
            < Dixon6MonitorDevice
            , Dixon4MonitorTandemConeProfile
            >

    { 
        public TandemConeTransferDefinition() : base(73) { }

        protected override IDeviceConfig TransferImpl(
            Dixon6MonitorDevice targetDevice,
            Dixon4MonitorTandemConeProfile source)
        {
            // The target device is set as the editor context when the profile is created, before
            // any section is filled.
            var profile = new Dixon6MonitorTandemConeProfile { EditorDeviceContext = targetDevice };

            // BasicSetting
            Dixon2Transfer.DixonToDixon2TransferHelper.Transfer(source.BasicSetting, profile.BasicSetting);

            // Inputs
            Dixon2Transfer.DixonToDixon2TransferHelper.Transfer(source.Input1, profile.Input1);
            Dixon2Transfer.DixonToDixon2TransferHelper.Transfer(source.Input2, profile.Input2);

            // Linearization1/2
            Dixon2Transfer.DixonToDixon2TransferHelper.Transfer(source.Linearization1, profile.Linearization1);
            Dixon2Transfer.DixonToDixon2TransferHelper.Transfer(source.Linearization2, profile.Linearization2);

            // DigitalInPins
            Dixon2Transfer.DixonToDixon2TransferHelper.Transfer(source.DigitalInPins, profile.DigitalInPins);

            // Measurement
            // Cast to concrete types for the concrete Transfer overload
            DixonToDixon4TransferHelper.Transfer(
                source.MeasurementViewModel as DixonProfileModule.ProfileDixon.DistStatCombined.Cone.TandemConeMeasurementViewModel,
                profile.MeasurementViewModel as Dixon4TandemConeMeasurementViewModel);

            // CurrentOut1/2
            Dixon2Transfer.DixonToDixon2TransferHelper.Transfer(source.CurrentOut1, profile.CurrentOut1);
            Dixon2Transfer.DixonToDixon2TransferHelper.Transfer(source.CurrentOut2, profile.CurrentOut2);

            // DigitalOut1/2
            TransferCommonDigitalOutputParts(source.DigitalOut1, profile.DigitalOut1);
            TransferCommonDigitalOutputParts(source.DigitalOut2, profile.DigitalOut2);

            // DigitalOutputMapping
            Dixon5ToDixon6TransferHelper.TransferDoMapping(
                source.DigitalOutputMapping,
                profile.DigitalOutputMapping as Dixon6DigitalOutputMappingViewModel);

            // A default config is created for the finished profile, and WriteToContainer then
            // writes the profile's values into it. This must come after every section transfer
            // above, or the returned config lacks those values.
            IDeviceConfig config = profile.CreateNewDefaultConfig();
            profile.WriteToContainer(config);
            return config;
        }
    }
}
