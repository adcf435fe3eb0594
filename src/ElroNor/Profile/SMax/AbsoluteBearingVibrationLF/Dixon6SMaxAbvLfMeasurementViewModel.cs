/*
 * Measurement view model for a two-input SMax absolute bearing vibration profile on Dixon6
 * hardware, adding optional latching of channel-ok state. InitMeasurementSources sets the block
 * addresses that WriteToContainer and ReadFromContainer later rely on. Each channel's
 * status-manager channel-ok feeds a monitoring channel-ok block, which can latch and is reset by a
 * digital-input function. An AND logic block combines both monitoring outputs into the overall
 * measurement ok. Writing configures these blocks, reading verifies them and throws on any
 * mismatch, and a latching channel adds its latched bit to the delayed not-ok mask and latched
 * states to its channel-ok widget.
 */
using System.ComponentModel;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.SMax;
using GalriLio.ProfileDixon.SMax.AbsoluteBearingVibrationLF;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibrationLF;
using GenericUIModule.WidgetDescription;
using System;
using System.Linq.Expressions;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;

namespace ElroNor.Profile.SMax.AbsoluteBearingVibrationLF
{
    /// <summary>
    /// This class encapsulates the measurements and setting shown in "Measurement" tab of absolute bearing vibration profile SMax.
    /// They can directly be bound to the user controls. 
    /// They fire event PropertyChanged, whenever the value is changed by the user.
    /// The class uses the dependency injection and must be initialized with an instance of 
    /// <see cref="ISensorInputExt"/> interface, which is heart the of the profile.
    /// </summary>
    [I18NAttribute("ElroNor")]
    public class Dixon6SMaxAbvLfMeasurementViewModel : Dixon4SmaxAbvLfMeasurementViewModel
    {
        /// <summary>
        /// Block address of Ch1 channelOk
        /// </summary>
        private BlockAddress _ba_ChannelOkCh1;

        /// <summary>
        /// Block address of Ch2 channelOk
        /// </summary>
        private BlockAddress _ba_ChannelOkCh2;

        /// <summary>
        /// Block address of Ch1 latched channelOk
        /// </summary>
        private BlockAddress _ba_LatchableChannelOkCh1;

        /// <summary>
        /// Block address of Ch2 latched channelOk
        /// </summary>
        private BlockAddress _ba_LatchableChannelOkCh2;

        /// <summary>
        /// Block address of combined channelOk
        /// </summary>
        private BlockAddress _ba_ChannelOkCombined;
        
        /// <summary>
        /// Constructor for this class
        /// </summary>
        /// <param name="feeder1">Primary sensor input</param>
        /// <param name="feeder2">Secondary sensor input</param>
        public Dixon6SMaxAbvLfMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2)
            : base(feeder1, feeder2)
        {
            
        }

        #region CreationOverrides

        /// <inheritdoc/>
        protected override MeasurementSubpartViewModel CreateMeasurementSubpartViewModel(ISensorInputExt inputFeeder, DixonAnalysisViewModel analysisVM)
        {
            // Each subpart receives this view model as its parent, as well as its own input and
            // analysis view model.
            return new Dixon6MeasurementSubpartViewModel(inputFeeder, analysisVM, this);
        }

        /// <inheritdoc/>
        protected override void InitMeasurementSources()
        {
            // Raw channel-ok status of each channel, used later as the status source of that
            // channel's monitoring block.
            _ba_ChannelOkCh1 = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 1);
            _ba_ChannelOkCh2 = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 2);

            // One monitoring channel-ok block per channel, told apart by the second address part
            // (1 or 2).
            _ba_LatchableChannelOkCh1 = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, 1, 0);
            _ba_LatchableChannelOkCh2 = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, 2, 0);

            // AND block whose outputs become the measurement-wide ok and not-ok states.
            _ba_ChannelOkCombined = new BlockAddress(BlockAddress.COMPONENT_LOGIC, 1, 0);

            // Channel 1 ok and not-ok read values 1 and 2 of its monitoring block, so they follow
            // the latched state when latching is on; the delayed sources stay on status-manager
            // blocks.
            _channel1Ok.ChannelOkSource = _ba_LatchableChannelOkCh1.GetValueAddr(1);
            _channel1Ok.ChannelNotOkSource = _ba_LatchableChannelOkCh1.GetValueAddr(2);
            _channel1Ok.ChannelDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 4);
            _channel1Ok.ChannelDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 20);

            // Channel 2 mirrors channel 1 with its own monitoring block and status-manager
            // entries.
            _channel2Ok.ChannelOkSource = _ba_LatchableChannelOkCh2.GetValueAddr(1);
            _channel2Ok.ChannelNotOkSource = _ba_LatchableChannelOkCh2.GetValueAddr(2);
            _channel2Ok.ChannelDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 5);
            _channel2Ok.ChannelDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 21);

            // Combined ok and not-ok come from values 1 and 2 of the AND block, which
            // WriteToContainer wires to value 1 of both monitoring blocks.
            _measurementOkSource = _ba_ChannelOkCombined.GetValueAddr(1);
            _measurementNotOkSource = _ba_ChannelOkCombined.GetValueAddr(2);
            _measurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 6);
            _measurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 22);
        }
        #endregion
        #region reading and writing to block container
        
        /// <inheritdoc/>
        public override void WriteToContainer(AtgContainer configContainer)
        {
            // Base settings are written first; the blocks below are then looked up in the same
            // container by the addresses set in InitMeasurementSources.
            base.WriteToContainer(configContainer);
            
            MonitoringChannelOk blkMonCok1 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh1);
            MonitoringChannelOk blkMonCok2 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh2);

            // Each monitoring block takes its channel's raw status as source. It latches only if
            // that input has latching enabled, and it is reset by that channel's reset-latch
            // function from Dixon6DigitalInViewModel.
            SetMonitoringChannelOk(blkMonCok1, _ba_ChannelOkCh1, this.ChannelOkLatchingEnabledCh1, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct);
            SetMonitoringChannelOk(blkMonCok2, _ba_ChannelOkCh2, this.ChannelOkLatchingEnabledCh2, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct);
            #region ChannelOk combined
            // Overall ok holds only while both monitoring outputs are ok, with neither input
            // inverted; ReadFromContainer checks this same wiring.
            LogicBlockHelper.SetAnd(configContainer.GetBlock<LogicBlock>(_ba_ChannelOkCombined), LogicBlockHelper.InversionEnum.None, blkMonCok1.Address.GetValueAddr(1), blkMonCok2.Address.GetValueAddr(1)); 
            #endregion
        }

        /// <summary>
        /// Sets the monitoring channel ok
        /// </summary>
        /// <param name="monChannelOk">The Monitoring channel block</param>
        /// <param name="statusSource">Status source for channelOk</param>
        /// <param name="enableLatching">True if latching is enabled</param>
        /// <param name="resetLatchfct">Reset latch function block address</param>
        private static void SetMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            monChannelOk.Statussource = statusSource;
            monChannelOk.Enablelatching = enableLatching;
            monChannelOk.Resetlatchfct = resetLatchfct;
        }
        
        /// <inheritdoc/>
        public override void ReadFromContainer(AtgContainer configContainer)
        {
            base.ReadFromContainer(configContainer);
            // The block checks are skipped entirely when ProfileHelper.checkInactive() returns
            // true, although the base read above still runs.
            if (!ProfileHelper.checkInactive())
            {
                // Read monitoring channelOk
                MonitoringChannelOk blkMonCok1 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh1);
                MonitoringChannelOk blkMonCok2 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh2);
                LogicBlock blkAndCombinedChOk = configContainer.GetBlock<LogicBlock>(_ba_ChannelOkCombined);

                // Stored blocks must match what WriteToContainer would write for the current
                // latching flags; otherwise reading fails with an exception.
                CheckMonitoringChannelOk(blkMonCok1, _ba_ChannelOkCh1, this.ChannelOkLatchingEnabledCh1, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct);
                CheckMonitoringChannelOk(blkMonCok2, _ba_ChannelOkCh2, this.ChannelOkLatchingEnabledCh2, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct);
                #region ChannelOk combined
                LogicBlockHelper.CheckAnd(blkAndCombinedChOk, LogicBlockHelper.InversionEnum.None, blkMonCok1.Address.GetValueAddr(1), blkMonCok2.Address.GetValueAddr(1)); 
                #endregion
            }
        }

        /// <summary>
        /// Compares the three settings in order and throws ProfileConstandException naming the
        /// first field that differs, so a block with both a wrong source and a wrong latching flag
        /// reports only the source.
        /// </summary>
        private static void CheckMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            
            if (monChannelOk.Statussource != statusSource)
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monChannelOk.Statussource");
            }
            if (monChannelOk.Enablelatching != enableLatching)
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monChannelOk.Enablelatching");
            }
            if (monChannelOk.Resetlatchfct != resetLatchfct)
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monChannelOk.Resetlatchfct");
            }
            
        }

        #endregion
        #region ChannelOk
        /// <inheritdoc/>
        protected override UInt32 GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            // Only the requested channel with latching on adds a bit: channel 1 adds
            // COK_LATCHED_CH1, channel 2 adds COK_LATCHED_CH2, and any other channel number or
            // disabled latching adds nothing. The result is ORed with the base mask, so base bits
            // are always kept, e.g. channel 2 with latching gives COK_LATCHED_CH2 | base(2).
            SystemStateConst blkConst = new SystemStateConst();
            UInt32 extMask = 0;
            if ((channelNo == 1) && ChannelOkLatchingEnabledCh1)
            {
                extMask |= blkConst.COK_LATCHED_CH1;
            }
            else if ((channelNo == 2) && ChannelOkLatchingEnabledCh2)
            {
                extMask |= blkConst.COK_LATCHED_CH2;
            }
            return extMask | base.GetExtendedChannelNOkDelayedMask(channelNo);
        }
        #endregion

        #region PrivateHelpers
        /// <inheritdoc/>
        protected override void WriteMetadataToContainer(AtgContainer container, AcquisitionVibDyn acqVibDyn1, AcquisitionVibDyn acqVibDyn2)
        {
            // Base metadata is written first; the status metadata document is then fetched,
            // extended below, and stored again at the end.
            base.WriteMetadataToContainer(container, acqVibDyn1, acqVibDyn2);
            BsonDocument monitoringStatusMask = ProfileHelper.GetStatusMetaData(container);

            SystemStateConst stateConst = new SystemStateConst();
            // Both channel widgets use the same field id and differ only by path prefix.
            string id = "10";
            string pathPrefix;
            // Latched-state widget data is added only for channels with latching on; otherwise
            // this method leaves the widget as the base wrote it.
            if (this.ChannelOkLatchingEnabledCh1)
            {
                pathPrefix = string.Concat("GUI.Channels.1.Widgets", ".COK1");
                monitoringStatusMask.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME(id) + ".TT", "lblLatched");

                // State 1, shown gray, is driven by the not-operational bit of the system status
                // block.
                BlockDataSource blkDsrc = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4, stateConst.STATUS_NOT_OPERATIONAL);
                monitoringStatusMask.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(id, 1) + ".DS", blkDsrc);
                monitoringStatusMask.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(id, 1) + ".C", "Gray");

                // State 2 uses this channel's latched bit and the not-ok color.
                BlockDataSource blkDsrc2 = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4, stateConst.COK_LATCHED_CH1);
                monitoringStatusMask.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(id, 2) + ".DS", blkDsrc2);
                monitoringStatusMask.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(id, 2) + ".C", "ChNotOk");

                // State 3 gets the constant true as its value and the ok color.
                monitoringStatusMask.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(id, 3) + ".C", true);
                monitoringStatusMask.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(id, 3) + ".C", "Ok");

            }
            if (this.ChannelOkLatchingEnabledCh2)
            {
                // Channel 2 builds the same three states on the COK2 widget, using COK_LATCHED_CH2
                // in state 2.
                pathPrefix = string.Concat("GUI.Channels.2.Widgets", ".COK2");
                monitoringStatusMask.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME(id) + ".TT", "lblLatched");

                BlockDataSource blkDsrc = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4, stateConst.STATUS_NOT_OPERATIONAL);
                monitoringStatusMask.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(id, 1) + ".DS", blkDsrc);
                monitoringStatusMask.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(id, 1) + ".C", "Gray");

                BlockDataSource blkDsrc2 = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4, stateConst.COK_LATCHED_CH2);
                monitoringStatusMask.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(id, 2) + ".DS", blkDsrc2);
                monitoringStatusMask.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(id, 2) + ".C", "ChNotOk");

                monitoringStatusMask.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(id, 3) + ".C", true);
                monitoringStatusMask.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(id, 3) + ".C", "Ok");
            }

            // Stores the extended metadata document back into the container.
            ProfileHelper.SetStatusMetaData(container, monitoringStatusMask);
        }
        #endregion
        #region Latching on ChannelOk
        /// <summary>
        /// The latching flags are read from each input through IChannelOkLatchableInput every time,
        /// so they follow the input's current setting rather than a stored copy.
        /// </summary>
        private bool ChannelOkLatchingEnabledCh1 => (_feeder1 as IChannelOkLatchableInput).ChannelOkLatchingEnabled;
        private bool ChannelOkLatchingEnabledCh2 => (_feeder2 as IChannelOkLatchableInput).ChannelOkLatchingEnabled;
        #endregion

        #region SimulationMode override

        /// <inheritdoc/>
        public override BsonParser.BlockDataSource GetSimulationModeValueSource(DixonProfileModule.ProfileDixon.SimulationModeItem simItem)
        {
            // Both simulation overrides delegate to Dixon6StatusHelper instead of the base
            // implementation.
            return global::ElroNor.Common.Dixon6StatusHelper.GetSimulationModeValueSource(simItem);
        }

        /// <inheritdoc/>
        protected override BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return global::ElroNor.Common.Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);
        }

        #endregion

        #region StandardProperties - Override to add HW8-Sensitivity fix
        /// <inheritdoc/>
        protected override void Feeder1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A sensitivity override changes the measuring range, so only MRangeMax is raised, and
            // the base handler is skipped for this property.
            if (e.PropertyName == nameof(Dixon6SensorInputViewModel.OverwriteSensitivity))
            {
                RaisePropertyChanged(nameof(MRangeMax));
                return;
            }
            base.Feeder1_PropertyChanged(sender, e);
        }

        /// <inheritdoc/>
        protected override void Feeder2_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The second input is handled the same way: only MRangeMax is raised and the base
            // handler is skipped.
            if (e.PropertyName == nameof(Dixon6SensorInputViewModel.OverwriteSensitivity))
            {
                RaisePropertyChanged(nameof(MRangeMax));
                return;
            }
            base.Feeder2_PropertyChanged(sender, e);
        }

        /// <inheritdoc />
        protected override double GetVolt2SiFactorByChannel(ChannelEnum channel)
        {
            // Channel 1 takes its conversion factor from the first input, and every other channel
            // from the second.
            if (channel == ChannelEnum.Channel1)
            {
                return _feeder1.Volt2SIFactor;
            }

            return _feeder2.Volt2SIFactor;
        }

        #endregion
    }
}
