/*
 * Exposes the settings of an AbsoluteShaftVibrationProfile as named parameters. Each parameter has
 * a key string and a getter and setter lambda, plus a list of allowed strings for choice fields,
 * and is registered through the base wrapper's AddParam and AddSelectionParam. InitParameter
 * drives the work by calling one init method per section. Each section builds its keys as a prefix
 * such as "Alarm limit 01" followed by a dotted suffix. Most lambdas ignore their profile argument
 * and work on the sub-view-model captured at registration. Which analysis and limit keys exist is
 * decided once, from each analysis view model's ValidAnalysis string, and chosen strings are
 * mapped back to objects by matching display text.
 */
using CommonDeviceInterface.Profile;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using DixonProfileModule.ProfileDixon.Linearization;
using RemotingModule.ProfileWrappers.Abstracts;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface.WendyProfile;

namespace RemotingModule.ProfileWrappers
{
    /// <summary>
    /// The type argument ties every getter and setter lambda below to
    /// AbsoluteShaftVibrationProfile; wrappedProfile, which the section methods read throughout, is
    /// a member of the base class.
    /// </summary>
    public class DixonAbsoluteShaftVibrationProfileWrapper : AbstractDixonUMProfileWrapper<AbsoluteShaftVibrationProfile>
    {
        /// <summary>
        /// The profile goes straight to the base constructor and this body does nothing more; the
        /// parameter keys are added by the InitParameter override.
        /// </summary>
        public DixonAbsoluteShaftVibrationProfileWrapper(AbsoluteShaftVibrationProfile profile) : base(profile) { }

        /// <summary>
        /// Add possible Parameter for the analog input section.
        /// </summary>
        protected virtual void InitAnalogInputParameters()
        {
            // Both sensor inputs go through the base InitSensorInput with their display names as
            // key prefixes, so the base method decides the suffixes under each.
            InitSensorInput(wrappedProfile.Input1, "Input 1");
            InitSensorInput(wrappedProfile.Input2, "Input 2");
        }

        /// <summary>
        /// Add possible Parameter for the analog output section.
        /// </summary>
        private void InitAnalogOutputParameters()
        {
            // Both current outputs use the base InitCurrentOutput with the same trailing flag,
            // differing only in the view model and prefix passed.
            InitCurrentOutput(wrappedProfile.CurrentOut1, "Current output 1", true);
            InitCurrentOutput(wrappedProfile.CurrentOut2, "Current output 2", true);
        }

        /// <summary>
        /// This method, like the analog input, digital input, alarm limit and digital output
        /// sections, is virtual, so a subclass can replace one section while InitParameter keeps
        /// its place in the sequence.
        /// </summary>
        protected virtual void InitBasicParameters()
        {
            InitBasic(wrappedProfile.BasicModel, true);
        }

        protected virtual void InitDigitalInputParameters()
        {
            InitDigitalInput(wrappedProfile.DigitalInPins, true);
        }

        /// <summary>
        /// Add parameters for a simple threshold of a digital output.
        /// </summary>
        /// <param name="stvm">MultiThresholdDigitalOutputSubpartViewModel</param>
        /// <param name="prefix">Digital output name</param>
        private void InitCommonSimpleThresholdVM(MultiThresholdDigitalOutputSubpartViewModel stvm, string prefix)
        {
            // Seven keys are registered under the prefix, for example "Alarm limit 01.AlertDelay".
            // Each getter ignores p and reads stvm as captured here, so the key keeps targeting
            // that sub-view-model even if the profile later holds another one.
            AddParam(prefix + ".LimitSuppressionEnabled",
                (AbsoluteShaftVibrationProfile p) => stvm.LimitSuppressionEnabled,
                (p, v) => stvm.LimitSuppressionEnabled = v);
            AddParam(prefix + ".AlertDelay",
                (AbsoluteShaftVibrationProfile p) => stvm.AlertDelayTime,
                (p, v) => stvm.AlertDelayTime = v);
            AddParam(prefix + ".DangerDelay",
                (AbsoluteShaftVibrationProfile p) => stvm.DangerDelayTime,
                (p, v) => stvm.DangerDelayTime = v);
            AddParam(prefix + ".Hysteresis",
                (AbsoluteShaftVibrationProfile p) => stvm.Hysteresis,
                (p, v) => stvm.Hysteresis = v);
            AddParam(prefix + ".MultiplierValue",
                (AbsoluteShaftVibrationProfile p) => stvm.MultiplierValue,
                (p, v) => stvm.MultiplierValue = v);
            AddParam(prefix + ".EnableLatching",
                (AbsoluteShaftVibrationProfile p) => stvm.EnableLatching,
                (p, v) => stvm.EnableLatching = v);
            AddParam(prefix + ".FunctionEnabled",
                (AbsoluteShaftVibrationProfile p) => stvm.FunctionEnabled,
                (p, v) => stvm.FunctionEnabled = v);
        }

        private void InitDigitalOutput(DigitalOutputViewModel dvm, string prefix)
        {
            // getMultiThresholdViewModel is evaluated once, at registration, and only the
            // threshold sub-part of the output gets keys, using the InitCommonSimpleThresholdVM
            // key pattern.
            InitCommonSimpleThresholdVM(dvm.getMultiThresholdViewModel(), prefix);
        }

        /// <summary>
        /// Add possible Parameter for the alarm limits section.
        /// </summary>
        protected virtual void InitAlarmLimitsParameters()
        {
            // Both outputs use the base InitMultiThresholdVM with false. Only DigitalOut2 also
            // gets gap-voltage keys, under the same "Alarm limit 02" prefix; this file's gap keys
            // all begin with "Gap" after the dot.
            InitMultiThresholdVM(wrappedProfile.DigitalOut1.getMultiThresholdViewModel(), "Alarm limit 01", false);
            InitMultiThresholdVM(wrappedProfile.DigitalOut2.getMultiThresholdViewModel(), "Alarm limit 02", false);
            InitGapLimits(wrappedProfile.DigitalOut2.getGapVoltageViewModel(), "Alarm limit 02");
        }

        /// <summary>
        /// Add optional gap parameter.
        /// </summary>
        /// <param name="gvvm">GapVoltageDigitalOutputSubViewModel</param>
        /// <param name="prefix">Alarm limit name</param>
        private void InitGapLimits(GapVoltageDigitalOutputSubpartViewModel gvvm, string prefix)
        {
            // GapMonitoringEnabled is bound to FunctionEnabled, and the four thresholds form lower
            // and upper pairs for alert and danger. No ordering between them is checked here; each
            // value goes straight to the captured gvvm.
            AddParam(prefix + ".GapLimitSuppressionEnabled",
                (AbsoluteShaftVibrationProfile p) => gvvm.LimitSuppressionEnabled,
                (p, v) => gvvm.LimitSuppressionEnabled = v);
            AddParam(prefix + ".GapMonitoringEnabled",
                (AbsoluteShaftVibrationProfile p) => gvvm.FunctionEnabled,
                (p, v) => gvvm.FunctionEnabled = v);
            AddParam(prefix + ".GapLowerAlertLimit",
                (AbsoluteShaftVibrationProfile p) => gvvm.LowerAlertGapVoltageTreshold,
                (p, v) => gvvm.LowerAlertGapVoltageTreshold = v);
            AddParam(prefix + ".GapLowerDangerLimit",
                (AbsoluteShaftVibrationProfile p) => gvvm.LowerDangerGapVoltageTreshold,
                (p, v) => gvvm.LowerDangerGapVoltageTreshold = v);
            AddParam(prefix + ".GapUpperAlertLimit",
                (AbsoluteShaftVibrationProfile p) => gvvm.UpperAlertGapVoltageTreshold,
                (p, v) => gvvm.UpperAlertGapVoltageTreshold = v);
            AddParam(prefix + ".GapUpperDangerLimit",
                (AbsoluteShaftVibrationProfile p) => gvvm.UpperDangerGapVoltageTreshold,
                (p, v) => gvvm.UpperDangerGapVoltageTreshold = v);
            AddParam(prefix + ".GapHysteresis",
                (AbsoluteShaftVibrationProfile p) => gvvm.Hysteresis,
                (p, v) => gvvm.Hysteresis = v);
        }

        /// <summary>
        /// Add possible Parameter for the digital output section.
        /// </summary>
        protected virtual void InitDigitalOutputsParameters()
        {
            // The base helpers handle measurement and analysis outputs on the shared
            // DigitalOutputMapping. Gap outputs are set up only for Channel2, from the channel-2
            // parts of the measurement, and the mapping itself is registered last.
            InitCombinedMeasurementDigitalOutputs(wrappedProfile.DigitalOutputMapping);
            InitCombinedAnalysisDigitalOutputs(wrappedProfile.DigitalOutputMapping);
            InitGapDigitalOutputs(wrappedProfile?.Measurement.Channel2Parts, wrappedProfile.DigitalOutputMapping, ChannelEnum.Channel2);
            InitDigitalOutputMapping(wrappedProfile.DigitalOutputMapping);
        }

        /// <summary>
        /// Add possible Parameter for the measurement section.
        /// </summary>
        private void InitMeasurementParameters()
        {
            // Unlike the other sections, these lambdas go through p, the profile handed in when
            // called. A selection is shown as its DisplayName and written back as the first
            // KeySources entry with that name, so an unknown name makes First throw
            // InvalidOperationException and duplicate names resolve to the earliest entry.
            AddSelectionParam("Measurement.SelectedKeySource",
                (AbsoluteShaftVibrationProfile p) => p.Measurement.SelectedKeySource.DisplayName,
                (p, v) => p.Measurement.SelectedKeySource = p.Measurement.KeySources.First(x => x.DisplayName == v),
                (p) => p.Measurement.KeySources.Select(x => x.DisplayName).ToArray());
            AddParam("Measurement.PointId",
                (AbsoluteShaftVibrationProfile p) => p.Measurement.PointId,
                (p, v) => p.Measurement.PointId = v);
            AddParam("Measurement.MeasuringRange",
                (AbsoluteShaftVibrationProfile p) => p.Measurement.MeasuringRange,
                (p, v) => p.Measurement.MeasuringRange = v);
            // NominalSpeed, SubSpeed, OverSpeed and SpeedTolerance are passed through unchanged;
            // no relation between the three speeds is enforced at this level.
            AddParam("Measurement.NominalSpeed",
                (AbsoluteShaftVibrationProfile p) => p.Measurement.NominalSpeed,
                (p, v) => p.Measurement.NominalSpeed = v);
            AddParam("Measurement.SubSpeed",
                (AbsoluteShaftVibrationProfile p) => p.Measurement.SubSpeed,
                (p, v) => p.Measurement.SubSpeed = v);
            AddParam("Measurement.OverSpeed",
                (AbsoluteShaftVibrationProfile p) => p.Measurement.OverSpeed,
                (p, v) => p.Measurement.OverSpeed = v);
            AddParam("Measurement.SpeedTolerance",
                (AbsoluteShaftVibrationProfile p) => p.Measurement.SpeedTolerance,
                (p, v) => p.Measurement.SpeedTolerance = v);
            AddParam("Measurement.RotationsPerCycleStationary",
                (AbsoluteShaftVibrationProfile p) => p.Measurement.RotationsPerCycleStationary,
                (p, v) => p.Measurement.RotationsPerCycleStationary = v);
            AddParam("Measurement.RotationsPerCycleInstationary",
                (AbsoluteShaftVibrationProfile p) => p.Measurement.RotationsPerCycleInstationary,
                (p, v) => p.Measurement.RotationsPerCycleInstationary = v);
            AddParam("Measurement.Sensor1Damping",
                (AbsoluteShaftVibrationProfile p) => p.Measurement.Sensor1Damping,
                (p, v) => p.Measurement.Sensor1Damping = v);
            AddParam("Measurement.Sensor1CutoffFrequency",
                (AbsoluteShaftVibrationProfile p) => p.Measurement.Sensor1CutoffFrequency,
                (p, v) => p.Measurement.Sensor1CutoffFrequency = v);
            // The offered choices come from the base GetTimeWindowList, while the setter looks the
            // chosen name up in AvailableTimeWindows; a name missing there makes First throw.
            AddSelectionParam("Measurement.TimeWindow",
                (AbsoluteShaftVibrationProfile p) => p.Measurement.SelectedTimeWindow.DisplayName,
                (p, v) => p.Measurement.SelectedTimeWindow = p.Measurement.AvailableTimeWindows.First(x => x.DisplayName == v),
                (p) => GetTimeWindowList());
        }

        /// <summary>
        /// Sections are registered in this fixed sequence. InitAnalysisParameters and
        /// InitAnalysisOutputParameters read each analysis view model's ValidAnalysis as it stands
        /// now, so the analysis-dependent keys reflect the profile at this moment and do not follow
        /// later changes to the allowed analyses.
        /// </summary>
        protected override void InitParameter()
        {
            InitBasicParameters();
            InitAnalogInputParameters();
            InitDigitalInputParameters();
            InitAlarmLimitsParameters();
            InitMeasurementParameters();
            InitAnalysisParameters();
            InitAnalysisOutputParameters();
            InitAnalogOutputParameters();
            InitDigitalOutputsParameters();
        }

        private void InitAnalysis(AbstractAnalysisViewModel avm, string Prefix)
        {
            // SelectedAnalysis is always registered. Its choices are enum names from
            // GetValidAnalysisList, and GetAnalysis turns the chosen name back into AnalysisEnum.
            // The keys below depend on that same list: one holding OrderAnalysis but no band type
            // yields Na to Ne and no BandN keys.
            AddSelectionParam(Prefix + ".SelectedAnalysis",
                (AbsoluteShaftVibrationProfile p) => avm.SelectedAnalysis.ToString(),
                (p, v) => avm.SelectedAnalysis = GetAnalysis(avm, v),
                (p) => GetValidAnalysisList(avm));

            if (HasAnalysisType(avm, AnalysisEnum.OrderAnalysis.ToString()))
            {
                // Na to Ne share one choice list from OrderList. Each getter shows the order's
                // Value through ToString, and each setter maps the chosen string back with
                // GetOrder.
                AddSelectionParam(Prefix + ".Na",
                    (AbsoluteShaftVibrationProfile p) => avm.Na.Value.ToString(),
                    (p, v) => avm.Na = GetOrder(avm, v),
                    (p) => OrderList(avm));
                AddSelectionParam(Prefix + ".Nb",
                    (AbsoluteShaftVibrationProfile p) => avm.Nb.Value.ToString(),
                    (p, v) => avm.Nb = GetOrder(avm, v),
                    (p) => OrderList(avm));
                AddSelectionParam(Prefix + ".Nc",
                    (AbsoluteShaftVibrationProfile p) => avm.Nc.Value.ToString(),
                    (p, v) => avm.Nc = GetOrder(avm, v),
                    (p) => OrderList(avm));
                AddSelectionParam(Prefix + ".Nd",
                    (AbsoluteShaftVibrationProfile p) => avm.Nd.Value.ToString(),
                    (p, v) => avm.Nd = GetOrder(avm, v),
                    (p) => OrderList(avm));
                AddSelectionParam(Prefix + ".Ne",
                    (AbsoluteShaftVibrationProfile p) => avm.Ne.Value.ToString(),
                    (p, v) => avm.Ne = GetOrder(avm, v),
                    (p) => OrderList(avm));
            }

            // Band and energy-in-band analyses share the eight Min and Max range pairs, so these
            // keys are added once when either type is allowed.
            if (HasAnalysisType(avm, AnalysisEnum.BandAnalysis.ToString())
             || HasAnalysisType(avm, AnalysisEnum.EnergyInBandAnalysis.ToString()))
            {
                AddParam(Prefix + ".Band1RangeMax",
                    (AbsoluteShaftVibrationProfile p) => avm.Band1RangeMax,
                    (p, v) => avm.Band1RangeMax = v);
                AddParam(Prefix + ".Band1RangeMin",
                    (AbsoluteShaftVibrationProfile p) => avm.Band1RangeMin,
                    (p, v) => avm.Band1RangeMin = v);
                AddParam(Prefix + ".Band2RangeMax",
                    (AbsoluteShaftVibrationProfile p) => avm.Band2RangeMax,
                    (p, v) => avm.Band2RangeMax = v);
                AddParam(Prefix + ".Band2RangeMin",
                    (AbsoluteShaftVibrationProfile p) => avm.Band2RangeMin,
                    (p, v) => avm.Band2RangeMin = v);
                AddParam(Prefix + ".Band3RangeMax",
                    (AbsoluteShaftVibrationProfile p) => avm.Band3RangeMax,
                    (p, v) => avm.Band3RangeMax = v);
                AddParam(Prefix + ".Band3RangeMin",
                    (AbsoluteShaftVibrationProfile p) => avm.Band3RangeMin,
                    (p, v) => avm.Band3RangeMin = v);
                AddParam(Prefix + ".Band4RangeMax",
                    (AbsoluteShaftVibrationProfile p) => avm.Band4RangeMax,
                    (p, v) => avm.Band4RangeMax = v);
                AddParam(Prefix + ".Band4RangeMin",
                    (AbsoluteShaftVibrationProfile p) => avm.Band4RangeMin,
                    (p, v) => avm.Band4RangeMin = v);
                AddParam(Prefix + ".Band5RangeMax",
                    (AbsoluteShaftVibrationProfile p) => avm.Band5RangeMax,
                    (p, v) => avm.Band5RangeMax = v);
                AddParam(Prefix + ".Band5RangeMin",
                    (AbsoluteShaftVibrationProfile p) => avm.Band5RangeMin,
                    (p, v) => avm.Band5RangeMin = v);
                AddParam(Prefix + ".Band6RangeMax",
                    (AbsoluteShaftVibrationProfile p) => avm.Band6RangeMax,
                    (p, v) => avm.Band6RangeMax = v);
                AddParam(Prefix + ".Band6RangeMin",
                    (AbsoluteShaftVibrationProfile p) => avm.Band6RangeMin,
                    (p, v) => avm.Band6RangeMin = v);
                AddParam(Prefix + ".Band7RangeMax",
                    (AbsoluteShaftVibrationProfile p) => avm.Band7RangeMax,
                    (p, v) => avm.Band7RangeMax = v);
                AddParam(Prefix + ".Band7RangeMin",
                    (AbsoluteShaftVibrationProfile p) => avm.Band7RangeMin,
                    (p, v) => avm.Band7RangeMin = v);
                AddParam(Prefix + ".Band8RangeMax",
                    (AbsoluteShaftVibrationProfile p) => avm.Band8RangeMax,
                    (p, v) => avm.Band8RangeMax = v);
                AddParam(Prefix + ".Band8RangeMin",
                    (AbsoluteShaftVibrationProfile p) => avm.Band8RangeMin,
                    (p, v) => avm.Band8RangeMin = v);
            }
        }

        /// <summary>
        /// Add possible Parameter for the analysis selection section.
        /// </summary>
        private void InitAnalysisParameters()
        {
            // An analysis view model whose only allowed option is Inactive gets no keys. Any other
            // list, including an empty one, is registered. Analysis 1 and Analysis 2 are checked
            // separately.
            DixonAnalysisViewModel avm1 = wrappedProfile?.Measurement?.AnalysisViewModel1;
            if (HasValidAnalysis(avm1))
            {
                InitAnalysis(avm1, "Analysis 1");
            }
            DixonAnalysisViewModel avm2 = wrappedProfile?.Measurement?.AnalysisViewModel2;
            if (HasValidAnalysis(avm2))
            {
                InitAnalysis(avm2, "Analysis 2");
            }
        }

        /// <summary>
        /// Add possible parameters for the analysis output limits section.
        /// </summary>
        private void InitAnalysisOutputParameters()
        {
            // Analysis view model N is paired with DigitalOutN, and its limit keys go under the
            // same "Alarm limit 0N" prefix as the threshold keys from InitAlarmLimitsParameters.
            // HasValidAnalysis is not consulted here; only the types present in ValidAnalysis
            // matter.
            DixonAnalysisViewModel avm1 = wrappedProfile?.Measurement?.AnalysisViewModel1;
            DigitalOutputViewModel dov1 = wrappedProfile?.DigitalOut1;
            InitAnalysisAlarmLimits(avm1, dov1, "Alarm limit 01");

            DixonAnalysisViewModel avm2 = wrappedProfile?.Measurement?.AnalysisViewModel2;
            DigitalOutputViewModel dov2 = wrappedProfile?.DigitalOut2;
            InitAnalysisAlarmLimits(avm2, dov2, "Alarm limit 02");
        }

        /// <summary>
        /// Add parameters for the given analysis.
        /// </summary>
        /// <param name="vma">AbstractAnalysisViewModel</param>
        /// <param name="dma">DigitalOutputViewModel</param>
        /// <param name="prefix">analysis limit name</param>
        protected virtual void InitAnalysisAlarmLimits(AbstractAnalysisViewModel vma, DigitalOutputViewModel dma, string prefix)
        {
            // The four checks are independent, so an analysis that allows several types gets
            // several limit groups from the same digital output. An OrderAnalysis entry brings in
            // the peak and phase limits. Each check parses ValidAnalysis again through
            // HasAnalysisType.
            if (HasAnalysisType(vma, AnalysisEnum.PeakVueAnalysis.ToString()))
            {
                InitPeakVueLimits(dma.getPeakVueLimitsViewModel(), prefix);
            }
            if (HasAnalysisType(vma, AnalysisEnum.BandAnalysis.ToString()))
            {
                InitBandLimits(dma.getBandLimitsViewModel(), prefix);
            }
            if (HasAnalysisType(vma, AnalysisEnum.EnergyInBandAnalysis.ToString()))
            {
                InitEnergyInBandLimits(dma.getEnergyInBandLimitsViewModel(), prefix);
            }
            if (HasAnalysisType(vma, AnalysisEnum.OrderAnalysis.ToString()))
            {
                InitPeakPhaseLimits(dma.getPeakPhaseViewModel(), prefix);
            }
        }

        private void InitPeakVueLimits(PeakVueLimitsDigitalOutputSubpartViewModel pl, string prefix)
        {
            // Four keys: the suppression and monitoring switches plus one alert limit and one
            // danger limit, all bound to the pl captured here.
            AddParam(prefix + ".PeakVueLimitSuppressionEnabled",
                (AbsoluteShaftVibrationProfile p) => pl.LimitSuppressionEnabled,
                (p, v) => pl.LimitSuppressionEnabled = v);
            AddParam(prefix + ".PeakVueMonitoringEnabled",
                (AbsoluteShaftVibrationProfile p) => pl.FunctionEnabled,
                (p, v) => pl.FunctionEnabled = v);
            AddParam(prefix + ".PeakVueAlertLimit",
                (AbsoluteShaftVibrationProfile p) => pl.AlertLimit,
                (p, v) => pl.AlertLimit = v);
            AddParam(prefix + ".PeakVueDangerLimit",
                (AbsoluteShaftVibrationProfile p) => pl.DangerLimit,
                (p, v) => pl.DangerLimit = v);
        }

        private void InitBandLimits(BandLimitsDigitalOutputSubpartViewModel bl, string prefix)
        {
            // Eighteen keys: the two switches, then alert limits for bands 1 to 8, then danger
            // limits for bands 1 to 8. They share the prefix with the output's other limit groups.
            AddParam(prefix + ".BandLimitSuppressionEnabled",
               (AbsoluteShaftVibrationProfile p) => bl.LimitSuppressionEnabled,
               (p, v) => bl.LimitSuppressionEnabled = v);
            AddParam(prefix + ".BandMonitoringEnabled",
                (AbsoluteShaftVibrationProfile p) => bl.FunctionEnabled,
                (p, v) => bl.FunctionEnabled = v);
            AddParam(prefix + ".Band1AlertLimit",
                (AbsoluteShaftVibrationProfile p) => bl.Band1AlertLimit,
                (p, v) => bl.Band1AlertLimit = v);
            AddParam(prefix + ".Band2AlertLimit",
                (AbsoluteShaftVibrationProfile p) => bl.Band2AlertLimit,
                (p, v) => bl.Band2AlertLimit = v);
            AddParam(prefix + ".Band3AlertLimit",
                (AbsoluteShaftVibrationProfile p) => bl.Band3AlertLimit,
                (p, v) => bl.Band3AlertLimit = v);
            AddParam(prefix + ".Band4AlertLimit",
                (AbsoluteShaftVibrationProfile p) => bl.Band4AlertLimit,
                (p, v) => bl.Band4AlertLimit = v);
            AddParam(prefix + ".Band5AlertLimit",
                (AbsoluteShaftVibrationProfile p) => bl.Band5AlertLimit,
                (p, v) => bl.Band5AlertLimit = v);
            AddParam(prefix + ".Band6AlertLimit",
                (AbsoluteShaftVibrationProfile p) => bl.Band6AlertLimit,
                (p, v) => bl.Band6AlertLimit = v);
            AddParam(prefix + ".Band7AlertLimit",
                (AbsoluteShaftVibrationProfile p) => bl.Band7AlertLimit,
                (p, v) => bl.Band7AlertLimit = v);
            AddParam(prefix + ".Band8AlertLimit",
                (AbsoluteShaftVibrationProfile p) => bl.Band8AlertLimit,
                (p, v) => bl.Band8AlertLimit = v);
            AddParam(prefix + ".Band1DangerLimit",
                (AbsoluteShaftVibrationProfile p) => bl.Band1DangerLimit,
                (p, v) => bl.Band1DangerLimit = v);
            AddParam(prefix + ".Band2DangerLimit",
                (AbsoluteShaftVibrationProfile p) => bl.Band2DangerLimit,
                (p, v) => bl.Band2DangerLimit = v);
            AddParam(prefix + ".Band3DangerLimit",
                (AbsoluteShaftVibrationProfile p) => bl.Band3DangerLimit,
                (p, v) => bl.Band3DangerLimit = v);
            AddParam(prefix + ".Band4DangerLimit",
                (AbsoluteShaftVibrationProfile p) => bl.Band4DangerLimit,
                (p, v) => bl.Band4DangerLimit = v);
            AddParam(prefix + ".Band5DangerLimit",
                (AbsoluteShaftVibrationProfile p) => bl.Band5DangerLimit,
                (p, v) => bl.Band5DangerLimit = v);
            AddParam(prefix + ".Band6DangerLimit",
                (AbsoluteShaftVibrationProfile p) => bl.Band6DangerLimit,
                (p, v) => bl.Band6DangerLimit = v);
            AddParam(prefix + ".Band7DangerLimit",
                (AbsoluteShaftVibrationProfile p) => bl.Band7DangerLimit,
                (p, v) => bl.Band7DangerLimit = v);
            AddParam(prefix + ".Band8DangerLimit",
                (AbsoluteShaftVibrationProfile p) => bl.Band8DangerLimit,
                (p, v) => bl.Band8DangerLimit = v);
        }

        private void InitEnergyInBandLimits(EnergyInBandLimitsDigitalOutputSubpartViewModel ebvm, string prefix)
        {
            // Mirrors InitBandLimits with suffixes that start with "EnergyInBand", so band and
            // energy-in-band limits can coexist under one prefix without clashing keys.
            AddParam(prefix + ".EnergyInBandLimitSuppressionEnabled",
                (AbsoluteShaftVibrationProfile p) => ebvm.LimitSuppressionEnabled,
                (p, v) => ebvm.LimitSuppressionEnabled = v);
            AddParam(prefix + ".EnergyInBandMonitoringEnabled",
                (AbsoluteShaftVibrationProfile p) => ebvm.FunctionEnabled,
                (p, v) => ebvm.FunctionEnabled = v);
            AddParam(prefix + ".EnergyInBand1AlertLimit",
                (AbsoluteShaftVibrationProfile p) => ebvm.Band1AlertLimit,
                (p, v) => ebvm.Band1AlertLimit = v);
            AddParam(prefix + ".EnergyInBand2AlertLimit",
                (AbsoluteShaftVibrationProfile p) => ebvm.Band2AlertLimit,
                (p, v) => ebvm.Band2AlertLimit = v);
            AddParam(prefix + ".EnergyInBand3AlertLimit",
                (AbsoluteShaftVibrationProfile p) => ebvm.Band3AlertLimit,
                (p, v) => ebvm.Band3AlertLimit = v);
            AddParam(prefix + ".EnergyInBand4AlertLimit",
                (AbsoluteShaftVibrationProfile p) => ebvm.Band4AlertLimit,
                (p, v) => ebvm.Band4AlertLimit = v);
            AddParam(prefix + ".EnergyInBand5AlertLimit",
                (AbsoluteShaftVibrationProfile p) => ebvm.Band5AlertLimit,
                (p, v) => ebvm.Band5AlertLimit = v);
            AddParam(prefix + ".EnergyInBand6AlertLimit",
                (AbsoluteShaftVibrationProfile p) => ebvm.Band6AlertLimit,
                (p, v) => ebvm.Band6AlertLimit = v);
            AddParam(prefix + ".EnergyInBand7AlertLimit",
                (AbsoluteShaftVibrationProfile p) => ebvm.Band7AlertLimit,
                (p, v) => ebvm.Band7AlertLimit = v);
            AddParam(prefix + ".EnergyInBand8AlertLimit",
                (AbsoluteShaftVibrationProfile p) => ebvm.Band8AlertLimit,
                (p, v) => ebvm.Band8AlertLimit = v);
            AddParam(prefix + ".EnergyInBand1DangerLimit",
                (AbsoluteShaftVibrationProfile p) => ebvm.Band1DangerLimit,
                (p, v) => ebvm.Band1DangerLimit = v);
            AddParam(prefix + ".EnergyInBand2DangerLimit",
                (AbsoluteShaftVibrationProfile p) => ebvm.Band2DangerLimit,
                (p, v) => ebvm.Band2DangerLimit = v);
            AddParam(prefix + ".EnergyInBand3DangerLimit",
                (AbsoluteShaftVibrationProfile p) => ebvm.Band3DangerLimit,
                (p, v) => ebvm.Band3DangerLimit = v);
            AddParam(prefix + ".EnergyInBand4DangerLimit",
                (AbsoluteShaftVibrationProfile p) => ebvm.Band4DangerLimit,
                (p, v) => ebvm.Band4DangerLimit = v);
            AddParam(prefix + ".EnergyInBand5DangerLimit",
                (AbsoluteShaftVibrationProfile p) => ebvm.Band5DangerLimit,
                (p, v) => ebvm.Band5DangerLimit = v);
            AddParam(prefix + ".EnergyInBand6DangerLimit",
                (AbsoluteShaftVibrationProfile p) => ebvm.Band6DangerLimit,
                (p, v) => ebvm.Band6DangerLimit = v);
            AddParam(prefix + ".EnergyInBand7DangerLimit",
                (AbsoluteShaftVibrationProfile p) => ebvm.Band7DangerLimit,
                (p, v) => ebvm.Band7DangerLimit = v);
            AddParam(prefix + ".EnergyInBand8DangerLimit",
                (AbsoluteShaftVibrationProfile p) => ebvm.Band8DangerLimit,
                (p, v) => ebvm.Band8DangerLimit = v);
        }

        private void InitPeakPhaseLimits(PeakPhaseDigitalOutputSubpartViewModel ppvm, string prefix)
        {
            // Both order choices are shown as OrderNameId strings and resolved through
            // GetPeakPhase_SelectedOrder. The remaining keys give alert and danger thresholds and
            // hysteresis for two peaks and two phases, and a baseline for each phase only.
            AddSelectionParam(prefix + ".SelectedOrder1",
                (AbsoluteShaftVibrationProfile p) => ppvm.SelectedOrder1.OrderNameId,
                (p, v) => ppvm.SelectedOrder1 = GetPeakPhase_SelectedOrder(ppvm, v),
                (p) => GetPeakPhase_SelectedOrderList(ppvm));
            AddSelectionParam(prefix + ".SelectedOrder2",
                (AbsoluteShaftVibrationProfile p) => ppvm.SelectedOrder2.OrderNameId,
                (p, v) => ppvm.SelectedOrder2 = GetPeakPhase_SelectedOrder(ppvm, v),
                (p) => GetPeakPhase_SelectedOrderList(ppvm));
            AddParam(prefix + ".PeakPhaseLimitSuppressionEnabled",
                (AbsoluteShaftVibrationProfile p) => ppvm.LimitSuppressionEnabled,
                (p, v) => ppvm.LimitSuppressionEnabled = v);
            AddParam(prefix + ".PeakPhaseMonitoringEnabled",
                (AbsoluteShaftVibrationProfile p) => ppvm.FunctionEnabled,
                (p, v) => ppvm.FunctionEnabled = v);
            AddParam(prefix + ".Peak1AlertThreshold",
                (AbsoluteShaftVibrationProfile p) => ppvm.Peak1AlertThreshold,
                (p, v) => ppvm.Peak1AlertThreshold = v);
            AddParam(prefix + ".Peak1DangerThreshold",
                (AbsoluteShaftVibrationProfile p) => ppvm.Peak1DangerThreshold,
                (p, v) => ppvm.Peak1DangerThreshold = v);
            AddParam(prefix + ".Peak1Hysteresis",
                (AbsoluteShaftVibrationProfile p) => ppvm.Peak1Hysteresis,
                (p, v) => ppvm.Peak1Hysteresis = v);
            AddParam(prefix + ".Peak2AlertThreshold",
                (AbsoluteShaftVibrationProfile p) => ppvm.Peak2AlertThreshold,
                (p, v) => ppvm.Peak2AlertThreshold = v);
            AddParam(prefix + ".Peak2DangerThreshold",
                (AbsoluteShaftVibrationProfile p) => ppvm.Peak2DangerThreshold,
                (p, v) => ppvm.Peak2DangerThreshold = v);
            AddParam(prefix + ".Peak2Hysteresis",
                (AbsoluteShaftVibrationProfile p) => ppvm.Peak2Hysteresis,
                (p, v) => ppvm.Peak2Hysteresis = v);
            AddParam(prefix + ".Phase1AlertThreshold",
                (AbsoluteShaftVibrationProfile p) => ppvm.Phase1AlertThreshold,
                (p, v) => ppvm.Phase1AlertThreshold = v);
            AddParam(prefix + ".Phase1DangerThreshold",
                (AbsoluteShaftVibrationProfile p) => ppvm.Phase1DangerThreshold,
                (p, v) => ppvm.Phase1DangerThreshold = v);
            AddParam(prefix + ".Phase1Hysteresis",
                (AbsoluteShaftVibrationProfile p) => ppvm.Phase1Hysteresis,
                (p, v) => ppvm.Phase1Hysteresis = v);
            AddParam(prefix + ".Phase1Baseline",
                (AbsoluteShaftVibrationProfile p) => ppvm.Phase1Baseline,
                (p, v) => ppvm.Phase1Baseline = v);
            AddParam(prefix + ".Phase2AlertThreshold",
                (AbsoluteShaftVibrationProfile p) => ppvm.Phase2AlertThreshold,
                (p, v) => ppvm.Phase2AlertThreshold = v);
            AddParam(prefix + ".Phase2DangerThreshold",
                (AbsoluteShaftVibrationProfile p) => ppvm.Phase2DangerThreshold,
                (p, v) => ppvm.Phase2DangerThreshold = v);
            AddParam(prefix + ".Phase2Hysteresis",
                (AbsoluteShaftVibrationProfile p) => ppvm.Phase2Hysteresis,
                (p, v) => ppvm.Phase2Hysteresis = v);
            AddParam(prefix + ".Phase2Baseline",
                (AbsoluteShaftVibrationProfile p) => ppvm.Phase2Baseline,
                (p, v) => ppvm.Phase2Baseline = v);
        }

        protected OrderSet GetPeakPhase_SelectedOrder(PeakPhaseDigitalOutputSubpartViewModel do_viewModel, string name)
        {
            // Returns the first AvailableOrders entry whose OrderNameId equals name. An unknown
            // name makes First throw InvalidOperationException, and duplicate ids resolve to the
            // earliest entry.
            return do_viewModel.AvailableOrders.First(x => x.OrderNameId == name);
        }

        protected string[] GetPeakPhase_SelectedOrderList(PeakPhaseDigitalOutputSubpartViewModel do_viewModel)
        {
            // Builds the allowed values for SelectedOrder1 and SelectedOrder2 in AvailableOrders
            // sequence. The list is rebuilt on every call, so it follows changes to that
            // collection.
            return do_viewModel.AvailableOrders.Select(x => x.OrderNameId).ToArray();
        }

        private AnalysisEnum GetAnalysis(AbstractAnalysisViewModel analysis, string name)
        {
            // Turns a name produced by GetValidAnalysisList back into AnalysisEnum. This
            // Enum.Parse overload is case-sensitive and throws ArgumentException for a name that
            // matches no member.
            return (AnalysisEnum)Enum.Parse(typeof(AnalysisEnum), name);
        }

        private string[] GetValidAnalysisList(AbstractAnalysisViewModel analysis)
        {
            List<string> valid = new List<string>();
            // ValidAnalysis is read as text of the form ^(a|b)$ holding numeric enum values.
            // Leading '^' and '(' and trailing ')' and '$' are trimmed, and the rest is split on
            // '|'. For example "^(2|4)$" becomes "2" and "4", and each piece becomes the
            // AnalysisEnum name for that value.
            foreach (string a in analysis.ValidAnalysis.TrimStart('^', '(').TrimEnd(')', '$').Split('|'))
            {
                // Blank pieces are skipped, so an empty pattern yields an empty array. A
                // non-numeric piece makes Convert.ToInt16 throw FormatException, and a number with
                // no enum member adds null from Enum.GetName.
                if (!String.IsNullOrWhiteSpace(a))
                {
                    valid.Add(Enum.GetName(typeof(AnalysisEnum), Convert.ToInt16(a)));
                }
            }
            return valid.ToArray();
        }

        protected bool HasAnalysisType(AbstractAnalysisViewModel analysis, string type)
        {
            // ValidAnalysis is parsed again on every call and compared against enum names, which
            // is why callers pass AnalysisEnum members through ToString.
            return GetValidAnalysisList(analysis).Contains(type);
        }

        protected bool HasValidAnalysis(AbstractAnalysisViewModel analysis)
        {
            string[] options = GetValidAnalysisList(analysis);
            // Returns false only when the list has exactly one entry and that entry is Inactive. A
            // list of two or more entries, or an empty list, returns true.
            if (options.Length == 1)
            {
                return !options[0].Equals(AnalysisEnum.Inactive.ToString());
            }
            return true;
        }

        private Order GetOrder(AbstractAnalysisViewModel analysis, string name)
        {
            // "1/2" is the display form OrderList gives the order stored as -1.0f, so it maps back
            // to that entry.
            if (name.Equals("1/2"))
            {
                return analysis.Orders.First(x => x.Value == -1.0f);
            }
            // Other strings are parsed with Convert.ToSingle in the current culture and compared
            // exactly, so "2" finds the order whose Value is 2.0f. No match makes First throw
            // InvalidOperationException, and a non-number throws FormatException.
            return analysis.Orders.First(x => x.Value == Convert.ToSingle(name));
        }

        private string[] OrderList(AbstractAnalysisViewModel analysis)
        {
            List<string> strList = new List<string>();
            // Orders are listed in collection order, each as the string GetOrder accepts back.
            foreach (Order order in analysis.Orders)
            {
                // The (int) cast truncates toward zero before comparing, so -1.0f is listed as
                // "1/2". Other values use ToString in the current culture, so 2.5f appears as
                // "2.5" in an invariant-like culture.
                if ((int)order.Value == -1)
                {
                    strList.Add("1/2");
                }
                else
                {
                    strList.Add(order.Value.ToString());
                }
            }
            return strList.ToArray();
        }

        private string GetLinearizationPoint(LinearizationViewModel lin, byte idx)
        {
            // An index at or past Points.Count returns an empty string instead of throwing;
            // otherwise the result is the point's ValuePair text.
            if (idx < lin.Points.Count)
            {
                return lin.Points[idx].ValuePair;
            }
            return "";
        }

        private void SetLinearizationPoint(LinearizationViewModel lin, byte idx, string value)
        {
            // Expects "voltage;position" and cuts the text at the first ';', so "2.5;10" gives
            // Voltage 2.5 and PositionInMm 10, parsed in the current culture. Input without ';' is
            // ignored and the list stays as it was.
            if (value.Contains(";"))
            {
                LinearizationPoint newpoint = new LinearizationPoint();
                newpoint.Voltage = Convert.ToSingle(value.Substring(0, value.IndexOf(";")).Trim());
                newpoint.PositionInMm = Convert.ToSingle(value.Substring(value.IndexOf(";") + 1).Trim());
                // When idx names an existing point, that point is passed to RemovePointCmd first,
                // so the new point takes its slot rather than pushing it down.
                if (idx < lin.Points.Count)
                {
                    lin.RemovePointCmd.Execute(lin.Points[idx]);
                }
                // LineNumber is set one-based from idx, and then DoLineNumbering runs over the
                // whole list after the insert.
                newpoint.LineNumber = idx + 1;
                lin.Points.Insert(idx, newpoint);
                lin.DoLineNumbering();
            }
        }

        protected override void SetDefaults(AbsoluteShaftVibrationProfile profile)
        {
            // Works on the profile passed in rather than wrappedProfile. Both current outputs and
            // the measurement each get SetCustomSettings with an anchored name and true.
            profile.CurrentOut1.SetCustomSettings("^Output$", true);
            profile.CurrentOut2.SetCustomSettings("^Output$", true);
            profile.Measurement.SetCustomSettings("^Measurement$", true);
        }
    }
}
