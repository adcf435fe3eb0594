/*
 * Copies a Dixon SMax vibration profile into a new Dixon4 profile of the matching kind and returns
 * the result as a device config. A generic base creates the target profile bound to the Dixon4
 * device. It copies each settings section with the Dixon-to-Dixon2 helpers, except the measurement
 * view model, which uses the Dixon4 helper. It then writes the profile into a newly created
 * default config. Four exported subclasses only fix the source and target types, one for each
 * vibration kind.
 */
using System;
using System.ComponentModel.Composition;
using ZalmevanMonitorModule;
using Zalmevan2MonitorModule;
using CommonProfileModule.Profile.SMax;
using CommonProfileModule.Profile.SMax.AbsoluteBearingVibration;
using CommonProfileModule.Profile.SMax.AbsoluteBearingVibrationLF;
using CommonProfileModule.Profile.SMax.RelativShaftVibration;
using CommonProfileModule.Profile.SMax.RelativShaftVibrationLF;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using FenbeRio;
using DixonProfileModule.ProfileDixon.SMax;
using DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibration;
using DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibrationLF;
using DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibration;
using DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibrationLF;
using GalriLio.ProfileDixon.SMax.AbsoluteBearingVibration;
using GalriLio.ProfileDixon.SMax.AbsoluteBearingVibrationLF;
using GalriLio.ProfileDixon.SMax.RelativeShaftVibration;
using GalriLio.ProfileDixon.SMax.RelativeShaftVibrationLF;
using Dixon4MonitorModule;
using BobToWendyConverterModule.Converter.Dixon2Transfer;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax
{
    /// <summary>
    /// Ttarget needs a public parameterless constructor because TransferImpl creates the target
    /// profile with new Ttarget.
    /// </summary>
    public class AbstractSmaxTransferDefinition<Tsource, Ttarget> 
        : AbstractTransferDefinition<Dixon4MonitorDevice, Tsource>
        where Tsource : AbstractDixonSMaxProfile
        where Ttarget : AbstractDixonSMaxProfile, new()
    {
        public AbstractSmaxTransferDefinition() 
            : base(54)
	    {

        }
        /// <summary>
        /// Each call builds a fresh target profile, so no state carries over from one conversion to
        /// the next.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon4MonitorDevice targetDevice, Tsource source)
        {
            // The device context is set in the initializer, before any section is copied into the
            // profile.
            var profile = new Ttarget { EditorDeviceContext = targetDevice };
            DixonToDixon2TransferHelper.Transfer(source.BasicSetting, profile.BasicSetting);
            DixonToDixon2TransferHelper.Transfer(source.Input1, profile.Input1);
            DixonToDixon2TransferHelper.Transfer(source.Input2, profile.Input2);
            DixonToDixon2TransferHelper.Transfer(source.DigitalInPins, profile.DigitalInPins);
            DixonToDixon4TransferHelper.Transfer(source.MeasurementViewModel, profile.MeasurementViewModel);

            // Both analysis view models are reached through profile.MeasurementViewModel, so they
            // are copied after that view model has gone through the Dixon4 helper.
            DixonToDixon2TransferHelper.Transfer(source.MeasurementViewModel.AnalysisViewModel1, profile.MeasurementViewModel.AnalysisViewModel1);  
            DixonToDixon2TransferHelper.Transfer(source.MeasurementViewModel.AnalysisViewModel2, profile.MeasurementViewModel.AnalysisViewModel2);

            DixonToDixon2TransferHelper.Transfer(source.CurrentOut1, profile.CurrentOut1);
            DixonToDixon2TransferHelper.Transfer(source.CurrentOut2, profile.CurrentOut2);
            // For the two digital outputs, only the parts the helper treats as common are copied;
            // their mapping is copied in a separate call below.
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(source.DigitalOut1, profile.DigitalOut1);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(source.DigitalOut2, profile.DigitalOut2);
            DixonToDixon2TransferHelper.TransferDoMapping(source.DigitalOutputMapping, profile.DigitalOutputMapping);

            // The config starts from defaults and then receives the profile's transferred values,
            // so it must be built only after every copy above has finished.
            var config = profile.CreateNewDefaultConfig();
            profile.WriteToContainer(config);
            return config;
        }
    }

    /// <summary>
    /// The MEF export lets composition find this source and target pairing as an
    /// ITransferDefinition.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvTransferDefinition : AbstractSmaxTransferDefinition<MonitorSMaxAbvProfile, Dixon4MonitorSMaxAbvProfile>
    {
    }


    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvTransferDefinition : AbstractSmaxTransferDefinition<MonitorSMaxRsvProfile, Dixon4MonitorSMaxRsvProfile>
    {

    }


    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvLfTransferDefinition : AbstractSmaxTransferDefinition<MonitorSMaxAbvLfProfile, Dixon4MonitorSMaxAbvLfProfile>
    {

    }


    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvLfTransferDefinition : AbstractSmaxTransferDefinition<MonitorSMaxRsvLfProfile, Dixon4MonitorSMaxRsvLfProfile>
    {

    }
}
