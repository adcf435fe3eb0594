/*
 * Configures one Dixon6 shaft-bending measurement channel and adds a latchable channel-OK stage on
 * top of the inherited measurement model. InitMeasurementSources builds the block addresses that
 * the other members share: the status-manager source, the latchable monitoring block, and the OK,
 * not-OK and delayed sources derived from them. WriteToContainer stores the status source, the
 * latching flag and the reset function in that monitoring block. ReadFromContainer requires the
 * same three values back unless the profile is inactive. When latching is enabled, the channel's
 * latched status bit is also added to the delayed not-OK mask and to the status widget metadata.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using ElroNor.Common;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual.ShaftBending;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace ElroNor.Profile.Dual.ShaftBending
{
    public class Dixon6ShaftBendingMeasurementViewModel : ShaftBendingMeasurementViewModel
    {
        /// <summary>
        /// Status-manager block for this channel; it is written into the monitoring block as its
        /// status source and compared against it on read.
        /// </summary>
        private BlockAddress _ba_ChannelOk;
        /// <summary>
        /// Latchable monitoring block for this channel; the OK and not-OK sources are its value
        /// addresses 1 and 2, and the container block at this address is the one both written and
        /// checked.
        /// </summary>
        private BlockAddress _ba_LatchableChannelOk;
        /// <summary>
        /// Reset function for the latch, chosen per channel in the constructor; for channel numbers
        /// other than 1 and 2 it keeps its default value, which is then written and compared as it
        /// is.
        /// </summary>
        private readonly BlockAddress _ba_ResetLatchFunction;

        /// <summary>
        /// Runs the base constructor first, then picks the reset-latch function from the two
        /// per-channel addresses held as statics on the digital-input view model.
        /// </summary>
        public Dixon6ShaftBendingMeasurementViewModel(AbstractSingleChannelPart parent, DixonProfileModule.Interfaces.ISensorInputExt feeder, byte channelNumber) : base(parent, feeder, channelNumber)
        {
            switch (channelNumber)
            {
                case 1:
                    _ba_ResetLatchFunction = Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct;
                    break;

                case 2:
                    _ba_ResetLatchFunction = Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct;
                    break;

                default:
                    break;
            }
        }

        protected override AnalysisUnitHelper AnalysisUnitHelper
        {
            get { return Dixon6AnalysisUnitHelper.Instance; }
        }

        protected override void InitMeasurementSources()
        {
            // Both addresses built here must exist before the sources derived below, and before
            // WriteToContainer or ReadFromContainer use them.
            _ba_ChannelOk = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, ((short)ChannelNumber));
            _ba_LatchableChannelOk = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, (byte)ChannelNumber, (short)0);
            _measurementOkSource = _ba_LatchableChannelOk.GetValueAddr((short)(1));
            _measurementNotOkSource = _ba_LatchableChannelOk.GetValueAddr((short)2);
            _measurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, GetStatusManagerIndexDelayed(ChannelNumber));
            // The delayed not-OK source sits 16 entries after the delayed OK index; for example, a
            // delayed index of 3 gives 19.
            _measurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(GetStatusManagerIndexDelayed(ChannelNumber) + 16));
            // Called only after every source has been assigned, so the not-OK data source is built
            // from the values just set.
            UpdateMeasurementNotOkBlockDataSource();
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            base.WriteToContainer(configContainer);
            // Runs after the base write, so these three fields hold their values once the base
            // call has finished.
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
            // When ProfileHelper.checkInactive() reports true, the check is skipped and whatever
            // the block holds is accepted.
            if (ProfileHelper.checkInactive() == false)
            {
                CheckMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), _ba_ChannelOk, ChannelOkLatchingEnabled, _ba_ResetLatchFunction);
            }
        }

        /// <summary>
        /// Compares the fields in the same order SetMonitoringChannelOk writes them and throws a
        /// ProfileConstandException named after the first field that differs, so later mismatches
        /// are not reported.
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
        /// Adds the channel's latched bit only while latching is enabled; with latching on channel
        /// 1 the result is COK_LATCHED_CH1 OR'd with the base mask, and for channels other than 1
        /// or 2 only the base mask is returned.
        /// </summary>
        protected override uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            uint mask = 0;
            if (ChannelOkLatchingEnabled == true)
            {
                SystemStateConst systemStatusConsts = new SystemStateConst();
                switch (channelNo)
                {
                    case 1:
                        mask = mask | systemStatusConsts.COK_LATCHED_CH1;
                        break;
                    case 2:
                        mask = mask | systemStatusConsts.COK_LATCHED_CH2;
                        break;
                    default:
                        break;
                }
            }
            return mask | base.GetExtendedChannelNOkDelayedMask(channelNo);
        }

        protected override void WriteMetadataToContainer(AtgContainer container, Decimation decimationRateAC)
        {
            base.WriteMetadataToContainer(container, decimationRateAC);
            // Without latching, the metadata written by the base call is left as it is.
            if (ChannelOkLatchingEnabled == true)
            {
                BsonDocument channelData = ProfileHelper.GetStatusMetaData(container);
                SystemStateConst systemStatusConsts = new SystemStateConst();
                // Every entry below is placed under state key "10" of the COK widget.
                string state = "10";
                string pathWidgets = this.MetaDataGuiPath + ".Widgets.COK";
                channelData.SetElement(pathWidgets + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(state) + ".TT", "lblLatched");
                // The first sub-state compares the system status against STATUS_NOT_OPERATIONAL
                // and is shown in gray.
                var blockDataSource1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, systemStatusConsts.STATUS_NOT_OPERATIONAL);
                channelData.SetElement(pathWidgets + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(state, 1) + ".DS", blockDataSource1);
                channelData.SetElement(pathWidgets + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(state, 1) + ".C", "Gray");
                // Channel 1 selects the CH1 latched bit; any other channel number selects the CH2
                // bit.
                uint value = (this.ChannelNumber == 1 ? systemStatusConsts.COK_LATCHED_CH1 : systemStatusConsts.COK_LATCHED_CH2);
                var blockDataSource2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, value);
                channelData.SetElement(pathWidgets + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(state, 2) + ".DS", blockDataSource2);
                // The second sub-state, the latched bit, uses the ChNotOk color; the third is set
                // to true and colored Ok.
                channelData.SetElement(pathWidgets + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(state, 2) + ".C", "ChNotOk");
                channelData.SetElement(pathWidgets + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(state, 3) + ".C", true);
                channelData.SetElement(pathWidgets + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(state, 3) + ".C", "Ok");
                // Stores the edited status metadata back into the container.
                ProfileHelper.SetStatusMetaData(container, channelData);
            }
        }

        /// <summary>
        /// Reads the flag from the feeder on every access; the feeder must implement
        /// IChannelOkLatchableInput, because the as-cast otherwise yields null and the property
        /// access throws a NullReferenceException.
        /// </summary>
        bool ChannelOkLatchingEnabled
        {
            get { return (_feeder as IChannelOkLatchableInput).ChannelOkLatchingEnabled; }
        }

        /// <summary>
        /// Simulation sources come from the Dixon6 status helper instead of the base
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

        protected override void Feeder_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A sensitivity override affects only MRangeMax, so this change is not forwarded to
            // the base handler; every other property name goes to the base handler.
            if (e.PropertyName == "OverwriteSensitivity")
            {
                RaisePropertyChanged(nameof(MRangeMax));
            }
            else
            {
                base.Feeder_PropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Default upper cut-off of 600, returned in place of the base default.
        /// </summary>
        protected override double DefaultUpperCutOffFrequency
        {
            get { return 600d; }
        }
    }
}
