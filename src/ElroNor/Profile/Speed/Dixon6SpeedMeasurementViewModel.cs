/*
 * Handles one channel of a speed measurement and adds latchable channel-OK handling.
 * InitMeasurementSources derives the status-manager and monitoring-COK block addresses from
 * ChannelNo. WriteToContainer fills the channel's MonitoringChannelOk block from those addresses,
 * from the feeder's latching flag and from the reset-latch function address. The digital-in view
 * model publishes that address. ReadFromContainer compares the same three values and throws
 * ProfileConstandException on the first mismatch. When latching is on, the channel's latched bit
 * joins the not-OK mask and extra COK widget states go into the status metadata.
 */
using System;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;
using CommonDeviceInterface.Profile;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Speed;
using CommonDAVFramework.Attributes;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using BsonParser;

namespace ElroNor.Profile.Speed
{

    /// <summary>
    /// View Model for Dixon6 Speed Measurement
    /// </summary>
    public class Dixon6SpeedMeasurementViewModel : SpeedMeasurementViewModel
    {
        #region BlockAddresses
        /// <summary>
        /// Status-manager block for this channel. It is written into the monitoring block as its
        /// status source.
        /// </summary>
        private BlockAddress _ba_ChannelOk;
        /// <summary>
        /// Monitoring-COK block for this channel. Its value addresses 1 and 2 serve as the OK and
        /// not-OK sources.
        /// </summary>
        private BlockAddress _ba_LatchableChannelOk;
        #endregion

        #region Constructors

        public Dixon6SpeedMeasurementViewModel(byte channelNo, AbstractConfigProfile parent, ISensorInputExt feeder, SpeedMeasurementViewModel measurement1Vm = null)
            : base(channelNo, parent, feeder, measurement1Vm)
        { }

        #endregion


        #region Overrides

        protected override void InitMeasurementSources()
        {
            // Channel 2, for example, gives (COMPONENT_STATUSMANAGER, 1, 2) here and
            // (COMPONENT_MONITORING_COK, 2) below.
            _ba_ChannelOk = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, ChannelNo);
            _ba_LatchableChannelOk = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, ChannelNo);

            // The inherited OK and not-OK sources point at values of the monitoring block, not at
            // the status manager itself.
            _ba_StatusManager_OkValue = _ba_LatchableChannelOk.GetValueAddr((short)1);
            _ba_StatusManager_NokValue = _ba_LatchableChannelOk.GetValueAddr((short)2);

            // The delayed OK index is ChannelNo plus the delayed-channel offset, and the not-OK
            // index lies 16 further on. With offset D, channel 1 gives D+1 and D+17. The sums are
            // cast to short.
            _ba_StatusManager_DelayedOkValue = new BlockAddress(_ba_ChannelOk.Component, 1, (short)(ChannelNo + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET));
            _ba_StatusManager_DelayedNokValue = new BlockAddress(_ba_ChannelOk.Component, 1, (short)(ChannelNo + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET + 16));
        }

        /// <summary>
        /// Hook for deriver views
        /// </summary>
        /// <returns></returns>
        private BlockAddress GetResetLatchCokAddress()
        {
            // Only channels 1 and 2 have a reset function. Any other channel gets null, which is
            // written and compared as it is.
            switch (ChannelNo)
            {
                case 1: return Dixon6ProfileFunctions.Ba_ResetLatchCok1Fct;
                case 2: return Dixon6ProfileFunctions.Ba_ResetLatchCok2Fct;
                default: return null;
            }
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            // The base data is written first. This method then only overwrites the three
            // channel-OK fields.
            base.WriteToContainer(configContainer);

            // Assumes the container already holds a MonitoringChannelOk block at this channel's
            // address.
            SetMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), _ba_ChannelOk, ChannelOkLatchingEnabled, GetResetLatchCokAddress());
        }

        private static void SetMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchFct)
        {
            monChannelOk.Statussource = statusSource;
            monChannelOk.Enablelatching = enableLatching;
            monChannelOk.Resetlatchfct = resetLatchFct;
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            base.ReadFromContainer(configContainer);

            // The consistency check is skipped when ProfileHelper.checkInactive() returns true.
            if (!ProfileHelper.checkInactive())
            {
                CheckMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), 
                    _ba_ChannelOk, ChannelOkLatchingEnabled, GetResetLatchCokAddress());
            }
        }

        private static void CheckMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            // Checks run in a fixed order: status source, then latching, then reset function. The
            // exception names the first field that differs from what WriteToContainer would
            // produce.
            if (monChannelOk.Statussource != statusSource)
                throw new ProfileConstandException("monChannelOk.Statussource");
            if(monChannelOk.Enablelatching != enableLatching)
                throw new ProfileConstandException("monChannelOk.Enablelatching");
            if(monChannelOk.Resetlatchfct != resetLatchfct)
                throw new ProfileConstandException("monChannelOk.Resetlatchfct");
        }

        /// <summary>
        /// Avoids glitches after latching to ErrorState by masking out the COKs
        /// </summary>
        /// <param name="channelNo"></param>
        /// <returns></returns>
        protected override uint GetExtendedChannelNOkMask(byte channelNo)
        {
            // With latching on, channel 1 gives COK_LATCHED_CH1 OR the base mask. With latching
            // off, or for channels other than 1 and 2, the base mask comes back unchanged.
            var mask = 0u;
            if (ChannelOkLatchingEnabled)
            {
                SystemStateConst ss = new SystemStateConst();
                if (channelNo == 1)
                {
                    mask |= ss.COK_LATCHED_CH1;
                }
                else if (channelNo == 2)
                {
                    mask |= ss.COK_LATCHED_CH2;
                }
            }
            return mask | base.GetExtendedChannelNOkMask(channelNo);
        }

        /// <summary>
        /// Adds additonal Dixon6 info about latchable COK and disconnect feature to protocol tab
        /// </summary>
        protected override void WriteMetadataToContainer<T>(AtgContainer container, BlockAddress ba_SpeedMeasurementState)
        {
            base.WriteMetadataToContainer<T>(container, ba_SpeedMeasurementState);

            // The base metadata is left untouched unless latching is enabled.
            if (ChannelOkLatchingEnabled) // Latchable
            {

                BsonDocument data = ProfileHelper.GetStatusMetaData(container);

                SystemStateConst ss = new SystemStateConst();
                // All entries below belong to field key "10" of the COK widget in this view's
                // metadata path.
                String keyTT = "10";
                String widgetProtocol = this.MetaDataGuiPath + ".Widgets.COK"; // "COK"

                data.SetElement(widgetProtocol + UIMetaDataFieldsWidgetPaths.FIELD_NAME(keyTT) + ".TT", "lblLatched");                                      // Latchable
                

                // State 1 tests the system status word against STATUS_NOT_OPERATIONAL and is shown
                // gray.
                BlockDataSource bdsLatchable = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4, ss.STATUS_NOT_OPERATIONAL);
                data.SetElement(widgetProtocol + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(keyTT, 1) + ".DS", bdsLatchable);                             // Latchable
                data.SetElement(widgetProtocol + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(keyTT, 1) + ".C", "Gray");                                   // Latchable

                // Any channel other than 1 uses the channel 2 bit here, whereas
                // GetExtendedChannelNOkMask adds nothing for such channels.
                uint mask = this.ChannelNo == 1 ? ss.COK_LATCHED_CH1 : ss.COK_LATCHED_CH2;
                BlockDataSource bdsLatched = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, 4, mask);
                data.SetElement(widgetProtocol + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(keyTT, 2) + ".DS", bdsLatched);                               // Latchable
                data.SetElement(widgetProtocol + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(keyTT, 2) + ".C", "ChNotOk");                               // Latchable

                // State 3 gets the constant true rather than a block data source, paired with the
                // colour Ok.
                data.SetElement(widgetProtocol + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(keyTT, 3) + ".C", true);                                     // Not Latchable
                data.SetElement(widgetProtocol + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(keyTT, 3) + ".C", "Ok");                                     // Not Latchable

                // The edited document has to be stored back, or the changes are lost.
                ProfileHelper.SetStatusMetaData(container, data);
            }

        }


        #endregion

        private bool ChannelOkLatchingEnabled
        {
            get
            {
                // Read from the feeder on every access, never cached. The cast throws if the
                // feeder does not implement IChannelOkLatchableInput.
                return ((IChannelOkLatchableInput)_feeder).ChannelOkLatchingEnabled;
            }
        }
    }
}
