/*
 * Sets up one channel of a dual distance/status measurement for latchable channel-OK monitoring.
 * InitMeasurementSources builds the status-manager and monitoring-block addresses.
 * WriteToContainer and ReadFromContainer then use those addresses, so they depend on it having run
 * first. Write copies the latching settings into the configuration container, and read checks them
 * against the stored block. When latching is on, the code also changes the channel-not-OK mask and
 * adds latched-state display metadata. The latching flag is read from the feeder on every use, and
 * simulation-mode sources come from Dixon6StatusHelper.
 */
using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.Dual.DistStat;
using DixonProfileModule.ProfileDixon.Linearization;
using DixonProfileModule.Common;
using DixonProfileModule;
using System;
using ElroNor.Common;
using WendyBaseInterface.WendyProfil;
using DravaRia.AtgCommunication;
using WendyProfileModule;
using CommonDAVFramework.Attributes;
using System.Diagnostics.CodeAnalysis;
using WendyBaseInterface.WendyProfile;
using DixonProfileModule.ProfileDixon;
using GenericUIModule.WidgetDescription;
using BsonParser;


namespace ElroNor.Profile.Dual.DistStat
{
    /// <summary>
    /// Extends the base distance/status view model so that channel 1 or 2 reports OK and not-OK
    /// through a latchable monitoring block.
    /// </summary>
    [I18N("ElroNor")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Legacy code, to many things to refastor")]
    public class Dixon6DistStatMeasurementViewModel : DixonProfileModule.ProfileDixon.Dual.DistStat.DistStatMeasurementViewModel
    {
        /// <summary>
        /// Status-manager entry for this channel, written into the monitoring block as the status
        /// source it watches.
        /// </summary>
        BlockAddress _ba_ChannelOk;
        /// <summary>
        /// Monitoring block for this channel; its value slots 1 and 2 become the OK and not-OK
        /// measurement sources.
        /// </summary>
        private BlockAddress _ba_LatchableChannelOk;
        /// <summary>
        /// Reset-latch function address for this channel, taken from Dixon6DigitalInViewModel.
        /// </summary>
        private readonly BlockAddress _ba_ResetLatchFunction;
        #region constructor

        public Dixon6DistStatMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInputExt feeder,
            int channelNumber, LinearizationViewModel linViewModel)
            : base(parent, feeder, channelNumber, linViewModel)
        {
            // Only channels 1 and 2 have a case; for any other number the readonly field stays
            // null, and null is what gets written and compared later.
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

        #endregion constructor

        #region Measurement Sources

        protected override void InitMeasurementSources()
        {
            // Both addresses are indexed by ChannelNumber, so channel 2 uses status-manager entry
            // 2 and monitoring block 2.
            _ba_ChannelOk = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)ChannelNumber);
            _ba_LatchableChannelOk = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, (byte)ChannelNumber);
            // OK and not-OK are read from the monitoring block rather than from the status-manager
            // entry that the block watches.
            _measurementOkSource = _ba_LatchableChannelOk.GetValueAddr((short)1);
            _measurementNotOkSource = _ba_LatchableChannelOk.GetValueAddr((short)2);
            _measurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER,
                1, base.GetStatusManagerIndexDelayed(ChannelNumber));
            // The delayed not-OK entry sits 16 indices above the delayed OK entry in the same
            // status-manager component.
            _measurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER,
                1, (short)(base.GetStatusManagerIndexDelayed(ChannelNumber) + 16));
            // Called only after all four sources are set, so the not-OK data source is rebuilt
            // from the new addresses.
            UpdateMeasurementNotOkBlockDataSource();
        }
        #endregion // Measurement Sources

        #region Configuration

        /// <summary>
        /// The base configuration is written first. The monitoring block at this channel's address
        /// is then filled with the status source, the latching flag and the reset function.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer)
        {
            base.WriteToContainer(configContainer);
            SetMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), _ba_ChannelOk,
         ChannelOkLatchingEnabled, _ba_ResetLatchFunction);
        }

        /// <summary>
        /// Sets all three fields outright; the block's previous values are neither read nor kept.
        /// </summary>
        private static void SetMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource,
         bool enableLatching, BlockAddress resetLatchfct)
        {
            monChannelOk.Statussource = statusSource;
            monChannelOk.Enablelatching = enableLatching;
            monChannelOk.Resetlatchfct = resetLatchfct;
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            base.ReadFromContainer(configContainer);
            // The check is skipped when checkInactive() returns true; otherwise the stored block
            // must hold exactly what WriteToContainer writes.
            if (!ProfileHelper.checkInactive())
            {
                CheckMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), _ba_ChannelOk, ChannelOkLatchingEnabled, _ba_ResetLatchFunction);
            }
        }

        /// <summary>
        /// Compares in a fixed order (status source, latching flag, reset function) and throws
        /// ProfileConstandException naming the first field that differs, so one call reports at
        /// most one mismatch.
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
        /// <summary>
        /// Adds this channel's latched bit to the base mask only when latching is on. For example,
        /// latching on and channel 2 gives COK_LATCHED_CH2 OR the base mask, while latching off or
        /// any other channel returns the base mask unchanged.
        /// </summary>
        protected override uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            uint mask = 0;
            if (ChannelOkLatchingEnabled)
            {
                SystemStateConst systemStateConst = new SystemStateConst();
                if (channelNo == 1)
                    mask |= systemStateConst.COK_LATCHED_CH1;
                else
                    if (channelNo == 2)
                    mask |= systemStateConst.COK_LATCHED_CH2;
            }
            return mask | base.GetExtendedChannelNOkDelayedMask(channelNo);
        }
        #endregion

        #region Meta Data

        /// <summary>
        /// When latching is on, adds three display states to field "10" of the COK widget. The
        /// status metadata is read from the container, edited and stored back.
        /// </summary>
        protected override void WriteMetadataToContainer(AtgContainer container, AcquisitionStatic acquisitionStatic)
        {
            base.WriteMetadataToContainer(container, acquisitionStatic);
            if (ChannelOkLatchingEnabled)
            {
                BsonDocument metadata = ProfileHelper.GetStatusMetaData(container);
                SystemStateConst systemStateConst = new SystemStateConst();
                String systemStatusIndex = "10";
                String basePath = MetaDataGuiPath + ".Widgets.COK";
                metadata.SetElement(basePath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(systemStatusIndex) + ".TT", "lblLatched");
                // State 1 shows gray when the SystemStatusExt status matches
                // STATUS_NOT_OPERATIONAL.
                BlockDataSource paramActual = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(
                    _ba_SystemState,
                    blk => blk._SystemStatus,
                    (ushort)4,
                    systemStateConst.STATUS_NOT_OPERATIONAL);
                metadata.SetElement(basePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(systemStatusIndex, 1) + ".DS", paramActual);
                metadata.SetElement(basePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(systemStatusIndex, 1) + ".C", "Gray");
                // Any channel number other than 1 selects the channel 2 latched bit.
                uint mask = (ChannelNumber == 1) ? systemStateConst.COK_LATCHED_CH1 : systemStateConst.COK_LATCHED_CH2;
                paramActual = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(
                    _ba_SystemState,
                    blk => blk._SystemStatus,
                    (ushort)4,
                    mask);
                // State 2 shows ChNotOk when this channel's latched bit is set in the system
                // status.
                metadata.SetElement(basePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(systemStatusIndex, 2) + ".DS", paramActual);
                metadata.SetElement(basePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(systemStatusIndex, 2) + ".C", "ChNotOk");

                // else
                metadata.SetElement(basePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(systemStatusIndex, 3) + ".C", true);
                // State 3 is given a constant true source, so Ok is the state that applies when
                // neither earlier state does.
                metadata.SetElement(basePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(systemStatusIndex, 3) + ".C", "Ok");
                // Stores the edited document back into the container; the edits are not in the
                // container before this call.
                ProfileHelper.SetStatusMetaData(container, metadata);
            }
        }
        #endregion //Meta Data

        /// <summary>
        /// Read live from the feeder, so configuration, the read-back check, the mask and the
        /// metadata all use the feeder's current setting; the feeder is cast to
        /// IChannelOkLatchableInput.
        /// </summary>
        private bool ChannelOkLatchingEnabled
        {
            get { return (_feeder as IChannelOkLatchableInput).ChannelOkLatchingEnabled; }
        }

        /// <summary>
        /// Only simItem is passed to the static helper, so the result does not depend on this
        /// channel.
        /// </summary>
        public override BlockDataSource GetSimulationModeValueSource(DixonProfileModule.ProfileDixon.SimulationModeItem simItem)
        {
            return Common.Dixon6StatusHelper.GetSimulationModeValueSource(simItem);
        }

        /// <summary>
        /// The active mask for a simulation index also comes from Dixon6StatusHelper and depends
        /// only on the index.
        /// </summary>
        protected override BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return Common.Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);
        }
    }
}
