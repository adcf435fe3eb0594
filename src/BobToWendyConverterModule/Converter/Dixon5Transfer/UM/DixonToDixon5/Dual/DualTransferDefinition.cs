/*
 * Converts a dual-channel profile into a Dixon5 dual profile and returns it serialized as a config
 * for the target device. TransferImpl first picks a channel factory for each input from the
 * runtime type of the source channel part, so each destination channel is built as the matching
 * kind, then copies basic settings and digital input, each channel, and finally the digital output
 * mapping. Channel copying dispatches on type tests to overloaded Transfer methods, each copying
 * sensor input, measurement, analog output and common digital output parts, with extra steps for
 * some kinds.
 */
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using BobToWendyConverterModule.Converter.Dixon2Transfer;
using BobToWendyConverterModule.Converter.Dixon5Transfer.UM.DixonToDixon5;
using CommonServiceLocator;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using Dixon5MonitorModule;
using JalteRo.Profile;
using JalteRo.Profile.Dual.AbsoluteBearingVibration;
using JalteRo.Profile.Dual.AbsoluteBearingVibrationLF;
using JalteRo.Profile.Dual.DynamicPressure;
using JalteRo.Profile.Dual.RelativeShaftVibration;
using JalteRo.Profile.Dual.RelativeShaftVibrationLF;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.CylinderPressure;
using DixonProfileModule.ProfileDixon.Dual.DistStat;
using DixonProfileModule.ProfileDixon.Dual.DynamicPressure;
using DixonProfileModule.ProfileDixon.Dual.Eccentricity;
using JalteRo.Profile.Dual.ShaftBending;
using GalriLio.ProfileDixon.Dual.Eccentricity;
using DixonProfileModule.ProfileDixon.Dual.NoFunction;
using System.ComponentModel.Composition;
using CommonUIInterfaces.I18n;
using DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibration;
using DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibrationLF;
using DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibration;
using DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibrationLF;
using DixonProfileModule.ProfileDixon.Dual.ShaftBending;
using Prism.Events;
using WendyBaseInterface.WendyProfil;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.DixonToDixon5.Dual
{
    [Export(typeof(ITransferDefinition))]
    public class DualTransferDefinition : AbstractTransferDefinition<Dixon5MonitorDevice, DixonProfileModule.ProfileDixon.DixonMonitorDualProfile>
    {
        public DualTransferDefinition()
            : base(60)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice, DixonProfileModule.ProfileDixon.DixonMonitorDualProfile source)
        {
            // Factories are chosen from the source channels so that the destination channel parts
            // created by the constructor below have the same kind as the source ones.
            AbstractCommonSingleChannelPartFactory factory1 = GetSingleChannelPartFactory(source.Input1);
            AbstractCommonSingleChannelPartFactory factory2 = GetSingleChannelPartFactory(source.Input2);
            Dixon5MonitorDualProfile destProfile = new Dixon5MonitorDualProfile(factory1, factory2);
            destProfile.EditorDeviceContext = targetDevice;

            DixonToDixon2TransferHelper.Transfer(source.BasicSetting, destProfile.BasicSetting);
            // Basic settings and digital input are copied before the channels; the digital output
            // mapping is copied only after both channels.
            DixonToDixon2TransferHelper.Transfer(source.DigitalIn, destProfile.DigitalIn);

            // Input1 Transfer
            Transfer(source.Input1, destProfile.Input1, destProfile.DigitalOutputMapping, 1);
            // Input2 Transfer
            Transfer(source.Input2, destProfile.Input2, destProfile.DigitalOutputMapping, 2);
            // Transfer DigitalOutputMapping
            DixonToDixon2TransferHelper.TransferDoMapping(source.DigitalOutputMapping, destProfile.DigitalOutputMapping);

            // A default config is created and then overwritten with the filled profile's values;
            // that config, not the profile, is returned.
            IDeviceConfig destConfig = destProfile.CreateNewDefaultConfig();
            destProfile.WriteToContainer(destConfig);
            return destConfig;
        }

        /// <summary>
        /// Resolves the event aggregator and i18n manager from the global service locator on every
        /// call, then tests the part's runtime type in a fixed order; the first matching test wins,
        /// so if one part type derives from another, the earlier check takes it.
        /// </summary>
        private AbstractCommonSingleChannelPartFactory GetSingleChannelPartFactory(AbstractSingleChannelPart input)
        {
            IEventAggregator eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            // The LF absolute-bearing part is tested before the plain one, whereas for relative
            // shaft vibration the plain part is tested before the LF one.
            if (input is AbsoluteBearingVibrationLFSingleChannelPart)
            {
                return new Dixon5AbsoluteBearingVibrationLFSingleChannelPartFactory(eventAggregator, i18nManager);
            }

            if (input is AbsoluteBearingVibrationSingleChannelPart)
            {
                return new Dixon5AbsoluteBearingVibrationSingleChannelPartFactory(eventAggregator, i18nManager);
            }

            if (input is CylinderPressureSingleChannelPart)
            {
                return new CylinderPressureSingleChannelPartFactory(eventAggregator, i18nManager);
            }

            if (input is DistStatSingleChannelPart)
            {
                // The distance-static and eccentricity factories take only the event aggregator,
                // and the no-function factory takes no services.
                return new DistStatSingleChannelPartFactory(eventAggregator);
            }

            if (input is DynamicPressureSingleChannelPart)
            {
                return new Dixon5DynamicPressureSingleChannelPartFactory(eventAggregator, i18nManager);
            }

            if (input is EccentricitySingleChannelPart)
            {
                // The eccentricity factory is the Dixon4 one, which matches the overload below
                // that casts the destination to Dixon4EccentricitySingleChannelPart.
                return new GalriLio.ProfileDixon.Dual.Eccentricity.Dixon4EccentricitySingleChannelPartFactory(eventAggregator);
            }

            if (input is RelativeShaftVibrationSingleChannelPart)
            {
                return new Dixon5RelativeShaftVibrationSingleChannelPartFactory(eventAggregator, i18nManager);
            }

            if (input is RelativeShaftVibrationLFSingleChannelPart)
            {
                return new Dixon5RelativeShaftVibrationLFSingleChannelPartFactory(eventAggregator, i18nManager);
            }

            if (input is ShaftBendingSingleChannelPart)
            {
                return new Dixon5ShaftBendingSingleChannelPartFactory(eventAggregator, i18nManager);
            }

            if (input is NoFunctionSingleChannelPart)
            {
                return new NoFunctionSingleChannelPartFactory();
            }

            // Returned for a null input and for any part type not tested above.
            return null;
        }

        /// <summary>
        /// Copies nothing when the source is null; otherwise it tries four base types in order and
        /// the destination is cast with as to the same type, so a source part matching none of them
        /// leaves the destination channel as the factory built it.
        /// </summary>
        private static void Transfer(
            AbstractSingleChannelPart scr,
            AbstractSingleChannelPart dst,
            DigitalOutputMappingViewModel doMapViewModel,
            uint part)
        {
            if (scr != null)
            {
                var scrAbstractVibrationOpModeSingleChannelPart = scr as AbstractVibrationOpModeSingleChannelPart;
                if (scrAbstractVibrationOpModeSingleChannelPart != null)
                {
                    Transfer(scrAbstractVibrationOpModeSingleChannelPart, dst as AbstractVibrationOpModeSingleChannelPart, doMapViewModel, part);
                    // Returning right after a match ensures only one overload copies the channel.
                    return;
                }

                var scrCylinderPressureSingleChannelPart = scr as CylinderPressureSingleChannelPart;
                if (scrCylinderPressureSingleChannelPart != null)
                {
                    Transfer(scrCylinderPressureSingleChannelPart, dst as CylinderPressureSingleChannelPart, doMapViewModel, part);
                    return;
                }

                var scrDistStatSingleChannelPart = scr as DistStatSingleChannelPart;
                if (scrDistStatSingleChannelPart != null)
                {
                    Transfer(scrDistStatSingleChannelPart, dst as DistStatSingleChannelPart, doMapViewModel, part);
                    return;
                }

                var scrEccentricitySingleChannelPart = scr as EccentricitySingleChannelPart;
                if (scrEccentricitySingleChannelPart != null)
                {
                    // Unlike the other cases, the destination is cast to the Dixon4 eccentricity
                    // part rather than to the source's type.
                    Transfer(scrEccentricitySingleChannelPart, dst as Dixon4EccentricitySingleChannelPart, doMapViewModel, part);
                    return;
                }
            }
        }
        /// <summary>
        /// Copies sensor input, measurement, analog output and the common digital output parts of a
        /// cylinder-pressure channel.
        /// </summary>
        private static void Transfer(
            CylinderPressureSingleChannelPart scr,
            CylinderPressureSingleChannelPart dst,
            DigitalOutputMappingViewModel doMapViewModel,
            uint part)
        {
            DixonToDixon2TransferHelper.Transfer(scr.SensorInput, dst.SensorInput);
            DixonToDixon2TransferHelper.Transfer(scr.MeasurementViewModel, dst.MeasurementViewModel);
            DixonToDixon2TransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(scr.DigitalOutputViewModel, dst.DigitalOutputViewModel);
        }

        private static void Transfer(
            EccentricitySingleChannelPart scr,
            Dixon4EccentricitySingleChannelPart dst,
            DigitalOutputMappingViewModel doMapViewModel,
            uint part)
        {
            DixonToDixon2TransferHelper.Transfer(scr.SensorInput, dst.SensorInput);
            // The destination measurement view model is cast to the Dixon4 eccentricity type to
            // select the matching helper overload.
            DixonToDixon2TransferHelper.Transfer(scr.MeasurementViewModel, dst.MeasurementViewModel as Dixon4EccentricityMeasurementViewModel);
            DixonToDixon2TransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(scr.DigitalOutputViewModel, dst.DigitalOutputViewModel);
        }

        /// <summary>
        /// Handles every vibration-style channel; shaft bending needs its own measurement transfer,
        /// every other vibration kind uses the general one.
        /// </summary>
        private static void Transfer(
            AbstractVibrationOpModeSingleChannelPart scr,
            AbstractVibrationOpModeSingleChannelPart dst,
            DigitalOutputMappingViewModel doMapViewModel,
            uint part)
        {
            DixonToDixon2TransferHelper.Transfer(scr.SensorInput, dst.SensorInput);
            var scrShaftBendingMeasurementViewModel = scr.MeasurementViewModel as ShaftBendingMeasurementViewModel;
            // When the source measurement is a shaft-bending model, the destination's measurement
            // is cast to the same type for the fixed shaft-bending transfer.
            if (scrShaftBendingMeasurementViewModel != null)
            {
                DixonToDixon2TransferHelper.TransferFixedShaftBending(scrShaftBendingMeasurementViewModel, dst.MeasurementViewModel as ShaftBendingMeasurementViewModel);
            }
            else
            {
                DixonToDixon2TransferHelper.Transfer(scr.MeasurementViewModel, dst.MeasurementViewModel);
            }
            DixonToDixon2TransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(scr.DigitalOutputViewModel, dst.DigitalOutputViewModel);
        }


        /// <summary>
        /// Same steps as the other channel kinds, plus the linearization, copied between
        /// measurement and analog output.
        /// </summary>
        private static void Transfer(DistStatSingleChannelPart scr, DistStatSingleChannelPart dst, DigitalOutputMappingViewModel doMapViewModel, uint part)
        {
            DixonToDixon2TransferHelper.Transfer(scr.SensorInput, dst.SensorInput);
            DixonToDixon2TransferHelper.Transfer(scr.MeasurementViewModel, dst.MeasurementViewModel);
            DixonToDixon2TransferHelper.Transfer(scr.Linearization, dst.Linearization);
            DixonToDixon2TransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(scr.DigitalOutputViewModel, dst.DigitalOutputViewModel);
        }
    }
}
