/*
 * Exposes the settings of a two-input absolute shaft vibration profile as a flat set of named
 * parameters. Each parameter is registered through AddParam or AddSelectionParam with a getter
 * delegate and a setter delegate. InitParameter runs a fixed sequence of Init steps, and each step
 * adds keys of the form "prefix.Name" for one area: basic, inputs, alarm limits, measurement,
 * analysis, analysis outputs, analog outputs and digital outputs. Selection parameters carry a
 * string value plus a function listing the allowed strings, and their setters map the chosen
 * string back to an object, an enum value or an order. Which analysis and limit keys exist depends
 * on each analysis view model's valid-analysis string at the moment InitParameter runs.
 */
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using DixonProfileModule.ProfileDixon.Linearization;
using RemotingModule.ProfileWrappers.Abstracts;
using System;
using System.Collections.Generic;
using System.Linq;
using BrinoLia.ProfileDixon.AbsoluteShaftVibration;

namespace RemotingModule.ProfileWrappers
{
    /// <summary>
    /// Binds a Dixon2AbsoluteShaftVibrationProfile to the generic wrapper base, which supplies the
    /// registration helpers and the shared Init methods used below.
    /// </summary>
    public class Dixon2AbsoluteShaftVibrationProfileWrapper : AbstractDixonUMProfileWrapper<Dixon2AbsoluteShaftVibrationProfile>
    {
        /// <summary>
        /// The profile is handed to the base class, and the methods here reach it through
        /// wrappedProfile.
        /// </summary>
        public Dixon2AbsoluteShaftVibrationProfileWrapper(Dixon2AbsoluteShaftVibrationProfile profile) : base(profile)
        {
        }

        /// <summary>
        /// The two labels become key prefixes, so renaming them changes the parameter keys seen by
        /// callers.
        /// </summary>
        protected virtual void InitAnalogInputParameters()
        {
            InitSensorInput(wrappedProfile.Input1, "Input 1");
            InitSensorInput(wrappedProfile.Input2, "Input 2");
        }

        /// <summary>
        /// The third argument, true, is passed the same way for both current outputs.
        /// </summary>
        private void InitAnalogOutputParameters()
        {
            InitCurrentOutput(wrappedProfile.CurrentOut1, "Current output 1", true);
            InitCurrentOutput(wrappedProfile.CurrentOut2, "Current output 2", true);
        }

        protected virtual void InitBasicParameters()
        {
            InitBasic(wrappedProfile.BasicModel, true);
        }

        /// <summary>
        /// All digital input pins are registered in one call to the base helper.
        /// </summary>
        protected virtual void InitDigitalInputParameters()
        {
            InitDigitalInput(wrappedProfile.DigitalInPins, true);
        }
        /// <summary>
        /// Registers seven threshold keys under the given prefix. The lambdas ignore p and act on
        /// the subpart instance captured here, so they keep pointing at that instance even if the
        /// profile later holds a different one.
        /// </summary>
        private void InitCommonSimpleThresholdVM(MultiThresholdDigitalOutputSubpartViewModel stvm, string prefix)
        {
            AddParam<bool>($"{prefix}.LimitSuppressionEnabled", p => stvm.LimitSuppressionEnabled, (p, v) => stvm.LimitSuppressionEnabled = v);
            AddParam<float>($"{prefix}.AlertDelay", p => stvm.AlertDelayTime, (p, v) => stvm.AlertDelayTime = v);
            AddParam<float>($"{prefix}.DangerDelay", p => stvm.DangerDelayTime, (p, v) => stvm.DangerDelayTime = v);
            AddParam<float>($"{prefix}.Hysteresis", p => stvm.Hysteresis, (p, v) => stvm.Hysteresis = v);
            AddParam<float>($"{prefix}.MultiplierValue", p => stvm.MultiplierValue, (p, v) => stvm.MultiplierValue = v);
            AddParam<bool>($"{prefix}.EnableLatching", p => stvm.EnableLatching, (p, v) => stvm.EnableLatching = v);
            AddParam<bool>($"{prefix}.FunctionEnabled", p => stvm.FunctionEnabled, (p, v) => stvm.FunctionEnabled = v);
        }

        /// <summary>
        /// Registers the multi-threshold subpart of a digital output under the given prefix, using
        /// the common threshold key set.
        /// </summary>
        private void InitDigitalOutput(DixonProfileModule.ProfileDixon.DigitalOutputViewModel dvm, string prefix)
        {
            InitCommonSimpleThresholdVM(dvm.getMultiThresholdViewModel(), prefix);
        }

        /// <summary>
        /// Only DigitalOut2 gets gap-voltage limits. They share the "Alarm limit 02" prefix with
        /// its threshold keys, and their Gap-prefixed names keep the keys distinct.
        /// </summary>
        protected virtual void InitAlarmLimitsParameters()
        {
            InitMultiThresholdVM(wrappedProfile.DigitalOut1.getMultiThresholdViewModel(), "Alarm limit 01", false);
            InitMultiThresholdVM(wrappedProfile.DigitalOut2.getMultiThresholdViewModel(), "Alarm limit 02", false);
            InitGapLimits(wrappedProfile.DigitalOut2.getGapVoltageViewModel(), "Alarm limit 02");
        }

        /// <summary>
        /// Registers the gap-voltage limits: suppression, monitoring enable, lower and upper alert
        /// and danger voltages, and one hysteresis.
        /// </summary>
        private void InitGapLimits(GapVoltageDigitalOutputSubpartViewModel gvvm, string prefix)
        {
            AddParam<bool>($"{prefix}.GapLimitSuppressionEnabled", p => gvvm.LimitSuppressionEnabled, (p, v) => gvvm.LimitSuppressionEnabled = v);
            AddParam<bool>($"{prefix}.GapMonitoringEnabled", p => gvvm.FunctionEnabled, (p, v) => gvvm.FunctionEnabled = v);
            AddParam<float>($"{prefix}.GapLowerAlertLimit", p => gvvm.LowerAlertGapVoltageTreshold, (p, v) => gvvm.LowerAlertGapVoltageTreshold = v);
            AddParam<float>($"{prefix}.GapLowerDangerLimit", p => gvvm.LowerDangerGapVoltageTreshold, (p, v) => gvvm.LowerDangerGapVoltageTreshold = v);
            AddParam<float>($"{prefix}.GapUpperAlertLimit", p => gvvm.UpperAlertGapVoltageTreshold, (p, v) => gvvm.UpperAlertGapVoltageTreshold = v);
            AddParam<float>($"{prefix}.GapUpperDangerLimit", p => gvvm.UpperDangerGapVoltageTreshold, (p, v) => gvvm.UpperDangerGapVoltageTreshold = v);
            AddParam<float>($"{prefix}.GapHysteresis", p => gvvm.Hysteresis, (p, v) => gvvm.Hysteresis = v);
        }

        /// <summary>
        /// The mapping object is passed to all four steps, so the measurement, analysis and gap
        /// outputs and the final mapping keys all read and write the same mapping.
        /// </summary>
        protected virtual void InitDigitalOutputsParameters()
        {
            InitCombinedMeasurementDigitalOutputs(wrappedProfile.DigitalOutputMapping);
            InitCombinedAnalysisDigitalOutputs(wrappedProfile.DigitalOutputMapping);
            // Gap digital outputs are registered for channel 2 only, which matches the gap limits
            // registered on DigitalOut2.
            InitGapDigitalOutputs(wrappedProfile?.Measurement.Channel2Parts, wrappedProfile.DigitalOutputMapping, CommonDeviceInterface.Profile.ChannelEnum.Channel2);
            InitDigitalOutputMapping(wrappedProfile.DigitalOutputMapping);
        }

        /// <summary>
        /// Unlike the subpart methods, these lambdas go through p, so every access resolves
        /// Measurement on the profile passed in at that time.
        /// </summary>
        private void InitMeasurementParameters()
        {
            // The allowed list comes from AvailableEvaluations of the concrete measurement type.
            // The setter picks the first entry whose DisplayName matches, so duplicate names
            // resolve to the first one, and an unknown name makes First throw
            // InvalidOperationException.
            AddSelectionParam($"Measurement.SelectedEvaluation", p => p.Measurement.SelectedEvaluation.DisplayName,
                (p, v) => p.Measurement.SelectedEvaluation = (p.Measurement as Dixon2AbsoluteShaftVibrationMeasurementViewModel).AvailableEvaluations.First(x => x.DisplayName == v),
                p => (p.Measurement as Dixon2AbsoluteShaftVibrationMeasurementViewModel).AvailableEvaluations.Select(x => x.DisplayName).ToArray());
            // Key sources follow the same display-name round trip as evaluations, but they are
            // read from KeySources on the base measurement type.
            AddSelectionParam($"Measurement.SelectedKeySource", p => p.Measurement.SelectedKeySource.DisplayName, (p, v) => p.Measurement.SelectedKeySource = p.Measurement.KeySources.First(x => x.DisplayName == v), p => p.Measurement.KeySources.Select(x => x.DisplayName).ToArray());
            AddParam<string>("Measurement.PointId", p => p.Measurement.PointId, (p, v) => p.Measurement.PointId = v);
            AddParam<double>("Measurement.MeasuringRange", p => p.Measurement.MeasuringRange, (p, v) => p.Measurement.MeasuringRange = v);
            AddParam<double>("Measurement.NominalSpeed", p => p.Measurement.NominalSpeed, (p, v) => p.Measurement.NominalSpeed = v);
            AddParam<double>("Measurement.SubSpeed", p => p.Measurement.SubSpeed, (p, v) => p.Measurement.SubSpeed = v);
            AddParam<double>("Measurement.OverSpeed", p => p.Measurement.OverSpeed, (p, v) => p.Measurement.OverSpeed = v);
            AddParam<double>("Measurement.SpeedTolerance", p => p.Measurement.SpeedTolerance, (p, v) => p.Measurement.SpeedTolerance = v);
            AddParam<short>("Measurement.RotationsPerCycleStationary", p => p.Measurement.RotationsPerCycleStationary, (p, v) => p.Measurement.RotationsPerCycleStationary = v);
            AddParam<short>("Measurement.RotationsPerCycleInstationary", p => p.Measurement.RotationsPerCycleInstationary, (p, v) => p.Measurement.RotationsPerCycleInstationary = v);
            AddParam<double>("Measurement.Sensor1Damping", p => p.Measurement.Sensor1Damping, (p, v) => p.Measurement.Sensor1Damping = v);
            AddParam<double>("Measurement.Sensor1CutoffFrequency", p => p.Measurement.Sensor1CutoffFrequency, (p, v) => p.Measurement.Sensor1CutoffFrequency = v);
        }



        /// <summary>
        /// Registration follows this order. Analysis keys are added before analysis-output keys,
        /// and both check the valid-analysis list only now, so a later change of analysis type does
        /// not add or remove keys.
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

        /// <summary>
        /// Registers the analysis selection and, depending on which analysis types the view model
        /// lists as valid, the order keys Na to Ne and the eight band ranges.
        /// </summary>
        private void InitAnalysis(AbstractAnalysisViewModel avm, string Prefix)
        {
            // The value shown is the enum name, and the allowed list is built from the
            // ValidAnalysis string, so a selection is offered only among types that are listed
            // there.
            AddSelectionParam($"{Prefix}.SelectedAnalysis", p => avm.SelectedAnalysis.ToString(), (p, v) => avm.SelectedAnalysis = GetAnalysis(avm, v), p => GetValidAnalysisList(avm));
            // The five order keys exist only when OrderAnalysis is among the valid types. Each one
            // offers the same list from OrderList.
            if (HasAnalysisType(avm, AnalysisEnum.OrderAnalysis.ToString()))
            {
                AddSelectionParam($"{Prefix}.Na", p => avm.Na.Value.ToString(), (p, v) => avm.Na = GetOrder(avm, v), p => OrderList(avm));
                AddSelectionParam($"{Prefix}.Nb", p => avm.Nb.Value.ToString(), (p, v) => avm.Nb = GetOrder(avm, v), p => OrderList(avm));
                AddSelectionParam($"{Prefix}.Nc", p => avm.Nc.Value.ToString(), (p, v) => avm.Nc = GetOrder(avm, v), p => OrderList(avm));
                AddSelectionParam($"{Prefix}.Nd", p => avm.Nd.Value.ToString(), (p, v) => avm.Nd = GetOrder(avm, v), p => OrderList(avm));
                AddSelectionParam($"{Prefix}.Ne", p => avm.Ne.Value.ToString(), (p, v) => avm.Ne = GetOrder(avm, v), p => OrderList(avm));
            }
            // Band analysis and energy-in-band analysis share one set of range keys, so the keys
            // are registered once if either type is valid.
            if (HasAnalysisType(avm, AnalysisEnum.BandAnalysis.ToString()) || HasAnalysisType(avm, AnalysisEnum.EnergyInBandAnalysis.ToString()))
            {
                AddParam<float>($"{Prefix}.Band1RangeMax", p => avm.Band1RangeMax, (p, v) => avm.Band1RangeMax = v);
                AddParam<float>($"{Prefix}.Band1RangeMin", p => avm.Band1RangeMin, (p, v) => avm.Band1RangeMin = v);
                AddParam<float>($"{Prefix}.Band2RangeMax", p => avm.Band2RangeMax, (p, v) => avm.Band2RangeMax = v);
                AddParam<float>($"{Prefix}.Band2RangeMin", p => avm.Band2RangeMin, (p, v) => avm.Band2RangeMin = v);
                AddParam<float>($"{Prefix}.Band3RangeMax", p => avm.Band3RangeMax, (p, v) => avm.Band3RangeMax = v);
                AddParam<float>($"{Prefix}.Band3RangeMin", p => avm.Band3RangeMin, (p, v) => avm.Band3RangeMin = v);
                AddParam<float>($"{Prefix}.Band4RangeMax", p => avm.Band4RangeMax, (p, v) => avm.Band4RangeMax = v);
                AddParam<float>($"{Prefix}.Band4RangeMin", p => avm.Band4RangeMin, (p, v) => avm.Band4RangeMin = v);
                AddParam<float>($"{Prefix}.Band5RangeMax", p => avm.Band5RangeMax, (p, v) => avm.Band5RangeMax = v);
                AddParam<float>($"{Prefix}.Band5RangeMin", p => avm.Band5RangeMin, (p, v) => avm.Band5RangeMin = v);
                AddParam<float>($"{Prefix}.Band6RangeMax", p => avm.Band6RangeMax, (p, v) => avm.Band6RangeMax = v);
                AddParam<float>($"{Prefix}.Band6RangeMin", p => avm.Band6RangeMin, (p, v) => avm.Band6RangeMin = v);
                AddParam<float>($"{Prefix}.Band7RangeMax", p => avm.Band7RangeMax, (p, v) => avm.Band7RangeMax = v);
                AddParam<float>($"{Prefix}.Band7RangeMin", p => avm.Band7RangeMin, (p, v) => avm.Band7RangeMin = v);
                AddParam<float>($"{Prefix}.Band8RangeMax", p => avm.Band8RangeMax, (p, v) => avm.Band8RangeMax = v);
                AddParam<float>($"{Prefix}.Band8RangeMin", p => avm.Band8RangeMin, (p, v) => avm.Band8RangeMin = v);
            }
        }
        /// <summary>
        /// The ?. chains give null when the profile or its measurement is missing, and that null is
        /// then passed on to HasValidAnalysis.
        /// </summary>
        private void InitAnalysisParameters()
        {
            var dixAnalysis1 = wrappedProfile?.Measurement?.AnalysisViewModel1;
            // An analysis whose only valid type is Inactive gets no keys at all.
            if (HasValidAnalysis(dixAnalysis1))
                InitAnalysis(dixAnalysis1, "Analysis 1");
            var dixAnalysis2 = wrappedProfile?.Measurement?.AnalysisViewModel2;
            if (HasValidAnalysis(dixAnalysis2))
                InitAnalysis(dixAnalysis2, "Analysis 2");
        }

        /// <summary>
        /// Pairs analysis 1 with DigitalOut1 and analysis 2 with DigitalOut2. The prefixes match
        /// those used in InitAlarmLimitsParameters, so each output's limit keys share one
        /// namespace.
        /// </summary>
        private void InitAnalysisOutputParameters()
        {
            var dixAnalysis1 = wrappedProfile?.Measurement?.AnalysisViewModel1;
            var dixDigitalOut1 = wrappedProfile?.DigitalOut1;
            InitAnalysisAlarmLimits(dixAnalysis1, dixDigitalOut1, "Alarm limit 01");
            var dixAnalysis2 = wrappedProfile?.Measurement?.AnalysisViewModel2;
            var dixDigitalOut2 = wrappedProfile?.DigitalOut2;
            InitAnalysisAlarmLimits(dixAnalysis2, dixDigitalOut2, "Alarm limit 02");
        }

        /// <summary>
        /// Each check is independent, so a view model with several valid types gets every matching
        /// limit set. For example, one listing both BandAnalysis and OrderAnalysis registers band
        /// limits and peak/phase limits under the same prefix.
        /// </summary>
        protected virtual void InitAnalysisAlarmLimits(AbstractAnalysisViewModel vma, DigitalOutputViewModel dma, string prefix)
        {
            if (HasAnalysisType(vma, AnalysisEnum.PeakVueAnalysis.ToString()))
                InitPeakVueLimits(dma.getPeakVueLimitsViewModel(), prefix);
            if (HasAnalysisType(vma, AnalysisEnum.BandAnalysis.ToString()))
                InitBandLimits(dma.getBandLimitsViewModel(), prefix);
            if (HasAnalysisType(vma, AnalysisEnum.EnergyInBandAnalysis.ToString()))
                InitEnergyInBandLimits(dma.getEnergyInBandLimitsViewModel(), prefix);
            if (HasAnalysisType(vma, AnalysisEnum.OrderAnalysis.ToString()))
                InitPeakPhaseLimits(dma.getPeakPhaseViewModel(), prefix);
        }

        /// <summary>
        /// Adds four PeakVue keys: suppression, monitoring enable, and one alert and one danger
        /// limit.
        /// </summary>
        private void InitPeakVueLimits(PeakVueLimitsDigitalOutputSubpartViewModel pl, string prefix)
        {
            AddParam<bool>($"{prefix}.PeakVueLimitSuppressionEnabled", 
                p => pl.LimitSuppressionEnabled, (p, v) => pl.LimitSuppressionEnabled = v);
            AddParam<bool>($"{prefix}.PeakVueMonitoringEnabled", 
                p => pl.FunctionEnabled, (p, v) => pl.FunctionEnabled = v);
            AddParam<float>($"{prefix}.PeakVueAlertLimit", 
                p => pl.AlertLimit, (p, v) => pl.AlertLimit = v);
            AddParam<float>($"{prefix}.PeakVueDangerLimit", 
                p => pl.DangerLimit, (p, v) => pl.DangerLimit = v);
        }

        /// <summary>
        /// Registers suppression, monitoring enable and an alert and danger limit for each of the
        /// eight bands. The band ranges themselves are registered in InitAnalysis.
        /// </summary>
        private void InitBandLimits(BandLimitsDigitalOutputSubpartViewModel bl, string prefix)
        {
            AddParam<bool>($"{prefix}.BandLimitSuppressionEnabled", p => bl.LimitSuppressionEnabled, (p, v) => bl.LimitSuppressionEnabled = v);
            AddParam<bool>($"{prefix}.BandMonitoringEnabled", p => bl.FunctionEnabled, (p, v) => bl.FunctionEnabled = v);
            AddParam<float>($"{prefix}.Band1AlertLimit", p => bl.Band1AlertLimit, (p, v) => bl.Band1AlertLimit = v);
            AddParam<float>($"{prefix}.Band2AlertLimit", p => bl.Band2AlertLimit, (p, v) => bl.Band2AlertLimit = v);
            AddParam<float>($"{prefix}.Band3AlertLimit", p => bl.Band3AlertLimit, (p, v) => bl.Band3AlertLimit = v);
            AddParam<float>($"{prefix}.Band4AlertLimit", p => bl.Band4AlertLimit, (p, v) => bl.Band4AlertLimit = v);
            AddParam<float>($"{prefix}.Band5AlertLimit", p => bl.Band5AlertLimit, (p, v) => bl.Band5AlertLimit = v);
            AddParam<float>($"{prefix}.Band6AlertLimit", p => bl.Band6AlertLimit, (p, v) => bl.Band6AlertLimit = v);
            AddParam<float>($"{prefix}.Band7AlertLimit", p => bl.Band7AlertLimit, (p, v) => bl.Band7AlertLimit = v);
            AddParam<float>($"{prefix}.Band8AlertLimit", p => bl.Band8AlertLimit, (p, v) => bl.Band8AlertLimit = v);

            AddParam<float>($"{prefix}.Band1DangerLimit", p => bl.Band1DangerLimit, (p, v) => bl.Band1DangerLimit = v);
            AddParam<float>($"{prefix}.Band2DangerLimit", p => bl.Band2DangerLimit, (p, v) => bl.Band2DangerLimit = v);
            AddParam<float>($"{prefix}.Band3DangerLimit", p => bl.Band3DangerLimit, (p, v) => bl.Band3DangerLimit = v);
            AddParam<float>($"{prefix}.Band4DangerLimit", p => bl.Band4DangerLimit, (p, v) => bl.Band4DangerLimit = v);
            AddParam<float>($"{prefix}.Band5DangerLimit", p => bl.Band5DangerLimit, (p, v) => bl.Band5DangerLimit = v);
            AddParam<float>($"{prefix}.Band6DangerLimit", p => bl.Band6DangerLimit, (p, v) => bl.Band6DangerLimit = v);
            AddParam<float>($"{prefix}.Band7DangerLimit", p => bl.Band7DangerLimit, (p, v) => bl.Band7DangerLimit = v);
            AddParam<float>($"{prefix}.Band8DangerLimit", p => bl.Band8DangerLimit, (p, v) => bl.Band8DangerLimit = v);
        }

        /// <summary>
        /// Same layout as the band limits, with EnergyInBand-prefixed key names so both sets can
        /// coexist under one prefix.
        /// </summary>
        private void InitEnergyInBandLimits(EnergyInBandLimitsDigitalOutputSubpartViewModel ebvm, string prefix)
        {
            AddParam<bool>($"{prefix}.EnergyInBandLimitSuppressionEnabled", p => ebvm.LimitSuppressionEnabled, (p, v) => ebvm.LimitSuppressionEnabled = v);
            AddParam<bool>($"{prefix}.EnergyInBandMonitoringEnabled", p => ebvm.FunctionEnabled, (p, v) => ebvm.FunctionEnabled = v);
            AddParam<float>($"{prefix}.EnergyInBand1AlertLimit", p => ebvm.Band1AlertLimit, (p, v) => ebvm.Band1AlertLimit = v);
            AddParam<float>($"{prefix}.EnergyInBand2AlertLimit", p => ebvm.Band2AlertLimit, (p, v) => ebvm.Band2AlertLimit = v);
            AddParam<float>($"{prefix}.EnergyInBand3AlertLimit", p => ebvm.Band3AlertLimit, (p, v) => ebvm.Band3AlertLimit = v);
            AddParam<float>($"{prefix}.EnergyInBand4AlertLimit", p => ebvm.Band4AlertLimit, (p, v) => ebvm.Band4AlertLimit = v);
            AddParam<float>($"{prefix}.EnergyInBand5AlertLimit", p => ebvm.Band5AlertLimit, (p, v) => ebvm.Band5AlertLimit = v);
            AddParam<float>($"{prefix}.EnergyInBand6AlertLimit", p => ebvm.Band6AlertLimit, (p, v) => ebvm.Band6AlertLimit = v);
            AddParam<float>($"{prefix}.EnergyInBand7AlertLimit", p => ebvm.Band7AlertLimit, (p, v) => ebvm.Band7AlertLimit = v);
            AddParam<float>($"{prefix}.EnergyInBand8AlertLimit", p => ebvm.Band8AlertLimit, (p, v) => ebvm.Band8AlertLimit = v);

            AddParam<float>($"{prefix}.EnergyInBand1DangerLimit", p => ebvm.Band1DangerLimit, (p, v) => ebvm.Band1DangerLimit = v);
            AddParam<float>($"{prefix}.EnergyInBand2DangerLimit", p => ebvm.Band2DangerLimit, (p, v) => ebvm.Band2DangerLimit = v);
            AddParam<float>($"{prefix}.EnergyInBand3DangerLimit", p => ebvm.Band3DangerLimit, (p, v) => ebvm.Band3DangerLimit = v);
            AddParam<float>($"{prefix}.EnergyInBand4DangerLimit", p => ebvm.Band4DangerLimit, (p, v) => ebvm.Band4DangerLimit = v);
            AddParam<float>($"{prefix}.EnergyInBand5DangerLimit", p => ebvm.Band5DangerLimit, (p, v) => ebvm.Band5DangerLimit = v);
            AddParam<float>($"{prefix}.EnergyInBand6DangerLimit", p => ebvm.Band6DangerLimit, (p, v) => ebvm.Band6DangerLimit = v);
            AddParam<float>($"{prefix}.EnergyInBand7DangerLimit", p => ebvm.Band7DangerLimit, (p, v) => ebvm.Band7DangerLimit = v);
            AddParam<float>($"{prefix}.EnergyInBand8DangerLimit", p => ebvm.Band8DangerLimit, (p, v) => ebvm.Band8DangerLimit = v);
        }

        /// <summary>
        /// Two order selections plus alert, danger and hysteresis values for two peaks and two
        /// phases. The phase values also have a baseline.
        /// </summary>
        private void InitPeakPhaseLimits(PeakPhaseDigitalOutputSubpartViewModel ppvm, string prefix)
        {
            // Both selections use OrderNameId as the string form and draw from the same
            // AvailableOrders list, so both can name the same order.
            AddSelectionParam($"{prefix}.SelectedOrder1", p => ppvm.SelectedOrder1.OrderNameId, (p, v) => ppvm.SelectedOrder1 = GetPeakPhase_SelectedOrder(ppvm, v), p => GetPeakPhase_SelectedOrderList(ppvm));
            AddSelectionParam($"{prefix}.SelectedOrder2", p => ppvm.SelectedOrder2.OrderNameId, (p, v) => ppvm.SelectedOrder2 = GetPeakPhase_SelectedOrder(ppvm, v), p => GetPeakPhase_SelectedOrderList(ppvm));

            AddParam<bool>($"{prefix}.PeakPhaseLimitSuppressionEnabled", p => ppvm.LimitSuppressionEnabled, (p, v) => ppvm.LimitSuppressionEnabled = v);
            AddParam<bool>($"{prefix}.PeakPhaseMonitoringEnabled", p => ppvm.FunctionEnabled, (p, v) => ppvm.FunctionEnabled = v);

            AddParam<double>($"{prefix}.Peak1AlertThreshold", p => ppvm.Peak1AlertThreshold, (p, v) => ppvm.Peak1AlertThreshold = v);
            AddParam<double>($"{prefix}.Peak1DangerThreshold", p => ppvm.Peak1DangerThreshold, (p, v) => ppvm.Peak1DangerThreshold = v);
            AddParam<double>($"{prefix}.Peak1Hysteresis", p => ppvm.Peak1Hysteresis, (p, v) => ppvm.Peak1Hysteresis = v);

            AddParam<double>($"{prefix}.Peak2AlertThreshold", p => ppvm.Peak2AlertThreshold, (p, v) => ppvm.Peak2AlertThreshold = v);
            AddParam<double>($"{prefix}.Peak2DangerThreshold", p => ppvm.Peak2DangerThreshold, (p, v) => ppvm.Peak2DangerThreshold = v);
            AddParam<double>($"{prefix}.Peak2Hysteresis", p => ppvm.Peak2Hysteresis, (p, v) => ppvm.Peak2Hysteresis = v);

            AddParam<double>($"{prefix}.Phase1AlertThreshold", p => ppvm.Phase1AlertThreshold, (p, v) => ppvm.Phase1AlertThreshold = v);
            AddParam<double>($"{prefix}.Phase1DangerThreshold", p => ppvm.Phase1DangerThreshold, (p, v) => ppvm.Phase1DangerThreshold = v);
            AddParam<double>($"{prefix}.Phase1Hysteresis", p => ppvm.Phase1Hysteresis, (p, v) => ppvm.Phase1Hysteresis = v);
            AddParam<double>($"{prefix}.Phase1Baseline", p => ppvm.Phase1Baseline, (p, v) => ppvm.Phase1Baseline = v);

            AddParam<double>($"{prefix}.Phase2AlertThreshold", p => ppvm.Phase2AlertThreshold, (p, v) => ppvm.Phase2AlertThreshold = v);
            AddParam<double>($"{prefix}.Phase2DangerThreshold", p => ppvm.Phase2DangerThreshold, (p, v) => ppvm.Phase2DangerThreshold = v);
            AddParam<double>($"{prefix}.Phase2Hysteresis", p => ppvm.Phase2Hysteresis, (p, v) => ppvm.Phase2Hysteresis = v);
            AddParam<double>($"{prefix}.Phase2Baseline", p => ppvm.Phase2Baseline, (p, v) => ppvm.Phase2Baseline = v);
        }

        /// <summary>
        /// Returns the first available order whose OrderNameId matches. A name not in the list
        /// makes First throw InvalidOperationException.
        /// </summary>
        protected OrderSet GetPeakPhase_SelectedOrder(PeakPhaseDigitalOutputSubpartViewModel do_viewModel, string name)
        {
            return do_viewModel.AvailableOrders.First(x => x.OrderNameId == name);
        }

        protected string[] GetPeakPhase_SelectedOrderList(PeakPhaseDigitalOutputSubpartViewModel do_viewModel)
        {
            return do_viewModel.AvailableOrders.Select(x => x.OrderNameId).ToArray();
        }

        /// <summary>
        /// Enum.Parse is case-sensitive here and throws ArgumentException for a name that is not an
        /// AnalysisEnum member.
        /// </summary>
        private AnalysisEnum GetAnalysis(AbstractAnalysisViewModel analysis, string name)
        {
            return (AnalysisEnum)Enum.Parse(typeof(AnalysisEnum), name);
        }

        /// <summary>
        /// Turns the ValidAnalysis string into AnalysisEnum names by stripping the wrapping
        /// characters, splitting on '|' and converting each numeric piece. For example, "^(1|2)$"
        /// becomes "1" and "2", which are then mapped by Enum.GetName.
        /// </summary>
        private string[] GetValidAnalysisList(AbstractAnalysisViewModel analysis)
        {
            List<string> strList = new List<string>();
            // TrimStart and TrimEnd remove any run of the listed characters, not just one. An
            // empty string splits into a single empty piece, which gives an empty result.
            foreach (string str in analysis.ValidAnalysis.TrimStart(new char[2]
            {
        '^',
        '('
            }).TrimEnd(new char[2] { ')', '$' }).Split(new char[1] { '|' }))
            {
                // Blank pieces, such as those from "||", are skipped. A non-numeric piece makes
                // Convert.ToInt16 throw FormatException.
                if (!string.IsNullOrWhiteSpace(str))
                    strList.Add(Enum.GetName(typeof(AnalysisEnum), Convert.ToInt16(str)));
            }
            return strList.ToArray();
        }

        /// <summary>
        /// Parses the ValidAnalysis string again on each call, so the answer reflects the string at
        /// the time of the call.
        /// </summary>
        protected bool HasAnalysisType(AbstractAnalysisViewModel analysis, string type)
        {
            return ((IEnumerable<string>)GetValidAnalysisList(analysis)).Contains<string>(type);
        }
        /// <summary>
        /// Returns false only when the list is exactly one entry equal to "Inactive". An empty list
        /// or a list with several entries counts as valid.
        /// </summary>
        protected bool HasValidAnalysis(AbstractAnalysisViewModel analysis)
        {
            string[] validAnalysisList = GetValidAnalysisList(analysis);
            return validAnalysisList.Length != 1 || !validAnalysisList[0].Equals(AnalysisEnum.Inactive.ToString());
        }

        /// <summary>
        /// "1/2" is the display form of the order whose Value is -1. Any other name is parsed with
        /// Convert.ToSingle and compared exactly against Value, and a missing match makes First
        /// throw.
        /// </summary>
        private Order GetOrder(AbstractAnalysisViewModel analysis, string name)
        {
            return !name.Equals("1/2") ? analysis.Orders.First(x => x.Value == Convert.ToSingle(name)) : analysis.Orders.First(x => x.Value == -1f);
        }

        /// <summary>
        /// Builds the allowed order strings in the order of analysis.Orders. GetOrder reverses this
        /// mapping when a selection is set.
        /// </summary>
        private string[] OrderList(AbstractAnalysisViewModel analysis)
        {

            List<string> strList = new List<string>();
            foreach (Order order in analysis.Orders)
            {
                // Value is truncated to int before the comparison, so any value that truncates to
                // -1 is listed as "1/2". Other values use float ToString, which matches the
                // current-culture parsing in GetOrder.
                if ((int)order.Value == -1)
                    strList.Add("1/2");
                else
                    strList.Add(order.Value.ToString());
            }
            return strList.ToArray();
        }

        /// <summary>
        /// Returns the point's ValuePair text, or an empty string when idx is past the end of the
        /// list.
        /// </summary>
        private string GetLinearizationPoint(LinearizationViewModel lin, byte idx)
        {
            return idx < lin.Points.Count ? lin.Points[idx].ValuePair : "";
        }

        /// <summary>
        /// Expects text of the form "voltage;position". For example, "1.5;2.0" gives Voltage 1.5
        /// and PositionInMm 2.0, and both parts are trimmed before parsing.
        /// </summary>
        private void SetLinearizationPoint(LinearizationViewModel lin, byte idx, string value)
        {
            // Text without a ';' is ignored and leaves the list unchanged.
            if (!value.Contains(";"))
                return;
            LinearizationPoint linearizationPoint = new LinearizationPoint();
            // Everything after the first ';' is parsed as the position, so "1;2;3" makes
            // Convert.ToSingle fail on "2;3".
            linearizationPoint.Voltage = Convert.ToSingle(value.Substring(0, value.IndexOf(";")).Trim());
            linearizationPoint.PositionInMm = Convert.ToSingle(value.Substring(value.IndexOf(";") + 1).Trim());
            // The existing point at idx is removed through the view model's command before the
            // insert, so the new point takes over its slot instead of shifting it down.
            if (idx < lin.Points.Count)
                lin.RemovePointCmd.Execute(lin.Points[idx]);
            // LineNumber is one-based. DoLineNumbering then renumbers the whole list so the
            // numbers stay in sequence after the insert.
            linearizationPoint.LineNumber = idx + 1;
            lin.Points.Insert(idx, linearizationPoint);
            lin.DoLineNumbering();
        }

        /// <summary>
        /// Applies custom settings to both current outputs and to the measurement, passing patterns
        /// anchored with ^ and $ and the flag true.
        /// </summary>
        protected override void SetDefaults(Dixon2AbsoluteShaftVibrationProfile profile)
        {
            profile.CurrentOut1.SetCustomSettings("^Output$", true);
            profile.CurrentOut2.SetCustomSettings("^Output$", true);
            profile.Measurement.SetCustomSettings("^Measurement$", true);
        }
    }
}
