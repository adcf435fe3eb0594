/*
 * Adds a per-channel switch that decides whether bypass counts against the channel-OK state, and
 * applies it in three places: the status bit mask, the bypass flag widgets in the BSON UI
 * metadata, and the status metadata. The concrete layer below writes a measurement to an
 * AtgContainer and reads it back. Evaluation, range and the custom-settings flag go into
 * BasisInfo, acquisition and speed settings go into MeasureVibDyn, and two status-manager entries
 * are set per channel. Reading restores the switch first, then rebuilds the evaluation, range and
 * key source and checks the acquisition against them. It finishes by resetting the change
 * detector's baseline.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonProfileModule.Profile.AcquisitionSetting;
using CommonProfileModule.Profile.Dual;
using GenericUIModule.WidgetDescription;
using log4net;
using WendyBaseInterface.WidgetPaths;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;

namespace CommonProfileModule.Profile.Dual
{
    [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
    public abstract class AbstractVibrationMeasurementViewModelWithBypassCok : AbstractVibrationMeasurementViewModel, IBypassCok
    {
        /// <summary>
        /// Starts as true, so a new model counts bypass against channel OK. ReadFromContainer uses
        /// the same default when the status metadata lacks the entry.
        /// </summary>
        private bool _bypassAffectsCok = true;

        public AbstractVibrationMeasurementViewModelWithBypassCok(AbstractSingleChannelPart parent,
            ISensorInput feeder,
            int channelNumber)
            : base(parent, feeder, channelNumber)
        {
        }

        public bool BypassAffectsCok
        {
            get => _bypassAffectsCok;
            set
            {
                _bypassAffectsCok = value;
                // The property name is passed as a literal, so renaming the property also requires
                // changing this string.
                RaisePropertyChanged("BypassAffectsCok");
            }
        }

        /// <summary>
        /// Builds the bit mask of states that make the channel not OK; WriteToContainer stores it
        /// as the channel's Internalstatusmask. The global error bits are always set. Sensor, AC
        /// and DC bits, both immediate and delayed, are added only for channel 1 or 2, so any other
        /// number yields just the global bits. Bypass bits are added only while BypassAffectsCok is
        /// true.
        /// </summary>
        public override uint GetChannelNOkDelayedMask(int channelNo)
        {
            SystemStateConst systemStateConst = new SystemStateConst();
            uint integerValue = 0U;
            integerValue |= systemStateConst.SW_ERR;
            integerValue |= systemStateConst.HW_ERR;
            integerValue |= systemStateConst.STATUS_NOT_OPERATIONAL;
            integerValue |= systemStateConst.TEMP_SHUTDOWN;
            integerValue |= systemStateConst.ERR_DELAYED;
            // Global bypass bit; the channel-specific bypass bit is added inside the matching
            // channel branch below.
            if(BypassAffectsCok) integerValue |= systemStateConst.BYPASS;
            if (channelNo == 1)
            {
                integerValue |= systemStateConst.SENSOR_IDX1_NOK;
                integerValue |= systemStateConst.SENSOR_IDX1_NOK_DELAYED;
                integerValue |= systemStateConst.SIGNAL_AC_IDX1_NOK;
                integerValue |= systemStateConst.SIGNAL_AC_IDX1_NOK_DELAYED;
                integerValue |= systemStateConst.SIGNAL_DC_IDX1_NOK;
                integerValue |= systemStateConst.SIGNAL_DC_IDX1_NOK_DELAYED;
                if(BypassAffectsCok) integerValue |= systemStateConst.BYPASS_CH1;
            }
            if (channelNo == 2)
            {
                integerValue |= systemStateConst.SENSOR_IDX2_NOK;
                integerValue |= systemStateConst.SENSOR_IDX2_NOK_DELAYED;
                integerValue |= systemStateConst.SIGNAL_AC_IDX2_NOK;
                integerValue |= systemStateConst.SIGNAL_AC_IDX2_NOK_DELAYED;
                integerValue |= systemStateConst.SIGNAL_DC_IDX2_NOK;
                integerValue |= systemStateConst.SIGNAL_DC_IDX2_NOK_DELAYED;
                if(BypassAffectsCok) integerValue |= systemStateConst.BYPASS_CH2;
            }
            return integerValue;
        }

        /// <summary>
        /// Describes the bypass flag in the UI metadata BSON, and both branches give it the same
        /// look. Its tooltip is "lblProtection", its colours are "ChNotOk" when true and "Ok" when
        /// false, and its state data source is BypassChXBDS. When bypass affects COK, the flag is
        /// placed in the existing COK widget at slot indexStr. Otherwise a separate "Bypass" widget
        /// is created under this page's MetaDataGuiPath, with its own head flag plus the same flag
        /// at indexStr.
        /// </summary>
        protected override void WriteBypassToContainer(string indexStr, 
            BsonDocument bson, 
            string CokWidgetPath,
            BlockDataSource BypassChXBDS, 
            SystemStateConst ssc)
        {
            // The channel-specific data source passed in as BypassChXBDS is used in both branches.
            var bypassChXBDS = BypassChXBDS;

            // Must agree with GetChannelNOkDelayedMask: bypass only shows in the COK widget when
            // the bypass bits are also part of the channel mask.
            if (BypassAffectsCok)
            {
                // for parts that use Bypass for Cok
                // reuse the widget referenced in indexStr            
                bson.SetElement(CokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(indexStr) + ".TT", "lblProtection");
                bson.SetElement(CokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(indexStr) + ".C", "ChNotOk");
                bson.SetElement(CokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(indexStr) + ".C", "Ok");
                bson.SetElement(CokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(indexStr) + ".DS", bypassChXBDS);
            }
            else
            {
                // for parts that do not use Bypass for Cok
                // add new widget to page
                var bypassWidgetPageMetaDataRoot = this.MetaDataGuiPath + ".Widgets" + ".Bypass";
                // Registers the new widget under the page root, ordered with the global flags,
                // before its head flag and flag entries are filled in.
                UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, 
                    bypassWidgetPageMetaDataRoot, 
                    1, 
                    GuiWidgetOrder.GLOBAL_FLAGS, 
                    "lblProtection");
                // add head flag widget
                bson.SetElement(bypassWidgetPageMetaDataRoot + ".HeadFlag.TrueColor.C", "ChNotOk");
                bson.SetElement(bypassWidgetPageMetaDataRoot + ".HeadFlag.FalseColor.C", "Ok");
                bson.SetElement(bypassWidgetPageMetaDataRoot + ".HeadFlag.State.DS", bypassChXBDS);
                // assiging widget parts / properties
                bson.SetElement(bypassWidgetPageMetaDataRoot + UIMetaDataFlagsWidgetPaths.FLAG_NAME(indexStr) + ".TT", "lblProtection");
                bson.SetElement(bypassWidgetPageMetaDataRoot + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(indexStr) + ".C", "ChNotOk");
                bson.SetElement(bypassWidgetPageMetaDataRoot + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(indexStr) + ".C", "Ok");
                bson.SetElement(bypassWidgetPageMetaDataRoot + UIMetaDataFlagsWidgetPaths.FLAG_STATE(indexStr) + ".DS", bypassChXBDS);
            }
        }

        /// <summary>
        /// Calls the base class first so the status BSON fetched afterwards already holds its
        /// entries. It then adds this channel's bypass switch under a channel-specific path and
        /// writes the document back to the container.
        /// </summary>
        protected override void WriteMetadataToContainer(DravaRia.AtgCommunication.AtgContainer container, Decimation decimationRateAC)
        {
            base.WriteMetadataToContainer(container, decimationRateAC);

            var bson = ProfileHelper.GetStatusMetaData(container);

            bson.SetElement(BypassCokHelper.GetBypassAffectsChannelOkBsonPath(ChannelNumber), BypassAffectsCok);
            ProfileHelper.SetStatusMetaData(container, bson);
        }
    }

    /// <summary>
    /// Implements writing and reading of a MeasureVibDyn-based measurement; subclasses only decide
    /// which acquisition setting fits an evaluation.
    /// </summary>
    [I18N("CommonProfileModule")]
    public abstract class
        WendyAbstractVibrationMeasurementViewModel : AbstractVibrationMeasurementViewModelWithBypassCok
    {
        /// <summary>
        /// UpdateFrequencyRanges tolerates a null result, while WriteToContainer and
        /// ReadFromContainer use the result without checking it.
        /// </summary>
        protected abstract AbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation);

        private static readonly ILog Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public WendyAbstractVibrationMeasurementViewModel(AbstractSingleChannelPart parent,
            ISensorInput feeder,
            int channelNumber)
            : base(parent, feeder, channelNumber)
        {
        }

        [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
        public override void WriteToContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            // Block addresses come from inherited fields; the three blocks are looked up once and
            // modified in place.
            var basisinfo = configContainer.GetBlock<BasisInfo>(this._ba_BasisInfo);
            var m = configContainer.GetBlock<MeasureVibDyn>(this._ba_MeasureVibDyn);
            var sman = configContainer.GetBlock<StatusManager>(this._ba_statusManager);

            basisinfo.SetValue(EvaluationMetaPath, SelectedEvaluation.EvaluationId);
            basisinfo.SetValue(MeasurementRangeMetaPath, MeasuringRange);
            basisinfo.SetValue(MeasurementCustomSettingsMetaPath, GetCustomSettings("^Measurement$"));

            // acalc is 1 when the measurement needs integration and 0 otherwise. The factor
            // multiplies the sensor's volt-to-SI factor by the integration unit factor, so 0.1
            // times 1000 gives 100.
            var acalc = (short)(NeedsIntegration() ? 1 : 0);
            var integrationUnitFactor = (float)(_feeder.Volt2SIFactor * IntegrationUnitFactor());
            var acqSetting = GetAcquisitionSetting(SelectedEvaluation);

            SetMeasurementAcqSettings(acqSetting, m, acalc, (float)LowerCutoffFrequency, (float)UpperCutoffFrequency,
                integrationUnitFactor);

            acqSetting.SetAcquisition(m.Acqvibdyn, _feeder.Source,
                (float)_feeder.ValidACRangeMin, (float)_feeder.ValidACRangeMax, (float)_feeder.ValidDCRangeMin, (float)_feeder.ValidDCRangeMax);

            SetSpeedSettings(m, acqSetting);

            // Status-manager entries are zero-based while channel numbers start at 1. For channel
            // 2, Internalstate[1] gets the full mask, and entry GetStatusManagerIndexDelayed(2) -
            // 1 gets the delayed-only mask. Both entries expect the value 0.
            sman.Internalstate[(ChannelNumber - 1)].Expectationvalue = 0;
            sman.Internalstate[(ChannelNumber - 1)].Internalstatusmask = (int)GetChannelNOkDelayedMask(ChannelNumber);
            sman.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Expectationvalue = 0;
            sman.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(ChannelNumber);

            RunUpDown.WriteToContainer(configContainer, this, _ba_MeasureVibDyn_Speed);
            // The decimation rate is read from m.Acqvibdyn after SetAcquisition has run on it.
            WriteMetadataToContainer(configContainer, m.Acqvibdyn.Decimationrateac);
            Analysis.WriteToContainer(configContainer, this);
            
        }

        /// <summary>
        /// Key source index 0 means no tachometer, so only the block length is set. With a
        /// tachometer, only nominal speed and block length are passed while the measurement's
        /// custom settings are off. When they are on, sub-speed, tolerance, overspeed and both
        /// rotations-per-cycle values are passed too.
        /// </summary>
        private void SetSpeedSettings(MeasureVibDyn m, AbstractVibDynAcquisitionSetting acqSetting)
        {
            if (SelectedKeySource.Value.Index == 0)
            {
                SpeedsettingsHelper.SetSpeedsettingWithoutTach(m.Measvibdyn.Speedsetting, (int)acqSetting.BlockLen);
            }
            else if (!GetCustomSettings("^Measurement$"))
            {
                SpeedsettingsHelper.SetSpeedsettingWithTach(m.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed,
                    (int)acqSetting.BlockLen);
            }
            else
            {
                SpeedsettingsHelper.SetSpeedsettingWithTach(m.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed,
                    Subspeed, SpeedTolerance, OverSpeed, (int)RotationsPerCycleInstationary, (int)RotationsPerCycleStationary,
                    (int)acqSetting.BlockLen);
            }
        }



        /// <summary>
        /// Reads the bypass switch before anything else and falls back to true when the status
        /// metadata has no entry for this channel.
        /// </summary>
        public override void ReadFromContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            var bson = ProfileHelper.GetStatusMetaData(configContainer);
            BypassAffectsCok = bson.GetElementValueOrFallback<bool>(BypassCokHelper.GetBypassAffectsChannelOkBsonPath(ChannelNumber), true);

            var basisinfo = configContainer.GetBlock<BasisInfo>(this._ba_BasisInfo);
            var m = configContainer.GetBlock<MeasureVibDyn>(this._ba_MeasureVibDyn);
            var stm = configContainer.GetBlock<StatusManager>(this._ba_statusManager);
            var evalId = basisinfo.GetValue<byte>(EvaluationMetaPath);
            // SelectedEvaluation becomes null when no available evaluation has the stored ID.
            SelectedEvaluation = AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == evalId);
            MeasuringRange = basisinfo.GetValue<double>(MeasurementRangeMetaPath);
            SetCustomSettings("^Measurement$", basisinfo.GetValue<bool>(MeasurementCustomSettingsMetaPath));

            // Derived the same way as in WriteToContainer, so the container is compared with the
            // values a write would produce.
            var acalc = (short)(NeedsIntegration() ? 1 : 0);
            var integrationUnitFactor = (float)(_feeder.Volt2SIFactor * IntegrationUnitFactor());
            var acqSetting = GetAcquisitionSetting(SelectedEvaluation);

            CheckMeasurementAcqSettings(acqSetting, m, acalc, integrationUnitFactor);

            acqSetting.CheckAcquisition(m.Acqvibdyn, _feeder.Source, (float)_feeder.ValidACRangeMin, (float)_feeder.ValidACRangeMax,
                (float)_feeder.ValidDCRangeMin, (float)_feeder.ValidDCRangeMax);

            // Matches the stored tachometer selection on both index and component; the result is
            // null when no key source matches.
            SelectedKeySource = KeySources.FirstOrDefault(x => x.Value.Index == m.Measvibdyn.Speedsetting.Tachselect.Index &&
                                                               x.Value.Component == m.Measvibdyn.Speedsetting.Tachselect.Component);

            CheckSpeedSettings(m, acqSetting);

            RunUpDown.ReadFromContainer(configContainer, this, _ba_MeasureVibDyn_Speed);
            Analysis.ReadFromContainer(configContainer, this);
            // Runs last, so the values just loaded become the baseline that later edits are
            // compared against.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Copies the evaluation's measuring frequency range into the cutoff limits. When no
        /// acquisition setting fits, the previous limits stay unchanged.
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
    }
}
