using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using log4net;
using WendyProfileModule;
using WendyProfileModule.Common;

namespace DixonProfileModule.ProfileDixon.Dual {
    [I18N("DixonProfileModule")]
    public abstract class DixonAbstractVibrationMeasurementViewModel : AbstractVibrationMeasurementViewModel {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected abstract DixonAbstractVibDynAcquisitionSetting GetAcquisitionSetting(
            Evaluation evaluation);

        protected DixonAbstractVibrationMeasurementViewModel(AbstractSingleChannelPart parent,
            Interfaces.ISensorInputExt feeder, int channelNumber) : base(parent, feeder, channelNumber) { }

        /// <summary>
        /// Order matters: the acquisition setting is written before the speed settings, and the
        /// metadata written afterwards takes its decimation rate from the acquisition block just
        /// filled.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer) {
            UpdateMeasurementNotOkBlockDataSource();

            ProfileHelper.GetStatusMetaData(configContainer);
            var mi = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            var blockMeasureVibration = configContainer.GetBlock<MeasureVibDynExt>(_ba_MeasureVibDyn);
            var blockStatusManager = configContainer.GetBlock<StatusManager>(_ba_statusManager);
            mi.SetValue(EvaluationMetaPath, SelectedEvaluation.EvaluationId);
            mi.SetValue(MeasurementRangeMetaPath, MeasuringRange);
            mi.SetValue(MeasurementCustomSettingsMetaPath, GetCustomSettings(@"^Measurement$"));
            // Outside time mode the default window is stored, so ReadFromContainer always finds a
            // value that should match one of AvailableTimeWindows.
            mi.SetValue(TimeWindowMetaPath,
                IsTimeModeSelected ? SelectedTimeWindow.TimeInMs : GetDefaultTimeWindow().TimeInMs);
            var integration = (short) (NeedsIntegration() ? 1 : 0);
            // Sensor volts-to-SI factor scaled by the integration unit factor, so the device
            // scales integrated values in the displayed unit.
            var volt2SIFactor = (float) (_feeder.Volt2SIFactor* IntegrationUnitFactor());

            var acqSetting = GetAcquisitionSetting(SelectedEvaluation);
            SetMeasurementAcqSettings(acqSetting, blockMeasureVibration, integration,
                (float) LowerCutoffFrequency, (float) UpperCutoffFrequency, volt2SIFactor);

            acqSetting.SetAcquisition(blockMeasureVibration.Acqvibdyn, _feeder.Source, (float) _feeder.ValidACRangeMin,
                (float) _feeder.ValidACRangeMax, (float) _feeder.ValidDCRangeMin, (float) _feeder.ValidDCRangeMax);

            SetSpeedSettings(blockMeasureVibration, acqSetting);

            // Status manager entries are zero-based while ChannelNumber starts at 1, hence the
            // minus one; channel 1 uses entry 0.
            blockStatusManager.Internalstate[ChannelNumber - 1].Expectationvalue = 0;
            blockStatusManager.Internalstate[ChannelNumber - 1].Internalstatusmask =
                (int) GetChannelNOkDelayedMask(ChannelNumber);
            // A second entry holds the delayed-only mask for the same channel, at the index
            // returned by GetStatusManagerIndexDelayed.
            blockStatusManager.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Expectationvalue = 0;
            blockStatusManager.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Internalstatusmask =
                (int) GetChannelNOkDelayedOnlyMask(ChannelNumber);

            RunUpDown.WriteToContainer(configContainer, this, _ba_MeasureVibDyn_Speed);
            
            // write simulation mode
            SimChannelType ct = SimulationModeManager.channelToChannelType(ChannelNumber);
            simManager.getEnumeratorOfSelectedSources(ct).ForEach(x => x.setDataSource(configContainer, _ba_MeasureVibDyn));
            WriteMetadataToContainer(configContainer, blockMeasureVibration.Acqvibdyn.Decimationrateac);
            
            Analysis.WriteToContainer(configContainer, this);
        }

        protected virtual void SetMeasurementAcqSettings(DixonAbstractVibDynAcquisitionSetting acqSetting,
            MeasureVibDynExt m, short integration, float lowerCutoffFrequency, float upperCutoffFrequency,
            float volt2SIFactor) {
            // Without custom measurement settings the cutoff frequencies entered by the user are
            // ignored, and the full frequency range of the acquisition setting is written instead.
            if (GetCustomSettings(@"^Measurement$")) {
                acqSetting.SetMeasurement(m.Measvibdyn, integration, lowerCutoffFrequency,
                    upperCutoffFrequency, volt2SIFactor);
            } else {
                acqSetting.SetMeasurement(m.Measvibdyn, integration,
                    acqSetting.MeasureFreqRangeMin,
                    acqSetting.MeasureFreqRangeMax, volt2SIFactor);
            }
        }

        protected virtual void SetSpeedSettings(MeasureVibDynExt m,
            DixonAbstractVibDynAcquisitionSetting acqSetting) {
            // Key source index 0 means no tachometer, so the speed block gets only a block length
            // adjusted to the time window.
            if (SelectedKeySource.Value.Index == 0) {
                int adjustedTimeBlockLen =
                    SpeedSettingsExtHelper.GetAdjustedTimeBlockLen(acqSetting.DecimationrateAC, SelectedTimeWindow);
                SpeedsettingsHelper.SetSpeedsettingWithoutTach(m.Measvibdyn.Speedsetting, adjustedTimeBlockLen);
            } else {
                if (GetCustomSettings(@"^Measurement$")) {
                    SpeedsettingsHelper.SetSpeedsettingWithTach(m.Measvibdyn.Speedsetting, SelectedKeySource.Value,
                        NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed,
                        RotationsPerCycleInstationary, RotationsPerCycleStationary,
                        (int) acqSetting.BlockLen);
                } else {
                    // Without custom settings only the nominal speed is written; the tolerance,
                    // sub speed, over speed and rotation counts are not passed.
                    SpeedsettingsHelper.SetSpeedsettingWithTach(m.Measvibdyn.Speedsetting, SelectedKeySource.Value,
                        NominalSpeed,
                        (int) acqSetting.BlockLen);
                }
            }
        }

        public override void ReadFromContainer(AtgContainer configContainer) {
            // Read order mirrors WriteToContainer: the evaluation and the custom flag must be
            // restored before the acquisition setting is chosen and the cutoffs are read back.
            ProfileHelper.GetStatusMetaData(configContainer); // damit die Metadaten in den Containern verfuegbar sind
            var mi = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            var m = configContainer.GetBlock<MeasureVibDynExt>(_ba_MeasureVibDyn);
            configContainer.GetBlock<StatusManager>(_ba_statusManager);

            var eval = mi.GetValue<byte>(EvaluationMetaPath);
            SelectedEvaluation = GetEvaluation(eval);
            MeasuringRange = mi.GetValue<double>(MeasurementRangeMetaPath);
            SetCustomSettings(@"^Measurement$", mi.GetValue<bool>(MeasurementCustomSettingsMetaPath));

            // Containers without a stored time window fall back to the default; a stored value
            // that matches no available window throws instead of being silently replaced.
            int timeWindowValue = mi.GetValueOrFallback<int>(TimeWindowMetaPath, GetDefaultTimeWindow().TimeInMs);
            var timeWindow = AvailableTimeWindows.FirstOrDefault(x => x.TimeInMs == timeWindowValue);
            if (timeWindow == null) {
                throw new ProfileConstandException(
                    "Unknown Time window with value " + timeWindowValue + " ms was written");
            }
            SelectedTimeWindow = timeWindow;

            var integration = (short) (NeedsIntegration() ? 1 : 0);
            var volt2SIFactor = (float) (_feeder.Volt2SIFactor * IntegrationUnitFactor());
            var acqSetting = GetAcquisitionSetting(SelectedEvaluation);
            CheckMeasurementAcqSettings(acqSetting, m, integration, volt2SIFactor);

            acqSetting.CheckAcquisition(m.Acqvibdyn, _feeder.Source, (float) _feeder.ValidACRangeMin,
                (float) _feeder.ValidACRangeMax, (float) _feeder.ValidDCRangeMin, (float) _feeder.ValidDCRangeMax);

            // Null if no key source matches both the index and the component of the stored tach
            // selection; CheckSpeedSettings then reads .Value from it.
            SelectedKeySource = KeySources.FirstOrDefault(x =>
                x.Value.Index == m.Measvibdyn.Speedsetting.Tachselect.Index &&
                x.Value.Component == m.Measvibdyn.Speedsetting.Tachselect.Component);

            CheckSpeedSettings(m, acqSetting);

            RunUpDown.ReadFromContainer(configContainer, this, _ba_MeasureVibDyn_Speed);
            Analysis.ReadFromContainer(configContainer, this);
            // Marks the state just read as unchanged, so only later user edits count as changes.
            _changeDetector.SetOriginals();
        }

        protected virtual Evaluation GetEvaluation(byte evalId) {
            // Null when the stored id matches no available evaluation.
            return AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == evalId);
        }

        protected virtual void CheckSpeedSettings(MeasureVibDynExt m,
            DixonAbstractVibDynAcquisitionSetting acqSetting) {
            if (SelectedKeySource.Value.Index == 0) {
                int adjustedTimeBlockLen =
                    SpeedSettingsExtHelper.GetAdjustedTimeBlockLen(acqSetting.DecimationrateAC, SelectedTimeWindow);
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(m.Measvibdyn.Speedsetting, adjustedTimeBlockLen);
            } else {
                // Trigger modes 0 to 3 hold sub speed, lower band, upper band and over speed.
                // Nominal speed and tolerance come from the band midpoint and half-width, e.g.
                // 2900 and 3100 give 3000 ± 100.
                SubSpeed = m.Measvibdyn.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                OverSpeed = m.Measvibdyn.Speedsetting.Speedstarttriggermode[3].Speedvalue;
                NominalSpeed = (m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue +
                                m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                SpeedTolerance = (m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue -
                                  m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                RotationsPerCycleStationary =
                    (short) m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Triggersourcevalue;
                RotationsPerCycleInstationary =
                    (short) m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Triggersourcevalue;

                if (GetCustomSettings(@"^Measurement$")) {
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(m.Measvibdyn.Speedsetting, SelectedKeySource.Value,
                        NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed,
                        RotationsPerCycleInstationary, RotationsPerCycleStationary,
                        (int) acqSetting.BlockLen);
                } else {
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(m.Measvibdyn.Speedsetting, SelectedKeySource.Value,
                        NominalSpeed, (int) acqSetting.BlockLen);
                    // The values just read count as non-custom, so the speed custom fields are
                    // reset after the check.
                    ResetSpeedCustomSetting();
                }
            }
        }

        protected virtual void CheckMeasurementAcqSettings(DixonAbstractVibDynAcquisitionSetting acqSetting,
            MeasureVibDynExt m,
            short integration, float volt2SIFactor) {
            if (GetCustomSettings(@"^Measurement$")) {
                // Cutoffs are taken from the container only in custom mode; otherwise the
                // acquisition setting's range is checked against the block.
                UpperCutoffFrequency = m.Measvibdyn.Bandwidthsettings.Cutofffrequencyhigh;
                LowerCutoffFrequency = m.Measvibdyn.Bandwidthsettings.Cutofffrequencylow;

                acqSetting.CheckMeasurement(m.Measvibdyn, integration, (float) LowerCutoffFrequency,
                    (float) UpperCutoffFrequency, volt2SIFactor);
            } else {
                acqSetting.CheckMeasurement(m.Measvibdyn, integration,
                    (float) acqSetting.MeasureFreqRangeMin,
                    (float) acqSetting.MeasureFreqRangeMax, volt2SIFactor);
            }
        }

        protected override void UpdateFrequencyRanges(Evaluation sEvaluation) {
            var acqSetting = GetAcquisitionSetting(sEvaluation);

            // A null acquisition setting leaves the previous limits in place.
            if (acqSetting != null) {
                CutoffFreqMax = acqSetting.MeasureFreqRangeMax;
                CutoffFreqMin = acqSetting.MeasureFreqRangeMin;
                AcqUpperCutOffFrequencyAC = acqSetting.UpperCutOffFrequencyAC;
            }
        }

        [CrossCheckMethod]
        public CheckResult CheckTimeWindowSetting() {
            if (GetCustomSettings(@"^Measurement$")) {
                if (IsTimeModeSelected) {
                    if (SelectedTimeWindow == null) {
                        string msg1 = PropertyHelper.GetDisplayName(() => SelectedTimeWindow,
                            "DixonProfileModule");
                        return new CheckResult {
                            Level = CheckLevel.Error,
                            Message = string.Format(
                                PropertyHelper.GetLocalizedString("lblSelectNewValue",
                                    "DixonProfileModule"), msg1),
                            PropertyInfos = {
                                PropertyHelper.GetProperty(() => SelectedTimeWindow)
                            }
                        };
                    }

                    var acqSetting = GetAcquisitionSetting(SelectedEvaluation);

                    return GetCheckFrequencyDcResult(acqSetting);
                }
            }

            return null;
        }

        protected virtual CheckResult GetCheckFrequencyDcResult(DixonAbstractVibDynAcquisitionSetting acqSetting) {
            // The effective lower frequency is the higher of the DC-removal cutoff and the user's
            // lower cutoff.
            double cutoffFrequencyDcRemoval = acqSetting != null
                ? Math.Max(acqSetting.GetCutoffFrequencyDcRemoval(), LowerCutoffFrequency)
                : LowerCutoffFrequency;
            // Warns when the window covers less than one period of that frequency: 500 ms at 1.5
            // Hz gives 750 < 1000, but 1000 ms at 1 Hz is accepted.
            if (SelectedTimeWindow.TimeInMs*cutoffFrequencyDcRemoval < 1000.0) {
                string msgString = PropertyHelper.GetDisplayName(() => LowerCutoffFrequency,
                    "DixonProfileModule");
                var checkResult = new CheckResult {
                    Level = CheckLevel.Warn,
                    Message = string.Format(
                        PropertyHelper.GetLocalizedString("lblNotRecommendedTimeWindow",
                            "DixonProfileModule"), msgString),
                    PropertyInfos = {
                        PropertyHelper.GetProperty(() => LowerCutoffFrequency),
                        PropertyHelper.GetProperty(() => SelectedTimeWindow)
                    }
                };
                return checkResult;
            }

            return null;
        }
    }
}
