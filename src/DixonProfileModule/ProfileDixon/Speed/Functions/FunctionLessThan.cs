/*
 * Sets up and reads back a device monitoring block that raises an alarm when a numeric speed
 * source falls to or below a single lower limit. WriteToContainer allocates a MonitoringInteger
 * and tags it by function number. It wires the block's data and status sources, stores the limit
 * and hysteresis as raw integers, and parks the upper side at int.MaxValue. It then routes the
 * block's output to the capture event for the output pin and writes alarm metadata.
 * ReadFromContainer finds the block again by the same tag, checks its fixed fields and turns the
 * raw limit and hysteresis back into engineering units. The function-number and output-pin tables
 * in both methods must stay identical, since reading depends on the tag that writing assigned.
 */
using System;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Profile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Common;
using WendyBaseInterface.WendyProfile;
using DixonProfileModule.Common;
using LimitHelper = DixonProfileModule.Common.LimitHelper;

namespace DixonProfileModule.ProfileDixon.Speed.Functions
{
    public class FunctionLessThan : AbstractNumericFunction
    {
        /// <summary>
        /// Registers this function under id 2 with its label keys.
        /// </summary>
        public FunctionLessThan()
            : base("<= Limit", "DixonProfileModule", "lblLessOrEqualLimit", "lblLessOrEqualLimit", (ushort)2)
        {
        }

        /// <summary>
        /// Lets a subclass supply its own name, labels and id, as the latching variant does with id
        /// 4.
        /// </summary>
        protected FunctionLessThan(string name, string moduleKey, string displayNameId, string descriptionId, ushort funcId)
            : base(name, moduleKey, displayNameId, descriptionId, funcId)
        {
        }

        /// <summary>
        /// Limit A is not used: reading returns it as 0 and the metadata stores Limit2 as 0.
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
        /// Drives Enablelatching, the matching check on read, and the Function.C metadata code (3
        /// when false, 4 when true).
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

        public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result)
        {
            ushort resetLatchTag = 0;
            BlockAddress ba_resetLatchSource = null;

            // Function numbers 1 to 4 each choose a tag and a reset-latch source; any other number
            // leaves tag 0 and a null reset source.
            switch(number)
            {
                case 1: resetLatchTag = 49; ba_resetLatchSource = SpeedDigitalInViewModel._ba_FunctionResetLatch1; break;
                case 2: resetLatchTag = 50; ba_resetLatchSource = SpeedDigitalInViewModel._ba_FunctionResetLatch2; break;
                case 3: resetLatchTag = 51; ba_resetLatchSource = SpeedDigitalInViewModel._ba_FunctionResetLatch4; break;
                case 4: resetLatchTag = 52; ba_resetLatchSource = SpeedDigitalInViewModel._ba_FunctionResetLatch5; break;
            }

            // The delegate stamps the tag on the new block so ReadFromContainer can pick this same
            // block out later; only the first allocated block is used.
            MonitoringInteger monitor = ProfileHelper.AllocBlocks<MonitoringInteger>(configContainer, 6, 1, delegate(MonitoringInteger x)
                {
                    x.Tag = resetLatchTag;
                })[0];

            // The test source is monitored only when the measurement supports test values, test
            // mode is enabled and a test source exists; otherwise the normal source is used.
            if(scalarMeasurement is IScalarMeasurementTestValue)
            {
                monitor.Datasource = ((IScalarMeasurementTestValue)scalarMeasurement).TestValueEnabled && scalarSource.TestSource != null ? scalarSource.TestSource : scalarSource.Source;
            }
            else
            {
                monitor.Datasource = scalarSource.Source;
            }

            // Gives the monitor the measurement's not-OK signal along with the value.
            monitor.Statussource = scalarMeasurement.MeasurementNotOkSource;

            monitor.Enablelimitsuppr = limitSuppression;

            // Limits go into the device in raw integer units, converted with the inverse of the
            // source scale and its offset. ReadFromContainer removes the offset and multiplies by
            // Scale again.
            monitor.Threshold.Lowerlimitvalue = AbstractFunction.ConvertToInt(limitB, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
            // Hysteresis is converted with the same scale and offset as the limit, which lets
            // ReadFromContainer undo both the same way.
            monitor.Threshold.Lowerhysteresisvalue = AbstractFunction.ConvertToInt(hysteresis, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
            // These three values park the upper side out of reach, so only the lower limit can
            // trip; ReadFromContainer rejects a block whose values differ.
            monitor.Threshold.Upperlimitvalue = int.MaxValue;
            monitor.Threshold.Upperhysteresisvalue = 0;
            monitor.Threshold._ProcessValueMax = int.MaxValue;

            monitor.Enablelatching = Latch_Active;
            monitor.Resetlatchfct = ba_resetLatchSource;

            // Output is the block's value address 1, the same address ReadFromContainer returns.
            result = monitor.Address.GetValueAddr(1);

            DataCaptureEvt dce = configContainer.GetBlock<DataCaptureEvt>(97, 1);

            // Output pins 1 to 6 map to event ids 2305 to 2310 in order, for example pin 3 to
            // 2307; any other pin leaves the capture table unchanged.
            switch (outputPin)
            {
                case 1: dce.Datasource[EventIdHelper.GetIDEventIndex(2305u)] = monitor.Address.GetValueAddr(1); break;
                case 2: dce.Datasource[EventIdHelper.GetIDEventIndex(2306u)] = monitor.Address.GetValueAddr(1); break;
                case 3: dce.Datasource[EventIdHelper.GetIDEventIndex(2307u)] = monitor.Address.GetValueAddr(1); break;
                case 4: dce.Datasource[EventIdHelper.GetIDEventIndex(2308u)] = monitor.Address.GetValueAddr(1); break;
                case 5: dce.Datasource[EventIdHelper.GetIDEventIndex(2309u)] = monitor.Address.GetValueAddr(1); break;
                case 6: dce.Datasource[EventIdHelper.GetIDEventIndex(2310u)] = monitor.Address.GetValueAddr(1); break;
            }

            // ***** Meta data *****

            if (limitSuppression)
            {
                // Records where the suppression-active state can be read; a combined channel is
                // reported as 0x01, and any other channel as its own enum value.
                BsonParser.BsonDocument meta = ProfileHelper.GetStatusMetaData(configContainer);
                LimitHelper.SetMetaDataLimitSuppression(meta, scalarMeasurement.MetaDataGuiPath, scalarMeasurement.MeasureChannel, scalarMeasurement.MeasureChannel == ChannelEnum.ChannelComb ? 0x01 : (int)scalarMeasurement.MeasureChannel, MonitoringBlockDataSourceHelper.CreateMonitoringSupprActiveBDS(monitor.Index), "lblActive");
                ProfileHelper.SetStatusMetaData(configContainer, meta);
            }

            {
                // The metadata is fetched again after the suppression block has saved it, so both
                // sets of changes are kept. Keys share the prefix "Data.Alarm<pin>.", e.g.
                // "Data.Alarm3." for pin 3.
                BsonParser.BsonDocument meta = ProfileHelper.GetStatusMetaData(configContainer);

                string prefix = "Data.Alarm" + outputPin.ToString() + ".";
                meta.SetElement(prefix + "DataSource.C", scalarSource.Id);
                // Function code 3 means non-latching and 4 means latching, taken from
                // Latch_Active, so subclasses change it automatically.
                meta.SetElement(prefix + "Function.C", (ushort)(this.Latch_Active ? 4 : 3));
                // The metadata stores the limit in engineering units, not the raw device integer;
                // every unit entry uses the source's unit.
                meta.SetElement(prefix + "Limit.C", limitB);
                meta.SetElement(prefix + "Limit.U", i18nManager.GetUnitId(scalarSource.UnitId));
                meta.SetElement(prefix + "Limit2.C", 0d);
                meta.SetElement(prefix + "Limit2.U", i18nManager.GetUnitId(scalarSource.UnitId));
                meta.SetElement(prefix + "Hysteresis.C", hysteresis);
                meta.SetElement(prefix + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));

                // State.DS points at the monitor's not-OK state.
                BsonParser.BlockDataSource alarmBDS = MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitor.Index);
                meta.SetElement(prefix + "State.DS", alarmBDS);
               
                // Uses the same pin-to-event mapping as the capture table above; pins outside 1 to
                // 6 get no State.EVT or State.IV.
                switch (outputPin)
                {
                    case 1: meta.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID(2305u)); meta.SetElement(prefix + "State.IV", true); break;

                    case 2: meta.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID(2306u)); meta.SetElement(prefix + "State.IV", true); break;
                    case 3: meta.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID(2307u)); meta.SetElement(prefix + "State.IV", true); break;
                    case 4: meta.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID(2308u)); meta.SetElement(prefix + "State.IV", true); break;
                    case 5: meta.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID(2309u)); meta.SetElement(prefix + "State.IV", true); break;
                    case 6: meta.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID(2310u)); meta.SetElement(prefix + "State.IV", true); break;
                }

                ProfileHelper.SetStatusMetaData(configContainer, meta);
            }

            // Finishes with the base class's shared status metadata for this monitor address.
            this.WriteStatusMetaData(configContainer, scalarMeasurement, scalarSource, number, outputPin, monitor.Address);
        }

        /// <summary>
        /// Reverses WriteToContainer, reading the limit and hysteresis back from the tagged
        /// monitoring block.
        /// </summary>
        public override void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, out double limitA, out double limitB, out double hysteresis, out float alarmDelay, out BlockAddress result)
        {
            ushort resetLatchTag = 0;
            BlockAddress ba_resetLatchSource = null;

            // This table must match the one in WriteToContainer, or the tag lookup below finds no
            // block or the wrong one.
            switch (number)
            {
                case 1: resetLatchTag = 49; ba_resetLatchSource = SpeedDigitalInViewModel._ba_FunctionResetLatch1; break;
                case 2: resetLatchTag = 50; ba_resetLatchSource = SpeedDigitalInViewModel._ba_FunctionResetLatch2; break;
                case 3: resetLatchTag = 51; ba_resetLatchSource = SpeedDigitalInViewModel._ba_FunctionResetLatch4; break;
                case 4: resetLatchTag = 52; ba_resetLatchSource = SpeedDigitalInViewModel._ba_FunctionResetLatch5; break;
            }

            // Picks the first block of type 6 whose tag matches the function number.
            MonitoringInteger monitor = ProfileHelper.GetAllocBlocks<MonitoringInteger>(configContainer, 6, delegate(MonitoringInteger x)
            {
                return x.Tag == resetLatchTag;
            })[0];

            // The consistency checks run only when ProfileHelper.checkInactive() returns false. A
            // field that differs from what WriteToContainer sets throws ProfileConstandException
            // naming it. The limit values themselves are not checked.
            if (!ProfileHelper.checkInactive())
            {
                if (scalarMeasurement is IScalarMeasurementTestValue)
                {
                    BlockAddress ba_DS = ((IScalarMeasurementTestValue)scalarMeasurement).TestValueEnabled && scalarSource.TestSource != null ? scalarSource.TestSource : scalarSource.Source;
                }
                else
                {
                    BlockAddress ba_DS = scalarSource.Source;
                }

                if (monitor.Statussource != scalarMeasurement.MeasurementNotOkSource)
                    throw new ProfileConstandException("monitor.Statussource");

                if (monitor.Enablelimitsuppr != limitSuppression)
                    throw new ProfileConstandException("monitor.Enablelimitsuppr");


                // The upper side must still be parked exactly as WriteToContainer left it.
                if (monitor.Threshold.Upperlimitvalue != int.MaxValue)
                    throw new ProfileConstandException("monitor.Threshold.Upperlimitvalue");
                if (monitor.Threshold.Upperhysteresisvalue != 0)
                    throw new ProfileConstandException("monitor.Threshold.Upperhysteresisvalue");
                if (monitor.Threshold.Processvaluemax != int.MaxValue)
                    throw new ProfileConstandException("monitor.Threshold.Processvaluemax");

                if (monitor.Enablelatching != Latch_Active)
                    throw new ProfileConstandException("monitor.Enablelatching");

                if (monitor.Resetlatchfct != ba_resetLatchSource)
                    throw new ProfileConstandException("monitor.Resetlatchfct");

            }
           
            // Converts raw device integers back to engineering units. For example, raw 150 with
            // offset 0 and Scale 0.1 gives 15.0.
            limitB = (monitor.Threshold.Lowerlimitvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
            // This function stores no limit A and no alarm delay, so both come back as 0.
            limitA = 0;
            // Uses the same reverse conversion as the limit above.
            hysteresis = (monitor.Threshold.Lowerhysteresisvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
            alarmDelay = 0;

            result = monitor.Address.GetValueAddr(1);
        }


        /// <summary>
        /// Publishes the monitor's state, latch state, lower limit and lower hysteresis as block
        /// data sources under pathPrefix. Each raw value carries the source scale so readers can
        /// convert it. The threshold and hysteresis sources also go back through the out
        /// parameters, which are null if LimitB_Active is false.
        /// </summary>
        protected override void SetUpperThreshold(BlockAddress ba_Monitoring, BsonParser.BsonDocument bson, string pathPrefix, AbstractScalarSource scalarSource, out BsonParser.BlockDataSource alertAlarmBDSUpper, out BsonParser.BlockDataSource alertHysteresisBDSUpper)
        {
            alertAlarmBDSUpper = null;
            alertHysteresisBDSUpper = null;
            // The state, latch and threshold keys go under ".DangerAlarm", but the hysteresis goes
            // under ".NegDangerAlarm".
            string archive = ".DangerAlarm";
            if (this.LimitB_Active)
            {
                BsonParser.BlockDataSource stateBDS = MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(ba_Monitoring.Index);
                BsonParser.BlockDataSource latchedBDS = MonitoringBlockDataSourceHelper.CreateMonitoringLatchActiveBDS(ba_Monitoring.Index);
                alertAlarmBDSUpper = ba_Monitoring.CreateBlockDataSource<MonitoringInteger, int>(blk => blk._Threshold._LowerLimitValue);
                alertHysteresisBDSUpper = ba_Monitoring.CreateBlockDataSource<MonitoringInteger, int>(blk => blk._Threshold._LowerHysteresisValue);

                bson.SetElement(pathPrefix + archive + ".State.DS", stateBDS);
                bson.SetElement(pathPrefix + archive + ".Latched.DS", latchedBDS);
                bson.SetElement(pathPrefix + archive + ".Threshold.DS", alertAlarmBDSUpper);
                // The scale is stored as a float next to each raw value.
                bson.SetElement(pathPrefix + archive + ".Threshold.S", (float)((NumericScalarSource)scalarSource).Scale);
                bson.SetElement(pathPrefix + ".NegDangerAlarm.Hysteresis.DS", alertHysteresisBDSUpper);
                bson.SetElement(pathPrefix + ".NegDangerAlarm.Hysteresis.S", (float)((NumericScalarSource)scalarSource).Scale);
            }

        }


    }
}
