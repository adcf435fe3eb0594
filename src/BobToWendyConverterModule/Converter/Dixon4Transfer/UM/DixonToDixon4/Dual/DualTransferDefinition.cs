/*
 * Converts a first-generation dual-channel monitor profile into a Dixon4 dual profile and returns
 * the resulting config. Each channel's source part type selects the factory used to build the
 * matching destination channel, so both channels exist in the right shape before anything is
 * copied. Basic settings and digital inputs are copied first, then each channel through typed
 * overloads. The digital output mapping follows, and the config is written last. The typed
 * overloads dispatch on the source part type and cast the destination to the same kind.
 */
using System.ComponentModel.Composition;
using BobToWendyConverterModule.Converter.Dixon2Transfer;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Dixon4MonitorModule;
using GalriLio.ProfileDixon;
using GalriLio.ProfileDixon.Dual;
using GalriLio.ProfileDixon.Dual.Eccentricity;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibration;
using DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibrationLF;
using DixonProfileModule.ProfileDixon.Dual.DistStat;
using DixonProfileModule.ProfileDixon.Dual.DynamicPressure;
using DixonProfileModule.ProfileDixon.Dual.Eccentricity;
using DixonProfileModule.ProfileDixon.Dual.NoFunction;
using DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibration;
using DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibrationLF;
using DixonProfileModule.ProfileDixon.Dual.ShaftBending;
using DixonProfileModule.ProfileDixon.Dual.CylinderPressure;
using Prism.Events;
using WendyBaseInterface.WendyProfil;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.Dual
{
    /// <summary>
    /// Exported to composition as an ITransferDefinition for converting a DixonMonitorDualProfile
    /// to a Dixon4MonitorDevice.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class DualTransferDefinition : AbstractTransferDefinition<Dixon4MonitorDevice, DixonMonitorDualProfile>
    {
        public DualTransferDefinition()
            : base(50)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon4MonitorDevice targetDevice,
            DixonMonitorDualProfile source)
        {
            // Factories come from the source inputs, so a source channel of, for example, the
            // eccentricity kind yields a destination channel built by the Dixon4 eccentricity
            // factory. An input matching no known kind yields a null factory.
            var sc1PartFactory = GetSingleChannelPartFactory(source.Input1);
            var sc2PartFactory = GetSingleChannelPartFactory(source.Input2);
            var destination = new Dixon4MonitorDualProfile(sc1PartFactory, sc2PartFactory)
            {
                EditorDeviceContext = targetDevice
            };

            DixonToDixon2TransferHelper.Transfer(source.BasicSetting, destination.BasicSetting);
            DixonToDixon2TransferHelper.Transfer(source.DigitalIn, destination.DigitalIn);
            // Channels are copied one at a time into the destination parts that the two factories
            // created.
            Transfer(source.Input1, destination.Input1, destination.DigitalOutputMapping, 1);
            Transfer(source.Input2, destination.Input2, destination.DigitalOutputMapping, 2);
            // The mapping is copied after both channels are in place.
            DixonToDixon2TransferHelper.TransferDoMapping(source.DigitalOutputMapping,
                destination.DigitalOutputMapping);


            // The config is filled from the finished destination profile, so it must come after
            // every copy step.
            var newConfig = destination.CreateNewDefaultConfig();
            destination.WriteToContainer(newConfig);

            return newConfig;
        }

        /// <summary>
        /// Maps a source channel part to the factory for the equivalent destination part. The
        /// checks run in a fixed order and the first match wins, so a type that derives from an
        /// earlier-checked type gets that earlier factory. A null input matches no `is` test and
        /// returns null. The event aggregator is resolved on every call, even for the no-function
        /// part, which does not use it. Only the cylinder pressure factory also needs the i18n
        /// manager.
        /// </summary>
        private AbstractCommonSingleChannelPartFactory GetSingleChannelPartFactory(AbstractSingleChannelPart input)
        {
            IEventAggregator eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            if (input is DistStatSingleChannelPart)
            {
                return new DistStatSingleChannelPartFactory(eventAggregator);
            }

            if (input is AbsoluteBearingVibrationLFSingleChannelPart)
            {
                return new AbsoluteBearingVibrationLFSingleChannelPartFactory(eventAggregator);
            }

            if (input is AbsoluteBearingVibrationSingleChannelPart)
            {
                return new AbsoluteBearingVibrationSingleChannelPartFactory(eventAggregator);
            }

            if (input is RelativeShaftVibrationSingleChannelPart)
            {
                return new RelativeShaftVibrationSingleChannelPartFactory(eventAggregator);
            }

            if (input is RelativeShaftVibrationLFSingleChannelPart)
            {
                return new RelativeShaftVibrationLFSingleChannelPartFactory(eventAggregator);
            }

            if (input is EccentricitySingleChannelPart)
            {
                return new Dixon4EccentricitySingleChannelPartFactory(eventAggregator);
            }

            if (input is ShaftBendingSingleChannelPart)
            {
                return new ShaftBendingSingleChannelPartFactory(eventAggregator);
            }

            if (input is DynamicPressureSingleChannelPart)
            {
                return new DynamicPressureSingleChannelPartFactory(eventAggregator);
            }

            if (input is CylinderPressureSingleChannelPart)
            {
                var i18n = ServiceLocator.Current.GetInstance<Ii18nManager>();
                return new CylinderPressureSingleChannelPartFactory(eventAggregator, i18n);
            }

            if (input is NoFunctionSingleChannelPart)
            {
                return new NoFunctionSingleChannelPartFactory();
            }

            return null;
        }

        /// <summary>
        /// Routes a channel to the overload for its source kind: vibration operating-mode parts
        /// first, then distance/static, then eccentricity. A null source leaves the destination
        /// untouched. A source matching none of the three checks is not copied, so its destination
        /// keeps the defaults its factory gave it. The destination is cast with `as`, so a
        /// mismatched destination reaches the overload as null.
        /// </summary>
        private void Transfer(AbstractSingleChannelPart scr, AbstractSingleChannelPart dst,
            DigitalOutputMappingViewModel doMapViewModel, uint part)
        {
            if (scr == null)
                return;

            if (scr is AbstractVibrationOpModeSingleChannelPart scrVibrationOpModeScp)
            {
                Transfer(scrVibrationOpModeScp, dst as AbstractVibrationOpModeSingleChannelPart, doMapViewModel, part);
                return;
            }

            if (scr is DistStatSingleChannelPart scrDistStat)
            {
                Transfer(scrDistStat, dst as DistStatSingleChannelPart, doMapViewModel, part);
                return;
            }

            if (scr is EccentricitySingleChannelPart scrEccentricity)
            {
                Transfer(scrEccentricity, dst as Dixon4EccentricitySingleChannelPart, doMapViewModel, part);
            }
        }

        /// <summary>
        /// Eccentricity copies sensor input, measurement, analog output and the common digital
        /// output parts, in the same order as the other kinds, with no linearization step.
        /// </summary>
        private void Transfer(EccentricitySingleChannelPart scr, Dixon4EccentricitySingleChannelPart dst,
            DigitalOutputMappingViewModel doMapViewModel, uint part)
        {
            DixonToDixon2TransferHelper.Transfer(scr.SensorInput, dst.SensorInput);

            DixonToDixon2TransferHelper.Transfer(scr.MeasurementViewModel, dst.MeasurementViewModel);
            DixonToDixon2TransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
            DixonToDixon2TransferHelper.TransferCommonDigitalOutputParts(scr.DigitalOutputViewModel,
                dst.DigitalOutputViewModel);
        }

        /// <summary>
        /// Shared path for vibration operating-mode channels. Sensor input, measurement, analog
        /// output and the common digital output parts are copied in that order.
        /// </summary>
        private void Transfer(AbstractVibrationOpModeSingleChannelPart scr, AbstractVibrationOpModeSingleChannelPart dst,
            DigitalOutputMappingViewModel doMapViewModel, uint part)
        {
            DixonToDixon2TransferHelper.Transfer(scr.SensorInput, dst.SensorInput);
            // A shaft bending measurement is copied with its dedicated fixed transfer. The
            // destination measurement is cast with `as` and is null if it is not a
            // ShaftBendingMeasurementViewModel. Every other measurement takes the generic
            // transfer.
            if (scr.MeasurementViewModel is ShaftBendingMeasurementViewModel SBVM)
            {
                DixonToDixon2TransferHelper.TransferFixedShaftBending(SBVM,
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
        /// Distance/static channels also carry a linearization, which is copied between the
        /// measurement and the analog output.
        /// </summary>
        private void Transfer(DistStatSingleChannelPart scr, DistStatSingleChannelPart dst,
            DigitalOutputMappingViewModel doMapViewModel, uint part)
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
