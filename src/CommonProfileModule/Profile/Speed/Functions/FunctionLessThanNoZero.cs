/*
 * Configures a speed alarm that reacts when the measured value drops below limit B, combined with
 * the inverted zero-speed signal, and reads that configuration back. WriteToContainer allocates a
 * tagged integer monitoring block and a logic block. It feeds the monitor output and the
 * zero-speed channel into the logic block, places the logic output into the data-capture event
 * slot for the output pin, and records status metadata for the alarm. ReadFromContainer finds the
 * same blocks by tag, checks the fixed settings, and turns the stored raw limits back into
 * engineering units. Both methods map number 1–4 to tags 49–52, so a read only finds blocks
 * written with the same number.
 */
using System;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Common;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.Speed.Functions
{
    /// <summary>
    /// Metaklasse für die Funktion "Kleiner als Limit, ohne Nullgeschwindigkeit"
    /// </summary>
    public class FunctionLessThanNoZero : AbstractNumericFunction
    {

        /// <summary>
        /// The base class receives fixed identifiers: the display name, the module name, the label
        /// key (passed twice) and the ushort value 9.
        /// </summary>
        public FunctionLessThanNoZero() : base("< Limit, no zero speed", "CommonProfileModule", "lblLessThanLimitNoZero", "lblLessThanLimitNoZero", (ushort)9) { }

        /// <summary>
        /// Only limit B is used. Limit A is ignored when writing and is always read back as 0.
        /// </summary>
        public override bool LimitA_Active { get { return false; } }
        public override bool LimitB_Active { get { return true; } }

        /// <summary>
        /// The hysteresis is converted to raw units and stored as the monitor's lower hysteresis.
        /// </summary>
        public override bool Hysteresis_Active { get { return true; } }

        /// <summary>
        /// Latching is off, so WriteToContainer disables it and clears the reset-latch address, and
        /// ReadFromContainer requires both.
        /// </summary>
        public override bool Latch_Active { get { return false; } }

        public override bool Function_Not_Off
        {
            get { return true; }
        }

        public override void WriteToContainer(
             AtgContainer configContainer,
             byte outputPin,
             byte number,
             IScalarMeasurement scalarMeasurement,
             AbstractScalarSource scalarSource,
             bool limitSuppression,
             double limitA,
             double limitB,
             double hysteresis,
             float alarmDelay,
             out BlockAddress result)
        {


            // "tag"                  "Block"                                          "Inverter"
            // 49                        O6.5                                           L13.7
            // 50                        O6.6                                           L13.8
            // 51                        O6.7                                           L13.9
            // 52                        O6.8                                           L13.10
            ushort tag = 0;
            // Number 1–4 selects tag 49–52, as in the table above, so number 3 gives tag 51. Any
            // other number leaves the tag at 0.
            switch (number)
            {
                case 1: tag = 49; break;
                case 2: tag = 50; break;
                case 3: tag = 51; break;
                case 4: tag = 52; break;
            }
            // Allocates one block of type 6 with this tag and takes the only element.
            // ReadFromContainer finds the block again by the same tag.
            MonitoringInteger monitor = ProfileHelper.AllocBlocks<MonitoringInteger>(configContainer, (byte)6, 1, x => x.Tag = tag)[0];
            LogicBlock logic = ProfileHelper.AllocBlocks<LogicBlock>(configContainer, (byte)13, 1, x => x.Tag = tag)[0];
            //monitoring block
            if (scalarMeasurement is IScalarMeasurementTestValue)
                monitor.Datasource = ((IScalarMeasurementTestValue)scalarMeasurement).TestValueEnabled && scalarSource.TestSource != null ? scalarSource.TestSource : scalarSource.Source;
            else
                monitor.Datasource = scalarSource.Source;
            // Routes the measurement-not-OK signal into the monitor's status input.
            monitor.Statussource = scalarMeasurement.MeasurementNotOkSource;
            monitor.Enablelimitsuppr = limitSuppression;
            // The limit goes from engineering units to raw integer using the inverse scale plus
            // the offset. ReadFromContainer removes the offset and multiplies by Scale again, so a
            // round trip returns limitB.
            monitor.Threshold.Lowerlimitvalue = AbstractFunction.ConvertToInt(limitB, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
            // The hysteresis is a width, not an absolute value, so the offset is 0.
            // ReadFromContainer multiplies the raw value by Scale, so with Scale 0.5 a raw value
            // of 20 reads back as a hysteresis of 10.
            monitor.Threshold.Lowerhysteresisvalue = AbstractFunction.ConvertToInt(hysteresis, 1 / ((NumericScalarSource)scalarSource).Scale, 0);
            // The upper limit is pushed to int.MaxValue so the upper side cannot trip, leaving
            // only the lower limit active. ReadFromContainer rejects any other value here.
            monitor.Threshold.Upperlimitvalue = int.MaxValue;
            monitor.Threshold.Upperhysteresisvalue = 0;
            monitor.Threshold._ProcessValueMax = int.MaxValue;
            monitor.Enablelatching = false;
            // An all-zero block address means no reset-latch function is wired. The read check
            // compares against this exact address.
            monitor.Resetlatchfct = new BlockAddress(0, 0, 0);
            //logic block
            BlockAddress zeroSpeedChannel = ((IDataSourceScalarMeasurement)scalarMeasurement).GetDatasource(10);
            // Logic type 0 with two used inputs. ReadFromContainer checks both values.
            logic.Type = 0;
            logic.Nofusedinputs = 2;
            // Input 0 is the value output (index 1) of the monitoring block just configured.
            logic.Input[0] = monitor.Address.GetValueAddr(1);
            logic.Input[1] = zeroSpeedChannel;
            // 1 << 1 = 2 sets only bit 1, so input[1] (the zero-speed channel) is inverted and the
            // monitor input is not.
            logic.Inversionmask = 1 << 1;
            // The caller receives the logic block's output, not the monitor's, as the function
            // result.
            result = logic.Address.GetValueAddr(1);
            //insert into datacapture
            DataCaptureEvt logicOutputs = configContainer.GetBlock<DataCaptureEvt>(97, 1);
            // Output pins 1–6 each write the logic output into their own SPEED_DO_FCT event slot.
            // Any other pin leaves the data-capture block unchanged.
            switch (outputPin)
            {
                case 1: logicOutputs.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT1)] = logic.Address.GetValueAddr(1); break;
                case 2: logicOutputs.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT2)] = logic.Address.GetValueAddr(1); break;
                case 3: logicOutputs.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT3)] = logic.Address.GetValueAddr(1); break;
                case 4: logicOutputs.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT4)] = logic.Address.GetValueAddr(1); break;
                case 5: logicOutputs.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT5)] = logic.Address.GetValueAddr(1); break;
                case 6: logicOutputs.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT6)] = logic.Address.GetValueAddr(1); break;
            }
            
            if (limitSuppression)
            {
                // also reset lim supp for less than limit(only reason why it's in)
                BsonDocument statusMeta = ProfileHelper.GetStatusMetaData(configContainer);
                MonitorStateConst ct = new MonitorStateConst();
                // monitor.Index - 1 turns the block index into a zero-based position in the
                // _MonitoringStatus array, and the source reads the STATUS_MON_SUPPR_ACTIVE state
                // there. The combined channel is passed as 1, and every other channel is passed as
                // its enum value.
                LimitHelper.SetMetaDataLimitSuppression(statusMeta, scalarMeasurement.MetaDataGuiPath, BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitor.Index - 1], 2, ct.STATUS_MON_SUPPR_ACTIVE), scalarMeasurement.MeasureChannel, scalarMeasurement.MeasureChannel == ChannelEnum.ChannelComb ? 1 : (int)(scalarMeasurement.MeasureChannel));
                // The changed document must be written back, or the suppression entry is lost.
                ProfileHelper.SetStatusMetaData(configContainer, statusMeta);
            }

            // logging
            MonitorStateConst cl = new MonitorStateConst();
            // The metadata is read again after the suppression write, so the entries added above
            // stay in the document that is saved at the end.
            BsonDocument idStatus = ProfileHelper.GetStatusMetaData(configContainer);
            // Each output pin gets its own subtree, so pin 3 writes under "Data.Alarm3.".
            string pathPrefix = "Data.Alarm" + outputPin.ToString() + ".";
            idStatus.SetElement(pathPrefix + "DataSource.C", scalarSource.Id);
            idStatus.SetElement(pathPrefix + "Function.C", (ushort)7);
            // Limit holds limit B in engineering units. Limit2 is fixed at 0 because limit A is
            // unused.
            idStatus.SetElement(pathPrefix + "Limit.C", limitB);
            idStatus.SetElement(pathPrefix + "Limit.U", i18nManager.GetUnitId(scalarSource.UnitId));
            idStatus.SetElement(pathPrefix + "Limit2.C", 0d);
            idStatus.SetElement(pathPrefix + "Limit2.U", i18nManager.GetUnitId(scalarSource.UnitId));
            idStatus.SetElement(pathPrefix + "Hysteresis.C", hysteresis);
            idStatus.SetElement(pathPrefix + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));
            // The alarm state reads the STATUS_MON_IS_NOK state from this monitor's status entry,
            // using the same zero-based index as above.
            idStatus.SetElement(pathPrefix + "State.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitor.Index - 1], 2, cl.STATUS_MON_IS_NOK));
            // Pins 1–6 get their event ID and IV set to true. Other pins get no EVT or IV entry.
            switch (outputPin)
            {
                case 1:
                    idStatus.SetElement(pathPrefix + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT1));
                    idStatus.SetElement(pathPrefix + "State.IV", true);
                    break;
                case 2:
                    idStatus.SetElement(pathPrefix + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT2));
                    idStatus.SetElement(pathPrefix + "State.IV", true);
                    break;
                case 3:
                    idStatus.SetElement(pathPrefix + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT3));
                    idStatus.SetElement(pathPrefix + "State.IV", true);
                    break;
                case 4:
                    idStatus.SetElement(pathPrefix + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT4));
                    idStatus.SetElement(pathPrefix + "State.IV", true);
                    break;
                case 5:
                    idStatus.SetElement(pathPrefix + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT5));
                    idStatus.SetElement(pathPrefix + "State.IV", true);
                    break;
                case 6:
                    idStatus.SetElement(pathPrefix + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT6));
                    idStatus.SetElement(pathPrefix + "State.IV", true);
                    break;
            }
            // Saves the logging entries. The suppression entry was already saved at 110.
            ProfileHelper.SetStatusMetaData(configContainer, idStatus);


            // Runs after the document above is saved and receives the monitor's address, so the
            // entries it writes refer to this monitoring block.
            WriteStatusMetaData(configContainer, scalarMeasurement, scalarSource, number, outputPin, monitor.Address);
        }

        #region READ

        /// <summary>
        /// Mirrors WriteToContainer. It locates the blocks through the same number-to-tag mapping,
        /// validates the constant fields, and recovers the limit, the hysteresis and the result
        /// address.
        /// </summary>
        public override void ReadFromContainer(
                  AtgContainer configContainer,
                  byte number,
                  IScalarMeasurement scalarMeasurement,
                  AbstractScalarSource scalarSource,
                  bool limitSuppression,
                  out double limitA,
                  out double limitB,
                  out double hysteresis,
                  out float alarmDelay,
                  out BlockAddress result)
        {
            //get blocks from container
            ushort tag = 0;
            // This mapping must match the one in WriteToContainer, or the tag filter finds no
            // block written for this number.
            switch (number)
            {
                case 1: tag = 49; break;
                case 2: tag = 50; break;
                case 3: tag = 51; break;
                case 4: tag = 52; break;
            }
            // Takes the first monitoring block of type 6 whose tag matches.
            MonitoringInteger monitor = ProfileHelper.GetAllocBlocks<MonitoringInteger>(configContainer, (byte)6, x => x.Tag == tag)[0];
            LogicBlock logic = ProfileHelper.GetAllocBlocks<LogicBlock>(configContainer, 13, x => x.Tag == tag)[0];

            // The constant-field checks run only when checkInactive returns false. Any mismatch
            // throws ProfileConstandException with the name of the field.
            if (!ProfileHelper.checkInactive())
            {
                if (monitor.Statussource != scalarMeasurement.MeasurementNotOkSource)
                    throw new ProfileConstandException("monitor.Statussource");
                if (monitor.Enablelimitsuppr != limitSuppression)
                    throw new ProfileConstandException("monitor.Enablelimitsuppr");
                if (monitor.Threshold.Upperlimitvalue != int.MaxValue)
                    throw new ProfileConstandException("monitor.Threshold.Upperlimitvalue");
                if (monitor.Threshold.Upperhysteresisvalue != 0)
                    throw new ProfileConstandException("monitor.Threshold.Upperhysteresisvalue");
                if (monitor.Threshold.Processvaluemax != int.MaxValue)
                    throw new ProfileConstandException("monitor.Threshold.Processvaluemax");
                if (monitor.Enablelatching)
                    throw new ProfileConstandException("monitor.Enablelatching");
                if (monitor.Resetlatchfct != new BlockAddress(0, 0, 0))
                    throw new ProfileConstandException("monitor.Resetlatchfct");
            }
            // Reverses the write conversion. With Offset 100, Scale 0.5 and a raw lower limit of
            // 300, limitB = (300 - 100) * 0.5 = 100.
            limitB = (monitor.Threshold.Lowerlimitvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
            limitA = 0;


            // No offset is removed here, matching the zero offset used when the hysteresis was
            // written.
            hysteresis = monitor.Threshold.Lowerhysteresisvalue * ((NumericScalarSource)scalarSource).Scale;
            // No delay is stored, so alarmDelay is always 0 and the delay passed to
            // WriteToContainer is not kept.
            alarmDelay = 0;

            // The same data source 10 is fetched so the check on logic input 1 compares against
            // the address that WriteToContainer wires.
            BlockAddress zeroSpeedChannel = ((IDataSourceScalarMeasurement)scalarMeasurement).GetDatasource(10);

            // The logic block checks run under the same guard. The exception names call the block
            // "and".
            if (!ProfileHelper.checkInactive())
            {
                if (logic.Type != (ushort)0)
                    throw new ProfileConstandException("and.Type");
                if (logic.Nofusedinputs != 2)
                    throw new ProfileConstandException("and.Nofusedinputs");
                if (logic.Input[0] != monitor.Address.GetValueAddr(1))
                    throw new ProfileConstandException("and.Input[0]");
                if (logic.Input[1] != zeroSpeedChannel)
                    throw new ProfileConstandException("and.Input[1]");
                if (logic.Inversionmask != 1 << 1)
                    throw new ProfileConstandException("and.Inversionmask");
            }
            // Returns the logic output address, the same value WriteToContainer hands back.
            result = logic.Address.GetValueAddr(1);
        }

        #endregion READ

        /// <summary>
        /// Despite its name, this override publishes the monitor's lower limit and lower
        /// hysteresis, because this function only watches the lower side.
        /// </summary>
        protected override void SetUpperThreshold(BlockAddress ba_Monitoring, BsonDocument bson, string pathPrefix, AbstractScalarSource scalarSource, out BlockDataSource alertAlarmBDSUpper, out BlockDataSource alertHysteresisBDSUpper)
        {
            // Both outputs start as null and stay null when LimitB_Active is false. Here it is
            // always true.
            alertAlarmBDSUpper = null;
            alertHysteresisBDSUpper = null;
            MonitorStateConst ct = new MonitorStateConst();
            string dangerAlarmPath = ".DangerAlarm";
            if (LimitB_Active)
            {
                // The state and latched sources read the NOK and latch-active states from this
                // monitor's zero-based status entry.
                BlockDataSource monActiveBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[ba_Monitoring.Index - 1], 2, ct.STATUS_MON_IS_NOK);
                BlockDataSource monLatchActiveBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[ba_Monitoring.Index - 1], 2, ct.STATUS_MON_LATCH_ACTIVE);
                alertAlarmBDSUpper = BlockDataSourceHelper.CreateBlockDataSource<MonitoringInteger, int>(ba_Monitoring, blk => blk._Threshold._LowerLimitValue);
                alertHysteresisBDSUpper = BlockDataSourceHelper.CreateBlockDataSource<MonitoringInteger, int>(ba_Monitoring, blk => blk._Threshold._LowerHysteresisValue);
                bson.SetElement(pathPrefix + dangerAlarmPath + ".State.DS", monActiveBDS);
                bson.SetElement(pathPrefix + dangerAlarmPath + ".Latched.DS", monLatchActiveBDS);
                bson.SetElement(pathPrefix + dangerAlarmPath + ".Threshold.DS", alertAlarmBDSUpper);
                // The raw threshold is published with Scale as a float so it can be converted to
                // engineering units.
                bson.SetElement(pathPrefix + dangerAlarmPath + ".Threshold.S", (float)((NumericScalarSource)scalarSource).Scale);
                // The hysteresis entries go under ".NegDangerAlarm", not under the dangerAlarmPath
                // used for the state, latch and threshold.
                bson.SetElement(pathPrefix + ".NegDangerAlarm.Hysteresis.DS", alertHysteresisBDSUpper);
                bson.SetElement(pathPrefix + ".NegDangerAlarm.Hysteresis.S", (float)((NumericScalarSource)scalarSource).Scale);
            }
        }
    }
}
