/*
 * Sets up one channel of a dual dynamic-pressure measurement to use latchable channel-OK
 * monitoring. It mirrors the distance/status variant: InitMeasurementSources builds the addresses
 * that the container write, the read-back check and the latching mask rely on. Metadata is built
 * from the SystemStatus block, and the analysis-unit helper is the Dixon6 singleton. A change of
 * the feeder's OverwriteSensitivity is turned into a MRangeMax change notification. All other
 * feeder property changes go to the base handler.
 */
using DixonBaseInterface;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.DynamicPressure;
using ElroNor.Common;
using ElroNor;
using WendyBaseInterface.WendyProfil;
using System;
using System.Windows;
using WendyProfileModule;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface.WendyProfile;
using System.ComponentModel;
using CommonDeviceInterface.Device;
using ElroNor.Profile.Dual.DistStat;
using BsonParser;

namespace ElroNor.Profile.Dual.DynamicPressure
{
    /// <summary>
    /// Adds latchable channel-OK handling, the Dixon6 analysis-unit helper and sensitivity-driven
    /// range notifications to the base dynamic-pressure view model.
    /// </summary>
    public class Dixon6DynamicPressureMeasurementViewModel : DynamicPressureMeasurementViewModel
    {
        /// <summary>
        /// Status-manager entry for this channel; it is given to the monitoring block as the source
        /// the block latches from.
        /// </summary>
        BlockAddress _ba_ChannelOk;
        /// <summary>
        /// Monitoring block for this channel; value slots 1 and 2 feed the OK and not-OK sources.
        /// </summary>
        private BlockAddress _ba_LatchableChannelOk;
        private readonly BlockAddress _ba_ResetLatchFunction;


        #region constructor

        /// <summary>
        /// Chooses the reset-latch function for channel 1 or 2; for any other channel number the
        /// field stays null.
        /// </summary>
        public Dixon6DynamicPressureMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInputExt feeder, byte channelNo) : base(parent, feeder, channelNo)
        {
            switch (channelNo)
            {
                case 1:
                    _ba_ResetLatchFunction = Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct;
                    break;
                case 2:
                    _ba_ResetLatchFunction = Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct;
                    break;
            }
        }
        #endregion

        #region AnalysisUnitHelper
        /// <summary>
        /// Returns the shared Dixon6AnalysisUnitHelper.Instance on every access instead of the base
        /// helper.
        /// </summary>
        protected override AnalysisUnitHelper AnalysisUnitHelper
        {
            get { return Dixon6AnalysisUnitHelper.Instance; }
        }
        #endregion // AnalysisUnitHelper

        #region Measurement Sources

        protected override void InitMeasurementSources()
        {
            // These two fields are set only here, so the configuration methods below need this
            // method to have run first.
            _ba_ChannelOk = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)ChannelNumber);
            _ba_LatchableChannelOk = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, (byte)ChannelNumber);
            // OK and not-OK come from slots 1 and 2 of the monitoring block, not from the
            // status-manager entry.
            _measurementOkSource = _ba_LatchableChannelOk.GetValueAddr((short)1);
            _measurementNotOkSource = _ba_LatchableChannelOk.GetValueAddr((short)2);
            _measurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, GetStatusManagerIndexDelayed(ChannelNumber));
            // The delayed not-OK entry is the delayed OK index plus 16, in the same status-manager
            // component.
            _measurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(GetStatusManagerIndexDelayed(ChannelNumber) + 16));
            // Runs last, so the not-OK data source is rebuilt from the addresses just assigned.
            UpdateMeasurementNotOkBlockDataSource();
        }
        #endregion // Measurement Sources

        #region Configuration

        /// <summary>
        /// Writes the base configuration and then this channel's monitoring block, using the same
        /// three values that ReadFromContainer later checks.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer)
        {
            base.WriteToContainer(configContainer);
            SetMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), _ba_ChannelOk, ChannelOkLatchingEnabled, _ba_ResetLatchFunction);
        }

        /// <summary>
        /// Sets every field of the block, so any earlier contents are replaced.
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
            // No comparison is made when checkInactive() returns true.
            if (!ProfileHelper.checkInactive())
            {
                CheckMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), _ba_ChannelOk, ChannelOkLatchingEnabled, _ba_ResetLatchFunction);
            }
        }

        /// <summary>
        /// Throws ProfileConstandException on the first field that differs, checking the status
        /// source, then the latching flag, then the reset function.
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
        /// With latching off, the result is just the base mask. With latching on, channel 1 adds
        /// COK_LATCHED_CH1, channel 2 adds COK_LATCHED_CH2, and any other channel adds nothing.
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
        /// Runs after the base metadata is written and adds the latched-state display to COK field
        /// "10" only when latching is on.
        /// </summary>
        protected override void WriteMetadataToContainer(AtgContainer container, Decimation decimationRateAC)
        {
            base.WriteMetadataToContainer(container, decimationRateAC);
            if (ChannelOkLatchingEnabled)
            {
                BsonDocument metadata = ProfileHelper.GetStatusMetaData(container);
                SystemStateConst systemStateConst = new SystemStateConst();
                String systemStatusIndex = "10";
                String basePath = MetaDataGuiPath + ".Widgets.COK";
                metadata.SetElement(basePath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(systemStatusIndex) + ".TT", "lblLatched");
                // First state: gray while the system status reads STATUS_NOT_OPERATIONAL; this
                // variant reads the SystemStatus block type.
                BlockDataSource paramActual = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                    _ba_SystemState,
                    blk => blk._SystemStatus,
                    (ushort)4,
                    systemStateConst.STATUS_NOT_OPERATIONAL);
                metadata.SetElement(basePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(systemStatusIndex, 1) + ".DS", paramActual);
                metadata.SetElement(basePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(systemStatusIndex, 1) + ".C", "Gray");
                // Channel 1 uses its own latched bit, and every other channel number uses the
                // channel 2 bit.
                uint mask = (ChannelNumber == 1) ? systemStateConst.COK_LATCHED_CH1 : systemStateConst.COK_LATCHED_CH2;
                paramActual = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                    _ba_SystemState,
                    blk => blk._SystemStatus,
                    (ushort)4,
                    mask);
                // Second state: ChNotOk while this channel's latched bit is set.
                metadata.SetElement(basePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(systemStatusIndex, 2) + ".DS", paramActual);
                metadata.SetElement(basePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(systemStatusIndex, 2) + ".C", "ChNotOk");

                // else
                metadata.SetElement(basePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(systemStatusIndex, 3) + ".C", true);
                // The third state's source is the constant true, so Ok is the remaining case.
                metadata.SetElement(basePath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(systemStatusIndex, 3) + ".C", "Ok");
                // The edited metadata only reaches the container through this call.
                ProfileHelper.SetStatusMetaData(container, metadata);
            }
        }
        #endregion //Meta Data

        /// <summary>
        /// Fetched from the feeder each time through IChannelOkLatchableInput, so no copy is kept
        /// here.
        /// </summary>
        private bool ChannelOkLatchingEnabled
        {
            get { return (_feeder as IChannelOkLatchableInput).ChannelOkLatchingEnabled; }
        }

        /// <summary>
        /// Delegates to Dixon6StatusHelper, passing only simItem.
        /// </summary>
        public override BlockDataSource GetSimulationModeValueSource(DixonProfileModule.ProfileDixon.SimulationModeItem simItem)
        {
            return Common.Dixon6StatusHelper.GetSimulationModeValueSource(simItem);
        }

        /// <summary>
        /// Returns the helper's data source for whether the simulation at this index is active.
        /// </summary>
        protected override BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return Common.Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);
        }

        #region EventHandler
        protected override void Feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // An OverwriteSensitivity change is reported as a change of MRangeMax and is not
                // passed on to the base handler.
                case nameof(Dixon6SensorInputViewModel.OverwriteSensitivity):
                    RaisePropertyChanged(nameof(MRangeMax));
                    break;
                // Every other property change is left to the base class.
                default:
                    base.Feeder_PropertyChanged(sender, e);
                    break;

            }
        }
        #endregion EventHandler
    }

}
