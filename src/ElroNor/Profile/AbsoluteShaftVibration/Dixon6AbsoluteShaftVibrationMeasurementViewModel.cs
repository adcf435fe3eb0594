/*
 * Extends the Dixon4 absolute shaft vibration measurement with latchable channel-OK monitoring for
 * each channel. InitMeasurementSources fixes the block addresses and points the OK and not-OK
 * sources at two monitoring blocks and one logic block. WriteToContainer configures those blocks,
 * and ReadFromContainer checks the same values and throws on any mismatch, so the two must stay in
 * step. Each channel's latching flag comes from its input feeder and also drives the status bit
 * mask and the GUI status metadata.
 */
using System;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using GalriLio.ProfileDixon.AbsoluteShaftVibration;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.SMax;
using WendyProfileModule.Common;
using CommonDeviceInterface.Profile;
using BsonParser;

namespace ElroNor.Profile.AbsoluteShaftVibration
{
    public class Dixon6AbsoluteShaftVibrationMeasurementViewModel : Dixon4AbsoluteShaftVibrationMeasurementViewModel
    {
        #region attributes

        /// <summary>
        /// Addresses of the status-manager channel-OK inputs, the two latchable monitoring blocks
        /// and the logic block combining them; they stay null until InitMeasurementSources assigns
        /// them.
        /// </summary>
        private BlockAddress _ba_ChannelOkCh1;
        private BlockAddress _ba_ChannelOkCh2;
        private BlockAddress _ba_LatchableChannelOkCh1;
        private BlockAddress _ba_LatchableChannelOkCh2;
        private BlockAddress _ba_ChannelOkCombined;

        #endregion


        #region constructors

        public Dixon6AbsoluteShaftVibrationMeasurementViewModel(ISensorInputExt inputFeeder1, ISensorInputExt inputFeeder2)
            : base(inputFeeder1, inputFeeder2)
        {
        }

        #endregion


        #region protected methods

        protected override MeasurementSubpartViewModel CreateMeasurementSubpartViewModel(ISensorInputExt inputFeeder, DixonAnalysisViewModel analysisVM)
        {
            // Supplies the Dixon6 subpart type, passing it the feeder, the analysis view model and
            // this view model.
            return new Dixon6MeasurementSubpartViewModel(inputFeeder, analysisVM, this);
        }

        protected override void InitMeasurementSources()
        {
            // The raw channel 1 and 2 statuses are sub-indexes 1 and 2 of the status manager, and
            // each latchable monitoring block has its own instance number.
            _ba_ChannelOkCh1 = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 1);
            _ba_ChannelOkCh2 = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 2);
            _ba_LatchableChannelOkCh1 = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, 1, 0);
            _ba_LatchableChannelOkCh2 = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, 2, 0);
            _ba_ChannelOkCombined = new BlockAddress(BlockAddress.COMPONENT_LOGIC, 1, 0);

            // On each monitoring block and on the logic block, value 1 is the OK source and value
            // 2 the not-OK source; the delayed sources are status-manager entries.
            _channel1Ok.ChannelOkSource = _ba_LatchableChannelOkCh1.GetValueAddr(1);
            _channel1Ok.ChannelNotOkSource = _ba_LatchableChannelOkCh1.GetValueAddr(2);
            _channel1Ok.ChannelDelayedOkSource = new DravaRia.AtgCommunication.BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)4);
            _channel1Ok.ChannelDelayedNotOkSource = new DravaRia.AtgCommunication.BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)20);

            _channel2Ok.ChannelOkSource = _ba_LatchableChannelOkCh2.GetValueAddr(1);
            _channel2Ok.ChannelNotOkSource = _ba_LatchableChannelOkCh2.GetValueAddr(2);
            _channel2Ok.ChannelDelayedOkSource = new DravaRia.AtgCommunication.BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)5);
            _channel2Ok.ChannelDelayedNotOkSource = new DravaRia.AtgCommunication.BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)21);

            // The overall measurement status comes from the logic block that WriteToContainer sets
            // to AND both channels' OK outputs.
            _measurementOkSource = _ba_ChannelOkCombined.GetValueAddr(1);
            _measurementNotOkSource = _ba_ChannelOkCombined.GetValueAddr(2);
            _measurementDelayedOkSource = new DravaRia.AtgCommunication.BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)6);
            _measurementDelayedNotOkSource = new DravaRia.AtgCommunication.BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)22);
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            // The base writes its blocks first, and the blocks below are then fetched from the
            // same container, so InitMeasurementSources must already have run.
            base.WriteToContainer(configContainer);

            MonitoringChannelOk monChannelOkCh1 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh1);
            MonitoringChannelOk monChannelOkCh2 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh2);

            // Each block reads its channel's status-manager OK entry, latches only when the feeder
            // enables it, and takes its reset function from Dixon6DigitalInViewModel.
            SetMonitoringChannelOk(monChannelOkCh1, _ba_ChannelOkCh1, ChannelOkLatchingEnabledCh1, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct);
            SetMonitoringChannelOk(monChannelOkCh2, _ba_ChannelOkCh2, ChannelOkLatchingEnabledCh2, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct);

            LogicBlock chOkCombined = configContainer.GetBlock<LogicBlock>(_ba_ChannelOkCombined);
            // Both inputs are value 1 (OK) of the fetched monitoring blocks, with no inversion.
            LogicBlockHelper.SetAnd(chOkCombined, LogicBlockHelper.InversionEnum.None, new BlockAddress[] { monChannelOkCh1.Address.GetValueAddr(1),
                                                                   monChannelOkCh2.Address.GetValueAddr(1) });
        }

        /// <summary>
        /// CheckMonitoringChannelOk must compare exactly these three fields.
        /// </summary>
        private static void SetMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            monChannelOk.Statussource = statusSource;
            monChannelOk.Enablelatching = enableLatching;
            monChannelOk.Resetlatchfct = resetLatchfct;
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            base.ReadFromContainer(configContainer);

            // Verification is skipped when checkInactive returns true; otherwise the container
            // must match what WriteToContainer would write, including the feeders' current
            // latching flags.
            if (!WendyProfileModule.ProfileHelper.checkInactive())
            {
                MonitoringChannelOk monChannelOkCh1 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh1);
                MonitoringChannelOk monChannelOkCh2 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh2);
                LogicBlock chOkCombined = configContainer.GetBlock<LogicBlock>(_ba_ChannelOkCombined);

                CheckMonitoringChannelOk(monChannelOkCh1, _ba_ChannelOkCh1, ChannelOkLatchingEnabledCh1, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct);
                CheckMonitoringChannelOk(monChannelOkCh2, _ba_ChannelOkCh2, ChannelOkLatchingEnabledCh2, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct);

                // CheckAnd receives the same arguments that SetAnd gets in WriteToContainer.
                LogicBlockHelper.CheckAnd(chOkCombined, LogicBlockHelper.InversionEnum.None, new BlockAddress[] { monChannelOkCh1.Address.GetValueAddr(1),
                                                                      monChannelOkCh2.Address.GetValueAddr(1) });
            }
        }

        /// <summary>
        /// Compares the fields in a fixed order and throws ProfileConstandException naming the
        /// first mismatch; a container written with latching off fails here once the feeder has
        /// latching on.
        /// </summary>
        private static void CheckMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            if (monChannelOk.Statussource != statusSource)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monChannelOk.Statussource");

            if (monChannelOk.Enablelatching != enableLatching)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monChannelOk.Enablelatching");

            if (monChannelOk.Resetlatchfct != resetLatchfct)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monChannelOk.Resetlatchfct");
        }

        /// <summary>
        /// Adds the latched bit only for a channel that latches: channel 2 with latching on returns
        /// COK_LATCHED_CH2 OR-ed with the base mask, while channel 1 with latching off, or any
        /// other channel number, returns the base mask unchanged.
        /// </summary>
        protected override uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            SystemStateConst ssc = new SystemStateConst();

            uint extMask = 0;
            if (channelNo == 1 && ChannelOkLatchingEnabledCh1)
            {
                extMask |= ssc.COK_LATCHED_CH1;
            }
            else if (channelNo == 2 && ChannelOkLatchingEnabledCh2)
            {
                extMask |= ssc.COK_LATCHED_CH2;
            }

            uint baseMask = base.GetExtendedChannelNOkDelayedMask(channelNo);
            return extMask | baseMask;
        }

        protected override void WriteMetadataToContainer(AtgContainer container, AcquisitionVibDyn acqVibDyn1, AcquisitionVibDyn acqVibDyn2)
        {
            base.WriteMetadataToContainer(container, acqVibDyn1, acqVibDyn2);

            // The status metadata is read here, extended for each latching channel and written
            // back by SetStatusMetaData at the end.
            BsonDocument metaDataContainer = WendyProfileModule.ProfileHelper.GetStatusMetaData(container);

            SystemStateConst ssc = new SystemStateConst();

            // Both channels use widget field index 10 under their COK widget path.
            string indexString = "10";
            string path;

            // Field 10 gets a lblLatched tooltip and three states: state 1 is grey, with a
            // system-status source built from STATUS_NOT_OPERATIONAL; state 2 is ChNotOk, with a
            // source built from the channel's latched bit; state 3 is Ok, with a constant true
            // source.
            if (ChannelOkLatchingEnabledCh1)
            {
                path = "GUI.Channels.1.Widgets" + ".COK1";

                metaDataContainer.SetElement(path + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(indexString) + ".TT", "lblLatched");

                BlockDataSource bdsDisabled = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssc.STATUS_NOT_OPERATIONAL);
                metaDataContainer.SetElement(path + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 1) + ".DS", bdsDisabled);
                metaDataContainer.SetElement(path + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 1) + ".C", "Gray");

                BlockDataSource bds = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssc.COK_LATCHED_CH1);
                metaDataContainer.SetElement(path + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 2) + ".DS", bds);
                metaDataContainer.SetElement(path + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 2) + ".C", "ChNotOk");
                metaDataContainer.SetElement(path + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 3) + ".C", true);
                metaDataContainer.SetElement(path + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 3) + ".C", "Ok");
            }

            // Same layout as channel 1, under the channel 2 path and with COK_LATCHED_CH2.
            if (ChannelOkLatchingEnabledCh2)
            {
                path = "GUI.Channels.2.Widgets" + ".COK2";

                metaDataContainer.SetElement(path + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(indexString) + ".TT", "lblLatched");

                BlockDataSource bdsDisabled = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssc.STATUS_NOT_OPERATIONAL);
                metaDataContainer.SetElement(path + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 1) + ".DS", bdsDisabled);
                metaDataContainer.SetElement(path + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 1) + ".C", "Gray");

                BlockDataSource bds = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssc.COK_LATCHED_CH2);
                metaDataContainer.SetElement(path + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 2) + ".DS", bds);
                metaDataContainer.SetElement(path + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 2) + ".C", "ChNotOk");
                metaDataContainer.SetElement(path + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 3) + ".C", true);
                metaDataContainer.SetElement(path + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 3) + ".C", "Ok");
            }

            WendyProfileModule.ProfileHelper.SetStatusMetaData(container, metaDataContainer);
        }

        #endregion

        #region private

        /// <summary>
        /// Both feeders must implement IChannelOkLatchableInput; otherwise the as-cast gives null
        /// and reading the property throws.
        /// </summary>
        private bool ChannelOkLatchingEnabledCh1
        {
            get { return (_feeder1 as IChannelOkLatchableInput).ChannelOkLatchingEnabled; }
        }

        private bool ChannelOkLatchingEnabledCh2
        {
            get { return (_feeder2 as IChannelOkLatchableInput).ChannelOkLatchingEnabled; }
        }

        #endregion

        #region public methods

        public override BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            // Simulation value sources come from Dixon6StatusHelper.
            return Common.Dixon6StatusHelper.GetSimulationModeValueSource(simItem);
        }

        protected override BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return Common.Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);
        }

        public override double GetValuePeakPeak(bool integrate, double integrationUnitFactor, CommonDeviceInterface.Profile.ChannelEnum channel = CommonDeviceInterface.Profile.ChannelEnum.Common)
        {
            // Channel2 selects the second feeder, while Common and Channel1 use the first. The
            // result is the AC range width times Volt2SIFactor, rounded to three decimals: max
            // 2.5, min -2.5 and factor 8 give 40.
            ISensorInputExt feeder = _feeder1;

            if (channel == CommonDeviceInterface.Profile.ChannelEnum.Channel2)
                feeder = _feeder2;

            return Math.Round(Math.Abs(feeder.ValidACRangeMax - feeder.ValidACRangeMin) * feeder.Volt2SIFactor, 3);
        }

        protected override void Feeder1_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A sensitivity override only raises MRangeMax and bypasses the base handler; every
            // other property goes to the base.
            if (e.PropertyName == "OverwriteSensitivity")
            {
                this.RaisePropertyChanged("MRangeMax");
            }
            else
            {
                base.Feeder1_PropertyChanged(sender, e);
            }
        }

        #endregion
    }
}
