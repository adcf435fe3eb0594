/*
 * Measurement view model for a Dixon6 low-frequency relative shaft vibration channel, built on the
 * generic relative shaft vibration LF model. It binds eight analysis-band values and the
 * channel-ok status to device block addresses. It writes the MonitoringChannelOk block on save and
 * checks it on load. When the feeder enables channel-ok latching, it also adds latched-state bits
 * and status-widget metadata. WriteToContainer and ReadFromContainer use the addresses assigned in
 * InitMeasurementSources, so that method must have run before either is called. The latching flag
 * is read live from the feeder each time.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibrationLF;
using GenericUIModule;
using GenericUIModule.WidgetDescription;
using ElroNor.Common;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule;
using DixonProfileModule;
using DixonProfileModule.Interfaces;

#pragma warning disable 1591
#pragma warning disable 1587
#pragma warning disable 1591

namespace ElroNor.Profile.Dual.RelativeShaftVibrationLF
{
    public class Dixon6RelativeShaftVibrationLFMeasurementViewModel : RelativeShaftVibrationLFMeasurementViewModel
    {
        #region BlockAdr
        private BlockAddress _ba_ChannelOk;
        private BlockAddress _ba_LatchableChannelOk;
        /// <summary>
        /// Set only for channel 1 or 2; any other channel number leaves it null, and that null is
        /// what gets written to and compared against Resetlatchfct.
        /// </summary>
        private readonly BlockAddress _ba_ResetLatchFunction;
        #endregion //BlockAdr

        #region Constructor, Initialiser
        public Dixon6RelativeShaftVibrationLFMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInputExt feeder, byte channelNo) : base(parent, feeder, channelNo)
        {
            switch (channelNo)
            {
                case 1:
                    _ba_ResetLatchFunction = Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct;
                    break;
                case 2:
                    _ba_ResetLatchFunction = Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct;
                    break;
            }
        }

        protected override AnalysisUnitHelper AnalysisUnitHelper
        {
            // Returns a shared singleton rather than a new helper per view model.
            get { return Dixon6AnalysisUnitHelper.Instance; }
        }

        protected override void InitBandValueBlockDataSources()
        {
            // All eight band sources read the same AnalysisBandOrderStatus block for this channel;
            // band n takes _BandValues[n - 1].
            var ba_AnalysisBandOrderStatus = new BlockAddress(BlockAddress.COMPONENT_ANALYSIS_STATUS, (byte)ChannelNumber, 0);
            _band1BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource(ba_AnalysisBandOrderStatus,
                     (AnalysisBandOrderStatus blk) => blk._BandValues[0]);
            _band2BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource(ba_AnalysisBandOrderStatus,
                     (AnalysisBandOrderStatus blk) => blk._BandValues[1]);
            _band3BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource(ba_AnalysisBandOrderStatus,
                     (AnalysisBandOrderStatus blk) => blk._BandValues[2]);
            _band4BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource(ba_AnalysisBandOrderStatus,
                     (AnalysisBandOrderStatus blk) => blk._BandValues[3]);
            _band5BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource(ba_AnalysisBandOrderStatus,
                     (AnalysisBandOrderStatus blk) => blk._BandValues[4]);
            _band6BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource(ba_AnalysisBandOrderStatus,
                     (AnalysisBandOrderStatus blk) => blk._BandValues[5]);
            _band7BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource(ba_AnalysisBandOrderStatus,
                     (AnalysisBandOrderStatus blk) => blk._BandValues[6]);
            _band8BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource(ba_AnalysisBandOrderStatus,
                     (AnalysisBandOrderStatus blk) => blk._BandValues[7]);
        }

        protected override void InitMeasurementSources()
        {
            // Non-latched channel status, indexed by channel number in status manager block 1; it
            // becomes the status source of the latchable block.
            _ba_ChannelOk = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)ChannelNumber);
            _ba_LatchableChannelOk = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, (byte)ChannelNumber, 0);
            // The ok and not-ok measurement sources are value slots 1 and 2 of the channel's
            // monitoring COK block.
            _measurementOkSource = _ba_LatchableChannelOk.GetValueAddr((short)1);
            _measurementNotOkSource = _ba_LatchableChannelOk.GetValueAddr((short)2);

            _measurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)GetStatusManagerIndexDelayed(ChannelNumber));
            // The not-ok entry sits 16 slots after the ok entry; for example, a delayed index of 5
            // gives ok at 5 and not-ok at 21.
            _measurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(GetStatusManagerIndexDelayed(ChannelNumber) + 16));

            // Runs last, after every source above has been assigned.
            UpdateMeasurementNotOkBlockDataSource();
        }
        #endregion Constructor, Initialiser

        #region ToAtgBlockContainer

        public override void WriteToContainer(AtgContainer configContainer)
        {
            // The base writes its blocks first, and then the MonitoringChannelOk fields are set on
            // top.
            base.WriteToContainer(configContainer);
            // monitoring channel ok
            var monChannelOk = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk);
            SetMonitoringChannelOk(monChannelOk, _ba_ChannelOk, ChannelOkLatchingEnabled, _ba_ResetLatchFunction);
        }

        private static void SetMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            monChannelOk.Statussource = statusSource;
            monChannelOk.Enablelatching = enableLatching;
            monChannelOk.Resetlatchfct = resetLatchfct;
        }
        #endregion ToAtgBlockContainer

        #region FromAtgBlockContainer
        public override void ReadFromContainer(AtgContainer configContainer)
        {
            base.ReadFromContainer(configContainer);

            // When ProfileHelper.checkInactive() is true, the constant check on
            // MonitoringChannelOk is skipped.
            if (ProfileHelper.checkInactive())
                return;
            // monitoring channel ok
            var monChannelOk = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk);
            CheckMonitoringChannelOk(monChannelOk, _ba_ChannelOk, ChannelOkLatchingEnabled, _ba_ResetLatchFunction);
        }

        private static void CheckMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            // The check stops at the first mismatch, in the order status source, latching flag,
            // reset function, and the exception names the field that differs.
            if (monChannelOk.Statussource != statusSource)
                throw new ProfileConstandException("monChannelOk.Statussource");
            if (monChannelOk.Enablelatching != enableLatching)
                throw new ProfileConstandException("monChannelOk.Enablelatching");
            if (monChannelOk.Resetlatchfct != resetLatchfct)
                throw new ProfileConstandException("monChannelOk.Resetlatchfct");
        }
        #endregion FromAtgBlockContainer

        #region MetaData delayed channel ok

        protected override uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            // With latching off, or for a channel other than 1 or 2, only the base mask is
            // returned; otherwise the channel's latched bit is ORed in.
            uint mask = 0;
            if (ChannelOkLatchingEnabled)
            {
                var sc = new SystemStateConst();
                if (channelNo == 1)
                {
                    mask |= sc.COK_LATCHED_CH1;
                }
                else if (channelNo == 2)
                {
                    mask |= sc.COK_LATCHED_CH2;
                }
            }
            return mask | base.GetExtendedChannelNOkDelayedMask(channelNo);
        }

        protected override void WriteMetadataToContainer(AtgContainer container, Decimation decimationRateAC)
        {
            base.WriteMetadataToContainer(container, decimationRateAC);

            // Metadata is added only when latching is enabled, so without latching the COK widget
            // keeps the base definition.
            if (ChannelOkLatchingEnabled)
            {
                var bdoc = ProfileHelper.GetStatusMetaData(container);
                var sc = new SystemStateConst();
                // Key of the COK widget field that receives the tooltip and the three states
                // below.
                var sOk = "10";
                var path = $"{MetaDataGuiPath}.Widgets.COK";

                bdoc.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_NAME(sOk) + ".TT", "lblLatched");

                // State 1 shows gray when the system status matches STATUS_NOT_OPERATIONAL.
                var ds1 = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4, sc.STATUS_NOT_OPERATIONAL);
                bdoc.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(sOk, 1) + ".DS", ds1);
                bdoc.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(sOk, 1) + ".C", "Gray");

                // Any channel other than 1 uses the channel 2 bit here, unlike
                // GetExtendedChannelNOkDelayedMask, which adds no bit for such channels.
                var mask = ChannelNumber == 1 ? sc.COK_LATCHED_CH1 : sc.COK_LATCHED_CH2;
                var ds2 = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4, mask);
                bdoc.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(sOk, 2) + ".DS", ds2);
                bdoc.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(sOk, 2) + ".C", "ChNotOk");

                // State 3 uses a constant true source colored "Ok".
                bdoc.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(sOk, 3) + ".C", true);
                bdoc.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(sOk, 3) + ".C", "Ok");

                // The edited metadata document is written back; without this call the changes
                // above would not reach the container.
                ProfileHelper.SetStatusMetaData(container, bdoc);
            }
        }
        #endregion MetaData delayed channel ok

        #region Public properties

        private bool ChannelOkLatchingEnabled
        {
            // The feeder must implement IChannelOkLatchableInput; otherwise the as-cast yields
            // null and reading the property throws a NullReferenceException.
            get { return (_feeder as IChannelOkLatchableInput).ChannelOkLatchingEnabled; }
        }
        #endregion Public properties

        #region Simutaion Mode

        public override BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            return Dixon6StatusHelper.GetSimulationModeValueSource(simItem);
        }

        protected override BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);
        }

        protected override void Feeder_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A change to OverwriteSensitivity only raises a change for MRangeMax and returns, so
            // the base handler never sees that property.
            if (e.PropertyName == nameof(Dixon6SensorInputViewModel.OverwriteSensitivity))
            {
                RaisePropertyChanged(nameof(MRangeMax));
                return;
            }
            base.Feeder_PropertyChanged(sender, e);
        }
        #endregion Simulation Mode
    }
}
