/*
 * Configures one channel's shaft-bending vibration measurement: it offers zero-to-peak,
 * peak-to-peak and RMS evaluations in micrometres, writes the chosen filter, DC-removal and speed
 * settings into an acquisition setting, and reads them back from a received measurement. The base
 * class drives the sequence; this class supplies the evaluations, scalar sources, time windows and
 * checks through overrides. Values move in both directions through the same properties: the Set
 * methods copy properties into `MeasureVibDynExt`, and the Check methods copy device values into
 * properties before validating them. Whether user values or defaults are used depends on
 * `GetCustomSettings("^Measurement$")`, and that choice is made separately in each Set and Check
 * method.
 */
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PelraVia.GeneratedCode;
using System.Linq.Expressions;

using BsonParser;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using CommonDeviceInterface.ComponentsDatabase;
using log4net;
using System.Reflection;
using PelraVia.DefaultDataDescriptions;
using WendyMonitorModule;
using static DixonProfileModule.Common.StatusHelper;

namespace DixonProfileModule.ProfileDixon.Dual.ShaftBending
{
    public class ShaftBendingMeasurementViewModel : DixonAbstractVibrationMeasurementViewModel, IGapVoltageSource, IAnalysisGap
    {
        /// <summary>
        /// The DEFAULT_ fields below are the values that `ResetToDefault` and the non-custom speed
        /// branches use in place of the user's properties.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static double DEFAULT_LOWER_CUTOFF_FREQUENCY = 0;
        private static short DEFAULT_ROTATIONS_PER_CYCLE_INSTATIONARY = 1;
        private static double DEFAULT_SUBSPEED = 1;
        private static float DEFAULT_CUTOFF_FREQUENCY_DC_REMOVAL = 0.1f;
        private static double DEFAULT_NOMINAL_SPEED = 3000.0;
        private static double DEFAULT_SPEED_TOLERANCE = 50.0;
        private static double DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED = 500.0;

        #region Private Fields      
        protected Evaluation _shaftBending0P;
        protected Evaluation _shaftBendingPP;
        protected Evaluation _shaftBendingRMS;

        private NumericScalarSource _scalarShaftBending0P;
        private NumericScalarSource _scalarShaftBendingPP;
        private NumericScalarSource _scalarShaftBendingRMS;

        private bool _gapVoltageActive;

        private BlockAddress _gapVoltageSource;
        private BlockDataSource _gapVoltageBlockDataSource;
        private double _cutOffFrequencyDcRemoval = 0.1;
        private IEnumerable<TimeWindow> _availableTimeWindows;
        #endregion

        /// <summary>
        /// The gap-voltage flag is worked out once at construction and again on every
        /// `RangesAndCoChanged` from the feeder, so a change of sensor type switches it without any
        /// further call.
        /// </summary>
        public ShaftBendingMeasurementViewModel(WendyBaseInterface.WendyProfil.AbstractSingleChannelPart parent, global::DixonProfileModule.Interfaces.ISensorInputExt feeder, byte channelNo)
            : base(parent, feeder, channelNo)
        {
            UpdateGapVoltageActive();
            _feeder.RangesAndCoChanged += UpdateGapVoltageActive;
        }

        public override bool IsLowFrequencyMeasurement
        {
            get { return true; }
        }

        #region ChangeDetector
        /// <summary>
        /// Registers `CutOffFrequencyDcRemoval` with the change detector on top of the base
        /// parameters, so edits to the DC-removal cutoff count as configuration changes.
        /// </summary>
        protected override void AddAdditionalChangeDetectorParameter(ChangeDetector<AbstractVibrationMeasurementViewModel> changeDetector)
        {
            base.AddAdditionalChangeDetectorParameter(changeDetector);
            changeDetector.Add<ShaftBendingMeasurementViewModel>(x => x.CutOffFrequencyDcRemoval);
        }
        #endregion
        #region create new configuration

        /// <summary>
        /// After the base resets its speed values, this also restores the filter, rotation and
        /// DC-removal values. `CheckSpeedSettings` calls it as well, so non-custom device values
        /// read there are replaced by these defaults.
        /// </summary>
        protected override void ResetSpeedCustomSetting()
        {
            base.ResetSpeedCustomSetting();
            ResetToDefault();
        }

        private void ResetToDefault()
        {
            // Each value is assigned through `PropertyHelper.ForcePropertyChange` instead of a
            // plain assignment, in a fixed order. Assigning `CutOffFrequencyDcRemoval` also moves
            // `Analysis.BandRangeRangeMin` to the new value.
            PropertyHelper.ForcePropertyChange(x => UpperCutoffFrequency = x, DefaultUpperCutOffFrequency);
            PropertyHelper.ForcePropertyChange(x => LowerCutoffFrequency = x, DEFAULT_LOWER_CUTOFF_FREQUENCY);
            PropertyHelper.ForcePropertyChange(x => RotationsPerCycleInstationary = x, DEFAULT_ROTATIONS_PER_CYCLE_INSTATIONARY);
            PropertyHelper.ForcePropertyChange(x => SubSpeed = x, DEFAULT_SUBSPEED);
            PropertyHelper.ForcePropertyChange(x => CutOffFrequencyDcRemoval = x, DEFAULT_CUTOFF_FREQUENCY_DC_REMOVAL);
        }

        /// <summary>
        /// Upper cutoff used by the reset and by both Set and Check whenever custom measurement
        /// settings are off. Subclasses can override it.
        /// </summary>
        protected virtual double DefaultUpperCutOffFrequency
        {
            get { return 100.0; }
        }
 
        #endregion
        #region Initalization

        protected override DixonAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            return new ShaftBendingAcq();
        }

        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {   
            // The analysis view model offers order analysis only and starts with it selected.
            return new DixonAnalysisViewModel(channelNumber, feeder, false, this, new[] { AnalysisEnum.OrderAnalysis }) { SelectedAnalysis = AnalysisEnum.OrderAnalysis };
        }

        /// <summary>
        /// Creates the three micrometre evaluations and then lets `InitVoltageInput` set up the
        /// voltage evaluations that `UpdateAvailableEvaluations` switches to for other sensor
        /// units.
        /// </summary>
        protected override void InitEvaluations()
        {
            _shaftBending0P = new Evaluation("DixonProfileModule", "lblShaftBending0P", "unit_micrometer", 30);
            _shaftBendingPP = new Evaluation("DixonProfileModule", "lblShaftBendingPP", "unit_micrometer", 31);
            _shaftBendingRMS = new Evaluation("DixonProfileModule", "lblShaftBendingRMS", "unit_micrometer", 32);

            InitVoltageInput();
        }

        /// <summary>
        /// The list depends only on whether the unit string is exactly "unit_micrometer"; any other
        /// unit, including null, gets the voltage set.
        /// </summary>
        protected override void UpdateAvailableEvaluations(string sensorUnit)
        {
            // update available measurements depending on sensorUnit of channel
            if (sensorUnit == "unit_micrometer")
                AvailableEvaluations = new List<Evaluation> { _shaftBending0P, _shaftBendingPP, _shaftBendingRMS };
            else AvailableEvaluations = new List<Evaluation> { _voltageInput0P, _voltageInputPP, _voltageInputRMS };
            // A selection that already exists is kept and only raised again, so bindings re-read
            // it against the new list. A null selection becomes the first entry of the new list.
            if (SelectedEvaluation == null)
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
            else RaisePropertyChanged("SelectedEvaluation");
        }       

        protected override byte GetEvalId(Evaluation _selectedEvaluation)
        {
            return _selectedEvaluation.EvaluationId;
        }

        /// <summary>
        /// Pushes the same min and max to all three shaft-bending scalar sources, not just the
        /// selected one. The fields are set in `InitScalarSources`, so this must not run before
        /// that method.
        /// </summary>
        protected override void UpdateMeasuringRange(double rangeMin, double rangeMax)
        {
            base.UpdateMeasuringRange(rangeMin, rangeMax);
            _scalarShaftBending0P.RangeMin = rangeMin;
            _scalarShaftBending0P.RangeMax = rangeMax;
            _scalarShaftBendingPP.RangeMin = rangeMin;
            _scalarShaftBendingPP.RangeMax = rangeMax;
            _scalarShaftBendingRMS.RangeMin = rangeMin;
            _scalarShaftBendingRMS.RangeMax = rangeMax;
        }

        protected override void InitScalarSources()
        {
            // The channel type is looked up before the base call and is shared by the three
            // simulation items created below.
            SimChannelType ch = SimulationModeManager.channelToChannelType(ChannelNumber);
            base.InitScalarSources();
            // Each scalar source gets a simulation item for this channel and takes its `Source`
            // address back from that item's block. The three sources differ only in label, display
            // name and offset, and all start with `RangeMin` 0.
            var itemSBending0P = simManager.createNewItem(ch, "lblShaftBending0P", "unit_micrometer", new BlockAddress(3, (byte)ChannelNumber, 0x4 * 1));
            _scalarShaftBending0P = new NumericScalarSource("0-P", "DixonProfileModule", "lblShaftBending0P");
            _scalarShaftBending0P.ValueSource = GetSimulationModeValueSource(itemSBending0P);
            _scalarShaftBending0P.UnitId = "unit_micrometer";
            _scalarShaftBending0P.RangeMin = 0;
            _scalarShaftBending0P.Source = (BlockAddress)itemSBending0P.getBlock();

            var itemSBendingPP = simManager.createNewItem(ch, "lblShaftBendingPP", "unit_micrometer", new BlockAddress(3, (byte)ChannelNumber, 0x2 * 1));
            _scalarShaftBendingPP = new NumericScalarSource("P-P", "DixonProfileModule", "lblShaftBendingPP");
            _scalarShaftBendingPP.ValueSource = GetSimulationModeValueSource(itemSBendingPP);
            _scalarShaftBendingPP.UnitId = "unit_micrometer";
            _scalarShaftBendingPP.RangeMin = 0;
            _scalarShaftBendingPP.Source = (BlockAddress)itemSBendingPP.getBlock();

            var itemSBendingRMS = simManager.createNewItem(ch, "lblShaftBendingRMS", "unit_micrometer", new BlockAddress(3, (byte)ChannelNumber, 0x3 * 1));
            _scalarShaftBendingRMS = new NumericScalarSource("RMS", "DixonProfileModule", "lblShaftBendingRMS");
            _scalarShaftBendingRMS.ValueSource = GetSimulationModeValueSource(itemSBendingRMS);
            _scalarShaftBendingRMS.UnitId = "unit_micrometer";
            _scalarShaftBendingRMS.RangeMin = 0;
            _scalarShaftBendingRMS.Source = (BlockAddress)itemSBendingRMS.getBlock();
        }

        /// <summary>
        /// Replaces the base list only when a shaft-bending evaluation is selected. For a voltage
        /// evaluation, whatever the base call set stays in place.
        /// </summary>
        protected override void UpdateAvailableScalarSources()
        {
            base.UpdateAvailableScalarSources();
            if (SelectedEvaluation == _shaftBending0P)
                ScalarSources = new List<AbstractScalarSource>() { _scalarShaftBending0P };
            else if (SelectedEvaluation == _shaftBendingPP)
                ScalarSources = new List<AbstractScalarSource>() { _scalarShaftBendingPP };
            else if (SelectedEvaluation == _shaftBendingRMS)
                ScalarSources = new List<AbstractScalarSource>() { _scalarShaftBendingRMS };
        }
        #endregion

        /// <summary>
        /// The usable span is the feeder's valid AC range converted to SI units and capped at 25 V
        /// times the same factor. Example: max 10 V, min -10 V, factor 8 gives 160, the cap is 200,
        /// so 160 is used. That yields 80 for 0-P, 160/(2·√2) ≈ 56.57 for RMS, and 160 for P-P or
        /// any other selection.
        /// </summary>
        public override double MRangeMax
        {
            get
            {
                double range = Math.Abs(_feeder.ValidACRangeMax - _feeder.ValidACRangeMin) * _feeder.Volt2SIFactor;
                double hardwareMaxRange = 25 * _feeder.Volt2SIFactor;
                range = Math.Min(range, hardwareMaxRange);
                if (SelectedEvaluation == _shaftBending0P || SelectedEvaluation == _voltageInput0P)
                {
                    return range / 2;
                }
                if (SelectedEvaluation == _shaftBendingRMS || SelectedEvaluation == _voltageInputRMS)
                {
                    return range / (2 * Math.Sqrt(2));
                }
                return range;
            }
        }

        /// <summary>
        /// Adds only the analysis view model's config groups; the base call is not made here.
        /// </summary>
        protected override void AddAdditionalConfigGroups(List<ProfileConfigGroup> configGroups)
        {
            configGroups.AddRange(Analysis.ConfigGroups);
        }

        /// <summary>
        /// The lower cutoff is always sent as 0, so the `lowerCutoffFrequency` argument is not
        /// passed on. The upper cutoff comes from the argument only when custom measurement
        /// settings are on; otherwise `DefaultUpperCutOffFrequency` is used.
        /// </summary>
        protected override void SetMeasurementAcqSettings(DixonAbstractVibDynAcquisitionSetting acqSetting, MeasureVibDynExt m, short integration, float lowerCutoffFrequency, float upperCutoffFrequency, float volt2SIFactor)
        {
            if (GetCustomSettings("^Measurement$"))
            {
                acqSetting.SetMeasurement(m.Measvibdyn, integration, 0, (float)upperCutoffFrequency, volt2SIFactor);
            }
            else
            {
                acqSetting.SetMeasurement(m.Measvibdyn, integration, 0, (float)DefaultUpperCutOffFrequency, volt2SIFactor);
            }
            // The DC-removal cutoff is always written from the property, whether or not custom
            // settings are on.
            acqSetting.SetCutoffFrequencyDcRemoval((float)CutOffFrequencyDcRemoval);

            // Any `RotationsPerCycleInstationary` other than the default 1 selects a Hanning
            // order-analysis window. Exactly 1 selects a rectangular window.
            if (RotationsPerCycleInstationary != DEFAULT_ROTATIONS_PER_CYCLE_INSTATIONARY)
            {
                acqSetting.SetOrderAnalysisWindowType(m.Measvibdyn, WindowTypes.HANNING);
            }
            else
            {
                acqSetting.SetOrderAnalysisWindowType(m.Measvibdyn, WindowTypes.RECTANGLE);
            }

        }

        /// <summary>
        /// Key source index 0 takes the no-tachometer path, where only a time block length derived
        /// from the AC decimation rate and the selected time window is set. Any other index uses
        /// the tachometer helper.
        /// </summary>
        protected override void SetSpeedSettings(MeasureVibDynExt m, DixonAbstractVibDynAcquisitionSetting acqSetting)
        {
            if (SelectedKeySource.Value.Index != 0)
            {
                if (!GetCustomSettings("^Measurement$"))
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("SetSpeedsettingWithTachAndDefaultsAndTimeoutCalc: CustomSettings: false: DEFAULT_NOMINAL_SPEED: {0}, NominalSpeed: {1}, DEFAULT_SUBSPEED: {2}, DEFAULT_SPEED_TOLERANCE: {3}, (DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / DEFAULT_NOMINAL_SPEED): {4},RotationsPerCycleInstationary: {5}, RotationsPerCycleStationary: {6}, m.Acqvibdyn.Decimationratedc: {7}, acqSetting.BlockLen: {8}",
                        DEFAULT_NOMINAL_SPEED, NominalSpeed, DEFAULT_SUBSPEED, DEFAULT_SPEED_TOLERANCE, (DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / DEFAULT_NOMINAL_SPEED), RotationsPerCycleInstationary, RotationsPerCycleStationary,
                        m.Acqvibdyn.Decimationratedc, acqSetting.BlockLen);
                    }
                    // Without custom settings, sub-speed, tolerance and the overspeed ratio come
                    // from the defaults, 500/3000 ≈ 0.1667. `NominalSpeed` and `OverSpeed` are
                    // still taken from the properties. The last argument is true only on this
                    // path.
                    SpeedsettingsHelper.SetSpeedsettingWithTachAndDefaultsAndTimeoutCalc(m.Measvibdyn.Speedsetting, SelectedKeySource.Value,
                        DEFAULT_NOMINAL_SPEED, NominalSpeed, DEFAULT_SUBSPEED, DEFAULT_SPEED_TOLERANCE, OverSpeed, (DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / DEFAULT_NOMINAL_SPEED), RotationsPerCycleInstationary, RotationsPerCycleStationary,
                        m.Acqvibdyn.Decimationratedc, (int)acqSetting.BlockLen, true);
                }
                else
                {
                    // With custom settings, the overspeed ratio is the real margin over nominal
                    // speed. Example: OverSpeed 3600, NominalSpeed 3000 gives 600/3000 = 0.2.
                    double realDiffOverToNominalSpeed = OverSpeed - NominalSpeed;
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("SetSpeedsettingWithTachAndDefaultsAndTimeoutCalc: CustomSettings: true: DEFAULT_NOMINAL_SPEED: {0}, NominalSpeed: {1}, SubSpeed: {2}, SpeedTolerance: {3}, Overspeed: {9}, (realDiffOverToNominalSpeed / NominalSpeed): {4}, RotationsPerCycleInstationary: {5}, RotationsPerCycleStationary: {6}, m.Acqvibdyn.Decimationratedc: {7}, acqSetting.BlockLen: {8}",
                        DEFAULT_NOMINAL_SPEED, NominalSpeed, SubSpeed, SpeedTolerance, realDiffOverToNominalSpeed / NominalSpeed, RotationsPerCycleInstationary, RotationsPerCycleStationary,
                        m.Acqvibdyn.Decimationratedc, acqSetting.BlockLen, OverSpeed);
                    }
                    SpeedsettingsHelper.SetSpeedsettingWithTachAndDefaultsAndTimeoutCalc(m.Measvibdyn.Speedsetting, SelectedKeySource.Value,
                        DEFAULT_NOMINAL_SPEED, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, (realDiffOverToNominalSpeed / NominalSpeed), RotationsPerCycleInstationary, RotationsPerCycleStationary,
                        m.Acqvibdyn.Decimationratedc, (int)acqSetting.BlockLen, false);
                }
            }
            else
            {
                int timeblockLen = SpeedSettingsExtHelper.GetAdjustedTimeBlockLen(acqSetting.DecimationrateAC, SelectedTimeWindow);
                SpeedsettingsHelper.SetSpeedsettingWithoutTach(m.Measvibdyn.Speedsetting, timeblockLen);
            }
        }

        /// <summary>
        /// In custom mode, the device's DC cutoff and upper cutoff are first copied into the
        /// properties and the check then runs against them. Setting `CutOffFrequencyDcRemoval` here
        /// also updates the analysis band minimum.
        /// </summary>
        protected override void CheckMeasurementAcqSettings(DixonAbstractVibDynAcquisitionSetting acqSetting, MeasureVibDynExt m, short integration, float volt2SIFactor)
        {
            if (GetCustomSettings("^Measurement$"))
            {
                CutOffFrequencyDcRemoval = m.Acqvibdyn.Cutofffrequencydc;
                UpperCutoffFrequency = m.Measvibdyn.Bandwidthsettings.Cutofffrequencyhigh;
                acqSetting.CheckMeasurement(m.Measvibdyn, integration, 0, (float)UpperCutoffFrequency, volt2SIFactor);
            }
            else
            {
                acqSetting.CheckMeasurement(m.Measvibdyn, integration, 0, (float)DefaultUpperCutOffFrequency, volt2SIFactor);
            }
        }

        /// <summary>
        /// Reads the four trigger entries back: [0] holds sub-speed and [3] holds overspeed.
        /// Nominal speed and tolerance are the midpoint and half-width of [1] and [2]. Example: [1]
        /// = 2950, [2] = 3050 gives nominal 3000 and tolerance 50.
        /// </summary>
        protected override void CheckSpeedSettings(MeasureVibDynExt m, DixonAbstractVibDynAcquisitionSetting acqSetting)
        {
            if (SelectedKeySource.Value.Index != 0)
            {
                SubSpeed = m.Measvibdyn.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                OverSpeed = m.Measvibdyn.Speedsetting.Speedstarttriggermode[3].Speedvalue;
                NominalSpeed = (m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue +
                                m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                SpeedTolerance = (m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue -
                                  m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                // Rotations per cycle come from the trigger source values of entries [1] and [2],
                // cast to short.
                RotationsPerCycleStationary = (short)m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Triggersourcevalue;
                RotationsPerCycleInstationary = (short)m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Triggersourcevalue;

                if (!GetCustomSettings("^Measurement$"))
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("CheckSpeedsettingWithTachAndDefaultsAndTimeoutCalc: CustomSettings: false: DEFAULT_NOMINAL_SPEED: {0}, NominalSpeed: {1}, DEFAULT_SUBSPEED: {2}, DEFAULT_SPEED_TOLERANCE: {3}, (DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / DEFAULT_NOMINAL_SPEED): {4},RotationsPerCycleInstationary: {5}, RotationsPerCycleStationary: {6}, m.Acqvibdyn.Decimationratedc: {7}, acqSetting.BlockLen: {8}",
                        DEFAULT_NOMINAL_SPEED, NominalSpeed, DEFAULT_SUBSPEED, DEFAULT_SPEED_TOLERANCE, (DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / DEFAULT_NOMINAL_SPEED), RotationsPerCycleInstationary, RotationsPerCycleStationary,
                        m.Acqvibdyn.Decimationratedc, acqSetting.BlockLen);
                    }
                    // The check runs with the values just read, and `ResetSpeedCustomSetting` is
                    // called only afterwards. In non-custom mode the properties therefore end up
                    // at their defaults, not at the device values.
                    SpeedsettingsHelper.CheckSpeedsettingWithTachAndDefaultsAndTimeoutCalc(m.Measvibdyn.Speedsetting, SelectedKeySource.Value,
                        DEFAULT_NOMINAL_SPEED, NominalSpeed, DEFAULT_SUBSPEED, DEFAULT_SPEED_TOLERANCE, OverSpeed, (DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / DEFAULT_NOMINAL_SPEED), RotationsPerCycleInstationary, RotationsPerCycleStationary,
                        m.Acqvibdyn.Decimationratedc, (int)acqSetting.BlockLen, true);
                    ResetSpeedCustomSetting();
                }
                else
                {
                    double realDiffOverToNominalSpeed = OverSpeed - NominalSpeed;
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("CheckSpeedsettingWithTachAndDefaultsAndTimeoutCalc: CustomSettings: true: DEFAULT_NOMINAL_SPEED: {0}, NominalSpeed: {1}, SubSpeed: {2}, SpeedTolerance: {3}, OverSpeed: {9}, (realDiffOverToNominalSpeed / NominalSpeed): {4}, RotationsPerCycleInstationary: {5}, RotationsPerCycleStationary: {6}, m.Acqvibdyn.Decimationratedc: {7}, acqSetting.BlockLen: {8}",
                        DEFAULT_NOMINAL_SPEED, NominalSpeed, SubSpeed, SpeedTolerance, realDiffOverToNominalSpeed / NominalSpeed, RotationsPerCycleInstationary, RotationsPerCycleStationary,
                        m.Acqvibdyn.Decimationratedc, acqSetting.BlockLen, OverSpeed);
                    }
                    // In custom mode the values read from the device stay in the properties after
                    // the check.
                    SpeedsettingsHelper.CheckSpeedsettingWithTachAndDefaultsAndTimeoutCalc(m.Measvibdyn.Speedsetting, SelectedKeySource.Value,
                        DEFAULT_NOMINAL_SPEED, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, (realDiffOverToNominalSpeed / NominalSpeed), RotationsPerCycleInstationary, RotationsPerCycleStationary,
                        m.Acqvibdyn.Decimationratedc, (int)acqSetting.BlockLen, false);
                }
            }
            else
            {
                // The no-tachometer check derives the block length in the same way as
                // `SetSpeedSettings`, so both sides agree on it.
                int timeblockLen = SpeedSettingsExtHelper.GetAdjustedTimeBlockLen(acqSetting.DecimationrateAC, SelectedTimeWindow);
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(m.Measvibdyn.Speedsetting, timeblockLen);
            }
        }
        #region cut Ofoof
        /// <summary>
        /// Gets or sets the cut-off frequency (dc removal)
        /// </summary>
        [DisplayName("lblLowerCutoffFrequency")]
        [Description("ttLowerCutoffFrequency")]
        [Group("Measurement_O")]
        [Order(110)]
        [Unit("unit_hertz", "false")]
        [Active("!asMeasurement")]
        [RangeValidator(Min = "0.01", Max = "0.20")]
        [Visible("!ShowCutOffFrequencyDcRemoval")]
        public double CutOffFrequencyDcRemoval
        {
            // The backing field starts at 0.1, the same value the reset uses, within the validator
            // range 0.01 to 0.20 Hz.
            get { return _cutOffFrequencyDcRemoval; }
            set
            {
                _cutOffFrequencyDcRemoval = value;
                RaisePropertyChanged(nameof(CutOffFrequencyDcRemoval));
                // Keeps the order-analysis band minimum equal to the DC-removal cutoff. `Analysis`
                // must already exist when this setter runs.
                Analysis.BandRangeRangeMin = value;
            }
        }

        /// <summary>
        /// The effective cutoff is the larger of the acquisition setting's value and the property,
        /// or just the property when no setting is given. A warning is returned when the time
        /// window holds less than one period of that frequency. Example: 0.1 Hz needs 10000 ms, so
        /// 5000 ms warns (500 &lt; 1000) and 20000 ms does not (2000). With no problem the result
        /// is null.
        /// </summary>
        protected override CheckResult GetCheckFrequencyDcResult(DixonAbstractVibDynAcquisitionSetting acqSetting)
        {
            double cutoffFrequencyDc = acqSetting != null ? Math.Max((double)acqSetting.GetCutoffFrequencyDcRemoval(), CutOffFrequencyDcRemoval) : CutOffFrequencyDcRemoval;
            if (SelectedTimeWindow.TimeInMs * cutoffFrequencyDc < 1000)
            {
                string cutOffProperty = PropertyHelper.GetDisplayName(() => CutOffFrequencyDcRemoval, "DixonProfileModule");
                return new CheckResult
                {
                    Level = CheckLevel.Warn,
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblNotRecommendedTimeWindow", "DixonProfileModule"), cutOffProperty),
                    PropertyInfos = { PropertyHelper.GetProperty(() => CutOffFrequencyDcRemoval), PropertyHelper.GetProperty(() => SelectedTimeWindow) }
                };
            }
            return null;
        }

        /// <summary>
        /// The generic lower cutoff is hidden here, which makes `ShowCutOffFrequencyDcRemoval`
        /// true. The DC-removal cutoff takes the place of the lower cutoff in this measurement.
        /// </summary>
        public override bool ShowLowerCutoffFrequency
        {
            get { return false; }
        }

        public bool ShowCutOffFrequencyDcRemoval
        {
            get { return !ShowLowerCutoffFrequency; }
        }

        #endregion

        /// <summary>
        /// Runs only in custom mode and flags an upper cutoff that does not exceed the DC-removal
        /// cutoff. Example: both at 0.1 fail, while 100 against 0.1 passes. No `Level` is set on
        /// the result, and null means no problem.
        /// </summary>
        [CrossCheckMethod()]
        public override CheckResult CheckCutoffFrequencySetting()
        {
            CheckResult result = null;
            if (GetCustomSettings("^Measurement$"))
                if (UpperCutoffFrequency <= CutOffFrequencyDcRemoval)
                {
                    var cutOffProperty = PropertyHelper.GetDisplayName(() => UpperCutoffFrequency, "DixonProfileModule");
                    var cutOffProperty_2 = PropertyHelper.GetDisplayName(() => CutOffFrequencyDcRemoval, "DixonProfileModule");
                    result = new CheckResult();
                    result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "DixonProfileModule"),
                        cutOffProperty, cutOffProperty_2);
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => UpperCutoffFrequency));
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => CutOffFrequencyDcRemoval));
                }
            return result;
        }

        #region IGapVoltageSource Members

        private void UpdateGapVoltageActive()
        {
            // Active only when the selected sensor type is `AbstractEddyCurrentSensor` or derives
            // from it.
            GapVoltageActive = typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder.SelectedSensorType);
        }

        public override bool GapVoltageActive
        {
            get { return _gapVoltageActive; }
            set
            {
                _gapVoltageActive = value;
                RaisePropertyChanged(nameof(GapVoltageActive));
            }
        }

        /// <summary>
        /// The address is built lazily on first read and cached. It uses the channel number at that
        /// moment, so later channel changes do not rebuild it.
        /// </summary>
        public override BlockAddress GapVoltageSource
        {
            get
            {
                if (_gapVoltageSource == null)
                {
                    _gapVoltageSource = new BlockAddress(3, Convert.ToByte(_channelNumber), (short)0x70);
                }
                return _gapVoltageSource;
            }
        }

        /// <summary>
        /// Built lazily and cached on first read. It reads the `_VoltageDC` float from `StatusData`
        /// blocks at this channel's address.
        /// </summary>
        public override BlockDataSource GapVoltageBlockDataSource
        {
            get
            {
                if (_gapVoltageBlockDataSource == null)
                {
                    _gapVoltageBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(new BlockAddress(24, Convert.ToByte(_channelNumber), 0), s => s._VoltageDC);
                }
                return _gapVoltageBlockDataSource;
            }
        }
        #endregion

        /// <summary>
        /// The list is built once and reused. It holds eight windows from 100 ms to 20000 ms. With
        /// the default 0.1 Hz DC cutoff, `GetCheckFrequencyDcResult` warns for all windows below
        /// 10000 ms.
        /// </summary>
        protected override IEnumerable<TimeWindow> GetAvailableTimeWindows()
        {
            if (_availableTimeWindows == null)
            {
                _availableTimeWindows = new List<TimeWindow>()
                {
                    TimeWindowImplHelper.OneHundredMs,
                    TimeWindowImplHelper.TwoHundredMs,
                    TimeWindowImplHelper.FiveHundredMs,
                    TimeWindowImplHelper.OneThousandMs,
                    TimeWindowImplHelper.TwoThousandMs,
                    TimeWindowImplHelper.FiveThousandMs,
                    TimeWindowImplHelper.TenThousandMs,
                    TimeWindowImplHelper.TwentyThousandMs
                };
            }
            return _availableTimeWindows;
        }
    }
}
