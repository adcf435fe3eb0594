/*
 * Sets up a speed monitoring function that alarms on a single lower limit with hysteresis, plus a
 * latching variant. WriteToContainer allocates one MonitoringInteger block, tagged by the function
 * number, and fills it from the scalar source. It then registers the block's value address with an
 * event data capture block for the output pin and merges alarm entries into the container's BSON
 * status metadata. ReadFromContainer finds the block again by the same tag, checks its fixed
 * fields against what WriteToContainer would have written, and converts the stored limit and
 * hysteresis back. SetUpperThreshold publishes data sources for the monitor's status, threshold
 * and hysteresis fields.
 */
namespace CommonProfileModule.Profile.Speed.Functions
{
    #region Using Directives
    using System;
    using BsonParser;
    using WendyProfileModule.Interfaces;
    using WendyProfileModule;
    using DravaRia.AtgCommunication;
    using PelraVia.DefaultDataDescriptions;
    using PelraVia.GeneratedCode;
    using WendyProfileModule.Common;
    using WendyBaseInterface.WendyProfile;
    using CommonDeviceInterface.Profile;
    #endregion

    /// <summary>
    /// Only limit B and hysteresis are stored: WriteToContainer ignores limitA and alarmDelay, and
    /// the upper side of the threshold is pinned to fixed values.
    /// </summary>
    public class FunctionLessThan : AbstractNumericFunction
    {
        #region Constructor

        /// <summary>
        /// Function id 2 identifies the non-latching form; FunctionLessThanLatch passes 4 through
        /// the protected constructor.
        /// </summary>
        public FunctionLessThan() : base("<= Limit", "CommonProfileModule", "lblLessOrEqualLimit", "lblLessOrEqualLimit", 2)
        {
        }

        /// <summary>
        /// Lets subclasses supply their own name, label ids and function id while keeping all of
        /// this class's container logic.
        /// </summary>
        protected FunctionLessThan(String name, String moduleKey, String displayNameId, String descriptionId, UInt16 funcId) : base(name, moduleKey, displayNameId, descriptionId, funcId) { }
        #endregion

        #region Properties

        /// <summary>
        /// Limit A is reported inactive, matching ReadFromContainer, which always returns limitA as
        /// 0.
        /// </summary>
        public override bool LimitA_Active
        {
            get
            {
                return false;
            }
        }

        public override bool LimitB_Active
        {
            get
            {
                return true;
            }
        }

        public override bool Hysteresis_Active
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Drives Enablelatching, the reset latch address and the Function.C metadata code in
        /// WriteToContainer; ReadFromContainer checks the first two against it, so a block written
        /// by one variant fails the checks of the other.
        /// </summary>
        public override bool Latch_Active
        {
            get
            {
                return false;
            }
        }

        public override bool Function_Not_Off
        {
            get
            {
                return true;
            }
        }

        #endregion



        #region Write To Container
		public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number,
            IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression,
            double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result)
        {


            UInt16 tag = 0;
            BlockAddress ba_FunctionResetLatch = null;
            // The tag mapping must match the one in ReadFromContainer, since the tag is the only
            // key used to find the block again. A number outside 1 to 4 leaves tag 0 and the reset
            // latch address null.
            switch (number)
            {
                case 0x01:
                    tag = 49;
                    ba_FunctionResetLatch = SpeedDigitalInViewModel._ba_FunctionResetLatch1;
                    
                    break;
                case 0x02:
                    tag = 50;
                    ba_FunctionResetLatch = SpeedDigitalInViewModel._ba_FunctionResetLatch2;
                    break;
                case 0x03:
                    tag = 51;
                    ba_FunctionResetLatch = SpeedDigitalInViewModel._ba_FunctionResetLatch4;
                    break;
                case 0x04:
                    tag = 52;
                    ba_FunctionResetLatch = SpeedDigitalInViewModel._ba_FunctionResetLatch5;
                    break;
            }
            // Requests one block with argument 6 and sets its tag in the initializer before use;
            // element 0 is that single block.
            var monitor = ProfileHelper.AllocBlocks<MonitoringInteger>(configContainer, (byte)6, 1, x => { x.Tag = tag; })[0];
            // The test source replaces the normal source only when the measurement supports test
            // values, the test value is enabled and a test source exists.
            if (scalarMeasurement is IScalarMeasurementTestValue mt)
            {
                monitor.Datasource = mt.TestValueEnabled && scalarSource.TestSource != null ? scalarSource.TestSource : scalarSource.Source;
            }
            else
            {
                monitor.Datasource = scalarSource.Source;
            }
            monitor.Statussource = scalarMeasurement.MeasurementNotOkSource;
            monitor.Enablelimitsuppr = limitSuppression;
            // Limit and hysteresis are converted from engineering units to raw integers with the
            // inverse of the source scale and the source offset. ReadFromContainer removes the
            // offset and multiplies by Scale again.
            monitor.Threshold.Lowerlimitvalue = ConvertToInt(limitB, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
            monitor.Threshold.Lowerhysteresisvalue = ConvertToInt(hysteresis, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
            // The upper side is pinned to the largest Int32 with zero hysteresis.
            // ReadFromContainer throws if a stored block holds anything else.
            monitor.Threshold.Upperlimitvalue = Int32.MaxValue;
            monitor.Threshold.Upperhysteresisvalue = 0;
            monitor.Threshold._ProcessValueMax = Int32.MaxValue;
            monitor.Enablelatching = Latch_Active;
            // Without latching, the reset address is a new all-zero BlockAddress;
            // ReadFromContainer compares against the same expression.
            monitor.Resetlatchfct = Latch_Active ? ba_FunctionResetLatch : new BlockAddress(0, 0, 0);
            // The value address at index 1 is both returned to the caller and written into the
            // event data capture slot below.
            result = monitor.Address.GetValueAddr(1);

            // Fetches an existing capture block rather than allocating one, so every function
            // writing to this container shares it.
            DataCaptureEvt timeLogger = configContainer.GetBlock<DataCaptureEvt>((byte)97, (byte)1);

            // Each output pin 1 to 6 maps to its own event index; any other pin leaves the capture
            // block unchanged.
            switch (outputPin)
            {
                case 1:
                    timeLogger.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT1)] = monitor.Address.GetValueAddr(1);
                    break;
                case 2:
                    timeLogger.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT2)] = monitor.Address.GetValueAddr(1);
                    break;
                case 3:
                    timeLogger.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT3)] = monitor.Address.GetValueAddr(1);
                    break;
                case 4:
                    timeLogger.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT4)] = monitor.Address.GetValueAddr(1);
                    break;
                case 5:
                    timeLogger.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT5)] = monitor.Address.GetValueAddr(1);
                    break;
                case 6:
                    timeLogger.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT6)] = monitor.Address.GetValueAddr(1);
                    break;
            }

            // Each metadata change is a read, modify and write of the whole document, so this save
            // must finish before the later read picks up the status metadata again.
            if (limitSuppression)
            {
                BsonDocument bsonMeta = ProfileHelper.GetStatusMetaData(configContainer);
                MonitorStateConst monitorConst = new MonitorStateConst();
                // The status array is indexed from zero, hence monitor.Index - 1: a monitor with
                // Index 3 reads element 2.
                BlockDataSource statusMonSupp = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(ba_SystemState, blk => blk._MonitoringStatus[monitor.Index - 1], 2, monitorConst._STATUS_MON_SUPPR_ACTIVE);
                // The combined channel is passed as 1; any other channel passes its own numeric
                // value.
                LimitHelper.SetMetaDataLimitSuppression(bsonMeta, scalarMeasurement.MetaDataGuiPath, statusMonSupp, scalarMeasurement.MeasureChannel, scalarMeasurement.MeasureChannel == ChannelEnum.ChannelComb ? 1 : (int)scalarMeasurement.MeasureChannel);
                ProfileHelper.SetStatusMetaData(configContainer, bsonMeta);
            }

            BsonDocument additionalMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            // For output pin 2 the prefix is "Data.Alarm2.", so the limit lands at
            // "Data.Alarm2.Limit.C".
            String pathPrefix = String.Format("Data.Alarm{0}.", ((int)outputPin).ToString());
            additionalMetaData.SetElement(pathPrefix + "DataSource.C", scalarSource.Id);
            // Code 0x04 is written for the latching variant and 0x03 otherwise.
            additionalMetaData.SetElement(pathPrefix + "Function.C", (UInt16)(Latch_Active ? 0x04 : 0x03));
            // The limit is recorded in engineering units as passed in, not the converted raw
            // integer. Limit2 is fixed at 0.0 because limit A is inactive.
            additionalMetaData.SetElement(pathPrefix + "Limit.C", limitB);
            additionalMetaData.SetElement(pathPrefix + "Limit.U", i18nManager.GetUnitId(scalarSource.UnitId));
            additionalMetaData.SetElement(pathPrefix + "Limit2.C", 0.0);
            additionalMetaData.SetElement(pathPrefix + "Limit2.U", i18nManager.GetUnitId(scalarSource.UnitId));
            additionalMetaData.SetElement(pathPrefix + "Hysteresis.C", hysteresis);
            additionalMetaData.SetElement(pathPrefix + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));

            var metaConst = new MonitorStateConst();

            // Binds the alarm state to the STATUS_MON_IS_NOK flag of this monitor's status entry.
            BlockDataSource blockDataSourceState = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(ba_SystemState, blk => blk._MonitoringStatus[monitor.Index - 1], 2, metaConst.STATUS_MON_IS_NOK);


            additionalMetaData.SetElement(pathPrefix + "State.DS", blockDataSourceState);

            // State.EVT and State.IV are only added for pins 1 to 6; other pins get no event
            // entries.
            switch (outputPin)
            {
                case 1:
                    additionalMetaData.SetElement(pathPrefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT1));
                    additionalMetaData.SetElement(pathPrefix + "State.IV", true);
                    break;
                case 2:
                    additionalMetaData.SetElement(pathPrefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT2));
                    additionalMetaData.SetElement(pathPrefix + "State.IV", true);
                    break;
                case 3:
                    additionalMetaData.SetElement(pathPrefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT3));
                    additionalMetaData.SetElement(pathPrefix + "State.IV", true);
                    break;
                case 4:
                    additionalMetaData.SetElement(pathPrefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT4));
                    additionalMetaData.SetElement(pathPrefix + "State.IV", true);
                    break;
                case 5:
                    additionalMetaData.SetElement(pathPrefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT5));
                    additionalMetaData.SetElement(pathPrefix + "State.IV", true);
                    break;
                case 6:
                    additionalMetaData.SetElement(pathPrefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT6));
                    additionalMetaData.SetElement(pathPrefix + "State.IV", true);
                    break;
            }

            ProfileHelper.SetStatusMetaData(configContainer, additionalMetaData);

            // Runs after the metadata above has been saved, passing the monitor's block address
            // for further status entries.
            WriteStatusMetaData(configContainer, scalarMeasurement, scalarSource, number, outputPin, monitor.Address);
        }
        #endregion

        #region Read From Container

		public override void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression,
           out double limitA, out double limitB, out double hysteresis, out float alarmDelay, out BlockAddress result)
        {
            UInt16 tag = 0;
            BlockAddress ba_FunctionResetLatch = null;
            switch (number)
            {
                case 0x01:
                    tag = 49;
                    ba_FunctionResetLatch = SpeedDigitalInViewModel._ba_FunctionResetLatch1;

                    break;
                case 0x02:
                    tag = 50;
                    ba_FunctionResetLatch = SpeedDigitalInViewModel._ba_FunctionResetLatch2;
                    break;
                case 0x03:
                    tag = 51;
                    ba_FunctionResetLatch = SpeedDigitalInViewModel._ba_FunctionResetLatch4;
                    break;
                case 0x04:
                    tag = 52;
                    ba_FunctionResetLatch = SpeedDigitalInViewModel._ba_FunctionResetLatch5;
                    break;
            }
            // Finds the block by the tag WriteToContainer gave it and takes the first match.
            MonitoringInteger monitor = ProfileHelper.GetAllocBlocks<MonitoringInteger>(configContainer, (byte)6, x => x.Tag == tag)[0];
            // The consistency checks run only when checkInactive returns false. Each mismatch
            // throws ProfileConstandException naming the field that differs.
            if (!ProfileHelper.checkInactive())
            {
                if (scalarMeasurement is IScalarMeasurementTestValue)
                {
                    if (((IScalarMeasurementTestValue)scalarMeasurement).TestValueEnabled && scalarSource.TestSource != null)
                    {
                        var ds = scalarSource.TestSource;
                    }
                    else
                    {
                        var ds = scalarSource.Source;
                    }
                }
                else
                {

                    var ds = scalarSource.Source;
                }
                // Each check compares a field with the exact value WriteToContainer stores for the
                // same inputs, so changes to one method must be mirrored in the other.
                if (monitor.Statussource != scalarMeasurement.MeasurementNotOkSource)
                { throw new ProfileConstandException("monitor.Statussource"); }
                if (monitor.Enablelimitsuppr != limitSuppression)
                { throw new ProfileConstandException("monitor.Enablelimitsuppr"); }
                if (monitor.Threshold.Upperlimitvalue != Int32.MaxValue)
                { throw new ProfileConstandException("monitor.Threshold.Upperlimitvalue"); }
                if (monitor.Threshold.Upperhysteresisvalue != 0)
                { throw new ProfileConstandException("monitor.Threshold.Upperhysteresisvalue"); }
                if (monitor.Threshold.Processvaluemax != Int32.MaxValue)
                { throw new ProfileConstandException("monitor.Threshold.Processvaluemax"); }
                if (monitor.Enablelatching != Latch_Active)
                { throw new ProfileConstandException("monitor.Enablelatching"); }
                if (monitor.Resetlatchfct != (Latch_Active ? ba_FunctionResetLatch : new BlockAddress(0, 0, 0)))
                { throw new ProfileConstandException("monitor.Resetlatchfct"); }

            }

            // Removing the offset and applying Scale turn raw integers back into engineering units.
            // For example, a raw value of 1500 with offset 0 and Scale 0.1 gives 150.0.
            limitB = (monitor.Threshold.Lowerlimitvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
            // Neither value is stored in the block, so both are always returned as 0.
            limitA = 0;
            // Hysteresis goes through the same offset and scale conversion as the limit: with
            // offset 0 and Scale 0.1, a raw value of 20 gives 2.0.
            hysteresis = (monitor.Threshold.Lowerhysteresisvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
            alarmDelay = 0;
            // Returns the same value address that WriteToContainer returned and registered for
            // events.
            result = monitor.Address.GetValueAddr(1);
        }

        #endregion


        /// <summary>
        /// Both outputs stay null unless LimitB_Active is true, which it always is in this class
        /// and its subclass.
        /// </summary>
        protected override void SetUpperThreshold(BlockAddress ba_Monitoring, BsonDocument bson, string pathPrefix, AbstractScalarSource scalarSource,
            out BlockDataSource alertAlarmBDSUpper, out BlockDataSource alertHysteresisBDSUpper)
        {
            alertAlarmBDSUpper = null;
            alertHysteresisBDSUpper = null;
            var metaConst = new MonitorStateConst();
            var suffix = ".DangerAlarm";

            if (LimitB_Active)
            {
                // Both flags read this monitor's status entry at Index - 1; one tests the not-OK
                // state and the other the latch state.
                BlockDataSource blockDataSourceState = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(ba_SystemState, blk => blk._MonitoringStatus[ba_Monitoring.Index - 1], 2, metaConst.STATUS_MON_IS_NOK);
                BlockDataSource blockDataSourceLatch = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(ba_SystemState, blk => blk._MonitoringStatus[ba_Monitoring.Index - 1], 2, metaConst.STATUS_MON_LATCH_ACTIVE);
                // Despite the "Upper" names, the threshold and hysteresis sources point at the
                // block's lower limit and lower hysteresis fields, where WriteToContainer stores
                // limit B.
                alertAlarmBDSUpper = BlockDataSourceHelper.CreateBlockDataSource<MonitoringInteger, Int32>(ba_Monitoring, blk => blk._Threshold._LowerLimitValue);
                alertHysteresisBDSUpper = BlockDataSourceHelper.CreateBlockDataSource<MonitoringInteger, Int32>(ba_Monitoring, blk => blk._Threshold._LowerHysteresisValue);


                bson.SetElement(pathPrefix + suffix + ".State.DS", blockDataSourceState);
                bson.SetElement(pathPrefix + suffix + ".Latched.DS", blockDataSourceLatch);


                bson.SetElement(pathPrefix + suffix + ".Threshold.DS", alertAlarmBDSUpper);
                // Scale is stored as a Single next to each raw data source so readers can turn raw
                // integers into engineering units. The threshold sits under ".DangerAlarm" and the
                // hysteresis under ".NegDangerAlarm".
                bson.SetElement(pathPrefix + suffix + ".Threshold.S", (Single)((NumericScalarSource)scalarSource).Scale);
                bson.SetElement(pathPrefix + ".NegDangerAlarm.Hysteresis.DS", alertHysteresisBDSUpper);
                bson.SetElement(pathPrefix + ".NegDangerAlarm.Hysteresis.S", (Single)((NumericScalarSource)scalarSource).Scale);
            }
        }
    }


    /// <summary>
    /// Differs only in reporting latching as active. WriteToContainer then enables latching, sets
    /// the reset address chosen by the function number and writes Function.C as 0x04, and
    /// ReadFromContainer expects those values.
    /// </summary>
    public class FunctionLessThanLatch : FunctionLessThan
    {
        #region Constructor

        /// <summary>
        /// Function id 4 and the latch label ids set this variant apart from the base, which uses
        /// id 2.
        /// </summary>
        public FunctionLessThanLatch() : base("<= Limit (Latch)", "CommonProfileModule", "lblLessOrEqualLimitLatch", "lblLessOrEqualLimitLatch", 4)
        {
        }
        #endregion

        public override bool Latch_Active
        {
            get
            {
                return true;
            }
        }
    }
}
