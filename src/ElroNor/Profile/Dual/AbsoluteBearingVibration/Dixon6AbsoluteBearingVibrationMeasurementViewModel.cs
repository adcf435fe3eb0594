/*
 * Connects one dual-profile absolute bearing vibration channel to its device configuration blocks
 * and status widget metadata. The constructor picks the reset-latch function for channel 1 or 2.
 * The Init overrides build the addresses that the band values and channel-OK states are read from.
 * WriteToContainer and ReadFromContainer then write or verify the channel-OK monitoring block at
 * those addresses. When the feeder enables channel-OK latching, the latched-state bits are added
 * to the delayed not-OK mask, and an extra latched-state field is described in the status
 * metadata.
 */
using System;
using System.ComponentModel;
using System.Windows;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using GenericUIModule;
using GenericUIModule.WidgetDescription;
using ElroNor.Common;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule;
using BsonParser;
using DixonProfileModule.ProfileDixon.Dual;
using PelraVia.DefaultDataDescriptions;

namespace ElroNor.Profile.Dual.AbsoluteBearingVibration
{
    public class Dixon6AbsoluteBearingVibrationMeasurementViewModel : DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibration.AbsoluteBearingVibrationMeasurementViewModel
    {
        /// <summary>
        /// Channel-OK status address in the status manager, indexed by channel number; set in
        /// InitMeasurementSources and written into the monitoring block as its status source.
        /// </summary>
        private BlockAddress _ba_ChannelOk;
        /// <summary>
        /// Address of this channel's latchable channel-OK monitoring block, used both as the
        /// measurement OK/not-OK source and as the config block location.
        /// </summary>
        private BlockAddress _ba_LatchableChannelOk;
        private readonly BlockAddress _ba_ResetLatchFunction;

        /// <summary>
        /// Channel numbers other than 1 or 2 leave _ba_ResetLatchFunction at its default value, and
        /// that value is what later gets written and checked.
        /// </summary>
        public Dixon6AbsoluteBearingVibrationMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInputExt feeder, byte channelNumber) : base(parent, feeder, channelNumber)
        {
            switch (channelNumber)
            {
                case 1:
                    _ba_ResetLatchFunction = Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct;
                    break;

                case 2:
                    _ba_ResetLatchFunction = Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct;
                    break;
            }

        }

        /// <summary>
        /// Returns the shared Dixon6 helper instance, not a new one per channel.
        /// </summary>
        protected override AnalysisUnitHelper AnalysisUnitHelper { get { return Dixon6AnalysisUnitHelper.Instance; } }
        /// <summary>
        /// All eight band sources read the same analysis status block of this channel and differ
        /// only in the index into _BandValues, so band 1 reads index 0 and band 8 reads index 7.
        /// </summary>
        protected override void InitBandValueBlockDataSources()
        {
            // Set the BlockDatasources for Bands
            BlockAddress ba_AnalysisBand = new BlockAddress(BlockAddress.COMPONENT_ANALYSIS_STATUS, (byte)base.ChannelNumber, 0);
            _band1BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(ba_AnalysisBand, blk => blk._BandValues[0]);
            _band2BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(ba_AnalysisBand, blk => blk._BandValues[1]);
            _band3BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(ba_AnalysisBand, blk => blk._BandValues[2]);
            _band4BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(ba_AnalysisBand, blk => blk._BandValues[3]);
            _band5BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(ba_AnalysisBand, blk => blk._BandValues[4]);
            _band6BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(ba_AnalysisBand, blk => blk._BandValues[5]);
            _band7BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(ba_AnalysisBand, blk => blk._BandValues[6]);
            _band8BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(ba_AnalysisBand, blk => blk._BandValues[7]);
        }
        /// <summary>
        /// The delayed not-OK address is 16 status-manager indices after the delayed OK one; if the
        /// delayed index for a channel were 5, the not-OK index would be 21.
        /// </summary>
        protected override void InitMeasurementSources()
        {
            _ba_ChannelOk = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)base.ChannelNumber);
            _ba_LatchableChannelOk = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, (byte)base.ChannelNumber, 0);
            // OK and not-OK are value addresses 1 and 2 of the latchable block, not of the raw
            // status-manager entry.
            _measurementOkSource = _ba_LatchableChannelOk.GetValueAddr(1);
            _measurementNotOkSource = _ba_LatchableChannelOk.GetValueAddr(2);
            _measurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, GetStatusManagerIndexDelayed(ChannelNumber));
            _measurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(GetStatusManagerIndexDelayed(ChannelNumber) + 16));
            // Called last, because it relies on the sources assigned above.
            UpdateMeasurementNotOkBlockDataSource();
        }        

        public override void WriteToContainer(AtgContainer configContainer)
        {
            base.WriteToContainer(configContainer);

            // Runs after the base writes so the monitoring block always ends up holding this
            // class's status source, latching flag and reset function.
            SetMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), _ba_ChannelOk, ChannelOkLatchingEnabled, _ba_ResetLatchFunction);
        }

        private static void SetMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            monChannelOk.Statussource     = statusSource;
            monChannelOk.Enablelatching   = enableLatching;
            monChannelOk.Resetlatchfct    = resetLatchfct;
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            base.ReadFromContainer(configContainer);
            // When the profile is inactive, the monitoring block is not compared at all.
            if (!ProfileHelper.checkInactive())
            {
                CheckMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), _ba_ChannelOk, ChannelOkLatchingEnabled, _ba_ResetLatchFunction);
            }
        }
        /// <summary>
        /// Throws on the first field that differs from the expected value, checking in this order:
        /// status source, latching flag, reset function. The exception message names the field.
        /// </summary>
        private static void CheckMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            if (monChannelOk.Statussource != statusSource)
                throw new ProfileConstandException("monChannelOk.Statussource");
            if (monChannelOk.Enablelatching != enableLatching)
                throw new ProfileConstandException("monChannelOk.Enablelatching");
            if (monChannelOk.Resetlatchfct != resetLatchfct)
                throw new ProfileConstandException("monChannelOk.Resetlatchfct");
        }

        /// <summary>
        /// With latching on, channel 1 adds COK_LATCHED_CH1 and channel 2 adds COK_LATCHED_CH2; any
        /// other channel adds nothing. In every case the base mask is OR-ed in, so with latching
        /// off the result equals the base mask.
        /// </summary>
        protected override uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            uint mask = 0;

            if (ChannelOkLatchingEnabled)
            {
                SystemStateConst systemStateMask = new SystemStateConst();
                if (channelNo == 1)
                    mask |= systemStateMask.COK_LATCHED_CH1;

                else if (channelNo == 2)
                    mask |= systemStateMask.COK_LATCHED_CH2;
            }

            return mask | base.GetExtendedChannelNOkDelayedMask(channelNo);
        }

        /// <summary>
        /// Only when latching is enabled does this add field "10" to the COK widget. The field gets
        /// three states, checked in order: gray when the system is not operational, ChNotOk when
        /// this channel's latched bit is set, and Ok otherwise.
        /// </summary>
        protected override void WriteMetadataToContainer(AtgContainer container, Decimation decimationRateAC)
        {
            base.WriteMetadataToContainer(container, decimationRateAC);

            if (ChannelOkLatchingEnabled)
            {
                var metaData = ProfileHelper.GetStatusMetaData(container);

                SystemStateConst systemStateMask = new SystemStateConst();

                string strLatchedStateN = "10";
                string strMeasurementCOK = MetaDataGuiPath + ".Widgets.COK";
                metaData.SetElement(strMeasurementCOK + UIMetaDataFieldsWidgetPaths.FIELD_NAME(strLatchedStateN) + ".TT", "lblLatched");
                // State_1: NOT Ok, when system > not operational
                BlockDataSource bdsSysOffline = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, systemStateMask.STATUS_NOT_OPERATIONAL);

                metaData.SetElement(strMeasurementCOK + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(strLatchedStateN, 1) + ".DS", bdsSysOffline);
                metaData.SetElement(strMeasurementCOK + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(strLatchedStateN, 1) + ".C", "Gray");
                // State_2: NOT Ok, when latched in channel  
                uint statusCh2Mask;
                // Any channel other than 1 uses the channel 2 latched bit.
                if (ChannelNumber == 1)
                {
                    statusCh2Mask = systemStateMask.COK_LATCHED_CH1;
                }
                else
                {
                    statusCh2Mask = systemStateMask.COK_LATCHED_CH2;
                }

                BlockDataSource bdsCh2 = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, statusCh2Mask);


                metaData.SetElement(strMeasurementCOK + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(strLatchedStateN, 2) + ".DS", bdsCh2);
                metaData.SetElement(strMeasurementCOK + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(strLatchedStateN, 2) + ".C", "ChNotOk");
                // State_3: Ok otherwise
                metaData.SetElement(strMeasurementCOK + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(strLatchedStateN, 3) + ".C", true);
                metaData.SetElement(strMeasurementCOK + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(strLatchedStateN, 3) + ".C", "Ok");

                // The edited metadata is stored back into the container; the changes above are not
                // persisted without this call.
                ProfileHelper.SetStatusMetaData(container, metaData);


            }
        }

        /// <summary>
        /// Requires the feeder to implement IChannelOkLatchableInput; the value is read live on
        /// each access, so writes, checks and masks follow the current setting.
        /// </summary>
        private bool ChannelOkLatchingEnabled
        {
            get { return (_feeder as IChannelOkLatchableInput).ChannelOkLatchingEnabled; }
        }

        public override BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            return Dixon6StatusHelper.GetSimulationModeValueSource(simItem);
        }

        protected override BlockDataSource GetActiveMaskSimModeByIndex(Int32 index)
        {
            return Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);
        }

        /// <summary>
        /// An OverwriteSensitivity change only raises MRangeMax and returns, so the base handler
        /// never sees that property.
        /// </summary>
        protected override void Feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OverwriteSensitivity")
            {
                RaisePropertyChanged("MRangeMax");
                return;
            }
            base.Feeder_PropertyChanged(sender, e);
        }
    }
}
