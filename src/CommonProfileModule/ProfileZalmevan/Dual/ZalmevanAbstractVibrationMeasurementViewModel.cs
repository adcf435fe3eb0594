/*
 * Maps one vibration channel's settings to and from a configuration container. WriteToContainer
 * copies the selected evaluation, measuring range, custom-settings flag, acquisition values, speed
 * values and status masks into the container's blocks. ReadFromContainer reads the same blocks
 * back into the view model. In both directions the acquisition setting comes from the abstract
 * GetAcquisitionSetting for the selected evaluation. The "^Measurement$" custom-settings flag then
 * picks between the user's cutoff and speed values and the setting's own frequency range with a
 * nominal-speed-only speed setup.
 */
using log4net;
using System.Linq;
using System.Reflection;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonProfileModule.Profile.Dual;
using CommonProfileModule.ProfileZalmevan.AcquisitionSetting;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using static WendyBaseInterface.WidgetPaths.BypassCokHelper;

namespace CommonProfileModule.ProfileZalmevan.Dual;

[I18N("CommonProfileModule")]
public abstract class ZalmevanAbstractVibrationMeasurementViewModel : AbstractVibrationMeasurementViewModelWithBypassCok
{
    /// <summary>
    /// Supplies the acquisition setting for an evaluation. UpdateFrequencyRanges allows a null
    /// result, but the write and read paths use the result directly, so it must be non-null for
    /// SelectedEvaluation there.
    /// </summary>
    protected abstract ZalmevanAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation);

    public ZalmevanAbstractVibrationMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInput feeder, int channelNumber) : base(parent, feeder, channelNumber)
    {
    }

    #region I/O
    public override void WriteToContainer(AtgContainer configContainer)
    {
        // The bypass flag lives in status metadata keyed by channel number; ReadFromContainer
        // reads it back with a fallback of true.
        configContainer.GetStatusMetaData().SetElement(GetBypassAffectsChannelOkBsonPath(ChannelNumber), BypassAffectsCok);

        var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
        var measureVibDyn = configContainer.GetBlock<MeasureVibDynExt>(_ba_MeasureVibDyn);
        var statusManager = configContainer.GetBlock<StatusManager>(_ba_statusManager);

        basisInfo.SetValue(EvaluationMetaPath, SelectedEvaluation.EvaluationId);
        basisInfo.SetValue(MeasurementRangeMetaPath, MeasuringRange);
        basisInfo.SetValue(MeasurementCustomSettingsMetaPath, GetCustomSettings("^Measurement$"));

        // The integration flag is 1 when integration is needed, else 0. The SI factor is the
        // feeder's factor times the integration unit factor, for example 2.0 * 0.5 gives 1.0.
        var integration = (short)(NeedsIntegration() ? 0x01 : 0x00);
        var volt2SIFactor = (float)(_feeder.Volt2SIFactor * IntegrationUnitFactor());

        var acqSetting = GetAcquisitionSetting(SelectedEvaluation);
        // Measurement is set before acquisition and speed, and the speed step reuses the setting's
        // BlockLen.
        SetMeasurementAcqSettings(acqSetting, measureVibDyn, integration, (float)LowerCutoffFrequency, (float)UpperCutoffFrequency, volt2SIFactor);
        acqSetting.SetAcquisition(measureVibDyn.Acqvibdyn, _feeder.Source, (float)_feeder.ValidACRangeMin, (float)_feeder.ValidACRangeMax, (float)_feeder.ValidDCRangeMin, (float)_feeder.ValidDCRangeMax);
        SetSpeedSettings(measureVibDyn, acqSetting);

        // Channel numbers start at 1 while Internalstate is zero-based, so channel 1 writes index
        // 0. The channel's own entry gets the delayed mask, and its delayed entry gets the
        // delayed-only mask; both expect 0.
        statusManager.Internalstate[ChannelNumber - 1].Expectationvalue = 0x00;
        statusManager.Internalstate[ChannelNumber - 1].Internalstatusmask = (int)GetChannelNOkDelayedMask(ChannelNumber);
        statusManager.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Expectationvalue = 0x00;
        statusManager.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(ChannelNumber);

        RunUpDown.WriteToContainer(configContainer, this, _ba_MeasureVibDyn_Speed);
        // The decimation rate is read from the acquisition block that SetAcquisition has just
        // filled, so this call must stay after it.
        WriteMetadataToContainer(configContainer, measureVibDyn.Acqvibdyn.Decimationrateac);
        Analysis.WriteToContainer(configContainer, this);
    }
    protected virtual void SetMeasurementAcqSettings(ZalmevanAbstractVibDynAcquisitionSetting acqSetting, MeasureVibDynExt m, short integration, float lowerCutoffFrequency, float upperCutoffFrequency, float volt2SIFactor)
    {
        // With custom settings the user's cutoffs are written; otherwise the setting's measurement
        // frequency range is used as the band.
        if (GetCustomSettings("^Measurement$"))
        {
            acqSetting.SetMeasurement(m.Measvibdyn, integration, lowerCutoffFrequency, upperCutoffFrequency, volt2SIFactor);
        }
        else
        {
            acqSetting.SetMeasurement(m.Measvibdyn, integration, acqSetting.MeasureFreqRangeMin, acqSetting.MeasureFreqRangeMax, volt2SIFactor);
        }
    }

    protected virtual void SetSpeedSettings(MeasureVibDynExt m, ZalmevanAbstractVibDynAcquisitionSetting acqSetting)
    {
        // Key source index 0 takes the without-tach path, which writes only the block length.
        if (SelectedKeySource.Value.Index == 0)
        {
            SpeedsettingsHelper.SetSpeedsettingWithoutTach(m.Measvibdyn.Speedsetting, (int)acqSetting.BlockLen);
        }
        else
        {
            // Without custom settings only nominal speed is passed. With them, sub speed,
            // tolerance, over speed and both rotations-per-cycle values go too.
            if (!GetCustomSettings("^Measurement$"))
            {
                SpeedsettingsHelper.SetSpeedsettingWithTach(m.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, (int)acqSetting.BlockLen);
            }
            else
            {
                SpeedsettingsHelper.SetSpeedsettingWithTach(m.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, Subspeed, SpeedTolerance, OverSpeed, RotationsPerCycleInstationary, RotationsPerCycleStationary, (int)acqSetting.BlockLen);
            }
        }
    }

    public override void ReadFromContainer(AtgContainer configContainer)
    {
        var metaData = configContainer.GetStatusMetaData();
        // A container without this element is treated as bypass affecting channel OK.
        BypassAffectsCok = metaData.GetElementValueOrFallback(GetBypassAffectsChannelOkBsonPath(ChannelNumber), true);

        var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
        var measureVibDyn = configContainer.GetBlock<MeasureVibDynExt>(_ba_MeasureVibDyn);
        var statusManager = configContainer.GetBlock<StatusManager>(_ba_statusManager);

        var evalId = basisInfo.GetValue<byte>(EvaluationMetaPath);
        // GetEvaluation returns the default value when no available evaluation has the stored id.
        SelectedEvaluation = GetEvaluation(evalId);
        MeasuringRange = basisInfo.GetValue<double>(MeasurementRangeMetaPath);
        // The custom flag must be restored here, because the measurement and speed checks below
        // branch on it.
        SetCustomSettings("^Measurement$", basisInfo.GetValue<bool>(MeasurementCustomSettingsMetaPath));

        var integration = (short)(NeedsIntegration() ? 0x01 : 0x00);
        var volt2SIFactor = (float)(_feeder.Volt2SIFactor * IntegrationUnitFactor());

        var acqSetting = GetAcquisitionSetting(SelectedEvaluation);
        CheckMeasurementAcqSettings(acqSetting, measureVibDyn, integration, volt2SIFactor);
        acqSetting.CheckAcquisition(measureVibDyn.Acqvibdyn, _feeder.Source, (float)_feeder.ValidACRangeMin, (float)_feeder.ValidACRangeMax, (float)_feeder.ValidDCRangeMin, (float)_feeder.ValidDCRangeMax);
        // The key source is matched on both Index and Component of the stored tach selection. It
        // must be set before CheckSpeedSettings, which reads it.
        SelectedKeySource = KeySources.FirstOrDefault(x => x.Value.Index == measureVibDyn.Measvibdyn.Speedsetting.Tachselect.Index && x.Value.Component == measureVibDyn.Measvibdyn.Speedsetting.Tachselect.Component);
 
        CheckSpeedSettings(measureVibDyn, acqSetting);

        RunUpDown.ReadFromContainer(configContainer, this, _ba_MeasureVibDyn_Speed);
        Analysis.ReadFromContainer(configContainer, this);

        // Runs last so that the freshly loaded values are recorded as unchanged.
        _changeDetector.SetOriginals();
    }

    protected virtual Evaluation GetEvaluation(byte evalId)
    {
        return AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == evalId);
    }

    protected virtual void CheckSpeedSettings(MeasureVibDynExt m, ZalmevanAbstractVibDynAcquisitionSetting acqSetting)
    {
        if (SelectedKeySource.Value.Index == 0)
        {
            SpeedsettingsHelper.CheckSpeedsettingWithoutTach(m.Measvibdyn.Speedsetting, (int)acqSetting.BlockLen);
        }
        else
        {
            // Reverses the write layout: entry 0 holds sub speed and entry 3 holds over speed,
            // while entries 1 and 2 bound the nominal band. For example, 2900 and 3100 give
            // nominal 3000 and tolerance 100.
            Subspeed = m.Measvibdyn.Speedsetting.Speedstarttriggermode[0].Speedvalue;
            OverSpeed = m.Measvibdyn.Speedsetting.Speedstarttriggermode[3].Speedvalue;
            NominalSpeed = (m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue + m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
            SpeedTolerance = (m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue - m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
            // Rotations per cycle come from the trigger source values of entries 1 (stationary)
            // and 2 (instationary), narrowed to short.
            RotationsPerCycleStationary = (short)m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Triggersourcevalue;
            RotationsPerCycleInstationary = (short)m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Triggersourcevalue;

            if (!GetCustomSettings("^Measurement$"))
            {
                SpeedsettingsHelper.CheckSpeedsettingWithTach(m.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, (int)acqSetting.BlockLen);
                // In non-custom mode the speed values just decoded are reset after the check.
                ResetSpeedCustomSetting();
            }
            else
            {
                SpeedsettingsHelper.CheckSpeedsettingWithTach(m.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, Subspeed, SpeedTolerance, OverSpeed, RotationsPerCycleInstationary, RotationsPerCycleStationary, (int)acqSetting.BlockLen);
            }
        }
    }

    protected virtual void CheckMeasurementAcqSettings(ZalmevanAbstractVibDynAcquisitionSetting acqSetting, MeasureVibDynExt m, short integration, float volt2SIFactor)
    {
        if (GetCustomSettings("^Measurement$"))
        {
            // In custom mode the cutoffs are taken from the container's bandwidth settings first,
            // so the check compares against the stored values.
            UpperCutoffFrequency = m.Measvibdyn.Bandwidthsettings.Cutofffrequencyhigh;
            LowerCutoffFrequency = m.Measvibdyn.Bandwidthsettings.Cutofffrequencylow;
            acqSetting.CheckMeasurement(m.Measvibdyn, integration, (float)LowerCutoffFrequency, (float)UpperCutoffFrequency, volt2SIFactor);
        }
        else
        {
            acqSetting.CheckMeasurement(m.Measvibdyn, integration, (float)acqSetting.MeasureFreqRangeMin, (float)acqSetting.MeasureFreqRangeMax, volt2SIFactor);
        }
    }

    protected override void UpdateFrequencyRanges(Evaluation sEvaluation)
    {
        // Keeps the previous cutoff bounds when no acquisition setting exists for the evaluation.
        var set = GetAcquisitionSetting(sEvaluation);
        if (set != null)
        {
            CutoffFreqMax = set.MeasureFreqRangeMax;
            CutoffFreqMin = set.MeasureFreqRangeMin;
        }
    }

    #endregion
    /// <summary>
    /// Logger named after the declaring type.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
}
