/*
 * Converts an SMax-family source profile into a freshly built target profile and returns that
 * profile serialized as a config for a Dixon5 monitor device. The four exported classes only close
 * the generic base over matching source and target profile pairs and are registered through MEF as
 * ITransferDefinition. TransferImpl creates the target, binds it to the device, copies each
 * settings section through the shared transfer helpers, and then writes the filled profile into a
 * new default config.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using BobToWendyConverterModule.Converter.Dixon2Transfer;
using BobToWendyConverterModule.Converter.Dixon4Transfer;
using GalriLio.ProfileDixon.SMax.AbsoluteBearingVibration;
using GalriLio.ProfileDixon.SMax.AbsoluteBearingVibrationLF;
using GalriLio.ProfileDixon.SMax.RelativeShaftVibration;
using GalriLio.ProfileDixon.SMax.RelativeShaftVibrationLF;
using Dixon5MonitorModule;
using JalteRo.Profile.SMax.AbsoluteBearingVibration;
using JalteRo.Profile.SMax.AbsoluteBearingVibrationLF;
using JalteRo.Profile.SMax.RelativeShaftVibration;
using JalteRo.Profile.SMax.RelativeShaftVibrationLF;
using DixonProfileModule.ProfileDixon.SMax;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax
{
    /// <summary>
    /// Each of these classes is empty; it only fixes the source and target profile types and
    /// inherits all copying from the generic base.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvTransferDefinition : AbstractSmaxTransferDefinition<Dixon4MonitorSMaxAbvProfile, Dixon5MonitorSMaxAbvProfile>
    {
    }

    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvLfTransferDefinition : AbstractSmaxTransferDefinition<Dixon4MonitorSMaxAbvLfProfile, Dixon5MonitorSMaxAbvLfProfile>
    {
    }

    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvTransferDefinition : AbstractSmaxTransferDefinition<Dixon4MonitorSMaxRsvProfile, Dixon5MonitorSMaxRsvProfile>
    {
    }

    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvLfTransferDefinition : AbstractSmaxTransferDefinition<Dixon4MonitorSMaxRsvLfProfile, Dixon5MonitorSMaxRsvLfProfile>
    {
    }

    /// <summary>
    /// Only Tsource reaches the base class; Ttarget needs new() because TransferImpl builds it with
    /// its parameterless constructor, and both share AbstractDixonSMaxProfile so every section
    /// copied below exists on each side.
    /// </summary>
    public class AbstractSmaxTransferDefinition<Tsource, Ttarget> : AbstractTransferDefinition<Dixon5MonitorDevice, Tsource>
        where Tsource : AbstractDixonSMaxProfile
        where Ttarget : AbstractDixonSMaxProfile, new()
    {

        public AbstractSmaxTransferDefinition() : base(64) { }

        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice, Tsource source)
        {
            var destProfile = new Ttarget();
            // The device context is set before any section is copied, so the profile is tied to
            // the target device while it is filled.
            destProfile.EditorDeviceContext = targetDevice;

            DixonToDixon2TransferHelper.Transfer(source.BasicSetting, destProfile.BasicSetting);
            DixonToDixon2TransferHelper.Transfer(source.Input1, destProfile.Input1);
            DixonToDixon2TransferHelper.Transfer(source.Input2, destProfile.Input2);
            DixonToDixon2TransferHelper.Transfer(source.DigitalInPins, destProfile.DigitalInPins);
            // The measurement view model as a whole goes through the Dixon4 helper, while its two
            // analysis view models are copied afterwards through the Dixon2 helper.
            DixonToDixon4TransferHelper.Transfer(source.MeasurementViewModel, destProfile.MeasurementViewModel);
            DixonToDixon2TransferHelper.Transfer(source.MeasurementViewModel.AnalysisViewModel1, destProfile.MeasurementViewModel.AnalysisViewModel1);
            DixonToDixon2TransferHelper.Transfer(source.MeasurementViewModel.AnalysisViewModel2, destProfile.MeasurementViewModel.AnalysisViewModel2);
            DixonToDixon2TransferHelper.Transfer(source.CurrentOut1, destProfile.CurrentOut1);
            DixonToDixon2TransferHelper.Transfer(source.CurrentOut2, destProfile.CurrentOut2);
            // For the digital outputs only the parts common to both profiles are copied; the
            // output mapping follows in a separate step.
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(source.DigitalOut1, destProfile.DigitalOut1);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(source.DigitalOut2, destProfile.DigitalOut2);
            
            DixonToDixon2TransferHelper.TransferDoMapping(source.DigitalOutputMapping, destProfile.DigitalOutputMapping);

            // The result is the config container, not the profile: a default config is created and
            // then overwritten with the profile's values.
            IDeviceConfig destConfig = destProfile.CreateNewDefaultConfig();
            destProfile.WriteToContainer(destConfig);
            return destConfig;
        }



    }

}
