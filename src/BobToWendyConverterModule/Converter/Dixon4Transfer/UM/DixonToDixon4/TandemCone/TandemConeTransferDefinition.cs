/*
 * Converts a Dixon tandem-cone profile into a Dixon4 tandem-cone profile bound to the target
 * device and returns it as a device config. Most sections, including both linearizations, go
 * through the Dixon-to-Dixon2 helpers; only the measurement view model uses the Dixon4 helper.
 */
using CommonProfileModule.Profile;
using CommonProfileModule.ProfileZalmevan;
using CommonProfileModule.ProfileZalmevan2;
using System;
using System.ComponentModel.Composition;
using CommonProfileModule.Profile.DistStatCombined.Cone;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using FenbeRio;
using DixonProfileModule.ProfileDixon.DistStatCombined.Cone;
using GalriLio.ProfileDixon.DistStatCombined.TandemCone;
using Dixon4MonitorModule;
using BobToWendyConverterModule.Converter.Dixon2Transfer;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.TandemCone
{
    [Export(typeof(ITransferDefinition))]
    public class TandemConeTransferDefinition : AbstractTransferDefinition<Dixon4MonitorDevice,    MonitorTandemConeProfile>
    {


        public TandemConeTransferDefinition()
            : base(53) { }


        /// <summary>
        /// A new profile is created for each call, and the config is built only after all sections
        /// have been copied into it.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon4MonitorDevice targetDevice, MonitorTandemConeProfile source)
        {
            var profile = new Dixon4MonitorTandemConeProfile { EditorDeviceContext = targetDevice };

            DixonToDixon2TransferHelper.Transfer(source.BasicSetting, profile.BasicSetting);
            DixonToDixon2TransferHelper.Transfer(source.Input1, profile.Input1);  
            DixonToDixon2TransferHelper.Transfer(source.Input2, profile.Input2);
            // Unlike the SMax conversion, this profile also has two linearization sections to
            // copy.
            DixonToDixon2TransferHelper.Transfer(source.Linearization1, profile.Linearization1);
            DixonToDixon2TransferHelper.Transfer(source.Linearization2, profile.Linearization2);
            DixonToDixon2TransferHelper.Transfer(source.DigitalInPins, profile.DigitalInPins);         
            // The as casts narrow both measurement view models to the tandem-cone types that the
            // Dixon4 helper takes; an object of any other type reaches the helper as null.
            DixonToDixon4TransferHelper.Transfer(source.MeasurementViewModel as DixonProfileModule.ProfileDixon.DistStatCombined.Cone.TandemConeMeasurementViewModel, profile.MeasurementViewModel as Dixon4TandemConeMeasurementViewModel); 
            DixonToDixon2TransferHelper.Transfer(source.CurrentOut1, profile.CurrentOut1);
            DixonToDixon2TransferHelper.Transfer(source.CurrentOut2, profile.CurrentOut2);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(source.DigitalOut1, profile.DigitalOut1);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(source.DigitalOut2, profile.DigitalOut2);
            DixonToDixon2TransferHelper.TransferDoMapping(source.DigitalOutputMapping, profile.DigitalOutputMapping);

            // The default config receives the profile's values through WriteToContainer and is
            // what the caller gets back.
            var config = profile.CreateNewDefaultConfig();
            profile.WriteToContainer(config);
            return config;
        }
    }

}
