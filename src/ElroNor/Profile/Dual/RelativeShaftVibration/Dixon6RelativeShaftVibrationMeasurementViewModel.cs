/*
 * Binds a relative shaft vibration channel to its device data and keeps the channel-OK latching
 * configuration consistent with the container. Each of the eight band values is read from this
 * channel's analysis status block. OK and NotOK are read from a latchable monitoring block whose
 * status source is a status-manager entry, and the delayed states come from the status manager
 * directly. WriteToContainer stores the latching settings into the monitoring block, and
 * ReadFromContainer checks them. Both rely on the block addresses assigned in
 * InitMeasurementSources. When latching is enabled, the latched bit is also added to the NOk mask
 * and to the COK widget metadata.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using System.ComponentModel;
using System.Linq.Expressions;
using ElroNor.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibration;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace ElroNor.Profile.Dual.RelativeShaftVibration
{
    /// <summary>
    /// Dixon6 implementation of RelativeShaftVibrationMeasurementViewModel
    /// </summary>
    public class Dixon6RelativeShaftVibrationMeasurementViewModel : RelativeShaftVibrationMeasurementViewModel
    {
        #region fields
        /// <summary>
        /// Status-manager entry for this channel, written as the status source of the latchable
        /// monitoring block.
        /// </summary>
        private BlockAddress _ba_ChannelOk; //defines COkBlockAddress
        /// <summary>
        /// Monitoring COK block for this channel; its value addresses 1 and 2 supply the OK and
        /// NotOK sources.
        /// </summary>
        private BlockAddress _ba_LatchableChannelOk;//defines LatchableChannelOkBlockAddress
        /// <summary>
        /// Reset function taken from the digital input view model; only channels 1 and 2 have one.
        /// </summary>
        private readonly BlockAddress _ba_ResetLatchFunction;
        #endregion

        #region constructors
        public Dixon6RelativeShaftVibrationMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInputExt feeder, byte channelNo)
            : base(parent, feeder, channelNo)
        {
            // Any channel number other than 1 or 2 leaves the reset address at its default value.
            switch (channelNo)
            {
                case 1: _ba_ResetLatchFunction = Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct; break;
                case 2: _ba_ResetLatchFunction = Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct; break;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Defines AnalysisUnitHelper.
        /// </summary>
        protected override AnalysisUnitHelper AnalysisUnitHelper => Dixon6AnalysisUnitHelper.Instance;

        /// <summary>
        /// Initializes the data sources for bandvalues
        /// </summary>
        protected override void InitBandValueBlockDataSources()
        {
            // One analysis status block per channel at index 0; every band source reads a
            // different element of the same block.
            BlockAddress ba_bandStateValues = new BlockAddress(BlockAddress.COMPONENT_ANALYSIS_STATUS, (byte)ChannelNumber, 0);

            // Bands 1 to 8 map to _BandValues indices 0 to 7.
            _band1BlockDataSource = ba_bandStateValues.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blk => blk._BandValues[0]);
            _band2BlockDataSource = ba_bandStateValues.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blk => blk._BandValues[1]);
            _band3BlockDataSource = ba_bandStateValues.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blk => blk._BandValues[2]);
            _band4BlockDataSource = ba_bandStateValues.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blk => blk._BandValues[3]);
            _band5BlockDataSource = ba_bandStateValues.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blk => blk._BandValues[4]);
            _band6BlockDataSource = ba_bandStateValues.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blk => blk._BandValues[5]);
            _band7BlockDataSource = ba_bandStateValues.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blk => blk._BandValues[6]);
            _band8BlockDataSource = ba_bandStateValues.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blk => blk._BandValues[7]);
        }

        /// <summary>
        /// Initialises the datasources for the features OK and NotOK
        /// </summary>
        protected override void InitMeasurementSources()
        {
            // alter block address of COk, use status of measuremnt engine of 4.1
            _ba_ChannelOk = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)ChannelNumber);
            // OK and NotOK are read from the latchable block rather than the status manager, so a
            // latched state is what gets displayed.
            _ba_LatchableChannelOk = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, (byte)ChannelNumber, 0);

            _measurementOkSource = _ba_LatchableChannelOk.GetValueAddr(1);
            _measurementNotOkSource = _ba_LatchableChannelOk.GetValueAddr(2);

            //adjust the state depending delayed states to the SIGNALBASED_CHANNEL_OK statemanager
            _measurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, GetStatusManagerIndexDelayed(ChannelNumber));
            // The NotOK delayed entry sits 16 above the OK delayed entry; for example, a delayed
            // index of 3 gives 19.
            _measurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short) (GetStatusManagerIndexDelayed(ChannelNumber) + 16));
            // Called after every source is assigned, so the NotOK block data source is rebuilt
            // from the new addresses.
            UpdateMeasurementNotOkBlockDataSource();
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            // The base writes first; the monitoring block fields are then set from the current
            // latching setting.
            base.WriteToContainer(configContainer);
            SetMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), _ba_ChannelOk,
                ChannelOkLatchingEnabled, _ba_ResetLatchFunction);
        }
        /// <summary>
        /// Links the monitoring block to its status source, latching flag and reset function.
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
            // The check is skipped when the profile helper reports inactive.
            if (!WendyProfileModule.ProfileHelper.checkInactive())
            {
                CheckMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), _ba_ChannelOk,
                    ChannelOkLatchingEnabled, _ba_ResetLatchFunction);
            }
        }

        /// <summary>
        /// Throws ProfileConstandException naming the first of the three fields that differs from
        /// the expected value.
        /// </summary>
        private static void CheckMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            if (monChannelOk.Statussource != statusSource)
                throw new ProfileConstandException("monChannelOk.Statussource");
            if (monChannelOk.Enablelatching != enableLatching)
                throw new ProfileConstandException("monChannelOk.Enablelatching");
            if (monChannelOk.Resetlatchfct != resetLatchfct)
                throw new ProfileConstandException("monChannelOk.Resetlatchfct");
        }
        /// <summary>
        /// The latched bit is added only when latching is enabled and only for channel 1 or 2. It
        /// is then ORed into the base mask, so the base bits are always kept.
        /// </summary>
        protected override uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            //Latching EMON OK stuck at 0 or 1
            uint chOkLatchedMask = 0;
            if (ChannelOkLatchingEnabled)
            {
                SystemStateConst systemStateConst = new SystemStateConst();
                if (channelNo == 1)
                {
                    chOkLatchedMask |= systemStateConst.COK_LATCHED_CH1;
                }
                else if (channelNo == 2)
                {
                    chOkLatchedMask |= systemStateConst.COK_LATCHED_CH2;
                }
            }
            return chOkLatchedMask | base.GetExtendedChannelNOkDelayedMask(channelNo);
        }

        protected override void WriteMetadataToContainer(AtgContainer container, Decimation decimationRateAC)
        {
            //Latching EMON OK state varwidget dynamic
            base.WriteMetadataToContainer(container, decimationRateAC);
            // Without latching, the metadata stays as the base wrote it.
            if (ChannelOkLatchingEnabled)
            {
                BsonDocument doc = ProfileHelper.GetStatusMetaData(container);

                SystemStateConst systemStateConst = new SystemStateConst();



                // The widget gets a latched tooltip and three ordered states: not operational
                // shown in gray, latched NotOK, and OK.
                var varWidgetDynamic = "10"; // COK
                var metaPartPath = $"{MetaDataGuiPath}.Widgets.COK";
                doc.SetElement(metaPartPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(varWidgetDynamic) + ".TT", "lblLatched");


                // system not operational
                var dsrc1 = _ba_SystemState.CreateBlockDataSource<SystemStatus, uint>(blk => blk._SystemStatus, 4, systemStateConst.STATUS_NOT_OPERATIONAL);
                doc.SetElement(metaPartPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(varWidgetDynamic, 1) + ".DS", dsrc1);
                doc.SetElement(metaPartPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(varWidgetDynamic, 1) + ".C", "Gray");

                // Any channel other than 1 uses the channel 2 latched bit.
                uint latchableChannelNokMask = (ChannelNumber == 1) ? systemStateConst.COK_LATCHED_CH1 : systemStateConst.COK_LATCHED_CH2;

                // chanel not ok 
                var dsrc2 = _ba_SystemState.CreateBlockDataSource<SystemStatus, uint>(blk => blk._SystemStatus, 4, latchableChannelNokMask);
                doc.SetElement(metaPartPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(varWidgetDynamic, 2) + ".DS", dsrc2);
                doc.SetElement(metaPartPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(varWidgetDynamic, 2) + ".C", "ChNotOk");

                // ok
                doc.SetElement(metaPartPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(varWidgetDynamic, 3) + ".C", true);
                doc.SetElement(metaPartPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(varWidgetDynamic, 3) + ".C", "Ok");

                // The edited document must be written back, or the changes to doc are not kept.
                ProfileHelper.SetStatusMetaData(container, doc);
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// The feeder must implement IChannelOkLatchableInput. Otherwise the cast gives null and
        /// reading this property throws NullReferenceException.
        /// </summary>
        private bool ChannelOkLatchingEnabled => (_feeder as IChannelOkLatchableInput).ChannelOkLatchingEnabled;

        /// <summary>
        /// Simulation values come from the Dixon6 status helper, not from the base class.
        /// </summary>
        public override BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            return Dixon6StatusHelper.GetSimulationModeValueSource(simItem);
        }

        /// <summary>
        /// Whether a simulation index is active also comes from the Dixon6 status helper.
        /// </summary>
        protected override BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);
        }

        /// <summary>
        /// PropertyChanged event handler for Feeder
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void Feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // OverwriteSensitivity only refreshes MRangeMax and is not passed on to the base.
            // Every other property name goes to the base handler.
            switch (e.PropertyName)
            {
                case ("OverwriteSensitivity"):
                    //Sensitivity range has changed
                    RaisePropertyChanged("MRangeMax");
                    break;
                default:
                    base.Feeder_PropertyChanged(sender, e);
                    break;
            }
        }
        #endregion
    }
}
