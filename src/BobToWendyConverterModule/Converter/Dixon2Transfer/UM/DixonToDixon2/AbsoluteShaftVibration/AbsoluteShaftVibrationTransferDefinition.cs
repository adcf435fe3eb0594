/*
 * Builds a Dixon2 shaft vibration config from a Dixon1 profile. It creates an empty Dixon2
 * profile, copies each section across with DixonToDixon2TransferHelper, then writes the profile
 * into a fresh default config and returns that config. The sections are copied in this order:
 * basic model, both inputs, digital input pins, the measurement and its two analysis view models,
 * both current outputs, and last the digital outputs and their mapping. The Wendy and Zalmevan2
 * definitions call this class as their final step, so a change here also changes their results.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;
using Dixon2MonitorModule;
using BrinoLia.ProfileDixon.AbsoluteShaftVibration;

namespace BobToWendyConverterModule.Converter.Dixon2Transfer.UM.DixonToDixon2.AbsoluteShaftVibration
{
    /// <summary>
    /// Direct Dixon1 to Dixon2 transfer, and the last link of the chains that start from Wendy,
    /// Zalmevan and Zalmevan2 profiles.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<Dixon2MonitorDevice, AbsoluteShaftVibrationProfile>
    {
        /// <summary>
        /// Passes 45 to the base constructor, the same value used by the other shaft vibration
        /// definitions.
        /// </summary>
        public AbsoluteShaftVibrationTransferDefinition() : base(45)
        {
        }
        /// <summary>
        /// The new profile starts with its own defaults, and a source value replaces a default only
        /// where one of the helper calls below sets it.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon2MonitorDevice targetDevice, AbsoluteShaftVibrationProfile source)
        {
            var targetProfile = new Dixon2AbsoluteShaftVibrationProfile();
            targetProfile.EditorDeviceContext = targetDevice;

            DixonToDixon2TransferHelper.Transfer(source.BasicModel, targetProfile.BasicModel);

            DixonToDixon2TransferHelper.Transfer(source.Input1, targetProfile.Input1);
            DixonToDixon2TransferHelper.Transfer(source.Input2, targetProfile.Input2);
            DixonToDixon2TransferHelper.Transfer(source.DigitalInPins, targetProfile.DigitalInPins);
            // The cast on the target makes the compiler pick the Dixon2 measurement overload. It
            // throws InvalidCastException if Measurement holds any other type.
            DixonToDixon2TransferHelper.Transfer(source.Measurement, (Dixon2AbsoluteShaftVibrationMeasurementViewModel)targetProfile.Measurement);
            // Both sides are cast to AbstractAnalysisViewModel so that the two analysis view
            // models go through the same overload.
            DixonToDixon2TransferHelper.Transfer((AbstractAnalysisViewModel)source.Measurement.AnalysisViewModel1, (AbstractAnalysisViewModel)targetProfile.Measurement.AnalysisViewModel1);
            DixonToDixon2TransferHelper.Transfer((AbstractAnalysisViewModel)source.Measurement.AnalysisViewModel2, (AbstractAnalysisViewModel)targetProfile.Measurement.AnalysisViewModel2);
            DixonToDixon2TransferHelper.Transfer(source.CurrentOut1, targetProfile.CurrentOut1);
            DixonToDixon2TransferHelper.Transfer(source.CurrentOut2, targetProfile.CurrentOut2);
            
            // The digital outputs go through TransferCommonDigitalOutputParts, a different helper
            // from Transfer. The output mapping is copied after both outputs.
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(source.DigitalOut1, targetProfile.DigitalOut1);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(source.DigitalOut2, targetProfile.DigitalOut2);
            DixonToDixon2TransferHelper.TransferDoMapping(source.DigitalOutputMapping, targetProfile.DigitalOutputMapping);

            // WriteToContainer fills this default config from the profile, so a value copied into
            // the profile after this point is not in the returned config.
            var deviceConfig = targetProfile.CreateNewDefaultConfig();
            targetProfile.WriteToContainer(deviceConfig);

            return deviceConfig;
        }


    }
}
