/*
 * Extends the Dixon4 cylinder-pressure measurement view model with latchable channel-OK blocks for
 * two channels, whose outputs are ANDed into one combined measurement status.
 * InitMeasurementSources fills the block-address fields and points the channel and measurement OK
 * sources at them, so it must run before WriteToContainer or ReadFromContainer use those fields.
 * WriteToContainer configures the two MonitoringChannelOk blocks and the AND logic block.
 * ReadFromContainer checks the same settings and throws ProfileConstandException on the first
 * mismatch. The per-channel latching flags come from the two feeders and also drive the delayed
 * not-OK status mask and the "latched" widget metadata.
 */
using CommonDAVFramework.Attributes;
using CommonUIInterfaces.I18n;
using DravaRia.AtgCommunication;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.Interfaces;
using PelraVia.DefaultDataDescriptions;
using WendyProfileModule;
using GalriLio;
using GalriLio.ProfileDixon;
using GalriLio.ProfileDixon.CylinderPressureCombined;
using ElroNor.Common;
using GenericUIModule;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface.WendyProfile;
using PelraVia.GeneratedCode;
using WendyProfileModule.Common;
using BsonParser;
using System.ComponentModel.Composition;

namespace ElroNor.Profile.CylinderPressureCombined
{
    [I18N("ElroNor")]
    public class Dixon6CylinderPressureMeasurementViewModel : Dixon4CylinderPressureMeasurementViewModel
    {

        /// <summary>
        /// The five addresses stay null until InitMeasurementSources assigns them.
        /// </summary>
        private BlockAddress _ba_ChannelOkCh1;
        private BlockAddress _ba_ChannelOkCh2;
        private BlockAddress _ba_LatchableChannelOkCh1;
        private BlockAddress _ba_LatchableChannelOkCh2;
        private BlockAddress _ba_ChannelOkCombined;


        public Dixon6CylinderPressureMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2)
            : base(feeder1, feeder2)
        {
        }

        protected override void InitMeasurementSources()
        {
            _ba_ChannelOkCh1 = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 1);
            _ba_ChannelOkCh2 = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 2);
            _ba_LatchableChannelOkCh1 = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, 1, 0);
            _ba_LatchableChannelOkCh2 = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, 2, 0);
            _ba_ChannelOkCombined = new BlockAddress(BlockAddress.COMPONENT_LOGIC, 1, 0);

            // The undelayed OK/not-OK sources read values 1 and 2 of the latchable block, so a
            // latched state shows here, while the delayed sources stay on status-manager entries.
            _channel1Ok.ChannelOkSource = _ba_LatchableChannelOkCh1.GetValueAddr(1);
            _channel1Ok.ChannelNotOkSource = _ba_LatchableChannelOkCh1.GetValueAddr(2);
            _channel1Ok.ChannelDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 4);
            _channel1Ok.ChannelDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 20);

            _channel2Ok.ChannelOkSource = _ba_LatchableChannelOkCh2.GetValueAddr(1);
            _channel2Ok.ChannelNotOkSource = _ba_LatchableChannelOkCh2.GetValueAddr(2);
            _channel2Ok.ChannelDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 5);
            _channel2Ok.ChannelDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 21);

            // The combined measurement status reads the AND logic block's outputs rather than
            // either channel directly.
            _measurementOkSource = _ba_ChannelOkCombined.GetValueAddr(1);
            _measurementNotOkSource = _ba_ChannelOkCombined.GetValueAddr(2);
            _measurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 6);
            _measurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 22);

        }


        public override void WriteToContainer(AtgContainer configContainer)
        {
            // The base configuration is written first, and these blocks are set on top of it.
            base.WriteToContainer(configContainer);

            MonitoringChannelOk COk_1 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh1);
            MonitoringChannelOk COk_2 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh2);

            // Each latchable block takes the raw status-manager channel-OK entry (index 1 or 2) as
            // input, plus that channel's latching flag and reset function address from
            // Dixon6DigitalInViewModel.
            SetMonitoringChannelOk(COk_1, _ba_ChannelOkCh1, ChannelOkLatchingEnabledCh1, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct);
            SetMonitoringChannelOk(COk_2, _ba_ChannelOkCh2, ChannelOkLatchingEnabledCh2, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct);

            LogicBlock measurementCOk = configContainer.GetBlock<LogicBlock>(_ba_ChannelOkCombined);
            // The combined result is value 1 of channel 1 AND value 1 of channel 2, with neither
            // input inverted. It is OK only while both latchable channel-OK outputs are OK.
            LogicBlockHelper.SetAnd(measurementCOk, LogicBlockHelper.InversionEnum.None, COk_1.Address.GetValueAddr(1), COk_2.Address.GetValueAddr(1));
        }

        /// <summary>
        /// Assigns the three settings without checking monChannelOk for null, so a missing block in
        /// the container throws here.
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

            // When ProfileHelper.checkInactive() returns true, the base data is still read but
            // none of these consistency checks run.
            if (!ProfileHelper.checkInactive())
            {
                MonitoringChannelOk COk_1 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh1);
                MonitoringChannelOk COk_2 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh2);
                LogicBlock measurementCOk = configContainer.GetBlock<LogicBlock>(_ba_ChannelOkCombined);

                CheckMonitoringChannelOk(COk_1, _ba_ChannelOkCh1, ChannelOkLatchingEnabledCh1, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct);
                CheckMonitoringChannelOk(COk_2, _ba_ChannelOkCh2, ChannelOkLatchingEnabledCh2, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct);

                // Verifies the AND wiring with the same arguments that WriteToContainer uses, so
                // the two methods must be changed together.
                LogicBlockHelper.CheckAnd(measurementCOk, LogicBlockHelper.InversionEnum.None, COk_1.Address.GetValueAddr(1), COk_2.Address.GetValueAddr(1));
            }
        }

        /// <summary>
        /// The fields are checked in order: status source, then latching, then reset function. The
        /// exception names the first field that differs.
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
        /// The else-if means at most one latched bit is added. For example, channelNo 1 with
        /// latching on gives COK_LATCHED_CH1 | base mask. Channel 2 with latching off, or any other
        /// channelNo, gives only the base mask.
        /// </summary>
        protected override uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {

            SystemStateConst sysStateConst = new SystemStateConst();
            uint nOkDelayedMask = 0;
            if (channelNo == 1 && ChannelOkLatchingEnabledCh1)
            {
                nOkDelayedMask |= sysStateConst.COK_LATCHED_CH1;
            }
            else if (channelNo == 2 && ChannelOkLatchingEnabledCh2)
            {
                nOkDelayedMask |= sysStateConst.COK_LATCHED_CH2;
            }
            return nOkDelayedMask | base.GetExtendedChannelNOkDelayedMask(channelNo);
        }

        protected override void WriteMetadataToContainer(AtgContainer container)
        {
            base.WriteMetadataToContainer(container);
            BsonDocument doc = ProfileHelper.GetStatusMetaData(container);
            SystemStateConst sysStateConst = new SystemStateConst();
            // Both channel widgets use the same status code "10" to build their field paths.
            string statusCode = "10";
            string widgetRootPath;
            // For each channel with latching on, the COK widget gets a "lblLatched" tooltip and
            // three states. State 1 is Gray while the system status matches
            // STATUS_NOT_OPERATIONAL. State 2 is ChNotOk while the channel's latched bit matches.
            // State 3 is a constant true shown as Ok. With latching off, no entries are written
            // for that channel.
            if (ChannelOkLatchingEnabledCh1)
            {
                widgetRootPath = "GUI.Channels.1.Widgets" + ".COK1";

                doc.SetElement(widgetRootPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(statusCode) + ".TT", "lblLatched");
                    
                var noData = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, sysStateConst.STATUS_NOT_OPERATIONAL);
                doc.SetElement(widgetRootPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(statusCode, 1) + ".DS", noData);
                doc.SetElement(widgetRootPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(statusCode, 1) + ".C", "Gray");

                var cokLatched = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, sysStateConst.COK_LATCHED_CH1);
                doc.SetElement(widgetRootPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(statusCode, 2) + ".DS", cokLatched);
                doc.SetElement(widgetRootPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(statusCode, 2) + ".C", "ChNotOk");

                doc.SetElement(widgetRootPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(statusCode, 3) + ".C", true);
                doc.SetElement(widgetRootPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(statusCode, 3) + ".C", "Ok");
            }
            if (ChannelOkLatchingEnabledCh2)
            {
                widgetRootPath = "GUI.Channels.2.Widgets" + ".COK2";
                doc.SetElement(widgetRootPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(statusCode) + ".TT", "lblLatched");

                var noData = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, sysStateConst.STATUS_NOT_OPERATIONAL);
                doc.SetElement(widgetRootPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(statusCode, 1) + ".DS", noData);
                doc.SetElement(widgetRootPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(statusCode, 1) + ".C", "Gray");

                var cokLatched = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, sysStateConst.COK_LATCHED_CH2);
                doc.SetElement(widgetRootPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(statusCode, 2) + ".DS", cokLatched);
                doc.SetElement(widgetRootPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(statusCode, 2) + ".C", "ChNotOk");

                doc.SetElement(widgetRootPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(statusCode, 3) + ".C", true);
                doc.SetElement(widgetRootPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(statusCode, 3) + ".C", "Ok");
            }

            // Edits to doc reach the container only through this final SetStatusMetaData call.
            ProfileHelper.SetStatusMetaData(container, doc);
        }

        private bool ChannelOkLatchingEnabledCh1
        {
            get
            {
                // The feeder must implement IChannelOkLatchableInput; otherwise the as-cast gives
                // null and reading the property throws.
                return (_feeder1 as IChannelOkLatchableInput).ChannelOkLatchingEnabled;
            }
        }

        private bool ChannelOkLatchingEnabledCh2
        {
            get
            {
                return (_feeder2 as IChannelOkLatchableInput).ChannelOkLatchingEnabled;
            }
        }

        public override BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            // Simulation value sources come from the shared Dixon6 status helper and not from the
            // inherited implementation.
            return Dixon6StatusHelper.GetSimulationModeValueSource(simItem);
        }

        protected override BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);
        }

    }
}
