/*
 * Connects a Dixon6 cylinder-pressure measurement to its channel-OK status and its latching
 * behavior. InitMeasurementSources points the OK and not-OK sources at the latchable channel-OK
 * block and the status manager. The write and read overrides first run the base logic, then store
 * or verify the block's status source, latching flag and reset-latch function. When the feeder has
 * channel-OK latching enabled, the not-OK mask gains the channel's latched bit and the status
 * widget metadata gets an extra latched state. Simulation lookups are delegated to the shared
 * Dixon6 status helper.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual.CylinderPressure;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace ElroNor.Profile.Dual.CylinderPressure
{
    public class Dixon6CylinderPressureSingleMeasurementViewModel : CylinderPressureSingleMeasurementViewModel
    {
        /// <summary>
        /// Set in InitMeasurementSources, not in the constructor, and then used as the status
        /// source written to and checked in the monitoring block.
        /// </summary>
        private BlockAddress _ba_ChannelOk;
        /// <summary>
        /// Per-channel latchable channel-OK block, also set in InitMeasurementSources; values 1 and
        /// 2 of this block serve as the OK and not-OK sources.
        /// </summary>
        private BlockAddress _ba_LatchableChannelOk;
        private readonly BlockAddress _ba_ResetLatchFunction;

        /// <summary>
        /// Picks the reset-latch function for channel 1 or 2; any other channel number leaves
        /// _ba_ResetLatchFunction unassigned.
        /// </summary>
        public Dixon6CylinderPressureSingleMeasurementViewModel(AbstractSingleChannelPart channelPart, ISensorInputExt feeder, int channelNumber) :
            base(channelPart, feeder, channelNumber)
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

        protected override void InitMeasurementSources()
        {
            // The status-manager entry is indexed by ChannelNumber, while the latchable block is
            // addressed by the channel number with index 0.
            _ba_ChannelOk = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER,1,(short)ChannelNumber);
            _ba_LatchableChannelOk = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, (byte)ChannelNumber, (short)0);

            _measurementOkSource = _ba_LatchableChannelOk.GetValueAddr((short)1);
            _measurementNotOkSource = _ba_LatchableChannelOk.GetValueAddr((short)2);
            _measurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, GetStatusManagerIndexDelayed(ChannelNumber));
            // The delayed not-OK entry sits 16 entries after the delayed OK entry. For example, a
            // delayed index n gives a not-OK index of n + 16.
            _measurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(GetStatusManagerIndexDelayed(ChannelNumber) + 16));

            // Not-OK state comes from the SystemStatus word masked with GetChannelNOkDelayedMask,
            // which can include the latched bit from GetExtendedChannelNOkDelayedMask.
            _measurementNotOkBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
              (blk) => blk._SystemStatus, (ushort)4, GetChannelNOkDelayedMask(ChannelNumber));

            _additionalMeasurementOkSource = null;
        }

        /// <summary>
        /// The base write runs first, then the monitoring block gets the values that
        /// ReadFromContainer later checks.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer)
        {
            base.WriteToContainer(configContainer);
            //setup monitoring channelOk
                SetMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), _ba_ChannelOk,
                    ChannelOkLatchingEnabled, _ba_ResetLatchFunction);
        }

        private static void SetMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            //set the values not used for profile config but only as global for engine
            monChannelOk.Statussource = statusSource;
            monChannelOk.Enablelatching = enableLatching;
            monChannelOk.Resetlatchfct = resetLatchfct;
        }

        /// <summary>
        /// Checks the same three monitoring values that WriteToContainer sets, unless the profile
        /// is inactive.
        /// </summary>
        public override void ReadFromContainer(AtgContainer configContainer)
        {
            base.ReadFromContainer(configContainer);
            if (ProfileHelper.checkInactive())
                return;
            CheckMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), _ba_ChannelOk, ChannelOkLatchingEnabled, _ba_ResetLatchFunction);

        }

        /// <summary>
        /// Compares the fields in a fixed order and throws on the first mismatch, naming the field
        /// in the exception.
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
        /// Adds the channel's latched bit only when latching is enabled and the channel is 1 or 2,
        /// then ORs in the base mask. For example, channel 2 with latching gives COK_LATCHED_CH2 |
        /// base mask.
        /// </summary>
        protected override uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            uint mask = 0;
            if (ChannelOkLatchingEnabled)
            {
                SystemStateConst systemStateConst = new SystemStateConst();
                if (channelNo == 1)
                {
                    mask |= systemStateConst.COK_LATCHED_CH1;
                }
                else if (channelNo == 2)
                {
                    mask |= systemStateConst.COK_LATCHED_CH2;
                }
            }
            return mask | base.GetExtendedChannelNOkDelayedMask(channelNo);
        }

        /// <summary>
        /// Extends the COK status widget only when latching is enabled, by adding widget "10" with
        /// a "lblLatched" tooltip and three states. The states are not-operational in gray, the
        /// latched bit in "ChNotOk" and a constant true in "Ok".
        /// </summary>
        protected override void WriteMetadataToContainer(AtgContainer container)
        {
            base.WriteMetadataToContainer(container);

            if (ChannelOkLatchingEnabled)
            {
                // The status metadata is read, changed and written back with SetStatusMetaData, so
                // edits made here take effect only through that final call.
                var statusMetaData = ProfileHelper.GetStatusMetaData(container);

                SystemStateConst systemStateConst = new SystemStateConst();

                string widgetName = "10";
                var widgetPath = MetaDataGuiPath + ".Widgets.COK";
                statusMetaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(widgetName) + ".TT", "lblLatched");// name on statusctrl to get correct label

                BlockDataSource ds = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                  (blk) => blk._SystemStatus, (ushort)4, systemStateConst.STATUS_NOT_OPERATIONAL);
                statusMetaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(widgetName, 1) + ".DS", ds);
                statusMetaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(widgetName, 1) + ".C", "Gray"); // Color used on rebuild state

                // Channel 1 uses the CH1 latched bit and every other channel number uses CH2.
                var latchedChannelMask = (ChannelNumber == 1) ? systemStateConst.COK_LATCHED_CH1 : systemStateConst.COK_LATCHED_CH2;
                BlockDataSource dsLatched = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                    (blk) => blk._SystemStatus, (ushort)4, latchedChannelMask);


                statusMetaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(widgetName, 2) + ".DS", dsLatched);
                statusMetaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(widgetName, 2) + ".C", "ChNotOk");

                statusMetaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(widgetName, 3) + ".C", true);
                statusMetaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(widgetName, 3) + ".C", "Ok");

                ProfileHelper.SetStatusMetaData(container, statusMetaData);
            }
        }
        /// <summary>
        /// The null-forgiving cast requires the feeder to implement IChannelOkLatchableInput; the
        /// value is read on every access, not cached.
        /// </summary>
        private bool ChannelOkLatchingEnabled => (feeder as IChannelOkLatchableInput)!.ChannelOkLatchingEnabled;

        public override BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            return Common.Dixon6StatusHelper.GetSimulationModeValueSource(simItem);
        }

        protected override BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return Common.Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);
        }
    }
}
