/*
 * Converts a dual-channel Wendy monitor profile into a Zalmevan dual profile and returns it as a
 * device config. TransferImpl first picks a channel-part factory for each input from the source
 * part's runtime type. It builds the destination profile from those two factories, then copies
 * basic settings, digital inputs and both inputs in turn. Each input copy dispatches on the source
 * part's type to an overload per family, which copies sensor input, measurement, linearization or
 * analysis, and outputs. A default config is then created and the filled profile is written into
 * it.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using ZalmevanMonitorModule;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonProfileModule.Profile.Dual.AbsoluteBearingVibration;
using CommonProfileModule.ProfileZalmevan;
using CommonProfileModule.ProfileZalmevan.Dual;
using CommonProfileModule.ProfileZalmevan.Dual.AbsoluteBearingVibration;
using CommonProfileModule.ProfileZalmevan.Dual.RelativShaftVibration;
using CommonProfileModule.ProfileZalmevan.Dual.RelativShaftVibrationLF;
using CommonServiceLocator;
using Prism.Events;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using DistStat = CommonProfileModule.Profile.Dual.DistStat;
using Eccentricity = CommonProfileModule.Profile.Dual.Eccentricity;
using Linearization = CommonProfileModule.Profile.Linearization;
using NoFunction = CommonProfileModule.Profile.Dual.NoFunction;
using ProfileZalmevan2 = CommonProfileModule.ProfileZalmevan2;
using RelativShaftVibration = CommonProfileModule.Profile.Dual.RelativShaftVibration;
using RelativShaftVibrationLF = CommonProfileModule.Profile.Dual.RelativShaftVibrationLF;
using RunUpDown = CommonProfileModule.Profile.RunUpDown;

namespace BobToWendyConverterModule.Converter.WendyToZalmevan.Dual
{
    /// <summary>
    /// Exported through MEF as an ITransferDefinition so the converter can pick it up; it maps a
    /// dual-channel profile onto a Zalmevan monitor device.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class DualTransferDefinition : AbstractTransferDefinition<ZalmevanMonitorDevice, WendyMonitorDualProfile>
    {
        public DualTransferDefinition() : base(12)
        {
        }

        protected override IDeviceConfig TransferImpl(ZalmevanMonitorDevice targetDevice, WendyMonitorDualProfile source)
        {
            // The factories decide which channel-part kind the destination profile builds for each
            // input, so the destination parts belong to the same families that the Transfer
            // dispatch later checks on the source.
            var channelPartInput1Src = GetSingleChannelPartFactory(source.Input1);
            var channelPartInput2Src = GetSingleChannelPartFactory(source.Input2);

            var profile = new ZalmevanMonitorDualProfile(channelPartInput1Src, channelPartInput2Src) { EditorDeviceContext = targetDevice };

            //BasicSetting
            WendyToZalmevanTransferHelper.Transfer(source.BasicSetting,
                profile.BasicSetting);

            //DigitalInput
            WendyToZalmevanTransferHelper.Transfer(source.DigitalIn,
                profile.DigitalIn);

            //Input1
            Transfer(source.Input1,
                profile.Input1);

            //Input2
            Transfer(source.Input2,
                profile.Input2);

            // The returned config starts as the profile's own new default config and
            // WriteToContainer then fills it from the profile, so every copy step above must run
            // before these two lines.
            var result = profile.CreateNewDefaultConfig();
            profile.WriteToContainer(result);

            return result;
        }

        /// <summary>
        /// Returns the factory for the destination channel part that matches the source part's
        /// runtime type. The branches are tested in order and the first match wins, which matters
        /// wherever one tested type derives from another. Vibration parts get Zalmevan-specific
        /// factories, while DistStat, Eccentricity and NoFunction use the common ones. A null
        /// input, or any other type, falls through to the null result, and that null is passed on
        /// to the profile constructor.
        /// </summary>
        private AbstractCommonSingleChannelPartFactory GetSingleChannelPartFactory(AbstractSingleChannelPart input)
        {
            // Resolved from the service locator on every call and handed to each factory that
            // takes one; the NoFunction factory takes none.
            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

            if (input is DistStat.DistStatSingleChannelPart)
            {
                return new DistStat.DistStatSingleChannelPartFactory(eventAggregator);
            }
            else if (input is AbsoluteBearingVibrationLFSingleChannelPart)
            {
                return new ZalmevanAbsoluteBearingVibrationLFSingleChannelPartFactory(eventAggregator);
            }
            else if (input is AbsoluteBearingVibrationSingleChannelPart)
            {
                return new ZalmevanAbsoluteBearingVibrationSingleChannelPartFactory(eventAggregator);
            }
            else if (input is RelativShaftVibrationLF.RelativShaftVibrationLFSingleChannelPart)
            {
                return new ZalmevanRelativShaftVibrationLFSingleChannelPartFactory(eventAggregator);
            }
            else if (input is RelativShaftVibration.RelativShaftVibrationSingleChannelPart)
            {
                return new ZalmevanRelativShaftVibrationSingleChannelPartFactory(eventAggregator);
            }
            else if (input is Eccentricity.EccentricitySingleChannelPart)
            {
                return new Eccentricity.EccentricitySingleChannelPartFactory(eventAggregator);
            }
            else if (input is NoFunction.NoFunctionSingleChannelPart)
            {
                return new NoFunction.NoFunctionSingleChannelPartFactory();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Dispatches on the source part's runtime type to the matching overload, casting the
        /// destination with as to the same family. A null source, or a type outside these four
        /// families, copies nothing. Because the vibration check comes first, every part deriving
        /// from AbstractVibrationSingleChannelPart takes that path.
        /// </summary>
        private void Transfer(AbstractSingleChannelPart scr, AbstractSingleChannelPart dst)
        {
            if (scr != null)
            {
                if (scr is AbstractVibrationSingleChannelPart scrVibration)
                {
                    Transfer(scrVibration, dst as AbstractVibrationSingleChannelPart);
                    return;
                }

                if (scr is DistStat.DistStatSingleChannelPart scrDistStat)
                {
                    Transfer(scrDistStat, dst as DistStat.DistStatSingleChannelPart);
                    return;
                }

                if (scr is Eccentricity.EccentricitySingleChannelPart scrEccentricity)
                {
                    Transfer(scrEccentricity, dst as Eccentricity.EccentricitySingleChannelPart);
                    return;
                }

                if (scr is NoFunction.NoFunctionSingleChannelPart scrNoFunction)
                {
                    Transfer(scrNoFunction, dst as NoFunction.NoFunctionSingleChannelPart);
                    return;
                }
            }
        }

        /// <summary>
        /// Copies a vibration part in four steps: sensor input, measurement settings, analog
        /// output, then digital output.
        /// </summary>
        private void Transfer(AbstractVibrationSingleChannelPart scr, AbstractVibrationSingleChannelPart dst)
        {
            WendyToZalmevanTransferHelper.Transfer(scr.SensorInput,
              dst.SensorInput);

            // The explicit casts make the call resolve to the vibration measurement overload
            // below; a view model of any other type throws InvalidCastException here.
            Transfer((WendyAbstractVibrationMeasurementViewModel)scr.MeasurementViewModel,
                (ZalmevanAbstractVibrationMeasurementViewModel)dst.MeasurementViewModel);

            WendyToZalmevanTransferHelper.Transfer(scr.AnalogOutput,
                dst.AnalogOutput);

            WendyToZalmevanTransferHelper.Transfer(scr.DigitalOutputViewModel,
                dst.DigitalOutputViewModel);
        }

        /// <summary>
        /// DistStat and Eccentricity parts copy the same five pieces, with linearization in place
        /// of the vibration analysis.
        /// </summary>
        private void Transfer(DistStat.DistStatSingleChannelPart scr, DistStat.DistStatSingleChannelPart dst)
        {
            WendyToZalmevanTransferHelper.Transfer(scr.SensorInput,
              dst.SensorInput);

            Transfer(scr.MeasurementViewModel,
                dst.MeasurementViewModel);

            // The linearization overload is chosen by the static type of dst.Linearization, either
            // the common view model or the Zalmevan2 one.
            Transfer(scr.Linearization,
                dst.Linearization);

            WendyToZalmevanTransferHelper.Transfer(scr.AnalogOutput,
                dst.AnalogOutput);

            WendyToZalmevanTransferHelper.Transfer(scr.DigitalOutputViewModel,
                dst.DigitalOutputViewModel);
        }

        public void Transfer(Eccentricity.EccentricitySingleChannelPart scr, Eccentricity.EccentricitySingleChannelPart dst)
        {
            WendyToZalmevanTransferHelper.Transfer(scr.SensorInput,
                dst.SensorInput);

            Transfer(scr.MeasurementViewModel,
                dst.MeasurementViewModel);

            Transfer(scr.Linearization,
                dst.Linearization);

            WendyToZalmevanTransferHelper.Transfer(scr.AnalogOutput,
                dst.AnalogOutput);

            WendyToZalmevanTransferHelper.Transfer(scr.DigitalOutputViewModel,
                dst.DigitalOutputViewModel);
        }

        /// <summary>
        /// Copies nothing; a NoFunction part carries over only through the factory chosen for it
        /// when the profile is built.
        /// </summary>
        private void Transfer(NoFunction.NoFunctionSingleChannelPart scr, NoFunction.NoFunctionSingleChannelPart dst)
        {
        }

        /// <summary>
        /// Copies a vibration measurement in a fixed order: custom settings, then key source and
        /// evaluation chosen from the destination's own lists, then the scalar settings, the
        /// analysis and finally run-up/run-down.
        /// </summary>
        private void Transfer(AbstractVibrationMeasurementViewModel src, ZalmevanAbstractVibrationMeasurementViewModel dst)
        {
            dst.SetCustomSettings(@"^Measurement$", src.GetCustomSettings(@"^Measurement$"));

            // Selects the destination's own entry whose Value equals the source's; First throws
            // InvalidOperationException if the destination list has no such entry, and the
            // evaluation lookup below behaves the same way by EvaluationId.
            dst.SelectedKeySource = dst.KeySources.First(x => x.Value == src.SelectedKeySource.Value);
            dst.SelectedEvaluation = dst.AvailableEvaluations.First(x => x.EvaluationId == src.SelectedEvaluation.EvaluationId);

            // Each selector names one property handed to TransferGen for src and dst, so carrying
            // another scalar setting over means adding a selector here.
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

            // Only a Zalmevan analysis view model is accepted as the destination; any other type
            // aborts the whole transfer.
            if (dst.Analysis is ZalmevanAnalysisViewModel dstZalmevanAnalysis)
            {
                Transfer(src.Analysis, dstZalmevanAnalysis);
            }
            else
            {
                throw new Exception("Destination 'AnalysisViewModel' is not of type 'ZalmevanAnalysisViewModel'");
            }

            // Run-up/run-down is copied last, after the analysis check has passed.
            Transfer(src.RunUpDown,
                dst.RunUpDown);
        }

        /// <summary>
        /// Copies a DistStat measurement property by property. Key source and evaluation are
        /// selected both before and after the custom settings are applied, so the final values are
        /// the entries matching the source whatever SetCustomSettings changed in between.
        /// </summary>
        private void Transfer(DistStat.DistStatMeasurementViewModel scr, DistStat.DistStatMeasurementViewModel dst)
        {
            dst.SelectedKeySource = dst.KeySources.First(x => x.Value == scr.SelectedKeySource.Value);
            dst.SelectedEvaluation = dst.AvailableEvaluations.First(x => x.EvaluationId == scr.SelectedEvaluation.EvaluationId);

            dst.SetCustomSettings(@"^Measurement$", scr.GetCustomSettings(@"^Measurement$"));
            dst.SelectedEvaluation = dst.AvailableEvaluations.First(x => x.EvaluationId == scr.SelectedEvaluation.EvaluationId);
            // The remaining settings are plain assignments rather than selectors passed to
            // TransferGen.
            dst.GeometricFactor = scr.GeometricFactor;
            dst.Invert = scr.Invert;
            dst.SelectedKeySource = dst.KeySources.First(x => x.Value == scr.SelectedKeySource.Value);
            dst.LowerCutoffFrequency = scr.LowerCutoffFrequency;
            dst.NominalSpeed = scr.NominalSpeed;
            dst.OverSpeed = scr.OverSpeed;
            dst.RotationsPerCycleInstationary = scr.RotationsPerCycleInstationary;
            dst.RotationsPerCycleStationary = scr.RotationsPerCycleStationary;
            // Here run-up/run-down is copied in the middle of the scalar settings, not at the end.
            Transfer(scr.RunUpDown,
                dst.RunUpDown);
            dst.Shift = scr.Shift;
            dst.ShiftAffectsMeasuringRange = scr.ShiftAffectsMeasuringRange;
            dst.SpeedTolerance = scr.SpeedTolerance;
            dst.SubSpeed = scr.SubSpeed;
            dst.UpperCutoffFrequency = scr.UpperCutoffFrequency;
        }

        /// <summary>
        /// Copies an eccentricity measurement: custom settings first, then key source and
        /// evaluation looked up by value in the destination's lists, then the measuring window and
        /// speed settings.
        /// </summary>
        private void Transfer(Eccentricity.EccentricityMeasurementViewModel scr, Eccentricity.EccentricityMeasurementViewModel dst)
        {
            dst.SetCustomSettings(@"^Measurement$", scr.GetCustomSettings(@"^Measurement$"));

            dst.SelectedKeySource = dst.KeySources.First(x => x.Value == scr.SelectedKeySource.Value);
            dst.SelectedEvaluation = dst.AvailableEvaluations.First(x => x.EvaluationId == scr.SelectedEvaluation.EvaluationId);

            dst.MeasuringBegin = scr.MeasuringBegin;
            dst.MeasuringEnd = scr.MeasuringEnd;
            dst.MeasuringShift = scr.MeasuringShift;
            // The shift is copied in both of its properties, MeasuringShift and MeasuringShiftµm,
            // exactly as the source holds them.
            dst.MeasuringShiftµm = scr.MeasuringShiftµm;
            dst.NominalSpeed = scr.NominalSpeed;
            dst.OverSpeed = scr.OverSpeed;
            dst.RotationsPerCycleInstationary = scr.RotationsPerCycleInstationary;
            dst.RotationsPerCycleStationary = scr.RotationsPerCycleStationary;
            dst.SpeedTolerance = scr.SpeedTolerance;
            dst.SubSpeed = scr.SubSpeed;
            dst.UpperCutoffFrequency = scr.UpperCutoffFrequency;
            dst.LowerCutoffFrequency = scr.LowerCutoffFrequency;
        }

        /// <summary>
        /// Copies the analysis selection, then only the fields that belong to the selected
        /// analysis.
        /// </summary>
        private void Transfer(AbstractAnalysisViewModel scr, ZalmevanAnalysisViewModel dst)
        {
            dst.SelectedAnalysis = scr.SelectedAnalysis;

            // The switch reads the destination's value after the assignment, so the copied
            // selection decides which group of fields follows. A selection with no case here
            // copies nothing beyond the selection itself.
            switch (dst.SelectedAnalysis)
            {
                // Both band analyses share the eight min/max band ranges.
                case AnalysisEnum.BandAnalysis:
                case AnalysisEnum.EnergyInBandAnalysis:
                    //FFT harmonics, HarmonicAssessment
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
                    // Each order is looked up by Value in the destination's Orders list. For
                    // example, a source Na with Value 2 selects the destination entry whose Value
                    // is 2, and First throws when no entry matches.
                    dst.Na = dst.Orders.First(x => x.Value == scr.Na.Value);
                    dst.Nb = dst.Orders.First(x => x.Value == scr.Nb.Value);
                    dst.Nc = dst.Orders.First(x => x.Value == scr.Nc.Value);
                    dst.Nd = dst.Orders.First(x => x.Value == scr.Nd.Value);
                    dst.Ne = dst.Orders.First(x => x.Value == scr.Ne.Value);
                    break;

                // The PeakVue settings are assigned as they are, with no lookup in a destination
                // list.
                case AnalysisEnum.PeakVueAnalysis:
                    //PeakVue
                    dst.PeakVueMeasuringRange = scr.PeakVueMeasuringRange;
                    dst.UsePeakVueWaveform = scr.UsePeakVueWaveform;
                    dst.SelectedPeakVueFilter = scr.SelectedPeakVueFilter;
                    break;
            }
        }

        /// <summary>
        /// Only the enable flag and the two speed limits are carried over for run-up/run-down.
        /// </summary>
        private void Transfer(RunUpDown.RunUpDownViewModel scr, RunUpDown.RunUpDownViewModel dst)
        {
            WendyToZalmevanTransferHelper.TransferGen(scr, dst,
                x => x.Enable,
                x => x.SpeedLimitMin,
                x => x.SpeedLimitMax);
        }

        /// <summary>
        /// For a Zalmevan2 destination, new point objects are still created with the source
        /// linearization point type.
        /// </summary>
        private void Transfer(Linearization.LinearizationViewModel scr,
            ProfileZalmevan2.Linearization.LinearizationViewModel dst)
        {
            dst.Points.Clear();
            // Select is deferred, so the new points are built while the foreach runs, after the
            // destination list has been cleared.
            var points = scr.Points.Select(x => new Linearization.LinearizationPoint()
            {
                LineNumber = x.LineNumber,
                PositionInMm = x.PositionInMm,
                Voltage = x.Voltage
            });
            foreach (var point in points)
            {
                dst.Points.Add(point);
            }
        }

        /// <summary>
        /// Replaces every destination point with a fresh copy of a source point, keeping line
        /// number, position and voltage, so the two view models share no point objects. An empty
        /// source leaves the destination empty.
        /// </summary>
        private void Transfer(Linearization.LinearizationViewModel scr,
            Linearization.LinearizationViewModel dst)
        {
            dst.Points.Clear();
            var points = scr.Points.Select(x => new Linearization.LinearizationPoint()
            {
                LineNumber = x.LineNumber,
                PositionInMm = x.PositionInMm,
                Voltage = x.Voltage
            });
            foreach (var point in points)
            {
                dst.Points.Add(point);
            }
        }
    }
}
