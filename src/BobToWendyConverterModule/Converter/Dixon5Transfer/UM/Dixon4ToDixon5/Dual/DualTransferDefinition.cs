/*
 * Converts a Dixon4 dual-channel monitor profile into a config for a Dixon5 monitor. TransferImpl
 * first picks a part factory for each input from the runtime type of that source input, and builds
 * the new Dixon5 dual profile with those factories. It then copies basic settings, digital inputs,
 * both channels and finally the digital output mapping. The private Transfer overloads dispatch on
 * the source part's type and copy sensor input, measurement, analog output and digital output
 * settings through the shared helpers. The filled profile is written into a fresh default config,
 * and that config is the result.
 */
using System.ComponentModel.Composition;
using BobToWendyConverterModule.Converter.Dixon2Transfer;
using BobToWendyConverterModule.Converter.Dixon4Transfer;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using FenbeRio;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibration;
using DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibrationLF;
using DixonProfileModule.ProfileDixon.Dual.CylinderPressure;
using DixonProfileModule.ProfileDixon.Dual.DistStat;
using DixonProfileModule.ProfileDixon.Dual.DynamicPressure;
using DixonProfileModule.ProfileDixon.Dual.NoFunction;
using DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibration;
using DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibrationLF;
using DixonProfileModule.ProfileDixon.Dual.ShaftBending;
using GalriLio.ProfileDixon.Dual.Eccentricity;
using Dixon5MonitorModule;
using JalteRo.Profile;
using JalteRo.Profile.Dual.AbsoluteBearingVibration;
using JalteRo.Profile.Dual.AbsoluteBearingVibrationLF;
using JalteRo.Profile.Dual.DynamicPressure;
using JalteRo.Profile.Dual.RelativeShaftVibration;
using JalteRo.Profile.Dual.RelativeShaftVibrationLF;
using JalteRo.Profile.Dual.ShaftBending;
using Prism.Events;
using WendyBaseInterface.WendyProfil;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.Dual
{
    [Export(typeof(ITransferDefinition))]
    public class DualTransferDefinition : AbstractTransferDefinition<
        Dixon5MonitorDevice,
        DixonMonitorDualProfile
    >
    {
        public DualTransferDefinition() : base(60)
        {
        }

        /// <summary>
        /// The order is fixed. The profile must exist with its factories before any values are
        /// copied into it, and it is written to the config only after every copy, so the config
        /// carries the copied values.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice, DixonMonitorDualProfile source)
        {
            var factory1 = GetSingleChannelPartFactory(source.Input1);
            var factory2 = GetSingleChannelPartFactory(source.Input2);
            // EditorDeviceContext is set in the initializer, so the profile is tied to the target
            // device before any value is copied into it.
            var dst = new Dixon5MonitorDualProfile(factory1, factory2)
            {
                EditorDeviceContext = targetDevice
            };

            DixonToDixon2TransferHelper.Transfer(source.BasicSetting, dst.BasicSetting);
            DixonToDixon2TransferHelper.Transfer(source.DigitalIn, dst.DigitalIn);

            // The last argument is the channel number, 1 for Input1 and 2 for Input2. A null
            // source input is skipped by the dispatcher, which leaves that channel as the factory
            // built it.
            Transfer(source.Input1, dst.Input1, dst.DigitalOutputMapping, 1);
            Transfer(source.Input2, dst.Input2, dst.DigitalOutputMapping, 2);

            DixonToDixon2TransferHelper.TransferDoMapping(source.DigitalOutputMapping, dst.DigitalOutputMapping);

            // CreateNewDefaultConfig yields a config with default values. WriteToContainer then
            // writes the profile's state into that config, and the config is what the caller
            // receives.
            var config = dst.CreateNewDefaultConfig();
            dst.WriteToContainer(config);
            return config;
        }

        /// <summary>
        /// Tests the input against each listed part type in turn, and the first match decides the
        /// factory. The order matters only where one listed type derives from another. Both
        /// services are resolved on every call, even when the chosen factory takes neither of them.
        /// </summary>
        private AbstractCommonSingleChannelPartFactory GetSingleChannelPartFactory(AbstractSingleChannelPart input)
        {
            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            var i18NManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            if (input is AbsoluteBearingVibrationLFSingleChannelPart)
                return new Dixon5AbsoluteBearingVibrationLFSingleChannelPartFactory(eventAggregator, i18NManager);
            if (input is AbsoluteBearingVibrationSingleChannelPart)
                return new Dixon5AbsoluteBearingVibrationSingleChannelPartFactory(eventAggregator, i18NManager);
            if (input is CylinderPressureSingleChannelPart)
                return new CylinderPressureSingleChannelPartFactory(eventAggregator, i18NManager);
            // The DistStat and Dixon4 eccentricity factories take only the event aggregator, and
            // the no-function factory takes no services at all.
            if (input is DistStatSingleChannelPart)
                return new DistStatSingleChannelPartFactory(eventAggregator);
            if (input is DynamicPressureSingleChannelPart)
                return new Dixon5DynamicPressureSingleChannelPartFactory(eventAggregator, i18NManager);
            if (input is Dixon4EccentricitySingleChannelPart)
                return new Dixon4EccentricitySingleChannelPartFactory(eventAggregator);
            if (input is RelativeShaftVibrationSingleChannelPart)
                return new Dixon5RelativeShaftVibrationSingleChannelPartFactory(eventAggregator, i18NManager);
            if (input is RelativeShaftVibrationLFSingleChannelPart)
                return new Dixon5RelativeShaftVibrationLFSingleChannelPartFactory(eventAggregator, i18NManager);
            if (input is ShaftBendingSingleChannelPart)
                return new Dixon5ShaftBendingSingleChannelPartFactory(eventAggregator, i18NManager);
            if (input is NoFunctionSingleChannelPart)
                return new NoFunctionSingleChannelPartFactory();
            // Reached when input is null or matches none of the listed types. That null is then
            // passed to the Dixon5MonitorDualProfile constructor as the factory for that channel.
            return null;
        }

        /// <summary>
        /// Dispatches on the source part's runtime type to the matching typed overload. The
        /// destination is cast with as, so it becomes null when the destination part is of a
        /// different type. The vibration operating-mode check comes first, so any part derived from
        /// that base is handled there. Source parts that match none of the four checks are not
        /// copied.
        /// </summary>
        private static void Transfer(
            AbstractSingleChannelPart scr,
            AbstractSingleChannelPart dst,
            DigitalOutputMappingViewModel doMapViewModel,
            uint part
        )
        {
            if (scr == null) return;
            if (scr is AbstractVibrationOpModeSingleChannelPart vibScr)
            {
                Transfer(vibScr,
                    dst as AbstractVibrationOpModeSingleChannelPart, doMapViewModel, part);
                return;
            }

            if (scr is CylinderPressureSingleChannelPart cylScr)
            {
                Transfer(cylScr,
                    dst as CylinderPressureSingleChannelPart, doMapViewModel, part);
                return;
            }

            if (scr is DistStatSingleChannelPart distScr)
            {
                Transfer(distScr,
                    dst as DistStatSingleChannelPart, doMapViewModel, part);
                return;
            }


            if (scr is Dixon4EccentricitySingleChannelPart ecScr)
            {
                Transfer(ecScr,
                    dst as Dixon4EccentricitySingleChannelPart, doMapViewModel, part);
            }
        }

        private static void Transfer(CylinderPressureSingleChannelPart scr,
            CylinderPressureSingleChannelPart dst, DigitalOutputMappingViewModel doMapViewModel, uint part)
        {
            DixonToDixon2TransferHelper.Transfer(scr.SensorInput, dst.SensorInput);
            DixonToDixon2TransferHelper.Transfer(scr.MeasurementViewModel, dst.MeasurementViewModel);
            DixonToDixon2TransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(scr.DigitalOutputViewModel,
                dst.DigitalOutputViewModel);
        }

        private static void Transfer(
            Dixon4EccentricitySingleChannelPart scr,
            Dixon4EccentricitySingleChannelPart dst, DigitalOutputMappingViewModel doMapViewModel, uint part
        )
        {
            DixonToDixon2TransferHelper.Transfer(scr.SensorInput, dst.SensorInput);
            // Only the eccentricity measurement goes through the Dixon4-to-Dixon5 helper. Both
            // view models are cast with as, so a view model of any other type arrives there as
            // null.
            Dixon4ToDixon5TransferHelper.Transfer(scr.MeasurementViewModel as Dixon4EccentricityMeasurementViewModel,
                dst.MeasurementViewModel as Dixon4EccentricityMeasurementViewModel);
            DixonToDixon2TransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(scr.DigitalOutputViewModel,
                dst.DigitalOutputViewModel);
        }

        /// <summary>
        /// Covers every part derived from AbstractVibrationOpModeSingleChannelPart. Only the
        /// measurement step differs, depending on the measurement view model type.
        /// </summary>
        private static void Transfer(
            AbstractVibrationOpModeSingleChannelPart scr,
            AbstractVibrationOpModeSingleChannelPart dst, DigitalOutputMappingViewModel doMapViewModel, uint part
        )
        {
            DixonToDixon2TransferHelper.Transfer(scr.SensorInput, dst.SensorInput);
            // Shaft bending measurements go through their own helper call, and every other
            // measurement view model uses the general measurement transfer.
            if (scr.MeasurementViewModel is ShaftBendingMeasurementViewModel sbScr)
            {
                DixonToDixon2TransferHelper.TransferFixedShaftBending(sbScr,
                    dst.MeasurementViewModel as ShaftBendingMeasurementViewModel);
            }
            else
            {
                DixonToDixon2TransferHelper.Transfer(scr.MeasurementViewModel, dst.MeasurementViewModel);
            }

            DixonToDixon2TransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(scr.DigitalOutputViewModel,
                dst.DigitalOutputViewModel);
        }

        /// <summary>
        /// DistStat is the only channel kind here that also copies a linearization, between the
        /// measurement and the analog output.
        /// </summary>
        private static void Transfer(DistStatSingleChannelPart scr,
            DistStatSingleChannelPart dst, DigitalOutputMappingViewModel doMapViewModel, uint part)
        {
            DixonToDixon2TransferHelper.Transfer(scr.SensorInput, dst.SensorInput);
            DixonToDixon2TransferHelper.Transfer(scr.MeasurementViewModel, dst.MeasurementViewModel);
            DixonToDixon2TransferHelper.Transfer(scr.Linearization, dst.Linearization);
            DixonToDixon2TransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(scr.DigitalOutputViewModel,
                dst.DigitalOutputViewModel);
        }
    }
}
