/*
 * This view model adds latchable channel-OK monitoring on top of the inherited relative shaft
 * vibration LF measurement. InitMeasurementSources fills the address fields and points each
 * channel's OK and not-OK sources at its MonitoringChannelOk block. The combined measurement
 * sources point at an AND logic block. WriteToContainer configures these blocks from the feeders'
 * latching flags, and ReadFromContainer checks them again with the same values, throwing
 * ProfileConstandException on any mismatch. Both methods read the address fields, so
 * InitMeasurementSources must have run first. The same latching flags also widen the delayed
 * not-OK mask and add latched-state widgets to the status metadata.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.Profile;
using GalriLio.ProfileDixon.SMax.RelativeShaftVibrationLF;
using Dixon6BaseInterface;
using ElroNor.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.SMax;
using GenericUIModule;
using WidgetDescription = GenericUIModule.WidgetDescription;
using WendyProfileModule;
using WendyProfileModule.Common;

namespace ElroNor.Profile.SMax.RelativeShaftVibration
{
    public class Dixon6SmaxRsvLfMeasurementViewModel : Dixon4SmaxRsvLfMeasurementViewModel
    {
        /// <summary>
        /// These five block addresses stay null until InitMeasurementSources runs. The container
        /// write, read and check code uses them as the keys for GetBlock.
        /// </summary>
        private BlockAddress _ba_ChannelOkCh1;
        private BlockAddress _ba_ChannelOkCh2;
        /// <summary>
        /// The two latchable addresses use component instances 1 and 2 with index 0. The plain
        /// channel OK addresses use status manager instance 1 with indices 1 and 2.
        /// </summary>
        private BlockAddress _ba_LatchableChannelOkCh1;
        private BlockAddress _ba_LatchableChannelOkCh2;
        private BlockAddress _ba_ChannelOkCombined;

        public Dixon6SmaxRsvLfMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2)
            : base(feeder1, feeder2)
        {
        }

        /// <summary>
        /// Passes this view model into every subpart, so each subpart is a Dixon6 subpart tied to
        /// its owner.
        /// </summary>
        protected override MeasurementSubpartViewModel CreateMeasurementSubpartViewModel(ISensorInputExt inputFeeder, DixonAnalysisViewModel analysisVM)
        {
            return new Dixon6MeasurementSubpartViewModel(inputFeeder, analysisVM, this);
        }

        protected override void InitMeasurementSources()
        {
            // The status manager entries built here are not sources themselves. WriteToContainer
            // feeds them into the monitoring blocks as their status input.
            _ba_ChannelOkCh1 = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 1);
            _ba_ChannelOkCh2 = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 2);
            _ba_LatchableChannelOkCh1 = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, 1, 0);
            _ba_LatchableChannelOkCh2 = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, 2, 0);
            _ba_ChannelOkCombined = new BlockAddress(BlockAddress.COMPONENT_LOGIC, 1, 0);

            // Value output 1 of a monitoring block is used as OK and output 2 as not-OK. The same
            // numbering is used for the combined logic block below.
            _channel1Ok.ChannelOkSource = _ba_LatchableChannelOkCh1.GetValueAddr(1);
            _channel1Ok.ChannelNotOkSource = _ba_LatchableChannelOkCh1.GetValueAddr(2);
            // The delayed pairs bypass the monitoring block and read status manager entries
            // directly, so latching does not reach them through this path.
            _channel1Ok.ChannelDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 4);
            _channel1Ok.ChannelDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 20);

            _channel2Ok.ChannelOkSource = _ba_LatchableChannelOkCh2.GetValueAddr(1);
            _channel2Ok.ChannelNotOkSource = _ba_LatchableChannelOkCh2.GetValueAddr(2);
            _channel2Ok.ChannelDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 5);
            _channel2Ok.ChannelDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 21);

            // The measurement is OK only through the AND block, whose inputs WriteToContainer
            // wires to both channels' monitoring outputs.
            _measurementOkSource = _ba_ChannelOkCombined.GetValueAddr(1);
            _measurementNotOkSource = _ba_ChannelOkCombined.GetValueAddr(2);
            _measurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 6);
            _measurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 22);
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            // The base write runs first, so the blocks configured below are written after the
            // inherited settings.
            base.WriteToContainer(configContainer);

            MonitoringChannelOk monChannelOkCh1 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh1);
            MonitoringChannelOk monChannelOkCh2 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh2);
            // Each channel's monitoring block takes its status from the matching status manager
            // entry, its latch flag from that channel's feeder, and its reset function from the
            // static addresses on Dixon6DigitalInViewModel.
            SetMonitoringChannelOk(monChannelOkCh1, _ba_ChannelOkCh1, ChannelOkLatchingEnabledCh1, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct);
            SetMonitoringChannelOk(monChannelOkCh2, _ba_ChannelOkCh2, ChannelOkLatchingEnabledCh2, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct);

            LogicBlock logChannelOk = configContainer.GetBlock<LogicBlock>(_ba_ChannelOkCombined);

            // With no inversion, the combined output is OK only when output 1 of both monitoring
            // blocks is OK. If either channel is not OK, the measurement is not OK.
            LogicBlockHelper.SetAnd(logChannelOk, LogicBlockHelper.InversionEnum.None,
                monChannelOkCh1.Address.GetValueAddr(1),
                monChannelOkCh2.Address.GetValueAddr(1)
            );
        }

        /// <summary>
        /// Sets the three configurable fields of a monitoring block. CheckMonitoringChannelOk must
        /// compare the same three fields.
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

            // When checkInactive returns true, only the base read applies, and the monitoring and
            // logic blocks are accepted unchecked.
            if (!ProfileHelper.checkInactive())
            {
                MonitoringChannelOk monChannelOkCh1 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh1);
                MonitoringChannelOk monChannelOkCh2 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh2);
                LogicBlock logChannelOk = configContainer.GetBlock<LogicBlock>(_ba_ChannelOkCombined);

                CheckMonitoringChannelOk(monChannelOkCh1, _ba_ChannelOkCh1, ChannelOkLatchingEnabledCh1, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct);
                CheckMonitoringChannelOk(monChannelOkCh2, _ba_ChannelOkCh2, ChannelOkLatchingEnabledCh2, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct);

                // Verifies that the AND block still has the exact inputs and inversion that
                // WriteToContainer set.
                LogicBlockHelper.CheckAnd(logChannelOk, LogicBlockHelper.InversionEnum.None,
                    monChannelOkCh1.Address.GetValueAddr(1),
                    monChannelOkCh2.Address.GetValueAddr(1));
            }
        }

        /// <summary>
        /// Compares the fields in order and throws on the first mismatch, using the field name as
        /// the exception message. A block that differs in several fields reports only Statussource.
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
        /// Extends the mask of delayed NOk channel status bits by additional values, e.g. for Latchable Channel Ok.
        /// </summary>
        /// <param name="channelNo">Measurement channel number 1 or 2.</param>
        /// <returns>Updated bit mask value.</returns>
        protected override uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            SystemStateConst cnst = new SystemStateConst();
            uint mask = 0;

            // Example: for channelNo 2 with latching off on channel 2, neither line adds a bit and
            // the result is the base mask alone. A channelNo other than 1 or 2 also gets only the
            // base mask.
            if (channelNo == 1 && ChannelOkLatchingEnabledCh1) mask |= cnst.COK_LATCHED_CH1;
            if (channelNo == 2 && ChannelOkLatchingEnabledCh2) mask |= cnst.COK_LATCHED_CH2;

            return mask | base.GetExtendedChannelNOkDelayedMask(channelNo);
        }

        protected override void WriteMetadataToContainer(AtgContainer container, AcquisitionVibDyn acqVibDyn1, AcquisitionVibDyn acqVibDyn2)
        {
            //Need to extend by latchable ChannelOk for Meta data
            base.WriteMetadataToContainer(container, acqVibDyn1, acqVibDyn2);

            // The status metadata is read once, extended for each channel with latching enabled,
            // and written back at the end.
            BsonDocument statusMetaData = WendyProfileModule.ProfileHelper.GetStatusMetaData(container);
            SystemStateConst sysStateCnst = new SystemStateConst();

            // CX is passed to every path helper, so the name and all three states go under the
            // same widget field.
            const string CX = "10";
            string path;

            // Without latching on channel 1, the COK1 widget keeps only what the base method
            // wrote.
            if (this.ChannelOkLatchingEnabledCh1)
            {
                path = "GUI.Channels.1.Widgets" + ".COK1";

                statusMetaData.SetElement(path + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(CX) + ".TT", "lblLatched");

                // State 1 watches _SystemStatus of the system state block with
                // STATUS_NOT_OPERATIONAL and shows Gray. State 2 uses COK_LATCHED_CH1 and shows
                // the not-OK color.
                BlockDataSource v1 = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.SystemStatus, UInt32>(
                    _ba_SystemState, blk => blk._SystemStatus, 4, sysStateCnst.STATUS_NOT_OPERATIONAL);

                statusMetaData.SetElement(path + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(CX, 1) + ".DS", v1);
                statusMetaData.SetElement(path + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(CX, 1) + ".C", "Gray");

                BlockDataSource v2 = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.SystemStatus, UInt32>(
                    _ba_SystemState, blk => blk._SystemStatus, 4, sysStateCnst.COK_LATCHED_CH1);

                statusMetaData.SetElement(path + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(CX, 2) + ".DS", v2);
                statusMetaData.SetElement(path + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(CX, 2) + ".C", "ChNotOk");

                //last state per default ok-color and don´t care about state value
                statusMetaData.SetElement(path + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(CX, 3) + ".C", true);
                statusMetaData.SetElement(path + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(CX, 3) + ".C", "Ok");
            }

            // Mirrors the channel 1 block for the COK2 widget, using COK_LATCHED_CH2 as the state
            // 2 value.
            if (this.ChannelOkLatchingEnabledCh2)
            {
                path = "GUI.Channels.2.Widgets" + ".COK2";

                statusMetaData.SetElement(path + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(CX) + ".TT", "lblLatched");

                BlockDataSource v3 = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.SystemStatus, UInt32>(
                    _ba_SystemState, blk => blk._SystemStatus, 4, sysStateCnst.STATUS_NOT_OPERATIONAL);

                statusMetaData.SetElement(path + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(CX, 1) + ".DS", v3);
                statusMetaData.SetElement(path + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(CX, 1) + ".C", "Gray");

                BlockDataSource v4 = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.SystemStatus, UInt32>(
                    _ba_SystemState, blk => blk._SystemStatus, 4, sysStateCnst.COK_LATCHED_CH2);

                statusMetaData.SetElement(path + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(CX, 2) + ".DS", v4);
                statusMetaData.SetElement(path + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(CX, 2) + ".C", "ChNotOk");

                //last state per default ok-color and don´t care about state value
                statusMetaData.SetElement(path + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(CX, 3) + ".C", true);
                statusMetaData.SetElement(path + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(CX, 3) + ".C", "Ok");
            }

            // Stores the extended document back into the container, so the additions made above
            // end up in its metadata.
            WendyProfileModule.ProfileHelper.SetStatusMetaData(container, statusMetaData);
        }

        /// <summary>
        /// Both feeders must implement IChannelOkLatchableInput. Otherwise the as cast yields null,
        /// and reading the property throws NullReferenceException.
        /// </summary>
        private bool ChannelOkLatchingEnabledCh1 => (_feeder1 as IChannelOkLatchableInput).ChannelOkLatchingEnabled;

        private bool ChannelOkLatchingEnabledCh2 => (_feeder2 as IChannelOkLatchableInput).ChannelOkLatchingEnabled;

        #region SimulationModeSources

        /// <summary>
        /// Simulation sources come from Dixon6StatusHelper instead of the inherited lookup.
        /// </summary>
        public override BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            return Dixon6StatusHelper.GetSimulationModeValueSource(simItem);
        }

        protected override BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);
        }

        #endregion SimulationModeSources

        protected override void Feeder1_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A change to OverwriteSensitivity only raises MRangeMax and is not passed to the base
            // handler. Every other property goes to the base handler.
            if (e.PropertyName == "OverwriteSensitivity")
            {
                base.RaisePropertyChanged("MRangeMax");
            }
            else
                base.Feeder1_PropertyChanged(sender, e);
        }

        protected override void Feeder2_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OverwriteSensitivity")
            {
                base.RaisePropertyChanged("MRangeMax");
            }
            else
                base.Feeder2_PropertyChanged(sender, e);
        }

        protected override double GetVolt2SiFactorByChannel(ChannelEnum channel)
        {
            // Any channel value other than Channel1, including other enum members, returns feeder
            // 2's factor.
            if (channel == ChannelEnum.Channel1)
                return _feeder1.Volt2SIFactor;
            else
                return _feeder2.Volt2SIFactor;
        }
    }
}
