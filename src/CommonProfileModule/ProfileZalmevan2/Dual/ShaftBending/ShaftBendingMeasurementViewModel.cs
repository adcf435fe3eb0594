using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.ProfileZalmevan.AcquisitionSetting;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CommonProfileModule.ProfileZalmevan;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.ProfileZalmevan2.Dual.ShaftBending
{
    /// <summary>
    /// Shaft-bending variant of the dual vibration measurement view model. It has no lower cutoff
    /// property of its own and uses a DC-removal cutoff in its place.
    /// </summary>
    public class ShaftBendingMeasurementViewModel : ProfileZalmevan.Dual.ZalmevanAbstractVibrationMeasurementViewModel
    {
        #region Fields

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        // Default values
        private static double DEFAULT_UPPER_CUTOFF_FREQUENCY = 100;
        /// <summary>
        /// Defaults used when custom measurement settings are off, and restored by ResetToDefault.
        /// </summary>
        private static double DEFAULT_LOWER_CUTOFF_FREQUENCY = 0.0;
        /// <summary>
        /// SetMeasurementAcqSettings compares against this value: 1 selects a rectangle
        /// order-analysis window, and any other value selects Hanning.
        /// </summary>
        private static short DEFAULT_ROTATIONS_PER_CYCLE_INSTATIONARY = 1;
        private static double DEFAULT_SUBSPEED = 1.0;
        /// <summary>
        /// A float, so it can be handed straight to the acquisition setting. ResetToDefault widens
        /// it to double for the property.
        /// </summary>
        private static float DEFAULT_CUTOFF_FREQUENCY_DC_REMOVAL = 0.1f;

        /// <summary>
        /// Speed defaults passed to the tach speed helpers when custom settings are off. The
        /// overspeed ratio sent in that case is 500 / 3000 ≈ 0.1667.
        /// </summary>
        private static double DEFAULT_NOMINAL_SPEED = 3000.0;
        private static double DEFAULT_SPEED_TOLERANCE = 50;
        private static double DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED = 500;

        // evaluations:
        protected Evaluation _shaftBending0P;
        /// <summary>
        /// UpdateScalarSource and MRangeMax compare the selected evaluation with these fields by
        /// reference. The selection must therefore be one of the instances created in
        /// InitEvaluations.
        /// </summary>
        protected Evaluation _shaftBendingPP;
        protected Evaluation _shaftBendingRMS;

        // sources:
        private NumericScalarSource _scalarShaftBending0P;
        /// <summary>
        /// One source per evaluation. They are created in InitScalarSources, and
        /// UpdateMeasuringRange dereferences them, so it needs that call to have run first.
        /// </summary>
        private NumericScalarSource _scalarShaftBendingPP;
        private NumericScalarSource _scalarShaftBendingRMS;

        /// <summary>
        /// Backing value in Hz for CutOffFrequencyDcRemoval. Writing it through the property also
        /// moves the analysis band minimum.
        /// </summary>
        private double _cutOffFrequencyDcRemoval = 0.1;  // Hz

        #endregion Fields

        public ShaftBendingMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInput feeder, byte channelNo)
            : base(parent, feeder, channelNo)
        {
        }

        /// <summary>
        /// Called from CheckSpeedSettings when custom settings are off. It clears the base speed
        /// values and then this class's own.
        /// </summary>
        protected override void ResetSpeedCustomSetting()
        {
            base.ResetSpeedCustomSetting();
            // Runs after the base reset, so the shaft-bending defaults are the ones left in place.
            ResetToDefault();
        }

        /// <summary>
        /// Assigns each default through its property setter. Setting CutOffFrequencyDcRemoval this
        /// way also updates Analysis.BandRangeRangeMin, so Analysis must exist before this runs.
        /// </summary>
        private void ResetToDefault()
        {
            PropertyHelper.ForcePropertyChange(x => this.UpperCutoffFrequency = x, DEFAULT_UPPER_CUTOFF_FREQUENCY);
            PropertyHelper.ForcePropertyChange(x => this.LowerCutoffFrequency = x, DEFAULT_LOWER_CUTOFF_FREQUENCY);
            PropertyHelper.ForcePropertyChange(x => this.RotationsPerCycleInstationary = x, DEFAULT_ROTATIONS_PER_CYCLE_INSTATIONARY);
            PropertyHelper.ForcePropertyChange(x => this.Subspeed = x, DEFAULT_SUBSPEED);
            PropertyHelper.ForcePropertyChange(x => this.CutOffFrequencyDcRemoval = x, DEFAULT_CUTOFF_FREQUENCY_DC_REMOVAL);
        }

        /// <summary>
        /// Always returns a new ShaftBendingAcq whatever the evaluation is, so every evaluation
        /// shares the same acquisition limits and never gets null.
        /// </summary>
        protected override ZalmevanAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            return new ShaftBendingAcq();
        }

        /// <summary>
        /// The analysis view model offers only order analysis and has it preselected.
        /// </summary>
        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            return new ZalmevanAnalysisViewModel(channelNumber, feeder, new AnalysisEnum[] { AnalysisEnum.OrderAnalysis })
                       {
                           SelectedAnalysis = AnalysisEnum.OrderAnalysis
                       };
        }

        /// <summary>
        /// Each evaluation carries a localisation key, the micrometre unit and an id byte (30, 31,
        /// 32). GetEvalId returns that id.
        /// </summary>
        protected override void InitEvaluations()
        {
            _shaftBending0P = new Evaluation("CommonProfileModule", "lblShaftBending0P", "unit_micrometer", (byte)30);
            _shaftBendingPP = new Evaluation("CommonProfileModule", "lblShaftBendingPP", "unit_micrometer", (byte)31);
            _shaftBendingRMS = new Evaluation("CommonProfileModule", "lblShaftBendingRMS", "unit_micrometer", (byte)32);
        }

        /// <summary>
        /// Only a micrometre sensor gets the three evaluations. For any other unit,
        /// AvailableEvaluations keeps whatever it held before.
        /// </summary>
        protected override void UpdateAvailableEvaluations(string sensorUnit)
        {
            if (sensorUnit == "unit_micrometer")
            {
                this.AvailableEvaluations = new List<Evaluation>()
                {
                    this._shaftBending0P,
                    this._shaftBendingPP,
                    this._shaftBendingRMS,
                }; 
            }

            // With no selection yet, the first available evaluation is taken. FirstOrDefault gives
            // null if the list is empty.
            if (this.SelectedEvaluation == null)
            {
                this.SelectedEvaluation = this.AvailableEvaluations.FirstOrDefault();
            }
            else
            {
                // An existing selection is kept, but PropertyChanged is raised again so bindings
                // refresh against the possibly replaced list.
                RaisePropertyChanged(nameof(SelectedEvaluation));
            }
        }

        /// <summary>
        /// The evaluation must not be null, because its EvaluationId is read directly.
        /// </summary>
        protected override byte GetEvalId(Evaluation _selectedEvaluation)
        {
            return _selectedEvaluation.EvaluationId;
        }

        /// <summary>
        /// The same range goes to all three sources whichever one is shown, so switching evaluation
        /// needs no new range update.
        /// </summary>
        protected override void UpdateMeasuringRange(double rangeMin, double rangeMax)
        {
            this._scalarShaftBending0P.RangeMin = rangeMin;
            this._scalarShaftBending0P.RangeMax = rangeMax;

            this._scalarShaftBendingPP.RangeMin = rangeMin;
            this._scalarShaftBendingPP.RangeMax = rangeMax;

            this._scalarShaftBendingRMS.RangeMin = rangeMin;
            this._scalarShaftBendingRMS.RangeMax = rangeMax;
        }

        /// <summary>
        /// Each source reads one float field of StatusData at block address (24, channel, 0):
        /// _Zero2Peak, _Peak2Peak or _RMS. Its Source is a separate address (3, channel, n) with n
        /// = 4, 2 and 3 respectively.
        /// </summary>
        protected override void InitScalarSources()
        {
            _scalarShaftBending0P = new NumericScalarSource("0-P", "CommonProfileModule", "lblShaftBending0P");
            // RangeMin is 0 because all three amplitude measures are non-negative.
            _scalarShaftBending0P.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(new BlockAddress((byte)24, (byte)ChannelNumber, (Int16)0), s => s._Zero2Peak, null, null);
            _scalarShaftBending0P.UnitId = "unit_micrometer";
            _scalarShaftBending0P.RangeMin = 0;
            _scalarShaftBending0P.Source = new BlockAddress((byte)3, (byte)ChannelNumber, (Int16)4);

            _scalarShaftBendingPP = new NumericScalarSource("P-P", "CommonProfileModule", "lblShaftBendingPP");
            _scalarShaftBendingPP.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(new BlockAddress((byte)24, (byte)ChannelNumber, (Int16)0), s => s._Peak2Peak, null, null);
            _scalarShaftBendingPP.UnitId = "unit_micrometer";
            _scalarShaftBendingPP.RangeMin = 0;
            _scalarShaftBendingPP.Source = new BlockAddress((byte)3, (byte)ChannelNumber, (Int16)2);

            _scalarShaftBendingRMS = new NumericScalarSource("RMS", "CommonProfileModule", "lblShaftBendingRMS");
            _scalarShaftBendingRMS.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(new BlockAddress((byte)24, (byte)ChannelNumber, (Int16)0), s => s._RMS, null, null);
            _scalarShaftBendingRMS.UnitId = "unit_micrometer";
            _scalarShaftBendingRMS.RangeMin = 0;
            _scalarShaftBendingRMS.Source = new BlockAddress((byte)3, (byte)ChannelNumber, (Int16)3);
        }

        /// <summary>
        /// Shows exactly one source, the one matching the selected evaluation. If nothing matches,
        /// for example a null selection, ScalarSources is left unchanged.
        /// </summary>
        protected override void UpdateScalarSource()
        {
            if (this.SelectedEvaluation == _shaftBending0P)
            {
                this.ScalarSources = new List<AbstractScalarSource>()
                {
                    this._scalarShaftBending0P,
                };
            }
            else if (this.SelectedEvaluation == _shaftBendingPP)
            {
                this.ScalarSources = new List<AbstractScalarSource>()
                {
                    this._scalarShaftBendingPP,
                };
            }
            else if (this.SelectedEvaluation == _shaftBendingRMS)
            {
                this.ScalarSources = new List<AbstractScalarSource>()
                {
                    this._scalarShaftBendingRMS,
                };
            }
        }

        /// <summary>
        /// Upper display limit in SI units, derived from the feeder's valid AC input span.
        /// </summary>
        public override double MRangeMax
        {
            get
            {
                // The full span is scaled to SI. For example, ValidACRangeMin -10, ValidACRangeMax
                // 10 and Volt2SIFactor 8 give range = 160.
                double range = (Math.Abs(this._feeder.ValidACRangeMax - this._feeder.ValidACRangeMin) * this._feeder.Volt2SIFactor);
                if (this.SelectedEvaluation == _shaftBending0P)
                {
                    return (range / 2.0);
                }
                else if (this.SelectedEvaluation == _shaftBendingPP)
                {
                    return range;
                }
                else if (this.SelectedEvaluation == _shaftBendingRMS)
                {
                    // For a sine, RMS is peak/√2 and peak is span/2, so span/(2√2). With range 160
                    // this gives ≈ 56.57. 0-P gives 80 and P-P gives 160.
                    return (range / (2.0 * Math.Sqrt(2.0)));
                }
                else
                {
                    return range;
                }
            }
        }

        /// <summary>
        /// Adds the analysis view model's configuration groups after the ones the caller already
        /// has.
        /// </summary>
        protected override void AddAdditionalConfigGroups(List<ProfileConfigGroup> configGroups)
        {
            configGroups.AddRange(Analysis.ConfigGroups);
        }

        /// <summary>
        /// The lower cutoff sent is always 0 and the lowerCutoffFrequency argument is not used. The
        /// low edge comes from the DC-removal cutoff set afterwards.
        /// </summary>
        protected override void SetMeasurementAcqSettings(ZalmevanAbstractVibDynAcquisitionSetting acqSetting, MeasureVibDynExt m, short integration, float lowerCutoffFrequency, float upperCutoffFrequency, float volt2SIFactor)
        {
            // With custom settings the caller's upper cutoff is written; otherwise
            // DEFAULT_UPPER_CUTOFF_FREQUENCY (100 Hz) is written.
            if (GetCustomSettings("^Measurement$"))
            {
                acqSetting.SetMeasurement(m.Measvibdyn, integration, 0.0f, upperCutoffFrequency, volt2SIFactor);
            }
            else
            {
                acqSetting.SetMeasurement(m.Measvibdyn, integration, 0.0f, (float)DEFAULT_UPPER_CUTOFF_FREQUENCY, volt2SIFactor);
            }
            // Written in both branches, so the DC-removal cutoff always follows the property.
            acqSetting.SetCutoffFrequencyDcRemoval((float)this.CutOffFrequencyDcRemoval);
            // Example: RotationsPerCycleInstationary 1 selects RECTANGLE, while 4 selects HANNING.
            if (this.RotationsPerCycleInstationary != DEFAULT_ROTATIONS_PER_CYCLE_INSTATIONARY)
            {
                acqSetting.SetOrderAnalysisWindowType(m.Measvibdyn, WindowTypes.HANNING);
            }
            else
            {
                acqSetting.SetOrderAnalysisWindowType(m.Measvibdyn, WindowTypes.RECTANGLE);
            }
        }

        /// <summary>
        /// Writes the speed trigger settings, using the measurement block length in every branch.
        /// </summary>
        protected override void SetSpeedSettings(MeasureVibDynExt m, ZalmevanAbstractVibDynAcquisitionSetting acqSetting)
        {
            // Key source index 0 takes the helper path without a tachometer. Every other index
            // uses the tach helper with defaults or user values.
            if (this.SelectedKeySource.Value.Index == 0)
            {
                SpeedsettingsHelper.SetSpeedsettingWithoutTach(m.Measvibdyn.Speedsetting, (int)acqSetting.BlockLen);
            }
            else
            {
                // Without custom settings, the default subspeed, tolerance and overspeed ratio are
                // sent, with the flag set to true. The current NominalSpeed and OverSpeed are
                // still passed alongside them.
                if (!GetCustomSettings("^Measurement$"))
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("SetSpeedsettingWithTachAndDefaultsAndTimeoutCalc: CustomSettings: false: " +
                            "DEFAULT_NOMINAL_SPEED: {0}, NominalSpeed: {1}, DEFAULT_SUBSPEED: {2}, DEFAULT_SPEED_TOLERANCE: {3}, " +
                            "(DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / DEFAULT_NOMINAL_SPEED): {4}," +
                            "RotationsPerCycleInstationary: {5}, RotationsPerCycleStationary: {6}, m.Acqvibdyn.Decimationratedc: {7}, acqSetting.BlockLen: {8}",
                            ShaftBendingMeasurementViewModel.DEFAULT_NOMINAL_SPEED,
                            this.NominalSpeed,
                            ShaftBendingMeasurementViewModel.DEFAULT_SUBSPEED,
                            ShaftBendingMeasurementViewModel.DEFAULT_SPEED_TOLERANCE,
                            (ShaftBendingMeasurementViewModel.DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / ShaftBendingMeasurementViewModel.DEFAULT_NOMINAL_SPEED),
                            RotationsPerCycleInstationary,
                            RotationsPerCycleStationary,
                            m.Acqvibdyn.Decimationratedc,
                            acqSetting.BlockLen);
                    }

                    SpeedsettingsHelper.SetSpeedsettingWithTachAndDefaultsAndTimeoutCalc(m.Measvibdyn.Speedsetting, this.SelectedKeySource.Value,
                        ShaftBendingMeasurementViewModel.DEFAULT_NOMINAL_SPEED, this.NominalSpeed, ShaftBendingMeasurementViewModel.DEFAULT_SUBSPEED,
                        ShaftBendingMeasurementViewModel.DEFAULT_SPEED_TOLERANCE, this.OverSpeed, (ShaftBendingMeasurementViewModel.DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / ShaftBendingMeasurementViewModel.DEFAULT_NOMINAL_SPEED),
                        RotationsPerCycleInstationary, RotationsPerCycleStationary, m.Acqvibdyn.Decimationratedc, (int)acqSetting.BlockLen, true);
                }
                else
                {
                    // The ratio sent is the user's actual overspeed margin. For example, OverSpeed
                    // 3600 and NominalSpeed 3000 give 600 / 3000 = 0.2. A NominalSpeed of 0 yields
                    // an infinite or NaN ratio instead of an exception.
                    double realDiffOverToNominalSpeed = this.OverSpeed - this.NominalSpeed;
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("SetSpeedsettingWithTachAndDefaultsAndTimeoutCalc: CustomSettings: true: " +
                            "DEFAULT_NOMINAL_SPEED: {0}, NominalSpeed: {1}, Subspeed: {2}, SpeedTolerance: {3}, " +
                            "Overspeed: {9}, (realDiffOverToNominalSpeed / NominalSpeed): {4}, RotationsPerCycleInstationary: {5}, " +
                            "RotationsPerCycleStationary: {6}, m.Acqvibdyn.Decimationratedc: {7}, acqSetting.BlockLen: {8}",
                            ShaftBendingMeasurementViewModel.DEFAULT_NOMINAL_SPEED,
                            this.NominalSpeed,
                            this.Subspeed,
                            this.SpeedTolerance,
                            (realDiffOverToNominalSpeed / this.NominalSpeed),
                            RotationsPerCycleInstationary,
                            RotationsPerCycleStationary,
                            m.Acqvibdyn.Decimationratedc,
                            acqSetting.BlockLen,
                            this.OverSpeed);
                    }

                    SpeedsettingsHelper.SetSpeedsettingWithTachAndDefaultsAndTimeoutCalc(m.Measvibdyn.Speedsetting, this.SelectedKeySource.Value,
                        ShaftBendingMeasurementViewModel.DEFAULT_NOMINAL_SPEED, this.NominalSpeed, this.Subspeed, this.SpeedTolerance, this.OverSpeed,
                        (realDiffOverToNominalSpeed / this.NominalSpeed), RotationsPerCycleInstationary, RotationsPerCycleStationary,
                        m.Acqvibdyn.Decimationratedc, (int)acqSetting.BlockLen, false);
                }
            }

        }

        /// <summary>
        /// The check mirror of SetMeasurementAcqSettings: it validates the structure with the same
        /// fixed lower cutoff of 0.
        /// </summary>
        protected override void CheckMeasurementAcqSettings(ZalmevanAbstractVibDynAcquisitionSetting acqSetting, MeasureVibDynExt m, short integration, float volt2SIFactor)
        {
            // The device values are copied into the properties before CheckMeasurement, so the
            // check uses the upper cutoff just read rather than the earlier property value.
            // Setting CutOffFrequencyDcRemoval also moves the analysis band minimum.
            if (GetCustomSettings("^Measurement$"))
            {
                this.CutOffFrequencyDcRemoval = m.Acqvibdyn.Cutofffrequencydc;
                this.UpperCutoffFrequency = m.Measvibdyn.Bandwidthsettings.Cutofffrequencyhigh;

                // Without custom settings, the check runs against the 100 Hz default and the
                // properties are not touched.
                acqSetting.CheckMeasurement(m.Measvibdyn, integration, 0.0f, (float)UpperCutoffFrequency, volt2SIFactor);
            }
            else
            {
                acqSetting.CheckMeasurement(m.Measvibdyn, integration, 0.0f, (float)DEFAULT_UPPER_CUTOFF_FREQUENCY, volt2SIFactor);
            }
        }

        /// <summary>
        /// Reads the speed settings back from the structure into the properties, then validates
        /// them with the same helper choices as SetSpeedSettings.
        /// </summary>
        protected override void CheckSpeedSettings(MeasureVibDynExt m, ZalmevanAbstractVibDynAcquisitionSetting acqSetting)
        {
            if (this.SelectedKeySource.Value.Index == 0)
            {
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(m.Measvibdyn.Speedsetting, (int)acqSetting.BlockLen);
            }
            else
            {
                // The trigger table must have at least four entries. Entry 0 holds the subspeed
                // and entry 3 the overspeed.
                this.Subspeed = m.Measvibdyn.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                this.OverSpeed = m.Measvibdyn.Speedsetting.Speedstarttriggermode[3].Speedvalue;
                // Entries 1 and 2 bound a speed band, and its midpoint and half-width become
                // NominalSpeed and SpeedTolerance. For example, 2950 and 3050 give 3000 and 50.
                this.NominalSpeed = (m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue + m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                this.SpeedTolerance = (m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue - m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                // The trigger source values of entries 1 and 2 are cast to short as the stationary
                // and instationary rotations per cycle.
                this.RotationsPerCycleStationary = (short)m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Triggersourcevalue;
                this.RotationsPerCycleInstationary = (short)m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Triggersourcevalue;

                // Both branches run after the values above were read, so the logged and checked
                // figures come from the device.
                if (!GetCustomSettings("^Measurement$"))
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("CheckSpeedsettingWithTachAndDefaultsAndTimeoutCalc: CustomSettings: false: " +
                            "DEFAULT_NOMINAL_SPEED: {0}, NominalSpeed: {1}, DEFAULT_SUBSPEED: {2}, DEFAULT_SPEED_TOLERANCE: {3}, " +
                            "(DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / DEFAULT_NOMINAL_SPEED): {4}," +
                            "RotationsPerCycleInstationary: {5}, RotationsPerCycleStationary: {6}, m.Acqvibdyn.Decimationratedc: {7}, acqSetting.BlockLen: {8}",
                            ShaftBendingMeasurementViewModel.DEFAULT_NOMINAL_SPEED,
                            this.NominalSpeed,
                            ShaftBendingMeasurementViewModel.DEFAULT_SUBSPEED,
                            ShaftBendingMeasurementViewModel.DEFAULT_SPEED_TOLERANCE,
                            (ShaftBendingMeasurementViewModel.DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / ShaftBendingMeasurementViewModel.DEFAULT_NOMINAL_SPEED),
                            RotationsPerCycleInstationary,
                            RotationsPerCycleStationary,
                            m.Acqvibdyn.Decimationratedc,
                            acqSetting.BlockLen);
                    }

                    SpeedsettingsHelper.CheckSpeedsettingWithTachAndDefaultsAndTimeoutCalc(m.Measvibdyn.Speedsetting, this.SelectedKeySource.Value,
                        ShaftBendingMeasurementViewModel.DEFAULT_NOMINAL_SPEED, this.NominalSpeed, ShaftBendingMeasurementViewModel.DEFAULT_SUBSPEED,
                        ShaftBendingMeasurementViewModel.DEFAULT_SPEED_TOLERANCE, this.OverSpeed, (ShaftBendingMeasurementViewModel.DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / ShaftBendingMeasurementViewModel.DEFAULT_NOMINAL_SPEED),
                        RotationsPerCycleInstationary, RotationsPerCycleStationary, m.Acqvibdyn.Decimationratedc, (int)acqSetting.BlockLen, true);
                    // Runs after the check, so the check sees the device values. After that, the
                    // speed properties and this class's defaults are restored.
                    this.ResetSpeedCustomSetting();
                }
                else
                {
                    // Same ratio as in SetSpeedSettings, computed here from the values just read
                    // from the device.
                    double realDiffOverToNominalSpeed = this.OverSpeed - this.NominalSpeed;
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("CheckSpeedsettingWithTachAndDefaultsAndTimeoutCalc: CustomSettings: true: " +
                            "DEFAULT_NOMINAL_SPEED: {0}, NominalSpeed: {1}, Subspeed: {2}, SpeedTolerance: {3}, " +
                            "OverSpeed: {9}, (realDiffOverToNominalSpeed / NominalSpeed): {4}, RotationsPerCycleInstationary: {5}, " +
                            "RotationsPerCycleStationary: {6}, m.Acqvibdyn.Decimationratedc: {7}, acqSetting.BlockLen: {8}",
                            ShaftBendingMeasurementViewModel.DEFAULT_NOMINAL_SPEED,
                            this.NominalSpeed,
                            this.Subspeed,
                            this.SpeedTolerance,
                            (realDiffOverToNominalSpeed / this.NominalSpeed),
                            RotationsPerCycleInstationary,
                            RotationsPerCycleStationary,
                            m.Acqvibdyn.Decimationratedc,
                            acqSetting.BlockLen,
                            this.OverSpeed);
                    }

                    SpeedsettingsHelper.CheckSpeedsettingWithTachAndDefaultsAndTimeoutCalc(m.Measvibdyn.Speedsetting, this.SelectedKeySource.Value,
                        ShaftBendingMeasurementViewModel.DEFAULT_NOMINAL_SPEED, this.NominalSpeed, this.Subspeed, this.SpeedTolerance, this.OverSpeed,
                        (realDiffOverToNominalSpeed / this.NominalSpeed), RotationsPerCycleInstationary, RotationsPerCycleStationary,
                        m.Acqvibdyn.Decimationratedc, (int)acqSetting.BlockLen, false);
                }
            }
        }

        /// <summary>
        /// Copies the acquisition setting's measurement frequency range into the cutoff limits.
        /// Because GetAcquisitionSetting never returns null here, both limits are always updated.
        /// </summary>
        protected override void UpdateFrequencyRanges(Evaluation sEvaluation)
        {
            ZalmevanAbstractVibDynAcquisitionSetting sSetting = GetAcquisitionSetting(sEvaluation);
            if (sSetting != null)
            {
                this.CutoffFreqMax = sSetting.MeasureFreqRangeMax;
                this.CutoffFreqMin = sSetting.MeasureFreqRangeMin;
            }
        }

        /// <summary>
        /// Shown with the lower cutoff label and limited to 0.01–0.20 Hz by the validator. The
        /// setter itself checks nothing.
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
            get
            {
                return this._cutOffFrequencyDcRemoval;
            }
            // Store, notify, then push the value to the analysis band minimum. Analysis must be
            // non-null.
            set
            {
                this._cutOffFrequencyDcRemoval = value;
                this.RaisePropertyChanged(nameof(CutOffFrequencyDcRemoval));

                // Keeps the analysis band starting at the DC-removal cutoff, so order analysis
                // does not show content below it.
                this.Analysis.BandRangeRangeMin = value;
            }
        }

        /// <summary>
        /// Always false, so the inherited lower cutoff field stays hidden.
        /// </summary>
        public override bool ShowLowerCutoffFrequency
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always true given the override above, and the DC-removal property's Visible expression
        /// refers to it.
        /// </summary>
        public bool ShowCutOffFrequencyDcRemoval
        {
            get
            {
                return !this.ShowLowerCutoffFrequency;
            }
        }

        /// <summary>
        /// Cross-field check, run only when custom measurement settings are on.
        /// </summary>
        [CrossCheckMethod]
        public override CheckResult CheckCutoffFrequencySetting()
        {
            CheckResult result = null;

            // The upper cutoff must be strictly greater. For example, 0.1 Hz upper with 0.1 Hz DC
            // removal fails, while 100 Hz passes.
            if (GetCustomSettings("^Measurement$") && this.UpperCutoffFrequency <= this.CutOffFrequencyDcRemoval)
            {
                String displayName1 = PropertyHelper.GetDisplayName(() => this.UpperCutoffFrequency, "CommonProfileModule");
                String displayName2 = PropertyHelper.GetDisplayName(() => this.CutOffFrequencyDcRemoval, "CommonProfileModule");

                result = new CheckResult();
                result.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"), displayName1, displayName2);
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.UpperCutoffFrequency));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.CutOffFrequencyDcRemoval));
            }

            // Null means the check passed. Otherwise the result carries the localised message and
            // both properties, so each one can be marked.
            return result;
        }
    }
}
