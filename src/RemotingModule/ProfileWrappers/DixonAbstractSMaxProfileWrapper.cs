/*
 * Publishes the settings of the wrapped profile as named parameters. Each registration pairs a
 * dotted key such as "Alarm limit 01.GapHysteresis" with a getter and a setter lambda, and
 * selection entries also get a function that lists the allowed strings. InitParameter runs the
 * groups in a fixed order, and several of those groups are inherited. Which analysis and limit
 * entries exist depends on the analysis types each analysis view model allows at registration
 * time, found by parsing its ValidAnalysis pattern string. Enums and orders are turned into
 * display strings and back, so the getter, the list and the setter all use the same text.
 */
using WendyBaseInterface.WendyProfile;
using System;
using System.Linq;
using DixonProfileModule.ProfileDixon.SMax;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using CommonDeviceInterface.Profile;
using System.Collections.Generic;


namespace RemotingModule.ProfileWrappers
{

    /// <summary>
    /// Closes the generic wrapper over the abstract profile type. Its overrides register the
    /// parameters and apply the custom-settings defaults, and the virtual Init methods can be
    /// overridden by subclasses to change what each group registers.
    /// </summary>
    public class DixonAbstractSMaxProfileWrapper : AbstractDixonSMaxProfileWrapper<DixonProfileModule.ProfileDixon.SMax.AbstractDixonSMaxProfile>
    {


        public DixonAbstractSMaxProfileWrapper(DixonProfileModule.ProfileDixon.SMax.AbstractDixonSMaxProfile profile): base(profile) {}

        /// <summary>
        /// Returns the operating mode at position idx when the list is long enough, or else a new
        /// OperatingMode built from idx and the view model. Example: with two modes stored, idx 1
        /// returns the second stored mode, and idx 3 constructs a new one on every call.
        /// </summary>
        private IOperatingMode GetOperationModeSettings(MultiThresholdDigitalOutputSubpartViewModel mtvm, byte idx)
        {
            if (mtvm.OperatingModes.Count > idx)
            {
                return mtvm.OperatingModes[idx];
            }

            return new OperatingMode(idx, mtvm);
        }

        /// <summary>
        /// Registers the multi-threshold settings of one digital output under prefix. Every lambda
        /// captures mtvm at registration and ignores p, so the entries keep addressing this view
        /// model object.
        /// </summary>
        private void InitMultiThresholdVM(MultiThresholdDigitalOutputSubpartViewModel mtvm, string prefix)
        {
            // The first seven entries use ReplaceParam, while the per-mode entries below use
            // AddParam.
            ReplaceParam<bool>(prefix + ".LimitSuppressionEnabled", p => mtvm.LimitSuppressionEnabled, (p, v) => { mtvm.LimitSuppressionEnabled = v; });

            ReplaceParam<float>(prefix + ".AlertDelay", p => mtvm.AlertDelayTime, (p, v) => { mtvm.AlertDelayTime = v; });
            ReplaceParam<float>(prefix + ".DangerDelay", p => mtvm.DangerDelayTime, (p, v) => { mtvm.DangerDelayTime = v; });

            ReplaceParam<float>(prefix + ".Hysteresis", p => mtvm.Hysteresis, (p, v) => { mtvm.Hysteresis = v; });

            ReplaceParam<float>(prefix + ".MultiplierValue", p => mtvm.MultiplierValue, (p, v) => { mtvm.MultiplierValue = v; });

            ReplaceParam<bool>(prefix + ".EnableLatching", p => mtvm.EnableLatching, (p, v) => { mtvm.EnableLatching = v; });

            ReplaceParam<bool>(prefix + ".FunctionEnabled", p => mtvm.FunctionEnabled, (p, v) => { mtvm.FunctionEnabled = v; });

            // Operating modes are keyed one-based for display but indexed from zero. "Operation
            // Mode 1" reads and writes index 0, up to "Operation Mode 4" at index 3. Each getter
            // and setter looks its mode up again on every call rather than holding a reference.
            AddParam<float>(prefix + ".Operation Mode 1.AlertAlarmThreshold", p => GetOperationModeSettings(mtvm, 0).AlertAlarmThreshold, (p, v) => { GetOperationModeSettings(mtvm, 0).AlertAlarmThreshold = v; });
            AddParam<float>(prefix + ".Operation Mode 1.DangerAlarmThreshold", p => GetOperationModeSettings(mtvm, 0).DangerAlarmThreshold, (p, v) => { GetOperationModeSettings(mtvm, 0).DangerAlarmThreshold = v; });
            AddParam<float>(prefix + ".Operation Mode 1.Hysteresis", p => GetOperationModeSettings(mtvm, 0).Hysteresis, (p, v) => { GetOperationModeSettings(mtvm, 0).Hysteresis = v; });
            AddParam<string>(prefix + ".Operation Mode 1.Name", p => GetOperationModeSettings(mtvm, 0).OperationModeName, (p, v) => { GetOperationModeSettings(mtvm, 0).OperationModeName = v; });

            AddParam<float>(prefix + ".Operation Mode 2.AlertAlarmThreshold", p => GetOperationModeSettings(mtvm, 1).AlertAlarmThreshold, (p, v) => { GetOperationModeSettings(mtvm, 1).AlertAlarmThreshold = v; });
            AddParam<float>(prefix + ".Operation Mode 2.DangerAlarmThreshold", p => GetOperationModeSettings(mtvm, 1).DangerAlarmThreshold, (p, v) => { GetOperationModeSettings(mtvm, 1).DangerAlarmThreshold = v; });
            AddParam<float>(prefix + ".Operation Mode 2.Hysteresis", p => GetOperationModeSettings(mtvm, 1).Hysteresis, (p, v) => { GetOperationModeSettings(mtvm, 1).Hysteresis = v; });
            AddParam<string>(prefix + ".Operation Mode 2.Name", p => GetOperationModeSettings(mtvm, 1).OperationModeName, (p, v) => { GetOperationModeSettings(mtvm, 1).OperationModeName = v; });

            AddParam<float>(prefix + ".Operation Mode 3.AlertAlarmThreshold", p => GetOperationModeSettings(mtvm, 2).AlertAlarmThreshold, (p, v) => { GetOperationModeSettings(mtvm, 2).AlertAlarmThreshold = v; });
            AddParam<float>(prefix + ".Operation Mode 3.DangerAlarmThreshold", p => GetOperationModeSettings(mtvm, 2).DangerAlarmThreshold, (p, v) => { GetOperationModeSettings(mtvm, 2).DangerAlarmThreshold = v; });
            AddParam<float>(prefix + ".Operation Mode 3.Hysteresis", p => GetOperationModeSettings(mtvm, 2).Hysteresis, (p, v) => { GetOperationModeSettings(mtvm, 2).Hysteresis = v; });
            AddParam<string>(prefix + ".Operation Mode 3.Name", p => GetOperationModeSettings(mtvm, 2).OperationModeName, (p, v) => { GetOperationModeSettings(mtvm, 2).OperationModeName = v; });

            AddParam<float>(prefix + ".Operation Mode 4.AlertAlarmThreshold", p => GetOperationModeSettings(mtvm, 3).AlertAlarmThreshold, (p, v) => { GetOperationModeSettings(mtvm, 3).AlertAlarmThreshold = v; });
            AddParam<float>(prefix + ".Operation Mode 4.DangerAlarmThreshold", p => GetOperationModeSettings(mtvm, 3).DangerAlarmThreshold, (p, v) => { GetOperationModeSettings(mtvm, 3).DangerAlarmThreshold = v; });
            AddParam<float>(prefix + ".Operation Mode 4.Hysteresis", p => GetOperationModeSettings(mtvm, 3).Hysteresis, (p, v) => { GetOperationModeSettings(mtvm, 3).Hysteresis = v; });
            AddParam<string>(prefix + ".Operation Mode 4.Name", p => GetOperationModeSettings(mtvm, 3).OperationModeName, (p, v) => { GetOperationModeSettings(mtvm, 3).OperationModeName = v; });
        }


        /// <summary>
        /// Sets up the combined measurement and combined analysis outputs, the gap outputs for both
        /// channels, and then the output mapping. The mapping is registered last, after every
        /// per-output group.
        /// </summary>
        private void InitDigitalOutputsParameters()
        {
            InitCombinedMeasurementDigitalOutputs(wrappedProfile.DigitalOutputMapping);
            InitCombinedAnalysisDigitalOutputs(wrappedProfile.DigitalOutputMapping);
            InitBothGapDigitalOutputs();

            InitDigitalOutputMapping(wrappedProfile.DigitalOutputMapping);
        }

        protected virtual void InitBothGapDigitalOutputs()
        {
            // The same mapping object is passed for both channels, and only the channel parts and
            // ChannelEnum value differ. The null-conditional applies to wrappedProfile alone, so a
            // null MeasurementViewModel is not guarded here.
            InitGapDigitalOutputs(wrappedProfile?.MeasurementViewModel.Channel1Parts, wrappedProfile.DigitalOutputMapping, ChannelEnum.Channel1);
            InitGapDigitalOutputs(wrappedProfile?.MeasurementViewModel.Channel2Parts, wrappedProfile.DigitalOutputMapping, ChannelEnum.Channel2);
        }

        /// <summary>
        /// Uses the same "Alarm limit 01" and "Alarm limit 02" prefixes as
        /// InitAnalysisOutputParameters, so all limits of one output share a prefix. Suffixes such
        /// as GapHysteresis versus Hysteresis keep the keys distinct.
        /// </summary>
        protected virtual void InitAlarmLimitsParameters()
        {
            InitMultiThresholdVM(wrappedProfile.DigitalOut1.getMultiThresholdViewModel(), "Alarm limit 01", true);
            InitMultiThresholdVM(wrappedProfile.DigitalOut2.getMultiThresholdViewModel(), "Alarm limit 02", true);

            InitGapLimits(wrappedProfile.DigitalOut1.getGapVoltageViewModel(), "Alarm limit 01");
            InitGapLimits(wrappedProfile.DigitalOut2.getGapVoltageViewModel(), "Alarm limit 02");
        }

        /// <summary>
        /// Registers the gap-voltage limits of one output: two switches, four thresholds (lower and
        /// upper, alert and danger) and a hysteresis. All of them are bound to the captured gvvm.
        /// </summary>
        private void InitGapLimits(GapVoltageDigitalOutputSubpartViewModel gvvm, string prefix)
        {
            AddParam<bool>(prefix + ".GapLimitSuppressionEnabled", p => gvvm.LimitSuppressionEnabled, (p, v) => { gvvm.LimitSuppressionEnabled = v; });

            AddParam<bool>(prefix + ".GapMonitoringEnabled", p => gvvm.FunctionEnabled, (p, v) => { gvvm.FunctionEnabled = v; });

            AddParam<float>(prefix + ".GapLowerAlertLimit", p => gvvm.LowerAlertGapVoltageTreshold, (p, v) => { gvvm.LowerAlertGapVoltageTreshold = v; });
            AddParam<float>(prefix + ".GapLowerDangerLimit", p => gvvm.LowerDangerGapVoltageTreshold, (p, v) => { gvvm.LowerDangerGapVoltageTreshold = v; });
            AddParam<float>(prefix + ".GapUpperAlertLimit", p => gvvm.UpperAlertGapVoltageTreshold, (p, v) => { gvvm.UpperAlertGapVoltageTreshold = v; });
            AddParam<float>(prefix + ".GapUpperDangerLimit", p => gvvm.UpperDangerGapVoltageTreshold, (p, v) => { gvvm.UpperDangerGapVoltageTreshold = v; });

            AddParam<float>(prefix + ".GapHysteresis", p => gvvm.Hysteresis, (p, v) => { gvvm.Hysteresis = v; });
        }

        /// <summary>
        /// Registers the suppression switch, the monitoring switch and the single alert and danger
        /// limit of this limit group.
        /// </summary>
        private void InitPeakVueLimits(PeakVueLimitsDigitalOutputSubpartViewModel pl, string prefix)
        {
            AddParam<bool>(prefix + ".PeakVueLimitSuppressionEnabled", p => pl.LimitSuppressionEnabled, (p, v) => { pl.LimitSuppressionEnabled = v; });

            AddParam<bool>(prefix + ".PeakVueMonitoringEnabled", p => pl.FunctionEnabled, (p, v) => { pl.FunctionEnabled = v; });

            AddParam<float>(prefix + ".PeakVueAlertLimit", p => pl.AlertLimit, (p, v) => { pl.AlertLimit = v; });
            AddParam<float>(prefix + ".PeakVueDangerLimit", p => pl.DangerLimit, (p, v) => { pl.DangerLimit = v; });
        }

        /// <summary>
        /// Registers the two switches plus alert and danger limits for bands 1 to 8, 18 entries in
        /// total. The alert limits come first, then the danger limits.
        /// </summary>
        private void InitBandLimits(BandLimitsDigitalOutputSubpartViewModel bl, string prefix)
        {
            AddParam<bool>(prefix + ".BandLimitSuppressionEnabled", p => bl.LimitSuppressionEnabled, (p, v) => { bl.LimitSuppressionEnabled = v; });

            AddParam<bool>(prefix + ".BandMonitoringEnabled", p => bl.FunctionEnabled, (p, v) => { bl.FunctionEnabled = v; });

            AddParam<float>(prefix + ".Band1AlertLimit", p => bl.Band1AlertLimit, (p, v) => { bl.Band1AlertLimit = v; });
            AddParam<float>(prefix + ".Band2AlertLimit", p => bl.Band2AlertLimit, (p, v) => { bl.Band2AlertLimit = v; });
            AddParam<float>(prefix + ".Band3AlertLimit", p => bl.Band3AlertLimit, (p, v) => { bl.Band3AlertLimit = v; });
            AddParam<float>(prefix + ".Band4AlertLimit", p => bl.Band4AlertLimit, (p, v) => { bl.Band4AlertLimit = v; });
            AddParam<float>(prefix + ".Band5AlertLimit", p => bl.Band5AlertLimit, (p, v) => { bl.Band5AlertLimit = v; });
            AddParam<float>(prefix + ".Band6AlertLimit", p => bl.Band6AlertLimit, (p, v) => { bl.Band6AlertLimit = v; });
            AddParam<float>(prefix + ".Band7AlertLimit", p => bl.Band7AlertLimit, (p, v) => { bl.Band7AlertLimit = v; });
            AddParam<float>(prefix + ".Band8AlertLimit", p => bl.Band8AlertLimit, (p, v) => { bl.Band8AlertLimit = v; });

            AddParam<float>(prefix + ".Band1DangerLimit", p => bl.Band1DangerLimit, (p, v) => { bl.Band1DangerLimit = v; });
            AddParam<float>(prefix + ".Band2DangerLimit", p => bl.Band2DangerLimit, (p, v) => { bl.Band2DangerLimit = v; });
            AddParam<float>(prefix + ".Band3DangerLimit", p => bl.Band3DangerLimit, (p, v) => { bl.Band3DangerLimit = v; });
            AddParam<float>(prefix + ".Band4DangerLimit", p => bl.Band4DangerLimit, (p, v) => { bl.Band4DangerLimit = v; });
            AddParam<float>(prefix + ".Band5DangerLimit", p => bl.Band5DangerLimit, (p, v) => { bl.Band5DangerLimit = v; });
            AddParam<float>(prefix + ".Band6DangerLimit", p => bl.Band6DangerLimit, (p, v) => { bl.Band6DangerLimit = v; });
            AddParam<float>(prefix + ".Band7DangerLimit", p => bl.Band7DangerLimit, (p, v) => { bl.Band7DangerLimit = v; });
            AddParam<float>(prefix + ".Band8DangerLimit", p => bl.Band8DangerLimit, (p, v) => { bl.Band8DangerLimit = v; });
        }

        /// <summary>
        /// Mirrors InitBandLimits for the energy-in-band view model. The key names carry an
        /// "EnergyInBand" prefix so they cannot collide with band keys under the same output
        /// prefix.
        /// </summary>
        private void InitEnergyInBandLimits(EnergyInBandLimitsDigitalOutputSubpartViewModel ebvm, string prefix)
        {
            AddParam<bool>(prefix + ".EnergyInBandLimitSuppressionEnabled", p => ebvm.LimitSuppressionEnabled, (p, v) => { ebvm.LimitSuppressionEnabled = v; });

            AddParam<bool>(prefix + ".EnergyInBandMonitoringEnabled", p => ebvm.FunctionEnabled, (p, v) => { ebvm.FunctionEnabled = v; });

            AddParam<float>(prefix + ".EnergyInBand1AlertLimit", p => ebvm.Band1AlertLimit, (p, v) => { ebvm.Band1AlertLimit = v; });
            AddParam<float>(prefix + ".EnergyInBand2AlertLimit", p => ebvm.Band2AlertLimit, (p, v) => { ebvm.Band2AlertLimit = v; });
            AddParam<float>(prefix + ".EnergyInBand3AlertLimit", p => ebvm.Band3AlertLimit, (p, v) => { ebvm.Band3AlertLimit = v; });
            AddParam<float>(prefix + ".EnergyInBand4AlertLimit", p => ebvm.Band4AlertLimit, (p, v) => { ebvm.Band4AlertLimit = v; });
            AddParam<float>(prefix + ".EnergyInBand5AlertLimit", p => ebvm.Band5AlertLimit, (p, v) => { ebvm.Band5AlertLimit = v; });
            AddParam<float>(prefix + ".EnergyInBand6AlertLimit", p => ebvm.Band6AlertLimit, (p, v) => { ebvm.Band6AlertLimit = v; });
            AddParam<float>(prefix + ".EnergyInBand7AlertLimit", p => ebvm.Band7AlertLimit, (p, v) => { ebvm.Band7AlertLimit = v; });
            AddParam<float>(prefix + ".EnergyInBand8AlertLimit", p => ebvm.Band8AlertLimit, (p, v) => { ebvm.Band8AlertLimit = v; });

            AddParam<float>(prefix + ".EnergyInBand1DangerLimit", p => ebvm.Band1DangerLimit, (p, v) => { ebvm.Band1DangerLimit = v; });
            AddParam<float>(prefix + ".EnergyInBand2DangerLimit", p => ebvm.Band2DangerLimit, (p, v) => { ebvm.Band2DangerLimit = v; });
            AddParam<float>(prefix + ".EnergyInBand3DangerLimit", p => ebvm.Band3DangerLimit, (p, v) => { ebvm.Band3DangerLimit = v; });
            AddParam<float>(prefix + ".EnergyInBand4DangerLimit", p => ebvm.Band4DangerLimit, (p, v) => { ebvm.Band4DangerLimit = v; });
            AddParam<float>(prefix + ".EnergyInBand5DangerLimit", p => ebvm.Band5DangerLimit, (p, v) => { ebvm.Band5DangerLimit = v; });
            AddParam<float>(prefix + ".EnergyInBand6DangerLimit", p => ebvm.Band6DangerLimit, (p, v) => { ebvm.Band6DangerLimit = v; });
            AddParam<float>(prefix + ".EnergyInBand7DangerLimit", p => ebvm.Band7DangerLimit, (p, v) => { ebvm.Band7DangerLimit = v; });
            AddParam<float>(prefix + ".EnergyInBand8DangerLimit", p => ebvm.Band8DangerLimit, (p, v) => { ebvm.Band8DangerLimit = v; });
        }

        /// <summary>
        /// The two order selections are exchanged as OrderNameId strings. The setter resolves the
        /// string back to an OrderSet through GetPeakPhase_SelectedOrder, and the list offers every
        /// available order's id.
        /// </summary>
        private void InitPeakPhaseLimits(PeakPhaseDigitalOutputSubpartViewModel ppvm, string prefix)
        {
            AddSelectionParam(prefix + ".SelectedOrder1", p => ppvm.SelectedOrder1.OrderNameId, (p, v) => { ppvm.SelectedOrder1 = GetPeakPhase_SelectedOrder(ppvm, v); }, p => GetPeakPhase_SelectedOrderList(ppvm));
            AddSelectionParam(prefix + ".SelectedOrder2", p => ppvm.SelectedOrder2.OrderNameId, (p, v) => { ppvm.SelectedOrder2 = GetPeakPhase_SelectedOrder(ppvm, v); }, p => GetPeakPhase_SelectedOrderList(ppvm));

            AddParam<bool>(prefix + ".PeakPhaseLimitSuppressionEnabled", p => ppvm.LimitSuppressionEnabled, (p, v) => { ppvm.LimitSuppressionEnabled = v; });

            AddParam<bool>(prefix + ".PeakPhaseMonitoringEnabled", p => ppvm.FunctionEnabled, (p, v) => { ppvm.FunctionEnabled = v; });

            // The peak and phase thresholds are doubles, unlike the float limits of the other
            // groups. Only the phase entries have a baseline.
            AddParam<double>(prefix + ".Peak1AlertThreshold", p => ppvm.Peak1AlertThreshold, (p, v) => { ppvm.Peak1AlertThreshold = v; });
            AddParam<double>(prefix + ".Peak1DangerThreshold", p => ppvm.Peak1DangerThreshold, (p, v) => { ppvm.Peak1DangerThreshold = v; });
            AddParam<double>(prefix + ".Peak1Hysteresis", p => ppvm.Peak1Hysteresis, (p, v) => { ppvm.Peak1Hysteresis = v; });
            AddParam<double>(prefix + ".Peak2AlertThreshold", p => ppvm.Peak2AlertThreshold, (p, v) => { ppvm.Peak2AlertThreshold = v; });
            AddParam<double>(prefix + ".Peak2DangerThreshold", p => ppvm.Peak2DangerThreshold, (p, v) => { ppvm.Peak2DangerThreshold = v; });
            AddParam<double>(prefix + ".Peak2Hysteresis", p => ppvm.Peak2Hysteresis, (p, v) => { ppvm.Peak2Hysteresis = v; });

            AddParam<double>(prefix + ".Phase1AlertThreshold", p => ppvm.Phase1AlertThreshold, (p, v) => { ppvm.Phase1AlertThreshold = v; });
            AddParam<double>(prefix + ".Phase1DangerThreshold", p => ppvm.Phase1DangerThreshold, (p, v) => { ppvm.Phase1DangerThreshold = v; });
            AddParam<double>(prefix + ".Phase1Hysteresis", p => ppvm.Phase1Hysteresis, (p, v) => { ppvm.Phase1Hysteresis = v; });
            AddParam<double>(prefix + ".Phase1Baseline", p => ppvm.Phase1Baseline, (p, v) => { ppvm.Phase1Baseline = v; });

            AddParam<double>(prefix + ".Phase2AlertThreshold", p => ppvm.Phase2AlertThreshold, (p, v) => { ppvm.Phase2AlertThreshold = v; });
            AddParam<double>(prefix + ".Phase2DangerThreshold", p => ppvm.Phase2DangerThreshold, (p, v) => { ppvm.Phase2DangerThreshold = v; });
            AddParam<double>(prefix + ".Phase2Hysteresis", p => ppvm.Phase2Hysteresis, (p, v) => { ppvm.Phase2Hysteresis = v; });
            AddParam<double>(prefix + ".Phase2Baseline", p => ppvm.Phase2Baseline, (p, v) => { ppvm.Phase2Baseline = v; });
        }

        /// <summary>
        /// Adds each limit group only when the analysis allows the matching type. For example, a
        /// view model whose valid types are band and order analysis gets the band and peak-phase
        /// groups but neither of the other two. The check is made once, when the parameters are
        /// registered.
        /// </summary>
        protected virtual void InitAnalysisAlarmLimits(AbstractAnalysisViewModel vma, DigitalOutputViewModel dma, string prefix)
        {
            if (HasAnalysisType(vma, AnalysisEnum.PeakVueAnalysis.ToString())) InitPeakVueLimits(dma.getPeakVueLimitsViewModel(), prefix);
            if (HasAnalysisType(vma, AnalysisEnum.BandAnalysis.ToString())) InitBandLimits(dma.getBandLimitsViewModel(), prefix);
            if (HasAnalysisType(vma, AnalysisEnum.EnergyInBandAnalysis.ToString())) InitEnergyInBandLimits(dma.getEnergyInBandLimitsViewModel(), prefix);
            if (HasAnalysisType(vma, AnalysisEnum.OrderAnalysis.ToString())) InitPeakPhaseLimits(dma.getPeakPhaseViewModel(), prefix);

        }
        /// <summary>
        /// Returns the first available order whose OrderNameId equals name. Enumerable.First throws
        /// InvalidOperationException when none matches, so the setter fails on strings that are not
        /// in the list.
        /// </summary>
        protected OrderSet GetPeakPhase_SelectedOrder(PeakPhaseDigitalOutputSubpartViewModel do_viewModel, string name)
        {
            return do_viewModel.AvailableOrders.First(x => x.OrderNameId == name);
        }

        /// <summary>
        /// Builds the allowed strings in the order of AvailableOrders. Duplicate ids would be
        /// listed twice, and the setter would then resolve both to the first match.
        /// </summary>
        protected string[] GetPeakPhase_SelectedOrderList(PeakPhaseDigitalOutputSubpartViewModel do_viewModel)
        {
            return do_viewModel.AvailableOrders.Select(x => x.OrderNameId).ToArray();
        }


        /// <summary>
        /// Unlike the per-view-model groups, these lambdas go through p.MeasurementViewModel on
        /// each call. They therefore follow whatever view model the profile holds at that moment.
        /// </summary>
        protected virtual void InitMeasurementParameters()
        {
            // Selections are keyed by DisplayName. The setter picks the first entry with that name
            // and throws if none matches, and the list function returns every DisplayName in
            // collection order.
            AddSelectionParam("Measurement.SelectedEvaluation", p => p.MeasurementViewModel.SelectedEvaluation.DisplayName, (p, v) => { p.MeasurementViewModel.SelectedEvaluation = p.MeasurementViewModel.AvailableEvaluations.First(x => x.DisplayName == v); }, p => p.MeasurementViewModel.AvailableEvaluations.Select(x => x.DisplayName).ToArray());
            AddSelectionParam("Measurement.SelectedKeySource", p => p.MeasurementViewModel.SelectedKeySource.DisplayName, (p, v) => { p.MeasurementViewModel.SelectedKeySource = p.MeasurementViewModel.KeySources.First(x => x.DisplayName == v); }, p => p.MeasurementViewModel.KeySources.Select(x => x.DisplayName).ToArray());

            AddParam<string>("Measurement.PointId", p => p.MeasurementViewModel.PointId, (p, v) => { p.MeasurementViewModel.PointId = v; });
            AddParam<double>("Measurement.MeasuringRange", p => p.MeasurementViewModel.MeasuringRange, (p, v) => { p.MeasurementViewModel.MeasuringRange = v; });

            AddParam<double>("Measurement.NominalSpeed", p => p.MeasurementViewModel.NominalSpeed, (p, v) => { p.MeasurementViewModel.NominalSpeed = v; });
            AddParam<double>("Measurement.SubSpeed", p => p.MeasurementViewModel.SubSpeed, (p, v) => { p.MeasurementViewModel.SubSpeed = v; });
            AddParam<double>("Measurement.OverSpeed", p => p.MeasurementViewModel.OverSpeed, (p, v) => { p.MeasurementViewModel.OverSpeed = v; });
            AddParam<double>("Measurement.SpeedTolerance", p => p.MeasurementViewModel.SpeedTolerance, (p, v) => { p.MeasurementViewModel.SpeedTolerance = v; });

            // The rotations-per-cycle values are typed short, so a value outside -32768 to 32767
            // cannot be represented.
            AddParam<short>("Measurement.RotationsPerCycleStationary", p => p.MeasurementViewModel.RotationsPerCycleStationary, (p, v) => { p.MeasurementViewModel.RotationsPerCycleStationary = v; });
            AddParam<short>("Measurement.RotationsPerCycleInstationary", p => p.MeasurementViewModel.RotationsPerCycleInstationary, (p, v) => { p.MeasurementViewModel.RotationsPerCycleInstationary = v; });

            AddParam<double>("Measurement.UpperCutoffFrequency", p => p.MeasurementViewModel.UpperCutoffFrequency, (p, v) => { p.MeasurementViewModel.UpperCutoffFrequency = v; });
            AddParam<double>("Measurement.LowerCutoffFrequency", p => p.MeasurementViewModel.LowerCutoffFrequency, (p, v) => { p.MeasurementViewModel.LowerCutoffFrequency = v; });

            // The list of offered time windows comes from GetTimeWindowList, while the setter
            // looks the chosen name up in AvailableTimeWindows by DisplayName.
            AddSelectionParam("Measurement.TimeWindow", p => p.MeasurementViewModel.SelectedTimeWindow.DisplayName, (p, v) => { p.MeasurementViewModel.SelectedTimeWindow = p.MeasurementViewModel.AvailableTimeWindows.First(x => x.DisplayName == v); }, p => GetTimeWindowList());
        }
        /// <summary>
        /// Always registers the SelectedAnalysis choice. The other entries depend on the allowed
        /// types: five order slots for order analysis, three settings for the peak filter group,
        /// and sixteen band range bounds when band or energy-in-band analysis is allowed. An enum
        /// value round-trips as its name: the getter calls ToString, the setter calls Enum.Parse,
        /// and the list comes from GetValidAnalysisList.
        /// </summary>
        protected virtual void InitAnalysis(AbstractAnalysisViewModel avm, string Prefix)
        {
            AddSelectionParam(Prefix + ".SelectedAnalysis", p => avm.SelectedAnalysis.ToString(), (p, v) => { avm.SelectedAnalysis = GetAnalysis(avm, v); }, p => GetValidAnalysisList(avm));

            if (HasAnalysisType(avm, AnalysisEnum.OrderAnalysis.ToString()))
            {
                // Each of the slots Na to Ne shows its order through Value.ToString(), takes a
                // string that GetOrder maps back to an Order, and offers the strings built by
                // OrderList.
                AddSelectionParam(Prefix + ".Na", p => avm.Na.Value.ToString(), (p, v) => { avm.Na = GetOrder(avm, v); }, p => OrderList(avm));
                AddSelectionParam(Prefix + ".Nb", p => avm.Nb.Value.ToString(), (p, v) => { avm.Nb = GetOrder(avm, v); }, p => OrderList(avm));
                AddSelectionParam(Prefix + ".Nc", p => avm.Nc.Value.ToString(), (p, v) => { avm.Nc = GetOrder(avm, v); }, p => OrderList(avm));
                AddSelectionParam(Prefix + ".Nd", p => avm.Nd.Value.ToString(), (p, v) => { avm.Nd = GetOrder(avm, v); }, p => OrderList(avm));
                AddSelectionParam(Prefix + ".Ne", p => avm.Ne.Value.ToString(), (p, v) => { avm.Ne = GetOrder(avm, v); }, p => OrderList(avm));
            }

            if (HasAnalysisType(avm, AnalysisEnum.PeakVueAnalysis.ToString()))
            {
                AddParam<PeakVueFilterEnum>(Prefix + ".SelectedPeakVueFilter", p => avm.SelectedPeakVueFilter, (p, v) => { avm.SelectedPeakVueFilter = v; });
                AddParam<bool>(Prefix + ".UsePeakVueWaveform", p => avm.UsePeakVueWaveform, (p, v) => { avm.UsePeakVueWaveform = v; });
                AddParam<double>(Prefix + ".PeakVueMeasuringRange", p => avm.PeakVueMeasuringRange, (p, v) => { avm.PeakVueMeasuringRange = v; });
            }

            // One set of sixteen range keys serves both band types, so they are registered once
            // even when both types are allowed.
            if (HasAnalysisType(avm, AnalysisEnum.BandAnalysis.ToString()) || HasAnalysisType(avm, AnalysisEnum.EnergyInBandAnalysis.ToString()))
            {
                AddParam<float>(Prefix + ".Band1RangeMax", p => avm.Band1RangeMax, (p, v) => { avm.Band1RangeMax = v; });
                AddParam<float>(Prefix + ".Band1RangeMin", p => avm.Band1RangeMin, (p, v) => { avm.Band1RangeMin = v; });
                AddParam<float>(Prefix + ".Band2RangeMax", p => avm.Band2RangeMax, (p, v) => { avm.Band2RangeMax = v; });
                AddParam<float>(Prefix + ".Band2RangeMin", p => avm.Band2RangeMin, (p, v) => { avm.Band2RangeMin = v; });
                AddParam<float>(Prefix + ".Band3RangeMax", p => avm.Band3RangeMax, (p, v) => { avm.Band3RangeMax = v; });
                AddParam<float>(Prefix + ".Band3RangeMin", p => avm.Band3RangeMin, (p, v) => { avm.Band3RangeMin = v; });
                AddParam<float>(Prefix + ".Band4RangeMax", p => avm.Band4RangeMax, (p, v) => { avm.Band4RangeMax = v; });
                AddParam<float>(Prefix + ".Band4RangeMin", p => avm.Band4RangeMin, (p, v) => { avm.Band4RangeMin = v; });
                AddParam<float>(Prefix + ".Band5RangeMax", p => avm.Band5RangeMax, (p, v) => { avm.Band5RangeMax = v; });
                AddParam<float>(Prefix + ".Band5RangeMin", p => avm.Band5RangeMin, (p, v) => { avm.Band5RangeMin = v; });
                AddParam<float>(Prefix + ".Band6RangeMax", p => avm.Band6RangeMax, (p, v) => { avm.Band6RangeMax = v; });
                AddParam<float>(Prefix + ".Band6RangeMin", p => avm.Band6RangeMin, (p, v) => { avm.Band6RangeMin = v; });
                AddParam<float>(Prefix + ".Band7RangeMax", p => avm.Band7RangeMax, (p, v) => { avm.Band7RangeMax = v; });
                AddParam<float>(Prefix + ".Band7RangeMin", p => avm.Band7RangeMin, (p, v) => { avm.Band7RangeMin = v; });
                AddParam<float>(Prefix + ".Band8RangeMax", p => avm.Band8RangeMax, (p, v) => { avm.Band8RangeMax = v; });
                AddParam<float>(Prefix + ".Band8RangeMin", p => avm.Band8RangeMin, (p, v) => { avm.Band8RangeMin = v; });
            }
        }

        /// <summary>
        /// Registers an analysis group only when HasValidAnalysis holds, so an analysis limited to
        /// Inactive adds no "Analysis n" entries. The null-conditionals let a missing profile or
        /// measurement view model yield a null analysis here.
        /// </summary>
        private void InitAnalysisParameters()
        {
            //First analysis
            DixonAnalysisViewModel first_analysis = wrappedProfile?.MeasurementViewModel?.AnalysisViewModel1;
            if (HasValidAnalysis(first_analysis))
                InitAnalysis(first_analysis, "Analysis 1");

            //Second analysis
            DixonAnalysisViewModel second_analysis = wrappedProfile?.MeasurementViewModel?.AnalysisViewModel2;
            if (HasValidAnalysis(second_analysis))
                InitAnalysis(second_analysis, "Analysis 2");
        }

        /// <summary>
        /// Unlike InitAnalysisParameters, this has no HasValidAnalysis check. An inactive-only
        /// analysis still adds nothing, because InitAnalysisAlarmLimits finds none of its four
        /// types in the list. Analysis 1 pairs with DigitalOut1 and analysis 2 with DigitalOut2.
        /// </summary>
        private void InitAnalysisOutputParameters()
        {
            //First analysis
            DixonAnalysisViewModel first_analysis = wrappedProfile?.MeasurementViewModel?.AnalysisViewModel1;
            DigitalOutputViewModel first_do = wrappedProfile?.DigitalOut1;
            InitAnalysisAlarmLimits(first_analysis, first_do, "Alarm limit 01");

            //Second analysis
            DixonAnalysisViewModel second_analysis = wrappedProfile?.MeasurementViewModel?.AnalysisViewModel2;
            DigitalOutputViewModel second_do = wrappedProfile?.DigitalOut2;
            InitAnalysisAlarmLimits(second_analysis, second_do, "Alarm limit 02");
        }

        /// <summary>
        /// The analysis argument is not used. Enum.Parse is case-sensitive here, throws
        /// ArgumentException for an unknown name, and also accepts a numeric string.
        /// </summary>
        protected AnalysisEnum GetAnalysis(AbstractAnalysisViewModel analysis, string name)
        {
            return (AnalysisEnum)Enum.Parse(typeof(AnalysisEnum), name);
        }

        /// <summary>
        /// ValidAnalysis holds an anchored alternation of enum numbers. Trimming strips every
        /// leading '^' and '(' and every trailing ')' and '$', then the rest is split on '|'.
        /// Example: "^(0|3)$" becomes "0|3", then {"0","3"}, and then the names of AnalysisEnum
        /// values 0 and 3.
        /// </summary>
        protected string[] GetValidAnalysisList(AbstractAnalysisViewModel analysis)
        {
            List<string> lst = new List<string>();
            string[] splittedvalues = analysis.ValidAnalysis.TrimStart('^', '(').TrimEnd(')', '$').Split('|');
            foreach (var s in splittedvalues)
            {
                // Blank pieces, such as those produced by an empty string or a doubled "||", are
                // skipped rather than converted.
                if (!string.IsNullOrWhiteSpace(s))
                {
                    // Convert.ToInt16 throws on text that is not a number. Enum.GetName returns
                    // null for a number with no member, which then enters the list as a null
                    // entry.
                    lst.Add(Enum.GetName(typeof(AnalysisEnum), Convert.ToInt16(s)));
                }
            }

            return lst.ToArray();
        }

        /// <summary>
        /// Re-parses ValidAnalysis on every call, so the result reflects the pattern at the time of
        /// the call.
        /// </summary>
        protected bool HasAnalysisType(AbstractAnalysisViewModel analysis, string type)
        {
            return GetValidAnalysisList(analysis).Contains(type);
        }

        /// <summary>
        /// Returns false only when exactly one type is allowed and that type is Inactive. An empty
        /// list returns true, and so does any list of two or more types, even if one of them is
        /// Inactive.
        /// </summary>
        protected bool HasValidAnalysis(AbstractAnalysisViewModel analysis)
        {
            string[] available_analysis =  GetValidAnalysisList(analysis);

            if (available_analysis.Length == 1)
                return !available_analysis[0].Equals(AnalysisEnum.Inactive.ToString());

            return true;
        }


        /// <summary>
        /// Inverts OrderList. The reserved strings "Disabled", "1/2" and "1/3" map to Value 0, -1
        /// and -2, and any other string is parsed with Convert.ToSingle and matched exactly. The
        /// search covers OrdersInclDisabled, so "Disabled" can be set although OrderList, which
        /// reads Orders, may not offer it. First throws when nothing matches, and Convert.ToSingle
        /// throws on text that is not a number.
        /// </summary>
        protected Order GetOrder(AbstractAnalysisViewModel analysis, string name)
        {
            if (name.Equals("Disabled")) return analysis.OrdersInclDisabled.First(x => x.Value == 0);
            if (name.Equals("1/2")) return analysis.OrdersInclDisabled.First(x => x.Value == -1);
            if (name.Equals("1/3")) return analysis.OrdersInclDisabled.First(x => x.Value == -2);

            return analysis.OrdersInclDisabled.First(x => x.Value == Convert.ToSingle(name));
        }

        /// <summary>
        /// Builds the display strings from Orders, in collection order. The switch uses
        /// (int)x.Value, so -2 lists as "1/3", -1 as "1/2", and all other values list as their
        /// ToString text, for example 2 lists as "2".
        /// </summary>
        protected string[] OrderList(AbstractAnalysisViewModel analysis)
        {
            List<string> lst = new List<string>();
            foreach (var x in analysis.Orders)
            {
                switch((int)x.Value)
                {
                    case -2: lst.Add("1/3");  break;
                    case -1: lst.Add("1/2"); break;
                    default: lst.Add(x.Value.ToString()); break;
                }
            }

            return lst.ToArray();
        }

        /// <summary>
        /// Registers the run-up and run-down settings under the "Run-up/run-down" prefix through
        /// the inherited InitRunUpRunDownVM.
        /// </summary>
        private void InitRunUpRunDownParameters()
        {
            InitRunUpRunDownVM(wrappedProfile.MeasurementViewModel.RunUpDownViewModel, "Run-up/run-down");
        }

        /// <summary>
        /// Registers every group in a fixed sequence. Alarm limits, including the ReplaceParam
        /// entries of InitMultiThresholdVM, come after the basic and input groups. The
        /// analysis-dependent output limits follow the analysis groups, and run-up and run-down are
        /// registered last.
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

            InitRunUpRunDownParameters();                                                               
        }

        /// <summary>
        /// Calls SetCustomSettings with true on both current outputs and the measurement view
        /// model. The anchored patterns "^Output$" and "^Measurement$" match only those exact
        /// words.
        /// </summary>
        protected override void SetDefaults(DixonProfileModule.ProfileDixon.SMax.AbstractDixonSMaxProfile profile)
        {
            profile.CurrentOut1.SetCustomSettings(@"^Output$", true);
            profile.CurrentOut2.SetCustomSettings(@"^Output$", true);
            profile.MeasurementViewModel.SetCustomSettings(@"^Measurement$", true);
        }

  
    }

}
