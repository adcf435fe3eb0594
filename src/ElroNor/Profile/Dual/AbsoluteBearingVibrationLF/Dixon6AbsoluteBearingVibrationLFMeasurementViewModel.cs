/*
 * Adapts the LF absolute bearing vibration measurement view model to the Dixon6 status layout. It
 * binds eight band values to the channel's analysis status block. It points the measurement OK and
 * not-OK sources at the latchable channel-OK monitoring block and at delayed entries of the status
 * manager. It also writes, or when active verifies, the MonitoringChannelOk configuration for the
 * channel. When the feeder enables channel-OK latching, the latched bit for the channel is added
 * to the delayed not-OK mask and extra status states are written into the COK widget metadata.
 */
using System;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using Dixon6BaseInterface;
using ElroNor.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibrationLF;
using GenericUIModule;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace ElroNor.Profile.Dual.AbsoluteBearingVibrationLF
{
    public class Dixon6AbsoluteBearingVibrationLFMeasurementViewModel : AbsoluteBearingVibrationLFMeasurementViewModel
    {
        /// <summary>
        /// Assigned only in InitMeasurementSources. WriteToContainer and ReadFromContainer use this
        /// field and the next one, so both are unset until that method has run.
        /// </summary>
        private BlockAddress _ba_ChannelOk;
        private BlockAddress _ba_LatchableChannelOk;
        private readonly BlockAddress _ba_ResetLatchFunction;

        public Dixon6AbsoluteBearingVibrationLFMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInputExt feeder, byte channelNo) :
            base(parent, feeder, channelNo)
        {
            // Only channels 1 and 2 get a reset-latch function. For any other channel the field
            // keeps its default value, and that default is what gets written to Resetlatchfct.
            switch (channelNo)
            {
                case 1: _ba_ResetLatchFunction = Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct; break;
                case 2: _ba_ResetLatchFunction = Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct; break;
            }
        }

        protected override AnalysisUnitHelper AnalysisUnitHelper => Dixon6AnalysisUnitHelper.Instance;

        protected override void InitBandValueBlockDataSources()
        {
            // All eight sources share one address, and each one selects its own element of
            // _BandValues: band N reads index N-1, so band 1 reads [0] and band 8 reads [7].
            BlockAddress blockAddress = new BlockAddress(BlockAddress.COMPONENT_ANALYSIS_STATUS, (byte)ChannelNumber, 0);
            _band1BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blockAddress, blk => blk._BandValues[0]);
            _band2BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blockAddress, blk => blk._BandValues[1]);
            _band3BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blockAddress, blk => blk._BandValues[2]);
            _band4BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blockAddress, blk => blk._BandValues[3]);
            _band5BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blockAddress, blk => blk._BandValues[4]);
            _band6BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blockAddress, blk => blk._BandValues[5]);
            _band7BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blockAddress, blk => blk._BandValues[6]);
            _band8BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blockAddress, blk => blk._BandValues[7]);
        }

        protected override void InitMeasurementSources()
        {
            _ba_ChannelOk = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)ChannelNumber);
            _ba_LatchableChannelOk = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, (byte)ChannelNumber, (short)0);
            // Within the latchable channel-OK block, value 1 feeds the OK source and value 2 feeds
            // the not-OK source.
            _measurementOkSource = _ba_LatchableChannelOk.GetValueAddr((short)1);
            _measurementNotOkSource = _ba_LatchableChannelOk.GetValueAddr((short)2);
            _measurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, GetStatusManagerIndexDelayed(ChannelNumber));
            // The delayed not-OK entry sits 16 places after the delayed OK entry. For example, if
            // GetStatusManagerIndexDelayed returns 3, the OK source uses index 3 and the not-OK
            // source uses index 19.
            _measurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)(GetStatusManagerIndexDelayed(ChannelNumber) + 16));
            // Called only after all the sources above are assigned.
            UpdateMeasurementNotOkBlockDataSource();
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            // The base class writes first, and then the MonitoringChannelOk block gets this
            // channel's status source, latching flag and reset function.
            base.WriteToContainer(configContainer);
            SetMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), _ba_ChannelOk, ChannelOkLatchingEnabled, _ba_ResetLatchFunction);

        }
        private static void SetMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            monChannelOk.Statussource = statusSource;
            monChannelOk.Enablelatching = enableLatching;
            monChannelOk.Resetlatchfct = resetLatchfct;
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            base.ReadFromContainer(configContainer);

            // The check is skipped entirely when ProfileHelper.checkInactive() returns true.
            if (!ProfileHelper.checkInactive())
            {
                CheckMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), _ba_ChannelOk, ChannelOkLatchingEnabled, _ba_ResetLatchFunction);
            }
        }
        /// <summary>
        /// Compares each field with the value WriteToContainer would write. The first mismatch
        /// throws ProfileConstandException, which carries the name of that field.
        /// </summary>
        private static void CheckMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            if (monChannelOk.Statussource != statusSource)
            {
                throw new ProfileConstandException("monChannelOk.Statussource");
            }
            if (monChannelOk.Enablelatching != enableLatching)
            {
                throw new ProfileConstandException("monChannelOk.Enablelatching");
            }
            if (monChannelOk.Resetlatchfct != resetLatchfct)
            {
                throw new ProfileConstandException("monChannelOk.Resetlatchfct");
            }
        }


        protected override uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            // The latched bit is added only when latching is enabled and the channel is 1 or 2.
            // Otherwise only the base mask is returned.
            uint extMask = 0;
            if (ChannelOkLatchingEnabled)
            {
                SystemStateConst systemStateValues = new SystemStateConst();
                if (channelNo == 1) extMask |= systemStateValues.COK_LATCHED_CH1;
                else if (channelNo == 2) extMask |= systemStateValues.COK_LATCHED_CH2;
            }
            return extMask | base.GetExtendedChannelNOkDelayedMask(channelNo);
        }

        protected override void WriteMetadataToContainer(AtgContainer container, Decimation decimationRateAC)
        {
            base.WriteMetadataToContainer(container, decimationRateAC);

            // Nothing beyond the base metadata is written when latching is off.
            if (ChannelOkLatchingEnabled)
            {
                BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(container);
                SystemStateConst systemStateValues = new SystemStateConst();
                String statusTab = "10";
                String statusBasePath = $@"{MetaDataGuiPath}.Widgets.COK";

                statusMetaData.SetElement($@"{statusBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(statusTab)}.TT", @"lblLatched");
                // Three states are configured for the COK widget. State 1 shows Gray when the
                // system status matches STATUS_NOT_OPERATIONAL. State 2 shows ChNotOk when this
                // channel's latched bit is set. State 3 has a constant true source and shows Ok.
                BlockDataSource dsOverallRedStatus = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, systemStateValues.STATUS_NOT_OPERATIONAL);
                statusMetaData.SetElement($@"{statusBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(statusTab, 1)}.DS", dsOverallRedStatus);
                statusMetaData.SetElement($@"{statusBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(statusTab, 1)}.C", @"Gray");
                // Any channel other than 1 uses the channel-2 bit here, whereas
                // GetExtendedChannelNOkDelayedMask adds no bit for channels other than 1 and 2.
                uint latchingMask = ChannelNumber == 1 ? systemStateValues.COK_LATCHED_CH1 : systemStateValues.COK_LATCHED_CH2;
                BlockDataSource dsOverallWarnStatus = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, latchingMask);
                statusMetaData.SetElement($@"{statusBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(statusTab, 2)}.DS", dsOverallWarnStatus);
                statusMetaData.SetElement($@"{statusBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(statusTab, 2)}.C", @"ChNotOk");
                statusMetaData.SetElement($@"{statusBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(statusTab, 3)}.C", true);
                statusMetaData.SetElement($@"{statusBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(statusTab, 3)}.C", @"Ok");
                ProfileHelper.SetStatusMetaData(container, statusMetaData);
            }
        }

        /// <summary>
        /// The feeder must implement IChannelOkLatchableInput. Otherwise the "as" cast yields null,
        /// and reading the property throws.
        /// </summary>
        private bool ChannelOkLatchingEnabled => (_feeder as IChannelOkLatchableInput).ChannelOkLatchingEnabled;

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
            // A change to OverwriteSensitivity only raises MRangeMax and skips the base handler.
            // Every other property change goes to the base handler.
            if (e.PropertyName == "OverwriteSensitivity")
            {
                RaisePropertyChanged(nameof(MRangeMax));
            }
            else
            {
                base.Feeder_PropertyChanged(sender, e);
            }
        }
    }
}
