/*
 * Converts a Zalmevan dual-channel monitor profile into a new Zalmevan2 dual profile for a given
 * target device and returns it as a fresh device config. TransferImpl first picks a Zalmevan2 part
 * factory for each source input by the input's runtime type, builds the target profile from those
 * two factories, and then copies basic settings, digital inputs and each channel's settings. The
 * per-channel Transfer overloads dispatch on the source part type and copy sensor input,
 * measurement, analysis, run-up/down and output settings into the matching target types. Only
 * after all copying is the profile written into a new default config.
 */
using Zalmevan2MonitorModule;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonProfileModule.Profile.Dual.DistStat;
using CommonProfileModule.Profile.Dual.Eccentricity;
using CommonProfileModule.Profile.Dual.NoFunction;
using CommonProfileModule.Profile.RunUpDown;
using CommonProfileModule.ProfileZalmevan;
using CommonProfileModule.ProfileZalmevan.Dual;
using CommonProfileModule.ProfileZalmevan.Dual.AbsoluteBearingVibration;
using CommonProfileModule.ProfileZalmevan.Dual.RelativShaftVibration;
using CommonProfileModule.ProfileZalmevan.Dual.RelativShaftVibrationLF;
using CommonProfileModule.ProfileZalmevan2;
using CommonProfileModule.ProfileZalmevan2.Dual;
using CommonProfileModule.ProfileZalmevan2.Dual.AbsoluteBearingVibration;
using CommonProfileModule.ProfileZalmevan2.Dual.AbsoluteBearingVibrationLF;
using CommonProfileModule.ProfileZalmevan2.Dual.RelativeShaftVibration;
using CommonProfileModule.ProfileZalmevan2.Dual.RelativeShaftVibrationLF;
using CommonServiceLocator;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using Zalmevan2DistStat = CommonProfileModule.ProfileZalmevan2.Dual.DistStat;
using Zalmevan2Eccentricity = CommonProfileModule.ProfileZalmevan2.Dual.Eccentricity;
using ZalmevanShaftBending = CommonProfileModule.ProfileZalmevan.Dual.ShaftBending;
using Zalmevan2ShaftBending = CommonProfileModule.ProfileZalmevan2.Dual.ShaftBending;
using ZalmevanDynamicPressure = CommonProfileModule.ProfileZalmevan.Dual.DynamicPressure;
using Zalmevan2DynamicPressure = CommonProfileModule.ProfileZalmevan2.Dual.DynamicPressure;

namespace BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Dual
{
    [Export(typeof(ITransferDefinition))]
    public partial class DualTransferDefinition : AbstractTransferDefinition<Zalmevan2MonitorDevice, ZalmevanMonitorDualProfile>
    {
        public DualTransferDefinition() : base(23)
        {

        }

        /// <summary>
        /// The target profile is built from factories chosen from the source input types, so each
        /// target input already has the part type that the later per-channel Transfer expects. The
        /// config is created and filled only after every copy step, so the returned config carries
        /// the transferred values rather than the profile's defaults.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Zalmevan2MonitorDevice targetDevice, ZalmevanMonitorDualProfile source)
        {
            var input1 = GetSingleChannelPartFactory(source.Input1);
            var input2 = GetSingleChannelPartFactory(source.Input2);

            var newTargetProfile = new Zalmevan2MonitorDualProfile(input1, input2);
            // The device context is attached before any settings are copied, ahead of the transfer
            // steps.
            newTargetProfile.EditorDeviceContext = (IConfigurableDevice)targetDevice;

            WendyToZalmevanTransferHelper.Transfer(source.BasicSetting, newTargetProfile.BasicSetting);
            // The `as` cast yields null when the target digital-in view model is not a
            // Zalmevan2DigitalInViewModel, and that null is what the helper receives.
            ZalmevanToZalmevan2TransferHelper.Transfer(source.DigitalIn, newTargetProfile.DigitalIn as Zalmevan2DigitalInViewModel);

            Transfer(source.Input1, newTargetProfile.Input1);
            Transfer(source.Input2, newTargetProfile.Input2);

            var config = newTargetProfile.CreateNewDefaultConfig();
            newTargetProfile.WriteToContainer(config);
            return config;
        }

        /// <summary>
        /// Maps a Zalmevan source part to the Zalmevan2 factory that builds the equivalent target
        /// part, returning null for any type not listed. Because `is` also matches derived types,
        /// the first passing test wins, so the order of the checks decides the result whenever one
        /// part type derives from another. For example, the LF variants are tested before their
        /// plain counterparts.
        /// </summary>
        private AbstractCommonSingleChannelPartFactory GetSingleChannelPartFactory(AbstractSingleChannelPart input)
        {
            // The event aggregator is resolved on every call, including the NoFunction case, whose
            // factory does not take it.
            var eventAggregator = ServiceLocator.Current.GetInstance<Prism.Events.IEventAggregator>();

            if (input is DistStatSingleChannelPart)
            {
                return new Zalmevan2DistStat.DistStatSingleChannelPartFactory(eventAggregator);
            }

            if (input is ZalmevanAbsoluteBearingVibrationLFSingleChannelPart)
            {
                return new Zalmevan2AbsoluteBearingVibrationLFSingleChannelPartFactory(eventAggregator);
            }

            if (input is ZalmevanAbsoluteBearingVibrationSingleChannelPart)
            {
                return new Zalmevan2AbsoluteBearingVibrationSingleChannelPartFactory(eventAggregator);
            }

            if (input is ZalmevanRelativShaftVibrationLFSingleChannelPart)
            {
                return new Zalmevan2RelativeShaftVibrationLFSingleChannelPartFactory(eventAggregator);
            }

            if (input is ZalmevanRelativShaftVibrationSingleChannelPart)
            {
                return new Zalmevan2RelativeShaftVibrationSingleChannelPartFactory(eventAggregator);
            }

            if (input is EccentricitySingleChannelPart)
            {
                return new Zalmevan2Eccentricity.EccentricitySingleChannelPartFactory(eventAggregator);
            }

            if (input is ZalmevanShaftBending.ShaftBendingSingleChannelPart)
            {
                return new Zalmevan2ShaftBending.ShaftBendingSingleChannelPartFactory(eventAggregator);
            }

            if (input is ZalmevanDynamicPressure.DynamicPressureSingleChannelPart)
            {
                return new Zalmevan2DynamicPressure.DynamicPressureSingleChannelPartFactory(eventAggregator);
            }

            if (input is NoFunctionSingleChannelPart)
            {
                return new NoFunctionSingleChannelPartFactory();
            }

            return null;
        }

        /// <summary>
        /// Dispatches one channel to the overload for its source type; a null source or a type
        /// matching none of the checks leaves the destination untouched. The destination is cast
        /// with `as`, so a target part of an unexpected type reaches the overload as null. Each
        /// branch returns, so at most one overload runs per channel.
        /// </summary>
        private void Transfer(AbstractSingleChannelPart scr, AbstractSingleChannelPart dst)
        {
            if (scr != null)
            {
                if (scr is AbstractVibrationSingleChannelPart vibrationSingleChannelPart)
                {
                    Transfer(vibrationSingleChannelPart, dst as AbstractVibrationOpModeSingleChannelPart);
                    return;
                }

                if (scr is DistStatSingleChannelPart distStatSingleChannelPart)
                {
                    Transfer(distStatSingleChannelPart, dst as Zalmevan2DistStat.DistStatSingleChannelPart);
                    return;
                }

                if (scr is EccentricitySingleChannelPart eccentricitySingleChannelPart)
                {
                    Transfer(eccentricitySingleChannelPart, dst as Zalmevan2Eccentricity.EccentricitySingleChannelPart);
                    return;
                }

                if (scr is NoFunctionSingleChannelPart noFunctionSingleChannelPart)
                {
                    Transfer(noFunctionSingleChannelPart, dst as NoFunctionSingleChannelPart);
                    return;
                }
            }
        }

        /// <summary>
        /// Copies an eccentricity channel in the order sensor input, measurement, analog output,
        /// digital output. The digital output uses a direct cast, which throws InvalidCastException
        /// when the target view model is not a Zalmevan2DigitalOutputViewModel.
        /// </summary>
        private void Transfer(EccentricitySingleChannelPart scr, Zalmevan2Eccentricity.EccentricitySingleChannelPart dst)
        {
            WendyToZalmevanTransferHelper.Transfer(scr.SensorInput, dst.SensorInput);
            Transfer(scr.MeasurementViewModel, dst.MeasurementViewModel);
            WendyToZalmevanTransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
            ZalmevanToZalmevan2TransferHelper.Transfer(scr.DigitalOutputViewModel, (Zalmevan2DigitalOutputViewModel)dst.DigitalOutputViewModel);
        }

        /// <summary>
        /// Matches the selected evaluation and key source by their values in the target's own
        /// option lists instead of assigning source objects. A missing evaluation gives null
        /// through FirstOrDefault, while a missing key source makes First throw
        /// InvalidOperationException.
        /// </summary>
        private void Transfer(EccentricityMeasurementViewModel src, Zalmevan2Eccentricity.EccentricityMeasurementViewModel dst)
        {
            dst.SelectedEvaluation = dst.AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == src.SelectedEvaluation.EvaluationId);
            dst.SelectedKeySource = dst.KeySources.First(x => x.Value == src.SelectedKeySource.Value);
            // Cutoff frequencies and sub/over speed are copied only when the source has custom
            // measurement settings; otherwise the target keeps its own values for these four
            // properties.
            if (src.GetCustomSettings("^Measurement$"))
            {
                dst.SetCustomSettings("^Measurement$", true);
                dst.LowerCutoffFrequency = src.LowerCutoffFrequency;
                dst.UpperCutoffFrequency = src.UpperCutoffFrequency;
                dst.SubSpeed = src.SubSpeed;
                dst.OverSpeed = src.OverSpeed;
            }
            dst.RotationsPerCycleInstationary = src.RotationsPerCycleInstationary;
            dst.RotationsPerCycleStationary = src.RotationsPerCycleStationary;
            dst.ScalarSources = src.ScalarSources;
            dst.SpeedTolerance = src.SpeedTolerance;
            dst.NominalSpeed = src.NominalSpeed;
            dst.MeasuringShiftµm = src.MeasuringShiftµm;
            dst.MeasuringShift = src.MeasuringShift;
            dst.MeasuringEnd = src.MeasuringEnd;
            dst.MeasuringBegin = src.MeasuringBegin;
            dst.MeasurementDisplayName = src.MeasurementDisplayName;
            dst.EditorDeviceContext = src.EditorDeviceContext;
            dst.CurrentShift = src.CurrentShift;
        }

        /// <summary>
        /// No settings are copied for a channel without a function; the target part stays as its
        /// factory created it.
        /// </summary>
        private void Transfer(NoFunctionSingleChannelPart scr, NoFunctionSingleChannelPart dst)
        {
        }

        /// <summary>
        /// Copies a distance/static channel in the order sensor input, measurement, linearization,
        /// analog output, digital output. Unlike the eccentricity case, the digital output is
        /// passed without a cast.
        /// </summary>
        private void Transfer(DistStatSingleChannelPart scr, Zalmevan2DistStat.DistStatSingleChannelPart dst)
        {
            WendyToZalmevanTransferHelper.Transfer(scr.SensorInput, dst.SensorInput);
            Transfer(scr.MeasurementViewModel, dst.MeasurementViewModel);
            ZalmevanToZalmevan2TransferHelper.Transfer(scr.Linearization, dst.Linearization);
            WendyToZalmevanTransferHelper.Transfer(scr.AnalogOutput, dst.AnalogOutput);
            ZalmevanToZalmevan2TransferHelper.Transfer(scr.DigitalOutputViewModel, dst.DigitalOutputViewModel);
        }

        /// <summary>
        /// Variant of the vibration measurement transfer that always marks the target measurement
        /// as custom. The upper cutoff is the only value handled conditionally: it is copied from
        /// the source when the source is custom and otherwise set to the target's CutoffFreqMax.
        /// For example, a non-custom source yields dst.UpperCutoffFrequency == dst.CutoffFreqMax
        /// with the custom flag on, so UpperCutoffFrequency is left out of the TransferGen selector
        /// list below.
        /// </summary>
        private void TransferFixedShaftBending(ZalmevanAbstractVibrationMeasurementViewModel src, ZalmevanAbstractVibrationMeasurementViewModel dst)
        {
            if (src.GetCustomSettings("^Measurement$"))
            {
                dst.UpperCutoffFrequency = src.UpperCutoffFrequency;
            }
            else
            {
                dst.UpperCutoffFrequency = dst.CutoffFreqMax;
            }

            dst.SetCustomSettings("^Measurement$", true);
            // First throws InvalidOperationException when the target offers no key source or
            // evaluation with the source's value or id.
            dst.SelectedKeySource = dst.KeySources.First(x => x.Value == src.SelectedKeySource.Value);
            dst.SelectedEvaluation = dst.AvailableEvaluations.First(x => x.EvaluationId == src.SelectedEvaluation.EvaluationId);

            WendyToZalmevanTransferHelper.TransferGen(src, dst,
                x => x.LowerCutoffFrequency,
                x => x.MeasuringRange,
                x => x.NominalSpeed,
                x => x.OverSpeed,
                x => x.RotationsPerCycleInstationary,
                x => x.RotationsPerCycleStationary,
                x => x.SpeedTolerance,
                x => x.Subspeed);

            // The analysis can only be copied into a ZalmevanAnalysisViewModel; any other target
            // analysis type aborts the whole conversion with an exception before run-up/down is
            // transferred.
            if (dst.Analysis is ZalmevanAnalysisViewModel analysisViewModel)
            {
                Transfer(src.Analysis, analysisViewModel);
            }
            else
            {
                throw new Exception("Destination 'AnalysisViewModel' is not of type 'ZalmevanAnalysisViewModel'");
            }

            Transfer(src.RunUpDown, dst.RunUpDown);
        }
        /// <summary>
        /// Copies a vibration measurement with the custom-settings flag taken as is from the
        /// source. The selectors given to TransferGen include UpperCutoffFrequency here, in
        /// contrast to the fixed shaft bending variant. Key source and evaluation are looked up in
        /// the target's own option lists, and First throws when no match exists.
        /// </summary>
        private void Transfer(ZalmevanAbstractVibrationMeasurementViewModel src, ZalmevanAbstractVibrationMeasurementViewModel dst)
        {
            dst.SetCustomSettings("^Measurement$", src.GetCustomSettings("^Measurement$"));
            dst.SelectedKeySource = dst.KeySources.First(x => x.Value == src.SelectedKeySource.Value);
            dst.SelectedEvaluation = dst.AvailableEvaluations.First(x => x.EvaluationId == src.SelectedEvaluation.EvaluationId);

            WendyToZalmevanTransferHelper.TransferGen(src, dst,
                x => x.LowerCutoffFrequency,
                x => x.MeasuringRange,
                x => x.NominalSpeed,
                x => x.OverSpeed,
                x => x.RotationsPerCycleInstationary,
                x => x.RotationsPerCycleStationary,
                x => x.SpeedTolerance,
                x => x.Subspeed,
                x => x.UpperCutoffFrequency);

            if (dst.Analysis is ZalmevanAnalysisViewModel analysisViewModel)
            {
                Transfer(src.Analysis, analysisViewModel);
            }
            else
            {
                throw new Exception("Destination 'AnalysisViewModel' is not of type 'ZalmevanAnalysisViewModel'");
            }

            Transfer(src.RunUpDown, dst.RunUpDown);
        }

        /// <summary>
        /// Copies the analysis mode and then only the parameters that belong to that mode. The
        /// switch reads the mode back from dst, so the branch follows the value the target holds
        /// after assignment. Any mode without a case here copies nothing beyond the selection
        /// itself.
        /// </summary>
        private void Transfer(AbstractAnalysisViewModel scr, ZalmevanAnalysisViewModel dst)
        {
            dst.SelectedAnalysis = scr.SelectedAnalysis;
            switch (dst.SelectedAnalysis)
            {
                // Band and energy-in-band analysis share the same eight min/max band limits, so
                // both cases fall through to one copy block.
                case AnalysisEnum.BandAnalysis:
                case AnalysisEnum.EnergyInBandAnalysis:
                    dst.Band1RangeMax = scr.Band1RangeMax;
                    dst.Band1RangeMin = scr.Band1RangeMin;
                    dst.Band2RangeMax = scr.Band2RangeMax;
                    dst.Band2RangeMin = scr.Band2RangeMin;
                    dst.Band3RangeMax = scr.Band3RangeMax;
                    dst.Band3RangeMin = scr.Band3RangeMin;
                    dst.Band4RangeMax = scr.Band4RangeMax;
                    dst.Band4RangeMin = scr.Band4RangeMin;
                    dst.Band5RangeMax = scr.Band5RangeMax;
                    dst.Band5RangeMin = scr.Band5RangeMin;
                    dst.Band6RangeMax = scr.Band6RangeMax;
                    dst.Band6RangeMin = scr.Band6RangeMin;
                    dst.Band7RangeMax = scr.Band7RangeMax;
                    dst.Band7RangeMin = scr.Band7RangeMin;
                    dst.Band8RangeMax = scr.Band8RangeMax;
                    dst.Band8RangeMin = scr.Band8RangeMin;
                    break;
                case AnalysisEnum.OrderAnalysis:
                    // Each order is looked up in the target's Orders list by value; First throws
                    // if the target lacks an order value the source uses.
                    dst.Na = dst.Orders.First(x => x.Value == scr.Na.Value);
                    dst.Nb = dst.Orders.First(x => x.Value == scr.Nb.Value);
                    dst.Nc = dst.Orders.First(x => x.Value == scr.Nc.Value);
                    dst.Nd = dst.Orders.First(x => x.Value == scr.Nd.Value);
                    dst.Ne = dst.Orders.First(x => x.Value == scr.Ne.Value);
                    break;
                case AnalysisEnum.PeakVueAnalysis:
                    dst.PeakVueMeasuringRange = scr.PeakVueMeasuringRange;
                    dst.UsePeakVueWaveform = scr.UsePeakVueWaveform;
                    dst.SelectedPeakVueFilter = scr.SelectedPeakVueFilter;
                    break;
            }
        }

        /// <summary>
        /// Copies a distance/static measurement property by property, with key source and
        /// evaluation resolved against the target's lists, where First throws on a missing match.
        /// The run-up/down settings are transferred in the middle of the list, between the
        /// speed-per-cycle values and the shift values.
        /// </summary>
        private void Transfer(DistStatMeasurementViewModel scr, Zalmevan2DistStat.DistStatMeasurementViewModel dst)
        {
            dst.SelectedKeySource = dst.KeySources.First(x => x.Value == scr.SelectedKeySource.Value);
            dst.SelectedEvaluation = dst.AvailableEvaluations.First(x => x.EvaluationId == scr.SelectedEvaluation.EvaluationId);
            dst.SetCustomSettings("^Measurement$", scr.GetCustomSettings("^Measurement$"));
            dst.GeometricFactor = scr.GeometricFactor;
            dst.Invert = scr.Invert;
            dst.LowerCutoffFrequency = scr.LowerCutoffFrequency;
            dst.NominalSpeed = scr.NominalSpeed;
            dst.OverSpeed = scr.OverSpeed;
            dst.RotationsPerCycleInstationary = scr.RotationsPerCycleInstationary;
            dst.RotationsPerCycleStationary = scr.RotationsPerCycleStationary;
            Transfer(scr.RunUpDown, dst.RunUpDown);
            dst.Shift = scr.Shift;
            dst.ShiftAffectsMeasuringRange = scr.ShiftAffectsMeasuringRange;
            dst.SpeedTolerance = scr.SpeedTolerance;
            dst.SubSpeed = scr.SubSpeed;
            dst.UpperCutoffFrequency = scr.UpperCutoffFrequency;
            // Phase shifts and tolerance angle are not taken from the source; they are set
            // explicitly to 0 on every converted channel.
            dst.Phaseshiftpistonangle = 0;
            dst.Phaseshifttriggerangle = 0;
            dst.ToleranceAngle = 0;
        }

        /// <summary>
        /// Copies only the enable flag and the speed limits of the run-up/down settings; the
        /// selector list given to TransferGen names exactly these three properties.
        /// </summary>
        private void Transfer(RunUpDownViewModel scr, RunUpDownViewModel dst)
        {
            WendyToZalmevanTransferHelper.TransferGen(scr, dst,
                x => x.Enable,
                x => x.SpeedLimitMin,
                x => x.SpeedLimitMax);
        }
    }
}
