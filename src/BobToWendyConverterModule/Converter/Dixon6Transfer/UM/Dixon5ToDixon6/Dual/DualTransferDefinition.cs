/*
 * Converts a two-channel Dixon5 monitor profile into a configuration for a Dixon6 monitor device,
 * and is exported through MEF as an ITransferDefinition. TransferImpl first picks a Dixon6
 * channel-part factory for each input from the runtime type of the source channel, then builds the
 * Dixon6 dual profile from those two factories. It copies the basic settings, the digital inputs,
 * both channels and the digital output mapping into that profile, and only then writes the profile
 * into a new default config. Copying a channel dispatches on the source channel's type to private
 * overloads, which move the sensor input, measurement, analog output and digital output parts
 * through the shared transfer helpers.
 */
using System.ComponentModel.Composition;
using BobToWendyConverterModule.Converter.Dixon2Transfer;
using BobToWendyConverterModule.Converter.Dixon4Transfer;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using GalriLio.ProfileDixon.Dual.Eccentricity;
using JalteRo.Profile;
using JalteRo.Profile.Dual.AbsoluteBearingVibration;
using JalteRo.Profile.Dual.AbsoluteBearingVibrationLF;
using JalteRo.Profile.Dual.DynamicPressure;
using JalteRo.Profile.Dual.RelativeShaftVibration;
using JalteRo.Profile.Dual.RelativeShaftVibrationLF;
using JalteRo.Profile.Dual.ShaftBending;
using ElroNor.Profile;
using ElroNor.Profile.Dual.AbsoluteBearingVibration;
using ElroNor.Profile.Dual.AbsoluteBearingVibrationLF;
using ElroNor.Profile.Dual.CylinderPressure;
using ElroNor.Profile.Dual.DistStat;
using ElroNor.Profile.Dual.DynamicPressure;
using ElroNor.Profile.Dual.Eccentricity;
using ElroNor.Profile.Dual.RelativeShaftVibration;
using ElroNor.Profile.Dual.RelativeShaftVibrationLF;
using ElroNor.Profile.Dual.ShaftBending;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.CylinderPressure;
using DixonProfileModule.ProfileDixon.Dual.DistStat;
using DixonProfileModule.ProfileDixon.Dual.NoFunction;
using Prism.Events;
using WendyBaseInterface.WendyProfil;
using ShaftBendingMeasurementViewModel = DixonProfileModule.ProfileDixon.Dual.ShaftBending.ShaftBendingMeasurementViewModel;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.Dual
{
    [Export(typeof(ITransferDefinition))]
    public class DualTransferDefinition : AbstractTransferDefinition<Dixon6MonitorModule.Dixon6MonitorDevice, Dixon5MonitorDualProfile>
    {
        public DualTransferDefinition() : base(99)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon6MonitorModule.Dixon6MonitorDevice targetDevice, Dixon5MonitorDualProfile source)
        {
            // The factories decide which concrete channel parts the destination profile holds, so
            // each is chosen to match its source channel; the casts in the later channel transfers
            // depend on that match.
            var singleChannelPartFactoryInput1 = GetSingleChannelPartFactory(source.Input1);
            var singleChannelPartFactoryInput2 = GetSingleChannelPartFactory(source.Input2);
            var dest = new Dixon6MonitorDualProfile(singleChannelPartFactoryInput1, singleChannelPartFactoryInput2);
            dest.EditorDeviceContext = targetDevice;
            DixonToDixon2TransferHelper.Transfer(source.BasicSetting, dest.BasicSetting);
            DixonToDixon2TransferHelper.Transfer(source.DigitalIn, dest.DigitalIn);
            // The casts select the dispatching overload, which then picks the overload for the
            // channel's actual type.
            Transfer((AbstractSingleChannelPart)source.Input1, (AbstractSingleChannelPart)dest.Input1);
            Transfer((AbstractSingleChannelPart)source.Input2, (AbstractSingleChannelPart)dest.Input2);
            // The `as` cast passes null when the destination mapping is not a
            // Dixon6DigitalOutputMappingViewModel.
            Dixon5ToDixon6TransferHelper.TransferDoMapping(source.DigitalOutputMapping, dest.DigitalOutputMapping as Dixon6DigitalOutputMappingViewModel);
            // The config is created and filled only after every copy step, so that what
            // WriteToContainer writes out already holds the transferred values.
            var config = dest.CreateNewDefaultConfig();
            dest.WriteToContainer(config);
            return config;
        }

        /// <summary>
        /// Maps a Dixon5 channel part to the factory for its Dixon6 counterpart, resolving the
        /// event aggregator and i18n manager from the service locator on every call. The checks run
        /// in order and the first type that matches wins; for example, a DistStatSingleChannelPart
        /// input yields a Dixon6DistStatSingleChannelPartFactory.
        /// </summary>
        private AbstractCommonSingleChannelPartFactory GetSingleChannelPartFactory(AbstractSingleChannelPart input)
        {
            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            if (input is Dixon5AbsoluteBearingVibrationSingleChannelPart)
            {
                return new Dixon6AbsoluteBearingVibrationSingleChannelPartFactory(eventAggregator, i18nManager);
            }
            if (input is Dixon5AbsoluteBearingVibrationLFSingleChannelPart)
            {
                return new Dixon6AbsoluteBearingVibrationLFSingleChannelPartFactory(eventAggregator, i18nManager);
            }
            if (input is CylinderPressureSingleChannelPart)
            {
                return new Dixon6CylinderPressureSingleChannelPartFactory(eventAggregator, i18nManager);
            }
            if (input is DistStatSingleChannelPart)
            {
                return new Dixon6DistStatSingleChannelPartFactory(eventAggregator, i18nManager);
            }
            if (input is Dixon5DynamicPressureSingleChannelPart)
            {
                return new Dixon6DynamicPressureSingleChannelPartFactory(eventAggregator, i18nManager);
            }
            if (input is Dixon4EccentricitySingleChannelPart)
            {
                return new Dixon6EccentricitySingleChannelPartFactory(eventAggregator, i18nManager);
            }
            if (input is Dixon5RelativeShaftVibrationSingleChannelPart)
            {
                return new Dixon6RelativeShaftVibrationSingleChannelPartFactory(eventAggregator, i18nManager);
            }
            if (input is Dixon5RelativeShaftVibrationLFSingleChannelPart)
            {
                return new Dixon6RelativeShaftVibrationLFSingleChannelPartFactory(eventAggregator, i18nManager);
            }
            if (input is Dixon5ShaftBendingSingleChannelPart)
            {
                return new Dixon6ShaftBendingSingleChannelPartFactory(eventAggregator, i18nManager);
            }
            if (input is NoFunctionSingleChannelPart)
            {
                // This factory is the only one built without the resolved services.
                return new NoFunctionSingleChannelPartFactory();
            }
            
            // Reached for a null input, since `is` is false for null, and for any type not listed
            // above; the caller passes that null on to the profile constructor as it is.
            return null;
        }

        /// <summary>
        /// Routes a channel to the overload for its source type. A null source copies nothing, so
        /// the destination channel keeps its defaults, as does a source that matches none of the
        /// four checks. Each destination is cast with `as`, so it arrives as null when its type
        /// does not correspond to the source.
        /// </summary>
        private static void Transfer(AbstractSingleChannelPart scr, AbstractSingleChannelPart dst)
        {
            if (scr is null)
            {
                return;
            }
            
            if (scr is AbstractVibrationOpModeSingleChannelPart avomeClassSource)
            {
                Transfer(avomeClassSource, dst as AbstractVibrationOpModeSingleChannelPart);
                return;
            }
            if (scr is CylinderPressureSingleChannelPart cpscparClassSource)
            {
                Transfer(cpscparClassSource, dst as Dixon6CylinderPressureSingleChannelPart);
                return;
            }
            if (scr is DistStatSingleChannelPart distStatClassSource)
            {
                Transfer(distStatClassSource, dst as Dixon6DistStatSingleChannelPart);
                return;
            }
            if (scr is Dixon4EccentricitySingleChannelPart eccentricityClassSource)
            {
                // With no return here, this branch ends the method the same way the others do,
                // because it is the last check.
                Transfer(eccentricityClassSource, dst as Dixon6EccentricitySingleChannelPart);
            }
        }

        /// <summary>
        /// Copies a vibration-style channel. The sensor input goes through the Dixon5-to-Dixon6
        /// helper, with both sides cast to the version-specific view models. A shaft bending
        /// measurement takes the fixed shaft bending path; every other measurement uses the generic
        /// copy.
        /// </summary>
        private static void Transfer(AbstractVibrationOpModeSingleChannelPart scr, AbstractVibrationOpModeSingleChannelPart dst)
        {
            Dixon5ToDixon6TransferHelper.Transfer(scr.SensorInput as Dixon5SensorInputViewModel,
                dst.SensorInput as Dixon6SensorInputViewModel);
            // ShaftBendingMeasurementViewModel is the alias to the DixonProfileModule type, not to
            // a type from the JalteRo or ElroNor shaft bending namespaces.
            if (scr.MeasurementViewModel is ShaftBendingMeasurementViewModel scrMvm)
            {
                DixonToDixon2TransferHelper.TransferFixedShaftBending(scrMvm, dst.MeasurementViewModel as ShaftBendingMeasurementViewModel);
            }
            else
            {
                DixonToDixon2TransferHelper.Transfer(scr.MeasurementViewModel, dst.MeasurementViewModel);
            }
            DixonToDixon2TransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(scr.DigitalOutputViewModel, dst.DigitalOutputViewModel);
        }

        /// <summary>
        /// Copies a cylinder pressure channel part by part with the generic helpers, with no
        /// version-specific casts.
        /// </summary>
        private static void Transfer(CylinderPressureSingleChannelPart scr, Dixon6CylinderPressureSingleChannelPart dst)
        {
            DixonToDixon2TransferHelper.Transfer(scr.SensorInput, dst.SensorInput);
            DixonToDixon2TransferHelper.Transfer(scr.MeasurementViewModel, dst.MeasurementViewModel);
            DixonToDixon2TransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(scr.DigitalOutputViewModel, dst.DigitalOutputViewModel);
        }

        private static void Transfer(DistStatSingleChannelPart scr, Dixon6DistStatSingleChannelPart dst)
        {
            DixonToDixon2TransferHelper.Transfer(scr.SensorInput, dst.SensorInput);
            DixonToDixon2TransferHelper.Transfer(scr.MeasurementViewModel, dst.MeasurementViewModel);
            // Linearization is the part that only the DistStat channel copies.
            DixonToDixon2TransferHelper.Transfer(scr.Linearization, dst.Linearization);
            DixonToDixon2TransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(scr.DigitalOutputViewModel, dst.DigitalOutputViewModel);
        }
        
        /// <summary>
        /// The measurement goes through the Dixon4-to-Dixon5 helper, with both sides cast to
        /// Dixon4EccentricityMeasurementViewModel; a destination measurement of any other type
        /// reaches the helper as null.
        /// </summary>
        private static void Transfer(Dixon4EccentricitySingleChannelPart scr, Dixon6EccentricitySingleChannelPart dst)
        {
            DixonToDixon2TransferHelper.Transfer(scr.SensorInput, dst.SensorInput);
            Dixon4ToDixon5TransferHelper.Transfer(scr.MeasurementViewModel as Dixon4EccentricityMeasurementViewModel, dst.MeasurementViewModel as Dixon4EccentricityMeasurementViewModel);
            DixonToDixon2TransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(scr.DigitalOutputViewModel, dst.DigitalOutputViewModel);
        }
    }
}
