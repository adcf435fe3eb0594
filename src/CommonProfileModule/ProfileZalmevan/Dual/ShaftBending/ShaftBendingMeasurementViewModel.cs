/*
 * Provides a channel view model for shaft-bending measurement in micrometers, offering three
 * evaluations (zero-to-peak, peak-to-peak, RMS) and linking each to one scalar source that reads a
 * float field of the channel's status block. The Set* methods push the view model's filter and
 * speed properties into an acquisition setting and a measurement structure. The Check* methods do
 * the reverse: they read stored values back into the properties and then verify them. Whether user
 * values or the class defaults are used depends on GetCustomSettings(@"^Measurement$").
 * InitEvaluations and InitScalarSources must run before the update methods, because those methods
 * compare against or dereference the fields they fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Linq.Expressions;
using CommonDAVFramework.Helper;
using CommonDAVFramework.Attributes;
using log4net;
using CommonDeviceInterface.Profile;
using WendyProfileModule.Common;
using CommonProfileModule.Profile;
using Prism.Events;
using DravaRia.AtgCommunication;
using CommonProfileModule.ProfileZalmevan.AcquisitionSetting;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using WendyProfileModule.Interfaces;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.ProfileZalmevan.Dual.ShaftBending
{
    /// <summary>
    /// Overrides hooks of ZalmevanAbstractVibrationMeasurementViewModel to give it shaft-bending
    /// evaluations, scalar sources, frequency limits and speed triggering.
    /// </summary>
    public class ShaftBendingMeasurementViewModel : ZalmevanAbstractVibrationMeasurementViewModel
    {
        /// <summary>
        /// UpdateScalarSource and MRangeMax compare these by reference, so they must stay the same
        /// instances that are placed in AvailableEvaluations.
        /// </summary>
        protected Evaluation _shaftBending0P;
        protected Evaluation _shaftBendingPP;
        protected Evaluation _shaftBendingRMS;

        /// <summary>
        /// One source per evaluation, created in InitScalarSources; UpdateMeasuringRange
        /// dereferences all three, so calling it earlier throws.
        /// </summary>
        private NumericScalarSource _scalarShaftBending0P;
        private NumericScalarSource _scalarShaftBendingPP;
        private NumericScalarSource _scalarShaftBendingRMS;

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Starts at double 0.1. ResetToDefault assigns the float 0.1f widened to double, so after
        /// a reset the value is 0.100000001490116 and not exactly 0.1.
        /// </summary>
        private double _cutOffFrequencyDcRemoval = 0.1;

        /// <summary>
        /// These defaults replace the user values whenever custom measurement settings are off, and
        /// ResetToDefault reapplies them.
        /// </summary>
        private static double DEFAULT_UPPER_CUTOFF_FREQUENCY = 100;
        private static double DEFAULT_LOWER_CUTOFF_FREQUENCY = 0;
        private static short DEFAULT_ROTATIONS_PER_CYCLE_INSTATIONARY = 1;
        private static double DEFAULT_SUBSPEED = 1;
        private static float DEFAULT_CUTOFF_FREQUENCY_DC_REMOVAL = 0.1f;
        private static double DEFAULT_NOMINAL_SPEED = 3000;
        private static double DEFAULT_SPEED_TOLERANCE = 50;
        /// <summary>
        /// In default mode it is divided by DEFAULT_NOMINAL_SPEED, which gives the overspeed ratio
        /// 500 / 3000 ≈ 0.1667 handed to the speed helpers.
        /// </summary>
        private static double DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED = 500;

        public ShaftBendingMeasurementViewModel(WendyBaseInterface.WendyProfil.AbstractSingleChannelPart parent, WendyBaseInterface.WendyProfile.ISensorInput feeder,
                byte channelNo) : base(parent, feeder, channelNo)
        {
        }

        /// <summary>
        /// Runs the base reset first and then restores this class's filter and rotation defaults on
        /// top.
        /// </summary>
        protected override void ResetSpeedCustomSetting()
        {
            base.ResetSpeedCustomSetting();
            ResetToDefault();
        }

        /// <summary>
        /// Each default goes through a lambda that calls the property setter, so the setters' side
        /// effects also run, such as CutOffFrequencyDcRemoval updating Analysis.BandRangeRangeMin.
        /// The explicit delegate casts fix the generic type argument, for example float for the
        /// DC-removal cutoff.
        /// </summary>
        private void ResetToDefault()
        {
            PropertyHelper.ForcePropertyChange((Action<double>)(x => UpperCutoffFrequency = x), DEFAULT_UPPER_CUTOFF_FREQUENCY);
            PropertyHelper.ForcePropertyChange((Action<double>)(x => LowerCutoffFrequency = x), DEFAULT_LOWER_CUTOFF_FREQUENCY);
            PropertyHelper.ForcePropertyChange((Action<short>)(x => RotationsPerCycleInstationary = x), DEFAULT_ROTATIONS_PER_CYCLE_INSTATIONARY);
            PropertyHelper.ForcePropertyChange((Action<double>)(x => Subspeed = x), DEFAULT_SUBSPEED);
            PropertyHelper.ForcePropertyChange((Action<float>)(x => CutOffFrequencyDcRemoval = x), DEFAULT_CUTOFF_FREQUENCY_DC_REMOVAL);
        }

        /// <summary>
        /// Ignores the evaluation and returns a new ShaftBendingAcq on every call, so the result is
        /// never null.
        /// </summary>
        protected override ZalmevanAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            return new ShaftBendingAcq();
        }

        /// <summary>
        /// Only order analysis is offered, and it is also preselected.
        /// </summary>
        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            return new ZalmevanAnalysisViewModel(
                    channelNumber, 
                    feeder, 
                    new AnalysisEnum[] {
                            AnalysisEnum.OrderAnalysis
                    })
                {
                    SelectedAnalysis = AnalysisEnum.OrderAnalysis
                };
        }

        /// <summary>
        /// The ids 30, 31 and 32 are what GetEvaluation maps the short ids 1, 2 and 3 onto.
        /// </summary>
        protected override void InitEvaluations()
        {
            _shaftBending0P = new Evaluation("CommonProfileModule", "lblShaftBending0P", "unit_micrometer", 30);
            _shaftBendingPP = new Evaluation("CommonProfileModule", "lblShaftBendingPP", "unit_micrometer", 31);
            _shaftBendingRMS = new Evaluation("CommonProfileModule", "lblShaftBendingRMS", "unit_micrometer", 32);
        }

        /// <summary>
        /// The list is replaced only for the micrometer unit; for any other unit the previous
        /// AvailableEvaluations stays as it is.
        /// </summary>
        protected override void UpdateAvailableEvaluations(string sensorUnit)
        {
            if (sensorUnit == "unit_micrometer")
            {
                AvailableEvaluations = new List<Evaluation>
                {
                    _shaftBending0P,
                    _shaftBendingPP,
                    _shaftBendingRMS
                };
            }

            // With no selection, the first entry is chosen, or null if the list is empty. An
            // existing selection is kept, and a change notification refreshes its bindings.
            if (SelectedEvaluation == null)
            {
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
            }
            else
            {
                RaisePropertyChanged("SelectedEvaluation");
            }
        }

        protected override byte GetEvalId(Evaluation _selectedEvaluation)
        {
            return _selectedEvaluation.EvaluationId;
        }

        /// <summary>
        /// Maps the short ids 1–3 onto 30–32 by calling itself; the inner call falls through to the
        /// list lookup. Example: evalId 2 → GetEvaluation(31) → _shaftBendingPP if it is listed. An
        /// id not in AvailableEvaluations yields null.
        /// </summary>
        protected override Evaluation GetEvaluation(byte evalId)
        {
            if (evalId == 1)
            {
                return GetEvaluation(30);
            }
            if (evalId == 2)
            {
                return GetEvaluation(31);
            }
            if (evalId == 3)
            {
                return GetEvaluation(32);
            }

            return AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == evalId);
        }

        /// <summary>
        /// All three sources get the same bounds, whichever evaluation is selected.
        /// </summary>
        protected override void UpdateMeasuringRange(double rangeMin, double rangeMax)
        {
            _scalarShaftBending0P.RangeMin = rangeMin;
            _scalarShaftBending0P.RangeMax = rangeMax;
            _scalarShaftBendingPP.RangeMin = rangeMin;
            _scalarShaftBendingPP.RangeMax = rangeMax;
            _scalarShaftBendingRMS.RangeMin = rangeMin;
            _scalarShaftBendingRMS.RangeMax = rangeMax;
        }

        /// <summary>
        /// All three ValueSources read the same StatusData block at (24, channel, 0) and differ
        /// only in the field they select. The Source addresses differ only in their last index (4,
        /// 2, 3). RangeMin starts at 0 until UpdateMeasuringRange overwrites both bounds.
        /// </summary>
        protected override void InitScalarSources()
        {
            _scalarShaftBending0P = new NumericScalarSource("0-P", "CommonProfileModule", "lblShaftBending0P");
            _scalarShaftBending0P.ValueSource =
                BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                    new BlockAddress(24, (byte)ChannelNumber, 0), x => x._Zero2Peak);
            ((AbstractScalarSource)_scalarShaftBending0P).UnitId = "unit_micrometer";
            _scalarShaftBending0P.RangeMin = 0;
            ((AbstractScalarSource)_scalarShaftBending0P).Source = new BlockAddress(3, (byte)ChannelNumber, 4);

            _scalarShaftBendingPP = new NumericScalarSource("P-P", "CommonProfileModule", "lblShaftBendingPP");
            _scalarShaftBendingPP.ValueSource =
                BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                    new BlockAddress(24, (byte)ChannelNumber, 0), x => x._Peak2Peak);
            ((AbstractScalarSource)_scalarShaftBendingPP).UnitId = "unit_micrometer";
            _scalarShaftBendingPP.RangeMin = 0;
            ((AbstractScalarSource)_scalarShaftBendingPP).Source = new BlockAddress(3, (byte)ChannelNumber, 2);

            _scalarShaftBendingRMS = new NumericScalarSource("RMS", "CommonProfileModule", "lblShaftBendingRMS");
            _scalarShaftBendingRMS.ValueSource =
                BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                    new BlockAddress(24, (byte)ChannelNumber, 0), x => x._RMS);
            ((AbstractScalarSource)_scalarShaftBendingRMS).UnitId = "unit_micrometer";
            _scalarShaftBendingRMS.RangeMin = 0;
            ((AbstractScalarSource)_scalarShaftBendingRMS).Source = new BlockAddress(3, (byte)ChannelNumber, 3);
        }

        /// <summary>
        /// If SelectedEvaluation is none of the three, for example null, ScalarSources is left
        /// unchanged.
        /// </summary>
        protected override void UpdateScalarSource()
        {
            if (SelectedEvaluation == _shaftBending0P)
            {
                ScalarSources =
                    new List<AbstractScalarSource>
                    {
                        _scalarShaftBending0P
                    };
            }
            else if (SelectedEvaluation == _shaftBendingPP)
            {
                ScalarSources =
                    new List<AbstractScalarSource>
                    {
                        _scalarShaftBendingPP
                    };
            }
            else if (SelectedEvaluation == _shaftBendingRMS)
            {
                ScalarSources =
                    new List<AbstractScalarSource>
                    {
                        _scalarShaftBendingRMS
                    };
            }
        }

        /// <summary>
        /// The base range is the span of the sensor's valid AC input converted to SI units. For
        /// example, limits of 10 and -10 with a factor of 8 give 160. Zero-to-peak is half of that
        /// (80), peak-to-peak is the full 160, and RMS divides by 2√2, which is the sine relation
        /// between peak-to-peak and RMS (≈56.57). Any other selection falls back to the full span.
        /// </summary>
        public override double MRangeMax
        {
            get
            {
                double range = Math.Abs(_feeder.ValidACRangeMax - _feeder.ValidACRangeMin) * _feeder.Volt2SIFactor;

                if (SelectedEvaluation == _shaftBending0P)
                {
                    return range / 2;
                }
                if (SelectedEvaluation == _shaftBendingPP)
                {
                    return range;
                }
                if (SelectedEvaluation == _shaftBendingRMS)
                {
                    return range / (2 * Math.Sqrt(2));
                }
                return range;
            }
        }

        /// <summary>
        /// Adds the order-analysis configuration groups to the measurement's own groups.
        /// </summary>
        protected override void AddAdditionalConfigGroups(List<CommonDeviceInterface.Profile.ProfileConfigGroup> configGroups)
        {
            configGroups.AddRange(Analysis.ConfigGroups);
        }

        /// <summary>
        /// The lower cutoff is always sent as 0. The upper cutoff is the user value in custom mode
        /// and 100 otherwise.
        /// </summary>
        protected override void SetMeasurementAcqSettings(ZalmevanAbstractVibDynAcquisitionSetting acqSetting, MeasureVibDynExt m, short integration, float lowerCutoffFrequency, float upperCutoffFrequency, float volt2SIFactor)
        {
            if (GetCustomSettings(@"^Measurement$"))
            {
                acqSetting.SetMeasurement(m.Measvibdyn, integration, 0, upperCutoffFrequency, volt2SIFactor);
            }
            else
            {
                acqSetting.SetMeasurement(m.Measvibdyn, integration, 0, (float)DEFAULT_UPPER_CUTOFF_FREQUENCY, volt2SIFactor);
            }

            // Sent in both modes; outside custom mode the property normally holds the default
            // again after a check has reset it.
            acqSetting.SetCutoffFrequencyDcRemoval((float)CutOffFrequencyDcRemoval);

            // A Hanning window is chosen whenever rotations per cycle (instationary) differ from
            // 1; at exactly 1 a rectangular window is used.
            if (RotationsPerCycleInstationary != DEFAULT_ROTATIONS_PER_CYCLE_INSTATIONARY)
            {
                acqSetting.SetOrderAnalysisWindowType(m.Measvibdyn, PelraVia.GeneratedCode.WindowTypes.HANNING);
            }
            else
            {
                acqSetting.SetOrderAnalysisWindowType(m.Measvibdyn, PelraVia.GeneratedCode.WindowTypes.RECTANGLE);
            }
        }

        /// <summary>
        /// Key-source index 0 takes the path without a tachometer, which needs only the block
        /// length.
        /// </summary>
        protected override void SetSpeedSettings(MeasureVibDynExt m, ZalmevanAbstractVibDynAcquisitionSetting acqSetting)
        {
            if (SelectedKeySource.Value.Index == 0)
            {
                SpeedsettingsHelper.SetSpeedsettingWithoutTach(m.Measvibdyn.Speedsetting, (int)acqSetting.BlockLen);
            }
            else
            {
                // In default mode, subspeed, tolerance and overspeed ratio come from the
                // constants, while NominalSpeed, OverSpeed and both rotation counts still come
                // from the properties. The final flag is true.
                if (!GetCustomSettings(@"^Measurement$"))
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("SetSpeedsettingWithTachAndDefaultsAndTimeoutCalc: CustomSettings: false: " +
                            $"DEFAULT_NOMINAL_SPEED: {DEFAULT_NOMINAL_SPEED}, NominalSpeed: {NominalSpeed}, DEFAULT_SUBSPEED: {DEFAULT_SUBSPEED}, " +
                            $"DEFAULT_SPEED_TOLERANCE: {DEFAULT_SPEED_TOLERANCE}, (DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / DEFAULT_NOMINAL_SPEED): {DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / DEFAULT_NOMINAL_SPEED}," +
                            $"RotationsPerCycleInstationary: {RotationsPerCycleInstationary}, RotationsPerCycleStationary: {RotationsPerCycleStationary}, m.Acqvibdyn.Decimationratedc: {m.Acqvibdyn.Decimationratedc}, acqSetting.BlockLen: {acqSetting.BlockLen}");
                    }
                    SpeedsettingsHelper.SetSpeedsettingWithTachAndDefaultsAndTimeoutCalc(
                        m.Measvibdyn.Speedsetting,
                        SelectedKeySource.Value, DEFAULT_NOMINAL_SPEED, NominalSpeed, DEFAULT_SUBSPEED,
                        DEFAULT_SPEED_TOLERANCE, OverSpeed, DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / DEFAULT_NOMINAL_SPEED,
                        RotationsPerCycleInstationary, RotationsPerCycleStationary,
                        m.Acqvibdyn.Decimationratedc, (int)acqSetting.BlockLen, true);
                }
                else
                {
                    // In custom mode the overspeed ratio is derived from the properties. Example:
                    // OverSpeed 3600 and NominalSpeed 3000 give 600 / 3000 = 0.2. A NominalSpeed
                    // of 0 makes the double division yield infinity or NaN rather than throw.
                    var realDiffOverToNominalSpeed = OverSpeed - NominalSpeed;
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("SetSpeedsettingWithTachAndDefaultsAndTimeoutCalc: CustomSettings: true: " +
                            $"DEFAULT_NOMINAL_SPEED: {DEFAULT_NOMINAL_SPEED}, NominalSpeed: {NominalSpeed}, Subspeed: {Subspeed}, " +
                            $"SpeedTolerance: {SpeedTolerance}, Overspeed: {OverSpeed}, (realDiffOverToNominalSpeed / NominalSpeed): {realDiffOverToNominalSpeed / NominalSpeed}, RotationsPerCycleInstationary: {RotationsPerCycleInstationary}, RotationsPerCycleStationary: {RotationsPerCycleStationary}, " +
                            $"m.Acqvibdyn.Decimationratedc: {m.Acqvibdyn.Decimationratedc}, acqSetting.BlockLen: {acqSetting.BlockLen}");
                    }
                    SpeedsettingsHelper.SetSpeedsettingWithTachAndDefaultsAndTimeoutCalc(
                        m.Measvibdyn.Speedsetting,
                        SelectedKeySource.Value, DEFAULT_NOMINAL_SPEED, NominalSpeed, Subspeed,
                        SpeedTolerance, OverSpeed, realDiffOverToNominalSpeed / NominalSpeed,
                        RotationsPerCycleInstationary, RotationsPerCycleStationary,
                        m.Acqvibdyn.Decimationratedc, (int)acqSetting.BlockLen, false);
                }
            }
        }

        /// <summary>
        /// In custom mode the stored DC-removal cutoff and high cutoff are first copied into the
        /// properties; setting the DC cutoff also moves Analysis.BandRangeRangeMin. In default
        /// mode, the check runs against the 100 Hz default instead.
        /// </summary>
        protected override void CheckMeasurementAcqSettings(ZalmevanAbstractVibDynAcquisitionSetting acqSetting, MeasureVibDynExt m, short integration, float volt2SIFactor)
        {
            if (GetCustomSettings(@"^Measurement$"))
            {
                CutOffFrequencyDcRemoval = m.Acqvibdyn.Cutofffrequencydc;
                UpperCutoffFrequency = m.Measvibdyn.Bandwidthsettings.Cutofffrequencyhigh;
                acqSetting.CheckMeasurement(m.Measvibdyn, integration, 0, (float)UpperCutoffFrequency, volt2SIFactor);
            }
            else
            {
                acqSetting.CheckMeasurement(m.Measvibdyn, integration, 0, (float)DEFAULT_UPPER_CUTOFF_FREQUENCY, volt2SIFactor);
            }
        }

        /// <summary>
        /// The tachometer branch reads four trigger modes, so Speedstarttriggermode needs at least
        /// four entries or indexing throws.
        /// </summary>
        protected override void CheckSpeedSettings(MeasureVibDynExt m, ZalmevanAbstractVibDynAcquisitionSetting acqSetting)
        {
            if (SelectedKeySource.Value.Index == 0)
            {
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(m.Measvibdyn.Speedsetting, (int)acqSetting.BlockLen);
            }
            else
            {
                // Entry 0 holds the subspeed, and entry 3 holds the overspeed.
                Subspeed = m.Measvibdyn.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                OverSpeed = m.Measvibdyn.Speedsetting.Speedstarttriggermode[3].Speedvalue;
                // Entries 1 and 2 bound a band around nominal speed, so nominal is their midpoint
                // and tolerance is half their width. Example: 2950 and 3050 give a nominal of 3000
                // and a tolerance of 50.
                NominalSpeed = ((m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue
                        + m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2);
                SpeedTolerance = ((m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue
                        - m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2);

                // The rotation counts are read before the mode branch, so both check paths use the
                // stored values.
                RotationsPerCycleStationary = (short)m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Triggersourcevalue;
                RotationsPerCycleInstationary = (short)m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Triggersourcevalue;

                if (!GetCustomSettings(@"^Measurement$"))
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("CheckSpeedsettingWithTachAndDefaultsAndTimeoutCalc: CustomSettings: false: " +
                            $"DEFAULT_NOMINAL_SPEED: {DEFAULT_NOMINAL_SPEED}, NominalSpeed: {NominalSpeed}, DEFAULT_SUBSPEED: {DEFAULT_SUBSPEED}, " +
                            $"DEFAULT_SPEED_TOLERANCE: {DEFAULT_SPEED_TOLERANCE}, (DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / DEFAULT_NOMINAL_SPEED): {DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / DEFAULT_NOMINAL_SPEED}," +
                            $"RotationsPerCycleInstationary: {RotationsPerCycleInstationary}, RotationsPerCycleStationary: {RotationsPerCycleStationary}, m.Acqvibdyn.Decimationratedc: {m.Acqvibdyn.Decimationratedc}, acqSetting.BlockLen: {acqSetting.BlockLen}");
                    }
                    SpeedsettingsHelper.CheckSpeedsettingWithTachAndDefaultsAndTimeoutCalc(
                        m.Measvibdyn.Speedsetting,
                        SelectedKeySource.Value, DEFAULT_NOMINAL_SPEED, NominalSpeed, DEFAULT_SUBSPEED,
                        DEFAULT_SPEED_TOLERANCE, OverSpeed, DEFAULT_OVERSPEED_DIFFERENCE_TO_NOMINALSPEED / DEFAULT_NOMINAL_SPEED,
                        RotationsPerCycleInstationary, RotationsPerCycleStationary,
                        m.Acqvibdyn.Decimationratedc, (int)acqSetting.BlockLen, true);

                    // After the default-mode check, the custom speed and filter properties go back
                    // to their defaults. This includes RotationsPerCycleInstationary, which
                    // returns to 1 and so replaces the value just read.
                    ResetSpeedCustomSetting();
                }
                else
                {
                    // Same ratio as in SetSpeedSettings, now computed from the values just read
                    // back.
                    var realDiffOverToNominalSpeed = OverSpeed - NominalSpeed;

                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("CheckSpeedsettingWithTachAndDefaultsAndTimeoutCalc: CustomSettings: true: " +
                            $"DEFAULT_NOMINAL_SPEED: {DEFAULT_NOMINAL_SPEED}, NominalSpeed: {NominalSpeed}, Subspeed: {Subspeed}, " +
                            $"SpeedTolerance: {SpeedTolerance}, OverSpeed: {OverSpeed}, (realDiffOverToNominalSpeed / NominalSpeed): {realDiffOverToNominalSpeed / NominalSpeed}, RotationsPerCycleInstationary: {RotationsPerCycleInstationary}, RotationsPerCycleStationary: {RotationsPerCycleStationary}, " +
                            $"m.Acqvibdyn.Decimationratedc: {m.Acqvibdyn.Decimationratedc}, acqSetting.BlockLen: {acqSetting.BlockLen}");
                    }

                    SpeedsettingsHelper.CheckSpeedsettingWithTachAndDefaultsAndTimeoutCalc(
                        m.Measvibdyn.Speedsetting,
                        SelectedKeySource.Value, DEFAULT_NOMINAL_SPEED, NominalSpeed, Subspeed,
                        SpeedTolerance, OverSpeed, realDiffOverToNominalSpeed / NominalSpeed,
                        RotationsPerCycleInstationary, RotationsPerCycleStationary,
                        m.Acqvibdyn.Decimationratedc, (int)acqSetting.BlockLen, false);
                }
            }
        }

        /// <summary>
        /// Copies the acquisition setting's measurable frequency span into the cutoff limits. The
        /// null check cannot fail with this class's GetAcquisitionSetting.
        /// </summary>
        protected override void UpdateFrequencyRanges(Evaluation sEvaluation)
        {
            var acqSetting = GetAcquisitionSetting(sEvaluation);
            if (acqSetting != null)
            {
                CutoffFreqMax = acqSetting.MeasureFreqRangeMax;
                CutoffFreqMin = acqSetting.MeasureFreqRangeMin;
            }
        }

        /// <summary>
        /// Shown as the lower cutoff and limited to 0.01–0.20 Hz. This value stands in for the
        /// lower cutoff, which is always sent as 0.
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
            get { return _cutOffFrequencyDcRemoval; }
            set
            {
                _cutOffFrequencyDcRemoval = value;
                RaisePropertyChanged("CutOffFrequencyDcRemoval");
                // Keeps the analysis band's lower limit equal to this cutoff, so Analysis must
                // exist whenever the property is set, including during ResetToDefault.
                Analysis.BandRangeRangeMin = value;
            }
        }

        /// <summary>
        /// Always false; the DC-removal cutoff is edited in place of the lower cutoff.
        /// </summary>
        public override bool ShowLowerCutoffFrequency
        {
            get { return false; }
        }

        /// <summary>
        /// Always true, because ShowLowerCutoffFrequency is overridden to false.
        /// </summary>
        public bool ShowCutOffFrequencyDcRemoval
        {
            get { return !ShowLowerCutoffFrequency; }
        }

        /// <summary>
        /// Returns null when custom settings are off or the upper cutoff is above the DC-removal
        /// cutoff. Because the test uses &lt;=, equal values also fail: 0.1 and 0.1 produce a
        /// result with a localized message that flags both properties.
        /// </summary>
        [CrossCheckMethod]
        public override CheckResult CheckCutoffFrequencySetting()
        {
            CheckResult checkResult = null;

            if (GetCustomSettings(@"^Measurement$"))
            {
                if (UpperCutoffFrequency <= CutOffFrequencyDcRemoval)
                {
                    var propUpperFrequency = PropertyHelper.GetDisplayName(() => UpperCutoffFrequency, "CommonProfileModule");
                    var propLowerFrequency = PropertyHelper.GetDisplayName(() => CutOffFrequencyDcRemoval, "CommonProfileModule");

                    checkResult = new CheckResult();
                    checkResult.Message =
                        string.Format(
                        PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"),
                        propUpperFrequency, propLowerFrequency);
                    checkResult.PropertyInfos.Add(
                        PropertyHelper.GetProperty(() => UpperCutoffFrequency));
                    checkResult.PropertyInfos.Add(
                        PropertyHelper.GetProperty(() => CutOffFrequencyDcRemoval));
                }
            }

            return checkResult;
        }
    }
}
