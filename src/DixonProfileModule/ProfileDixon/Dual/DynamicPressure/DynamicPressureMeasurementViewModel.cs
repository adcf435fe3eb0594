/*
 * Provides the measurement view model for a dynamic-pressure channel. It offers 0-P, P-P and RMS
 * evaluations in a pressure unit or, when the sensor unit is none of five pressure unit ids, as
 * voltage-input evaluations. InitEvaluations and InitScalarSources create the evaluation objects
 * and the simulated scalar sources. UpdateAvailableEvaluations picks the evaluation set from the
 * sensor unit, and UpdateAvailableScalarSources exposes the one source paired with
 * SelectedEvaluation. MRangeMax derives the upper range from the feeder's AC range and the
 * selected evaluation, while UpdateMeasuringRange pushes one range to every source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonDeviceInterface.ComponentsDatabase;
using DixonBaseInterface.Common;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using CommonDeviceInterface.Profile;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using WendyBaseInterface.WendyProfile;
using WendyMonitorModule;
using WendyProfileModule.Interfaces;
using static DixonProfileModule.Common.StatusHelper;

namespace DixonProfileModule.ProfileDixon.Dual.DynamicPressure
{
    /// <summary>
    /// Branches below match SelectedEvaluation against these field instances with ==, so the
    /// pressure and voltage evaluations share one selection.
    /// </summary>
    public class DynamicPressureMeasurementViewModel : DixonAbstractVibrationMeasurementViewModel
    {
        /// <summary>
        /// Created once in InitEvaluations with mBar as the starting unit;
        /// UpdateAvailableEvaluations overwrites their Unit_id with the sensor's pressure unit.
        /// </summary>
        protected Evaluation _dynamicPressure0P;
        protected Evaluation _dynamicPressurePP;
        protected Evaluation _dynamicPressureRMS;

        /// <summary>
        /// Sources behind the three pressure evaluations, created in InitScalarSources;
        /// UpdateMeasuringRange and UpdateAvailableScalarSources use them without a null check.
        /// </summary>
        private NumericScalarSource _scalarDynamicPressure0P;
        private NumericScalarSource _scalarDynamicPressurePP;
        private NumericScalarSource _scalarDynamicPressureRMS;
        private IEnumerable<TimeWindow> _availableTimeWindows;

        public DynamicPressureMeasurementViewModel(WendyBaseInterface.WendyProfil.AbstractSingleChannelPart parent, ISensorInputExt feeder, byte channelNo) : base(parent, feeder, channelNo)
        {

        }

        /// <summary>
        /// The evaluation argument is not consulted: every call returns a fresh DynamicPressureAcq.
        /// </summary>
        protected override DixonAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            return new DynamicPressureAcq();
        }

        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            return new DixonAnalysisViewModel(channelNumber, feeder, false, this);
        }

        protected override void AddAdditionalConfigGroups(List<ProfileConfigGroup> configGroups)
        {
            // Dynamic Pressure has no additional configuration
        }

        /// <summary>
        /// GetEvalId passes these ids through unchanged, so the numbers given here are what
        /// identify each evaluation. InitVoltageInput sets up the voltage evaluations used when the
        /// sensor unit is not a pressure unit.
        /// </summary>
        protected override void InitEvaluations()
        {
            _dynamicPressure0P = new Evaluation("DixonProfileModule", "lblPressure0P", "unit_mBar", 33);
            _dynamicPressurePP = new Evaluation("DixonProfileModule", "lblPressurePP", "unit_mBar", 34);
            _dynamicPressureRMS = new Evaluation("DixonProfileModule", "lblPressureRMS", "unit_mBar", 35);
            InitVoltageInput();
        }

        protected override void UpdateAvailableEvaluations(string sensorUnit)
        {
            // Exact string match against five pressure unit ids; any other unit, including null,
            // selects the voltage-input set. Example: a sensor reporting unit_Bar gets the three
            // pressure evaluations relabelled to unit_Bar.
            if (sensorUnit == "unit_mBar" || sensorUnit == "unit_Bar" ||
                sensorUnit == "unit_psi" || sensorUnit == "unit_pascal" ||
                sensorUnit == "unit_kPa")
            {
                _dynamicPressure0P.Unit_id = sensorUnit;
                _dynamicPressurePP.Unit_id = sensorUnit;
                _dynamicPressureRMS.Unit_id = sensorUnit;
                AvailableEvaluations = new List<Evaluation> { _dynamicPressure0P, _dynamicPressurePP, _dynamicPressureRMS };
            }
            else
            {
                // Voltage evaluations take the feeder's own unit, not the sensorUnit argument.
                _voltageInput0P.Unit_id = _feeder.UnitId;
                _voltageInputPP.Unit_id = _feeder.UnitId;
                _voltageInputRMS.Unit_id = _feeder.UnitId;
                AvailableEvaluations = new List<Evaluation> { _voltageInput0P, _voltageInputPP, _voltageInputRMS };
            }


            // A first call selects the first available evaluation. Later calls keep the current
            // selection and only raise a change notification, so bound views re-read it.
            if (SelectedEvaluation == null)
            {
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
            }
            else
            {
                RaisePropertyChanged(nameof(SelectedEvaluation));
            }
        }

        protected override byte GetEvalId(Evaluation _selectedEvaluation)
        {
            return _selectedEvaluation.EvaluationId;
        }

        /// <summary>
        /// All six sources get the same range whichever evaluation is selected, so switching
        /// evaluation later needs no new range. InitScalarSources must have run first.
        /// </summary>
        protected override void UpdateMeasuringRange(double rangeMin, double rangeMax)
        {
            _scalarDynamicPressure0P.RangeMin = rangeMin;
            _scalarDynamicPressure0P.RangeMax = rangeMax;

            _scalarDynamicPressurePP.RangeMin = rangeMin;
            _scalarDynamicPressurePP.RangeMax = rangeMax;

            _scalarDynamicPressureRMS.RangeMin = rangeMin;
            _scalarDynamicPressureRMS.RangeMax = rangeMax;

            _scalarVoltageInputPP.RangeMin = rangeMin;
            _scalarVoltageInputPP.RangeMax = rangeMax;
            _scalarVoltageInput0P.RangeMin = rangeMin;
            _scalarVoltageInput0P.RangeMax = rangeMax;
            _scalarVoltageInputRMS.RangeMin = rangeMin;
            _scalarVoltageInputRMS.RangeMax = rangeMax;
        }

        protected override void InitScalarSources()
        {
            // Each simulated wrapper is tied to a block address built from this channel number,
            // and only its ScalarSource is kept. RangeMin is pinned to 0 after each source is
            // created.
            var chType = SimulationModeManager.channelToChannelType(ChannelNumber);
            _scalarDynamicPressure0P = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, chType,
                                                                        "Pressure 0-P",
                                                                        "lblPressure0P",
                                                                        "unit_mBar",
                                                                        new DravaRia.AtgCommunication.BlockAddress(3, (byte)ChannelNumber, 4)).ScalarSource;
            _scalarDynamicPressure0P.RangeMin = 0;
            _scalarDynamicPressurePP = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, chType,
                                                                        "Pressure P-P",
                                                                        "lblPressurePP",
                                                                        "unit_mBar",
                                                                        new DravaRia.AtgCommunication.BlockAddress(3, (byte)ChannelNumber, 2)).ScalarSource;
            _scalarDynamicPressurePP.RangeMin = 0;
            _scalarDynamicPressureRMS = new SimulatedNumericScalarSource(simManager, GetSimulationModeValueSource, chType,
                                                                         "Pressure RMS",
                                                                         "lblPressureRMS",
                                                                         "unit_mBar",
                                                                         new DravaRia.AtgCommunication.BlockAddress(3, (byte)ChannelNumber, 3)).ScalarSource;
            _scalarDynamicPressureRMS.RangeMin = 0;

            // The voltage-input sources are created here too, so UpdateMeasuringRange can address
            // all six sources afterwards.
            InitScalarVoltageInputSources();
        }

        /// <summary>
        /// Exposes exactly one source, the one paired with SelectedEvaluation. If nothing matches,
        /// for example when SelectedEvaluation is null, ScalarSources keeps its previous value.
        /// Only the pressure sources have their UnitId refreshed from the feeder here.
        /// </summary>
        protected override void UpdateAvailableScalarSources()
        {
            if (SelectedEvaluation == _dynamicPressure0P)
            {
                _scalarDynamicPressure0P.UnitId = _feeder.UnitId;
                ScalarSources = new List<AbstractScalarSource> { _scalarDynamicPressure0P };
            }
            else if (SelectedEvaluation == _dynamicPressurePP)
            {
                _scalarDynamicPressurePP.UnitId = _feeder.UnitId;
                ScalarSources = new List<AbstractScalarSource> { _scalarDynamicPressurePP };
            }
            else if (SelectedEvaluation == _dynamicPressureRMS)
            {
                _scalarDynamicPressureRMS.UnitId = _feeder.UnitId;
                ScalarSources = new List<AbstractScalarSource> { _scalarDynamicPressureRMS };
            }
            else if (SelectedEvaluation == _voltageInput0P)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarVoltageInput0P };
            }
            else if (SelectedEvaluation == _voltageInputPP)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarVoltageInputPP };
            }
            else if (SelectedEvaluation == _voltageInputRMS)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarVoltageInputRMS };
            }
        }

        public override double MRangeMax
        {
            get
            {
                // Takes the span of the feeder's valid AC range, converted by Volt2SIFactor, and
                // caps it at 25 times that factor. Example: a range of -10..10 with factor 1 gives
                // 20, which is under the cap of 25.
                var voltage = Math.Abs(_feeder.ValidACRangeMax - _feeder.ValidACRangeMin) * _feeder.Volt2SIFactor;
                var peakBackend = 25 * _feeder.Volt2SIFactor;
                voltage = Math.Min(voltage, peakBackend);

                // 0-P returns half the span (20 gives 10) and P-P returns the full span (20). RMS
                // returns the span over 2√2 (20 gives about 7.07). Any other selection, including
                // null, falls through to the full span.
                if (SelectedEvaluation == _dynamicPressure0P || SelectedEvaluation == _voltageInput0P)
                    return voltage / 2;
                else if (SelectedEvaluation == _dynamicPressurePP || SelectedEvaluation == _voltageInputPP) // Pressure PP
                    return voltage;
                if (SelectedEvaluation == _dynamicPressureRMS || SelectedEvaluation == _voltageInputRMS)
                    return voltage / (2 * Math.Sqrt(2));

                return voltage;
            }
        }

        protected override IEnumerable<TimeWindow> GetAvailableTimeWindows()
        {
            // Built on the first call and then reused, so every call returns the same list
            // instance of four windows.
            if (_availableTimeWindows == null)
            {
                _availableTimeWindows = new List<TimeWindow> { TimeWindowImplHelper.OneHundredMs, TimeWindowImplHelper.TwoHundredMs, TimeWindowImplHelper.FiveHundredMs, TimeWindowImplHelper.OneThousandMs };
            }
            return _availableTimeWindows;
        }
    }
}
