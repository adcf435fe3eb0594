/*
 * Adds channel-OK latching to the two-channel relative shaft vibration measurement of the base
 * view model. InitMeasurementSources fixes the device addresses of a status-manager block, two
 * latchable channel-OK monitoring blocks and a logic AND block. WriteToContainer then configures
 * those blocks in a config container, and ReadFromContainer checks that a loaded container holds
 * exactly the same settings. The per-channel latching flag is read from each sensor-input feeder.
 * It also widens the channel not-OK mask, sets the GUI status widgets of latched channels, and
 * routes simulation-mode sources and volt-to-SI factors to this device family.
 */
using GalriLio.ProfileDixon.SMax;
using GalriLio.ProfileDixon.SMax.RelativeShaftVibration;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.SMax;
using DravaRia.AtgCommunication;
using WendyProfileModule;
using DixonProfileModule.ProfileDixon;
using WendyProfileModule.Common;
using WendyBaseInterface.WendyProfile;
using BsonParser;
using PelraVia;
using GenericUIModule;
using WidgetDescription = GenericUIModule.WidgetDescription;
using DefaultDataDescriptions = PelraVia.DefaultDataDescriptions;
using ElroNor.Common;

namespace ElroNor.Profile.SMax.RelativeShaftVibration
{
    /// <summary>
    /// Each override extends or replaces one hook of the base view model, and most of them depend
    /// on the addresses that InitMeasurementSources assigns.
    /// </summary>
    public class Dixon6SMaxRsvMeasurementViewModel : Dixon4SmaxRsvMeasurementViewModel
    {
        #region ChannelOk
        #region Members
        /// <summary>
        /// Status-manager addresses, sub-index 1 and 2 of block 1; they become the Statussource of
        /// the matching latchable block.
        /// </summary>
        private BlockAddress _ba_ChannelOkCh1;
        private BlockAddress _ba_ChannelOkCh2;        

        /// <summary>
        /// Latchable channel-OK monitoring blocks for channel 1 and 2; value 1 of each is the OK
        /// output and value 2 is the not-OK output.
        /// </summary>
        private BlockAddress _ba_LatchableChannelOkCh1;
        private BlockAddress _ba_LatchableChannelOkCh2;

        /// <summary>
        /// Logic block that ANDs the OK outputs of both latchable blocks into one measurement-level
        /// OK signal.
        /// </summary>
        private BlockAddress _ba_ChannelOkCombined;
        #endregion Members
        #endregion ChannelOk

        public Dixon6SMaxRsvMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2)
            : base(feeder1, feeder2)
        {
        }

        /// <summary>
        /// Gives each channel a Dixon6 subpart view model and passes this instance as its owner.
        /// </summary>
        protected override MeasurementSubpartViewModel CreateMeasurementSubpartViewModel(ISensorInputExt inputFeeder, DixonAnalysisViewModel analysisVM)
        {
            return new Dixon6MeasurementSubpartViewModel(inputFeeder, analysisVM, this);
        }

        #region Init after members
        /// <summary>
        /// Assigns every block address that WriteToContainer, ReadFromContainer and the OK sources
        /// use, so it must run before any of them.
        /// </summary>
        protected override void InitMeasurementSources()
        {
            #region ChannelOk
            _ba_ChannelOkCh1 = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 1);
            _ba_ChannelOkCh2 = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 2);

            _ba_LatchableChannelOkCh1 = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, 1, 0);
            _ba_LatchableChannelOkCh2 = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, 2, 0);

            _ba_ChannelOkCombined = new BlockAddress(BlockAddress.COMPONENT_LOGIC, 1, 0); // and-block
            #endregion ChannelOk

            // The immediate OK and not-OK signals of each channel come from its latchable block
            // and not straight from the status manager, so a latched state stays visible until it
            // is reset.
            _channel1Ok.ChannelOkSource = _ba_LatchableChannelOkCh1.  GetValueAddr(1);
            _channel1Ok.ChannelNotOkSource = _ba_LatchableChannelOkCh1.GetValueAddr(2);
            // Delayed sources read status-manager block 1 directly, in pairs: 4/20 for channel 1,
            // 5/21 for channel 2 and 6/22 for the measurement.
            _channel1Ok.ChannelDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 4);
            _channel1Ok.ChannelDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 20);
            
            _channel2Ok.ChannelOkSource = _ba_LatchableChannelOkCh2.GetValueAddr(1);
            _channel2Ok.ChannelNotOkSource = _ba_LatchableChannelOkCh2.GetValueAddr(2);
            _channel2Ok.ChannelDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 5);
            _channel2Ok.ChannelDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 21);

            // Measurement-level OK follows the AND block, so it is true only when the OK outputs
            // of both latchable blocks are true.
            _measurementOkSource = _ba_ChannelOkCombined.GetValueAddr(1);
            _measurementNotOkSource = _ba_ChannelOkCombined.GetValueAddr(2);
            _measurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 6);
            _measurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 22);

        }
        #endregion Init after members

        #region SMaxDixon5SensorInput – ReadFromContainer
        /// <summary>
        /// Sets the config container.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer)
        {
            // The base configuration is written first, and then the channel-OK blocks are set on
            // top of it.
            base.WriteToContainer(configContainer);

            #region ChannelOk
            // These blocks are fetched from the container at the addresses from
            // InitMeasurementSources, and their fields are set in place.
            var valCh1Latched = configContainer.GetBlock<PelraVia.GeneratedCode.MonitoringChannelOk>(_ba_LatchableChannelOkCh1);
            var valCh2Latched = configContainer.GetBlock<PelraVia.GeneratedCode.MonitoringChannelOk>(_ba_LatchableChannelOkCh2);

            // Each latchable block watches its status-manager channel-OK address, latches only if
            // that channel's feeder enables it, and is reset by the matching reset function of the
            // digital inputs.
            SetMonitoringChannelOk(valCh1Latched, _ba_ChannelOkCh1, ChannelOkLatchingEnabledCh1, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct);
            SetMonitoringChannelOk(valCh2Latched, _ba_ChannelOkCh2, ChannelOkLatchingEnabledCh2, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct);


            var andBlock = configContainer.GetBlock<PelraVia.GeneratedCode.LogicBlock>(_ba_ChannelOkCombined);
            // Wires value 1 (OK) of both latchable blocks into the AND block, with no input
            // inverted.
            LogicBlockHelper.SetAnd(andBlock, LogicBlockHelper.InversionEnum.None, valCh1Latched.Address.GetValueAddr(1), valCh2Latched.Address.GetValueAddr(1));
            #endregion ChannelOk
        }
        #region ChannelOk

        /// <summary>
        /// Copies the three settings onto the block; CheckMonitoringChannelOk tests the same three
        /// fields, so both methods must change together.
        /// </summary>
        private static void SetMonitoringChannelOk(PelraVia.GeneratedCode.MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            monChannelOk.Statussource = statusSource;
            monChannelOk.Enablelatching = enableLatching;
            monChannelOk.Resetlatchfct = resetLatchfct;
        }

        #endregion ChannelOk

        /// <summary>
        /// Reads the config container.
        /// </summary>
        public override void ReadFromContainer(AtgContainer configContainer)
        {
            // The base part of the container is read and checked before the channel-OK blocks.
            base.ReadFromContainer(configContainer);
            // When ProfileHelper.checkInactive() returns true, the channel-OK check is skipped and
            // only the base part is read.
            if (!ProfileHelper.checkInactive())
            {
                #region ChannelOk
                var valCh1 = configContainer.GetBlock<PelraVia.GeneratedCode.MonitoringChannelOk>(_ba_LatchableChannelOkCh1);
                var valCh2 = configContainer.GetBlock<PelraVia.GeneratedCode.MonitoringChannelOk>(_ba_LatchableChannelOkCh2);
                var andChannelOk = configContainer.GetBlock<PelraVia.GeneratedCode.LogicBlock>(_ba_ChannelOkCombined);

                // Compares the stored blocks with the values WriteToContainer would write, using
                // the same arguments in the same order.
                CheckMonitoringChannelOk(valCh1, _ba_ChannelOkCh1, ChannelOkLatchingEnabledCh1, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct);
                CheckMonitoringChannelOk(valCh2, _ba_ChannelOkCh2, ChannelOkLatchingEnabledCh2, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct);
                                
                // The AND block must combine value 1 of both latchable blocks with no inversion,
                // exactly as WriteToContainer sets it.
                LogicBlockHelper.CheckAnd(andChannelOk, LogicBlockHelper.InversionEnum.None, valCh1.Address.GetValueAddr(1), valCh2.Address.GetValueAddr(1));
                #endregion ChannelOk
            }
        }

        #region ChannelOk

        /// <summary>
        /// Throws ProfileConstandException on the first field that differs from the expected value,
        /// naming that field; when all three match it returns with no effect.
        /// </summary>
        private static void CheckMonitoringChannelOk(PelraVia.GeneratedCode.MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            if(monChannelOk.Statussource != statusSource)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monChannelOk.Statussource");
            if(monChannelOk.Enablelatching != enableLatching)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monChannelOk.Enablelatching");
            if (monChannelOk.Resetlatchfct != resetLatchfct)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monChannelOk.Resetlatchfct");
        }

        #endregion ChannelOk
        #endregion SMaxDixon5SensorInput – ReadFromContainer

        #region GetCurrentNotOkBitMask
        /// <summary>
        /// Use only the ChannelNOK-Bits for channel x.
        /// </summary>
        protected override uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            // Builds the delayed not-OK bitmask of one channel from the base mask and, if latching
            // is on, the latched bit of that channel.
            var ssc = new PelraVia.GeneratedCode.SystemStateConst();
            uint mask = 0;
            // For example, channelNo 1 with latching on gives COK_LATCHED_CH1 OR the base mask;
            // channelNo 2 with latching off, or any other channel number, gives the base mask
            // alone.
            if (channelNo == 1 && ChannelOkLatchingEnabledCh1)
            {
                mask |= ssc.COK_LATCHED_CH1;
            }
            else if (channelNo == 2 && ChannelOkLatchingEnabledCh2)
            {
                mask |= ssc.COK_LATCHED_CH2;
            }
            return mask | base.GetExtendedChannelNOkDelayedMask(channelNo);
        }
        #endregion GetCurrentNotOkBitMask

        #region Status Metadata
        /// <summary>
        /// For each channel with latching on, overwrites its channel-OK GUI widget in the status
        /// metadata after the base metadata has been written.
        /// </summary>
        protected override void WriteMetadataToContainer(AtgContainer container, PelraVia.GeneratedCode.AcquisitionVibDyn acqVibDyn1, PelraVia.GeneratedCode.AcquisitionVibDyn acqVibDyn2)
        {
            base.WriteMetadataToContainer(container, acqVibDyn1, acqVibDyn2);

            // The metadata is read from the container, changed below and stored back by
            // SetStatusMetaData at the end.
            var metaData = WendyProfileModule.ProfileHelper.GetStatusMetaData(container);
            var ssc = new PelraVia.GeneratedCode.SystemStateConst();

            // The same format string "10" is passed to every widget path helper call below.
            var format = "10";
            string basePath;
            if (ChannelOkLatchingEnabledCh1)
            {
                // Channel 1 latched widget: tooltip "lblLatched" and three states, gray when the
                // system status has STATUS_NOT_OPERATIONAL, "ChNotOk" when COK_LATCHED_CH1 is set,
                // and "Ok" otherwise.
                basePath = "GUI.Channels.1.Widgets" + ".COK1";
                metaData.SetElement(basePath + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(format) + ".TT", "lblLatched");

                // Each state source reads the _SystemStatus field of the system-state block and
                // tests it against one SystemStateConst bit.
                BlockDataSource bdsNotOperational = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssc.STATUS_NOT_OPERATIONAL);
                metaData.SetElement(basePath + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(format, 1) + ".DS", bdsNotOperational);
                metaData.SetElement(basePath + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(format, 1) + ".C", "Gray");

                BlockDataSource bdsChannel1NotOk = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssc.COK_LATCHED_CH1);
                metaData.SetElement(basePath + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(format, 2) + ".DS", bdsChannel1NotOk);
                metaData.SetElement(basePath + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(format, 2) + ".C", "ChNotOk");

                // State 3 uses the constant true instead of a block source, so it acts as the
                // fallback when neither earlier state is met.
                metaData.SetElement(basePath + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(format, 3) + ".C", true); // else case
                metaData.SetElement(basePath + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(format, 3) + ".C", "Ok");
            }
            
            // Channel 2 repeats the channel 1 setup with the COK2 widget and the COK_LATCHED_CH2
            // bit; the two are set on their own, so one channel or both may be changed.
            if (ChannelOkLatchingEnabledCh2)
            {
                basePath = "GUI.Channels.2.Widgets" + ".COK2";
                metaData.SetElement(basePath + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(format) + ".TT", "lblLatched");

                BlockDataSource bdsNotOperational = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssc.STATUS_NOT_OPERATIONAL);
                metaData.SetElement(basePath + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(format, 1) + ".DS", bdsNotOperational);
                metaData.SetElement(basePath + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(format, 1) + ".C", "Gray");

                BlockDataSource bdsChannel2NotOk = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssc.COK_LATCHED_CH2);
                metaData.SetElement(basePath + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(format, 2) + ".DS", bdsChannel2NotOk);
                metaData.SetElement(basePath + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(format, 2) + ".C", "ChNotOk");

                metaData.SetElement(basePath + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(format, 3) + ".C", true); // else case
                metaData.SetElement(basePath + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(format, 3) + ".C", "Ok");
            }
            

            // The metadata is stored even when neither channel latches, and then it holds only the
            // base changes.
            ProfileHelper.SetStatusMetaData(container, metaData);
        }
        #endregion Status Metadata

        #region ChannelOk
        /// <summary>
        /// Each latching flag is read from its feeder on every access through
        /// IChannelOkLatchableInput, so it always follows the feeder's current setting.
        /// </summary>
        private bool ChannelOkLatchingEnabledCh1
        {
            get
            {
                var latchableFeeder = _feeder1 as IChannelOkLatchableInput;
                return latchableFeeder.ChannelOkLatchingEnabled;
            }
        }

        private bool ChannelOkLatchingEnabledCh2
        {
            get
            {
                var latchableFeeder = _feeder2 as IChannelOkLatchableInput;
                return latchableFeeder.ChannelOkLatchingEnabled;
            }
        }
        #endregion ChannelOk

        #region Interface Wendy SMaxSensorInput
        /// <summary>
        /// Simulation-mode sources come from Dixon6StatusHelper and not from the base
        /// implementation.
        /// </summary>
        public override BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            return Dixon6StatusHelper.GetSimulationModeValueSource(simItem);
        }

        protected override BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);

        }
        #endregion Interface Wendy SMaxSensorInput

        #region Feeder
        /// <summary>
        /// A change of OverwriteSensitivity raises MRangeMax and is not passed to the base handler;
        /// every other property name goes to the base.
        /// </summary>
        protected override void Feeder1_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName=="OverwriteSensitivity")
            {
                RaisePropertyChanged("MRangeMax");
            }
            else
                base.Feeder1_PropertyChanged(sender, e);
        }

        protected override void Feeder2_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OverwriteSensitivity")
            {
                RaisePropertyChanged("MRangeMax");
            }
            else
                base.Feeder2_PropertyChanged(sender, e);
        }

        /// <summary>
        /// Channel1 uses feeder 1's factor, and every other ChannelEnum value, ChannelComb
        /// included, falls through to feeder 2.
        /// </summary>
        protected override double GetVolt2SiFactorByChannel(CommonDeviceInterface.Profile.ChannelEnum channel)
        {
            if (channel == CommonDeviceInterface.Profile.ChannelEnum.Channel1)
            {
                return this._feeder1.Volt2SIFactor;
            }
            else
            {
                return this._feeder2.Volt2SIFactor;

            }
        }

        #endregion Feeder
    }
}
